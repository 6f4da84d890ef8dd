/// <summary>
/// SystemTask の数値定義
/// </summary>
public enum EValue
{
	V20 = 20,
	V125 = 125,
}
