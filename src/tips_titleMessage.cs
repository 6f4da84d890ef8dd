/// <summary>
/// Wraps one enum of fifteen title labels valued 0 to 14 in order. MAX is 15, which equals the
/// label count.
/// </summary>
public static class tips_titleMessage
{
	public enum ELabels
	{
		TIPS_TITLE_01 = 0,
		TIPS_TITLE_02 = 1,
		TIPS_TITLE_03 = 2,
		TIPS_TITLE_04 = 3,
		TIPS_TITLE_05 = 4,
		TIPS_TITLE_06 = 5,
		TIPS_TITLE_07 = 6,
		TIPS_TITLE_08 = 7,
		TIPS_TITLE_09 = 8,
		TIPS_TITLE_10 = 9,
		TIPS_TITLE_11 = 10,
		TIPS_TITLE_12 = 11,
		TIPS_TITLE_13 = 12,
		TIPS_TITLE_14 = 13,
		TIPS_TITLE_15 = 14,
		MAX = 15
	}
}
