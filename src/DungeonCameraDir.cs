/// <summary>
/// Camera directions run clockwise from UP at 0; NONE is -1 and MAX is 4.
/// </summary>
public enum DungeonCameraDir
{
	NONE = -1,
	UP,
	RIGHT,
	DOWN,
	LEFT,
	MAX
}
