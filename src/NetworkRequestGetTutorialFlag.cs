/*
 * Reads one named tutorial flag: the name is sent as RC4-encrypted JSON, and the reply is looked
 * up under that same name as an integer.
 */
using UnityEngine;

public class NetworkRequestGetTutorialFlag : INetBase
{
	private string m_name;

	/// <summary>
	/// Holds 0, the int default, until a successful reply is parsed.
	/// </summary>
	private int m_result;

	public NetworkRequestGetTutorialFlag(string name) : base(false)
	{
		this.m_name = name;
	}

	public int GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		JsonTable jsonTable = new JsonTable();
		jsonTable.SetValue("name", this.m_name);
		string text = jsonTable.CreateJsonText(true);
		UnityEngine.Debug.Log(text);
		string data = instance.EncryptRc4Text(text);
		return new ReqData
		{
			m_url = instance.GetUrl("GET_TUTORIAL_FLAG"),
			m_data = data
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("GET_TUTORIAL_FLAG:" + text);
			// No "result" check here; the value is read directly at the top level using m_name as
			// the key.
			this.m_result = jsonTable.GetInt(this.m_name);
		}
		return RESULT_STATUS.NEXT;
	}
}
