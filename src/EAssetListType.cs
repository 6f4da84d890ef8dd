/// <summary>
/// Two asset list kinds: NORMAL, the zero default, and FILE_LIST, which is 1.
/// </summary>
public enum EAssetListType
{
	NORMAL,
	FILE_LIST
}
