/// <summary>
/// 共通の数値定義
/// </summary>
public class DefinitionCommon
{
	/// <summary>
	/// Each member's value equals the number in its name.
	/// </summary>
	public enum Value
	{
		N0 = 0,
		N1 = 1,
		N10 = 10,
		N100 = 100,
		N200 = 200,
	}

	public enum ESetting
	{
		FPS30 = 30,
	}
}
