/*
 * Registers the client's asset list by putting ResourcePath.CreateAssetListInfo() under
 * asset_list, encrypting the JSON and sending it to the URL registered as
 * AUTH_RESIST_ASSET_LIST_VERSION. callback logs the response id and returns NEXT.
 */
using UnityEngine;

/// <summary>
/// バージョン情報受け渡し
/// </summary>
public class NetworkRequestResistAssetListVersion : INetBase {
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
	public NetworkRequestResistAssetListVersion() : base(false){
    }

    // リクエストデータ作成
    protected override ReqData req() {
        NetworkWork nw = NetworkWork.Instance;

        JsonTable requestTable = new JsonTable();
        requestTable.SetValue("asset_list", ResourcePath.CreateAssetListInfo());

        // CreateJsonText gets false here, unlike the other requests; what the flag changes is
        // decided inside JsonTable.
        string requestText = requestTable.CreateJsonText(false);
        string encrypted = nw.EncryptRc4Text(requestText);

        ReqData data = new ReqData();
        // GetUrl is given the string key directly. If no URL was entered for it, GetUrl logs a
        // warning and returns an empty string.
        data.m_url = nw.GetUrl("AUTH_RESIST_ASSET_LIST_VERSION");
        data.m_data = encrypted;
        return data;
    }

    // 受信後の処理が不要なのでなにもしてない
    protected override RESULT_STATUS callback(ResponseHeader header, string dataText) {
        // Casting to NETWORK_RESPONSE_ID makes the log show the member name, or the bare number
        // when no member matches.
        Debug.Log("end id = " + (NETWORK_RESPONSE_ID)header.id);

        return RESULT_STATUS.NEXT;
    }

}
