/// <summary>
/// Declares a nested ELabels enum whose members take implicit values from zero in declaration
/// order. The members are grouped by prefix, and MAX closes the list at 62, the number of labels.
/// </summary>
public static class searchMessage
{
    public enum ELabels {
        LABEL_00,
        LABEL_01,
        LABEL_02,
        LABEL_03,
        LABEL_04,
        LABEL_05,
        LABEL_06,
        /// <summary>
        /// LABEL_00 to LABEL_06 fill 0 to 6, so CHARA_PANEL_00 is 7.
        /// </summary>
        CHARA_PANEL_00,
        CHARA_PANEL_01,
        CHARA_PANEL_02,
        CHARA_PANEL_03,
        CHARA_PANEL_04,
        CHARA_PANEL_05,
        CHARA_PANEL_06,
        CHARA_PANEL_07,
        CHARA_PANEL_08,
        CHARA_PANEL_09,
        CHARA_PANEL_10,
        CHARA_PANEL_11,
        AREA_PANEL_00,
        AREA_PANEL_01,
        AREA_PANEL_02,
        DESCRIPTION_00,
        DESCRIPTION_01,
        DESCRIPTION_02,
        DESCRIPTION_03,
        DESCRIPTION_04,
        DESCRIPTION_05,
        DESCRIPTION_06,
        DESCRIPTION_07,
        DESCRIPTION_08,
        DESCRIPTION_09,
        DESCRIPTION_10,
        BUTTON_00,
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
        WINDOW_DESCRIPTION_00,
        /// <summary>
        /// The sequence has no _01 member, so WINDOW_DESCRIPTION_00 is 46 and WINDOW_DESCRIPTION_02
        /// is 47.
        /// </summary>
        WINDOW_DESCRIPTION_02,
        WINDOW_DESCRIPTION_03,
        WINDOW_DESCRIPTION_04,
        WINDOW_DESCRIPTION_05,
        MSG_00,
        MSG_01,
        MSG_02,
        MSG_03,
        MSG_04,
        MSG_05,
        MSG_06,
        MSG_07,
        MSG_08,
        /// <summary>
        /// BUTTON_13 is 60 and DESCRIPTION_11 is 61, both placed after MSG_08 rather than with
        /// their own series.
        /// </summary>
        BUTTON_13,
        DESCRIPTION_11,
        MAX,
    }
}
