/*
 * Sets one tutorial flag: name and value are sent as RC4-encrypted JSON, and the reply is
 * decrypted only for logging.
 */
using UnityEngine;

public class NetworkRequestSetTutorialFlag : INetBase
{
	private string m_name;

	/// <summary>
	/// Sent unchanged as the "value" field.
	/// </summary>
	private int m_value;

	public NetworkRequestSetTutorialFlag(string name, int value) : base(false)
	{
		this.m_name = name;
		this.m_value = value;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		JsonTable jsonTable = new JsonTable();
		jsonTable.SetValue("name", this.m_name);
		jsonTable.SetValue("value", this.m_value);
		string text = jsonTable.CreateJsonText(true);
		UnityEngine.Debug.Log(text);
		string data = instance.EncryptRc4Text(text);
		return new ReqData
		{
			m_url = instance.GetUrl("SET_TUTORIAL_FLAG"),
			m_data = data
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			UnityEngine.Debug.Log("SET_TUTORIAL_FLAG:" + text);
		}
		// This callback returns NEXT on every path and keeps nothing from the reply.
		return RESULT_STATUS.NEXT;
	}
}
