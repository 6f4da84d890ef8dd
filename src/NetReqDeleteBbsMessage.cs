/*
 * Deletes one message identified by friend id and message id, sending the pair as RC4-encrypted
 * JSON. The callback only decrypts and logs an OK reply and keeps nothing.
 */
using UnityEngine;

/// <summary>
/// Net request DeleteBbsMessage
/// メッセージ削除
/// </summary>
public class NetReqDeleteBbsMessage : INetBase {
	private string m_friendId;
	private string m_messageId;

	public NetReqDeleteBbsMessage(string friendId, string messageId) : base(false) {
		m_friendId = friendId;
		m_messageId = messageId;
	}

	protected override ReqData req() {
		NetworkWork work = NetworkWork.Instance;

		JsonTable subtable = new JsonTable();
		subtable.SetValue("friend_id", m_friendId);
		subtable.SetValue("message_id", m_messageId);
		string sTablestring = subtable.CreateJsonText() ;
		Debug.Log(sTablestring);
		string encrypted = work.EncryptRc4Text(sTablestring);

		return new ReqData (){m_url = work.GetUrl(NETWORK_URL.DELETE_BBS_MESSAGE), m_data = encrypted};
	}

	/// <summary>
	/// NEXT is returned for every response id and for null data, so this request never breaks the
	/// flow by itself.
	/// </summary>
	protected override RESULT_STATUS callback( ResponseHeader header, string dataText )
	{
		if (header.id == (int)NETWORK_RESPONSE_ID.RESPONSE_OK) {
			if (dataText != null) {
				NetworkWork work=NetworkWork.Instance;
				string dataTextDec=work.DecryptRc4Text(dataText);
				Debug.Log("DELETE_BBS_MESSAGE:" + dataTextDec);
			}
		}

		return RESULT_STATUS.NEXT;
	}
}
