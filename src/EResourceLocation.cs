/// <summary>
/// Where a resource comes from: local, an asset list, or an override.
/// </summary>
public enum EResourceLocation
{
	LOCAL,
	ASSET_LIST,
	OVER_RIDE
}
