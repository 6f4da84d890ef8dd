/// <summary>
/// Kinds of resource data format, numbered from zero with ASSET_BUNDLE first.
/// </summary>
public enum EResourceDataType
{
	ASSET_BUNDLE,
	PREFAB,
	LUA,
	TEXTURE,
	TEXT,
	ANIMATION_CLIP,
	SOUND,
	RAW,
	CPK,
	DIRECTORY
}
