/// <summary>
/// Two font types, valued 0 and 1, with MAX equal to 2.
/// </summary>
public enum FontType
{
	TYPE_0,
	TYPE_1,
	MAX
}
