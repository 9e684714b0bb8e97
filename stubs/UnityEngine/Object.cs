// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, Sprite): plain objects, with no scene graph, layout or rendering.
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		public string name;
	}

	public class GameObject : Object {
		private List<Component> components = new List<Component> ();
		private bool active = true;

		public GameObject (string name){
			this.name = name;
		}

		public bool activeSelf {
			get { return active; }
		}

		public void SetActive (bool value){
			active = value;
		}

		public T AddComponent<T> () where T : Component {
			return (T) AddComponent (typeof (T));
		}

		public Component AddComponent (System.Type type){
			Component component = (Component) System.Activator.CreateInstance (type);
			component.gameObject = this;
			component.name = name;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component component in components) {
				if (component is T)
					return (T) component;
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		/// <summary>
		/// In this stub a GameObject starts with no Transform, so this gives null unless one was
		/// added; in Unity every GameObject has a Transform.
		/// </summary>
		public Transform transform {
			get { return gameObject.GetComponent<Transform> (); }
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component {
		public Vector3 localPosition;
	}

	public class RectTransform : Transform {
		public Rect rect;
	}

	public struct Rect {
		public float width;
		public float height;
	}

	public struct Vector2 {
		public float x;
		public float y;
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;
	}

	public class Sprite : Object {
	}
}
