//=========================================================================//
/*! @brief	フロア内ブロックの管理

    @note	ブロックの座標の基本設定	*/
//=========================================================================//
//! ブロック
using UnityEngine;

/// <summary>
/// Holds one map block's data and the objects cloned for it. InstantiateMesh copies the floor,
/// door, warp and event templates. PostLoadData then parents each copy under this block, scales it
/// by MESH_SCALE_RATE and centres it; door, warp and event copies are also turned by the block's
/// arrow flags.
/// </summary>
public class DungeonBlock : MonoBehaviour {

    //オブジェクトの種別
    public enum ObjectType {
        /// <summary>
        /// These values index m_object, and MAX is that array's length.
        /// </summary>
        DOOR = 0,
        WARP,
        EVT_OBJ,
        ARROW,
        WALL,
        MAX,
    }
	/// <summary>
	/// Yaw angles in degrees about Y, chosen in PostLoadDataObjectAndRotation from the first arrow
	/// flag that is set.
	/// </summary>
	private const float OBJECT_UP_ROTATION      = 0.0f;
	private const float OBJECT_RIGHT_ROTATION   = 90.0f;
	private const float OBJECT_DOWN_ROTATION    = 180.0f;
	private const float OBJECT_LEFT_ROTATION    = 270.0f;
	
	/// <summary>
	/// Applied as a uniform local scale to every copy in PostLoadDataObject.
	/// </summary>
	private const float MESH_SCALE_RATE = 4.0f;
	
    /// <summary>
    /// Copy of the floor template, or null if the block has no panel or no template was found.
    /// </summary>
    protected GameObject m_mesh = null;
    private GameObject[] m_object = null;
    
	// マテリアル
	Renderer[] m_renderers = null;
    
    // 初期値
    private Vector2 m_pos = new Vector2();
    
	// ブロックデータ
	private MapBlockData m_blockData;

    //-------------------------------------------------
    // プロパティ
    //-------------------------------------------------
    //------------------------------------------------------------
    /**	@brief		ブロックデータ

        @param      なし
        @retval     ブロックデータ
     */
    public MapBlockData blockData {
        //------------------------------------------------------------
        //  get
        //------------------------------------------------------------
        get { return this.m_blockData; }
    }

    //------------------------------------------------------------
    /**	@brief		ポジション

        @param      なし
        @retval     ポジション
     */
    public Vector2 pos {
        //------------------------------------------------------------
        //  get
        //------------------------------------------------------------
        get { return this.m_pos; }

        //------------------------------------------------------------
        //  set
        //------------------------------------------------------------
        set {
            // The 2D position maps x to local x and y to local z, while the height is taken from
            // the current world y.
            this.m_pos = value;
            //------------------------------------------------------------
            this.transform.localPosition = new Vector3(
                this.m_pos.x, 
                this.transform.position.y, 
                this.m_pos.y
            );
        }
    }
    


    
    
    //-------------------------------------------------
    // 関数
    //-------------------------------------------------
	
	//==========================================================
	// Unity Life Cycle
	//==========================================================
	//------------------------------------------------------------
	/**	基本更新 */
	void Awake() {
		// The array is allocated here so the slots exist before InstantiateMesh fills them;
		// InstantiateMesh allocates it again if it is still null.
		this.m_object = new GameObject[(int)DungeonBlock.ObjectType.MAX];
	}

	void Start() {
	}

	void Update() {
	}
	
	//==========================================================
	public void Release()
	{
		// DestroyImmediate removes the block and its child copies at once, not at the end of the
		// frame.
		DestroyImmediate(gameObject);
	}
	//------------------------------------------------------------
    /**	@brief	ブロックデータの設定
     */
    public void SetBlockData(MapBlockData blockData)
    {
        // This only stores the data; nothing is copied until InstantiateMesh runs.
        this.m_blockData = blockData;
    }
    
