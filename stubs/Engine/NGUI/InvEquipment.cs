// Stands in for InvEquipment of NGUI's inventory example: one item per equipment slot; the item's model
// goes onto the character's InvAttachmentPoints of that slot.
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

	// Puts item (or null) into slot and returns what was there. An item made for another slot, or
	// an invalid slot, is refused: the item itself comes back.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		int i = (int)slot;
		if (i <= 0 || i >= mItems.Length) return item;
		if (item != null && item.baseItem != null && item.baseItem.slot != slot) return item;
		InvGameItem prev = mItems[i];
		mItems[i] = item;
		// InvAttachmentPoint is the example's own class, in the game's code: found by name.
		foreach (MonoBehaviour ip in gameObject.GetComponentsInChildren<MonoBehaviour>())
		{
			System.Type t = ip.GetType();
			if (t.Name == "InvAttachmentPoint" && (InvBaseItem.Slot)t.GetField("slot").GetValue(ip) == slot)
				t.GetMethod("Attach").Invoke(ip, new object[] { item != null && item.baseItem != null ? item.baseItem.attachment : null });
		}
		return prev;
	}

	// Equips the item in its own slot; false when it was refused.
	public bool Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return false;
		return Replace(item.baseItem.slot, item) != item;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		int i = (int)slot;
		return (i > 0 && i < mItems.Length) ? mItems[i] : null;
	}
}
