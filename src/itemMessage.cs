/// <summary>
/// Declares a nested ELabels enum numbered implicitly from zero in declaration order and closed by
/// MAX, which is 41.
/// </summary>
public static class itemMessage
{
    public enum ELabels {
        BUTTON00,
        BUTTON01,
        BUTTON02,
        BUTTON03,
        BUTTON04,
        LABEL00,
        LABEL01,
        LABEL02,
        LABEL03,
        LABEL04,
        LABEL05,
        LABEL06,
        LABEL07,
        MSG00,
        MSG01,
        MSG02,
        MSG03,
        MSG04,
        MSG05,
        MSG06,
        MSG07,
        MSG08,
        MSG09,
        MSG10,
        MSG11,
        MSG12,
        MSG13,
        MSG14,
        MSG15,
        MSG16,
        MSG17,
        MSG18,
        MSG19,
        /// <summary>
        /// LABEL08 is 33 because it comes after MSG19 rather than after LABEL07, so the name's
        /// suffix is not its value.
        /// </summary>
        LABEL08,
        LABEL09,
        SHOP_STATUS_00,
        SHOP_STATUS_01,
        SHOP_STATUS_02,
        SHOP_STATUS_03,
        SHOP_STATUS_04,
        MSG20,
        MAX,
    }
}
