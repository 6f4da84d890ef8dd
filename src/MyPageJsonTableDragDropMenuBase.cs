/*
 * Base component for drag-and-drop character menus backed by reserve lists of JSON entries. It
 * keeps the selected drag item and object, the reserve lists indexed by reserve type, and a sort
 * type, all exposed as plain properties. Drag and swipe notices are rebroadcast to this object and
 * all its children. The virtual hooks do nothing or refuse by default, so a subclass must override
 * them to allow swapping or selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPageJsonTableDragDropMenuBase : MonoBehaviour {

	private UIJsonTableDragDrop m_selectChara = null;
	private GameObject m_selectObj = null;
	/// <summary>
	/// The outer index is the reserve type. GetReserveCharaData and GetReserveCharaCount both read
	/// the inner list at m_reserveType.
	/// </summary>
	private List<List<JsonTable>> m_reserveCharaList = new List<List<JsonTable>>();
	private int m_reserveType = 0;
	private EReserveCharaSortType m_sortType = 0;

	public UIJsonTableDragDrop selectChara
	{
		get { return m_selectChara; }
		set { m_selectChara = value; }
	}

	public GameObject selectObj
	{
		get { return m_selectObj; }
		set { m_selectObj = value; }
	}

	public List<List<JsonTable>> reserveCharaList
	{
		get { return m_reserveCharaList; }
		set { m_reserveCharaList = value; }
	}

	public int reserveType
	{
		get { return m_reserveType; }
		set { m_reserveType = value; }
	}

	public EReserveCharaSortType sortType
	{
		get { return m_sortType; }
		set { m_sortType = value; }
	}

	public int GetSortTypeInt()
	{
		return	(int)m_sortType;
	}

	private void StartDragFromChild() 
	{
		// DontRequireReceiver avoids an error when no object in the hierarchy handles the message.
		// The same option is used for the other three rebroadcasts.
		gameObject.BroadcastMessage("StartDragFromParent", null, SendMessageOptions.DontRequireReceiver);
	}

	private void EndDragFromChild() 
	{
		gameObject.BroadcastMessage("EndDragFromParent", null, SendMessageOptions.DontRequireReceiver);
	}

	private void StartSwipeFromChild() 
	{
		gameObject.BroadcastMessage("StartSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
	}

	private void EndSwipeFromChild() 
	{
		gameObject.BroadcastMessage("EndSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void SetCharaData(UIJsonTableDragDrop obj)
	{
	}

	public virtual void SwapCharaData(UIJsonTableDragDrop lhs, UIJsonTableDragDrop rhs)
	{
	}

	public virtual void RemoveChara(UIJsonTableDragDrop obj)
	{
	}

	public virtual bool EnableSwapChara(UIJsonTableDragDrop lhs, UIJsonTableDragDrop rhs)
	{
		return false;
	}

	public virtual bool EnableSelectChara(UIJsonTableDragDrop lhs, UIJsonTableDragDrop rhs)
	{
		return false;
	}

	public virtual void SelectDrogChara(UIJsonTableDragDrop current, UIJsonTableDragDrop src)
	{
	}

	public virtual bool IsSelectChara(UIJsonTableDragDrop selectObj)
	{
		return true;
	}

	public JsonTable GetReserveCharaData(int index)
	{
		// An out-of-range entry index returns null. A reserveType outside the outer list throws
		// ArgumentOutOfRangeException.
		var reserveCharaData = reserveCharaList[m_reserveType];
		if (index >= 0 && index < reserveCharaData.Count) {
			return reserveCharaData[index];
		} else {
			return null;
		}
	}

	/// <summary>
	/// int.Parse throws on non-numeric text, and a parsed value out of range returns null.
	/// </summary>
	public JsonTable GetReserveCharaDataString(string index)
	{
		return GetReserveCharaData(int.Parse(index));
	}

	public int GetReserveCharaCount()
	{
		var reserveCharaData = reserveCharaList[m_reserveType];
		// A null inner list counts as zero entries.
		return	reserveCharaData != null ? reserveCharaData.Count : 0;
	}

}
