/*
 * Builds a Unity WWWForm from request data and turns response text or errors into a header and
 * RESULT_STATUS.
 */
using UnityEngine;

public interface NetworkRequestCommonInterface
{
	WWWForm CreateForm(ReqData reqData);

	RESULT_STATUS ParseResponseData(string text, out ResponseHeader header, out string bodyText);

	RESULT_STATUS ErrorResponseData(string error, out ResponseHeader header);

	RESULT_STATUS ErrorResponseData(NETWORK_MANAGER_ERROR error, out ResponseHeader header);
}
