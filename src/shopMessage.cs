/// <summary>
/// Declares a nested ELabels enum whose members count up from zero by position, grouped by prefix,
/// with MAX closing the list at 27.
/// </summary>
public static class shopMessage
{
    public enum ELabels {
        MENU_00,
        MENU_01,
        MENU_02,
        MENU_BUTTON_00,
        MENU_BUTTON_01,
        MENU_BUTTON_02,
        MENU_BUTTON_03,
        MENU_BUTTON_04,
        MENU_BUTTON_05,
        /// <summary>
        /// The MENU and MENU_BUTTON entries fill 0 to 8, so ITEM_PANEL_00 is 9.
        /// </summary>
        ITEM_PANEL_00,
        ITEM_PANEL_01,
        ITEM_PANEL_02,
        ITEM_PANEL_03,
        CONFIRM_ITEM_WINDOW_00,
        CONFIRM_ITEM_WINDOW_01,
        CONFIRM_ITEM_WINDOW_02,
        CONFIRM_ITEM_WINDOW_03,
        CONFIRM_ITEM_WINDOW_04,
        CONFIRM_ITEM_WINDOW_05,
        CONFIRM_ITEM_WINDOW_06,
        SP_SHORTAGE_WINDOW_00,
        SP_SHORTAGE_WINDOW_01,
        SP_SHORTAGE_WINDOW_02,
        CONFIRM_ITEM_LACK_SP_WINDOW_00,
        CONFIRM_ITEM_LACK_SP_WINDOW_01,
        CONFIRM_ITEM_LACK_SP_WINDOW_02,
        SHOP_CAUTION_00,
        MAX,
    }
}
