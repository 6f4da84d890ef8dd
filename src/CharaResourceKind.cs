/// <summary>
/// Lists resource kinds, from character images to banners, numbered from zero in order.
/// </summary>
public enum CharaResourceKind
{
	IMAGE_S,
	IMAGE_L,
	BATTLE_2D,
	BATTLE_BOSS,
	SEARCH_MAP,
	ITEM_S,
	ITEM_M,
	ITEM_L,
	SEARCHER,
	SEARCH_PLACE,
	BATTLE_BG,
	SUMMON_BANNER,
	EVENT_BANNER
}
