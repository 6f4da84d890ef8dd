/// <summary>
/// Network manager error kinds numbered from zero: URL, NOT_REACHABLE, then UNKNOWN.
/// </summary>
public enum NETWORK_MANAGER_ERROR
{
	URL,
	NOT_REACHABLE,
	UNKNOWN
}
