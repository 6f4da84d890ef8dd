using UnityEngine;

/// <summary>
/// Net request GetOption request result.
/// </summary>
public class NetworkResultGetOption : JsonTable {
	/// <summary>
	/// true:Notification setting is set
	/// false:Notification unset
	/// </summary>
	/// 
	public bool is_notification;
	/// <summary>
	/// true:open Link setting is enabled
	/// false:open Link unset
	/// </summary>
	public bool is_twitter;
	public bool is_facebook;
	public bool is_zaltevik_id;
	
	/// <summary>
	/// Makes a new instance on NetworkRequest.
	/// </summary>
	/// @param none
	/// @return Instance
	public NetworkResultGetOption() {
	}
}

/// <summary>
/// Net request GetOption.
/// 
/// Get option
/// </summary>
public class NetworkRequestGetOption : INetBase {
	NetworkResultGetOption m_result;

	public NetworkRequestGetOption() : base(false) {
	}
	
	/// <summary>
	/// Gets the result.Result export
	/// </summary>
	/// @param none
	/// @return NetworkRequestGetOption result
	public NetworkResultGetOption GetResult() { return m_result; }
	
	protected override ReqData req() {
		NetworkWork work = NetworkWork.Instance;
		return new ReqData (){m_url = work.GetUrl("OPTION_GET") };
	}
	
	protected override RESULT_STATUS callback( ResponseHeader header, string dataText ) {
		if (header.id == (int)NETWORK_RESPONSE_ID.RESPONSE_OK && dataText != null) {
			NetworkWork work = NetworkWork.Instance;
			string dataTextDec=work.DecryptRc4Text(dataText);
			JsonTable table = new JsonTable(dataTextDec);
			Debug.Log("OPTION_GET:" + dataTextDec);

			m_result = table.ConvertObject<NetworkResultGetOption>();
		}

		return RESULT_STATUS.NEXT;
	}
}
