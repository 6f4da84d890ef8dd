/*
 * Indexes for server state values; the named entries take 0 through 8.
 */
using UnityEngine;

public enum ServerStateType
{
	MONEY_MAX,
	REMOVE_FRIEND_DAY_COUNT_MAX,
	REGIST_MONSTER_COUNT,
	REGIST_TRIBE1_MONSTER_COUNT,
	REGIST_TRIBE2_MONSTER_COUNT,
	REGIST_TRIBE3_MONSTER_COUNT,
	REGIST_TRIBE4_MONSTER_COUNT,
	DUNGEON_MEET_FRIEND_POINT,
	DOWNLOAD_TIMEOUT_TIME,
	/// <summary>
	/// MAX is pinned at 32 rather than following the last entry, which is 8.
	/// </summary>
	MAX = 32
}
