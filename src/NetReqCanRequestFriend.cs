/*
 * Asks the server whether a friend request can go to a given friend id, sending it as
 * RC4-encrypted JSON. callback stores the searchResult code and, for an OK result only, the
 * nickname, which callers read through the getters once the request has completed.
 */
using UnityEngine;

// 検索したフレンドIDに対してフレンド申請が可能かを確認する
public class NetReqCanRequestFriend : INetBase
{
	string m_friendId;	// フレンドID

	/// <summary>
	/// Keeps its enum default, and m_nickname stays null, when the reply is skipped or lacks
	/// searchResult.
	/// </summary>
	SearchFriendResult m_result;
	string m_nickname;

	public NetReqCanRequestFriend(string friendId)
		: base(false)
	{
		m_friendId = friendId;
	}

	public string GetCheckPlayerId()
	{
		return m_friendId;
	}

	public SearchFriendResult GetResultSearchResult()
	{
		return m_result;
	}

	public string GetResultPlayerName()
	{
		return m_nickname;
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
		result.m_url = networkWork.GetUrl(NETWORK_URL.CAN_REQUEST_FRIEND);
		result.m_data = encrypted;
		return result;
	}
	override protected RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// errorがあった場合の処理
		if (header.id == 0 && dataText != null)
		{
			NetworkWork networkWork = NetworkWork.Instance;
			string decrypted = networkWork.DecryptRc4Text(dataText);
			
			JsonTable data = new JsonTable(decrypted);
			Debug.Log("CAN_REQUEST_FRIEND:" + decrypted);
			
			// A reply without searchResult ends with BREAK_END and leaves both results unset.
			if (!data.IsKey("searchResult") )
			{
				Debug.LogError("フレンド情報取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}

			// nickname is read only for SEARCH_FRIEND_RESULT_OK; any other code sets it to an
			// empty string.
			m_result = (SearchFriendResult)data.GetObject<int>("searchResult");
			if (m_result == SearchFriendResult.SEARCH_FRIEND_RESULT_OK)
			{
				m_nickname = data.GetObject<string>("nickname");
			}
			else
			{
				m_nickname = string.Empty;
			}
		}
		
		return RESULT_STATUS.NEXT;
	}
}
