// Stands in for InvDatabase of NGUI's inventory example: a list of item definitions; every
// enabled database is in `list`, and a 32-bit id is (databaseID << 16) | item id16.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mActive = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return mActive.ToArray(); } }

	void OnEnable() { if (!mActive.Contains(this)) mActive.Add(this); }
	void OnDisable() { mActive.Remove(this); }
	void OnDestroy() { mActive.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		int dbID = id32 >> 16;
		int itemID = id32 & 0xFFFF;
		foreach (InvDatabase db in mActive)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id16 == itemID) return item;
		}
		return null;
	}
}
