/// <summary>
/// Result icon grades numbered from zero, so C is 0 and A is 2.
/// </summary>
public enum DungeonMonsterResultIcon
{
	C,
	B,
	A
}
