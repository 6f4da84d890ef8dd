/// <summary>
/// Declares a nested ELabels enum whose implicit values run from zero by position, with MAX equal
/// to 36, the label count.
/// </summary>
public static class optionMessage
{
    public enum ELabels {
        BUTTON00,
        BUTTON01,
        BUTTON02,
        BUTTON03,
        BUTTON04,
        BUTTON05,
        BUTTON06,
        BUTTON07,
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
        CONTRIBUTE00,
        CONTRIBUTE01,
        CONTRIBUTE02,
        CONTRIBUTE03,
        CONTRIBUTE04,
        CONTRIBUTE05,
        /// <summary>
        /// MSG05 resumes the MSG series at value 27, after the CONTRIBUTE block.
        /// </summary>
        MSG05,
        MSG06,
        MSG07,
        MSG08,
        CONTRIBUTE06,
        CONTRIBUTE07,
        CONTRIBUTE08,
        PREREGISTER00,
        MSG09,
        MAX,
    }
}
