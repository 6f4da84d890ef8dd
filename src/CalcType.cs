/// <summary>
/// Enumerates calculation kinds; its only member has the explicit value 40.
/// </summary>
public enum CalcType
{
	psv_Greed = 40
}
