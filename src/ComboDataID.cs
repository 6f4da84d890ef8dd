/// <summary>
/// Numbers combo data kinds from 1, so no member is zero and MAX is 17.
/// </summary>
public enum ComboDataID
{
	IMPULSE = 1,
	COVERT,
	PSYCHO,
	CYPHER,
	RARITY,
	BP,
	LEVEL,
	SKILL,
	DEVIL,
	STRUCTURE_DEVIL,
	IMMORTALITY,
	BEAST,
	FAIRY,
	DRAGON,
	INSECT,
	SUBPEOPLE,
	MAX
}
