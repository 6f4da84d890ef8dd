using UnityEngine;

/// <summary>
/// Basic item slots that can be used to store items in item storage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	/// <summary>
	/// Item that's inside this slot.
	/// </summary>

	override protected InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Return the item that would replace the item in this slot.
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
