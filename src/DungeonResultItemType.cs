/// <summary>
/// Kinds of dungeon result entries, numbered from zero; MAX equals their count, 6.
/// </summary>
public enum DungeonResultItemType
{
	MONEY,
	MONSTER,
	ITEM,
	FRIEND_POINT,
	EXP,
	USER,
	MAX
}
