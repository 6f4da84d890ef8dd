/*
 * Sends a friend id as an encrypted JSON payload to the labyrinth greet URL; the response is
 * ignored and the queue continues.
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

		string requestText = data.CreateJsonText();
		Debug.Log(requestText);

		string encrypted = work.EncryptRc4Text(requestText);

		ReqData reqData = new ReqData();
		reqData.m_url = work.GetUrl(NETWORK_URL.LABYRINTH_GREET);
		reqData.m_data = encrypted;

		return reqData;
	}

	/// <summary>
	/// Neither header nor body is read here.
	/// </summary>
	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		return RESULT_STATUS.NEXT;
	}
}
