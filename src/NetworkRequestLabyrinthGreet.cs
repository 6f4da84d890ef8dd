/*
 * Sends the friend id as encrypted JSON to the greet URL. Any response that reaches the callback
 * is ignored and the queue moves on.
 */
using UnityEngine;


public class NetworkRequestLabyrinthGreet : INetBase
{
	private string m_friendId;
	public NetworkRequestLabyrinthGreet(string friendId)
		: base(false)
	{
		m_friendId = friendId;
	}


	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;

		JsonTable data = new JsonTable();

		data.SetValue("friend_id", m_friendId);

		string stack = data.CreateJsonText();
		Debug.Log(stack);

		string orgData = work.EncryptRc4Text(stack);

		ReqData reqData = new ReqData();
		reqData.m_url = work.GetUrl(NETWORK_URL.LABYRINTH_GREET);
		reqData.m_data = orgData;

		return reqData;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		return RESULT_STATUS.NEXT;
	}
}
