/// <summary>
/// フレンドパネルのメッセージ番号(friendMessage.ELabels の FRIEND_PANEL_00..02)
/// </summary>
public enum FriendMsgID
{
	/// <summary>
	/// Each value is the matching friendMessage label, so casting between the two enums keeps the
	/// meaning.
	/// </summary>
	MENU_FRIEND_LEVEL = friendMessage.ELabels.FRIEND_PANEL_00,
	MENU_FRIEND_BRING = friendMessage.ELabels.FRIEND_PANEL_01,
	MENU_FRIEND_LAST_LOGIN = friendMessage.ELabels.FRIEND_PANEL_02,
}
