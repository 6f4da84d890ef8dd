/// <summary>
/// Purchase error kinds numbered from zero; NONE is zero and so the default.
/// </summary>
public enum PURCHASE_ERROR
{
	NONE,
	CANCELLED,
	DISABLE,
	PURCHASE_FAILED,
	CONSUME_FAILED,
	UNKNOWN
}
