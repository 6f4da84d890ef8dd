/*
 * Sends the same dungeon state payload as the labyrinth result request, but to the next random
 * labyrinth URL; the reply body is not read, only its id is logged and the NetReqParam cache
 * cleared.
 */
using UnityEngine;
using Common;

public class NetworkRequestNextRandomLabyrinth : INetBase
{
	public NetworkRequestNextRandomLabyrinth()
		: base(false)
	{
	}

	/// <summary>
	/// State is read from GlobalWork.gameData when the request is sent, not when it is constructed.
	/// </summary>
	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;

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
		reqData.m_url = work.GetUrl(NETWORK_URL.LABYRINTH_NEXT_RANDOM);
		reqData.m_data = encrypted;
		return reqData;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		Debug.Log("end id = " + (NETWORK_RESPONSE_ID)header.id);

		// Cleared whatever the response id.
		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}
