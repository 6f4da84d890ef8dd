/*
 * Drives a drag-and-drop picker for a trade selection. Slots with a non-negative formationNo hold
 * entries chosen by id in m_formationIDData, while reserve slots show entries from
 * reserveCharaList by charaIndex. Callers size the slot array with SetFormationMax, fill the lists
 * with ResetReserveChara and SetReserveList, and pick the active list with SetCurrentReserveType
 * before any ids are resolved. Swaps and removals edit m_formationIDData, and SetCharaData then
 * redraws a slot from it, queuing the old image load id for release in Update. Drag events from
 * child slots are broadcast back down and forwarded to a Lua controller, and the sort choice is
 * saved to user data on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
 * 交換用のドラッグ＆ドロップ選択処理
 */
public class MyPageTradePresentDragDropMenu : MyPageJsonTableDragDropMenuBase
{
	/// <summary>
	/// Found by name in Awake and stays null when no object named lua_MaterialSelect exists; every
	/// Lua call below is skipped in that case.
	/// </summary>
	private KopiLuaController m_luaController = null;

	/// <summary>
	/// One entry per formation slot, indexed by formationNo, holding the id of the chosen entry or
	/// -1 for an empty slot. It stays null until SetFormationMax runs, and while it is null
	/// SetCharaData only clears formation slots and restores reserve slots.
	/// </summary>
	public long[] m_formationIDData ;

	//メモリ解放待ち
	private List<SystemIO.UniqueID> m_releaseDataList = new List<SystemIO.UniqueID>();

