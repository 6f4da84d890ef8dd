// Stands in for NGUI 2.x UICamera: the event camera of a UI layer. currentTouch is the touch being
// handled (its `current` is the object under it); whoever delivers a touch sets it.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	public static MouseOrTouch currentTouch;
}
