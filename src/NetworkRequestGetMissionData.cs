/*
 * Requests mission data with no body. After a RESPONSE_OK reply with a body, it decrypts the body
 * and converts it into NetworkResultGetMission. GetResult stays null otherwise, and the queue
 * always moves on.
 */
using UnityEngine;
using Common;

public class NetworkRequestGetMissionData : INetBase
{
	private NetworkResultGetMission m_result;
	public NetworkRequestGetMissionData()
		: base(false)
	{
	}

	public NetworkResultGetMission GetResult()
	{
		return m_result;
	}


	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;

		ReqData reqData = new ReqData();
		// The URL is looked up by a string key here, not by a NETWORK_URL value as in the other
		// requests.
		reqData.m_url = work.GetUrl("GET_MISSION_DATA");

		return reqData;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == (int)NETWORK_RESPONSE_ID.RESPONSE_OK)
		{
			if (dataText != null)
			{
				NetworkWork work = NetworkWork.Instance;
				string responseData = work.DecryptRc4Text(dataText);
				JsonTable table = new JsonTable(responseData);

				Debug.Log("GET_MISSION_DATA:" + responseData);

				m_result = table.ConvertObject<NetworkResultGetMission>();
			}
		}
		return RESULT_STATUS.NEXT;
	}
}
