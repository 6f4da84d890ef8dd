/// <summary>
/// Declares a nested ELabels enum of 26 stamp labels with implicit values from zero, followed by
/// MAX, which equals that count.
/// </summary>
public static class rookie_stampMessage
{
    public enum ELabels {
        /// <summary>
        /// Here each suffix matches its value, with ROOKIE_STAMP_25 being 25, as long as the
        /// members stay in this order.
        /// </summary>
        ROOKIE_STAMP_00,
        ROOKIE_STAMP_01,
        ROOKIE_STAMP_02,
        ROOKIE_STAMP_03,
        ROOKIE_STAMP_04,
        ROOKIE_STAMP_05,
        ROOKIE_STAMP_06,
        ROOKIE_STAMP_07,
        ROOKIE_STAMP_08,
        ROOKIE_STAMP_09,
        ROOKIE_STAMP_10,
        ROOKIE_STAMP_11,
        ROOKIE_STAMP_12,
        ROOKIE_STAMP_13,
        ROOKIE_STAMP_14,
        ROOKIE_STAMP_15,
        ROOKIE_STAMP_16,
        ROOKIE_STAMP_17,
        ROOKIE_STAMP_18,
        ROOKIE_STAMP_19,
        ROOKIE_STAMP_20,
        ROOKIE_STAMP_21,
        ROOKIE_STAMP_22,
        ROOKIE_STAMP_23,
        ROOKIE_STAMP_24,
        ROOKIE_STAMP_25,
        MAX,
    }
}
