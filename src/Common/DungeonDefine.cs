namespace Common
{
	/// <summary>
	/// ダンジョンの定義
	/// </summary>
	public class DungeonDefine
	{
		// リザルトアイコンの種類
		public enum DUNGEON_RESULT_ICON
		{
			GOLD,
			ITEM,
			EVENT_ITEM,
		}
	}
}
