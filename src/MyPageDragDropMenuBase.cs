/*
 * Base component for a drag-and-drop character menu. It holds the selected slot, a highlight
 * object, the reserve character list and that list's sort mode. Child objects report the start and
 * end of drags and swipes by message, and the component broadcasts a matching ...FromParent
 * message back down its whole hierarchy. The virtual methods for setting, swapping, removing and
 * selecting characters are empty here or return fixed values, so a derived menu supplies the real
 * behaviour. SortReserveChara reorders the reserve list in place, and GetReserveCharaData reads it
 * by index, returning null for positions out of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPageDragDropMenuBase : MonoBehaviour {
    //=========================================
    /*! @name 変数
    */
    //=========================================
    //@{
    UICharaDragDrop m_selectChara;                        //!< 選択キャラ
    /// <summary>
    /// Marker object; its setter only stores the reference and does not show or hide anything.
    /// </summary>
    GameObject       m_selectObj;                          //!< 選択キャラを分かりやすくするオブジェクト
    /// <summary>
    /// Reserve characters in display order. SortReserveChara reorders this list in place, and the
    /// public setter can replace it outright, including with null, which GetReserveCharaCount
    /// treats as zero characters.
    /// </summary>
    List<CharaData> m_reserveCharaList = new List<CharaData>();
    // キャラソート
    EReserveCharaSortType m_sortType;
    //@}

	#region ゲッター/ セッター
	//=========================================
    /*! ゲッター プロパティ
    */
    //=========================================
    public UICharaDragDrop selectChara
    {
        get { return m_selectChara; }
        set { m_selectChara = value; }
    }
    public GameObject selectObj
    {
        get { return m_selectObj; }
        set { m_selectObj = value; }
    }
    //=========================================
    /*! 控えキャラデータ
    */
    //=========================================
    public List<CharaData> reserveCharaList
    {
        get { return m_reserveCharaList; }
        set { m_reserveCharaList = value; }
    }
    //=========================================
    /*! キャラソートゲッター
	*/
    //=========================================
    public EReserveCharaSortType sortType
    {
        get { return m_sortType; }
        set { m_sortType = value; }
    }
    /// <summary>
    /// Integer form of the sort mode, the same number that SortReserveChara takes back.
    /// </summary>
    public int GetSortTypeInt() {
        return (int)m_sortType;
    }
    #endregion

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
        // BroadcastMessage reaches this object and every descendant, including the child that sent
        // the call. DontRequireReceiver lets objects without a StartDragFromParent method be
        // skipped without an error.
        base.gameObject.BroadcastMessage( "StartDragFromParent", null, SendMessageOptions.DontRequireReceiver );
    }

    //=========================================
    /*! ドロップしたときのコール
	*/
    //=========================================
    void EndDragFromChild()
    {
        // Same fan-out for the end of a drag, so all children learn about the drop, not only the
        // dragged one.
        base.gameObject.BroadcastMessage( "EndDragFromParent", null, SendMessageOptions.DontRequireReceiver );
    }

    //=========================================
    /*! 子供からのスワイプコール
	*/
    //=========================================
    void StartSwipeFromChild()
	{
		// Swipe start is relayed the same way, so every child hears of it.
		base.gameObject.BroadcastMessage("StartSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
	}
	//=========================================
    /*! スワイプ終了コール
	*/
    //=========================================
	void EndSwipeFromChild()
	{
		base.gameObject.BroadcastMessage("EndSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
	}
	//@}
	//=========================================
    /*! キャラデータを設定
    */
    //=========================================
	public virtual void SetCharaData( UICharaDragDrop obj ) { }
	//=========================================
    /*! キャラを交換
    */
    //=========================================
	public virtual void SwapCharaData( UICharaDragDrop lhs, UICharaDragDrop rhs ) { }
	//=========================================
    /*! キャラを除外
    */
    //=========================================
	public virtual void RemoveChara( UICharaDragDrop obj ) { }
	//=========================================
    /*! キャラ入れ替え可能かどうか
    */
    //=========================================
    public virtual bool EnableSwapChara(UICharaDragDrop lhs, UICharaDragDrop rhs) { return false; }
	//=========================================
    /*! キャラ選択可能かどうか
    */
    //=========================================
    public virtual bool EnableSelectChara(UICharaDragDrop lhs, UICharaDragDrop rhs) { return false; }
    //=========================================
    /*! ドラック後の選択キャラ処理
    */
    //=========================================
    public virtual void SelectDrogChara(UICharaDragDrop current, UICharaDragDrop src) { }

    /// <summary>
    /// Unlike the checks above, this default accepts every slot as selectable.
    /// </summary>
    public virtual bool IsSelectChara(UICharaDragDrop selectObj) { return true; }

    //=========================================
    /*! キャラソート
    */
    //=========================================
    public void SortReserveChara(int type)
    {
        // The mode is recorded even when it matches no case; the list then keeps its order while
        // sortType reports the new value.
        m_sortType = (EReserveCharaSortType)type;

        switch( m_sortType )
        {
            case EReserveCharaSortType.GET:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
                    // Orders by id, largest first, using CompareTo rather than subtraction.
                    return c2.id.CompareTo( c1.id );
			    }
                );
                break;
            case EReserveCharaSortType.BP_BIG:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    // Descending BP: for c1.bp = 100 and c2.bp = 300 the result is 200, which is
				    // positive, so c2 sorts first. Each _LOW case swaps the operands for ascending
				    // order.
				    return c2.bp - c1.bp;
			    }
                );
                break;
            case EReserveCharaSortType.BP_LOW:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c1.bp - c2.bp;
			    }
                );
                break;
            case EReserveCharaSortType.RARITY_BIG:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
                    // Rarity, level, attack and defence follow the same big/low pattern as BP.
                    return c2.rarity - c1.rarity;
			    }
                );
                break;
            case EReserveCharaSortType.RARITY_LOW:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c1.rarity - c2.rarity;
			    }
                );
                break;

            case EReserveCharaSortType.LV_BIG:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c2.lv - c1.lv;
			    }
                );
                break;
            case EReserveCharaSortType.LV_LOW:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c1.lv - c2.lv;
			    }
                );
                break;

            case EReserveCharaSortType.ATK_BIG:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
                    return c2.atk - c1.atk;
			    }
                );
                break;
            case EReserveCharaSortType.ATK_LOW:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c1.atk - c2.atk;
			    }
                );
                break;

            case EReserveCharaSortType.DEF_BIG:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c2.def - c1.def;
			    }
                );
                break;
            case EReserveCharaSortType.DEF_LOW:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c1.def - c2.def;
			    }
                );
                break;

            case EReserveCharaSortType.HP_BIG:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    // HP modes compare hpMax, not any current HP value.
				    return c2.hpMax - c1.hpMax;
			    }
                );
                break;
            case EReserveCharaSortType.HP_LOW:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
			    {
				    return c1.hpMax - c2.hpMax;
			    }
                );
                break;

            case EReserveCharaSortType.SPECIES:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
                {
                    // Single ascending order by species value; there is no descending counterpart.
                    return c1.species - c2.species;
                }
                );
                break;

            case EReserveCharaSortType.SKILL_NONE:
                m_reserveCharaList.Sort(delegate (CharaData c1, CharaData c2)
              {
                  // Orders ascending by the first skill id. Each character's skill_id must have at
                  // least one element, or indexing throws.
                  return c1.skill_id[0] - c2.skill_id[0];
              }
              );
                break;
        }
    }

    //=========================================
    /*! キャラデータを取得
    */
    //=========================================
    public CharaData GetReserveCharaData(int index)
    {
        // Negative and too-large indexes both give null instead of throwing. For example, with 3
        // reserve characters, index 2 returns the last one and index 3 returns null.
        if (index >= 0)
        {
            if (index < reserveCharaList.Count)
            {
                return reserveCharaList[index];
            }
        }

        return null;
    }
    //=========================================
    /*! キャラデータを取得 ( 文字列からIDを算出 )
    */
    //=========================================
    public CharaData GetReserveCharaDataString(string index)
    {
        // int.Parse throws on text that is not a number or does not fit an int. Only numbers that
        // parse reach the range check in GetReserveCharaData.
        return GetReserveCharaData(int.Parse(index));
    }

    //=========================================
    /*! 控えキャラの数取得
	*/
    //=========================================
    public int GetReserveCharaCount()
    {
        // Guards against a list replaced with null through the setter, returning 0 in that case.
        if (reserveCharaList != null)
        {
            return reserveCharaList.Count;
        }
        return 0;
    }
}
