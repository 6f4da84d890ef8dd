/*
 * Keeps a list of mission friend objects and reorders it in place by one of six modes. The chosen
 * mode is remembered in the user's saved option data. Awake reads the stored mode from
 * Common.GlobalWork, and SortOfType sets the mode and sorts by it. OnDestroy writes the current
 * mode back and saves, so the next instance starts with the last mode chosen. Callers read and
 * fill the list through friendObjList, which hands out the live list itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionFriendSort : MonoBehaviour {
    //=========================================
    /*! @name 宣言
    */
    //=========================================
    //@{
    List<MissionFriendObject> m_friendObjList = new List<MissionFriendObject>();  //!< フレンドリスト
    /// <summary>
    /// Current sort mode; its int value is what gets persisted in m_option.m_friendSortType.
    /// </summary>
    FriendSortType m_sortType;  //!< ソートタイプ
	//@}
    //=========================================
    /*! @name ゲッター
    */
    //=========================================
    //@{
    public List<MissionFriendObject> friendObjList { get { return m_friendObjList; } }
    public int friendObjNum { get { return m_friendObjList.Count; } }
    /// <summary>
    /// Exposes the mode as its int value, using the same numbering as FriendSortType below.
    /// </summary>
    public int sortType { get { return (int)m_sortType; } }
    //@}
    //=========================================
    /*! フレンドソートタイプ
	*/
    //=========================================
	enum FriendSortType : int
	{
		/// <summary>
		/// Modes travel as plain ints through the saved options, so reordering or inserting members
		/// would change which mode a stored number selects.
		/// </summary>
		FT_SELECT_DATE = 0,			// デフォルト
		FT_LEVEL_HIGH,				// レベルが高い順
		FT_LEVEL_LOW,				// レベルが低い順
		FT_ADD_NEW,					// フレンドに追加された日 - 下に表示中
		FT_ADD_OLD,					// フレンドに追加された日 - 上に表示中
		FT_NAME,					// 名前順
	}
    //=========================================
    /*! @name 初期化、更新、解放
	*/
    //=========================================
    //@{
    void Awake()
    {
        // The saved int is cast without a range check; a number outside 0..5 matches no case in
        // SortOfType, which then leaves the list in its current order.
        m_sortType = (FriendSortType)Common.GlobalWork.userData.m_option.m_friendSortType;
    }

    void Start()
    {    
    }

	void Update()
    {
    }

    void OnDestroy()
    {
        // The mode is written back and saved here, so a mode changed by SortOfType outlives this
        // object.
        Common.GlobalWork.userData.m_option.m_friendSortType = (int)m_sortType;
        Common.GlobalSave.SaveUserData();
    }
	//@}
	//=========================================
    /*! ソート
    */
    //=========================================
    void SortOfType(int sortType)
	{
		// The mode is stored before the switch, so even a value that matches no case replaces the
		// saved mode on destroy.
		m_sortType = (FriendSortType)sortType;

		switch (m_sortType)
		{
			case FriendSortType.FT_SELECT_DATE:
                foreach (MissionFriendObject friendObj in m_friendObjList)
                {
                    // A friend whose bring_last_at is exactly DateTime.MinValue is moved forward
                    // by one millisecond, so in the newest-first order below it lands ahead of
                    // non-friends still at MinValue. The change is written into friendData, so a
                    // later call finds MinValue plus 1 ms and does not move it again.
                    if (System.DateTime.Compare(friendObj.friendData.bring_last_at, System.DateTime.MinValue) == 0 && friendObj.friendData.is_friend)
                    {
                        friendObj.friendData.bring_last_at = friendObj.friendData.bring_last_at.AddMilliseconds(1);
                    }
                }

                // The arguments are compared in reverse, which puts the latest bring_last_at
                // first. List.Sort is not stable, so entries with equal times may come out in any
                // order.
                m_friendObjList.Sort(delegate (MissionFriendObject friend1, MissionFriendObject friend2)
				{
                    return System.DateTime.Compare(friend2.friendData.bring_last_at, friend1.friendData.bring_last_at);
				}
				);
				break;

			case FriendSortType.FT_LEVEL_HIGH:
				m_friendObjList.Sort(delegate (MissionFriendObject friend1, MissionFriendObject friend2)
				{
					// Higher level first: for levels 10 and 25 the comparer returns 25 - 10 = 15,
					// which is positive, so the level-25 friend moves ahead.
					return friend2.friendData.monster.lv - friend1.friendData.monster.lv;
				}
				);
				break;

			case FriendSortType.FT_LEVEL_LOW:
				m_friendObjList.Sort(delegate (MissionFriendObject friend1, MissionFriendObject friend2)
				{
					return friend1.friendData.monster.lv - friend2.friendData.monster.lv;
				}
				);
				break;

			case FriendSortType.FT_ADD_NEW:
                foreach (MissionFriendObject friendObj in m_friendObjList)
                {
                    // Non-friends get became_friend_at = MinValue, which puts them last in the
                    // newest-first order below. The value stays in friendData after the sort.
                    if (!friendObj.friendData.is_friend)
                    {
                        friendObj.friendData.became_friend_at = System.DateTime.MinValue;
                    }
                }

                m_friendObjList.Sort(delegate (MissionFriendObject friend1, MissionFriendObject friend2)
				{
                     return System.DateTime.Compare(friend2.friendData.became_friend_at, friend1.friendData.became_friend_at);
				}
				);
				break;

			case FriendSortType.FT_ADD_OLD:
                foreach (MissionFriendObject friendObj in m_friendObjList)
                {
                    if (!friendObj.friendData.is_friend)
                    {
                        // Here non-friends get MaxValue instead, which puts them last in the
                        // oldest-first order. FT_ADD_NEW and FT_ADD_OLD overwrite the same field,
                        // so its value for non-friends depends on which of the two ran last.
                        friendObj.friendData.became_friend_at = System.DateTime.MaxValue;
                    }
                }

                m_friendObjList.Sort(delegate (MissionFriendObject friend1, MissionFriendObject friend2)
				{
					return System.DateTime.Compare(friend1.friendData.became_friend_at, friend2.friendData.became_friend_at);
				}
				);
				break;

			case FriendSortType.FT_NAME:
                m_friendObjList.Sort(delegate (MissionFriendObject friend1, MissionFriendObject friend2)
				{
					// Nicknames are compared with string.Compare's default culture-sensitive
					// ordering.
					return string.Compare(friend1.friendData.nickname, friend2.friendData.nickname);
				}
				);
				break;
		}
	}
}
