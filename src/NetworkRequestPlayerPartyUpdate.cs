/*
 * Saves the edited party by sending the array of monster sequence ids plus the leader and friend
 * slot positions as encrypted JSON to PARTY_UPDATE. callback decrypts and logs a successful reply
 * and always returns NEXT; nothing is stored locally.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの編集パーティ情報更新
/// </summary>
public class NetworkRequestPlayerPartyUpdate : INetBase {
	
	private  long[] m_monster_seq_id;		// 所持モンスターID.
	private  int m_leader_location;			// リーダー場所.
    private  int m_deck_friend_location;	// フレンド場所.
	
	public NetworkRequestPlayerPartyUpdate (long[] monster_seq_id, int leader_location, int deck_friend_location) : base(false){
        m_monster_seq_id = monster_seq_id;
        m_leader_location = leader_location;
        m_deck_friend_location = deck_friend_location;
    }

    protected override ReqData req() {
        NetworkWork nw = NetworkWork.Instance;

        JsonTable requestTable = new JsonTable ();
        // The array is sent whole under monster_seq_id; the two location values are passed through
        // as given and are not range-checked here.
        requestTable.SetValue ("monster_seq_id", m_monster_seq_id);
        requestTable.SetValue ("leader_location", m_leader_location);
        requestTable.SetValue("deck_friend_location", m_deck_friend_location);
		
        string requestText = requestTable.CreateJsonText(true);
        Debug.Log (requestText);
        string encrypted = nw.EncryptRc4Text(requestText);

        ReqData data = new ReqData();
		data.m_url  = nw.GetUrl (NETWORK_URL.PARTY_UPDATE);
        data.m_data = encrypted;
        return data;
    }
	
	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
        if (header.id == 0) {
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);

				Debug.Log ("PARTY UPDATE:" + decripted);
			}
		}

        return RESULT_STATUS.NEXT;
    }
}
