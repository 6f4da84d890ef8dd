// Stands in for UIItemSlot of NGUI's inventory example: a slot showing observedItem; a click picks
// its item up, or swaps the item in hand with it (the hand is shared by all slots).
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	protected void OnClick()
	{
		if (mDraggedItem != null)
		{
			InvGameItem item = Replace(mDraggedItem);
			if (item != mDraggedItem) mDraggedItem = item;
		}
		else if (observedItem != null)
		{
			mDraggedItem = Replace(null);
		}
	}
}