	// Use this for initialization
	void Awake()
	{
		GameObject luaObj = GameObject.Find("lua_MaterialSelect");
		if( luaObj != null )
		{
			m_luaController = luaObj.GetComponent<KopiLuaController>();
		}

		//現在のソートタイプを設定
		sortType = (EReserveCharaSortType)Common.GlobalWork.userData.m_option.m_monsterSortType;
		// reserveType picks which list inside reserveCharaList GetJsonTableDataFromId searches; 0
		// is the first list added by SetReserveList.
		reserveType = 0;
	}

	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Releases the load ids queued by SetCharaData, skipping any that report invalid, then
		// empties the queue so the next frame starts fresh.
		foreach( var id in m_releaseDataList )
		{
			if( id.IsValid() )
			{
				SystemManager.Instance.GetIO().Release(id, true);
			}
		}
		m_releaseDataList.Clear();
	}

	//終了処理
	void OnDestroy()
	{
		//現在のソートタイプを設定
		Common.GlobalWork.userData.m_option.m_monsterSortType = (int)sortType;
		// Stores the current sort so Awake restores it the next time this menu is created.
		Common.GlobalSave.SaveUserData() ;
	}

	/*
	 * Luaから呼ばれる
	 */
	void ResetMenu()
	{
		// RemoveChara also calls this after clearing a slot; without a Lua controller it does
		// nothing.
		if( m_luaController != null )
		{
			m_luaController.CallFunction( "ResetMenu" );
		}
	}

	void ResetMenuFromChild()
	{
	}
	void StartDragFromChild()
	{
		// A child's drag start is sent to every child that has StartDragFromParent, with no error
		// for those that lack it, and then passed to the Lua script.
		BroadcastMessage("StartDragFromParent", null, SendMessageOptions.DontRequireReceiver);
		if( m_luaController != null )
		{
			m_luaController.CallFunction( "StartDrag" );
		}
	}
	void EndDragFromChild()
	{
		BroadcastMessage("EndDragFromParent", null, SendMessageOptions.DontRequireReceiver);
		if( m_luaController != null )
		{
			m_luaController.CallFunction( "EndDrag" );
		}
	}
	/// <summary>
	/// Swipes are only passed down to children; the Lua script is not told.
	/// </summary>
	void StartSwipeFromChild()
	{
		BroadcastMessage("StartSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
	}
	void EndSwipeFromChild()
	{
		BroadcastMessage("EndSwipeFromParent", null, SendMessageOptions.DontRequireReceiver);
	}



	/// <summary>
	/// Only slots currently showing an entry, as flagged by SetCharaData, can be picked up.
	/// </summary>
	public override bool IsSelectChara(UIJsonTableDragDrop selectObj)
	{
		if( !selectObj.isChara2DObj )
			return false;
		return true;
	}

	//キャラデータ設定
	public override void SetCharaData( UIJsonTableDragDrop obj )
	{
		// The previous data is kept so that a reserve slot which resolves to nothing can keep it
		// at the end.
		JsonTable preChara = obj.charaData;
		//一旦消す
		obj.charaData = null;
		if( m_formationIDData != null )
		{
			//IDなら
			if( 0 <= obj.formationNo )
			{//編成序列番号
				// Formation slots look up their entry by the id stored for their slot; -1 leaves
				// charaData null, which shows the empty state.
				if(m_formationIDData[obj.formationNo] != -1)
					obj.charaData = GetJsonTableDataFromId(m_formationIDData[ obj.formationNo]);
			}
			else
			{
				// Reserve slots have a negative formationNo and take the entry at charaIndex from
				// the base class's reserve data.
				obj.charaData = GetReserveCharaData (obj.charaIndex);
			}

			// Formation and reserve slots below follow the same display rules: a filled slot shows
			// image, status and markers and hides the empty marker, and an empty slot does the
			// reverse.
			if( obj.formationNo != -1 )
			{//編成

				//キャラ情報を適用
				if( obj.charaData != null )
				{
					// The old load id is queued for release in Update before the slot's copy is
					// invalidated and a new small image is requested.
					if( null != obj.chara2D )
					{
						//破棄リストに追加
						m_releaseDataList.Add( obj.chara2D.loadID );
						//内部で保持しているIO破棄
						obj.chara2D.loadID.setInvalid();

						// Entries without a resource_name skip the material reset and the new
						// image load.
						if(obj.charaData.GetString("resource_name")!=null)
						{//モンスターの時のみ処理が入る
							if( null != obj.chara2D.texture.material)
							{
								obj.chara2D.texture.material = null;
							}
							obj.chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(obj.charaData.GetString("resource_name"), CharaResourceKind.IMAGE_S));
						}
					}
					if (null != obj.chara2DObj)
					{
						obj.chara2DObj.SetActive(true);
						obj.isChara2DObj = true;
					}
					if (null != obj.statusObj)
					{
						obj.statusObj.SetActive(true);
					}
					if (null != obj.emptyObj)
					{
						obj.emptyObj.SetActive(false);
					}
					if (null != obj.postObj)
					{
						GameObject	postObj;
						//リーダーか
						postObj = obj.postObj.transform.FindChild("leader").gameObject;
						postObj.SetActive(obj.charaData.GetBool("is_leader"));
						//パーティインか
						postObj = obj.postObj.transform.FindChild("party").gameObject;
						// The party marker lights only for entries whose location is not -1 and
						// that are not leader, so leader and party never show together. Example:
						// location 2 with is_leader false shows party; location 2 with is_leader
						// true shows only leader.
						postObj.SetActive(obj.charaData.GetInt("location") != -1 && (obj.charaData.GetBool("is_leader") == false));
					}
				}
				else
				{
					//2Dモンスターを隠して、キャラ取得状態を変更する
					if (null != obj.chara2DObj)
					{
						obj.chara2DObj.SetActive(false);
						obj.isChara2DObj = false;
					}
					if (null != obj.statusObj)
					{
						obj.statusObj.SetActive(false);
					}
					if (null != obj.emptyObj)
					{
						obj.emptyObj.SetActive(true);
					}
					if (null != obj.postObj)
					{
						GameObject	postObj;
						//リーダーか
						postObj = obj.postObj.transform.FindChild("leader").gameObject;
						postObj.SetActive(false);
						//パーティインか
						postObj = obj.postObj.transform.FindChild("party").gameObject;
						postObj.SetActive(false);
					}
				}
			}
			else
			{//在庫

				// Same rules as the formation branch, applied to reserve slots.
				if(  obj.charaData != null )
				{
					if( null != obj.chara2D )
					{
						//破棄リストに追加
						m_releaseDataList.Add( obj.chara2D.loadID );
						//内部で保持しているIO破棄
						obj.chara2D.loadID.setInvalid();
						
						if(obj.charaData.GetString("resource_name")!=null)
						{//モンスターの時のみ処理が入る
							if( null != obj.chara2D.texture.material)
							{
								obj.chara2D.texture.material = null;
							}
							obj.chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(obj.charaData.GetString("resource_name"), CharaResourceKind.IMAGE_S));
						}
					}
					
					if (null != obj.chara2DObj)
					{
						obj.chara2DObj.SetActive(true);
						obj.isChara2DObj = true;
					}
					if (null != obj.statusObj)
					{
						obj.statusObj.SetActive(true);
					}
					if (null != obj.emptyObj)
					{
						obj.emptyObj.SetActive(false);
					}
					if (null != obj.postObj)
					{
						GameObject	postObj;
						//リーダーか
						postObj = obj.postObj.transform.FindChild("leader").gameObject;
						postObj.SetActive(obj.charaData.GetBool("is_leader"));
						//パーティインか
						postObj = obj.postObj.transform.FindChild("party").gameObject;
						postObj.SetActive(obj.charaData.GetInt("location") != -1 && (obj.charaData.GetBool("is_leader") == false));
					}
				}
				else
				{
					//2Dアイテムを隠して、アイテム取得状態を変更する
					if (null != obj.chara2DObj)
					{
						obj.chara2DObj.SetActive(false);
						obj.isChara2DObj = false;
					}
					if (null != obj.statusObj)
					{
						obj.statusObj.SetActive(false);
					}
					if (null != obj.emptyObj)
					{
						obj.emptyObj.SetActive(true);
					}
					if (null != obj.postObj)
					{
						GameObject	postObj;
						//リーダーか
						postObj = obj.postObj.transform.FindChild("leader").gameObject;
						postObj.SetActive(false);
						//パーティインか
						postObj = obj.postObj.transform.FindChild("party").gameObject;
						postObj.SetActive(false);
					}
				}

			}
		}
		// A reserve slot that resolved to nothing keeps its earlier data; formation slots stay
		// null. This also runs when m_formationIDData is null.
		if( obj.formationNo == -1 && obj.charaData == null )
		{//布陣君だけはnullだったら居た値を再設定
			obj.charaData = preChara;
		}
	}

	//キャラデータを交換
	public override void SwapCharaData(UIJsonTableDragDrop lhs, UIJsonTableDragDrop rhs)
	{
		// 編成番号が正の場合は編成用リストが必要
		if (0 <= lhs.formationNo)
		{
			// Between two formation slots only the stored ids trade places.
			if (0 <= rhs.formationNo)
			{
				//IDを入れ替える
				Common.Utility.Swap(ref m_formationIDData[lhs.formationNo], ref m_formationIDData[rhs.formationNo]);
			}
			else
			{
				// Dropping a filled reserve slot onto a formation slot copies its id in; an empty
				// reserve slot empties the formation slot instead.
				if( rhs.isChara2DObj )
				{
					m_formationIDData[lhs.formationNo] = rhs.charaData.GetLong("id");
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
			// Mirror case, with lhs a reserve slot and rhs a formation slot; when both are reserve
			// slots no id changes.
			if (rhs.formationNo != -1)
			{
				if( lhs.isChara2DObj )
				{
					m_formationIDData[rhs.formationNo] = lhs.charaData.GetLong("id");
				}
				else
				{
					m_formationIDData[rhs.formationNo] = -1;
					rhs.isChara2DObj = false;
				}
			}
		}

		//----------------
		int tmp = lhs.charaIndex;
		// charaIndex and the status label text are swapped in every case, including between two
		// reserve slots; charaData is not changed here.
		lhs.charaIndex = rhs.charaIndex;
		rhs.charaIndex = tmp;

		//ステータスを交換
		string tmpText = lhs.statusObj.GetComponent<UISysLabel>().text;
		lhs.statusObj.GetComponent<UISysLabel>().text = rhs.statusObj.GetComponent<UISysLabel>().text;
		rhs.statusObj.GetComponent<UISysLabel>().text = tmpText;

	}

	/*
	 * キャラデータ削除
	 */
	public override void RemoveChara(UIJsonTableDragDrop obj)
	{
		// Only formation slots can be cleared; removing from a reserve slot does nothing.
		if (0 <= obj.formationNo)
		{
			//配列番号で削除する
			m_formationIDData[obj.formationNo] = -1;
			
			//表示更新
			obj.charaData = null;
			obj.charaIndex = -1 ;
			// With the slot set to -1, SetCharaData finds no entry and shows the empty state.
			SetCharaData(obj);

			ResetMenu();
		}
	}

	//選択したキャラを交換できるか
	public override bool EnableSwapChara(UIJsonTableDragDrop lhs, UIJsonTableDragDrop rhs)
	{

		// A swap needs at least one formation slot. An entry may go into a formation slot only if
		// its location is -1, it is not leader, is_tradable is true and amount is above 0; empty
		// slots skip that test. Example: dragging a reserve entry with amount 0 onto formation
		// slot 1 fails the first inner test and returns false.
		if(lhs!=null && rhs!=null)
		{
			//片方が編成リストである
			if( 0 <= rhs.formationNo  || ( 0<=lhs.formationNo ) )
			{
				//キャラでリーダー、パーティインしているキャラは交換できない。
				if( (0> lhs.formationNo || !rhs.isChara2DObj || (rhs.charaData.GetInt("location") == -1 && rhs.charaData.GetBool("is_leader") == false && rhs.charaData.GetBool("is_tradable") == true && 0 < rhs.charaData.GetInt("amount")))  )
				{
					if( (0> rhs.formationNo || !lhs.isChara2DObj || (lhs.charaData.GetInt("location") == -1 && lhs.charaData.GetBool("is_leader") == false && lhs.charaData.GetBool("is_tradable") == true && 0 < lhs.charaData.GetInt("amount")) ) )
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	//選択したキャラカーソルを変更できるかを返します。
	public override bool EnableSelectChara(UIJsonTableDragDrop lhs, UIJsonTableDragDrop rhs)
	{

		// Uses the same eligibility tests as EnableSwapChara, but two reserve slots also pass when
		// they share a charaIndex, which lets a slot select itself.
		if(lhs!=null && rhs!=null)
		{
			//キャラでリーダー、パーティインしているキャラは交換できない。
			if( (0> rhs.formationNo || !lhs.isChara2DObj || (lhs.charaData.GetInt("location") == -1 && lhs.charaData.GetBool("is_leader") == false && lhs.charaData.GetBool("is_tradable") == true && 0 < lhs.charaData.GetInt("amount")) ) )
			{
				if( ( 0>lhs.formationNo || !rhs.isChara2DObj || (rhs.charaData.GetInt("location") == -1 && rhs.charaData.GetBool("is_leader") == false && rhs.charaData.GetBool("is_tradable") == true && 0 < rhs.charaData.GetInt("amount")) ) )
				{
					if( 0<= rhs.formationNo  || ( 0<=lhs.formationNo ) )
					{
						//リストどちらかのスロットなら
						return true;
					}
					else
					{
						//共に同じスロット番号なら
						if( rhs.charaIndex == lhs.charaIndex )
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	//ドロップしたキャラ、ドラッグしているキャラからセレクト中のオブジェクトを処理する
	public override void SelectDrogChara(UIJsonTableDragDrop current, UIJsonTableDragDrop src)
	{
		// With no slot under the pointer, the cursor goes back to the dragged slot src.
		if( current == null )
		{
			// Visibility changes only when the target differs from the current selection, so
			// repeated calls with the same target change nothing.
			if( selectChara != src )
			{
				if( selectChara && selectChara.selectObj )//隠す
					selectChara.selectObj.SetActive(false);

				if( src && src.selectObj )//表示
					src.selectObj.SetActive(true);

				selectChara = src;
			}
		}
		else
		{
			//cursorの更新判定
			if( selectChara != current )
			{
				// Over another slot the cursor moves there only if EnableSelectChara allows it;
				// otherwise it falls back to src.
				if( EnableSelectChara(src, current) )
				{//編成ならカーソル設定
					if( null != current.selectObj )
						current.selectObj.SetActive(true);

					if( selectChara != null && selectChara.selectObj != null )
						selectChara.selectObj.SetActive(false);

					selectChara = current;
				}
				else
				{
					if( selectChara != src )
					{
						if( selectChara && selectChara.selectObj )//隠す
							selectChara.selectObj.SetActive(false);
						
						if( src && src.selectObj )//表示
							src.selectObj.SetActive(true);
						
						selectChara = src;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sorts only reserveCharaList[0], whatever reserveType is, and stores the type for OnDestroy
	/// to save. BIG orders descending and LOW ascending; GET puts the highest id first, and SPECIES
	/// and SKILL_NONE sort ascending by species or first skill id. A type with no case leaves the
	/// list order unchanged.
	/// </summary>
	public void SortReserveChara(int type){
		sortType = (EReserveCharaSortType)type;
		
		switch(sortType){
		case EReserveCharaSortType.GET:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c2.GetLong("id").CompareTo(c1.GetLong("id"));
				});
			break;
		case EReserveCharaSortType.BP_BIG:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c2.GetInt("bp") - c1.GetInt("bp");
				});
			break;
		case EReserveCharaSortType.BP_LOW:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)	
				{
					return c1.GetInt("bp") - c2.GetInt("bp");
				});
			break;
		case EReserveCharaSortType.RARITY_BIG:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c2.GetInt("rarity") - c1.GetInt("rarity");
				});
			break;
		case EReserveCharaSortType.RARITY_LOW:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)	
				{
					return c1.GetInt("rarity") - c2.GetInt("rarity");
				});
			break;
		case EReserveCharaSortType.LV_BIG:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c2.GetInt("lv") - c1.GetInt("lv");
				});
			break;
		case EReserveCharaSortType.LV_LOW:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c1.GetInt("lv") - c2.GetInt("lv");
				});
			break;
		case EReserveCharaSortType.ATK_BIG:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c2.GetInt("atk") - c1.GetInt("atk");
				});
			break;
		case EReserveCharaSortType.ATK_LOW:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c1.GetInt("atk") - c2.GetInt("atk");
				});
			break;
		case EReserveCharaSortType.DEF_BIG:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c2.GetInt("def") - c1.GetInt("def");
				});
			break;
		case EReserveCharaSortType.DEF_LOW:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c1.GetInt("def") - c2.GetInt("def");
				});
			break;
		case EReserveCharaSortType.HP_BIG:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c2.GetInt("hpMax") - c1.GetInt("hpMax");
				});
			break;
		case EReserveCharaSortType.HP_LOW:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)	
				{
					return c1.GetInt("hpMax") - c2.GetInt("hpMax");
				});
			break;
		case EReserveCharaSortType.SPECIES:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c1.GetInt("species") - c2.GetInt("species");
				});
			break;
		case EReserveCharaSortType.SKILL_NONE:
			reserveCharaList[0].Sort(
				delegate(JsonTable c1, JsonTable c2)
				{
					return c1.GetObjectTable("skill_id").GetInt( "skill_id0") - c2.GetObjectTable("skill_id").GetInt( "skill_id0");
				});
			break;
		}
	}
	public void SetFormationMax( int max )
	{
		// Every slot starts empty at -1, and any earlier selection is discarded.
		m_formationIDData = new long[max];
		for( int i = 0; i < max; ++i )
		{
			m_formationIDData[i] = -1;
		}
	}
	public void SetFormationID( int index, int id)
	{
		// index must be below the size given to SetFormationMax.
		m_formationIDData[index] = id;
	}
	
	/*
	 * 予備リストに入っているモンスター群を削除する
	 */
	public void ResetReserveChara()
	{
		if (reserveCharaList != null)
		{
			// Clearing keeps the same list object, so SetReserveList must add lists again before
			// ids are resolved, since lookups index it by reserveType.
			reserveCharaList.Clear();
		}
		else
		{
			reserveCharaList = new List<List<JsonTable>>();
		}
	}
	/*
	 * キャラリストを取得する
	 */
	public void SetReserveList( JsonTable tbl, string key )
	{
		// Lists are appended in call order, so the first call becomes index 0, the list
		// SortReserveChara sorts and the default reserveType.
		reserveCharaList.Add(tbl.GetObject<List<JsonTable>>(key));
	}
	
	/*
	 * パーティに登録されているデータを取得する
	 */
	public JsonTable GetPartyCharaData( int index )
	{
		// Out-of-range indexes and empty slots both return null.
		if( m_formationIDData.Length > index && index >= 0 && m_formationIDData[index] != -1)
		{
			return GetJsonTableDataFromId(m_formationIDData[index]);
		}

		return null ;
	}


	/*
	 * 最新のモンスターリストを更新する
	 */
	public void SetPlayerCharaList(NetworkRequestGeneral request)
	{
		// The global list is left unchanged when the response has no monsters_list key.
		if (request.GetResult().IsKey("monsters_list"))
		{
			// グローバルワークを更新
			Common.GlobalWork.SetPlayerCharaList(request.GetResult().GetObject<List<CharaData>>("monsters_list"));
		}
	}


	/*
	 * IDが一致するデータをリストから返す。なかったら nullが返る。
	 */
	public JsonTable GetJsonTableDataFromId( long id )
	{
		if (reserveCharaList != null)
		{
			// Only the list chosen by reserveType is searched, and the first entry whose id
			// matches is returned.
			List<JsonTable> list = reserveCharaList[reserveType];
			if (list != null)
			{
				foreach(JsonTable data in list)
				{
					if( data.GetLong("id") == id )
					{
						return data;
					}
				}

			}
		}

		return null ;
	}


	public void SetCurrentReserveType( int index )
	{
		// index must be valid for reserveCharaList, since lookups use it as a list index directly.
		reserveType = index ;
	}
}
