/// <summary>
/// Wraps one enum of labels valued 0 to 45 in four contiguous groups: OPTION 0 to 6, TITLE_MAIN 7
/// to 10, ACCOUNT 11 to 30 and CREATE 31 to 45. MAX is 46, one past the last label, so it equals
/// the count. Because the groups abut, inserting a label shifts every later value, MAX included, so
/// a value stored as a number would then name a different label.
/// </summary>
public static class titleMessage
{
    public enum ELabels
    {
        OPTION_00 = 0,
        OPTION_01 = 1,
        OPTION_02 = 2,
        OPTION_03 = 3,
        OPTION_04 = 4,
        OPTION_05 = 5,
        OPTION_06 = 6,
        TITLE_MAIN_00 = 7,
        TITLE_MAIN_01 = 8,
        TITLE_MAIN_02 = 9,
        TITLE_MAIN_03 = 10,
        ACCOUNT_00 = 11,
        ACCOUNT_01 = 12,
        ACCOUNT_02 = 13,
        ACCOUNT_03 = 14,
        ACCOUNT_04 = 15,
        ACCOUNT_05 = 16,
        ACCOUNT_06 = 17,
        ACCOUNT_07 = 18,
        ACCOUNT_08 = 19,
        ACCOUNT_09 = 20,
        ACCOUNT_10 = 21,
        ACCOUNT_11 = 22,
        ACCOUNT_12 = 23,
        ACCOUNT_13 = 24,
        ACCOUNT_14 = 25,
        ACCOUNT_15 = 26,
        ACCOUNT_16 = 27,
        ACCOUNT_17 = 28,
        ACCOUNT_18 = 29,
        ACCOUNT_19 = 30,
        CREATE_00 = 31,
        CREATE_01 = 32,
        CREATE_02 = 33,
        CREATE_03 = 34,
        CREATE_04 = 35,
        CREATE_05 = 36,
        CREATE_06 = 37,
        CREATE_07 = 38,
        CREATE_08 = 39,
        CREATE_09 = 40,
        CREATE_10 = 41,
        CREATE_11 = 42,
        CREATE_12 = 43,
        CREATE_13 = 44,
        CREATE_14 = 45,
        MAX = 46
    }
}
