/*
 * Sends any request whose URL is named by the `urlType` string. It optionally encrypts a JSON
 * body, and a null `request` sends null data. Any non-null reply is decrypted and parsed into
 * `m_result` whatever the response id. If that fails, `m_result` is set to null and NEXT is still
 * returned.
 */
using UnityEngine;

public class NetworkRequestGeneral : INetBase {
	private string m_urlType;
	private JsonTable m_request;
	private JsonTable m_result;
	private bool m_jsonRecursion;

	public NetworkRequestGeneral(string urlType, JsonTable request, bool jsonRecursion = false) : base(false) {
		m_urlType = urlType;
		m_request = request;
		m_result = null;
		m_jsonRecursion = jsonRecursion;
	}

	public JsonTable GetResult() { return m_result; }
	/// <summary>
	/// Calls into `m_result`, so it throws `NullReferenceException` when no reply was parsed.
	/// </summary>
	public T GetResultObject<T>() { return m_result.ConvertObject<T>(); }
	
	protected override ReqData req() {
		NetworkWork work = NetworkWork.Instance;

		string rc4 = null;

		if (m_request != null) {
			// `m_jsonRecursion` is passed to `CreateJsonText`, whose parameter defaults to false.
			string requestText = m_request.CreateJsonText(m_jsonRecursion);
			Debug.Log(requestText);
			rc4 = work.EncryptRc4Text(requestText);
		}

		return new ReqData () { m_url = work.GetUrl(m_urlType), m_data = rc4};
	}

	protected override RESULT_STATUS callback ( ResponseHeader header, string dataText ) {
		Debug.Log("end id = " + (NETWORK_RESPONSE_ID)header.id);

		if (dataText != null) {
			// The try covers both decryption and JSON parsing, so a failure in either leaves
			// `m_result` null.
			try{
				NetworkWork work=NetworkWork.Instance;
				string dataTextDec=work.DecryptRc4Text(dataText);
				Debug.Log(dataTextDec);
				m_result = new JsonTable(dataTextDec);
			}catch{
				Debug.LogWarning("Result is string. But not encrypted text.");
				m_result = null;
			}
		}

		return RESULT_STATUS.NEXT;
	}
}
