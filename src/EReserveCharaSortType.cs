/// <summary>
/// Sort orders for reserve characters, mostly paired descending and ascending for each stat.
/// </summary>
public enum EReserveCharaSortType
{
	GET,
	BP_BIG,
	BP_LOW,
	RARITY_BIG,
	RARITY_LOW,
	LV_BIG,
	LV_LOW,
	ATK_BIG,
	ATK_LOW,
	DEF_BIG,
	DEF_LOW,
	HP_BIG,
	HP_LOW,
	SPECIES,
	SKILL_NONE
}
