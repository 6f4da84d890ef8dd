namespace Common
{
	/// <summary>
	/// キャラクターの定義
	/// </summary>
	public class CharaDefine
	{
		// 陣営の表示側(プレイヤーが左、敵が右)
		public enum SIDE
		{
			LEFT,
			RIGHT,
		}
	}
}
