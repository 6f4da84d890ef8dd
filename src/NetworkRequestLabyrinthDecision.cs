/*
 * Sends the chosen labyrinth and friend ids as an encrypted JSON payload to the labyrinth decision
 * URL and, once a response reaches the callback, clears the NetReqParam cache and lets the queue
 * continue.
 */
using UnityEngine;


public class NetworkRequestLabyrinthDecision : INetBase
{
	private string m_labyrinthId;
	private string m_friendId;
	public NetworkRequestLabyrinthDecision(string labyrinthId, string friendId)
		: base(false)
	{
		m_labyrinthId = labyrinthId;
		m_friendId = friendId;
	}


	/// <summary>
	/// Built on each send attempt from the ids captured at construction.
	/// </summary>
	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;

		JsonTable data = new JsonTable();

		data.SetValue("labyrinth_id", m_labyrinthId);
		data.SetValue("friend_id", m_friendId);

		string requestText = data.CreateJsonText();
		Debug.Log(requestText);

		string encrypted = work.EncryptRc4Text(requestText);

		ReqData reqData = new ReqData();
		reqData.m_url = work.GetUrl(NETWORK_URL.LABYRINTH_DECISION);
		reqData.m_data = encrypted;

		return reqData;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		Debug.Log("end id = " + (NETWORK_RESPONSE_ID)header.id);

		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}
