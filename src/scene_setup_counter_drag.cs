// Unity classes
using UnityEngine;
using UnityEngine.EventSystems;


// Put on each hidden counter strip: tells scene_main when a drag of its counter begins and ends.
public class scene_setup_counter_drag : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	// The strip's counter: "Duration", "Inspiration" or "Expiration"
	public string counterName;

	public void OnBeginDrag(PointerEventData eventData){

		scene_main.instance.beginDragXPos = eventData.position.x;

		if (counterName == "Duration") {
			scene_main.instance.beginDurationDrag = true;
		}
		if (counterName == "Inspiration") {
			scene_main.instance.beginInspirationDrag = true;
		}
		if (counterName == "Expiration") {
			scene_main.instance.beginExpirationDrag = true;
		}
	}

	public void OnEndDrag(PointerEventData eventData){

		// Lifting the finger commits the value under the strip.
		if (counterName == "Duration") {
			scene_main.instance.endDurationDrag = true;
			scene_main.instance.Duration_Scroll_Change ();
		}
		if (counterName == "Inspiration") {
			scene_main.instance.endInspirationDrag = true;
			scene_main.instance.Inspiration_Scroll_Change ();
		}
		if (counterName == "Expiration") {
			scene_main.instance.endExpirationDrag = true;
			scene_main.instance.Expiration_Scroll_Change ();
		}
	}
}
