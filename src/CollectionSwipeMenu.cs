/*
 * Relays the start and end of a swipe from a child to the whole hierarchy under this object, and
 * to the Lua controller on collectionWindow_lua, which is looked up once in Awake.
 */
using UnityEngine;

public class CollectionSwipeMenu : MonoBehaviour
{
	KopiLuaController m_luaController = null;

	void Awake()
	{
		GameObject go = GameObject.Find("collectionWindow_lua");
		if(null != go) {
			m_luaController = go.GetComponent<KopiLuaController>();
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void StartSwipeFromChild() {
		// DontRequireReceiver stops the broadcast from logging an error when nothing handles it.
		gameObject.BroadcastMessage( "StartSwipeFromParent", null, SendMessageOptions.DontRequireReceiver );
		if(null != m_luaController) {
			m_luaController.CallFunction( "StartSwipe", null, null );
		}
	}
	void EndSwipeFromChild() {
		gameObject.BroadcastMessage( "EndSwipeFromParent", null, SendMessageOptions.DontRequireReceiver );
		if(null != m_luaController) {
			m_luaController.CallFunction( "EndSwipe", null, null );
		}
	}
}
