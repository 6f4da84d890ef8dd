/*
 * Passes button presses up to the pressed object's parent as ClickButtonLeft, ClickButtonRight or
 * ClickButtonCenter messages, taking the sender GameObject as the argument; a parent with no
 * matching method ignores the message.
 */
using UnityEngine;

public class SubWindowButtonCallback : MonoBehaviour
{
	private void ButtonLeft(System.Object _object)
	{
		GameObject go = _object as GameObject;
		
		go.transform.parent.gameObject.SendMessage("ClickButtonLeft", null,SendMessageOptions.DontRequireReceiver );
	}
	
	private void ButtonRight(System.Object _object)
	{
		GameObject go = _object as GameObject;
		
		go.transform.parent.gameObject.SendMessage("ClickButtonRight", null,SendMessageOptions.DontRequireReceiver );

	}
	
	private void ButtonCenter(System.Object _object)
	{
		GameObject go = _object as GameObject;
		
		go.transform.parent.gameObject.SendMessage("ClickButtonCenter", null,SendMessageOptions.DontRequireReceiver );
	}
}
