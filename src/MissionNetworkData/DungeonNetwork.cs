/*
 * Network helpers for the mission and dungeon screens, plus two friend list payload types in
 * MissionNetworkData. DungeonNetwork builds one get request with NetReqParam and keeps its table
 * id and request name. GetNetResultFriendSelectData reads the result with those, so NetRequest
 * must come first. RequestMissionData creates the mission request that GetMissionDataResult and
 * FindWorldObjectFromId read. The remaining methods treat a labyrinth id as a decimal string of a
 * 64-bit value and mask bit fields out of it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MissionNetworkData
{
	/// <summary>
	/// フレンド情報
	/// </summary>
	public class FriendData : JsonTable
	{
		public string		friend_id;			// フレンドのID(String)
		public string 		nickname;			// フレンドの名前
		public System.DateTime 	bring_last_at;		// 最終連れ歩き時間
		public System.DateTime 	became_friend_at;	// フレンド申請された時間
		public bool		is_friend;			// フレンドかどうか
		public bool		is_param_half;		// フレンドの情報がハーフかどうか
		public CharaData	monster;			// フレンドの連れているモンスター
	}

	/// <summary>
	/// フレンド情報(選択用)
	/// </summary>
	public class FriendSelectData : JsonTable
	{
		/// <summary>
		/// Friend entries together with the current and maximum friend counts.
		/// </summary>
		public List<FriendData> friendData;
		public int friendNum;
		public int friendMaxNum;
	};
};

public class DungeonNetwork : MonoBehaviour
{
	private NetReqParam m_req		= null;
	private int			m_netId;
	private string		m_requestName;
	private NetworkRequestGetMissionData	m_netReqMissionData;

    // Use this for initialization
    void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	/// <summary>
	/// ネット通信を行う
	/// </summary>
	/// <param name="tableName">クエリテーブル名</param>
	/// <param name="requestName">リクエストメソッド名</param>
	public void NetRequest(string tableName, string requestName)
	{
		// Each call replaces the previous request, so only the latest request's result can be
		// read.
		m_req		= new NetReqParam();
		m_netId		= m_req.beginTable(tableName);
		m_requestName	= requestName;

		// リクエストをセットする
		m_req.getRequest(m_netId, m_requestName, false);

		// 終了処理
		m_req.endTable(m_netId);
	}

	/// <summary>
	/// フレンド情報を取得する
	/// </summary>
	public MissionNetworkData.FriendSelectData GetNetResultFriendSelectData()
	{
		return m_req.getResult<MissionNetworkData.FriendSelectData>(m_netId, m_requestName);
	}

	/// <summary>
	/// ダンジョンで使用するマスデータ以外をサーバへリクエスト
	/// </summary>
	public void RequestMissionData()
	{
		// GetMissionDataResult and FindWorldObjectFromId need this to have been called first.
		m_netReqMissionData = new NetworkRequestGetMissionData();
	}

	/// <summary>
	/// リストのソート(降順)
	/// </summary>
	/// <param name="eAreaList">エリアデータのリスト</param>
	/// <returns>ソート済みエリアデータリスト</returns>
	public List<NetworkResultGetMission.Area> SortEventAreaDataList(List<NetworkResultGetMission.Area> eAreaList)
	{
		// 降順処理
		List<NetworkResultGetMission.Area> ret = eAreaList;
		// Sorts the caller's own list in place and returns the same reference. Entries with sort
		// values 3, 1, 2 come out as 3, 2, 1.
		ret.Sort((NetworkResultGetMission.Area eArea1 , NetworkResultGetMission.Area eArea2)=>
		         {
		         	return eArea2.sort - eArea1.sort;
		         });

		return ret;
	}


	// ミッション一覧の結果
	public NetworkResultGetMission GetMissionDataResult()
	{
		return m_netReqMissionData.GetResult();
	}

	public NetworkResultGetMission.World FindWorldObjectFromId(string id)
	{
		// Returns the first world whose id compares equal, or null when none does.
		NetworkResultGetMission mission	= m_netReqMissionData.GetResult();
		foreach (NetworkResultGetMission.World world in mission.world_data)
		{
			if (string.Compare(world.world_id, id) == 0)
			{
				return world;
			}
		}
		return null;
	}

	public NetworkResultGetMission.Area FindAreaObjectFromId(string id, List<NetworkResultGetMission.Area> areaList)
	{
		foreach( NetworkResultGetMission.Area area in areaList)
		{
			if (string.Compare(area.area_id, id) == 0)
			{
				return area;
			}
		}
		return null;
	}

    /// <summary>
    /// Callers pass these as the int maskType.
    /// </summary>
    enum LabyrinthIdMaskType
    {
        LIMT_WORLD          = 0,
        LIMT_WORLD_AREA     = 1,
    };

    // Make World Event Area ID from Labyrinth_id. 
    public string GetMaskId(string labyrinthId, int maskType)
    {
        // Any other maskType leaves this at 0, so the result is "0".
        ulong split_id = 0; 

        // WorldId = MaskId
        if ((int)LabyrinthIdMaskType.LIMT_WORLD == maskType)
        {
            // Keeps the top 24 bits (40–63). For 0x0000010203040506 this gives 0x0000010000000000,
            // returned as "1099511627776". ulong.Parse throws on text that is not a number.
            split_id = (ulong.Parse(labyrinthId) & 0xFFFFFF0000000000);
        }
        // AreaId = MaskId
        else if ((int)LabyrinthIdMaskType.LIMT_WORLD_AREA == maskType)
        {
            // Keeps the top 40 bits (24–63). The same example gives 0x0000010203000000, returned
            // as "1108151894016".
            split_id = (ulong.Parse(labyrinthId) & 0xFFFFFFFFFF000000);
        }

        return split_id.ToString();
    }

    // IsEvent領域内にあるか
    public bool IsEvent(string labyrinthId)
    {
        // 40bit目から16bitを抽出
        int event_flg = (int)((ulong.Parse(labyrinthId) >> 40) & 0xFFFF);

        // 上記が1000以上だったらイベント領域
        if (1000 <= event_flg)
        {
            // The 16-bit field checked here (bits 40–55) lies inside the bits GetMaskId keeps for
            // a world. A field of 999 returns false and 1000 returns true, and bits 56–63 are
            // ignored.
            return true;
        }
        return false;
    }

    public void UseItem(string itemId)
    {
        // Starts the item-use request and keeps no reference to it here.
        new NetReqUseItem(itemId);
    }

	public CommonID GetCommonID(string labyrinthId)
	{
		// Uses long.Parse, so an id above long.MaxValue throws OverflowException here, though
		// GetMaskId's ulong.Parse accepts it.
		return new CommonID(long.Parse(labyrinthId) );
	}
}
