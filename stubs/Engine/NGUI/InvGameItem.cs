// Stands in for InvGameItem of NGUI's inventory example: one item instance made from a definition,
// with its quality and level.
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	int mBaseItemID;
	InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bi)
	{
		mBaseItemID = id;
		mBaseItem = bi;
	}

	public InvBaseItem baseItem { get { return mBaseItem; } }
}
