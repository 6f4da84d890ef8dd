/*
 * Downloads the list of announcements and shares it. req sends an encrypted empty JSON object to
 * GET_INFORMATION_DATA. callback parses the result array into InformationData entries, keeps them
 * for GetResult and also hands them to Common.GlobalWork.SetInformationDataList.
 */
using System.Collections.Generic;
using UnityEngine;

// インフォメーション情報
public class InformationData : JsonTable
{
	public enum Category
	{
		NORMAL,
		APOLOGY
	}
	public int announce_id;
	public Category category;
	public string title;
	/// <summary>
	/// The begin and end times are long values as sent by the server; the shown code does not
	/// convert them.
	/// </summary>
	public long publish_begin_at;
	public long publish_end_at;
	public bool terop;
	public long terop_begin_at;
	public long terop_end_at;
	public string twitter_description;
}

public class NetReqInformationData : INetBase
{
	private List<InformationData> m_result = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetReqInformationData() : base(false)
	{
	}

	/// <summary>
	/// 返却値を返す
	/// </summary>
	public List<InformationData> GetResult()
	{
		return m_result;
	}

	/// <summary>
	/// リクエスト要求発行。リクエスト用のデータ（リクエストURLなど）を返す必要がある
	/// </summary>
	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;		
		// No keys are set, so the encrypted body carries only an empty table.
		JsonTable json = new JsonTable();				// jsonを作成
		string text = json.CreateJsonText(true);		// jsonを文字列化

		// デバッグ用ログ
		Debug.Log(text);

		// RC4暗号化処理
		string send = work.EncryptRc4Text(text);

		// req()が返す構造体
		ReqData reqData = new ReqData();
		reqData.m_url = work.GetUrl(NETWORK_URL.GET_INFORMATION_DATA);
		reqData.m_data = send;
		return reqData;
	}
	

	/// <summary>
	/// サーバーからの返答が来たときの処理
	/// </summary>
	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		RESULT_STATUS ret = RESULT_STATUS.NEXT;
		if (header.id == 0 && dataText != null)
		{
			NetworkWork work = NetworkWork.Instance;
			string recv = work.DecryptRc4Text(dataText);// 復号化
			JsonTable json = new JsonTable(recv);
			Debug.Log("INFORMATION_DATA:" + recv);
			if (json.IsKey("result") == false)
			{
				Debug.LogError("お知らせ情報取得・返値エラー");
				ret = RESULT_STATUS.BREAK_END;
			}
			else
			{
				m_result = json.GetObject<List<InformationData>>("result");
				// The global list is replaced only after a successful parse; when the key is
				// missing or the header is not a success, it keeps its earlier contents.
				Common.GlobalWork.SetInformationDataList(m_result);
			}
		}
		NetReqParam.ClearCache();

		return ret;
	}
}
