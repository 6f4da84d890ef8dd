/*
 * Defines the JSON-mapped records for a grid dungeon's events, battles, bosses, friends and map
 * info, and a MonoBehaviour that builds and shows the dungeon. The map data is a flat row-major
 * array of blocks; LoadMapData turns each block with a positive panel into a child DungeonBlock,
 * and Init starts a per-frame state machine that loads the shared map and event-object prefabs.
 * Once both loads are done, the blocks get their meshes, the sky and screen effect are spawned,
 * and the map is moved against the camera every frame. CalcDispBlockArea then shows only the
 * blocks in a diamond around the player, and Reload or ReleaseData tear the loaded resources down.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using static SystemIO;

// イベント情報データ
public class MapEventData : JsonTable
{
	/// <summary>
	/// Key that GetMapEventData matches against; on duplicate ids the first entry in the array
	/// wins.
	/// </summary>
	public int id;
	public MapEventType type;
	public List<Int64> arg;

	public int iconType;
	public int flagIndex;
	public string flagName;
}

// 戦闘データ
public class MapBattleData : JsonTable
{
	/// <summary>
	/// Grid cell of the battle; GetMapBattleData matches both x and y and returns the first hit.
	/// </summary>
	public int x;
	public int y;
	public int partyId;

	//ボス戦時の結果情報
	public List<int>resultMonsterIdList;
	public List<ResultItemDropData>	resultItemList;
}

//CsvTable ResultMonsterData
public class ResultMonsterData : JsonTable
{
	public int id;
	public CommonID monsterId;
	public int rarity;
	public string name;
	public string resourceName;
}

//CsvTable ResultItemData
public class ResultItemData : JsonTable
{
	public CommonID id;
    public string name;
}

//CsvTable ResultItemDropData
public class ResultItemDropData : JsonTable
{
	public CommonID id;
    public int num;
}

// ボスデータ
public class MapBossData : JsonTable
{
	/// <summary>
	/// Key that GetMapBossData matches against, first match wins.
	/// </summary>
	public int id;
	public int party_id;
	public bool is_model;

	//ボス戦時の結果情報
	public List<int>resultMonsterIdList;
	public List<ResultItemDropData>	resultItemList;
	public int flagIndex;
}

// フレンドデータ
public class MapFriendData : JsonTable
{
	/// <summary>
	/// Grid cell looked up by GetMapFriendData, first match wins.
	/// </summary>
	public int		x;
	public int		y;
	public string	player_id;
	public string	resource_name;
	public string	name;
    public int      lv;
    public int      bp;
}

public class MapInfoData : JsonTable
{
	public int		width;				// マップサイズ横
	public int		height;				// マップサイズ縦
	public Int64		world;				// ワールドID
	public Int64		area;				// エリアID
	public Int64		labyrinth;			// ラビリンスID
	public string	name;				// マップ名
	public string	resource;			// 3Dマップのリソース名
	public string	footSe;				// フットSEリソース名
	public int		totalStep;			// 総歩数
	public bool		isRandomMap;		// ランダムマップにするか否か
	public MapGameEventInfoData[] eventList;// イベント情報リスト
}

// ゲーム用イベント情報
public class MapGameEventInfoData : JsonTable
{
	public const string JEWEL_EVENT_TYPE = "jewel";

	public int id;
	public string type;
	public JsonTable data;
}

/// <summary>
/// Moves the whole map rather than the camera: MoveDungeon places this object so the camera's pose
/// is cancelled out, and blocks are children placed by grid index.
/// </summary>
public class DungeonMap : MonoBehaviour
{
	/// <summary>
	/// Uniform scale given to the sky copy when it is spawned in LOAD_WAIT.
	/// </summary>
	private const float BACK_GROUND_SCALE = 16.0f;						// 背景のスケール倍率

	private const string DELIMITER = ",";

	/// <summary>
	/// Steps run by Update: IDLE until Init, INIT issues the two loads, LOAD_WAIT polls them and
	/// builds the meshes, MOVE follows the camera, and RELOAD rebuilds from the current block data
	/// and goes back to INIT.
	/// </summary>
	enum EDungeonMapStep
	{
		IDLE = 0,
		INIT,
		LOAD_WAIT,
		MOVE,
		RELOAD,
	}

	private EDungeonMapStep m_step = EDungeonMapStep.IDLE;
	/// <summary>
	/// One slot per grid cell, in the same row-major order as m_mapData; cells without a shown
	/// block stay null.
	/// </summary>
	private DungeonBlock[] m_objList = null;
	private MapBlockData[] m_mapData = null;
	private MapEventData[] m_eventData = null;
	private MapBattleData[] m_battleData = null;
	private MapFriendData[] m_friendData = null;
	private MapBossData[] m_bossData = null;
	[SerializeField] private DungeonCamera m_camera;					// ダンジョンカメラ
	/// <summary>
	/// World size of one grid cell, used both for a block's position and for its scale.
	/// </summary>
	[SerializeField] private float m_blockSize = 4.0f;
	/// <summary>
	/// Radius of the visible diamond in cells; a value of 3 shows at most 25 blocks.
	/// </summary>
	[SerializeField] private int m_dispBlockArea = 3;					// 表示エリア
	private UnityEngine.GameObject m_background = null;					// 背景オブジェクト

	private List<DungeonBlock> m_dispObjList = new List<DungeonBlock>();
	// ロードID
	private SystemIO.UniqueID m_allMapLoadId;
	private SystemIO.UniqueID m_allEventObjLoadId;

	private UnityEngine.GameObject m_screenEffect = null;				// スクリーンエフェクト

	private int m_width = 0;											// 数
	private int m_height = 0;											// 数
	[SerializeField] private string m_mapName;
	/// <summary>
	/// Forces at least one more MoveDungeon in MOVE even when the camera has stopped.
	/// </summary>
	private bool m_updateTrans = true;									// trueのとき座標を更新する

	public List<DungeonBlock> dispObjList
	{
		get					{ return m_dispObjList; }
	}

	public DungeonCamera dungeonCamera
	{
		get					{ return m_camera; }
		set					{ m_camera = value; }
	}
	
	public int mapWidth
	{
		get					{ return m_width; }
		set					{ m_width = value; }
	}

	public int mapHeight
	{
		get					{ return m_height; }
		set					{ m_height = value; }
	}

	public bool updateTrans
	{
		set					{ m_updateTrans = value; }
	}

	public string mapName
	{
		get					{ return m_mapName; }
		set					{ m_mapName = value; }
	}

	public float blockSize
	{
		get					{ return m_blockSize; }
		set					{ m_blockSize = value; }
	}

	// 3Dマップのリソースパス
	string dataPath
	{
		get
		{
			// Built from mapName, so mapName has to be set before Init or Reload requests the
			// load.
			return "3DMap/BattleStage/" + mapName + "/all";
		}
	}

	string eventObjPath
	{
		get
		{
			// Event objects come from one shared prefab, the same for every map.
			return "3DMap/event_obj/evt_all";
		}
	}

	// Use this for initialization
	void Start()
	{
	}

	void OnDestroy()
	{
		// Frees the load requests and destroys the spawned objects and blocks along with this
		// component.
		ReleaseData();
	}

	// Update is called once per frame
	void Update()
	{
		switch (m_step)
		{
		case EDungeonMapStep.IDLE:
			break;

		case EDungeonMapStep.INIT:
			// Both requests are kept by id; LOAD_WAIT, RELOAD and ReleaseData all go through these
			// ids.
			m_allMapLoadId		= SystemManager.Instance.GetIO().RequestLoad(dataPath, EResourceDataType.PREFAB, EResourceLocation.ASSET_LIST, false);
			m_allEventObjLoadId	= SystemManager.Instance.GetIO().RequestLoad(eventObjPath, EResourceDataType.PREFAB, EResourceLocation.ASSET_LIST, false);
			m_step				= EDungeonMapStep.LOAD_WAIT;
			break;

		case EDungeonMapStep.LOAD_WAIT:
			// Polled each frame; until both requests reach OPEN, nothing is built.
			if (IsLoadEnd())
			{
				UnityEngine.GameObject allMap		= SystemManager.Instance.GetIO().GetPrefab(m_allMapLoadId) as UnityEngine.GameObject;
				UnityEngine.GameObject allEventObj	= SystemManager.Instance.GetIO().GetPrefab(m_allEventObjLoadId) as UnityEngine.GameObject;

				// If either prefab did not come back, the step stays at LOAD_WAIT and the check
				// runs again next frame.
				if (null != allMap	&&
					null != allEventObj)
				{
					// The sky is a child of the map prefab named after the map plus "sky"; maps
					// without one get no background.
					UnityEngine.Transform skyTransform	= allMap.transform.Find(mapName + "sky");

					if (null != skyTransform)
					{
						// 背景を表示
						m_background	= Instantiate(skyTransform.gameObject,
										  UnityEngine.Vector3.zero,
										  UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
						if (m_background)
						{
							// Parented beside the map, not under it, so the sky does not take the
							// map's translation; MoveDungeon updates its height and rotation
							// instead.
							m_background.transform.parent	= this.gameObject.transform.parent;
							Common.Utility.setLayerChild(m_background, this.gameObject.layer);

							m_background.transform.localScale	= new UnityEngine.Vector3(BACK_GROUND_SCALE,
																						  BACK_GROUND_SCALE,
																						  BACK_GROUND_SCALE);
							m_background.transform.position		= new UnityEngine.Vector3(m_background.transform.position.x,
																						  this.transform.position.y,
																						  m_background.transform.position.z);
							m_background.transform.rotation		= this.transform.rotation;
						}
					}

					// スクリーンエフェクトを表示
					skyTransform	= allMap.transform.Find("screen_effect");
					if(null != skyTransform)
					{
						m_screenEffect	= Instantiate(skyTransform.gameObject,
														UnityEngine.Vector3.zero,
														UnityEngine.Quaternion.identity) as UnityEngine.GameObject;

						if (m_screenEffect)
						{
							m_screenEffect.transform.parent	= this.gameObject.transform.parent;

							Common.Utility.setLayerChild(m_screenEffect, this.gameObject.layer);

							// The local pose from the prefab is kept, so the effect keeps its
							// place relative to the shared parent.
							m_screenEffect.transform.localPosition	= skyTransform.localPosition;
							m_screenEffect.transform.localRotation	= skyTransform.localRotation;

						}
					}

					if( null != m_objList )
					{
						// ダミーオブジェクトの配置
						for (int i = 0; i < m_objList.Length; i++)
						{
							if (null != m_objList[i])
							{
								// Blocks made by LoadMapData only get their meshes here, after
								// both prefabs are loaded.
								m_objList[i].InstantiateMesh(mapName, allMap, allEventObj);
							}
						}
					}

					// One move before entering MOVE, so the map is in place on its first shown
					// frame.
					MoveDungeon();
					m_step	= EDungeonMapStep.MOVE;
				}
			}
			break;

		case EDungeonMapStep.MOVE:
			if (m_camera)
			{
				// カメラからの情報を基に更新
				if (m_updateTrans ||
					!m_camera.moveEnd)
				{
					MoveDungeon();
				}

				// Goes false once the camera stops, so after a stop exactly one more MoveDungeon
				// runs and the map ends at the camera's final pose.
				m_updateTrans	= !m_camera.moveEnd;
			}
			break;

		case EDungeonMapStep.RELOAD:
			if (m_allMapLoadId.IsValid())
			{
				SystemManager.Instance.GetIO().Release(m_allMapLoadId, true);
			}
			if (m_allEventObjLoadId.IsValid())
			{
				SystemManager.Instance.GetIO().Release(m_allEventObjLoadId, true);
			}
			// LOAD_WAIT makes the sky and screen effect anew, so the old ones go.
			if (null != m_background)
			{
				Destroy(m_background);
				m_background = null;
			}
			if (null != m_screenEffect)
			{
				Destroy(m_screenEffect);
				m_screenEffect = null;
			}

			// The transform is reset so the rebuilt blocks start from the origin; MoveDungeon sets
			// it again after the reload.
			this.transform.position	= UnityEngine.Vector3.zero;
			this.transform.rotation	= UnityEngine.Quaternion.identity;
			
			// Rebuilds the block objects from the block data already held, so SetJsonMapData
			// followed by Reload swaps in a new layout.
			LoadMapData(m_mapData, m_width, m_height);

			m_step				= EDungeonMapStep.INIT;
			break;
		}
	}

	/// <summary>
	/// ダンジョンの情報を移動させる
	/// </summary>
	private void MoveDungeon()
	{
		// 位置と回転の更新
		UnityEngine.Vector3		cameraPos	= m_camera.GetTransform().InverseTransformPoint(0.0f, 0.0f, 0.0f);
		// The world origin seen in camera space; putting the map there makes the map seem to move
		// while the camera stays put. Height comes from the camera's up-down value, negated.
		this.transform.position	= new UnityEngine.Vector3(cameraPos.x, -m_camera.upDownValue, cameraPos.z);

		UnityEngine.Quaternion rot	= UnityEngine.Quaternion.Inverse(m_camera.GetTransform().rotation);
		// 回転軸は固定
		rot.eulerAngles			= new UnityEngine.Vector3(0.0f, rot.eulerAngles.y, 0.0f); ;
		this.transform.rotation	= rot;

		if (m_background)
		{
			// 背景の移動方向は固定
			m_background.transform.position	= new UnityEngine.Vector3(m_background.transform.position.x,
																	  this.transform.position.y,
																	  m_background.transform.position.z);
			m_background.transform.rotation = this.transform.rotation;
		}
	}

	/// <summary>
	/// データの解放
	/// </summary>
	public void ReleaseData()
	{
		// マップロード情報を解放する
		if (m_allMapLoadId.IsValid())
		{
			// Each id is released only if valid, so calling this twice or before any load does
			// nothing more.
			SystemManager.Instance.GetIO().Release(m_allMapLoadId, true);
		}
		if (m_allEventObjLoadId.IsValid())
		{
			SystemManager.Instance.GetIO().Release(m_allEventObjLoadId, true);
		}
		if (null != m_background)
		{
			Destroy(m_background);
			m_background = null;
		}
		if (null != m_screenEffect)
		{
			Destroy(m_screenEffect);
			m_screenEffect = null;
		}

		// マップ情報を解放する
		if (null != m_objList)
		{
			for (int i = 0; i < m_objList.Length; i++)
			{
				if (null != m_objList[i])
				{
					// Unlike ReleaseMapData, which calls Release on each block, this destroys the
					// block game objects.
					Destroy(m_objList[i].gameObject);
				}
			}

			// m_objListの要素は各マップが初期化するので問題なし。
			m_objList = null;
		}
	}

	// 強制リロード要求
	public void Reload()
	{
		// Picked up by the next Update; IsInited returns false until the reload finishes.
		m_step	= EDungeonMapStep.RELOAD;
	}

	/// <summary>
	/// Stores the parsed blocks and size without building objects; LoadJsonMapData or a Reload
	/// builds them.
	/// </summary>
	public void SetJsonMapData(string jsonData, int width, int height)
	{
		m_width		= width;
		m_height	= height;

		m_mapData	= LitJson.JsonMapper.ToObject<MapBlockData[]>(jsonData);
	}


	/// <summary>
	/// ブロックデータの読み込み
	/// </summary>
	/// <param name="data">ブロックデータ.</param>
	/// <param name="width">横の数.</param>
	/// <param name="height">縦の数</param>
	public void LoadMapData(MapBlockData[] data, int width, int height)
	{
		// Drops the old block list first so that old blocks are not kept in the new list.
		ReleaseMapData();

		m_width			= width;
		m_height		= height;
		m_mapData		= data;
		m_objList		= new DungeonBlock[m_width * m_height];

		int	count	= 0;
		int widthCount	= 0;
		int heightCount	= 0;
		foreach (MapBlockData blockData in m_mapData)
		{
			if (null != blockData)
			{
				if (blockData.panel > 0)
				{
					// Cell (x, y) goes to index y * width + x; with width 3, index 4 is cell (1,
					// 1).
					string	blockName	= "Map" + widthCount.ToString() + "_" + heightCount.ToString();
					GameObject	blockObj	= new GameObject(blockName);
					blockObj.transform.parent	= this.gameObject.transform;
					DungeonBlock dungeonBlock	= blockObj.AddComponent<DungeonBlock>();
					dungeonBlock.SetBlockData(blockData);
					// The grid x is negated: with block size 4, cell (1, 1) sits at (-4, 4).
					dungeonBlock.pos	= new Vector2(-(widthCount * m_blockSize), (heightCount * m_blockSize));
					dungeonBlock.transform.localScale	= new Vector3(m_blockSize, m_blockSize, m_blockSize);

					m_objList[count]	 = dungeonBlock;
				}
				else
				{
					// Cells with panel 0 or less get no object, and null entries leave their slot
					// null but still advance the counters.
					m_objList[count]	= null;
				}
			}

			count++;
			widthCount++;

			// Wraps to the next row after width entries, giving the row-major layout
			// GetMapBlockObject relies on.
			if (widthCount == width)
			{
				heightCount++;
				widthCount	= 0;
			}
		}
	}

	public void LoadJsonMapData(string jsonData, int width, int height)
	{
		MapBlockData[]	data	= LitJson.JsonMapper.ToObject<MapBlockData[]>(jsonData);
		LoadMapData(data, width, height);
	}

	public void Init()
	{
		// Starts loading on the next Update; LoadMapData should have built the blocks first, or no
		// meshes are made.
		m_step	= EDungeonMapStep.INIT;
	}

	public void ReleaseMapData()
	{
		if (null != m_objList)
		{
			foreach (DungeonBlock dungeonBlock in m_objList)
			{
				if (null != dungeonBlock)
				{
					dungeonBlock.Release();
				}
			}

			m_objList = null;
		}
	}

	/// <summary>
	/// 子オブジェクトを削除する
	/// </summary>
	public void ReleaseChildrenObjects()
	{
		// The count is read again each pass and index 0 is always taken, since each detach shifts
		// the rest down.
		for (int count = this.transform.GetChildCount(); 0 < count; count = this.transform.GetChildCount())
		{
			Transform child = this.transform.GetChild(0);
			// Destroy runs at the end of the frame, so the child is detached now for the count to drop.
			child.parent = null;
			Destroy(child.gameObject);
		}
	}

	#region 使わないかも
	// データのロード
	public static void LoadData(string fileName, ref string[] data, ref int dataWidth, ref int dataHeight)
	{
		// Reads a comma-separated grid: the first line's commas give the width and each line gives
		// one row.
		StreamReader reader = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS"));
		dataWidth = 1;
		dataHeight = 1;

		string line = reader.ReadLine();
		int		pos			= -1;
		// Counts commas on the first line, so "a,b,c" gives a width of 3.
		while ((pos = line.IndexOf(DELIMITER, pos + 1)) != -1)
		{
			++dataWidth;
		}

		while (false == reader.EndOfStream)
		{
			// All rows are joined into one string with commas, so two rows of three give a flat
			// array of six entries in row-major order.
			line = line + DELIMITER + reader.ReadLine();
			++dataHeight;
		}

		reader.Close();

		data = new string[dataWidth * dataHeight];
		data = line.Split(DELIMITER.ToCharArray());
	}

	#endregion

	/// <summary>
	/// ブロックデータを取得する
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns>ブロックデータ</returns>
	public MapBlockData GetMapBlockData(int x, int y)
	{
		// Without this check an x before the row start or past its end would wrap into another row.
		if (x < 0 || m_width <= x)
		{
			return null;
		}

		// Same row-major index that LoadMapData used when walking the data.
		int index = x + (y * m_width);
		if (index < m_mapData.Length && index >= 0)
		{
			return m_mapData[x + (y * m_width)];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// ブロックデータを取得する
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns>ブロックデータ</returns>
	public DungeonBlock GetMapBlockObject(int x, int y)
	{
		// As in GetMapBlockData, an x outside the row would wrap into another row.
		if (x < 0 || m_width <= x)
		{
			return null;
		}

		int index = x + (y * m_width);
		// Checked against the object list, which is null after a release; the returned slot may be
		// null for a cell with no block.
		if (index < m_objList.Length && index >= 0 )
		{
			return m_objList[x + (y * m_width)];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// ブロックデータのリストを取得する
	/// </summary>
	/// <returns>ブロックデータのリスト</returns>
	public MapBlockData[] GetMapBlockDataArray()
	{
		// Returns the stored array itself, not a copy.
		return m_mapData;
	}

	/// <summary>
	/// プレイヤーの周りだけ表示させる
	/// </summary>
	/// <param name="cx">プレイヤーの横座標</param>
	/// <param name="cy">プレイヤーの縦座標</param>
	public void CalcDispBlockArea(int cx, int cy)
	{
		// The shown list is rebuilt from scratch on each call, in the order the diamond is walked.
		m_dispObjList.Clear();

		if (null != m_objList)
		{
			// すべてのオブジェクトを非表示にする
			for (int x = 0; x < m_width; ++x)
			{
				for (int y = 0; y < m_height; ++y)
				{
					if (null != m_objList[x + y * m_width])
					{
						m_objList[x + y * m_width].gameObject.SetActive(false);
					}
				}
			}

			// ダイヤモンドで表示領域を求める
			// (0 <= X <= m_dispBlockArea * 2 + 1)
			for (int sid1 = m_dispBlockArea * 2 + 1, id1 = 0; id1 < sid1; ++id1)
			{
				// Column id1 holds 2*id1+1 cells up to the centre column and then shrinks the same
				// way; with radius 3 the heights are 1, 3, 5, 7, 5, 3, 1.
				int loopCount = id1 * 2 + 1;
				if (id1 > m_dispBlockArea)
				{
					loopCount = (sid1 - (id1 + 1)) * 2 + 1;
				}

				// (cy - loopCount / 2 <= Y <= cy + loopCount / 2)
				for (int id2 = 0; id2 < loopCount; ++id2)
				{
					// Columns run from cx - radius to cx + radius, and each column is centred on
					// cy.
					int x = cx - m_dispBlockArea + id1;
					int y = cy - loopCount / 2 + id2;
					// Cells off the grid or without a block are skipped, so near an edge fewer
					// blocks are shown.
					if (0 <= x && x < m_width && 0 <= y && y < m_height && null != m_objList[x + y * m_width])
					{
						m_objList[x + y * m_width].gameObject.SetActive(true);
						m_dispObjList.Add(m_objList[x + y * m_width]);
					}
				}
			}
		}
	}

	/// <summary>
	/// 指定IDのイベントデータを取得する。
	/// </summary>
	public MapEventData GetMapEventData(int id)
	{
		// Linear scan; null when no event data is set or no id matches.
		if (null != m_eventData)
		{
			foreach (MapEventData data in m_eventData)
			{
				if (data.id == id)
				{
					return data;
				}
			}
		}

		return null;
	}

	//指定XYの戦闘データを取得する
	public MapBattleData GetMapBattleData(int x, int y)
	{
		// Linear scan on both coordinates; null when battle data is not set or nothing is at that
		// cell.
		if (null != m_battleData)
		{
			foreach (MapBattleData data in m_battleData)
			{
				if (data.x == x && data.y == y)
				{
					return data;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// 指定XYのフレンドデータを取得する。
	/// </summary>
	public MapFriendData GetMapFriendData(int x, int y)
	{
		// Linear scan; null when no friend data is set or no friend stands at that cell.
		if (null != m_friendData)
		{
			foreach (MapFriendData data in m_friendData)
			{
				if (data.x == x && data.y == y)
				{
					return data;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// 指定IDのボスデータを取得する	
	/// </summary>
	public MapBossData GetMapBossData(int id)
	{
		// Linear scan by id; null when boss data is not set or no id matches.
		if (null != m_bossData)
		{
			foreach (MapBossData data in m_bossData)
			{
				if (data.id == id)
				{
					return data;
				}
			}
		}

		return null;
	}

	// 初期化済フラグ
	public bool IsInited()
	{
		// True only in MOVE, that is after both loads finished and the map was placed.
		return m_step == EDungeonMapStep.MOVE;
	}

	public bool IsLoadEnd()
	{
		// Both requests have to reach OPEN; the phase of either one alone is not enough.
		if (SystemManager.Instance.GetIO().GetRequestPhase(m_allMapLoadId) != ERequestPhase.OPEN)
		{
			return false;
		}
		if (SystemManager.Instance.GetIO().GetRequestPhase(m_allEventObjLoadId) != ERequestPhase.OPEN)
		{
			return false;
		}

	
		return true;
	}

	// イベントデータ設定
	public void SetEventData(MapEventData[] data)
	{
		// The array is stored as given and searched by GetMapEventData.
		m_eventData = data;
	}

	// 戦闘データ設定
	public void SetBattleData(MapBattleData[] data)
	{
		m_battleData = data;
	}

	// フレンドデータ設定
	public void SetFriendData(MapFriendData[] data)
	{
		m_friendData = data;
	}

	// ボスデータ設定
	public void SetBossData(MapBossData[] data)
	{
		m_bossData = data;
	}
}
