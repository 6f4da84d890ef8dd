/*
 * Lets the player edit a party formation by drag and drop, keeping two arrays of character IDs
 * where -1 marks an empty slot. InitFormation fills the starting copy and a working copy from each
 * character's stored location, and must run before any method that reads the arrays. Swaps,
 * removals and the recommendation rewrite only the working copy and the leader and friend
 * positions, so ResetPartyChara can restore the start state. NetDecideParty writes the working
 * formation back into the character data and builds the update request, while the Lua controller
 * is told of changes by function name and replaced image loads are released on the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static SystemIO;


//------------------------------------------------------------------------------
//
//  MyPageFormationMenu.cs
//    
//  マイページ - フォーメーションメニュー.
//
//------------------------------------------------------------------------------
public class MyPageFormationMenu : MyPageDragDropMenuBase
{
    /// <summary>
    /// Slot count assumed by GetFormationNull and SetRecommendMonster; InitFormation takes its own
    /// length, so those two methods need arrays of at least this size.
    /// </summary>
    private const int FORMATION_NUM_MAX = 6;

    //==============================================================================
    //  private variable.
    //==============================================================================

    private KopiLuaController			m_luaController;	                    // luaコントローラ.
    /// <summary>
    /// Load IDs of images that SetCharaData is about to replace; they are queued here and released
    /// on the next Update rather than at once.
    /// </summary>
    private List<SystemIO.UniqueID> m_releaseDataList = new List<UniqueID>();	// 開放リソースリスト.

    /// <summary>
    /// Set only by InitFormation and never changed afterwards; ResetPartyChara and the Get*Init*
    /// methods read it, and NetDecideParty compares against it to find characters that left a slot.
    /// </summary>
    private long[]						m_initFormationIDData;  // 初期状態のフォーメーションID配列.
    /// <summary>
    /// Edited by swaps, removals and SetRecommendMonster; index is the formation slot, value a
    /// character id or -1 for empty.
    /// </summary>
    private long[]						m_formationIDData;		// フォーメーションID配列.
    /// <summary>
    /// Slot index of the leader, taken from is_leader in InitFormation and moved by SwapLeaderPos,
    /// SetLeaderPartyChara and SetRecommendMonster.
    /// </summary>
    private int							m_leaderPos;			// リーダーの位置.
    /// <summary>
    /// Slot index of the friend; set from outside through SetFriendPos, never derived from
    /// character data.
    /// </summary>
    private int							m_friendPos;			// フレンドの位置.
    /// <summary>
    /// Copy of the leader slot restored by ResetPartyChara.
    /// </summary>
    private int							m_initLeaderPos;		// 初期状態のリーダーの位置.
    /// <summary>
    /// Copy of the friend slot restored by ResetPartyChara.
    /// </summary>
    private int							m_initFriendPos;		// 初期状態のフレンドの場所.

    //==============================================================================
    // function.
    //==============================================================================
    void Awake()
    {
        // When no object of this name exists the controller stays null and every Lua call in this
        // class is skipped.
        GameObject luaFormationObj = GameObject.Find("lua_formation");
        if(luaFormationObj)
        {
            m_luaController = luaFormationObj.GetComponent<KopiLuaController>();
        }
        // The inherited sort type is loaded from the saved user option here and written back in
        // OnDestroy.
        sortType = (EReserveCharaSortType)Common.GlobalWork.userData.m_option.m_monsterSortType;
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnDestroy()
    {
        // Persists the sort order chosen while the menu was open; SaveUserData runs every time the
        // menu is destroyed.
        Common.GlobalWork.userData.m_option.m_monsterSortType = (int)sortType;
        Common.GlobalSave.SaveUserData();
    }

    // Update is called once per frame
    void Update()
    {
        // Releases the load IDs queued during the previous frame; invalid IDs are skipped, and the
        // list is cleared so each ID is released once.
        foreach(var releaseData in m_releaseDataList)
        {
            if(releaseData.IsValid())
            {
                SystemManager.Instance.GetIO().Release(releaseData, true);
            }
        }
        m_releaseDataList.Clear();
    }

    //! メニューリセット. 
    void ResetMenu()
    {
        // Does nothing when no Lua controller was found in Awake.
        if(m_luaController)
        {
            m_luaController.CallFunction("ResetMenu");
        }
    }

    //! 子からメニューリセット. 
    void ResetMenuFromChild()
    {
        ResetMenu();
    }

    //! 子からドラッグ開始.  
    void StartDragFromChild()
    {
        // BroadcastMessage reaches this object and all its children; DontRequireReceiver keeps
        // Unity from logging an error when none handles the message.
        gameObject.BroadcastMessage("StartDragFromParent", SendMessageOptions.DontRequireReceiver);
    }

    //! 子からドラッグ終了.　 
    void EndDragFromChild()
    {
        gameObject.BroadcastMessage("EndDragFromParent", SendMessageOptions.DontRequireReceiver);
    }

    //! 子からスワイプ開始.  
    void StartSwipeFromChild()
    {
        // Children are notified before the Lua side hears that the swipe started.
        gameObject.BroadcastMessage("StartSwipeFromParent", SendMessageOptions.DontRequireReceiver);
        if(m_luaController)
        {
            m_luaController.CallFunction("StartSwipe");
        }
    }

    //! 子からスワイプ終了.　
    void EndSwipeFromChild()
    {
        gameObject.BroadcastMessage("EndSwipeFromParent", SendMessageOptions.DontRequireReceiver);
        if(m_luaController)
        {
            m_luaController.CallFunction("EndSwipe");
        }
    }

    //! キャラデータのセット. 
    public override void SetCharaData(UICharaDragDrop obj)
    {
        // A friend slot carries no character data: it shows a fixed friend image, turns on the
        // friend marker and turns off the leader marker.
        if(obj.isFriend)
        {
            obj.charaData = null;
            // キャラクター画像.
            if(obj.chara2D)
            {
                // The current load ID is queued before the new image is requested so the previous
                // resource is released on the next Update.
                m_releaseDataList.Add(obj.chara2D.loadID);
                obj.chara2D.RequestLoad("2DChara/img_s/friend");
            }
            // 関連位置オブジェクト.
            if(obj.postObj)
            {
                // FindChild throws if postObj lacks a "leader" or "friend" child, because
                // .gameObject is read without a null check.
                GameObject subObj = obj.postObj.transform.FindChild("leader").gameObject;
                subObj.SetActive(false);
                subObj = obj.postObj.transform.FindChild("friend").gameObject;
                subObj.SetActive(true);
            }
            // キャラ2Dオブジェクト.
            if(obj.chara2DObj)
            {
                obj.chara2DObj.SetActive(true);
            }
            // エンプティオブジェクト.
            if(obj.emptyObj)
            {
                obj.emptyObj.SetActive(false);
            }
            // ステータスオブジェクト.
            if(null != obj.statusObj)
            {
                obj.statusObj.SetActive(true);
            }
        }
        else
        {
            // フォーメーション番号によるキャラデータ取得.
            obj.charaData = null;
            // Without InitFormation the array is null, charaData stays null and the slot is drawn
            // as empty below.
            if(m_formationIDData!=null)
            {
                // A non-negative formationNo is a formation slot read from the working array; a
                // negative one is a reserve entry read by charaIndex from the reserve list.
                if(obj.formationNo >= 0)
                {
                    // formationNo is not bounds-checked here, so it must be below the array length
                    // set by InitFormation.
                    if(m_formationIDData[obj.formationNo] != -1)
                    {
                        obj.charaData = Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[obj.formationNo]);
                    }
                }
                else
                {
                    obj.charaData = GetReserveCharaData(obj.charaIndex);
                }
            }


            // 表示オブジェクトの制御.
            if(obj.formationNo != -1)
            {
                if(obj.charaData != null)
                {
                    // キャラクター画像.
                    if(obj.chara2D)
                    {
                        m_releaseDataList.Add(obj.chara2D.loadID);
                        obj.chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(obj.charaData.resource_name, CharaResourceKind.IMAGE_S));
                    }

                    // キャラ2Dオブジェクト.
                    if(obj.chara2DObj)
                    {
                        obj.chara2DObj.SetActive(true);
                    }

                    // エンプティオブジェクト.
                    if(obj.emptyObj)
                    {
                        obj.emptyObj.SetActive(false);
                    }

                    // フォーメーション位置オブジェクト.
                    if(obj.postObj)
                    {
                        // The leader marker follows the object's is_leader flag; the friend marker
                        // is always off because friend slots take the branch above.
                        GameObject leaderObj = obj.postObj.transform.FindChild("leader").gameObject;
                        leaderObj.SetActive(obj.is_leader);
                        GameObject friendObj = obj.postObj.transform.FindChild("friend").gameObject;
                        friendObj.SetActive(false);
                    }

                    // ステータスオブジェクト.
                    if(null != obj.statusObj)
                    {
                        // ResetIconStatus is asked for only when the status object was hidden and
                        // is about to appear, not on every refresh.
                        if(!obj.statusObj.activeSelf && (null != m_luaController))
                        {
                            m_luaController.CallFunction("ResetIconStatus");
                        }
                        obj.statusObj.SetActive(true);
                    }
                }
                else
                {
                    // キャラ2Dオブジェクト.
                    if(obj.chara2DObj)
                    {
                        obj.chara2DObj.SetActive(false);
                    }

                    // エンプティオブジェクト.
                    if(obj.emptyObj)
                    {
                        obj.emptyObj.SetActive(true);
                    }
                    // フォーメーション位置オブジェクト.
                    if(obj.postObj)
                    {
                        // An empty formation slot hides both position markers together with the
                        // status.
                        GameObject leaderObj = obj.postObj.transform.FindChild("leader").gameObject;
                        leaderObj.SetActive(false);
                        GameObject subObj = obj.postObj.transform.FindChild("friend").gameObject;
                        subObj.SetActive(false);
                    }

                    // ステータスオブジェクト.
                    if(null != obj.statusObj)
                    {
                        obj.statusObj.SetActive(false);
                    }
                }
            }
            else
            {
                // Reserve entries are handled like formation slots but without any leader or
                // friend marker.
                if(obj.charaData != null)
                {
                    // キャラクター画像.
                    if(obj.chara2D)
                    {
                        m_releaseDataList.Add(obj.chara2D.loadID);
                        obj.chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(obj.charaData.resource_name, CharaResourceKind.IMAGE_S));
                    }

                    // キャラ2Dオブジェクト.
                    if(obj.chara2DObj)
                    {
                        obj.chara2DObj.SetActive(true);
                    }

                    // エンプティオブジェクト.
                    if(obj.emptyObj)
                    {
                        obj.emptyObj.SetActive(false);
                    }

                    // ステータスオブジェクト.
                    if(null != obj.statusObj)
                    {
                        obj.statusObj.SetActive(true);
                    }
                }
                else
                {
                    // キャラ2Dオブジェクト.
                    if(obj.chara2DObj)
                    {
                        obj.chara2DObj.SetActive(false);
                    }

                    // エンプティオブジェクト.
                    if(obj.emptyObj)
                    {
                        obj.emptyObj.SetActive(true);
                    }

                    // ステータスオブジェクト.
                    if(null != obj.statusObj)
                    {
                        obj.statusObj.SetActive(false);
                    }
                }
            }
        }
    }

    //! フレンドポジションスワップ. 
    void SwapFriendPos(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // フォーメーション位置の仕様変更条件.
        bool friendPos = lhs.isFriend;

        // The two objects exchange the friend flag, so the friend marker stays at a slot position
        // rather than moving with the character.
        lhs.isFriend = rhs.isFriend;
        rhs.isFriend = friendPos;

        // フォーメーション位置保存.
        if(lhs.isFriend)
        {
            // m_friendPos follows whichever side now holds the flag; if neither is the friend it
            // stays unchanged. Example: lhs slot 2 is friend, rhs slot 4 is not; after the swap
            // rhs is friend and m_friendPos becomes 4.
            m_friendPos = lhs.formationNo;
        }
        else
        {
            if(rhs.isFriend)
            {
                m_friendPos = rhs.formationNo;
            }
        }
    }

    // リーダーポジション.
    void SwapLeaderPos(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // フォーメーション位置の仕様変更条件.
        bool leaderPos = lhs.is_leader;

        // Same exchange as SwapFriendPos, applied to the leader flag and m_leaderPos.
        lhs.is_leader = rhs.is_leader;
        rhs.is_leader = leaderPos;

        // フォーメーション位置保存.
        if(lhs.is_leader)
        {
            m_leaderPos = lhs.formationNo;
        }
        else
        {
            if(rhs.is_leader)
            {
                m_leaderPos = rhs.formationNo;
            }
        }
    }


    //! キャラデータのスワップ. 
    public override void SwapCharaData(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // ステータスのスワップ.
        string status = lhs.statusObj.GetComponent<UISysLabel>().text;
        // Both objects must have a statusObj with a UISysLabel, or this throws before any
        // formation data is touched.
        lhs.statusObj.GetComponent<UISysLabel>().text = rhs.statusObj.GetComponent<UISysLabel>().text;
        rhs.statusObj.GetComponent<UISysLabel>().text = status;

        // フォーメーションデータのスワップ(左がフォーメーション).
        if(lhs.formationNo >= 0)
        {
            // 右もフォーメーション.
            if(rhs.formationNo >= 0)
            {
                // Swapping between two formation slots exchanges the IDs and then the friend and
                // leader flags, so those roles stay with the slot positions.
                Common.Utility.Swap(ref m_formationIDData[lhs.formationNo], ref m_formationIDData[rhs.formationNo]);

                // フォーメーション位置の仕様変更条件.
                SwapFriendPos(lhs, rhs);
                SwapLeaderPos(lhs, rhs);
            }
            else
            {
                // 右はリザーブ.
                if(rhs.charaData != null)
                {
                    // Formation slot against reserve: only the formation slot is rewritten, to the
                    // reserve character's id or to -1 for an empty reserve cell; the reserve list
                    // itself is not changed here.
                    m_formationIDData[lhs.formationNo] = rhs.charaData.id;
                }
                else
                {
                    // 空をスワップした.
                    m_formationIDData[lhs.formationNo] = -1;
                }
            }
        }
        else
        {
            // フォーメーション(右がフォーメーション).
            if(rhs.formationNo >= 0)
            {
                // 左はリザーブ.
                if(lhs.charaData != null)
                {
                    // Mirror case with the reserve on the left; when both sides are reserve
                    // entries only the status text is exchanged.
                    m_formationIDData[rhs.formationNo] = lhs.charaData.id;
                }
                else
                {
                    // 空をスワップした.
                    m_formationIDData[rhs.formationNo] = -1;
                }
            }
        }

        if(m_luaController)
        {
            // Lua is told after every swap, including a swap between two reserve entries.
            m_luaController.CallFunction("SwapedChara");
        }
    }

    //! キャラの削除. 
    public override void RemoveChara(UICharaDragDrop obj)
    {
        // Reserve entries and the leader slot cannot be removed; the call then does nothing, not
        // even the Lua notification.
        if(obj.formationNo >= 0 && !obj.is_leader)
        {
            m_formationIDData[obj.formationNo] = -1;
            // データ削除.
            obj.charaData = null;
            // Redraws the slot; SetCharaData reads the -1 just stored and shows the empty state.
            SetCharaData(obj);

            // メニューリセット.
            ResetMenu();

            if(m_luaController)
            {
                m_luaController.CallFunction("RemovedChara");
            }
        }
    }

    //! キャラデータのスワップ可能かチェック.
    public override bool EnableSwapChara(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // Any null argument refuses the swap.
        if( lhs != null && rhs != null)
        {
            // フレンドとフォメと空メンバーのみフォメの中でスワップできるように仮にしてます
            if(lhs.isFriend)
            {
                // フォーメーション.
                if(rhs.formationNo >= 0)
                {
                    // The friend may move only onto a formation slot, and a formation slot may
                    // take the friend; two plain entries may swap when at least one is in the
                    // formation, so reserve-to-reserve returns false.
                    return true;
                }
            }
            else
            {
                if(rhs.isFriend)
                {
                    // フォーメーション.
                    if(lhs.formationNo >= 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if(rhs.formationNo >= 0 || lhs.formationNo >= 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same rules as EnableSwapChara, plus two non-friend entries with equal charaIndex count as
    /// selectable, so the dragged object can select itself.
    /// </summary>
    public override bool EnableSelectChara(UICharaDragDrop lhs, UICharaDragDrop rhs)
    {
        // Any null argument makes the target not selectable.
        if(lhs != null && rhs != null)
        {
            // フレンドとフォメと空メンバーのみフォメの中でスワップできるように仮にしてます
            if(lhs.isFriend)
            {
                // フォーメーション.
                if(rhs.formationNo >= 0)
                {
                    return true;
                }
            }
            else
            {
                if(rhs.isFriend)
                {
                    // フォーメーション.
                    if(lhs.formationNo >= 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if(rhs.formationNo >= 0 || lhs.formationNo >= 0)
                    {
                        return true;
                    }

                    // 同一検索可能.
                    if(rhs.charaIndex == lhs.charaIndex)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //! ドラッグ中に選択する.
    public override void SelectDrogChara(UICharaDragDrop current, UICharaDragDrop src)
    {
        // Keeps one selectObj highlighted at a time: with no target under the drag the source is
        // highlighted, otherwise the target if EnableSelectChara allows it, else the source again.
        if(current == null)
        {
            if(selectChara != src)
            {
                // These checks use Unity's object truthiness, so a destroyed selectChara is
                // skipped as well as a null one.
                if(selectChara && selectChara.selectObj)
                {
                    selectChara.selectObj.SetActive(false);
                }
                if(src && src.selectObj)
                {
                    src.selectObj.SetActive(true);
                }
                selectChara = src;
            }
        }
        else
        {
            // Nothing changes while the pointer stays on the already highlighted target.
            if(selectChara != current)
            {
                if(EnableSelectChara(src, current))
                {
                    if(current.selectObj)
                    {
                        current.selectObj.SetActive(true);
                    }
                    if(selectChara && selectChara.selectObj)
                    {
                        selectChara.selectObj.SetActive(false);
                    }
                    selectChara = current;
                }
                else
                {
                    // An invalid target falls back to highlighting the drag source.
                    if(selectChara != src)
                    {
                        if(selectChara && selectChara.selectObj)
                        {
                            selectChara.selectObj.SetActive(false);
                        }
                        if(src && src.selectObj)
                        {
                            src.selectObj.SetActive(true);
                        }
                        selectChara = src;
                    }
                }
            }
        }
    }

    //! フォーメーションの初期化.
    public void InitFormation(int max)
    {
        // Both arrays get the same length so ResetPartyChara and NetDecideParty can walk them with
        // one index.
        m_initFormationIDData = new long[max];
        m_formationIDData = new long[max];
        for(int i = 0; i < max; i++)
        {
            m_initFormationIDData[i] = -1;
            m_formationIDData[i] = -1;
            // Slot i is filled from the character whose stored location is i; a slot with none
            // stays -1.
            CharaData charadata = Common.GlobalWork.GetPlayerCharaFromLocation(i);
            if(charadata != null)
            {
                m_initFormationIDData[i] = charadata.id;
                m_formationIDData[i] = charadata.id;
                if( charadata.is_leader)
                {
                    // If no character in range has is_leader set, m_leaderPos and m_initLeaderPos
                    // keep their earlier values.
                    m_leaderPos = i;
                    m_initLeaderPos = i;
                }
            }
        }
    }

    //! フレンド位置の保存.
    public void SetFriendPos(int pos)
    {
        // Also sets the initial copy, so ResetPartyChara returns the friend to this slot.
        m_friendPos = pos;
        m_initFriendPos = pos;
    }

    //! モンスター保管のリセット.
    public void ResetReserveChara()
    {
        // The inherited list is reused when present and created on first call.
        if(reserveCharaList != null)
        {
            reserveCharaList.Clear();
        }
        else
        {
            reserveCharaList = new List<CharaData>();
        }
        // Every player character not found in the working formation goes to the reserve; this
        // needs InitFormation first, as the loop reads m_formationIDData.
        foreach(CharaData charadata in Common.GlobalWork.playerCharaList)
        {
            // フォーメーションに存在するかチェック.
            bool reserve = true;
            foreach(int id in m_formationIDData)
            {
                if(id == charadata.id)
                {
                    reserve = false;
                }
            }

            // モンスター保管に存在.
            if(reserve)
            {
                reserveCharaList.Add(charadata);
            }
        }
        // ソート.
        SortReserveChara((int)sortType);
    }

    /// <summary>
    /// Out-of-range index, empty slot and a character the global lookup cannot find all return
    /// null.
    /// </summary>
    public CharaData GetPartyCharaData(int index)
    {
        if(m_formationIDData.Length > index && index >= 0 && m_formationIDData[index] != -1)
        {
            return Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[index]);
        }
        return null;
    }

    /// <summary>
    /// Returns -1 both for an empty slot and for an out-of-range index, so callers cannot tell them
    /// apart.
    /// </summary>
    public long GetPartyCharaID(int index)
    {
        if(m_formationIDData.Length > index && index >= 0)
        {
            return m_formationIDData[index];
        }
        return -1;
    }

    /// <summary>
    /// Int32.Parse throws FormatException or OverflowException for text that is not a valid int.
    /// </summary>
    public CharaData GetPartyCharaDataString(string index)
    {
        return GetPartyCharaData(Int32.Parse(index));
    }


    /// <summary>
    /// Same as GetPartyCharaData but reads the starting formation.
    /// </summary>
    public CharaData GetInitPartyCharaData(int index)
    {
        if(m_initFormationIDData.Length > index && index >= 0 && m_initFormationIDData[index] != -1)
        {
            return Common.GlobalWork.GetPlayerCharaFromID(m_initFormationIDData[index]);
        }
        return null;
    }

    /// <summary>
    /// Same as GetPartyCharaID but reads the starting formation.
    /// </summary>
    public long GetInitPartyCharaID(int index)
    {
        if(m_initFormationIDData.Length > index && index >= 0)
        {
            return m_initFormationIDData[index];
        }
        return -1;
    }

    //! フォーメーション決定時の処理 
    public void NetDecideParty()
    {
        // 戻すキャラのロケーションをリセット.
        for(int i = 0; i < m_initFormationIDData.Length; i++)
        {
            // First pass clears characters that left slot i; the location check spares one already
            // stored elsewhere. Example: A moves from slot 0 to 3, so A is cleared here and given
            // location 3 by the second pass.
            if(m_initFormationIDData[i] != m_formationIDData[i] && m_initFormationIDData[i] != -1)
            {
                CharaData charadata = Common.GlobalWork.GetPlayerCharaFromID(m_initFormationIDData[i]);
                if(charadata != null && charadata.location == i)
                {
                    // Cleared characters also lose the leader flag; the second pass sets it again
                    // only at m_leaderPos.
                    charadata.location = -1;
                    charadata.is_leader = false;
                }
            }
        }

        // 変わったロケーションのキャラをセット.
        for(int i = 0; i < m_formationIDData.Length; i++)
        {
            // Second pass gives every placed character its slot as location and sets is_leader
            // only at m_leaderPos, so a moved leader loses the flag.
            if(m_formationIDData[i] != -1)
            {
                CharaData charadata = Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[i]);
                if(charadata != null)
                {
                    charadata.location = i;
                    if(m_leaderPos == i)
                    {
                        charadata.is_leader = true;
                    }
                    else
                    {
                        charadata.is_leader = false;
                    }
                }
            }
        }

        // サーバへの更新要求.
        new NetworkRequestPlayerPartyUpdate(m_formationIDData, m_leaderPos, m_friendPos);
    }

    //! フォーメーションの開始状態に異動. 
    public void ResetPartyChara()
    {
        // Copies element by element, so the working array keeps its own identity apart from the
        // starting one.
        for(int i = 0; i < m_formationIDData.Length; i++)
        {
            m_formationIDData[i] = m_initFormationIDData[i];
        }
        m_leaderPos = m_initLeaderPos;
        m_friendPos = m_initFriendPos;
    }

    //! リーダー位置の決定. 
    public void SetLeaderPartyChara(int index)
    {
        // No range check; the index is stored as given.
        m_leaderPos = index;
    }

    //! リーダーの位置を取得.
    public int GetLeaderPos()
    {
        return m_leaderPos;
    }

    //! フレンドの位置を取得.
    public int GetFriendPos()
    {
        return m_friendPos;
    }

    //! フォーメーションのデータ取得.
    public PartyStatus GetPartyStatus()
    {
        // Fields are zeroed explicitly before summing.
        PartyStatus status = new PartyStatus();
        status.atk = 0;
        status.def = 0;
        status.hp = 0;
        status.bp = 0;

        for(int i = 0; i < m_formationIDData.Length; i++)
        {
            // Empty slots and ids the lookup cannot find add nothing. Example: two characters with
            // atk 100 and 50 give atk 150; hp sums hpMax, not current hp.
            if(m_formationIDData[i] != -1)
            {
                CharaData charadata = Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[i]);
                if(charadata != null)
                {
                    status.atk += charadata.atk;
                    status.def += charadata.def;
                    status.hp += charadata.hpMax;
                    status.bp += charadata.bp;
                }
            }
        }
        return status;
    }

    //! 初期フォーメーションのデータ取得.
    public PartyStatus GetInitPartyStatus()
    {
        PartyStatus status = new PartyStatus();
        status.atk = 0;
        status.def = 0;
        status.hp = 0;
        status.bp = 0;

        // Same totals for the starting formation, usable for comparing before and after.
        for(int i = 0; i < m_initFormationIDData.Length; i++)
        {
            if(m_initFormationIDData[i] != -1)
            {
                CharaData charadata = Common.GlobalWork.GetPlayerCharaFromID(m_initFormationIDData[i]);
                if(charadata != null)
                {
                    status.atk += charadata.atk;
                    status.def += charadata.def;
                    status.hp += charadata.hpMax;
                    status.bp += charadata.bp;
                }
            }
        }
        return status;
    }

    // フォーメーションデータ取得.
    public long[] GetFormationIDData()
    {
        // Returns the live array, not a copy, so writes by the caller change the formation.
        return m_formationIDData;
    }

    //空きが２つ以上になっているか. 
    public bool GetFormationNull()
    {
        int nullCharaNum = 0;
        // Counts -1 entries among the first FORMATION_NUM_MAX slots only.
        for(int i = 0; i < FORMATION_NUM_MAX; ++i)
        {
            if(m_formationIDData[i] == -1)
            {
                ++nullCharaNum;
            }
        }

        // True when two or more slots are empty. Example: [-1, 5, -1, 7, 8, 9] has two empties and
        // returns true; a single empty returns false.
        if(nullCharaNum > 1)
        {
            return true;
        }

        return false;
    }

    //! そのBPで一番強いパーティをセットする. 
    public void SetRecommendMonster(int bp)
    {
        // モンスターの強さでソートしたListを作成します
        List<CharaData> monsterData;
        // Copies the global list so sorting does not reorder it.
        List<CharaData> sortMonsters = new List<CharaData>();
        foreach(CharaData data in Common.GlobalWork.playerCharaList)
        {
            sortMonsters.Add(data);
        }
        // Descending by hp + atk + def; this uses hp, not the hpMax that GetPartyStatus sums.
        sortMonsters.Sort((CharaData c1, CharaData c2) => { return c2.hp + c2.atk + c2.def - (c1.hp + c1.atk + c1.def); });

        monsterData = new List<CharaData>();
        foreach(CharaData data in sortMonsters)
        {
            // Greedy pick: each character whose bp fits the remaining budget is taken and its bp
            // subtracted. Example: bp 30 with A(10), B(15), C(10) in strength order takes A and B
            // and skips C, since only 5 remains.
            if(bp >= data.bp)
            {
                monsterData.Add(data);
                // At the fifth pick the list grows to six, the fifth moves to index 5 and index 4
                // becomes null, leaving slot 4 for the friend set below; the loop stops there.
                if(5 <= monsterData.Count)
                {
                    monsterData.Add(null);
                    monsterData[5] = monsterData[4];
                    monsterData[4] = null;
                    break;
                }
                else if(monsterData.Count == 2)
                {
                    // On the second pick the two are exchanged so the strongest sits at index 1,
                    // the leader slot set below.
                    CharaData tempData = monsterData[0];
                    monsterData[0] = monsterData[1];
                    monsterData[1] = tempData;
                }
                bp -= data.bp;
            }
        }
        if(FORMATION_NUM_MAX > monsterData.Count)
        {
            // With a single pick it moves to index 1 for the same reason, leaving slot 0 empty.
            if(1 == monsterData.Count)
            {
                monsterData.Add(null);
                monsterData[1] = monsterData[0];
                monsterData[0] = null;
            }
            // Pads with nulls until six entries; with zero picks every slot ends empty.
            do
            {
                monsterData.Add(null);
            } while(FORMATION_NUM_MAX > monsterData.Count);
        }
        for(int i = 0; i < monsterData.Count; i++)
        {
            if(monsterData[i] != null)
            {
                // Writes six entries, so m_formationIDData needs at least FORMATION_NUM_MAX slots.
                m_formationIDData[i] = monsterData[i].id;
            }
            else
            {
                m_formationIDData[i] = -1;
            }
        }
        // Leader and friend slots are fixed at 1 and 4 regardless of what was picked, matching the
        // layout built above.
        m_leaderPos = 1;
        m_friendPos = 4;
    }
}
