/*
 * Fetches all tutorial flags in one call with no body, converting the whole decrypted JSON reply,
 * not a "result" entry, into a TutorialData object.
 */
using UnityEngine;

public class NetworkRequestGetTutorialFlagAll : INetBase
{
	/// <summary>
	/// Null until a reply with header id 0 and a non-null body arrives.
	/// </summary>
	private TutorialData m_result;

	public NetworkRequestGetTutorialFlagAll() : base(false)
	{
	}

	public TutorialData GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		return new ReqData
		{
			m_url = instance.GetUrl("GET_TUTORIAL_FLAG_ALL")
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("GET_TUTORIAL_FLAG_ALL:" + text);
			this.m_result = jsonTable.ConvertObject<TutorialData>();
		}
		return RESULT_STATUS.NEXT;
	}
}
