/// <summary>
/// Holds one nested enum, ELabels, whose members take implicit integer values from zero in
/// declaration order. Each label's value is its position in the list, and MAX, the final member,
/// equals the count of labels before it, here 56.
/// </summary>
public static class formationMessage
{
    public enum ELabels {
        FORMATION_SORT_00,
        FORMATION_SORT_01,
        FORMATION_SORT_02,
        FORMATION_SORT_03,
        FORMATION_SORT_04,
        FORMATION_SORT_05,
        FORMATION_SORT_06,
        FORMATION_SORT_07,
        FORMATION_SORT_08,
        FORMATION_SORT_09,
        FORMATION_SORT_10,
        FORMATION_SORT_11,
        FORMATION_SORT_12,
        FORMATION_SORT_13,
        FORMATION_SORT_14,
        /// <summary>
        /// Numbering is positional: FORMATION_SORT_00 through FORMATION_SORT_14 take 0 to 14, so
        /// FORMATION_BTN_00 is 15.
        /// </summary>
        FORMATION_BTN_00,
        FORMATION_BTN_01,
        FORMATION_BTN_02,
        FORMATION_BTN_03,
        FORMATION_PARTY_00,
        FORMATION_PARTY_01,
        FORMATION_PARTY_02,
        FORMATION_PARTY_03,
        FORMATION_PARTY_04,
        FORMATION_PARTY_05,
        FORMATION_PARTY_06,
        FORMATION_PARTY_07,
        FORMATION_PARTY_08,
        FORMATION_PARTY_09,
        FORMATION_PARTY_10,
        FORMATION_PARTY_11,
        FORMATION_PARTY_12,
        FORMATION_STATUS_00,
        FORMATION_STATUS_01,
        FORMATION_STATUS_02,
        FORMATION_STATUS_03,
        FORMATION_STATUS_04,
        FORMATION_STATUS_05,
        FORMATION_STATUS_06,
        FORMATION_STATUS_07,
        FORMATION_STATUS_08,
        FORMATION_STATUS_09,
        FORMATION_STATUS_10,
        FORMATION_STATUS_11,
        FORMATION_STATUS_12,
        FORMATION_STATUS_13,
        FORMATION_COMBO_00,
        FORMATION_COMBO_01,
        FORMATION_COMBO_02,
        FORMATION_DECISION_00,
        /// <summary>
        /// Suffixes stop following the values here: FORMATION_PARTY_13 is 50 and FORMATION_SORT_15
        /// is 51, so inserting a member anywhere above shifts every later value.
        /// </summary>
        FORMATION_PARTY_13,
        FORMATION_SORT_15,
        FORMATION_SORT_16,
        FORMATION_BTN_04,
        FORMATION_BTN_05,
        FORMATION_BTN_06,
        MAX,
    }
}
