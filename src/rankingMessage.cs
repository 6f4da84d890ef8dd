/// <summary>
/// Declares a nested ELabels enum numbered from zero by position, ending in MAX, which is 29.
/// </summary>
public static class rankingMessage
{
    public enum ELabels {
        /// <summary>
        /// Suffixes start at 01 while values start at 0, so LABEL_n has the value n minus 1.
        /// </summary>
        LABEL_01,
        LABEL_02,
        LABEL_03,
        LABEL_04,
        LABEL_05,
        LABEL_06,
        LABEL_07,
        LABEL_08,
        LABEL_09,
        LABEL_10,
        LABEL_11,
        LABEL_12,
        LABEL_13,
        LABEL_14,
        LABEL_15,
        LABEL_16,
        LABEL_17,
        LABEL_18,
        LABEL_19,
        LABEL_20,
        LABEL_21,
        LABEL_22,
        LABEL_23,
        LABEL_24,
        LABEL_25,
        LABEL_26,
        LABEL_27,
        LABEL_28,
        LABEL_29,
        MAX,
    }
}