    //------------------------------------------------------------
    /**	@brief	ブロック情報を元にメッシュ部分のインスタンス化をする

        @param[in]	ブロック情報
     */
    public void InstantiateMesh(string mapName, MapBlockData blockData, GameObject allMeshObject, GameObject allEventObject)
    {
        this.m_blockData = blockData;
		// Stores the data first so the overload below reads it.
		InstantiateMesh(mapName, allMeshObject, allEventObject);
    }
    //------------------------------------------------------------
    /**	@brief	ブロック情報を元にメッシュ部分のインスタンス化をする

        @param[in]	ブロック情報
     */
    public void InstantiateMesh(string mapName, GameObject allMeshObject, GameObject allEventObject)
    {
        // If the data or the mesh template root is null, or panel is 0 or less, nothing is copied
        // and PostLoadData is not called.
        if (this.m_blockData != null && allMeshObject != null && this.m_blockData.panel > 0) {
            if (this.m_blockData.panel > 0) {
                // 床
                string panelStr = string.Format("{0:00}", this.m_blockData.panel);
                // If no matching template is found, m_mesh stays null and the block shows no
                // floor.
                var found = allMeshObject.transform.Find(mapName + "_" + panelStr);
                if (found != null) {
                    this.m_mesh = Instantiate(found.gameObject) as GameObject;
                }
            }

            // オブジェクト配置
            if (this.m_object == null) {
                this.m_object = new GameObject[(int)DungeonBlock.ObjectType.MAX];
            }

            // Any nonzero doorId copies the same door template.
            if (this.m_blockData.doorId != 0) {
                // 扉
                var found = allMeshObject.transform.Find("map_door1");
                if (found != null) {
                    this.m_object[(int)DungeonBlock.ObjectType.DOOR] = Instantiate(found.gameObject) as GameObject;
                }
            }

			// Only the first warp id is tested; later entries do not affect whether the warp is
			// copied.
			if (this.m_blockData.warpId != null && this.m_blockData.warpId.Count > 0 && this.m_blockData.warpId[0] != 0) {
                // ワープ
                var found = allMeshObject.transform.Find("WarpZone1");
                if (found != null) {
                    this.m_object[(int)DungeonBlock.ObjectType.WARP] = Instantiate(found.gameObject) as GameObject;
                }
            }
            
            // Event templates come from allEventObject, named by id: evtObjId 3 looks up
            // "evt_obj3".
            if(this.m_blockData.evtObjId != 0){
                // イベント用オブジェクト
                var found = allEventObject.transform.Find("evt_obj" + this.m_blockData.evtObjId);
                if (found != null) {
                    this.m_object[(int)DungeonBlock.ObjectType.EVT_OBJ] = Instantiate(found.gameObject) as GameObject;
                }
            }
            
            // Parenting and placement must follow the copies, because Instantiate leaves them
            // unparented.
            this.PostLoadData();
        }
	}
	
	public void PostLoadData()
	{
		// The floor is placed but never rotated.
		this.PostLoadDataObject(this.m_mesh);
        if (this.m_object != null) {
            this.PostLoadDataObjectAndRotation((int)DungeonBlock.ObjectType.DOOR);
            this.PostLoadDataObjectAndRotation((int)DungeonBlock.ObjectType.WARP);
            this.PostLoadDataObjectAndRotation((int)DungeonBlock.ObjectType.EVT_OBJ);
		}
	}
    
    // 読み込んだオブジェクトと回転
    private void PostLoadDataObjectAndRotation(int index)
    {
        // index must be below MAX, and m_blockData must be set, because arw is read below.
        GameObject obj = this.m_object[index];
        if (obj) {
            this.PostLoadDataObject(obj);

            // Flags are tested in the order UP, RIGHT, DOWN, LEFT, and the first one set wins:
            // with RIGHT and DOWN both set, the yaw is 90. With no flag set, the rotation stays
            // identity.
            Quaternion rot = Quaternion.identity;
		    if ((this.m_blockData.arw & MapBlockArrowAttr.UP_ARROW) != 0) {
			    rot.eulerAngles = new Vector3(0f, DungeonBlock.OBJECT_UP_ROTATION, 0f);
		    } else if ((this.m_blockData.arw & MapBlockArrowAttr.RIGHT_ARROW) != 0) {
			    rot.eulerAngles = new Vector3(0f, DungeonBlock.OBJECT_RIGHT_ROTATION, 0f);
		    } else if ((this.m_blockData.arw & MapBlockArrowAttr.DOWN_ARROW) != 0) {
			    rot.eulerAngles = new Vector3(0f, DungeonBlock.OBJECT_DOWN_ROTATION, 0f);
		    } else if ((this.m_blockData.arw & MapBlockArrowAttr.LEFT_ARROW) != 0) {
			    rot.eulerAngles = new Vector3(0f, DungeonBlock.OBJECT_LEFT_ROTATION, 0f);
		    }
		    // The rotation is set as local after parenting, so it is relative to the block.
		    obj.transform.localRotation = rot;
        }
    }

    // 読み込んだオブジェクト
    private void PostLoadDataObject(GameObject obj)
	{
		if (obj) {
			// Assigning parent keeps the world pose, so the scale and position are reset after it.
			obj.transform.parent = this.transform;
			obj.transform.localScale = Vector3.one * DungeonBlock.MESH_SCALE_RATE;	// 4マス分
			// Centres the copy on the block's origin.
			obj.transform.localPosition = Vector3.zero;
		}
	}
    
    //オブジェクトの有効無効設定
    public void SetObjectActive(int index,bool active){
        // index is not range-checked, and the array is null until Awake or InstantiateMesh
        // allocates it.
        GameObject obj = this.m_object[index];
        if (obj) {
            obj.SetActive(active);
        }
    }
}
