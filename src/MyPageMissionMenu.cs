/*
 * Mission party editor built on the drag-and-drop menu. It keeps two parallel arrays of character
 * ids, one loaded from the saved formation and one being edited, plus leader and friend slot
 * indexes for each. InitFormation creates both arrays, so it must run before the methods that read
 * them, and it fills them from Common.GlobalWork. Drag and drop uses SetCharaData to fill a slot's
 * view, EnableSwapChara and SwapCharaData to exchange ids together with the leader and friend
 * flags, and SelectDrogChara to move the highlight. NetDecideParty writes the edited layout onto
 * the player's character data and builds a party update request, while ResetPartyChara discards
 * the edits.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPageMissionMenu : MyPageDragDropMenuBase
{
    //=========================================
    /*! @name 定数
    */
    //=========================================
    //@{
    private const int FORMATION_NUM_MAX = 6; //!< 組み込める数の最大値
    //@}

    //=========================================
    /*! @name 変数
    */
    //=========================================
    //@{
    KopiLuaController m_luaController;        //!< Luaコントローラー
    /// <summary>
    /// -1 marks a slot with no player character, including the friend's slot, because the friend is
    /// not one of the player's characters.
    /// </summary>
    long[] m_initFormationIDData; //!< フォーメーションキャラ（SVで保存されてるデータ）
    long[] m_formationIDData; //!< フォーメーションキャラ
    /// <summary>
    /// These are slot indexes into the formation arrays, not character ids.
    /// </summary>
    int m_leaderPos;          //!< リーダー位置
    int m_friendPos;          //!< フレンド位置
    /// <summary>
    /// Values as loaded, which ResetPartyChara restores and GetInitPartyStatus uses to leave out
    /// the friend's slot.
    /// </summary>
    int m_initLeaderPos;      //!< リーダー位置（SVで保存されてるデータ）
    int m_initFriendPos;      //!< フレンド位置（SVで保存されてるデータ）
    /// <summary>
    /// Supplies the friend slot's view in SetCharaData and its contribution in GetPartyCharaData
    /// and GetPartyStatus; set through friendCharaData.
    /// </summary>
    CharaData m_friendCharaData; //!< フレンドキャラデータ
    /// <summary>
    /// Load ids of images being replaced in SetCharaData; Update releases them and then empties the
    /// list.
    /// </summary>
    List<SystemIO.UniqueID> m_releaseDataList = new List<SystemIO.UniqueID>();  //!< 解放用リスト
    //@}
    //=========================================
    /*! ゲッター/セッター
	*/
    //=========================================
    public CharaData friendCharaData { set { m_friendCharaData = value; } }
    //=========================================
    /*! @name 初期化、更新、解放
	*/
    //=========================================
    //@{
    // Use this for initialization
    void Awake()
    {
        // The controller is found by object name. If no object has that name, m_luaController
        // stays null and every Lua call below is skipped.
        GameObject missionLuaObj = GameObject.Find("mission_lua6");
        if (missionLuaObj)
            m_luaController = missionLuaObj.GetComponent<KopiLuaController>();
    }

	// Use this for initialization
	void Start()
    {
	
	}

    void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only valid ids are released; invalid ones are simply dropped by the Clear below.
        foreach (SystemIO.UniqueID id in m_releaseDataList)
        {
            if (id.IsValid())
            {
                SystemManager.Instance.GetIO().Release(id, true);
            }
        }

        // The list is cleared after the loop instead of removing entries inside it, because
        // changing a List during foreach throws.
        m_releaseDataList.Clear();
    }
    //@}

    //=========================================
    /*! @name 子供からのコール
	*/
    //=========================================
    //@{
    //=========================================
    /*! 子供からのドラッグコール
	*/
    //=========================================
    void StartDragFromChild()
    {
        base.gameObject.BroadcastMessage( "StartDragFromParent", null, SendMessageOptions.DontRequireReceiver );
    }
    //=========================================
    /*! ドロップしたときのコール
	*/
    //=========================================
    void EndDragFromChild()
    {
        base.gameObject.BroadcastMessage( "EndDragFromParent", null, SendMessageOptions.DontRequireReceiver );
    }
    //=========================================
    /*! 子供からのスワイプコール
	*/
    //=========================================
    void StartSwipeFromChild()
    {
        // After the children are notified, the Lua script's StartSwipe function is called with no
        // arguments.
        base.gameObject.BroadcastMessage("StartSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
        if (m_luaController)
            m_luaController.CallFunction("StartSwipe", null, null);
    }
    //=========================================
    /*! スワイプ終了
    */
    //=========================================
    void EndSwipeFromChild()
    {
        base.gameObject.BroadcastMessage("EndSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
        // The end of a swipe is mirrored to the script's EndSwipe function in the same way.
        if (m_luaController)
            m_luaController.CallFunction("EndSwipe", null, null);
    }
    //@}
    //=========================================
    /*! @name デッキ、キャラ操作
    */
    //=========================================
    //@{
    //=========================================
    /*! キャラデータを設定
    */
    //=========================================
    public override void SetCharaData( UICharaDragDrop obj )
    {
        // キャラが選択されているか
        if (!obj.isFriend)
        {
            // データ取得 : デッキ内
            obj.charaData = null;
            // Before InitFormation, m_formationIDData is null, so a non-friend slot gets no
            // character and is drawn as empty.
            if (m_formationIDData != null)
            {
                // A formationNo of 0 or more is a party slot; a negative value is a reserve item,
                // looked up by charaIndex instead.
                if (obj.formationNo >= 0)
                {
                    // A -1 id is skipped, leaving charaData null so the slot is drawn as empty.
                    if (m_formationIDData[obj.formationNo] != -1)
                    {
                        obj.charaData = Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[obj.formationNo]);
                    }
                }
                else  // データ取得 : 控えキャラ
                {
                    obj.charaData = GetReserveCharaData( obj.charaIndex );
                }
            }
        }
        else   // フレンドキャラ
        {
            // Friend slots show m_friendCharaData whatever their formationNo is.
            obj.charaData = m_friendCharaData;
        }

        // データあるか
        if (obj.formationNo != -1)
        {
            // Views are only updated when formationNo is not -1; a reserve item at -1 gets its
            // charaData above, but its objects are left as they are.
            if (obj.charaData != null)
            {
                // キャラ画像を読み込む
                if (obj.chara2D)
                {
                    // The id the image component holds before the new request is queued here, and
                    // Update releases it later if it is valid.
                    m_releaseDataList.Add(obj.chara2D.loadID);
                    obj.chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(obj.charaData.resource_name, CharaResourceKind.IMAGE_S));
                }

                // キャラがあるものを表示
		        if( obj.chara2DObj )		obj.chara2DObj.SetActive( true );

                // キャラがないものを非表示
		        if( obj.emptyObj )			obj.emptyObj.SetActive( false );

				// 「リーダー」タグ
				if( obj.postObj ){
					GameObject leaderObj;
					// FindChild returns null when no child has that name, and .gameObject then
					// throws, so postObj needs both a "leader" and a "friend" child.
					leaderObj = obj.postObj.transform.FindChild("leader").gameObject;
					// The tags follow the slot's own is_leader and isFriend flags.
					leaderObj.SetActive( obj.is_leader );
					leaderObj = obj.postObj.transform.FindChild("friend").gameObject;
					leaderObj.SetActive( obj.isFriend );
				}
            }
            else
            {
                // キャラがあるものを非表示
		        if( obj.chara2DObj )		obj.chara2DObj.SetActive( false );

                // キャラがないものを表示
		        if( obj.emptyObj )			obj.emptyObj.SetActive( true );

				// 「リーダー」タグ
				if( obj.postObj ){
					GameObject leaderObj;
					leaderObj = obj.postObj.transform.FindChild("leader").gameObject;
					// An empty slot hides both tags, whatever its flags say.
					leaderObj.SetActive( false );
					leaderObj = obj.postObj.transform.FindChild("friend").gameObject;
					leaderObj.SetActive( false );
				}
            }
        }
    }

    //=========================================
    /*! フレンドデータ入れ替え
    */
    //=========================================
    void SwapFriendPos(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // The flag moves with the characters, so the friend mark follows the dragged character.
        bool tmpFriend = lhs.isFriend;
        lhs.isFriend = rhs.isFriend;
        rhs.isFriend = tmpFriend;

        // Example: with the friend in slot 2, a swap with slot 4 makes rhs (slot 4) the friend, so
        // m_friendPos becomes 4. If neither side holds the friend, m_friendPos is unchanged.
        if (lhs.isFriend) m_friendPos = lhs.formationNo;
        else if (rhs.isFriend) m_friendPos = rhs.formationNo;
    }
    //=========================================
    /*! リーダーデータ入れ替え
	*/
    //=========================================
    void SwapLeaderPos(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        bool tmpLeader = lhs.is_leader;
        lhs.is_leader = rhs.is_leader;
        rhs.is_leader = tmpLeader;

        // Same rule for the leader: m_leaderPos only changes when one of the two slots now holds
        // the leader flag.
        if (lhs.is_leader) m_leaderPos = lhs.formationNo;
        else if (rhs.is_leader) m_leaderPos = rhs.formationNo;
    }
    //=========================================
    /*! キャラ交換
	*/
    //=========================================
    public override void SwapCharaData(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // Ids, flags and labels only change when both sides are party slots; with a reserve item
        // on either side nothing is exchanged. The Lua SwapedChara call below runs in both cases.
        if (lhs.formationNo >= 0 && rhs.formationNo >= 0)
        {
            // The two array elements are passed by ref, so the stored ids trade places inside
            // m_formationIDData.
            Common.Utility.Swap( ref m_formationIDData[ lhs.formationNo ], ref m_formationIDData[ rhs.formationNo ] );

            // フレンド、リーダーデータ入れ替え
            SwapFriendPos(lhs, rhs);
            SwapLeaderPos(lhs, rhs);

			// Status label text is traded so each label follows its character; both objects need a
			// statusObj with a UISysLabel, or this throws.
			string tmpStatus = lhs.statusObj.GetComponent<UISysLabel>().text;
            lhs.statusObj.GetComponent<UISysLabel>().text = rhs.statusObj.GetComponent<UISysLabel>().text;
            rhs.statusObj.GetComponent<UISysLabel>().text = tmpStatus;
        }

        if (m_luaController)
            m_luaController.CallFunction("SwapedChara", null, null);
    }

    //=========================================
    /*! キャラ入れ替わり中にデッキ内キャラを除外
    */
    //=========================================
    public override void RemoveChara( UICharaDragDrop obj )
    {
    }

    //=========================================
    /*! キャラ入れ替え条件しらべ
	*/
    //=========================================
    public override bool EnableSwapChara(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // A friend slot may only pair with a party slot. Any other pair is allowed when at least
        // one side is a party slot, so reserve-to-reserve is refused. For example, a reserve item
        // (-1) onto party slot 3 returns true.
        if (lhs != null && rhs != null )
        {
            // フレンドの編成場所にデッキ
            if (lhs.isFriend)
            {
                if (rhs.formationNo >= 0)
                {
                    return true;
                }
            }
            else if (rhs.isFriend)  // デッキのフレンド場所に編成キャラ
            {
                if (lhs.formationNo >= 0)
                {
                    return true;
                }
            }
            else if (rhs.formationNo >= 0 || lhs.formationNo >= 0) // 編成場所内同士なら
            {
                return true;
            }
        }

        return  false;
    }

    //=========================================
    /*! キャラ選択条件しらべ
    */
    //=========================================
    public override bool EnableSelectChara(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        if (lhs != null && rhs != null)
        {
            // フレンドの編成場所にデッキ
            if (lhs.isFriend)
            {
                if (rhs.formationNo >= 0)
                {
                    return true;
                }
            }
            else if (rhs.isFriend)  // デッキのフレンド場所に編成キャラ
            {
                if (lhs.formationNo >= 0)
                {
                    return true;
                }
            }
            else
            {
                // 編成場所内同士なら
                if (rhs.formationNo >= 0 || lhs.formationNo >= 0) 
                {
                    return true;
                }
                // 同じ場所なら
                else if (rhs.charaIndex == lhs.charaIndex) 
                {
                    return true;
                }
            }
        }

        return false;
    }

    public override void SelectDrogChara(UICharaDragDrop current, UICharaDragDrop src)
    {
        // currentがnullなら動かした場所がなかったので
        // 途中まで動かして―という動きをしたので
        // 選択キャラを元に戻したいのでsrcでで上書きする。
        if (current == null)
        {
            // With no drop target, the highlight returns to src, unless src is already the
            // selected character.
            if (selectChara != src)
            {
                // 選択キャラを解除する
                if (selectChara && selectChara.selectObj)
                    selectChara.selectObj.SetActive(false);

                // srcキャラを選択キャラにする
                if (src && src.selectObj)
                    src.selectObj.SetActive(true);

				selectChara = src;
            }
        }
        else
        {
            if (selectChara != current)
            {
                // The drop target wins when EnableSelectChara(src, current) accepts it; otherwise
                // the highlight falls back to src. The new marker is switched on before the old
                // one is switched off.
                if (EnableSelectChara(src, current))
                {
                    // currentキャラを選択キャラにする
                    if (current.selectObj)
                        current.selectObj.SetActive(true);

                    // 現在選択キャラを解除する
                    if (selectChara && selectChara.selectObj)
                        selectChara.selectObj.SetActive(false);

					selectChara = current;
                }
                else if (selectChara != src)
                {
                    // 選択キャラを解除する
                    if (selectChara && selectChara.selectObj)
                        selectChara.selectObj.SetActive(false);

                    // srcキャラを選択キャラにする
                    if (src && src.selectObj)
                        src.selectObj.SetActive(true);

                    selectChara = src;
                }
            }
        }
    }
    //=========================================
    /*! フォーメーションの初期化
    */
    //=========================================
    public void InitFormation(int max, int friendPos)
    {
        // Both arrays are created with max entries. GetFormationNull reads 6 slots, so a max below
        // 6 makes that method throw.
        m_initFormationIDData = new long[max];
        m_formationIDData = new long[max];
        // Set directly so the slot check below already uses the new value. m_initFriendPos only
        // changes through SetFriendPos, which runs only when that slot has no stored character.
        m_friendPos = friendPos;

        for (int i = 0; i < max; i++)
        {
            m_initFormationIDData[i] = -1;
            m_formationIDData[i] = -1;

            // 現在のフォーメーションデータで初期化
            CharaData charaData = Common.GlobalWork.GetPlayerCharaFromLocation(i);
            if (charaData != null)
            {
                m_initFormationIDData[i] = charaData.id;
                m_formationIDData[i] = charaData.id;

                // The leader comes from the character's own flag. With no leader found,
                // m_leaderPos and m_initLeaderPos keep their earlier values, 0 on a fresh
                // component.
                if (charaData.is_leader)
                {
                    m_leaderPos = i;
                    m_initLeaderPos = i;
                }
            }
            else if (charaData == null && i == m_friendPos) // 空なのでフレンドキャラデータ入れる
            {
                charaData = m_friendCharaData;
                // The friend's slot is recorded for both the edited and the loaded state, while
                // its ids stay -1.
                SetFriendPos(i);
                m_initFormationIDData[i] = -1;
                m_formationIDData[i] = -1;
            }
        }
    }
    //=========================================
    /*! フレンド位置の設定
    */
    //=========================================
    public void SetFriendPos( int pos )
    {
        m_friendPos = pos;
        m_initFriendPos = pos;
    }

    //=========================================
    /*! 控えキャラの再取得
    */
    //=========================================
    public void ResetReserveChara()
    {
        // An existing list is reused, so anyone already holding it sees the new contents.
        if (reserveCharaList != null)
            reserveCharaList.Clear();
        else
            reserveCharaList = new List<CharaData>();

        // キャラデータを調べて配置されてないキャラは控えに加える
        foreach (CharaData charaData in Common.GlobalWork.playerCharaList)
        {
            // Each player character whose id is not in the edited formation joins the reserve, in
            // playerCharaList order; m_formationIDData must already exist.
            bool bReserve = true;
            foreach (int id in m_formationIDData)
            {
                // フォーメーションに配置されてるキャラはスルー
                if (id == charaData.id)
                {
                    bReserve = false;
                }
            }
            // 控えフラグ立ってるキャラは リストに加える
            if (bReserve)
                reserveCharaList.Add(charaData);
        }
    }

    //=========================================
    /*! キャラデータ取得
    */
    //=========================================
    public CharaData GetPartyCharaData(int index)
    {
        // Out-of-range indexes return null. The friend slot returns m_friendCharaData, which can
        // itself be null. For example, index 6 with 6 slots gives null.
        if (m_formationIDData.Length > index)
        {
            if (index >= 0)
            {
                if( index != m_friendPos )
                { 
                    // For other slots, the id is looked up even when it is -1, so the result for
                    // an empty slot depends on GetPlayerCharaFromID.
                    return Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[index]);
                }else{
                    return m_friendCharaData;
                }
            }
        }

        return null;
    }

    //=========================================
    /*! キャラデータ取得
    */
    //=========================================
    public long GetPartyCharaID(int index)
    {
        if (m_formationIDData.Length > index)
        {
            if (index >= 0)
            {
                // The raw id is returned, so -1 means either an out-of-range index or an empty
                // slot.
                return m_formationIDData[index];
            }
        }

        return -1;
    }

    //=========================================
    /*! キャラデータ取得
    */
    //=========================================
    public CharaData GetPartyCharaDataString(string index)
    {
        return GetPartyCharaData(int.Parse(index));
    }   
    //=========================================
    /*! キャラデータ取得
    */
    //=========================================
    public CharaData GetInitPartyCharaData(int index)
    {
        if (m_initFormationIDData.Length > index)
        {
            if (index >= 0)
            {
                // Unlike GetPartyCharaData, this skips -1 ids and has no friend case; empty slots
                // return null.
                if( m_initFormationIDData[index] != -1 )
                {
                    return Common.GlobalWork.GetPlayerCharaFromID(m_initFormationIDData[index]);
                }
            }
        }

        return null;
    }
    //=========================================
    /*! キャラIDを取得
	*/
    //=========================================
    public long GetInitPartyCharaID(int index)
    {
        if (m_initFormationIDData.Length > index)
        {
            if (index >= 0)
            {
                return m_initFormationIDData[index];
            }
        }

        return -1;
    }
    //=========================================
    /*! フォーメーションデータDLから更新
    */
    //=========================================
    public void NetDecideParty()
    {
        // 初期化
        for (int i = 0; i < m_initFormationIDData.Length; i++)
        {
            // First pass: for each slot whose id changed, the previously saved character is
            // detached (location -1, leader cleared). This only happens if its location still
            // reads i, so a character already placed elsewhere is not cleared.
            if (m_initFormationIDData[i] != m_formationIDData[i] && m_initFormationIDData[i] != -1)
            {
                CharaData charaData = Common.GlobalWork.GetPlayerCharaFromID(m_initFormationIDData[i]);
                if (charaData != null)
                {
                    if (charaData.location == i)
                    {
                        charaData.location = -1;
                        charaData.is_leader = false;
                    }
                }
            }
        }

        for (int i = 0; i < m_formationIDData.Length; i++)
        {
            // Second pass: each changed, non-empty slot gets its character's location set to i and
            // its leader flag set from m_leaderPos. Slots whose id did not change keep their
            // existing is_leader value.
            if (m_initFormationIDData[i] != m_formationIDData[i] && m_formationIDData[i] != -1)
            {
                CharaData charaData = Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[i]);
                if (charaData != null)
                {
                    charaData.location = i;
                    if (m_leaderPos == i)
                    {
                        charaData.is_leader = true;
                    }
                    else
                    {
                        charaData.is_leader = false;
                    }
                }
            }
        }

        // A copy is made so that forcing the friend slot to -1 does not touch the edited array.
        long[] ids = new long[m_formationIDData.Length];
        for (int i = 0; i < m_formationIDData.Length; i++)
        {
            ids[i] = m_formationIDData[i];
        }
        ids[m_friendPos] = -1;

        // The request is built with the ids, the leader slot and the friend slot; nothing here
        // keeps a reference to it.
        new NetworkRequestPlayerPartyUpdate(ids, m_leaderPos, m_friendPos);
    }

    //=========================================
    /*! フォーメーションデータ初期化
    */
    //=========================================
    public void ResetPartyChara()
    {
        for (int i = 0; i < m_formationIDData.Length; i++)
        {
            // Copied element by element, so the edited array stays a separate array from the
            // loaded one.
            m_formationIDData[i] = m_initFormationIDData[i];
        }

        m_leaderPos = m_initLeaderPos;
        m_friendPos = m_initFriendPos;
    }
    //=========================================
    /*! リーダーの設定
    */
    //=========================================
    public void SetLeaderPartyChara( int index )
    {
        // The index is stored without a range check, and NetDecideParty uses it as the leader
        // slot.
        m_leaderPos = index;
    }
    //=========================================
    /*! リーダーの位置を取得
    */
    //=========================================
    public int GetLeaderPos()
    {
        return m_leaderPos;
    }
    //=========================================
    /*! フレンド位置を取得
    */
    //=========================================
    public int GetFriendPos()
    {
        return m_friendPos;
    }
    //=========================================
    /*! フォーメーション計算（ステータスのみ）
	*/
    //=========================================
    public PartyStatus GetPartyStatus()
    {
        // The friend's atk, def and hp count toward the totals here, but its bp does not.
        PartyStatus status = new PartyStatus();
        status.atk = 0;
        status.def = 0;
        status.hp = 0;
        status.bp = 0;

        for (int i = 0; i < m_formationIDData.Length; i++)
        {
            // Slots holding -1 add nothing, except the friend's slot while a friend is set.
            // Example: two members with atk 100 and 150 give atk 250.
            if (m_formationIDData[i] != -1 || (i == m_friendPos && m_friendCharaData != null))
            {
                CharaData charaData;
                // フレンド以外なら保持番号をもとにとりあえず取得
                if (i != m_friendPos)
                {
                    charaData = Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[i]);
                }
                else // フレンドならフレンドデータ
                {
                    charaData = m_friendCharaData;
                }

                // A non-friend id that GetPlayerCharaFromID cannot resolve makes these lines
                // throw, so every stored id must match a player character.
                status.atk += charaData.atk;
                status.def += charaData.def;
                status.hp += charaData.hpMax;
                // フレンドキャラのBPはカウントしない
                if (i != m_friendPos)
                {
                    status.bp += charaData.bp;
                }
            }
        }
        return status;
    }

    //=========================================
    /*! フォーメーション計算（ステータスのみ）
	*/
    //=========================================
    public PartyStatus GetInitPartyStatus()
    {
        PartyStatus status = new PartyStatus();
        status.atk = 0;
        status.def = 0;
        status.hp = 0;
        status.bp = 0;

        for (int i = 0; i < m_initFormationIDData.Length; i++)
        {
            if (m_initFormationIDData[i] != -1)
            {
                CharaData charaData = Common.GlobalWork.GetPlayerCharaFromID(m_initFormationIDData[i]);
                // Totals the loaded formation. The slot at the loaded m_initFriendPos is left out
                // entirely, BP included.
                if( charaData != null && m_initFriendPos != i ){
					status.atk += charaData.atk;
					status.def += charaData.def;
					status.hp += charaData.hpMax;
					status.bp += charaData.bp;
				}
            }
        }
        return status;
    }
    //=========================================
    /*! フォーメーションID配列取得
	*/
    //=========================================
    public long[] GetFormationIDData()
    {
        // Returns a copy with the friend's slot forced to -1, whatever id the edited array holds
        // there.
        long[] ids = new long[m_formationIDData.Length];
        for (int i = 0; i < m_formationIDData.Length; i++)
        {
            if (i != m_friendPos)
            {
                ids[i] = m_formationIDData[i];
            }else{
                ids[i] = -1;
            }
        }

        return ids;
    }
    //=========================================
    /*! @name クエスト進行のために、フォーメーションが揃っていない時と揃っている時
	*/
    //=========================================
    //@{
    //=========================================
    /*! フォーメーション配列取得
	*/
    //=========================================
    public bool GetFormationNull()
    {
		int count = 0;
		// Reads the first FORMATION_NUM_MAX (6) slots, so m_formationIDData needs at least 6
		// entries.
		for(int i = 0; i < FORMATION_NUM_MAX; i++ ){
			if( m_formationIDData[i] == -1 ){
				count++;
			}
		}

		// Returns true only when two or more of those slots are -1. For example, a friend slot
		// plus one empty slot gives count 2 and true, while a friend slot alone gives false.
		if( count > 1 ){
			return true;
		}

		return false;
    }
	//@}
}
