/// <summary>
/// Resource categories, from 2D and 3D characters to sound, UI, effects and movies.
/// </summary>
public enum EResourceID
{
	CHARA_2D,
	CHARA_2D_S,
	MAP_3D,
	CHARA_3D,
	MESSAGE,
	BGM,
	SE,
	SCRIPT,
	UI,
	ETC,
	CHARA_BATTLE,
	ICON_ITEM,
	ICON_ETC,
	UI_ANIMATION,
	MAP_3D_BOSS,
	MAP_3D_LIGHT,
	EFFECT,
	MOVIE,
	BINDER
}
