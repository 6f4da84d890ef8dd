/// <summary>
/// Describes which arguments, long values or common IDs, a dungeon event function takes.
/// </summary>
public enum DungeonEventFuncType
{
	ARG_NONE,
	ARG0_LONG,
	ARG0_LONG_ARG1_LONG,
	ARG1_LONG,
	ARG0_COMMON_ID,
	ARG0_COMMON_ID_ARG1_LONG
}
