/// <summary>
/// Wraps one enum of 27 labels valued 0 to 26 in contiguous runs: three MENU, five BUTTON, three
/// PANEL and sixteen ERROR entries. MAX is 27, one past the last label, so it equals the label
/// count.
/// </summary>
public static class sp_shopMessage
{
	public enum ELabels
	{
		SPSYOP_MENU_00 = 0,
		SPSYOP_MENU_01 = 1,
		SPSYOP_MENU_02 = 2,
		SPSHOP_BUTTON_00 = 3,
		SPSHOP_BUTTON_01 = 4,
		SPSHOP_BUTTON_02 = 5,
		SPSHOP_BUTTON_03 = 6,
		SPSHOP_BUTTON_04 = 7,
		SPSHOP_PANEL_00 = 8,
		SPSHOP_PANEL_01 = 9,
		SPSHOP_PANEL_02 = 10,
		SPSHOP_ERROR_00 = 11,
		SPSHOP_ERROR_01 = 12,
		SPSHOP_ERROR_02 = 13,
		SPSHOP_ERROR_03 = 14,
		SPSHOP_ERROR_04 = 15,
		SPSHOP_ERROR_05 = 16,
		SPSHOP_ERROR_06 = 17,
		SPSHOP_ERROR_07 = 18,
		SPSHOP_ERROR_08 = 19,
		SPSHOP_ERROR_09 = 20,
		SPSHOP_ERROR_10 = 21,
		SPSHOP_ERROR_11 = 22,
		SPSHOP_ERROR_12 = 23,
		SPSHOP_ERROR_13 = 24,
		SPSHOP_ERROR_14 = 25,
		SPSHOP_ERROR_15 = 26,
		MAX = 27
	}
}
