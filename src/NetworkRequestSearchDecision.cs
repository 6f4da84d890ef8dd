/*
 * Sends the chosen searcher and area ids to SEARCH_DECISION as RC4-encrypted JSON and ignores the
 * reply.
 */
using UnityEngine;

public class NetworkRequestSearchDecision : INetBase
{
	private string m_searcherId;

	private string m_areaId;

	public NetworkRequestSearchDecision(string searcherId, string areaId) : base(false)
	{
		this.m_searcherId = searcherId;
		this.m_areaId = areaId;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		JsonTable jsonTable = new JsonTable();
		jsonTable.SetValue("searcher_id", this.m_searcherId);
		jsonTable.SetValue("area_id", this.m_areaId);
		string text = jsonTable.CreateJsonText(true);
		// The plain JSON is logged before it is encrypted.
		UnityEngine.Debug.Log(text);
		string data = instance.EncryptRc4Text(text);
		return new ReqData
		{
			m_url = instance.GetUrl("SEARCH_DECISION"),
			m_data = data
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// Every response returns NEXT, error headers included, and nothing is read from it.
		return RESULT_STATUS.NEXT;
	}
}
