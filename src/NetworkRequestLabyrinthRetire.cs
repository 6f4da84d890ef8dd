/*
 * Tells the server the current labyrinth run is abandoned. It sends no body, so only the
 * placeholder form field is posted. Any response clears the NetReqParam cache.
 */
using UnityEngine;
using Common;

public class NetworkRequestLabyrinthRetire : INetBase
{
	public NetworkRequestLabyrinthRetire()
		: base(false)
	{
	}

	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;

		ReqData reqData = new ReqData();
		reqData.m_url = work.GetUrl(NETWORK_URL.LABYRINTH_RETIRE);
		reqData.m_data = null;
		return reqData;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}
