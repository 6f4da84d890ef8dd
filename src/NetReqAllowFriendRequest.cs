/*
 * Sends one friend id to the allow-friend-request endpoint as RC4-encrypted JSON and only logs the
 * decrypted reply.
 */
using UnityEngine;

public class NetReqAllowFriendRequest : INetBase
{
	string m_friendId;	// フレンドID

	public NetReqAllowFriendRequest(string friendId)
		: base(false)
	{
		m_friendId = friendId;
	}
	
	override protected ReqData req()
	{
		NetworkWork networkWork = NetworkWork.Instance;
		
		JsonTable sb = new JsonTable();
		sb.SetValue("friend_id", m_friendId);
		
		string data = sb.CreateJsonText(true);
		Debug.Log(data);
		string encrypted = networkWork.EncryptRc4Text(data);
		
		ReqData result = new ReqData();
		result.m_url = networkWork.GetUrl(NETWORK_URL.ALLOW_FRIEND_REQUEST);
		result.m_data = encrypted;
		return result;
	}
	/// <summary>
	/// The reply is decrypted only when header.id is 0 and text is present; nothing is parsed from
	/// it, and every path returns NEXT.
	/// </summary>
	override protected RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// errorがあった場合の処理
		if (header.id == 0 && dataText != null)
		{
			NetworkWork networkWork = NetworkWork.Instance;
			string decrypted = networkWork.DecryptRc4Text(dataText);
			
			Debug.Log("ALLOW_FRIEND_REQUEST:" + decrypted);
		}
		
		return RESULT_STATUS.NEXT;
	}
}
