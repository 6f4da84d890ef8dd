/// <summary>
/// Start and end bounds of response ID groups: 0-99 OK, then fatal, internal, system, app errors;
/// 250 falls in internal.
/// </summary>
public enum NETWORK_RESPONSE_ID_GROUP
{
	OK_START = 0,
	OK_END = 99,
	ERROR_FATAL_START = 100,
	ERROR_FATAL_END = 199,
	ERROR_INTERNAL_START = 200,
	ERROR_INTERNAL_END = 299,
	ERROR_NOTIFY_SYS_START = 300,
	ERROR_NOTIFY_SYS_END = 399,
	ERROR_NOTIFY_APP_START = 400,
	ERROR_NOTIFY_APP_END = 999
}
