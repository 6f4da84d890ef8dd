/// <summary>
/// Kinds an ID can refer to, such as monsters, items and currencies; NONE is zero.
/// </summary>
public enum IdKind
{
	NONE,
	MONSTER,
	ITEM,
	GOLD,
	SOUL_POINT,
	EXP,
	POWER,
	BATTLE_POINT,
	LABYRINTH,
	SEARCHER,
	SEARCH_PLACE,
	FRIEND_POINT
}
