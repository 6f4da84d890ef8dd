/// <summary>
/// Holds the label keys for collection screen text in a nested enum, numbered from zero.
/// </summary>
public static class CollectionMessage
{
	public enum ELabels
	{
		TITLE_01,
		BUTTON_01,
		BUTTON_02,
		BUTTON_03,
		BUTTON_04,
		BUTTON_05,
		BUTTON_06,
		BUTTON_07,
		BUTTON_08,
		BUTTON_09,
		BUTTON_10,
		BUTTON_11,
		BUTTON_12,
		BUTTON_13,
		M_STATUS_01,
		M_STATUS_02,
		M_STATUS_03,
		M_STATUS_04,
		M_STATUS_05,
		M_STATUS_06,
		M_STATUS_07,
		M_STATUS_08,
		P_STATUS_01,
		P_STATUS_02,
		P_STATUS_03,
		EXPLANATION_01,
		EXPLANATION_02,
		EXPLANATION_03,
		EXPLANATION_04,
		EXPLANATION_05,
		EXPLANATION_06,
		/// <summary>
		/// Thirty-one labels precede MAX, so MAX equals 31, the label count.
		/// </summary>
		MAX
	}
}
