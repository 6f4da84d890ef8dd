/// <summary>
/// Internal enum whose single member shares the type's name and has value zero.
/// </summary>
internal enum LState
{
	LState
}
