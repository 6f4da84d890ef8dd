/*
 * Pages message-board messages for one friend. The request sends `startIndex` and `getCount` as
 * RC4-encrypted JSON. On an OK reply, "messageList" is read into `BbsMessageData` objects and
 * "messageCount" into `m_count`. If either key is missing, the callback returns BREAK_END before
 * changing anything. Every other path clears the parameter cache and returns NEXT.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// bbs message.
/// </summary>
public class BbsMessageData : JsonTable
{
	/// <summary>
	/// These fields are filled from each element of "messageList" through
	/// `GetObject&lt;List&lt;BbsMessageData&gt;&gt;`.
	/// </summary>
	public int seq_id;
	public string writer_id;
	public string writer_nickname;
	public string body;
	public string created_at;

	public BbsMessageData() { }
}

/// <summary>
/// Get BBs message
/// メッセージ取得
/// </summary>
public class NetReqGetBbsMessage : INetBase {
	private string m_friendId;
	private int m_startIndex;
	private int m_getCount;
	private List<BbsMessageData> m_messageList;
	private int m_count;

	public NetReqGetBbsMessage(string friendId, int startIndex, int getCount) : base(false) {
		m_friendId = friendId;
		m_startIndex = startIndex;
		m_getCount = getCount;
	}

	/// <summary>
	///get result
	/// </summary>
	/// @param none
	/// @return message list
	public List<BbsMessageData> GetResultMessageList() {
		// Null, with a count of 0, until an OK reply containing both keys has been handled.
		return m_messageList;
	}

	public int GetResultMessageCount() {
		return m_count;
	}

	protected override ReqData req() {
		NetworkWork work = NetworkWork.Instance;

		JsonTable subtable = new JsonTable();
		subtable.SetValue("friend_id", m_friendId);
		subtable.SetValue("start_index", m_startIndex);
		subtable.SetValue("get_count", m_getCount);
		string sTablestring = subtable.CreateJsonText() ;
		Debug.Log(sTablestring);
		string encrypted = work.EncryptRc4Text(sTablestring);

		return new ReqData (){m_url = work.GetUrl(NETWORK_URL.GET_BBS_MESSAGE), m_data = encrypted};
	}

	protected override RESULT_STATUS callback( ResponseHeader header, string dataText ) {
		if (header.id == (int)NETWORK_RESPONSE_ID.RESPONSE_OK) {
			if (dataText != null) {
				NetworkWork work=NetworkWork.Instance;
				string dataTextDec=work.DecryptRc4Text(dataText);
				JsonTable table = new JsonTable(dataTextDec);
				Debug.Log("GET_BBS_MESSAGE:" + dataTextDec);
				// Both keys must be present. Returning BREAK_END here also skips the `ClearCache`
				// call below.
				if (!table.IsKey("messageList") ||
					!table.IsKey("messageCount")
				) { Debug.LogError("フレンド自動検索結果情報取得・返値エラー"); return RESULT_STATUS.BREAK_END; }

				m_messageList = table.GetObject<List<BbsMessageData>>("messageList");
				m_count = table.GetObject<int>("messageCount");
			}
		}
		// Runs for any response id, errors included, unless the missing-key path returned first.
		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}
