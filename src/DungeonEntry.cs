/*
 * Runs a grid dungeon scene as a per-frame state machine. Update moves m_step through loading,
 * event, battle and input steps, and LateUpdate handles the MOVE step, playing footsteps and
 * deciding on each arrival whether to stop or keep walking. At INIT three Lua script controllers
 * are loaded and each is given this object under the name dungeonEntry. The public Do*, Init*,
 * Push* and SetInputInit methods choose the next step, and most steps hand control back by
 * returning to IDLE. Visits, rooms, position and battle results are written into
 * Common.GlobalWork.gameData so they persist across leaving and re-entering. Camera points are
 * 0-based, and anything stored in or compared with the point lists is shifted by +1 to 1-based.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonEntry : MonoBehaviour
{
	/// <summary>
	/// Steps of the state machine kept in m_step. Update handles every step except MOVE, which
	/// LateUpdate advances. Most sequences end in IDLE, where nothing runs until a public method
	/// sets a new step.
	/// </summary>
	enum EDungeonEntryStep
	{
		IDLE = 0,								// 待機

		INIT,									// 初期化開始
		LOAD_WAIT,								// データ取得待ち
		NET_WAIT,								// 通信待ち
		OBJ_INIT_WAIT,							// オブジェクトの作成待ち

		MOVE,									// 移動中

		EVENT_INIT,								// イベント
		EVENT,									// イベント
		EVENT2,									// イベント(キャラクターイベント)
		EX_EVENT_INIT,							// 特殊イベント
		EX_EVENT,								// 特殊イベント
		AFTER_BATTLE_EVENT_INIT,				// 戦闘後イベント
		AFTER_BATTLE_EVENT,						// 戦闘後イベント
		AFTER_BATTLE_EVENT2,					// 戦闘後イベント(キャラクターイベント)

		BATTLE_INIT,							// 戦闘
		BATTLE_ENCOUNT_INIT,					// 戦闘エンカウント(通常戦闘)
		BATTLE_ENCOUNT_WAIT,					// 戦闘エンカウント(通常戦闘)
		BATTLE_START,							// 戦闘開始許可(通常戦闘)
		BOSS_BATTLE_INIT,						// ボス戦
		BOSS_BATTLE_ENCOUNT_INIT,				// ボス戦(ボス戦闘)
		BOSS_BATTLE_ENCOUNT_WAIT,				// ボス戦(ボス戦闘)
		BOSS_BATTLE_START,						// ボス戦(ボス戦闘)
		BATTLE_LOAD_WAIT,						// 戦闘ロード中
		BATTLE,									// 戦闘中
		BOSS_BATTLE_END_WAIT,					// ボス戦待ち

		INPUT_INIT,								// プレイヤー操作初期化
		INPUT,									// プレイヤー操作
		AUTO_MOVE,								// 自動操作
	}

	/// <summary>
	/// Marker for no party. _InitBattle resets m_battlePartyId to it before the lookup, so a failed
	/// lookup leaves it invalid.
	/// </summary>
	private const int			INVALID_BATTLE_PARTY_ID	= -1;
	
	/// <summary>
	/// Starts at IDLE, so nothing loads until Init() switches to INIT.
	/// </summary>
	private EDungeonEntryStep	m_step					= EDungeonEntryStep.IDLE;

	[SerializeField]
	private DungeonCamera		m_camera				= null;

	[SerializeField]
	private DungeonMap			m_map					= null;

	/// <summary>
	/// Handed to DungeonMap.LoadMapData at INIT together with m_mapInfo's width and height, so both
	/// must be set before Init() is called.
	/// </summary>
	private MapBlockData[]		m_mapData				= null;
	private MapInfoData			m_mapInfo				= null;

	private GameObject			m_dungeonMenu			= null;

	private GameObject			m_bgParamObj			= null;
	private BgParamScript		m_bgParam				= null;

	private int					m_mapNum				= 0;
	private int					m_activeNum				= 0;
	/// <summary>
	/// Handle for the per-map BgParam prefab. It stays invalid until INIT requests it and is
	/// released in OnDestroy.
	/// </summary>
	private SystemIO.UniqueID	m_bgParamLoadId			= SystemIO.UniqueID.invalid;

	/// <summary>
	/// Handles for the left and right footstep sounds, requested only when the map names a foot
	/// sound. Invalid handles are skipped by IsLoadEnd and OnDestroy.
	/// </summary>
	private SystemIO.UniqueID	m_footLSeLoadId			= SystemIO.UniqueID.invalid;
	private SystemIO.UniqueID	m_footRSeLoadId			= SystemIO.UniqueID.invalid;

	/// <summary>
	/// Seconds into the current footstep cycle. LateUpdate wraps it to 0 at m_footSeTime, and every
	/// new move also resets it to 0.
	/// </summary>
	private float				m_moveTime				= 0.0f;

	/// <summary>
	/// Committed 2D map scroll in blocks. m_map2DOffetDelta holds the drag not yet committed while
	/// a touch is held.
	/// </summary>
	private PointData			m_map2DOffet			= new PointData();
	private PointData			m_map2DOffetDelta		= new PointData();

	private GameObject			m_minmapArrowObj		= null;

	/// <summary>
	/// True while the camera stands in a room, so room blocks are collected only on the move that
	/// enters one.
	/// </summary>
	private bool				m_is_room				= false;

	[SerializeField]
	private string				m_eventScriptName		= null;
	private KopiLuaControllerResource	m_eventScript		= null;
	[SerializeField]
	private string				m_eventFuncName			= null;
	private MapEventData		m_eventData				= null;
	/// <summary>
	/// Position, in the current block's event or after-battle id list, of the event now running; -1
	/// when none was found.
	/// </summary>
	private int					m_eventIndex			= -1;
	/// <summary>
	/// Filled by EntryEventFunc and keyed by the event type cast to int. Gives the second-stage
	/// function name and its argument layout for that type.
	/// </summary>
	private Dictionary<int, DungeonEventFuncData>		m_eventFuncData		= new Dictionary<int, DungeonEventFuncData>();

	private MapFriendData		m_friendData			= null;
	private GameObject			m_friendCharaObject		= null;
	private Chara3DZako			m_friendChara			= null;

	private KopiLuaControllerResource	m_dungeonMainScript		= null;
	private KopiLuaControllerResource	m_dungeonEventScript	= null;

	/// <summary>
	/// Set by PushFront, PushLeft and PushRight and read in the INPUT step. InputInit clears them
	/// before new buttons are shown.
	/// </summary>
	private bool				m_pushFront				= false;
	private bool				m_pushLeft				= false;
	private bool				m_pushRight				= false;
	private int					m_pushButtonNum			= 0;

	/// <summary>
	/// Per-stop button permissions. A Disable*Button call clears one of them, and all three are set
	/// back to true when a move starts, so a disable lasts only for the next prompt.
	/// </summary>
	[SerializeField]
	private bool				m_frontEnable			= true;
	[SerializeField]
	private bool				m_rightEnable			= true;
	[SerializeField]
	private bool				m_leftEnable			= true;
	private bool				m_isAutoMove			= false;
	/// <summary>
	/// Frames to wait in AUTO_MOVE before stepping forward; InputInit sets it to 1.
	/// </summary>
	private int					m_autoMoveDelay			= 0;

	[SerializeField]
	private int 				m_battlePartyId			= INVALID_BATTLE_PARTY_ID;
	private MapBattleData 		m_battleData			= null;
	private CharaManager 		m_charaManager			= null;
	private BattleManager 		m_battleManager			= null;
	private MapBossData 		m_bossData				= null;
	/// <summary>
	/// Maps a door id to its enabled state. Ids not in the map count as enabled in GetDoorEnable.
	/// </summary>
	private Dictionary<int, bool>	m_doorEnableList	= new Dictionary<int, bool>();

	private SoundBattleBgm 		m_battleBgm				= null;

	/// <summary>
	/// m_moveTime from the previous frame. Because it starts above 0, the first LateUpdate of a
	/// move sees a drop and plays the left footstep at once.
	/// </summary>
	private float				m_prevMoveTime			= 1.0f;

	[SerializeField]
	private float				m_footSeTime			= 0.8f;

	public DungeonCamera dungeonCamera
	{
		get { return m_camera; }
	}

	public DungeonMap map
	{
		get { return m_map; }
	}

	public MapBlockData[] mapData
	{
		get { return m_mapData; }
		set { m_mapData = value; }
	}

	/// <summary>
	/// Setting mapInfo also publishes its resource as the global map name, which INIT reads back
	/// for the map and BgParam names. Setting null leaves the global name as it was.
	/// </summary>
	public MapInfoData mapInfo
	{
		get { return m_mapInfo; }
		set
		{
			m_mapInfo = value;

			// 実行中のマップ名を取得できるように
			if(m_mapInfo != null)
			{
				Common.GlobalWork.mapName = m_mapInfo.resource;
			}
		}
	}

	/// <summary>
	/// 1-based column of the camera (camera points are 0-based), or 0 when there is no camera.
	/// </summary>
	public int currentPosX
	{
		get
		{
			if(m_camera != null)
			{
				return m_camera.pointX + 1;
			}
			return 0;
		}
	}
	public int currentPosY
	{
		get
		{
			if(m_camera != null)
			{
				return m_camera.pointY + 1;
			}
			return 0;
		}
	}

	public GameObject dungeonMenu
	{
		get { return m_dungeonMenu; }
		set { m_dungeonMenu = value; }
	}
	public float footSeTime
	{
		get { return m_footSeTime; }
		set { m_footSeTime = value; }
	}

	public MapEventData eventData
	{
		get { return m_eventData; }
	}
	/// <summary>
	/// Number of buttons shown by the last InputInit; reset to 0 once a move starts.
	/// </summary>
	public int pushButtonNum
	{
		get { return m_pushButtonNum; }
	}

	public MapBattleData battleData
	{
		get { return m_battleData; }
	}
	public CharaManager charaManager
	{
		get { return m_charaManager; }
	}

	public MapBossData bossData
	{
		get { return m_bossData; }
	}

	public SoundBattleBgm battleBgm
	{
		get { return m_battleBgm; }
	}
	public int mapNum
	{
		get { return m_mapNum; }
		set { m_mapNum = value; }
	}
	public int activeNum
	{
		get { return m_activeNum; }
		set { m_activeNum = value; }
	}
	public bool isAutoMove
	{
		get { return m_isAutoMove; }
		set { m_isAutoMove = value; }
	}

	/// <summary>
	/// Finds or creates the camera and map components and links them to each other before any
	/// Update runs. The chara manager is only looked up by name and may stay null, which several
	/// callers check for.
	/// </summary>
	void Awake()
	{
		// ダンジョン用カメラコンポーネントの作成
		if(m_camera == null)
		{
			// The camera component is added onto the scene's existing camera object, found by its
			// path.
			GameObject cameraObj = GameObject.Find("BG(3D)/Camera");

			if(cameraObj != null)
			{
				m_camera = cameraObj.AddComponent<DungeonCamera>();
			}
		}

		// ダンジョン用マップコンポーネントの作成
		if(m_map == null)
		{
			GameObject mapObj = new GameObject("DungeonMap");
			m_map = mapObj.AddComponent<DungeonMap>();

			// The new map object is moved under BG(3D) and takes that object's layer.
			mapObj = GameObject.Find("BG(3D)");
			
			if(mapObj != null)
			{
				m_map.gameObject.transform.parent = mapObj.transform;
				m_map.gameObject.layer = mapObj.layer;
			}
		}
		
		m_camera.map = m_map;
		m_map.dungeonCamera = m_camera;

		// キャラクターマネージャー
		if(m_charaManager == null)
		{
			GameObject manager = GameObject.Find("CharaManager");
			
			if(manager != null)
			{
				m_charaManager = manager.GetComponent<CharaManager>();
			}
		}
	}

	/// <summary>
	/// Releases what this component created or requested: the three script controllers, every valid
	/// load handle, the map object, the camera component (the camera object it was added to stays)
	/// and the friend holder object.
	/// </summary>
	void OnDestroy()
	{
		if(m_eventScript != null)
		{
			m_eventScript.Destroy();
		}
		if(m_dungeonMainScript != null)
		{
			m_dungeonMainScript.Destroy();
		}
		if(m_dungeonEventScript != null)
		{
			m_dungeonEventScript.Destroy();
		}

		if(m_bgParamLoadId.IsValid())
		{
			SystemManager.Instance.GetIO().Release(m_bgParamLoadId, true);
		}

		if(m_footLSeLoadId.IsValid())
		{
			SystemManager.Instance.GetIO().Release(m_footLSeLoadId, true);
		}

		if(m_footRSeLoadId.IsValid())
		{
			SystemManager.Instance.GetIO().Release(m_footRSeLoadId, true);
		}

		if(m_map != null)
		{
			Destroy(m_map.gameObject);
		}

		if(m_camera != null)
		{
			Destroy(m_camera);
		}

		if(m_friendCharaObject != null)
		{
			Destroy(m_friendCharaObject);
		}
	}

	void Start()
	{
	}

	/// <summary>
	/// Several steps only poll a condition and stay where they are until it holds; others change
	/// step and do their work in the same frame.
	/// </summary>
	void Update()
	{
		switch(m_step)
		{
			// 待機
			case EDungeonEntryStep.IDLE:
				break;
			// 初期化開始
			case EDungeonEntryStep.INIT:
				// フェード開始まではうごかさない
				if(! SystemManager.Instance.IsFadeStart())
				{
					return;
				}

				// INIT runs only once the system fade has started. It sets up the camera and the
				// map, then starts every asynchronous load, and LOAD_WAIT polls until all of them
				// are done.
				m_camera.Init();

				m_map.Init();
				// The name comes from the global value that the mapInfo setter stores, so mapInfo
				// must be assigned first.
				m_map.mapName = Common.GlobalWork.mapName;
				m_map.LoadMapData(m_mapData, m_mapInfo.width, m_mapInfo.height);
				
				// The event script path depends on the current map; the two dungeon scripts use
				// fixed paths shared by every map.
				m_eventScriptName = Common.GlobalWork.GetMapEventScriptName();
				m_eventScript = new KopiLuaControllerResource();
				m_eventScript.Init("lua_EventScript", "Dungeon/Event/" + m_eventScriptName, null);
				m_eventScript.Load();

				m_dungeonMainScript = new KopiLuaControllerResource();
				m_dungeonMainScript.Init("lua_dungeonMain", "Dungeon/dungeonMain", null);
				m_dungeonMainScript.Load();
				m_dungeonEventScript = new KopiLuaControllerResource();
				m_dungeonEventScript.Init("lua_dungeonEvent", "Dungeon/dungeonEvent", null);
				m_dungeonEventScript.Load();

				// The prefab name is built from the map name; for example, a map named X loads
				// LightBgParam/X_BgParam.
				m_bgParamLoadId = SystemManager.Instance.GetIO().RequestLoad("LightBgParam/" + m_map.mapName + "_BgParam", EResourceDataType.PREFAB, EResourceLocation.OVER_RIDE, false);

				if(mapInfo != null && ! string.IsNullOrEmpty(mapInfo.footSe))
				{	
					// The foot sound name gets an L or R suffix for the two alternating steps that
					// LateUpdate plays.
					m_footLSeLoadId = SystemManager.Instance.GetSoundManager().LoadSEFromFilename(mapInfo.footSe + "L");
					m_footRSeLoadId = SystemManager.Instance.GetSoundManager().LoadSEFromFilename(mapInfo.footSe + "R");
				}

				m_step = EDungeonEntryStep.LOAD_WAIT;
				break;
			// データ取得待ち
			case EDungeonEntryStep.LOAD_WAIT:
				// Both checks are needed: IsLoadEnd covers resources, scripts and the chara
				// manager, but not the camera's own initialization.
				if(m_camera.IsInited() && IsLoadEnd())
				{
					if(m_charaManager != null)
					{
						m_charaManager.setVisible(false);
					}

					// The next step is set first; the rest of this block finishes setup in the
					// same frame.
					m_step = EDungeonEntryStep.OBJ_INIT_WAIT;
	
					// NONE and DUNGEON_CONTINUE keep the camera's initial point and record it as
					// visited. Any other comeback state moves the camera to the saved 0-based
					// block and direction, reloads the party, and shows it only when coming back
					// from battle.
					switch(Common.GlobalWork.gameData.m_comebackState)
					{
						// 戻ってきた場合、ポイントを記録
						case ComeBackState.NONE:
						case ComeBackState.DUNGEON_CONTINUE:
							Common.GlobalWork.gameData.m_dungeon.m_pointData.Add(new PointData(m_camera.pointX + 1, m_camera.pointY + 1));
							break;
						// ダンジョン以外から戻ってきた場合は記録位置に戻る
						default:
							ComeBackDungeonData	data = Common.GlobalWork.gameData.m_dungeon;
		
							m_camera.SetPoint(data.m_blockX, data.m_blockY, data.m_dir);

							if(m_charaManager != null)
							{
								m_charaManager.Load();
								
								// 戦闘から戻ってきた場合は表示する
								if(Common.GlobalWork.gameData.m_comebackState == ComeBackState.BATTLE)
								{
									m_charaManager.setVisible(true);
								}
							}
							break;
					}
	
					// Each script gets this object as dungeonEntry before its body runs. For the
					// event script, a Main that just waits one frame per loop is defined ahead of
					// DoCode.
					m_eventScript.AddVariable<DungeonEntry>("dungeonEntry", this);
					m_eventScript.lua.DoCode("function Main() while true do WaitFrame( 1 ); end end");
					m_eventScript.DoCode();

					m_dungeonMainScript.AddVariable<DungeonEntry>("dungeonEntry", this);
					m_dungeonMainScript.DoCode();
					m_dungeonEventScript.AddVariable<DungeonEntry>("dungeonEntry", this);
					m_dungeonEventScript.DoCode();

					// The BgParam instance is created only if the handle is valid and the prefab
					// came back. It is parented under this object and put on its layer, children
					// included.
					if(m_bgParamLoadId.IsValid())
					{
						UnityEngine.Object resource = SystemManager.Instance.GetIO().GetPrefab(m_bgParamLoadId);

						if(resource != null)
						{
							m_bgParamObj = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;

							if(m_bgParamObj)
							{
								m_bgParam = m_bgParamObj.GetComponent<BgParamScript>();
								m_bgParamObj.transform.parent = this.gameObject.transform;
								Common.Utility.setLayerChild(m_bgParamObj, this.gameObject.layer);
							}
						}
					}

					// Holder for the friend character that CreateFriendChara adds later. If
					// Chara(3D) is missing, it stays at the scene root with a default transform.
					m_friendCharaObject = new GameObject("dungeonFriend");

					GameObject friendParentObject = GameObject.Find("Chara(3D)");
					if(friendParentObject != null)
					{
						m_friendCharaObject.transform.parent = friendParentObject.transform;
						m_friendCharaObject.layer = friendParentObject.layer;
						
						// Placed slightly below and in front of the parent, turned 180 degrees
						// about Y, and halved in X and Y.
						m_friendCharaObject.transform.localPosition = new Vector3(0.0f, -0.3f, 1.0f);

						Quaternion	angle = Quaternion.identity;
						angle.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

						m_friendCharaObject.transform.localRotation	= angle;
						m_friendCharaObject.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
					}

					// SoundBattleBgm lives on its own child object. PlayBattleBgm and EndBattle
					// skip battle music while it is null.
					GameObject			battleSoundObject = new GameObject("battleSound");

					if(battleSoundObject != null)
					{
						battleSoundObject.transform.parent = this.gameObject.transform;
						battleSoundObject.layer = this.gameObject.layer;

						m_battleBgm = battleSoundObject.AddComponent<SoundBattleBgm>();
					}
				}
				break;
			// 通信待ち
			case EDungeonEntryStep.NET_WAIT:
				if(NetworkManager.Instance.isEnd == true)
				{
					m_step = EDungeonEntryStep.OBJ_INIT_WAIT;
				}
				break;
			// オブジェクトの作成待ち
			case EDungeonEntryStep.OBJ_INIT_WAIT:
				// Leaves loading once the instantiated BgParamScript has become
				// BgParamScript.instance, or at once when no BgParam object was created.
				if(m_bgParamObj != null)
				{
					if(BgParamScript.instance == m_bgParam)
					{
						m_step = EDungeonEntryStep.IDLE;
					}
				}
				else
				{
					m_step = EDungeonEntryStep.IDLE;
				}
				break;

			// 移動中
			case EDungeonEntryStep.MOVE:
				break;

			// イベント
			case EDungeonEntryStep.EVENT_INIT:
				// Normal event chain: EVENT_INIT starts NormalEvent on the event script and EVENT
				// waits for that coroutine. Then InitEvent2 starts the type's registered function
				// on the dungeon event script, and EVENT2 waits for that one.
				m_step = EDungeonEntryStep.EVENT;
				InitEvent();
				break;
			case EDungeonEntryStep.EVENT:
				bool	isEventEnd	= false;

				// A coroutine controller that can no longer be found is taken as finished. An
				// empty function name means InitEvent found nothing to run.
				if(m_eventFuncName != string.Empty)
				{
					if(m_eventScript.lua.GetCoroutineController(m_eventFuncName) == null)
					{
						isEventEnd = true;
					}
				}
				else
				{
					Debug.LogError("this event type is not event " + m_eventData.type);
					isEventEnd = true;
				}

				if(isEventEnd)
				{
					InitEvent2();
					m_step = EDungeonEntryStep.EVENT2;
				}
				break;

			// イベント(キャラクターイベント)
			case EDungeonEntryStep.EVENT2:
				bool	isEvent2End	= false;

				if(m_eventFuncName != string.Empty)
				{
					if(m_dungeonEventScript.lua.GetCoroutineController(m_eventFuncName) == null)
					{
						isEvent2End = true;
					}
				}
				else
				{
					isEvent2End = true;
				}

				if(isEvent2End)
				{
					// Moves on to the next event id on the same block. Ids whose flags are unmet
					// are skipped, and the index actually used is written back to m_eventIndex.
					// For example, with ids [5,8,9] and 8's flag unset, event 5 runs, then 9, then
					// the step returns to IDLE.
					m_eventIndex++;
					m_eventData = GetCurrentMapEventData(m_eventIndex, out m_eventIndex);

					if(m_eventData == null)
					{
						m_step = EDungeonEntryStep.IDLE;
					}
					else
					{
						m_step = EDungeonEntryStep.EVENT_INIT;
					}
				}
				break;

			// 特殊イベント
			case EDungeonEntryStep.EX_EVENT_INIT:
				// Special events are queued by the DoEvent* methods and DoFriend with a fixed
				// function name. A single coroutine runs, with no second stage, and the step
				// returns to IDLE when it ends.
				m_step = EDungeonEntryStep.EX_EVENT;
				InitExEvent();
				break;
			case EDungeonEntryStep.EX_EVENT:
				bool	isExEventEnd	= false;

				if(m_eventFuncName != string.Empty)
				{
					// InitExEvent creates WARP and FRIEND coroutines on the dungeon event script,
					// so they must be polled there; every other type runs on the event script.
					switch(m_eventData.type)
					{
						case MapEventType.WARP:
						case MapEventType.FRIEND:
							if(m_dungeonEventScript.lua.GetCoroutineController(m_eventFuncName) == null)
							{
								isExEventEnd = true;
							}
							break;
						default:
		 					if(m_eventScript.lua.GetCoroutineController(m_eventFuncName) == null)
							{
								isExEventEnd = true;
							}
							break;
					}
				}
				else
				{
					isExEventEnd = true;
				}

				if(isExEventEnd)
				{
					m_step = EDungeonEntryStep.IDLE;
				}
				break;

			// 戦闘後イベント
			case EDungeonEntryStep.AFTER_BATTLE_EVENT_INIT:
				// Same two-stage flow as EVENT, but walking the block's after-battle id list.
				m_step = EDungeonEntryStep.AFTER_BATTLE_EVENT;
				InitEvent();
				break;
			case EDungeonEntryStep.AFTER_BATTLE_EVENT:
				bool	isAfterBattleEventEnd	= false;

				if(m_eventFuncName != string.Empty)
				{
					if(m_eventScript.lua.GetCoroutineController(m_eventFuncName) == null)
					{
						isAfterBattleEventEnd = true;
					}
				}
				else
				{
					Debug.LogError("this event type is not event " + m_eventData.type);
					isAfterBattleEventEnd = true;
				}

				if(isAfterBattleEventEnd)
				{
					InitEvent2();
					m_step = EDungeonEntryStep.AFTER_BATTLE_EVENT2;
				}
				break;

			// 戦闘後イベント(キャラクターイベント)
			case EDungeonEntryStep.AFTER_BATTLE_EVENT2:
				bool	isAfterBattleEvent2End	= false;

				if(m_eventFuncName != string.Empty)
				{
					if(m_dungeonEventScript.lua.GetCoroutineController(m_eventFuncName) == null)
					{
						isAfterBattleEvent2End = true;
					}
				}
				else
				{
					isAfterBattleEvent2End = true;
				}

				if(isAfterBattleEvent2End)
				{
					m_eventIndex++;
					m_eventData = GetCurrentMapAfterEventData(m_eventIndex, out m_eventIndex);
					
					if(m_eventData == null)
					{
						m_step = EDungeonEntryStep.IDLE;
					}
					else
					{
						m_step = EDungeonEntryStep.AFTER_BATTLE_EVENT_INIT;
					}
				}
				break;

			// 戦闘
			case EDungeonEntryStep.BATTLE_INIT:
				// Normal battle: set up the enemy party, play the encounter animation and wait for
				// it, start battle music, then wait for loading before allowing the fight to
				// begin.
				if(m_battleData != null)
				{
					_InitBattle(m_battleData.partyId, false, false);
				}

				m_step = EDungeonEntryStep.BATTLE_ENCOUNT_INIT;
				break;
			case EDungeonEntryStep.BATTLE_ENCOUNT_INIT:
				if(m_battleData != null)
				{
					m_charaManager.requestEncountNormalAnimation();
					m_step = EDungeonEntryStep.BATTLE_ENCOUNT_WAIT;
				}
				else
				{
					m_step = EDungeonEntryStep.IDLE;
				}
				break;
			case EDungeonEntryStep.BATTLE_ENCOUNT_WAIT:
				if(m_charaManager.IsPlayEncountAnimation() == true)
				{
					break;
				}
				PlayBattleBgm(false);
				m_step = EDungeonEntryStep.BATTLE_START;
				break;
			case EDungeonEntryStep.BATTLE_START:
				if(m_battleData != null)
				{
					m_step = EDungeonEntryStep.BATTLE_LOAD_WAIT;
				}
				else
				{
					m_step = EDungeonEntryStep.IDLE;
				}
				break;

			// ボス戦
			case EDungeonEntryStep.BOSS_BATTLE_INIT:
				// Boss battle takes the same path with the boss party, the boss encounter
				// animation and boss music. is_model chooses whether _InitBattle sets a boss
				// stage.
				if(m_bossData != null)
				{
					_InitBattle(m_bossData.party_id, true, m_bossData.is_model);
				}

				m_step = EDungeonEntryStep.BOSS_BATTLE_ENCOUNT_INIT;
				break;
			case EDungeonEntryStep.BOSS_BATTLE_ENCOUNT_INIT:
				if(m_bossData != null)
				{
					m_charaManager.requestEncountBossAnimation();
					m_step = EDungeonEntryStep.BOSS_BATTLE_ENCOUNT_WAIT;
				}
				else
				{
					m_step = EDungeonEntryStep.IDLE;
				}
				break;
			case EDungeonEntryStep.BOSS_BATTLE_ENCOUNT_WAIT:
				if(m_charaManager.IsPlayEncountAnimation() == true)
				{
					break;
				}
				PlayBattleBgm(true);
				m_step = EDungeonEntryStep.BOSS_BATTLE_START;
				break;
			case EDungeonEntryStep.BOSS_BATTLE_START:
				if(m_bossData != null)
				{
					m_step = EDungeonEntryStep.BATTLE_LOAD_WAIT;
				}
				else
				{
					m_step = EDungeonEntryStep.IDLE;
				}
				break;

			// IsBattleLoading turns false once the BattleManager has loaded and the chara manager
			// reports it is waiting for the user.
			case EDungeonEntryStep.BATTLE_LOAD_WAIT:
				if(IsBattleLoading() == false)
				{
					StartBattle();
					m_step = EDungeonEntryStep.BATTLE;
				}
				break;

			// After the battle finishes and no master fade is running, the next step is chosen
			// before EndBattle is called, because EndBattle clears m_bossData.
			case EDungeonEntryStep.BATTLE:
				if(IsBattlePlaying() == false) 
				{
					// 戦闘終了
					if(SystemManager.Instance.IsFade(FadeType.MASTER) == false)
					{
						if(m_bossData != null)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						else
						{
							m_step = EDungeonEntryStep.BOSS_BATTLE_END_WAIT;
						}

						EndBattle();
					}
				}
				break;
			// Returns control only after the master fade has finished.
			case EDungeonEntryStep.BOSS_BATTLE_END_WAIT:
				if(SystemManager.Instance.IsFade(FadeType.MASTER) == false)
				{
					m_step = EDungeonEntryStep.IDLE;
				}
				break;

			// プレイヤー操作 
			case EDungeonEntryStep.INPUT_INIT:
				// InputInit leaves the step unchanged when the camera or block data is missing, so
				// it is retried every frame. Once it moves on to INPUT or AUTO_MOVE, the position
				// is saved.
				InputInit();

				if(m_step != EDungeonEntryStep.INPUT_INIT)
				{
					SaveGameData();
				}
				break;
			// プレイヤー操作
			case EDungeonEntryStep.INPUT:
				// If several flags are set in the same frame, front wins over left and left over
				// right.
				if(m_pushFront == true)
				{
					m_camera.MoveCamera(AdvanceDir.FRONT);
					m_step = EDungeonEntryStep.MOVE;
				}
				else if(m_pushLeft == true)
				{
					m_camera.MoveCamera(AdvanceDir.LEFT);
					m_step = EDungeonEntryStep.MOVE;
				}
				else if(m_pushRight == true)
				{
					m_camera.MoveCamera(AdvanceDir.RIGHT);
					m_step = EDungeonEntryStep.MOVE;
				}

				// A move has started: hide the buttons, restart the footstep timer, and clear this
				// stop's button disables and count.
				if(m_step != EDungeonEntryStep.INPUT)
				{
					m_dungeonMainScript.Call("HidePushButton", null);

					m_moveTime			= 0.0f;

					// ボタンの無効化を解除
					m_frontEnable		= true;
					m_rightEnable		= true;
					m_leftEnable		= true;

					m_pushButtonNum		= 0;
				}
				break;

			// 自動移動
			case EDungeonEntryStep.AUTO_MOVE:
				// With m_autoMoveDelay at 1, the first frame only counts down, and the step
				// forward happens on the next frame.
				if(m_autoMoveDelay == 0)
				{
					m_camera.MoveCamera(AdvanceDir.FRONT);
					m_moveTime			= 0.0f;

					// ボタンの無効化を解除
					m_frontEnable		= true;
					m_rightEnable		= true;
					m_leftEnable		= true;

					m_pushButtonNum		= 0;

					m_step = EDungeonEntryStep.MOVE;
				}
				else
				{
					m_autoMoveDelay--;
				}
				break;
		}
	}

	/// <summary>
	/// Runs the MOVE step after Update so it sees the camera's movement state for this frame; every
	/// other step does nothing here.
	/// </summary>
	void LateUpdate()
	{
		switch(m_step)
		{
			case EDungeonEntryStep.MOVE:
				if(m_camera == null || m_map == null)
				{
					break;
				}

				UpdateMinmapArrow(m_minmapArrowObj);

				// Footstep timing, for example with m_footSeTime at 0.8: the left sound plays when
				// m_moveTime drops (a new cycle, or a fresh move at 0), and the right sound when
				// it first reaches 0.4 within the cycle.
				if(m_prevMoveTime > m_moveTime)
				{
					if(mapInfo != null && ! string.IsNullOrEmpty(mapInfo.footSe))
					{
						SystemManager.Instance.GetSoundManager().PlaySEFromFilename(mapInfo.footSe + "L");
					}
				}
				else if(m_prevMoveTime < m_footSeTime * 0.5f && m_moveTime >= m_footSeTime * 0.5f)
				{
					if(mapInfo != null && ! string.IsNullOrEmpty(mapInfo.footSe))
					{
						SystemManager.Instance.GetSoundManager().PlaySEFromFilename(mapInfo.footSe + "R");
					}
				}
				m_prevMoveTime = m_moveTime;

				m_moveTime += Time.deltaTime;
				if(m_moveTime >= m_footSeTime)
				{
					m_moveTime = 0.0f;
				}

				// On arriving at a block: refresh the doors, track room entry, record the visit
				// and update the minimap. Then stop for the first reason in the order below, or
				// else keep walking forward.
				if(m_camera.moveEnd == true)
				{
					UpdateDoor();

					if(CheckRoomCurrentPoint() == true)
					{
						// Room blocks are collected only on the move that enters a room. They are
						// appended to the saved room list without checking for entries already
						// there.
						if(m_is_room == false)
						{
							List<PointData>	pointList = GetRoomPoint();

							foreach(PointData point in pointList)
							{
								Common.GlobalWork.gameData.m_dungeon.m_roomPointData.Add(point);
							}
						}
						m_is_room = true;
					}
					else
					{
						m_is_room = false;
					}

					AddCurrentMapPoint();

					// When the block has no data, nothing below runs and the step stays MOVE, so
					// this branch repeats on the next frame.
					MapBlockData data = m_camera.currentMapBlockData;
					// 座標について
					if(data != null)
					{
						// ミニマップを更新
						m_dungeonMainScript.Call("UpdateMinmap", null);

						// ゴール
						if(data.goalId != 0)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// ワープ
						else if(data.warpId != null)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// 戦闘
						else if(m_map.GetMapBattleData(m_camera.pointX + 1, m_camera.pointY + 1) != null)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// フレンド
						else if(m_map.GetMapFriendData(m_camera.pointX + 1, m_camera.pointY + 1) != null)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// 選択発生
						else if(IsSelectRoad() == true)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// 止める
						else if(data.stop == true)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// イベント発生
						else if(GetCurrentMapEventData(0, out m_eventIndex) != null)
						{
							// The event lookups in these conditions overwrite m_eventIndex through
							// their out parameter; DoEvent and DoAfterBattleEvent look it up again
							// anyway.
							m_step = EDungeonEntryStep.IDLE;
						}
						// 戦闘後イベント發生
						else if(GetCurrentMapAfterEventData(0, out m_eventIndex) != null)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// ボス戦闘発生
						else if(data.bossId != 0)
						{
							m_step = EDungeonEntryStep.IDLE;
						}
						// さきに進む
						else
						{
							// Walking on with m_moveTime reset makes the footsteps restart with a
							// left step for the next block.
							m_camera.MoveCamera(AdvanceDir.FRONT);
							// 移動に使用した時間をゼロにして疑似的に歩行ウエイトを作成
							m_moveTime			= 0.0f;
						}
					}
				}
				break;
			default:
				break;
		}

		return;
	}

	/// <summary>
	/// Marks the game as in a dungeon and stores the 0-based camera block and direction, which
	/// LOAD_WAIT's default branch restores. The party is saved and battle work cleared before the
	/// global save is written.
	/// </summary>
	public void SaveGameData()
	{
		// ゲームデータをセーブ
		Common.GlobalWork.gameData.m_comebackState					= ComeBackState.DUNGEON;
		Common.GlobalWork.gameData.m_dungeon.m_dir					= m_camera.dir;
		Common.GlobalWork.gameData.m_dungeon.m_blockX				= m_camera.pointX;
		Common.GlobalWork.gameData.m_dungeon.m_blockY				= m_camera.pointY;

		if(m_charaManager != null)
		{
			m_charaManager.Save();
		}

		Common.GlobalWork.ClearBattleManagerWork();
		Common.GlobalSave.SaveGameData();
	}

	// 移動先のポイントを記録
	private void AddCurrentMapPoint()
	{
		// Points are kept 1-based and unique. Only the first visit adds the point and hides that
		// block's arrow object.
		bool		isEnd	= true;
		PointData	data	= new PointData(m_camera.pointX + 1, m_camera.pointY + 1);

		foreach(PointData point in Common.GlobalWork.gameData.m_dungeon.m_pointData)
		{
			if(data.x == point.x && data.y == point.y)
			{
				isEnd = false;
				break;
			}
		}

		if(isEnd == true)
		{
			Common.GlobalWork.gameData.m_dungeon.m_pointData.Add(data);
			
			// マッピング完了した場所が矢印があるブロックの場合、矢印オブジェクトは無効する
			if(m_map != null)
			{
				// UI用マス座標から、内部用マス座標に変更
				DungeonBlock object3d = m_map.GetMapBlockObject(data.x - 1, data.y - 1);
				
				if(object3d != null)
				{
					object3d.SetObjectActive((int)DungeonBlock.ObjectType.ARROW, false);
				}
			}
		}
	}

	/// <summary>
	/// Enabling or disabling this component does the same to the camera and map components, so they
	/// pause together.
	/// </summary>
	void OnEnable()
	{
		if(m_camera != null)
		{
			m_camera.enabled = true;
		}

		if(m_map != null)
		{
			m_map.enabled = true;
		}
	}

	void OnDisable()
	{
		if(m_camera != null)
		{
			m_camera.enabled = false;
		}

		if(m_map != null)
		{
			m_map.enabled = false;
		}
	}

	// 操作可能か
	public bool IsIdle()
	{
		return m_step == EDungeonEntryStep.IDLE;
	}

	// 戦闘中か
	public bool IsBattle()
	{
		return m_step == EDungeonEntryStep.BATTLE;
	}

	// 初期変数
	public bool DoEventInit()
	{
		// Accepted only once the camera has finished moving. It queues the script's Init function
		// as a USE_CSHARP special event with no arguments; otherwise it returns false and changes
		// nothing.
		if(m_camera != null && m_camera.moveEnd == true)
		{
			m_eventData = new MapEventData();
			m_eventData.type = MapEventType.USE_CSHARP;
			m_eventFuncName = "Init";
			
			m_step = EDungeonEntryStep.EX_EVENT_INIT;

			return true;
		}
		return false;
	}
	// 初期変数
	public bool DoEventStart()
	{
		if(m_camera != null && m_camera.moveEnd == true)
		{
			MapBlockData	data	= m_camera.currentMapBlockData;
			
			// Only a block with a nonzero startId starts the Start function, which receives that
			// id.
			if(data != null && data.startId != 0)
			{
				m_eventData = new MapEventData();
				m_eventData.type = MapEventType.START;
				m_eventData.id = data.startId;
				m_eventFuncName = "Start";
				
				m_step = EDungeonEntryStep.EX_EVENT_INIT;

				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Same test as DoEventGoal, without starting anything.
	/// </summary>
	public bool CheckEventGoal()
	{
		if(m_camera != null && m_camera.moveEnd == true)
		{
			MapBlockData	data	= m_camera.currentMapBlockData;
			
			if(data != null && data.goalId != 0)
			{
				return true;
			}
		}
		return false;
	}

	// ゴール
	public bool DoEventGoal()
	{
		if(m_camera != null && m_camera.moveEnd == true)
		{
			MapBlockData	data	= m_camera.currentMapBlockData;
			
			if(data != null && data.goalId != 0)
			{
				m_eventData = new MapEventData();
				m_eventData.type = MapEventType.GOAL;
				m_eventData.id = data.goalId;
				m_eventFuncName = "Goal";
				
				m_step = EDungeonEntryStep.EX_EVENT_INIT;

				return true;
			}
		}
		return false;
	}

	// ワープ
	public bool DoEventWarp()
	{
		if(m_camera != null && m_camera.moveEnd == true)
		{
			MapBlockData	data	= m_camera.currentMapBlockData;
			
			// Both warpId values are lowered by one before being passed to Warp; for example,
			// [3,5] becomes 2 and 4. SetWarp takes 0-based points, like the camera.
			if(data != null && data.warpId != null)
			{
				m_eventData = new MapEventData();
				m_eventData.type = MapEventType.WARP;
				m_eventFuncName = "Warp";
				m_eventData.arg = new List<long>();
				m_eventData.arg.Add(data.warpId[0] - 1);
				m_eventData.arg.Add(data.warpId[1] - 1);
				
				m_step = EDungeonEntryStep.EX_EVENT_INIT;

				return true;
			}
		}
		return false;
	}

	// 戦闘
	public bool DoBattle()
	{
		// Both battle records are cleared first, so later code sees only the one chosen here. A
		// normal battle on the current 1-based tile takes precedence over the block's boss, and
		// nothing is chosen without a chara manager.
		m_battleData = null;
		m_bossData = null;

		if(m_camera != null && m_charaManager)
		{
			m_battleData = m_map.GetMapBattleData(m_camera.pointX + 1, m_camera.pointY + 1);
			if(m_battleData != null)
			{
				m_step = EDungeonEntryStep.BATTLE_INIT;

				return true;
			}

			MapBlockData	data	= m_camera.currentMapBlockData;
			if(data != null && data.bossId != 0)
			{
				m_bossData = m_map.GetMapBossData(data.bossId);
				if(m_bossData != null)
				{
					m_step = EDungeonEntryStep.BOSS_BATTLE_INIT;

					return true;
				}
			}
		}

		return false;
	}

	// フレンド
	public bool DoFriend()
	{
		// Unlike DoEvent and the other event starters, this does not wait for the camera to finish
		// moving. The friend record is kept for GetFriendData.
		if(m_camera != null)
		{
			m_friendData = m_map.GetMapFriendData(m_camera.pointX + 1, m_camera.pointY + 1);
			if(m_friendData != null)
			{
				m_eventData = new MapEventData();
				m_eventData.type = MapEventType.FRIEND;
				m_eventFuncName = "Friend";
				
				m_step = EDungeonEntryStep.EX_EVENT_INIT;

				return true;
			}
		}

		return false;
	}

	// イベント
	public bool DoEvent()
	{
		if(m_camera != null && m_camera.moveEnd == true)
		{
			// Starts with the first event id whose flags are met; EVENT2 walks the rest
			// afterwards.
			m_eventData = GetCurrentMapEventData(0, out m_eventIndex);
			if(m_eventData != null)
			{
				m_step = EDungeonEntryStep.EVENT_INIT;

				return true;
			}
		}

		return false;
	}
	
	// 戦闘後イベント
	public bool DoAfterBattleEvent()
	{
		if(m_camera != null && m_camera.moveEnd == true)
		{
			m_eventData = GetCurrentMapAfterEventData(0, out m_eventIndex);
			if(m_eventData != null)
			{
				m_step = EDungeonEntryStep.AFTER_BATTLE_EVENT_INIT;

				return true;
			}
		}

		return false;
	}

	// イベント初期化
	void InitEvent()
	{
		// NORMAL always runs NormalEvent. Other types run it only if a second-stage function is
		// registered for the type; otherwise the name is emptied, and the EVENT step ends at once
		// and logs an error.
		switch(m_eventData.type)
		{
			case MapEventType.NORMAL:
				m_eventFuncName = "NormalEvent";
				m_eventScript.lua._CreateCoroutine(m_eventFuncName, new object[]{m_eventData.id});
				break;
			default:
				DungeonEventFuncData funcData = null;
				
				if(m_eventFuncData.TryGetValue((int)m_eventData.type, out funcData))
				{
					m_eventFuncName = "NormalEvent";
					m_eventScript.lua._CreateCoroutine(m_eventFuncName, new object[]{m_eventData.id});
				}
				else
				{
					m_eventFuncName = string.Empty;
					Debug.LogError("this event type is not event " + m_eventData.type);
				}
				break;
		}
	}

	/// <summary>
	/// Creates the registered coroutine on the dungeon event script, passing the event id first and
	/// then the arg entries the DungeonEventFuncType asks for. ARG_NONE and unknown types pass only
	/// the id. ARG1_LONG passes arg[1] alone, so arg needs at least two entries.
	/// </summary>
	void EventFunc(DungeonEventFuncData funcData)
	{
		switch(funcData.type)
		{
			case DungeonEventFuncType.ARG_NONE:
			default:
				m_dungeonEventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id
					}
				);
				break;

			case DungeonEventFuncType.ARG0_LONG:
				m_dungeonEventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id,
						m_eventData.arg[0]
					}
				);
				break;

			case DungeonEventFuncType.ARG0_LONG_ARG1_LONG:
				m_dungeonEventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id,
						m_eventData.arg[0],
						m_eventData.arg[1]
					}
				);
				break;

			case DungeonEventFuncType.ARG1_LONG:
				m_dungeonEventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id,
						m_eventData.arg[1]
					}
				);
				break;

			// The COMMON_ID variants wrap arg[0] in a CommonID before passing it on.
			case DungeonEventFuncType.ARG0_COMMON_ID:
				m_dungeonEventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id,
						new CommonID(m_eventData.arg[0])
					}
				);
				break;

			case DungeonEventFuncType.ARG0_COMMON_ID_ARG1_LONG:
				m_dungeonEventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id,
						new CommonID(m_eventData.arg[0]),
						m_eventData.arg[1]
					}
				);
				break;
		}
	}
	
	// イベント初期化(キャラクターイベント部分)
	void InitEvent2()
	{
		// Without a registration for the event type, the name is emptied, and EVENT2 treats that
		// as already finished.
		DungeonEventFuncData		funcData	= null;
		if(m_eventFuncData.TryGetValue((int)m_eventData.type, out funcData))
		{
			// ここは必ず別の名前を利用する
			m_eventFuncName = funcData.name;
		
			EventFunc(funcData);
		}
		else
		{
			m_eventFuncName = string.Empty;
		}
	}

	// 特殊イベント初期化
	void InitExEvent()
	{
		// Chooses the script and arguments per special type: Init gets none, Start and Goal the
		// block's id, Warp the two lowered coordinates, Friend none. Any other type falls back to
		// the normal event start.
		switch(m_eventData.type)
		{
			case MapEventType.USE_CSHARP:
				m_eventScript.lua._CreateCoroutine(m_eventFuncName, null);

				break;
			case MapEventType.START:
				m_eventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id
					}
				);
				break;
			case MapEventType.GOAL:
				m_eventScript.lua._CreateCoroutine(
					m_eventFuncName,
					new object[]{
						m_eventData.id
					}
				);
				break;
			case MapEventType.WARP:
				m_dungeonEventScript.lua._CreateCoroutine(m_eventFuncName, new object[]{
						m_eventData.arg[0],
						m_eventData.arg[1]
					}
				);

				break;
			case MapEventType.FRIEND:
				m_dungeonEventScript.lua._CreateCoroutine(m_eventFuncName, null);

				break;
			default:
				InitEvent();
				break;
		}
	}

	// 指定したマップIDに対する有効なイベントデータを取得
	private MapEventData GetMapEventData(int eventId)
	{
		// An event runs only when both conditions hold. A flagIndex of 0 needs no map flag;
		// otherwise flag flagIndex-1 must be set. An empty flagName needs no global flag. A
		// missing event id logs a warning and returns null, just like an unmet condition.
		if(m_map != null)
		{
			MapEventData mapEventData = m_map.GetMapEventData(eventId);

			if(mapEventData != null)
			{
				bool	mapFlagMet	= true;
				bool	globalFlagMet	= true;

				// フラグ条件をクリアしているか
				if(mapEventData.flagIndex != 0)
				{
					mapFlagMet = Common.GlobalWork.gameData.m_dungeon.m_mapFlags.GetFlag(mapEventData.flagIndex - 1);
				}

				// グローバルフラグ条件をクリアしているか
				if(! string.IsNullOrEmpty(mapEventData.flagName))
				{
					globalFlagMet = Common.GlobalWork.gameData.m_dungeon.m_mapGlobalFlags.GetFlag(mapEventData.flagName);
				}

				// フラグがたっていれば実行
				if(mapFlagMet && globalFlagMet)
				{
					return mapEventData;
				}

				// そうでなければ動かさない
				else
				{
					return null;
				}
			}
			else
			{
				Debug.LogWarning(eventId + "のイベントデータがありません");
			}
		}

		return null;
	}

	// 指定したマップイベント配列から有効なイベントを取得
	private MapEventData GetMapEventDataFromIdList(List<int> eventIdList, int index, out int getIndex)
	{
		// A null list, or one whose first id is 0, has no events. From index onward, ids whose
		// event is missing or whose flags are unmet are skipped. getIndex is the index of the
		// returned event, or -1 once the end of the list is reached.
		if(eventIdList != null && eventIdList[0] != 0)
		{
			while(true)
			{
				getIndex = index;
				if(index < eventIdList.Count)
				{
					MapEventData	data	= GetMapEventData(eventIdList[index]);
					
					if(data == null)
					{
						index++;
						continue;
					}
					return data;
				}
				break;
			}
		}

		getIndex = -1;
		return null;
	}

	// 現在のマップに対する有効なイベントデータを取得
	private MapEventData GetCurrentMapEventData(int index, out int getIndex)
	{
		// Reads the event ids of the block under the camera. Callers pass 0 to start and the
		// previous index plus one to continue.
		if(m_camera != null)
		{
			MapBlockData	mapBlockData	= m_camera.currentMapBlockData;

			if(mapBlockData != null)
			{
				return GetMapEventDataFromIdList(mapBlockData.eventId, index, out getIndex);
			}
		}

		getIndex = -1;
		return null;
	}
	
	// 現在のマップに対する有効な戦闘後イベントデータを取得
	private MapEventData GetCurrentMapAfterEventData(int index, out int getIndex)
	{
		if(m_camera != null)
		{
			MapBlockData	mapBlockData	= m_camera.currentMapBlockData;

			if(mapBlockData != null)
			{
				return GetMapEventDataFromIdList(mapBlockData.afterEventId, index, out getIndex);
			}
		}

		getIndex = -1;
		return null;
	}

	/// <summary>
	/// Returns the current event's arg at index, or 0 when no event is set; the index must exist in
	/// arg.
	/// </summary>
	public Int64 GetEventDataArg(int index)
	{
		if(m_eventData != null)
		{
			return m_eventData.arg[index];
		}

		return 0;
	}

	public CommonID GetEventDataArgCommonID(int index)
	{
		if(m_eventData != null)
		{
			return new CommonID(m_eventData.arg[index]);
		}

		return new CommonID(0);
	}

	public void DisableFrontButton()
	{
		m_frontEnable = false;
	}
	public void DisableRightButton()
	{
		m_rightEnable = false;
	}
	public void DisableLeftButton()
	{
		m_leftEnable = false;
	}

	/// <summary>
	/// Makes Update build the input prompt for the current block on its next frame.
	/// </summary>
	public void SetInputInit()
	{
		m_step = EDungeonEntryStep.INPUT_INIT;
	}

	void InputInit()
	{
		// Refreshes the minimap and clears pending presses. Then it either starts an auto move, or
		// shows one button for each open and enabled direction and counts them in m_pushButtonNum.
		if(m_camera != null)
		{
			MapBlockData	data	= m_camera.currentMapBlockData;
			if(data != null)
			{
				m_dungeonMainScript.Call("UpdateMinmap", null);

				m_pushFront = false;
				m_pushLeft = false;
				m_pushRight = false;

				// 必ず4方向
				int		direction	= 4;

				// 現在の方向
				int		nowDir		= (int)m_camera.dir;

				// 右向きは現在方向+1/4を計算
				int		rightDir	= (nowDir + 1) % direction;

				// 左向きは現在方向-1/4を計算
				int		leftDir		= (nowDir + (direction - 1)) % direction;
				
				m_pushButtonNum = 0;

				// 自動移動
				if(m_isAutoMove)
				{
					// Auto move is one-shot: the flag is cleared here, and the walk continues by
					// itself only on a block that is not a junction. At a junction the buttons are
					// shown as usual.
					m_isAutoMove = false;

					if(! IsSelectRoad())
					{
						m_autoMoveDelay = 1;
						m_step = EDungeonEntryStep.AUTO_MOVE;
						return;
					}
				}

				// 前方向に矢印が存在しており、ボタンが無効じゃなければボタンを有効化
				if(((int)data.arw & (1 << (int)nowDir)) != 0 && m_frontEnable == true)
				{
					m_dungeonMainScript.Call("ShowPushFront", null);
					m_pushButtonNum++;
				}
				
				if(((int)data.arw & (1 << (int)rightDir)) != 0 && m_rightEnable == true)
				{
					m_dungeonMainScript.Call("ShowPushRight", null);
					m_pushButtonNum++;
				}
				if(((int)data.arw & (1 << (int)leftDir)) != 0 && m_leftEnable == true)
				{
					m_dungeonMainScript.Call("ShowPushLeft", null);
					m_pushButtonNum++;
				}

				m_step = EDungeonEntryStep.INPUT;
			}
		}
	}

	/// <summary>
	/// Counts the set bits among the four direction bits of data.arw. Two or more count as a
	/// junction; for example, arw 0b0101 gives 2 and returns true.
	/// </summary>
	public bool IsSelectRoad()
	{
		if(m_camera != null)
		{
			MapBlockData	data	= m_camera.currentMapBlockData;
			if(data != null)
			{
				int			num		= 0;

				for(int i = 0; i < 4; i++)
				{
					if(((int)data.arw & (1 << i)) != 0)
					{
						num++;
					}
				}

				if(num > 1)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Starts a forward step directly, bypassing the prompt. The footstep timer restarts, but the
	/// button disables and count are not cleared as they are in INPUT.
	/// </summary>
	public void DoMove()
	{
		if(m_camera != null)
		{
			m_camera.MoveCamera(AdvanceDir.FRONT);
			m_step				= EDungeonEntryStep.MOVE;
			m_moveTime			= 0.0f;
		}
	}

	/// <summary>
	/// Invalid handles count as done, so a map with no BgParam handle or foot sound does not block.
	/// All three scripts must report loaded, and the chara manager, when present, must not be
	/// loading.
	/// </summary>
	private bool IsLoadEnd()
	{
		SystemIO io = SystemManager.Instance.GetIO();

		if(m_bgParamLoadId.IsValid() && io.GetRequestPhase(m_bgParamLoadId) != SystemIO.ERequestPhase.OPEN)
		{
			return false;
		}
		if(m_footLSeLoadId.IsValid() && io.GetRequestPhase(m_footLSeLoadId) != SystemIO.ERequestPhase.OPEN)
		{
			return false;
		}
		if(m_footRSeLoadId.IsValid() && io.GetRequestPhase(m_footRSeLoadId) != SystemIO.ERequestPhase.OPEN)
		{
			return false;
		}
		if(! m_eventScript.IsLoadEnd())
		{
			return false;
		}
		if(! m_dungeonMainScript.IsLoadEnd())
		{
			return false;
		}
		if(! m_dungeonEventScript.IsLoadEnd())
		{
			return false;
		}
		if(m_charaManager != null && m_charaManager.IsLoading() == true)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// x and y are 0-based camera blocks, and the direction is passed as NONE. Does LateUpdate's
	/// arrival bookkeeping at once, without its stop checks: room collection, the visit record, the
	/// minimap arrow and the minimap. Unlike LateUpdate, it adds room points even when a room was
	/// already entered.
	/// </summary>
	public void SetWarp(int x, int y)
	{
		if(m_camera != null)
		{
			m_camera.SetPoint(x, y, DungeonCameraDir.NONE);

			if(CheckRoomCurrentPoint() == true)
			{
				List<PointData>	pointList = GetRoomPoint();

				foreach(PointData data in pointList)
				{
					Common.GlobalWork.gameData.m_dungeon.m_roomPointData.Add(data);
				}
				
				m_is_room = true;
			}
			else
			{
				m_is_room = false;
			}

			AddCurrentMapPoint();

			UpdateMinmapArrow(m_minmapArrowObj);

			// ミニマップを更新
			m_dungeonMainScript.Call("UpdateMinmap", null);
		}
	}
	
	/// <summary>
	/// Starts loading. mapData and mapInfo must already be set, because INIT reads both.
	/// </summary>
	public void Init()
	{
		m_step = DungeonEntry.EDungeonEntryStep.INIT;
	}

	/// <summary>
	/// Forwarded only when the map exists; the map answers the later event, battle, friend and boss
	/// lookups.
	/// </summary>
	public void SetEventData(MapEventData[] data)
	{
		if(m_map)
		{
			m_map.SetEventData(data);
		}
	}

	public void SetBattleData(MapBattleData[] data)
	{
		if(m_map)
		{
			m_map.SetBattleData(data);
		}
	}
	
	public void SetFriendData(MapFriendData[] data)
	{
		if(m_map)
		{
			m_map.SetFriendData(data);
		}
	}

	public void SetBossData(MapBossData[] data)
	{
		if(m_map)
		{
			m_map.SetBossData(data);
		}
	}

	/// <summary>
	/// Fills the chara manager with the party's enemies and records the position and party id in
	/// the saved dungeon data. An unknown party, or no chara manager, leaves m_battlePartyId
	/// invalid and adds nothing.
	/// </summary>
	private void _InitBattle(int partyId, bool isBossBattle, bool isModel)
	{
		m_battlePartyId = INVALID_BATTLE_PARTY_ID;
		PartyData			partyData	= Common.GlobalWork.GetEnemyPartyFromID(partyId);

		if(partyData != null && m_charaManager)
		{
			m_battlePartyId = partyId;

			string				resourceName	= string.Empty;

			List<CharaData>		enmeyCharaList	= new List<CharaData>();

			for(int i = 0; i < partyData.enemyIdList.Length; i++)
			{
				CharaData	enemyCharaData	= Common.GlobalWork.GetEnemyCharaFromID(partyData.enemyIdList[i]);

				if(enemyCharaData != null)
				{
					if(! string.IsNullOrEmpty(enemyCharaData.resource_name))
					{
						// For a boss with a stage model, the first non-empty enemy resource name
						// picks the BgParam prefab for the battle.
						if(isModel && string.IsNullOrEmpty(resourceName))
						{
							resourceName = enemyCharaData.resource_name;
						}
					}
					else
					{
						Debug.LogError("resource_name is empty: " + partyData.enemyIdList[i] + "party: " + m_battlePartyId);
					}
				}
				// Enemies without data are still added as null, so each enemy keeps its list index
				// as its slot; those slots get no AddEnemyInf.
				enmeyCharaList.Add(enemyCharaData);
			}

			CharaManager.AddEnemyInf[]	enemy	= new CharaManager.AddEnemyInf[enmeyCharaList.Count];

			for(int i = 0, iMax = enmeyCharaList.Count; i < iMax; i++)
			{
				if(enmeyCharaList[i] != null)
				{
					// The last argument is true only when isModel is false.
					enemy[i] = new CharaManager.AddEnemyInf(enmeyCharaList[i], i, isModel ? false : true);
				}
			}
			// formationType is shifted down by one; for example, 1 becomes Formation value 0.
			m_charaManager.Add(enemy, (CharaManager.Formation)((int)partyData.formationType - 1));

			//　ダンジョン情報を書き換え
			Common.GlobalWork.gameData.m_dungeon.m_dir				= m_camera.dir;
			Common.GlobalWork.gameData.m_dungeon.m_blockX			= m_camera.pointX;
			Common.GlobalWork.gameData.m_dungeon.m_blockY			= m_camera.pointY;
			Common.GlobalWork.gameData.m_dungeon.m_battlePartyId	= m_battlePartyId;


			// マネージャ系の読み込みを開始
			if(m_battleManager == null)
			{
				// Created once and reused until EndBattle destroys it.
				GameObject	battleManagerObj	= new GameObject("BattleManager");

				if(battleManagerObj != null)
				{
					m_battleManager = battleManagerObj.AddComponent<BattleManager>();
				}
			}

			if(isModel)
			{
				m_battleManager.SetStagePath(Common.GlobalWork.GetBossStagePath());
				m_battleManager.SetBgParamPath("LightBgParam/" + resourceName + "_BgParam");
				m_battleManager.SetDungeonMap(m_map);
			}
		}
		else
		{
			Debug.Log("Party id is disable=" + partyId + "/ For debugging battle will not start");
		}
	}

	// 戦闘に必要な情報を格納
	public void InitBattle(int partyId)
	{
		_InitBattle(partyId, false, false);
	}

	public void InitBossBattle(int partyId, bool isModel)
	{
		_InitBattle(partyId, true, isModel);
	}

	/// <summary>
	/// Clears the music component's data and lets the main script pick normal or boss battle music.
	/// Does nothing if the music component was never created.
	/// </summary>
	public void PlayBattleBgm(bool isBossBattle)
	{
		if(m_battleBgm)
		{
			m_battleBgm.ClearData();
			m_dungeonMainScript.Call("PlayBattleBgm", isBossBattle);
		}
	}

	// 戦闘に必要な読み込み完了しているか
	public bool IsBattleLoading()
	{
		// Still loading while the BattleManager reports loading. After that, with a chara manager,
		// loading lasts until it waits for the user; without one, loading counts as done.
		if(m_battleManager && m_battleManager.IsLoading()) {return true;}
		if(m_charaManager)
		{
			if(m_charaManager.IsUserWait())
			{
				return false;
			}
			return true;
		}
		return false;
	}
	
	// 戦闘開始許可
	public void StartBattle()
	{
		if(m_charaManager)
		{
			m_charaManager.RequestBattleStart();
		}
	}

	public void PlayBattleEncountAnimation()
	{
		if(m_charaManager)
		{
			m_charaManager.requestEncountNormalAnimation();
		}
	}

	public bool IsPlayBattleEncountAnimation()
	{
		if(m_charaManager)
		{
			return m_charaManager.IsPlayEncountAnimation();
		}
		return false;
	}

	// 戦闘中か(勝敗がついたら終了)
	public bool IsBattlePlaying()
	{
		// A missing BattleManager counts as not playing, so this is false after EndBattle.
		if(m_battleManager != null && m_battleManager.IsFinish() == false) {return true;}
		return false;
	}

	// 戦闘ロード開始
	public void LoadBattle()
	{
		// Rebuilds battle state without the encounter steps. The BattleManager is created if
		// needed and loaded, the battle or boss record at the current block is looked up, and the
		// party id is read back from the saved data. For a boss, and only when the music component
		// exists, the BG layer is hidden and the map data released before music starts.
		if(m_battleManager == null)
		{
			GameObject	battleManagerObj	= new GameObject("BattleManager");

			if(battleManagerObj != null)
			{
				m_battleManager = battleManagerObj.AddComponent<BattleManager>();
			}
		}
		m_battleManager.SetDungeonMap(m_map);
		m_battleManager.Load();

		m_battleData	= m_map.GetMapBattleData(m_camera.pointX + 1, m_camera.pointY + 1);

		if(m_battleData == null)
		{
			MapBlockData	data	= m_camera.currentMapBlockData;
			if(data != null && data.bossId != 0)
			{
				m_bossData = m_map.GetMapBossData(data.bossId);
			}
		}

		m_battlePartyId	= Common.GlobalWork.gameData.m_dungeon.m_battlePartyId;

		// ボス戦か確認
		if(m_battleBgm)
		{
			bool			isBossBattle	= false;

			if(m_bossData != null)
			{
				isBossBattle = true;
				// ダンジョン用のオブジェクトを全て消しておく
				// 背景は対象外
				GameObject		backObj	= SystemManager.Instance.GetSystemSceneInfo().GetLayerObject(SystemTask.SystemSceneInfo.ELayer.BG);

				if(backObj != null)
				{
					backObj.SetActive(false);
				}

				// マップデータ削除
				m_map.ReleaseData();
			}

			PlayBattleBgm(isBossBattle);
		}

		m_step = EDungeonEntryStep.BATTLE_LOAD_WAIT;
	}

	// 戦闘終了
	public void EndBattle()
	{
		// Does nothing unless a BattleManager exists. The order matters: the script's EndBattle
		// runs first while battle data is still there, the turn count is copied before the manager
		// is destroyed, and the battle records are cleared last.
		if(m_battleManager != null)
		{
			// バトル情報を使うので、イベントは先に呼び出す
			PartyData		partyData 		= Common.GlobalWork.GetEnemyPartyFromID(m_battlePartyId);

			if(partyData != null)
			{
				m_dungeonEventScript.Call("EndBattle", null);
			}

			// ここから下は戦闘終了用
			m_charaManager.setVisible(false);
			// Hides the party, puts the chara manager back into waiting for the user and removes
			// the enemies.
			m_charaManager.RequestUserWait();

			m_charaManager.RemoveEnemy();

			// 戦闘終了とともにバトルが変数が抜けている可能性があるので、ここでターン数は保存しておく
			int		turn_count	= m_battleManager.turnCount;

			// バトルマネージャ破棄
			Destroy(m_battleManager.gameObject);

			m_battleManager = null;

			if(m_bossData != null)
			{
				// 強引に画面を解除
				SystemManager.Instance.FadeIn(FadeType.MASTER, 0.5f);
			}

			if(m_bgParam != null)
			{
				m_bgParam.SetRender();
			}

			// メニューはダンジョンストーリー用
			GameObject			menuObj	= SystemManager.Instance.GetSystemSceneInfo().GetLayerObject(SystemTask.SystemSceneInfo.ELayer.UI_MAIN);

			if(menuObj != null)
			{
				menuObj.SetActive(true);
			}

			if(m_battleBgm)
			{
				m_battleBgm.ClearData();

				m_dungeonMainScript.Call("PlayDungeonBgm", null);
			}

			{
				// One result per battle at the 1-based block. is_alive holds 1 or 0 for each of
				// the six enemy slots counted from SegmentEnemy, along with the saved turn count.
				BattleResultData	data = new BattleResultData();

				data.x = m_camera.pointX + 1;
				data.y = m_camera.pointY + 1;
				data.is_alive = new int[6];
				for(int i = 0; i < 6; i++)
				{
					if(m_charaManager.IsAlive((CharaPosition)((int)CharaPosition.SegmentEnemy + i)))
					{
						data.is_alive[i] = 1;
					}
					else
					{
						data.is_alive[i] = 0;
					}
				}

				data.turnCount = turn_count;
				Common.GlobalWork.gameData.m_dungeon.m_battleResultData.Add(data);
			}

			// m_battlePartyId is kept, so the EXP, gold and party getters still work afterwards.
			// GetBattleResultMonster returns 0 from here on, because both records are now cleared.
			m_bossData = null;
			m_battleData = null;
		}
	}

	/// <summary>
	/// Sums exp over every enemy in the last battle's party that has data; 0 for an unknown party.
	/// </summary>
	public int GetBattleResultExp()
	{
		int	ret				= 0;
		PartyData		partyData 		= Common.GlobalWork.GetEnemyPartyFromID(m_battlePartyId);

		if(partyData != null)
		{
			// 敵のEXPを合計する(反映しているのはサーバ計算後)
			for(int i = 0; i < partyData.enemyIdList.Length; i++)
			{
				CharaData		charaData		= Common.GlobalWork.GetEnemyCharaFromID(partyData.enemyIdList[i]);
				if(charaData != null)
				{
					ret += charaData.exp;
				}
			}
		}

		return ret;
	}

	public int GetBattleResultGold()
	{
		int	ret				= 0;
		PartyData		partyData 		= Common.GlobalWork.GetEnemyPartyFromID(m_battlePartyId);

		if(partyData != null)
		{
			// 敵のゴールドを合計する(反映しているのはサーバ計算後)
			for(int i = 0; i < partyData.enemyIdList.Length; i++)
			{
				CharaData		charaData		= Common.GlobalWork.GetEnemyCharaFromID(partyData.enemyIdList[i]);
				if(charaData != null)
				{
					ret += charaData.drop_gold;
				}
			}
		}

		// ゴールドアップボーナス計算(心得SKILL効果)
		int		skillBonus	= m_charaManager.getCalcTypeSkillParamPartyTotal(CharaPosition.SegmentPlayer, CharaManager.SkillParamId.AUTO_GOLD);
		
		// skillBonus is a percentage of the base, truncated; for example, 120 gold with a bonus of
		// 25 gives 120 + 30 = 150.
		ret	+= (int)(ret * (skillBonus / 100.0f));

		return ret;
	}

	/// <summary>
	/// Counts reward monsters of the given rarity in the normal battle's list, or in the boss's
	/// list when no normal battle is set; 0 when neither record is set.
	/// </summary>
	public int GetBattleResultMonster(int rarity)
	{
		int ret			= 0;

		if(m_battleData != null)
		{
			for(int i = 0; i < m_battleData.resultMonsterIdList.Count; i++)
			{
				ResultMonsterData	resultMonsterData	= Common.GlobalWork.GetResultMonsterDataFromID(m_battleData.resultMonsterIdList[i]);
				
				if(resultMonsterData != null)
				{
					if(resultMonsterData.rarity == rarity)
					{
						ret++;
					}
				}
			}
		}
		else if(m_bossData != null)
		{
			for(int i = 0; i < m_bossData.resultMonsterIdList.Count; i++)
			{
				ResultMonsterData	resultMonsterData	= Common.GlobalWork.GetResultMonsterDataFromID(m_bossData.resultMonsterIdList[i]);
				
				if(resultMonsterData != null)
				{
					if(resultMonsterData.rarity == rarity)
					{
						ret++;
					}
				}
			}
		}

		return ret;
	}
	
	public PartyData GetBattlePartyData()
	{
		return Common.GlobalWork.GetEnemyPartyFromID(m_battlePartyId);
	}

	/// <summary>
	/// These only raise a flag; the move itself happens in Update's INPUT step.
	/// </summary>
	public void PushFront()
	{
		m_pushFront = true;
	}
	public void PushRight()
	{
		m_pushRight = true;
	}
	public void PushLeft()
	{
		m_pushLeft = true;
	}

	// 現在の位置座標に対してxとyを足した研磨のマップブロックデータを取得(存在しなければnull 座標は1始まり)
	public MapBlockData GetCurrentPointMapBlockData(int x, int y)
	{
		// x and y are added to the camera's 0-based point as they are, so (0,0) is the block under
		// the camera and (0,-1) the block one lower in y.
		if(m_camera)
		{
			return GetMapBlockData(m_camera.pointX + x, m_camera.pointY + y);
		}
		return null;
	}

	// X,Yのマップブロックデータを取得(存在しなければnull 座標は0始まり)
	public MapBlockData GetMapBlockData(int x, int y)
	{
		// Blocks with panel 0 or less are treated as absent, which the room checks rely on.
		if(m_map)
		{
			MapBlockData	mapBlockData		= m_map.GetMapBlockData(x, y);
			
			if(mapBlockData != null && mapBlockData.panel > 0)
			{
				return mapBlockData;
			}
			return null;
		}
		return null;
	}

	public void SetMinmapArrowObj(GameObject minmapArrowObj)
	{
		m_minmapArrowObj = minmapArrowObj;
		UpdateMinmapArrow(m_minmapArrowObj);
	}

	public void UpdateMinmapArrow(GameObject minmapArrowObj)
	{
		// The arrow turns about Z by 180 minus the camera's yaw; for example, a yaw of 90 gives 90
		// and a yaw of 0 gives 180.
		if(minmapArrowObj != null && m_camera != null)
	    {
	        Quaternion     angle	= Quaternion.identity;

	        angle.eulerAngles = new Vector3(0.0f, 0.0f,  180.0f - m_camera.GetCameraRotation().eulerAngles.y);

	        minmapArrowObj.transform.localRotation = angle;
	    }
	}

	/// <summary>
	/// A 1-based point counts as mapped if it was visited, belongs to a collected room, or appears
	/// in the global mapPointData when that list exists.
	/// </summary>
	public bool CheckMappingPoint(int x, int y)
	{
		foreach(PointData data in Common.GlobalWork.gameData.m_dungeon.m_pointData)
		{
			if(x == data.x && y == data.y)
			{
				return true;
			}
		}

		foreach(PointData data in Common.GlobalWork.gameData.m_dungeon.m_roomPointData)
		{
			if(x == data.x && y == data.y)
			{
				return true;
			}
		}

		if(Common.GlobalWork.mapPointData != null)
		{
			foreach(PointData data in Common.GlobalWork.mapPointData)
			{
				if(x == data.x && y == data.y)
				{
					return true;
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Only visited points count here; room and global points are ignored.
	/// </summary>
	public bool CheckMappingNowPoint(int x, int y)
	{
		foreach(PointData data in Common.GlobalWork.gameData.m_dungeon.m_pointData)
		{
			if(x == data.x && y == data.y)
			{
				return true;
			}
		}

		return false;
	}

	// ダンジョンカメラの座標を基準にマッピング済用の関数を利用
	public bool CheckCurrentPointMappingNowPoint(int x, int y)
	{
		// Offsets are relative to the camera and are converted to 1-based before the check.
		return CheckMappingNowPoint(m_camera.pointX + x + 1, m_camera.pointY + y + 1);
	}
	// ダンジョンカメラの座標を基準に通過済用の関数を利用
	public bool CheckCurrentPointMappingPoint(int x, int y)
	{
		return CheckMappingPoint(m_camera.pointX + x + 1, m_camera.pointY + y + 1);
	}

	/// <summary>
	/// Takes 0-based points around a block. True when the front block exists and either the right
	/// and right-front blocks exist, or the right block is missing and both left and left-front
	/// exist. A right block without a right-front block returns false without checking the left
	/// side.
	/// </summary>
	private bool CheckBlockRoom(PointData fornt, PointData right, PointData rightFront, PointData left, PointData leftFront)
	{
		if(GetMapBlockData(fornt.x, fornt.y) != null)
		{
			if(GetMapBlockData(right.x, right.y) != null)
			{
				if(GetMapBlockData(rightFront.x, rightFront.y) != null)
				{
					return true;
				}
			}
			else if(GetMapBlockData(left.x, left.y) != null && GetMapBlockData(leftFront.x, leftFront.y) != null)
			{
				return true;
			}
		}

		return false;
	}

	private bool CheckRoomCurrentPoint()
	{
		// The facing comes from the block's arrows when the block has data, otherwise from the
		// camera.
		MapBlockData	data	= m_camera.currentMapBlockData;
		DungeonCameraDir dir	= m_camera.dir;
		if(data != null)
		{
			dir = DungeonCamera.BlockArrowAttrToCameraDir(data);
		}

		return CheckRoom(m_camera.pointX, m_camera.pointY, dir);
	}

	/// <summary>
	/// Builds front, right, right-front, left and left-front for the given facing. For example,
	/// facing UP at (4,4), front is (4,3) and right is (5,4). Any other direction, such as NONE,
	/// tries all four facings.
	/// </summary>
	private bool CheckRoom(int x, int y, DungeonCameraDir dir)
	{
		// 上
		if(dir == DungeonCameraDir.UP)
		{
			return CheckBlockRoom(new PointData(x,     y - 1),
								  new PointData(x + 1, y    ),
								  new PointData(x + 1, y - 1),
								  new PointData(x - 1, y    ),
								  new PointData(x - 1, y - 1)
			);
		}
		// 下
		else if(dir == DungeonCameraDir.DOWN)
		{
			return CheckBlockRoom(new PointData(x,     y + 1),
								  new PointData(x - 1, y    ),
								  new PointData(x - 1, y + 1),
								  new PointData(x + 1, y    ),
								  new PointData(x + 1, y + 1)
			);
		}
		// 左
		else if(dir == DungeonCameraDir.LEFT)
		{
			return CheckBlockRoom(new PointData(x - 1, y    ),
								  new PointData(x,     y - 1),
								  new PointData(x - 1, y - 1),
								  new PointData(x,     y + 1),
								  new PointData(x - 1, y + 1)
			);
		}
		// 右
		else if(dir == DungeonCameraDir.RIGHT)
		{
			return CheckBlockRoom(new PointData(x + 1, y    ),
								  new PointData(x,     y + 1),
								  new PointData(x + 1, y + 1),
								  new PointData(x,     y - 1),
								  new PointData(x + 1, y - 1)
			);
		}
		else
		{
			if(CheckBlockRoom(new PointData(x,     y - 1),
							  new PointData(x + 1, y    ),
							  new PointData(x + 1, y - 1),
							  new PointData(x - 1, y    ),
							  new PointData(x - 1, y - 1)) == true)
			{
				return true;
			}
			
			if(CheckBlockRoom(new PointData(x,     y + 1),
							  new PointData(x - 1, y    ),
							  new PointData(x - 1, y + 1),
							  new PointData(x + 1, y    ),
							  new PointData(x + 1, y + 1)) == true)
			{
				return true;
			}

			if(CheckBlockRoom(new PointData(x - 1, y    ),
							  new PointData(x,     y - 1),
							  new PointData(x - 1, y - 1),
							  new PointData(x,     y + 1),
							  new PointData(x - 1, y + 1)) == true)
			{
				return true;
			}

			if(CheckBlockRoom(new PointData(x + 1, y    ),
							  new PointData(x,     y + 1),
							  new PointData(x + 1, y + 1),
							  new PointData(x,     y - 1),
							  new PointData(x + 1, y - 1)) == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Recursive flood fill over 0-based blocks that pass the room test, storing them 1-based. A
	/// point already in the list ends that branch, so each block is added once, and the recursion
	/// depth grows with the room's size.
	/// </summary>
	private void AddRoomPoint(int x, int y, ref List<PointData> pointList)
	{
		// 存在していたら無視して終了
		foreach(PointData point in pointList)
		{
			if(x + 1 == point.x && y + 1 == point.y)
			{
				return;
			}
		}

		// 存在確認
		MapBlockData data	= GetMapBlockData(x, y);
		if(data != null)
		{
			bool		flag	= false;
			DungeonCameraDir dir	= DungeonCamera.BlockArrowAttrToCameraDir(data);
			if(dir != DungeonCameraDir.NONE)
			{
				if(CheckRoom(x, y, dir))
				{
					flag = true;
				}
				else
				{
					// If the room test fails for the arrow direction, it is retried with the
					// direction two enum values further on, wrapped at 4.
					dir = (DungeonCameraDir)(((int)dir + 2) % 4);
					if(CheckRoom(x, y, dir))
					{
						flag = true;
					}
				}
			}
			else
			{
				// The block has no arrow direction, so CheckRoom tries all four facings.
				flag = CheckRoom(x, y, dir);
			}

			if(flag)
			{
				pointList.Add(new PointData(x + 1, y + 1));

				AddRoomPoint(x + 1, y, ref pointList);
				AddRoomPoint(x - 1, y, ref pointList);
				AddRoomPoint(x, y + 1, ref pointList);
				AddRoomPoint(x, y - 1, ref pointList);
			}
		}
	}

	/// <summary>
	/// Stores the state and refreshes the walls of the displayed door blocks at once.
	/// </summary>
	public void SetDoorEnable(int id, bool enable)
	{
		if(m_doorEnableList != null)
		{
			m_doorEnableList[id] = enable;
			UpdateDoor();
		}
	}

	public bool GetDoorEnable(int id)
	{
		if(m_doorEnableList != null)
		{
			if(m_doorEnableList.ContainsKey(id))
			{
				return m_doorEnableList[id];
			}
		}
		return true;
	}

	public void UpdateDoor()
	{
		// Only blocks in the map's display list are touched. A disabled door hides its WALL
		// object; an enabled or unknown door shows it.
		for(int i = 0, iMax = m_map.dispObjList.Count; i < iMax; i++)
		{
			DungeonBlock	obj		= m_map.dispObjList[i];
			
			if(obj != null && obj.blockData != null)
			{
				if(obj.blockData.doorId != 0)
				{
					// 無効化
					if(! GetDoorEnable(obj.blockData.doorId))
					{
						obj.SetObjectActive((int)DungeonBlock.ObjectType.WALL, false);
					}
					else
					{
						obj.SetObjectActive((int)DungeonBlock.ObjectType.WALL, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts with the current block (1-based), so the flood fill never adds it again, then fills
	/// from the block ahead of the camera. With no camera facing, only the current block is
	/// returned.
	/// </summary>
	private List<PointData> GetRoomPoint()
	{
		List<PointData>	pointList = new List<PointData>();

		pointList.Add(new PointData(m_camera.pointX + 1, m_camera.pointY + 1));

		// 上
		if(m_camera.dir == DungeonCameraDir.UP)
		{
			AddRoomPoint(m_camera.pointX, m_camera.pointY - 1, ref pointList);
		}
		// 下
		else if(m_camera.dir == DungeonCameraDir.DOWN)
		{
			AddRoomPoint(m_camera.pointX, m_camera.pointY + 1, ref pointList);
		}
		// 左
		else if(m_camera.dir == DungeonCameraDir.LEFT)
		{
			AddRoomPoint(m_camera.pointX - 1, m_camera.pointY, ref pointList);
		}
		// 右
		else if(m_camera.dir == DungeonCameraDir.RIGHT)
		{
			AddRoomPoint(m_camera.pointX + 1, m_camera.pointY, ref pointList);
		}

		return pointList;
	}

	public MapFriendData GetFriendData()
	{
		return m_friendData;
	}

	/// <summary>
	/// Replaces any earlier friend component on the holder object and requests the named
	/// character's BATTLE_2D resource. The component is returned right after that request.
	/// </summary>
	public Chara3DZako CreateFriendChara(string resource_name)
	{
		if(m_friendChara != null)
		{
			Destroy(m_friendChara);
		}

		m_friendChara = m_friendCharaObject.AddComponent<Chara3DZako>();

		m_friendChara.RequestLoad(Common.GlobalWork.GetCharaResourcePath(resource_name, CharaResourceKind.BATTLE_2D));

		return m_friendChara;
	}

	/// <summary>
	/// Removes only the component; the holder object stays for the next friend.
	/// </summary>
	public void DeleteFriendChara()
	{
		if(m_friendChara != null)
		{
			Destroy(m_friendChara);
			m_friendChara = null;
		}
	}

	/// <summary>
	/// Panels for successive enemy slots are placed 10 depth units apart; for example, index 2 with
	/// depth 100 uses 120. An empty slot creates nothing and returns false.
	/// </summary>
	public bool CreateStatusPanel(GameObject parent, int index, int depth, int depthIcon)
	{
		if(m_charaManager != null)
		{
			CharaPosition	pos	= (CharaPosition)((int)CharaPosition.SegmentEnemy + index);

			if(m_charaManager.IsEmpty(pos) == false)
			{
				m_charaManager.createStatusPanel(parent, pos, depth + (index * 10), depthIcon + (index * 10));
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Clamps a scroll offset to 0..width-dispNum; for example, width 20 with 8 shown blocks clamps
	/// 15 to 12. When the map is no wider than the display, only negative values are clamped.
	/// </summary>
	private int MapOffsetXRound(int x, int dispNum)
	{
		if(x < 0)
		{
			x = 0;
		}
		if(m_mapInfo.width > dispNum && x > m_mapInfo.width - dispNum)
		{
			x = m_mapInfo.width - dispNum;
		}

		return x;
	}
	private int MapOffsetYRound(int y, int dispNum)
	{
		if(y < 0)
		{
			y = 0;
		}
		if(m_mapInfo.height > dispNum && y > m_mapInfo.height - dispNum)
		{
			y = m_mapInfo.height - dispNum;
		}

		return y;
	}

	/// <summary>
	/// Sets the committed offset, clamped, and drops any pending drag.
	/// </summary>
	public void InitMap2DInput(int x, int y, int dispW, int dispH)
	{
		m_map2DOffet.x = MapOffsetXRound(x, dispW);
		m_map2DOffet.y = MapOffsetYRound(y, dispH);
		m_map2DOffetDelta.x = 0;
		m_map2DOffetDelta.y = 0;
	}

	/// <summary>
	/// While the screen is held, the drag distance in whole blocks becomes the pending delta; for
	/// example, a 120-pixel drag with blockSize 40 gives 3. On release the delta is added, clamped
	/// and cleared. X uses start minus current and Y current minus start, and an axis scrolls only
	/// when the map is larger than the display on that axis.
	/// </summary>
	public void UpdateMap2DInput(float blockSize, int dispW, int dispH)
	{
		if(m_mapInfo != null)
		{
			InputManager			input			= SystemManager.Instance.GetInputManager();

			if(input.IsPress() != 0)
			{
				Vector2			touchStart		= input.GetTouchStartPositionScreen();
				Vector2			touchPos		= input.GetTouchPositionScreen();

				if(m_mapInfo.width > dispW)
				{
					m_map2DOffetDelta.x = (int)((float)(touchStart.x - touchPos.x) / blockSize);
				}
				if(m_mapInfo.height > dispH)
				{
					m_map2DOffetDelta.y = (int)((float)(touchPos.y - touchStart.y) / blockSize);
				}
			}
			else
			{
				m_map2DOffet.x = MapOffsetXRound(m_map2DOffet.x + m_map2DOffetDelta.x, dispW);
				m_map2DOffet.y = MapOffsetYRound(m_map2DOffet.y + m_map2DOffetDelta.y, dispH);
				m_map2DOffetDelta.x = 0;
				m_map2DOffetDelta.y = 0;
			}
		}
	}
	
	/// <summary>
	/// Includes the pending drag, so the view follows the finger before release.
	/// </summary>
	public int GetMap2DOffsetX(int dispNum)
	{
		return MapOffsetXRound(m_map2DOffet.x + m_map2DOffetDelta.x, dispNum);
	}
	public int GetMap2DOffsetY(int dispNum)
	{
		return MapOffsetYRound(m_map2DOffet.y + m_map2DOffetDelta.y, dispNum);
	}

	/// <summary>
	/// Counts blocks that have arrows and are mapped by any of the three sources, as a whole
	/// percent of totalStep. For example, 3 of 400 gives 0, which is raised to 1, while a single
	/// mapped block stays 0. Returns 0 when totalStep is 0.
	/// </summary>
	public int GetSearchPercent()
	{
		int		mappingBlockNum	= 0;

		if(m_map)
		{
			MapBlockData[]		mapBlockDataList	= m_map.GetMapBlockDataArray();
			int					mapWidth			= m_mapInfo.width;
			int					mapHeight			= m_mapInfo.height;

			for(int i = 0; i < mapWidth; i++)
			{
				for(int j = 0; j < mapHeight; j++)
				{
					// The block array is row-major: x = i and y = j sit at i + j * width.
					MapBlockData	mapBlockData	= mapBlockDataList[i + (j * mapWidth)];

					if(mapBlockData != null)
					{
						// 矢印があるブロックか
						if(mapBlockData.arw != 0)
						{
							if(CheckMappingPoint(i + 1, j + 1))
							{
								mappingBlockNum++;
							}
						}
					}
				}
			}

			if(m_mapInfo.totalStep != 0)
			{
				int	per	= mappingBlockNum * 100 / m_mapInfo.totalStep;
				if(per == 0 && mappingBlockNum > 1)
				{
					per = 1;
				}
				return per;
			}
		}

		return 0;
	}

	/// <summary>
	/// Counts every block in the map array that has warp data; the door, boss and goal counters
	/// below do the same for their ids.
	/// </summary>
	public int GetWarpObjectNum()
	{
		int		warpObjectNum		= 0;
		if(m_map)
		{
			MapBlockData[]		mapBlockDataList	= m_map.GetMapBlockDataArray();

			foreach(MapBlockData mapBlockData in mapBlockDataList)
			{
				if(mapBlockData != null)
				{
					if(mapBlockData.warpId != null)
					{
						warpObjectNum++;
					}
				}
			}
		}
		return warpObjectNum;
	}

	public int GetDoorObjectNum()
	{
		int		doorObjectNum		= 0;
		if(m_map)
		{
			MapBlockData[]		mapBlockDataList	= m_map.GetMapBlockDataArray();

			foreach(MapBlockData mapBlockData in mapBlockDataList)
			{
				if(mapBlockData != null)
				{
					if(mapBlockData.doorId != 0)
					{
						doorObjectNum++;
					}
				}
			}
		}
		return doorObjectNum;
	}

	/// <summary>
	/// A block counts once if any of its events or after-battle events has a nonzero iconType.
	/// Flags are not checked here, unlike in GetMapTreasureIconData.
	/// </summary>
	public int GetTreasureObjectNum()
	{
		int		treasureObjectNum		= 0;
		if(m_map)
		{
			MapBlockData[]		mapBlockDataList	= m_map.GetMapBlockDataArray();

			foreach(MapBlockData mapBlockData in mapBlockDataList)
			{
				if(mapBlockData != null)
				{
					bool					is_treasure	= false;
					// イベントがあるなら検索
					if(mapBlockData.eventId != null)
					{
						for(int i = 0; i < mapBlockData.eventId.Count; i++)
						{
							MapEventData	mapEventData	= m_map.GetMapEventData(mapBlockData.eventId[i]);

							if(mapEventData != null)
							{
								if(mapEventData.iconType != 0)
								{
									is_treasure = true;
									break;
								}
							}
						}
					}
					// 戦闘後イベントがあるなら検索
					if(! is_treasure && mapBlockData.afterEventId != null)
					{
						for(int i = 0; i < mapBlockData.afterEventId.Count; i++)
						{
							MapEventData	mapEventData	= m_map.GetMapEventData(mapBlockData.afterEventId[i]);

							if(mapEventData != null)
							{
								if(mapEventData.iconType != 0)
								{
									is_treasure = true;
									break;
								}
							}
						}
					}

					if(is_treasure)
					{
						treasureObjectNum++;
					}
				}
			}
		}
		return treasureObjectNum;
	}

	public int GetBossObjectNum()
	{
		int		bossObjectNum		= 0;
		if(m_map)
		{
			MapBlockData[]		mapBlockDataList	= m_map.GetMapBlockDataArray();

			foreach(MapBlockData mapBlockData in mapBlockDataList)
			{
				if(mapBlockData != null)
				{
					if(mapBlockData.bossId != 0)
					{
						bossObjectNum++;
					}
				}
			}
		}
		return bossObjectNum;
	}
	
	public int GetGoalObjectNum()
	{
		int		goalObjectNum		= 0;
		if(m_map)
		{
			MapBlockData[]		mapBlockDataList	= m_map.GetMapBlockDataArray();

			foreach(MapBlockData mapBlockData in mapBlockDataList)
			{
				if(mapBlockData != null)
				{
					if(mapBlockData.goalId != 0)
					{
						goalObjectNum++;
					}
				}
			}
		}
		return goalObjectNum;
	}

	// ダンジョンカメラの座標を基準にマップ宝箱アイコン用の関数を利用
	public int GetCurrentPointMapTreasureIconData(int x, int y)
	{
		if(m_camera)
		{
			return GetMapTreasureIconData(m_camera.pointX + x, m_camera.pointY + y);
		}
		return 0;
	}
	/// <summary>
	/// x and y are 0-based. Returns the iconType of the first event, then after-battle event, whose
	/// flags are met and whose icon is nonzero, or 0. The index written back is that of the event
	/// found, so adding one continues after it.
	/// </summary>
	public int GetMapTreasureIconData(int x, int y)
	{
		if(m_map)
		{
			MapBlockData	mapBlockData		= m_map.GetMapBlockData(x, y);

			if(mapBlockData != null)
			{
				int		index				= 0;
				while(true)
				{
					MapEventData	mapEventData	= GetMapEventDataFromIdList(mapBlockData.eventId, index, out index);

					if(mapEventData != null)
					{
						if(mapEventData.iconType != 0) {return mapEventData.iconType;}

						index++;
						continue;
					}
					break;
				}
				index = 0;
				while(true)
				{
					MapEventData	mapEventData	= GetMapEventDataFromIdList(mapBlockData.afterEventId, index, out index);

					if(mapEventData != null)
					{
						if(mapEventData.iconType != 0) {return mapEventData.iconType;}

						index++;
						continue;
					}
					break;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Uses the name of the first enemy in the boss's party that has data; empty when the boss, the
	/// party or every enemy is missing.
	/// </summary>
	public string GetBossName(int bossId)
	{
		if(m_map != null)
		{
			MapBossData		mapBossData		= m_map.GetMapBossData(bossId);

			if(mapBossData != null)
			{
				PartyData		partyData 		= Common.GlobalWork.GetEnemyPartyFromID(mapBossData.party_id);

				if(partyData != null)
				{
					// 戦闘に参加する敵の数だけ情報が必要
					for(int i = 0; i < partyData.enemyIdList.Length; i++)
					{
						CharaData		charaData		= Common.GlobalWork.GetEnemyCharaFromID(partyData.enemyIdList[i]);
						if(charaData != null)
						{
							return charaData.name;
						}
					}
				}
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Registers, or replaces, the second-stage function for an event type. funcType is cast
	/// straight to DungeonEventFuncType and picks the argument layout in EventFunc.
	/// </summary>
	public void EntryEventFunc(int eventType, string funcName, int funcType)
	{
		DungeonEventFuncData	data	= new DungeonEventFuncData();
		data.type	= (DungeonEventFuncType)funcType;
		data.name	= funcName;
		m_eventFuncData[eventType] = data;
	}
}
