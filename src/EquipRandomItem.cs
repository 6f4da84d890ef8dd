using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Example script showing how to create a random item, assigning random properties to it and equipping it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only the first database is used, so InvDatabase.list needs at least one entry.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int totalRarity = 12;

		// The index into this list is also used as the new item's ID.
		int itemID = Random.Range (0, items.Count);
		InvBaseItem baseItem = items[itemID];

		InvGameItem item = new InvGameItem(itemID, baseItem);
		// Quality is 0 to 11, since the upper bound is excluded.
		item.quality = (InvGameItem.Quality)Random.Range(0, totalRarity);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
