/*
 * Uploads the current dungeon state (walked points, rooms, battle results, flags and opened
 * labyrinths) as an encrypted JSON payload to the labyrinth result URL and keeps the decrypted
 * reply as a ResultData. GetResult returns null until a RESPONSE_OK reply with a body has been
 * converted. The NetReqParam cache is cleared after every callback.
 */
using UnityEngine;
using Common;

public class NetworkRequestLabyrinthResult : INetBase
{
	/// <summary>
	/// Reply shape filled from the decrypted JSON by ConvertObject; the nested arrays use DropData
	/// and OpenData.
	/// </summary>
	public class ResultData : JsonTable
	{
		public int exp;
		public int money;
		public int fp;
		public DropData[] drop;
		public int lv;				// レベルアップ数
		public int lvup;			// レベルアップ時のジュエル入手数
		public int status_point;	// レベルアップ時のステータスポイント
		public OpenData[] open_list;
		public string labyrint_name;
		public bool is_complete;
		public string[] reward_item_list;
		// 各イベントデータ
		public JsonTable eventData;
	};
	public class DropData : JsonTable
	{
		public CommonID id;
		public string resource;
	};
	public class OpenData : JsonTable
	{
		public CommonID labyrinth_id;
		public string world_name;
		public string area_name;
		public string labyrinth_name;
	};

	private ResultData m_networkResult;

	public NetworkRequestLabyrinthResult()
		: base(false)
	{
	}

	public ResultData GetResult()
	{
		return m_networkResult;
	}


	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;

		// Global flags are wrapped in MapNetworkGlobalFlagsData before being added to the payload.
		MapNetworkGlobalFlagsData global = new MapNetworkGlobalFlagsData(GlobalWork.gameData.m_dungeon.m_mapGlobalFlags);

		JsonTable data = new JsonTable();
		data.SetValue("walked", GlobalWork.gameData.m_dungeon.m_pointData);
		data.SetValue("room", GlobalWork.gameData.m_dungeon.m_roomPointData);
		data.SetValue("battle_result", GlobalWork.gameData.m_dungeon.m_battleResultData);
		data.SetValue("labyrinth_flag", GlobalWork.gameData.m_dungeon.m_mapFlags);
		data.SetValue("global_flag", global);
		data.SetValue("open_id_list", GlobalWork.gameData.m_dungeon.m_openLabyrinthId);
		string requestText = data.CreateJsonText(false);
		Debug.Log(requestText);
		string encrypted = work.EncryptRc4Text(requestText);

		ReqData reqData = new ReqData();
		reqData.m_url = work.GetUrl(NETWORK_URL.LABYRINTH_RESULT);
		reqData.m_data = encrypted;
		return reqData;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// Non-OK ids leave m_networkResult unchanged, but the cache below is still cleared.
		if (header.id == (int)NETWORK_RESPONSE_ID.RESPONSE_OK)
		{
			if (dataText != null)
			{
				NetworkWork work = NetworkWork.Instance;
				string responseData = work.DecryptRc4Text(dataText);
				JsonTable table = new JsonTable(responseData);

				Debug.Log(responseData);

				m_networkResult = table.ConvertObject<ResultData>();
			}
		}

		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}
