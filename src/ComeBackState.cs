/// <summary>
/// Lists come-back states; NONE is zero, so it is this type's default value.
/// </summary>
public enum ComeBackState
{
	NONE,
	DUNGEON,
	BATTLE,
	RESULT,
	DUNGEON_CONTINUE
}
