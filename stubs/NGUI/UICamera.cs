// Stand-in for the NGUI UI package: UICamera, which turns touches into messages to the touched object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		// The object the touch is over.
		public GameObject current;
	}

	// The touch being handled; the host sets its current object while it taps one.
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// Receives the events that hit no widget.
	public static GameObject fallThrough;
}
