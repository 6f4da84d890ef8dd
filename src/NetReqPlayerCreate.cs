/*
 * Sends a new-player registration to the PLAYER_CREATE URL. req packs nickname, password, starting
 * monster and optional inviter into JSON and encrypts it with the shared RC4 key. callback
 * decrypts a successful reply and, when it carries a pid, stores it as the current player id on
 * NetworkWork.
 */
using UnityEngine;

/// <summary>
/// プレイヤー新規登録用のリクエスト
/// </summary>
public class NetReqPlayerCreate : INetBase
{
	private string m_nickname;
	private string m_password;
	private int m_first_monster;
	private string m_invitor;

	public NetReqPlayerCreate (
		string nickname, string password, int first_monster, string invitor = null) : base(false){

		m_nickname  = nickname;
		m_password = password;
		m_invitor  = invitor;
		m_first_monster = first_monster;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		JsonTable requestTable = new JsonTable ();
		requestTable.SetValue ("nickname", m_nickname);
		requestTable.SetValue ("migrated_pass", m_password);
		requestTable.SetValue ("first_monster", m_first_monster);
		// When invitor is null, the key is left out of the JSON entirely rather than sent as null.
		if(m_invitor != null){
			requestTable.SetValue("invitor", m_invitor);
		}
		
		string requestText = requestTable.CreateJsonText(true);
		string encrypted = nw.EncryptRc4Text(requestText);

		ReqData data = new ReqData();
		data.m_url  = nw.GetUrl (NETWORK_URL.PLAYER_CREATE);
		data.m_data = encrypted;
		return data;
	}
	
	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
		// Only header id 0 with a body is processed. Every path returns NEXT, so a reply without
		// pid leaves playerId unchanged.
		if(header.id == 0){
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);

				JsonTable table = new JsonTable (decripted);
				Debug.Log ("CREATE:" + decripted);

				if (table.IsKey ("pid")) {
					nw.playerId = table.GetObject <string> ("pid");
				}
			}
		}

		return RESULT_STATUS.NEXT;
	}
}
