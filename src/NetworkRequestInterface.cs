/// <summary>
/// A request supplies its ReqData, then handles the parsed header and body text.
/// </summary>
public interface NetworkRequestInterface
{
	ReqData Req();

	RESULT_STATUS Callback(ResponseHeader header, string dataText);
}
