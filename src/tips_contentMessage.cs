/// <summary>
/// Wraps one enum of fifteen labels valued 0 to 14 without gaps. MAX is 15, one past the last
/// label, so it equals the count.
/// </summary>
public static class tips_contentMessage
{
	public enum ELabels
	{
		TIPS_CONTENT_01 = 0,
		TIPS_CONTENT_02 = 1,
		TIPS_CONTENT_03 = 2,
		TIPS_CONTENT_04 = 3,
		TIPS_CONTENT_05 = 4,
		TIPS_CONTENT_06 = 5,
		TIPS_CONTENT_07 = 6,
		TIPS_CONTENT_08 = 7,
		TIPS_CONTENT_09 = 8,
		TIPS_CONTENT_10 = 9,
		TIPS_CONTENT_11 = 10,
		TIPS_CONTENT_12 = 11,
		TIPS_CONTENT_13 = 12,
		TIPS_CONTENT_14 = 13,
		TIPS_CONTENT_15 = 14,
		MAX = 15
	}
}
