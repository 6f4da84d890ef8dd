/// <summary>
/// Declares a nested ELabels enum with SERIAL_00 to SERIAL_10 as 0 to 10 and MAX as 11.
/// </summary>
public static class serial_campaignMessage
{
    public enum ELabels {
        SERIAL_00,
        SERIAL_01,
        SERIAL_02,
        SERIAL_03,
        SERIAL_04,
        SERIAL_05,
        SERIAL_06,
        SERIAL_07,
        SERIAL_08,
        SERIAL_09,
        SERIAL_10,
        MAX,
    }
}
