// Stand-in for Unity's UI (UnityEngine.UI, the Canvas and the drag events of UnityEngine.EventSystems): widgets hold their state, nothing is laid out or drawn.
namespace UnityEngine {

	public class RectOffset {
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset (int left, int right, int top, int bottom){
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	public class Canvas : Behaviour {
		// There is no layout engine: layouts are always up to date.
		public static void ForceUpdateCanvases (){
		}
	}
}

namespace UnityEngine.UI {

	public class Selectable : MonoBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
	}

	public class Toggle : Selectable {
		public bool isOn;
	}

	public class Scrollbar : Selectable {
	}

	public class Image : MonoBehaviour {
		public Sprite sprite;
	}

	public class Text : MonoBehaviour {
		public string text;
	}

	public class LayoutGroup : MonoBehaviour {
		public RectOffset padding = new RectOffset (0, 0, 0, 0);
	}

	public class HorizontalLayoutGroup : LayoutGroup {
	}

	public class VerticalLayoutGroup : LayoutGroup {
	}
}

namespace UnityEngine.EventSystems {

	public class PointerEventData {
		public Vector2 position;
	}

	public interface IBeginDragHandler {
		void OnBeginDrag (PointerEventData eventData);
	}

	public interface IEndDragHandler {
		void OnEndDrag (PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement {
}

namespace UnityEngine.Audio {
}
