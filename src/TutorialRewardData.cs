/// <summary>
/// A reward row: a type code, a CommonID item, an amount stored as text, and a name.
/// </summary>
public class TutorialRewardData : JsonTable
{
	public int type;
    public CommonID item_id;
	public string item_amount;
	public string name;
}
