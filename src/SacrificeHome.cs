/*
 * Drives a drag-and-drop screen for picking characters into formation slots from a reserve list,
 * keeping the slot contents in m_formationIDData as character IDs, with -1 meaning empty. Slot
 * widgets call back into SetCharaData, SwapCharaData, RemoveChara and the Enable checks, and menu,
 * drag and swipe events from children are relayed down to child objects and out to a Lua
 * controller. Old portrait loads are queued in SetCharaData and released on the next Update rather
 * than at once. SetFormationMax must run before any slot is filled, and the chosen sort order is
 * read in Awake and saved again in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using static SystemIO;

public class SacrificeHome : MyPageDragDropMenuBase
{
	/// <summary>
	/// Stays null if no object named sacrifice_lua0 exists; every Lua call below checks for that
	/// and does nothing.
	/// </summary>
	KopiLuaController		m_luaController = null;
	public long[]			m_formationIDData = default(long[]);
	private bool			m_isAOverSelect = false;
	/// <summary>
	/// Load IDs replaced by SetCharaData, held here until Update releases them.
	/// </summary>
	private List<UniqueID>	m_releaseDataList = new List<UniqueID>();


	/// <summary>
	/// When true, IsAOverDrop never blocks, so characters of rarity 4 and up may be placed in
	/// slots.
	/// </summary>
	public bool isAOverSelect {get{return m_isAOverSelect;} set{m_isAOverSelect = value;}}


	// オブジェクトが生成された時
	void Awake()
	{
		GameObject obj = GameObject.Find("sacrifice_lua0");
		if (null != obj)  m_luaController = obj.GetComponent<KopiLuaController>();

		// Restores the reserve sort order saved by OnDestroy on an earlier visit.
		sortType = (EReserveCharaSortType)Common.GlobalWork.userData.m_option.m_monsterSortType;
	}


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Releasing here, a frame after the new image was requested, frees the old portrait only
		// once its slot has moved on; invalid IDs are skipped.
		foreach(UniqueID id in m_releaseDataList)
		{
			if(id.IsValid()) SystemManager.Instance.GetIO().Release(id, true);
		}

		m_releaseDataList.Clear();
	}

	void OnDestroy()
	{
		Common.GlobalWork.userData.m_option.m_monsterSortType = (int)sortType;
		Common.GlobalSave.SaveUserData();
	}

	// menu
	private void ResetMenu()
	{		
		if (null != m_luaController)  m_luaController.CallFunction("ResetMenu", null, null);
	}
	private void SetAOverEnable()
	{		
		// Passes the current m_isAOverSelect flag to the Lua menu.
		if (null != m_luaController)  m_luaController.CallFunction("SetAOverEnable", new object[] { m_isAOverSelect }, null);
	}
	private void ResetMenuFromChild()
	{
		SetAOverEnable();
	}

	// drag
	private void StartDragFromChild()
	{
		// Child events come back to children as the matching FromParent message, then go to Lua;
		// DontRequireReceiver keeps objects without a handler from raising an error.
		this.gameObject.BroadcastMessage("StartDragFromParent", SendMessageOptions.DontRequireReceiver);

		if (null != m_luaController) m_luaController.CallFunction("StartDrag", null, null);
	}
	private void EndDragFromChild()
	{
		this.gameObject.BroadcastMessage("EndDragFromParent", SendMessageOptions.DontRequireReceiver);

		if (null != m_luaController) m_luaController.CallFunction("EndDrag", null, null);
	}

	// swipe
	private void StartSwipeFromChild()
	{
		this.gameObject.BroadcastMessage("StartSwipeFromParent", SendMessageOptions.DontRequireReceiver);

		if (null != m_luaController) m_luaController.CallFunction("StartSwipe", null, null);
	}
	private void EndSwipeFromChild()
	{
		this.gameObject.BroadcastMessage("EndSwipeFromParent", SendMessageOptions.DontRequireReceiver);

		if (null != m_luaController) m_luaController.CallFunction("EndSwipe", null, null);
	}


	// ドラッグ対象のキャラか
	public override bool IsSelectChara(UICharaDragDrop selectObj)
	{
		if(selectObj.isChara2DObj == false) return false;

		return true;
	}

	// キャラクター情報の設定
	public override void SetCharaData(UICharaDragDrop obj)
	{
		// Keeps the old data so a reserve slot whose lookup finds nothing can keep what it had,
		// restored at the end.
		CharaData tmp = obj.charaData;
		
		obj.charaData = null;

		// Before SetFormationMax has run, formation slots end with null data and their widgets are
		// left as they were.
		if(m_formationIDData != null)
		{
			// フォーメーションに配置しているキャラか
			if(0 <= obj.formationNo)
			{
				// -1 marks an empty slot, so no lookup is made and the slot is drawn as empty.
				if(m_formationIDData[obj.formationNo] != -1)
				{
					obj.charaData = Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[obj.formationNo]);
				}
			}
			else
			{
				obj.charaData = GetReserveCharaData(obj.charaIndex);
			}

			if (obj.formationNo != -1)
			{
				// 存在しているキャラの場合
				if(null != obj.charaData)
				{
					// 画像の表示
					if(null != obj.chara2D)
					{
						// The old load ID is queued for Update to release, then marked invalid so
						// this slot no longer holds it before the new image is requested.
						m_releaseDataList.Add(obj.chara2D.loadID);
						obj.chara2D.loadID.setInvalid();
						if(null != obj.charaData.resource_name)	obj.chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(obj.charaData.resource_name, CharaResourceKind.IMAGE_S));
					}

					// キャラの2Dオブジェクトの表示
					if(null != obj.chara2DObj)
					{
						obj.chara2DObj.SetActive(true);
						obj.isChara2DObj = true;
					}

					// ステータスの表示
					if(null != obj.statusObj)
					{
						obj.statusObj.SetActive(true);
					}

					// 空情報の表示
					if(null != obj.emptyObj)
					{
						obj.emptyObj.SetActive(false);
					}

					// リーダー・パーティ表示
					if(null != obj.postObj)
					{
						GameObject targetObj = null;

						targetObj = obj.postObj.transform.FindChild("leader").gameObject;
						// The leader mark and the party mark are exclusive: a leader shows only
						// the leader mark, even though it also has a location.
						targetObj.SetActive(obj.charaData.is_leader);

						targetObj = obj.postObj.transform.FindChild("party").gameObject;
						// A location other than -1 means the character is already in a party.
						targetObj.SetActive(obj.charaData.location != -1 && !obj.charaData.is_leader);
					}

				}
				// 存在していないキャラの場合
				else
				{
					// キャラの2Dオブジェクトの表示
					if(null != obj.chara2DObj)
					{
						obj.chara2DObj.SetActive(false);
						obj.isChara2DObj = false;
					}

					// ステータスの表示
					if(null != obj.statusObj)
					{
						obj.statusObj.SetActive(false);
					}

					// 空情報の表示
					if(null != obj.emptyObj)
					{
						obj.emptyObj.SetActive(true);
					}

					// リーダー・パーティ表示
					if(null != obj.postObj)
					{
						GameObject targetObj = null;

						targetObj = obj.postObj.transform.FindChild("leader").gameObject;
						targetObj.SetActive(false);

						targetObj = obj.postObj.transform.FindChild("party").gameObject;
						targetObj.SetActive(false);
					}
				}
			}

			else if(null != obj.charaData)
			{
				// 画像の表示
				if(null != obj.chara2D)
				{
					m_releaseDataList.Add(obj.chara2D.loadID);
					obj.chara2D.loadID.setInvalid();
					if(null != obj.charaData.resource_name)	obj.chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(obj.charaData.resource_name, CharaResourceKind.IMAGE_S));
				}

				// キャラの2Dオブジェクトの表示
				if(null != obj.chara2DObj)
				{
					obj.chara2DObj.SetActive(true);
					obj.isChara2DObj = true;
				}

				// ステータスの表示
				if(null != obj.statusObj)
				{
					obj.statusObj.SetActive(true);
				}

				// 空情報の表示
				if(null != obj.emptyObj)
				{
					obj.emptyObj.SetActive(false);
				}

				// リーダー・パーティ表示
				if(null != obj.postObj)
				{
					GameObject targetObj = null;
					
					targetObj = obj.postObj.transform.FindChild("leader").gameObject;
					targetObj.SetActive(obj.charaData.is_leader);

					targetObj = obj.postObj.transform.FindChild("party").gameObject;
					targetObj.SetActive(obj.charaData.location != -1 && !obj.charaData.is_leader);
				}

			}
			// 存在していないキャラの場合
			else
			{
				// キャラの2Dオブジェクトの表示
				if(null != obj.chara2DObj)
				{
					obj.chara2DObj.SetActive(false);
					obj.isChara2DObj = false;
				}

				// ステータスの表示
				if(null != obj.statusObj)
				{
					obj.statusObj.SetActive(false);
				}

				// 空情報の表示
				if(null != obj.emptyObj)
				{
					obj.emptyObj.SetActive(true);
				}

				// リーダー・パーティ表示
				if(null != obj.postObj)
				{
					GameObject targetObj = null;

					targetObj = obj.postObj.transform.FindChild("leader").gameObject;
					targetObj.SetActive(false);

					targetObj = obj.postObj.transform.FindChild("party").gameObject;
					targetObj.SetActive(false);
				}
			}
		}
		
		if(obj.formationNo == -1 && null == obj.charaData)
		{
			// A reserve slot with no match at its index keeps its old data, so the widget keeps a
			// data object even though it is shown as empty.
			obj.charaData = tmp;
		}
	}
	
	// キャラクター情報の入れ替え
	public override void SwapCharaData(UICharaDragDrop lhs, UICharaDragDrop rhs)
	{
		if(0 <= lhs.formationNo)
		{
			if(0 <= rhs.formationNo)
			{
				// Both sides are formation slots, so only the stored IDs trade places.
				Common.Utility.Swap(ref m_formationIDData[lhs.formationNo], ref m_formationIDData[rhs.formationNo]);
			}
			else
			{
				if(rhs.isChara2DObj)
				{
					// A reserve character dropped on a slot is written as its ID; an empty reserve
					// widget clears the slot to -1.
					m_formationIDData[lhs.formationNo] = rhs.charaData.id;
				}
				else
				{
					m_formationIDData[lhs.formationNo] = -1;
					rhs.isChara2DObj = false;
				}
			}
		}
		else
		{
			if(rhs.formationNo != -1)
			{
				if(lhs.isChara2DObj)
				{
					m_formationIDData[rhs.formationNo] = lhs.charaData.id;
				}
				else
				{
					m_formationIDData[rhs.formationNo] = -1;
					rhs.isChara2DObj = false;
				}
			}

		}

		// Indices and status label text always trade places, so for two reserve slots these are
		// the only changes.
		int wk = lhs.charaIndex;
		lhs.charaIndex = rhs.charaIndex;
		rhs.charaIndex = wk;
		
		string str = lhs.statusObj.GetComponent<UISysLabel>().text;
		lhs.statusObj.GetComponent<UISysLabel>().text = rhs.statusObj.GetComponent<UISysLabel>().text;
		rhs.statusObj.GetComponent<UISysLabel>().text = str;
	}
	
	// キャラクターの削除
	public override void RemoveChara(UICharaDragDrop obj)
	{
		// フォーメーションの場合のみ削除する
		if(0 <= obj.formationNo)
		{
			// Reserve slots are left alone; a formation slot is cleared to -1 and redrawn, and
			// SetCharaData then shows it as empty.
			m_formationIDData[obj.formationNo] = -1;
			obj.charaData = null;
			obj.charaIndex = -1;
			SetCharaData(obj);
			ResetMenu();
		}
	}
	
	// 入れ替え可能か
	public override bool EnableSwapChara(UICharaDragDrop lhs, UICharaDragDrop rhs)
	{
		if(null != lhs && null != rhs)
		{
			// パーティからのD&Dか 参加メンバーでないときのみ
			if(0 <= rhs.formationNo || 0 <= lhs.formationNo)
			{
				// These checks cover only slots with an index above 0; slot 0 passes them. A
				// character already in a party, the leader, or one blocked by IsAOverDrop may not
				// go into such a slot.
				if(0 < lhs.formationNo && rhs.isChara2DObj && (-1 != rhs.charaData.location || rhs.charaData.is_leader || IsAOverDrop(rhs) == true)) return false;
				if(0 < rhs.formationNo && lhs.isChara2DObj && (-1 != lhs.charaData.location || lhs.charaData.is_leader || IsAOverDrop(lhs) == true)) return false;

				// At least one side is a formation slot here; a move between two reserve slots
				// returns false below.
				return true;
			}
		}
		
		return false;
	}
	
	// キャラクター情報の選択
	public override bool EnableSelectChara(UICharaDragDrop lhs, UICharaDragDrop rhs)
	{
		if(null != lhs && null != rhs)
		{
			// パーティからのドラッグに対してのパーティ参加メンバー以外の選択許可、その逆は許可しない
			if(0 < rhs.formationNo && lhs.isChara2DObj && (-1 != lhs.charaData.location || lhs.charaData.is_leader || IsAOverDrop(lhs) == true)) return false;
			if(0 < lhs.formationNo && rhs.isChara2DObj && (-1 != rhs.charaData.location || rhs.charaData.is_leader || IsAOverDrop(rhs) == true)) return false;

			// パーティ内どうしのドラッグ、予備ストックどうしのドラッグを許可
			if(0 <= rhs.formationNo || 0 <= lhs.formationNo) return true;
			// A reserve widget hovering over itself stays selectable.
			if(rhs.charaIndex == lhs.charaIndex) return true;
		}
		
		return false;
	}
	
	//Drog対象キャラを選択
	public override void SelectDrogChara(UICharaDragDrop current, UICharaDragDrop src)
	{
		// With nothing under the pointer, the highlight goes back to the drag source.
		if(null == current)
		{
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
		else
		{
			if(selectChara != current)
			{
				// An allowed target takes the highlight; otherwise it falls back to the source, if
				// the source is not already highlighted.
				if(EnableSelectChara(src, current))
				{
					if(null != current.selectObj)
					{
						current.selectObj.SetActive(true);
					}
					
					if(null != selectChara && null != selectChara.selectObj)
					{
						selectChara.selectObj.SetActive(false);
					}
					
					selectChara = current;
				}
				else if(selectChara != src)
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
	
	// フォーメーションの最大数を設定
	public void SetFormationMax(int max)
	{
		// Every slot starts at -1, so a new formation is empty until SetFormationID fills it.
		m_formationIDData = new long[max];

		for(int i = 0; i < max; i++)
		{
			m_formationIDData[i] = -1;
		}
	}

	public void SetFormationID(int index, int id)
	{
		// The int ID is widened to long; the index must be inside the array made by
		// SetFormationMax.
		m_formationIDData[index] = id;
	}

	
	public void ResetReserveChara()
	{
		if(reserveCharaList != null)
		{
			reserveCharaList.Clear();
		}
		else
		{
			reserveCharaList = new List<CharaData>();
		}
		
		// Builds a fresh copy of the player's characters, then puts it in the saved sort order.
		foreach(CharaData c in Common.GlobalWork.playerCharaList)
		{
			reserveCharaList.Add(c);
		}
		
		SortReserveChara((int)sortType);				
	}

	public CharaData GetPartyCharaData(int index)
	{
		// An index outside the array, or an empty slot, gives null rather than an error.
		if(0 <= index && index < m_formationIDData.Length)
		{
			if(m_formationIDData[index] != -1)
			{
				return Common.GlobalWork.GetPlayerCharaFromID(m_formationIDData[index]);
			}
		}

		return null;
	}

	// 推奨素材モンスター取得
	public List<CharaData> GetRecommendCharacter(string baseMonsterSeqId)
	{
		// Scans the reserve list in its current sort order and keeps the first characters that
		// meet every test, up to 5.
		List<CharaData> charaList = new List<CharaData>();

		for(int i = 0; i < reserveCharaList.Count; i++)
		{
			CharaData targetData = reserveCharaList[i];

			// リーダー，パーティ参加メンバー，選択しているモンスターはNG
			if (targetData.is_leader        == false &&
			    targetData.location         == -1    &&
			    long.Parse(baseMonsterSeqId) != targetData.id) {
				// レアリティが1以下
				if (targetData.rarity <= 1) {
					// スキルを持っていない
					if (targetData.skill_id[0] == 0) {
						// 強化前である
						if (targetData.lv == 1) {
							// 上から順番に
							charaList.Add(targetData);

							// 十分なモンスターが取れた
							if (5 <= charaList.Count) {
								// If 8 characters qualify, only the first 5 in sort order come
								// back.
								break;
							}
						}
					}
				}
			}
		}

		// No match gives null rather than an empty list, so callers must check for null.
		if (charaList.Count == 0) {
			return null;
		}
		return charaList;
	}

	bool IsAOverDrop(UICharaDragDrop obj)
	{
		if(m_isAOverSelect)     return false;
		if(!obj.isChara2DObj)   return false;
		// With the flag off, a character of rarity 3 passes and one of rarity 4 is blocked.
		if(4 <= obj.charaData.rarity)   return true;

		return false;
	}

}
