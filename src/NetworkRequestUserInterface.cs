/// <summary>
/// Lets callers poll a request for whether it was sent, has ended, or failed.
/// </summary>
public interface NetworkRequestUserInterface
{
	bool isRequested();

	bool isEnd();

	bool isError();
}
