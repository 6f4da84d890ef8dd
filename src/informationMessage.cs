/// <summary>
/// Declares the nested ELabels enum, whose members count up from zero in declaration order; MAX
/// closes the list and equals 44, the number of labels above it.
/// </summary>
public static class informationMessage
{
    public enum ELabels {
        INFO_COMMON_00,
        INFO_COMMON_01,
        INFO_COMMON_02,
        INFO_COMMON_03,
        INFO_COMMON_04,
        INFORMATION_00,
        INFORMATION_01,
        INFORMATION_02,
        INFORMATION_03,
        FRIEND_HISTORY00,
        FRIEND_HISTORY01,
        FRIEND_HISTORY02,
        FRIEND_HISTORY03,
        FRIEND_HISTORY04,
        FRIEND_HISTORY05,
        FRIEND_HISTORY06,
        BATTLE_HISTORY00,
        BATTLE_HISTORY01,
        BATTLE_HISTORY02,
        BATTLE_HISTORY03,
        BATTLE_HISTORY04,
        BATTLE_HISTORY05,
        BATTLE_HISTORY06,
        BATTLE_HISTORY07,
        BATTLE_HISTORY08,
        BATTLE_HISTORY09,
        BATTLE_HISTORY10,
        BATTLE_HISTORY11,
        BATTLE_HISTORY12,
        BATTLE_HISTORY13,
        BATTLE_HISTORY14,
        BATTLE_HISTORY15,
        BATTLE_HISTORY16,
        /// <summary>
        /// Later groups resume after the history blocks rather than next to earlier members with
        /// the same prefix, so INFO_COMMON_05 is 33, not 5.
        /// </summary>
        INFO_COMMON_05,
        INFO_COMMON_06,
        INFO_COMMON_07,
        INFO_COMMON_08,
        INFO_COMMON_09,
        INFO_COMMON_10,
        FRIEND_HISTORY07,
        FRIEND_HISTORY08,
        /// <summary>
        /// BATTLE_HISTORY17 is 41, between FRIEND_HISTORY08 and FRIEND_HISTORY09.
        /// </summary>
        BATTLE_HISTORY17,
        FRIEND_HISTORY09,
        FRIEND_HISTORY10,
        MAX,
    }
}
