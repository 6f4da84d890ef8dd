/*
 * Two data classes derived from JsonTable hold friend information and contain no logic. FriendData
 * is the short per-friend record: id, level, last login, bring count, nickname and one monster
 * image name. FriendDetailData is the fuller profile: six monster image names, a leader position,
 * party stats, battle win/loss counts, two block flags and a profile comment. Numeric fields start
 * at zero and strings at String.Empty; the three leading fields and the two flags of
 * FriendDetailData start at their type defaults.
 */
using System;

/// <summary>
/// 基本のフレンド情報
/// </summary>
public class FriendData : JsonTable
{
	// Key
	public uint friendId = 0;

	// Int
	public int level = 0;
	// Long
	public long lastLoginTime = 0;
	/// <summary>
	/// bringCount is an int even though it sits under the Long heading.
	/// </summary>
	public int bringCount = 0;

	// String
	public string nickname = String.Empty;
	public string monsterImgResourceName = String.Empty;
}

/// <summary>
/// フレンドの詳細情報
/// </summary>
public class FriendDetailData : JsonTable
{
    public bool canFriendRequest;

    public int friendState;

    public int remainingBattleCount;

	/// <summary>
	/// フレンドの基本情報
	/// </summary>
	public uint friendId = 0;
	public string nickname = String.Empty;
	public int level = 0;
	public string monsterImgResourceName1 = String.Empty;
	public string monsterImgResourceName2 = String.Empty;
	public string monsterImgResourceName3 = String.Empty;
	public string monsterImgResourceName4 = String.Empty;
	public string monsterImgResourceName5 = String.Empty;
	public string monsterImgResourceName6 = String.Empty;

	/// <summary>
	/// リーダー位置
	/// </summary>
	public int monsterLeaderLocation = 0;

	/// <summary>
	/// パーティの情報
	/// </summary>
	public int partyStatusAtk = 0;
	public int partyStatusDef = 0;
	public int partyStatusHp = 0;
	public int partyStatusBp = 0;

	public int maxBp = 0;

	/// <summary>
	/// その他の情報
	/// </summary>
	// Long
	public long lastLoginTime = 0;
	// Int
	public int bringCount = 0;
	/// <summary>
	/// These counters are plain ints with no range checks, so any value read in is kept as is.
	/// </summary>
	public int friendCount = 0;
	public int monsterCount = 0;
	public int monsterMaxCount = 0;
	public int monsterCollectCount = 0;
	public int atkWinCount = 0;
	public int atkLoseCount = 0;
	public int defWinCount = 0;
	public int defLoseCount = 0;
	public int atkPerformancePoint = 0;
	// 拒否関連
	public bool blackList;
	public bool blackListed;
	// プロフ文
	public string prComment = String.Empty;
}
