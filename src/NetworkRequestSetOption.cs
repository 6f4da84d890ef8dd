/*
 * Updates player options. Each of the three nullable flags is written to the JSON only when it has
 * a value, then the table is encrypted and sent to OPTION_SET. The callback ignores the reply.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのオプション情報更新
/// </summary>
public class NetworkRequestSetOption : INetBase
{
    private bool? m_is_notification;
    private bool? m_is_twitter;
    private bool? m_is_facebook;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
	public NetworkRequestSetOption(bool? is_notification, bool? is_twitter, bool? is_facebook) : base(false)
    {
        m_is_notification = is_notification;
		m_is_twitter      = is_twitter;
		m_is_facebook     = is_facebook;
	}

	// リクエストデータ作成
	protected override ReqData req() {
        NetworkWork nw = NetworkWork.Instance;

		JsonTable requestTable = new JsonTable ();

		// A null flag omits its entry, e.g. (true, null, false) sends is_notification true and
		// is_facebook false with no is_twitter key.
		if (m_is_notification != null) {
			requestTable.SetValue ("is_notification", m_is_notification.Value);
		}

		if (m_is_twitter != null) {
			requestTable.SetValue ("is_twitter", m_is_twitter.Value);
		}

		if (m_is_facebook != null) {
			requestTable.SetValue ("is_facebook", m_is_facebook.Value);
		}

        string requestText = requestTable.CreateJsonText(true);
		Debug.Log (requestText);
        string encrypted = nw.EncryptRc4Text(requestText);

        ReqData data = new ReqData();
        data.m_url = nw.GetUrl(NETWORK_URL.OPTION_SET);
        data.m_data = encrypted;
        return data;
    }

    // 受信後の処理が不要なのでなにもしてない
    protected override RESULT_STATUS callback(ResponseHeader header, string dataText) {
        // Returns NEXT whatever the header id is.
        return RESULT_STATUS.NEXT;
    }
}
