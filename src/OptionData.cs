/*
 * User settings stored in UserData: mute and vibration switches, per-list sort type codes, and
 * summon and sacrifice toggles.
 */
using UnityEngine;

public class OptionData
{
    public bool m_bgmMute;
    public bool m_seMute;
    public bool m_vibEnable;
    public int m_monsterSortType;
    public int m_friendSortType;
    public bool m_summonEnable;
    public bool m_sacrificeEnable;
    public int m_clanSortType;
    public int m_clanBattleSortType;
}
