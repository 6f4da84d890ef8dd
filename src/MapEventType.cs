/// <summary>
/// USE_CSHARP and INIT share 1000, so START through FRIEND take 1001 to 1004.
/// </summary>
public enum MapEventType
{
	NORMAL,
	MONEY,
	ITEM,
	MONSTER,
	BATTLE,
	FRIEND_POINT,
	USE_CSHARP = 1000,
	INIT = 1000,
	START,
	GOAL,
	WARP,
	FRIEND
}
