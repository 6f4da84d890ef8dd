/// <summary>
/// Monster rarity from C (0) to AAA_PLUS (9), each grade followed by its plus.
/// </summary>
public enum MONSTER_RARITY
{
	C,
	C_PLUS,
	B,
	B_PLUS,
	A,
	A_PLUS,
	AA,
	AA_PLUS,
	AAA,
	AAA_PLUS
}
