/*
 * Backs a monster-selling screen: it builds a list of sellable characters from the global player
 * list, sorts it by a chosen key, and tracks which monster IDs are picked for sale. Sale prices
 * come from a gold-price network result and are stored by sequence ID as strings, so SetSalePrice
 * must run before CalcSumSalePrice gives a meaningful total. The same selected-ID list is handed
 * to the sell request. The sort type starts from saved user options and is written back only after
 * SetSortType changes it. Swipe messages from children are broadcast downward and forwarded to a
 * Lua controller when one was found.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class SaleMenu : MonoBehaviour {

	KopiLuaController m_luaController;	

	EReserveCharaSortType m_sortType;

	/// <summary>
	/// Set only by SetSortType when the value really changes, so SaveSortTypeData can skip saving
	/// when nothing changed; the sortType setter and SortReserveChara change the type without
	/// setting it.
	/// </summary>
	bool is_updateSort;
	
	// 予備戦力リスト
	List<CharaData>	m_reserveCharaList = new List<CharaData>();
	
	// 売る予定のモンスターID
	List<string>    m_selectId = new List<string>();

	// ゴールド売却値
	Hashtable m_saleGoldHt = new Hashtable();

	/* ----------------------------------

	 * スタートとアップデート

	 * ----------------------------------*/


	void Awake(){

		// Lookup by object name; if nothing is found, m_luaController stays null and the swipe
		// handlers skip their Lua calls.
		GameObject luaObj = GameObject.Find("lua_sale");
		if(luaObj){
			m_luaController = luaObj.GetComponent<KopiLuaController>();
		}

		m_sortType = (EReserveCharaSortType)Common.GlobalWork.userData.m_option.m_monsterSortType;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/* ----------------------------------

	 * インスタンス関数

	 * ----------------------------------*/

	public EReserveCharaSortType sortType{
		get {return m_sortType;}
		set {m_sortType = value;}
	}


	/// <summary>
	/// Example: with the current type 2, passing 2 leaves the flag alone, while passing 3 sets it;
	/// the type is assigned in both cases.
	/// </summary>
	public void SetSortType(int sort ){
		if((int)m_sortType != sort ){
			is_updateSort = true;
		}
		m_sortType = (EReserveCharaSortType)sort;
	}

	public int GetSortType(){
		return (int)m_sortType;
	}

	public void SaveSortTypeData(){
		if(is_updateSort){
			Common.GlobalWork.userData.m_option.m_monsterSortType = (int)m_sortType;
			Common.GlobalSave.SaveUserData();
			is_updateSort = false;
		}
	}	

	/// <summary>
	/// Keys are monsterSeqId converted to string so they match the string IDs in m_selectId; a
	/// duplicate monsterSeqId in the result makes Hashtable.Add throw.
	/// </summary>
	public void SetSalePrice(NetReqMonsterSaleGold netReq){
		m_saleGoldHt.Clear();
		List<NetworkResultMonsterSaleGold> r_result = netReq.GetResult();
		foreach(NetworkResultMonsterSaleGold one in r_result){
			m_saleGoldHt.Add(one.monsterSeqId.ToString(), one.saleGold);
		}
	}

	/// <summary>
	/// Example: selected "5", "7", "9" with prices 5→100, 7→250 and no entry for 9 gives 350; an ID
	/// added twice through AddSelectId is counted twice.
	/// </summary>
	public int CalcSumSalePrice(){
		int r_count = 0;

		foreach(string one in m_selectId){
			if(m_saleGoldHt.ContainsKey(one)){
				r_count += (int)m_saleGoldHt[one];
			}
		}

		return r_count;
	}

	public void ClearSelectId(){
		m_selectId.Clear();
	}

	public void AddSelectId(string id){
		m_selectId.Add(id);
	}

	public int GetSelectIdCount(){
		return m_selectId.Count;
	}

	/* ----------------------------------

	 * インスタンス関数(NetworkConnect用)

	 * ----------------------------------*/

	public NetReqMonsterSaleGold NetworkRequestMonsterSaleGoldAll(){
		
		return new NetReqMonsterSaleGold();
	}

	public NetReqMonsterSell NetworkRequestMonsterSell(){

		return new NetReqMonsterSell(m_selectId);
	}


	/* ----------------------------------

	 * キャラデータ関連

	 * ----------------------------------*/

	public void UpdateCharaData(){
		// Cleared first so repeated calls rebuild the list instead of appending; order follows
		// playerCharaList until sorted.
		m_reserveCharaList.Clear();

		foreach(CharaData one in Common.GlobalWork.playerCharaList){
			if(one.is_sellable){
				m_reserveCharaList.Add(one);
			}
		}
	}

	/// <summary>
	/// 予備戦力モンスターの情報を返します
	/// </summary>
	/// <returns>キャラデータ</returns>
	/// <param name="index">配列のインデックス</param>
	public CharaData GetCharaData(int index){
		// An out-of-range index returns null instead of throwing, so callers must check the
		// result.
		if(index >= 0 && index < m_reserveCharaList.Count){
			return m_reserveCharaList[index];
		}

		return null;
	}

	public int GetCharaDataListCount(){
		return m_reserveCharaList.Count;
	}

	public void SortReserveChara(int type){

		// Stored without setting is_updateSort, so a sort chosen only here is not persisted by
		// SaveSortTypeData.
		m_sortType = (EReserveCharaSortType)type;

		switch(m_sortType){
		case EReserveCharaSortType.GET:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				// Swapped operands put higher ids first.
				return c2.id.CompareTo(c1.id);
			});

			break;
		case EReserveCharaSortType.BP_BIG:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				// Comparers subtract fields, and BIG cases swap operands to sort descending: bp
				// 300 vs 120 gives 120-300 = -180, so 300 comes first.
				return c2.bp - c1.bp;
			});
			
			break;
		case EReserveCharaSortType.BP_LOW:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c1.bp - c2.bp;
			});
			
			break;

		case EReserveCharaSortType.RARITY_BIG:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c2.rarity - c1.rarity;
			});
			
			break;
		case EReserveCharaSortType.RARITY_LOW:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c1.rarity - c2.rarity;
			});
			
			break;


		case EReserveCharaSortType.LV_BIG:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c2.lv - c1.lv;
			});
			
			break;
		case EReserveCharaSortType.LV_LOW:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c1.lv - c2.lv;
			});
			
			break;

		case EReserveCharaSortType.ATK_BIG:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c2.atk - c1.atk;
			});
			
			break;
		case EReserveCharaSortType.ATK_LOW:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c1.atk - c2.atk;
			});
			
			break;

		case EReserveCharaSortType.DEF_BIG:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c2.def - c1.def;
			});
			
			break;
		case EReserveCharaSortType.DEF_LOW:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c1.def - c2.def;
			});
			
			break;

		case EReserveCharaSortType.HP_BIG:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c2.hpMax - c1.hpMax;
			});
			
			break;
		case EReserveCharaSortType.HP_LOW:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c1.hpMax - c2.hpMax;
			});
			
			break;
			
		case EReserveCharaSortType.SPECIES:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				return c1.species - c2.species;
			});
			
			break;

		case EReserveCharaSortType.SKILL_NONE:
			m_reserveCharaList.Sort(delegate(CharaData c1, CharaData c2){
				// Orders by the skill value in slot 0, ascending.
				return c1.GetSkill(0) - c2.GetSkill(0);
			});
			
			break;

		// Unknown types leave the list order unchanged.
		default:
			
			break;
		}

	}

	void StartSwipeFromChild(){
		// BroadcastMessage reaches this object and all its children; DontRequireReceiver avoids an
		// error when none handles the message.
		gameObject.BroadcastMessage("StartSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);

		if(m_luaController){
			m_luaController.CallFunction("StartSwipe", null, null);
		}
	}

	void EndSwipeFromChild(){
		gameObject.BroadcastMessage("EndSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);

		if(m_luaController){
			m_luaController.CallFunction("EndSwipe", null, null);
		}
	}
}
