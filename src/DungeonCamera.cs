//=========================================================================//
/*! @brief		カメラ
*/
//=========================================================================//
using UnityEngine;

//! ダンジョンカメラ
public partial class DungeonCamera : MonoBehaviour
{
	//-------------------------------------------------
	// consts
	//-------------------------------------------------
	//! カメラの初期Y座標
	private const float CAMERA_INIT_Y = 0.4026563f;
	
	
	//-------------------------------------------------
	// inners
	//-------------------------------------------------
	//! カメラの状態
	private enum EDungeonCameraStep
    {
		/// <summary>
		/// IDLE does nothing, INIT waits for the map and then places the camera at the start block,
		/// and MOVE interpolates and finishes moves.
		/// </summary>
		IDLE,
		INIT,
		MOVE
    }
	
	//! カメラ行動位置
	private int m_pointX = 0;
	/// <summary>
	/// m_pointX/Y is the block the camera occupies. It changes only when a move ends or SetPoint is
	/// called.
	/// </summary>
	private int m_pointY = 0;
	/// <summary>
	/// Holds the destination block during a move. It equals the current point when no move is
	/// pending.
	/// </summary>
	private int m_nextPointX = 0;		//!< ブロックを進む場合を考慮した座標
	private int m_nextPointY = 0;		//!< ブロックを進む場合を考慮した座標
    
	//! カメラの状態
	private EDungeonCameraStep m_step = EDungeonCameraStep.IDLE;
	
	// カメラオブジェクト（親）
	private GameObject m_trans = null;
	
	// カメラ位置、向き（1個のブロック（4マス）の移動）
	private Vector3 m_startPos = new Vector3();
	/// <summary>
	/// Each move starts from the previous end pose; the end pose is computed by CalcEndPosTarget.
	/// </summary>
	private Vector3 m_startTarget = new Vector3();
	private Vector3 m_endPos = new Vector3();
	private Vector3 m_endTarget = new Vector3();
	
	// 移動タイム管理
	//! 移動経過時間
	private float m_movingSec = 0.0f;
	
	// 上下アニメーション値
	//! 上下アニメする上下値
	[SerializeField] private float m_upDown = 0.02f;
	
	//! 上下アニメするための上下アニメ値
	private float m_upDownValue = 0.0f;
	
	// 前進動作
	//! 前進状態
	private AdvanceDir m_advDir = AdvanceDir.NONE;
	
	// カメラ方向
	private DungeonCameraDir m_cameraDir = DungeonCameraDir.UP;		//!< カメラの向いている方向
    
    //! カメラの向きを取得 or セット
    public DungeonCameraDir dir {
        get { return this.m_cameraDir; }
        set { this.m_cameraDir = value; }
    }
	
	// ブロック情報
	[SerializeField] private DungeonMap m_map = null; 
	
	// カメラの[移動]終了
	private bool m_moveEnd = false;
	
	//! カメラの移動が終了しているか取得
	public bool moveEnd
	{
		// False while a move is interpolating or right after SetPoint. It becomes true on arrival,
		// or on a MOVE frame with no move pending.
		get { return this.m_moveEnd; }
	}
	
	// カメラの位置(テキスト表示などに)
	public int pointX { get { return this.m_pointX; } }
	public int pointY { get { return this.m_pointY; } }
	
	// ブロックのマップを設定（クラスの依存関係のため）
	//! ブロックのマップを取得 or セット
	public DungeonMap map
	{
		get { return this.m_map; }
		set { this.m_map = value; }
	}
	
	// カメラの移動(ほかのカメラを追う場合は必要ない)
    //! カメラ動作モード true追う false追われる
	[SerializeField] private bool m_isCameraMove = false;

    //! カメラ動作モードを取得 or セット
    public bool isCameraMove
    {
        // When true, this transform copies m_trans on every move frame; when false, Start sets it
        // once.
        set { this.m_isCameraMove = value; }
        get { return this.m_isCameraMove; }
    }
	
	// 移動時間
	[SerializeField] private float m_moveSec = 1.2f;
    //! 移動時間を取得 or セット
	public float moveSec {
		// Length of one block move in seconds, and the divisor that turns elapsed time into 0..1
		// progress.
		get { return this.m_moveSec; }
		set { this.m_moveSec = value; }
	}
	
	//! カメラの回転
	[SerializeField] private float m_rotTime = 0.5f;
    //! カメラの回転を取得 or セット
    public float rotTime {
        // Used as a share of the normalised move progress, not as seconds: 0.5 makes the turn span
        // half the move.
        get { return this.m_rotTime; }
        set { this.m_rotTime = value; }
    }

	//! カメラの注視点までの距離
	[SerializeField] private float m_targetDistance = 7.8f;	
	
	//! カメラの初期位置のオフセット値[m]
	[SerializeField] private float m_posOffset = -2f;
    
	//! カメラの上下値を取得 or セット
    public float upDownValue {
        get { return m_upDownValue; }
        set { m_upDownValue = value; }
    }
	
    //! カメラ開始地点ID
	private int m_startId = 1;
    //! カメラ開始地点IDを取得 or セット
    public int startId {
        // Matched against MapBlockData.startId in CalcStartPoint.
        get { return m_startId; }
        set { m_startId = value; }
    }

	//! 現在床のブロック情報を取得
	private MapBlockData m_currentMapBlockData = null;
	/// <summary>
	/// Set on arrival and by SetPoint; Init clears it to null.
	/// </summary>
	public MapBlockData currentMapBlockData
	{
		get { return this.m_currentMapBlockData; }
	}
	
	
    //-------------------------------------------------
    // 関数
    //-------------------------------------------------
	//------------------------------------------------------------
	/**	@brief	初期化が終わっているかどうか
	*/
	public bool IsInited()
	{
		// Only the INIT state counts as not initialised, so IDLE reports true.
		if (this.m_step == EDungeonCameraStep.INIT) {
			return false;
		}
		return true;
	}

	//------------------------------------------------------------

	void Start()
	{
        // m_trans carries the actual interpolated camera pose, and OnDestroy destroys it.
        this.m_trans = new GameObject("DungeonCameraCtrl");
		
		// カメラ（並行移動する場合は外で並行移動する）
		if (!this.m_isCameraMove) {
			// The camera sits at z = m_posOffset and looks toward z = m_targetDistance; this
			// transform copies the rotation at the origin.
			Vector3 orgPos = new Vector3( 0f, CAMERA_INIT_Y, this.m_posOffset );
			Vector3 orgTarget = new Vector3( 0, 0f, this.m_targetDistance );
			this.m_trans.transform.position = orgPos;
			this.m_trans.transform.LookAt(orgTarget);
			this.transform.position = new Vector3( 0f, CAMERA_INIT_Y, 0f );
			this.transform.localRotation = this.m_trans.transform.localRotation;
		}

		this.m_step = EDungeonCameraStep.IDLE;
	}

	void OnDestroy()
	{
		Destroy(this.m_trans);
	}
	
	//------------------------------------------------------------
    /** 動作
    */
    void Update()
    {
		switch (this.m_step) {
		case EDungeonCameraStep.IDLE:
			break;
			
		// 初期化
		case EDungeonCameraStep.INIT:
	        // m_map is not null-checked in this state.
	        if (this.m_map.IsInited() ) {
				MapBlockData blockData = this.CalcStartPoint(ref this.m_pointX, ref this.m_pointY);
				// If no block matches startId, the state stays INIT and the search runs again next
				// frame.
				if (blockData != null) {
					// Passing NONE makes SetPoint take the facing from the block's arrows.
					this.SetPoint(this.m_pointX, this.m_pointY, DungeonCameraDir.NONE);
					this.m_step = EDungeonCameraStep.MOVE;
				}
	        }
			break;

		// 移動中
		case EDungeonCameraStep.MOVE:
			if (this.m_map) {
				if (this.m_advDir != AdvanceDir.NONE) {
					this.m_movingSec += Time.deltaTime;
					// The move ends by clamping the timer, snapping to the end pose, and
					// committing the next point as the current one.
					if (this.m_movingSec >= this.m_moveSec) { 
						// 
						// １個分の移動終了
						//
						this.m_movingSec = this.m_moveSec;
						this.m_advDir = AdvanceDir.NONE;
						
						// 最終的な位置、向き設定
						this.m_trans.transform.position = this.m_endPos;
						this.m_trans.transform.LookAt(this.m_endTarget);
				
						// カメラの現在座標を変更
						this.m_pointX = this.m_nextPointX;
						this.m_pointY = this.m_nextPointY;

						// アニメ終了
						this.m_upDownValue = 0f;
						
						// 移動終了
						this.m_moveEnd = true;

						// The current block data changes only on arrival, not while the camera is
						// moving.
						this.m_currentMapBlockData = this.m_map.GetMapBlockData( this.m_pointX, this.m_pointY );
					}
					else {
						//
						// 移動中
						//
						float moving = this.m_movingSec / this.m_moveSec;
						
						// 表示ブロックを更新(50%を超えたら一度のみ)
						if( !this.m_calcDispBlock && moving > 0.5f ){
							// Runs once per move, the first frame past 50% progress, for the
							// destination block.
							this.CalcDispBlockArea();
							this.m_calcDispBlock = true;
						}

						// 通常は移動終了値と開始値の中割り
						//  カメラの回転タイミングのみ特別に計算する
						Vector3 pos;
						Vector3 target;

						// 現在の方向が移動前、移動後の方向と違う場合回転を計算で行う
						if ( this.m_changeDir ) {
							// 0から1の中に基準座標の交差点を作る
							// 完全移動完了時の座標
							Vector3 bsPos = new Vector3(
								-(this.m_pointX * this.m_map.blockSize),
								this.m_endPos.y,
								this.m_pointY * this.m_map.blockSize
							);
							
							// 基準座標からの距離
							float bos = Mathf.Abs( (this.m_endPos - bsPos).magnitude );
							// bsPos is built from m_pointX/Y, which still hold the start block
							// here, so the path pivots at that block's base point. sig is the
							// share of the path before the pivot: bss 2 and bos 6 give 0.25.
							float bss = Mathf.Abs( (this.m_startPos - bsPos).magnitude );
							float sig = bss / (bos + bss);
							
							// 回転時間の半分
							float half = this.m_rotTime * 0.5f;
							
							// 基準座標前後
							if ( moving > sig - half && moving < sig + half ) {
								// 回転時間内
								float mc = moving - (sig - half);
								// mc goes from 0 to 1 across the turn window [sig-half, sig+half].
								mc /= this.m_rotTime;
								// smt and smi locate where the straight legs meet the window. At
								// moving = sig-half, the pre-turn leg gives bsPos*smt +
								// start*(1-smt) = smb, and likewise sme at the far end, so
								// position is continuous. With sig 0.5 and half 0.25, both are
								// 0.5.
								float smt = (sig - half) / (sig);
								float smi = half / (1f - sig);
	
								// 回転基準点前
								Vector3 smb = bsPos * smt + this.m_startPos * (1f - smt);
								
								// 回転基準点後
								Vector3 sme = this.m_endPos * smi + bsPos * (1f - smi);
								
								// 座標補間
								this.SlerpVector3( out pos, ref smb, ref sme, mc );
								
								// ターゲット補間
								this.SlerpVector3( out target, ref this.m_startTarget, ref this.m_endTarget, mc );
							}
							else if ( moving < sig ) {
								// 回転前
								float mc = moving / sig;
								// Before the window, the camera moves straight toward the pivot
								// while still looking at the start target.
								pos = bsPos * mc + this.m_startPos * (1f - mc);
								target = this.m_startTarget;
							}
							else {
								// 回転後
								float mc = (moving - sig) / (1f - sig);
								// After the window, it moves from the pivot to the end pose,
								// looking at the end target.
								pos = this.m_endPos * mc + bsPos * (1f - mc);
								target = this.m_endTarget;
							}
						}
						else {
							// 回転が無い場合は通常の線形補間
							pos = this.m_endPos * moving + this.m_startPos * (1.0f - moving);
							// At moving 0.25, the position and target are a quarter of the way
							// from start to end.
							target = this.m_endTarget * moving + this.m_startTarget * (1.0f - moving);
						}
						
						// 上下アニメーション
						this.m_upDownValue = Mathf.Sin( moving * 6f * Mathf.PI ) * this.m_upDown;
						
						// カメラの位置と回転をインスタンスに反映
						pos.y += this.m_upDownValue;
						// The bob is sin(6π·moving)·m_upDown: three full cycles per move, zero at
						// start and end, so the end snap does not jump.
						this.m_trans.transform.position = pos;
						this.m_trans.transform.LookAt(target);
						
						// イベント起動をしていない
						this.m_moveEnd = false;
					}
					
					// カメラを移動させる場合は、ほかのカメラが追従する
					if (this.m_isCameraMove) {
						// The followed camera copies the pose only while a move is pending,
						// including its final frame.
						this.transform.position = this.m_trans.transform.position;
						this.transform.localRotation = this.m_trans.transform.localRotation;
					}
				}
				else {
					// 移動していない
					this.m_moveEnd = true;
				}
			}
			break;
		}
	}
	
	
	//==========================================================
	/**	@brief	行動実施
	 */
	public void Init()
	{
		// 初期化
		this.m_currentMapBlockData = null;	// 位置も変わるのでリセットしておく
		
        this.m_step = EDungeonCameraStep.INIT;
	}
	
	//------------------------------------------------------------
	/** @brief	カメラ移動
	*/
	public void MoveCamera(AdvanceDir dir)
	{
		// 前進終了を待つ
		if (this.m_advDir != AdvanceDir.NONE) {
			// Calls made during a move are dropped, not queued.
			return;
		}
		
		AdvanceDir movingDir = dir;
		
		if (this.m_map) {
			// 移動前の位置を保持
			this.m_startPos = this.m_endPos;
			this.m_startTarget = this.m_endTarget;
			
			// 前進の場合は前進方向を自動補正
			if ((int)dir == (int)AdvanceDir.FRONT) {
				// The block data is dereferenced below without a null check.
				MapBlockData data = this.m_map.GetMapBlockData(this.m_pointX, this.m_pointY);
				
				// 正面に進めない場合
				if (( ( 1 << (int)this.m_cameraDir ) & (int)data.arw ) == 0 ) {
					if (( ( 1 << (int)(this.m_cameraDir + 1) % ((int)DungeonCameraDir.LEFT + 1) ) & (int)data.arw ) != 0 ) {
						// 右に進むほうが行動しやすい
						movingDir = AdvanceDir.RIGHT;
					} else {
						// 左に進む
						movingDir = AdvanceDir.LEFT;
					}
				}
			}
		
			// Facing UP, forward decreases Y and right increases X. Unlisted facings fall through
			// to the UP case.
			switch ((int)movingDir) {
			case (int)AdvanceDir.FRONT:
				// 前進
				switch(this.m_cameraDir) {
				default:
				case DungeonCameraDir.UP   : this.m_nextPointY--; break;
				case DungeonCameraDir.RIGHT: this.m_nextPointX++; break;
				case DungeonCameraDir.DOWN : this.m_nextPointY++; break;
				case DungeonCameraDir.LEFT : this.m_nextPointX--; break;
				}
				break;
				
			case (int)AdvanceDir.LEFT:
				// 左
				switch(this.m_cameraDir) {
				default:
				case DungeonCameraDir.UP   : this.m_nextPointX--; break;
				case DungeonCameraDir.RIGHT: this.m_nextPointY--; break;
				case DungeonCameraDir.DOWN : this.m_nextPointX++; break;
				case DungeonCameraDir.LEFT : this.m_nextPointY++; break;
				}
				break;
				
				case (int)AdvanceDir.RIGHT:
				// 右
				switch(this.m_cameraDir) {
				default:
				case DungeonCameraDir.UP   : this.m_nextPointX++; break;
				case DungeonCameraDir.RIGHT: this.m_nextPointY++; break;
				case DungeonCameraDir.DOWN : this.m_nextPointX--; break;
				case DungeonCameraDir.LEFT : this.m_nextPointY--; break;
				}
				break;
			}

			// 方向が移動前と移動後で異なる場合
			this.m_changeDir = false;
			
			// 方向転換
			int camDir = (int)this.m_cameraDir;
			// A right turn adds one; a left turn adds LEFT, which is one less than the direction
			// count, so it steps back one after the wrap below.
			if (movingDir == AdvanceDir.RIGHT) {
				//
				// 右
				//
				camDir++;
				
				this.m_changeDir = true;
			} else if(movingDir == AdvanceDir.LEFT) {
				//
				// 左
				//
				camDir = (camDir + (int)DungeonCameraDir.LEFT+1 - 1);
				
				this.m_changeDir = true;
			}
			
			// One subtraction is enough, since camDir is at most twice LEFT. From LEFT, turning
			// right gives LEFT+1, which wraps to 0.
			if (camDir >= (int)DungeonCameraDir.LEFT+1) {
				camDir -= ((int)DungeonCameraDir.LEFT+1);
			}
			this.m_cameraDir = (DungeonCameraDir)camDir;
					
			// 表示ブロックの計算済みフラグをリセットしておく
			this.m_calcDispBlock = false;
		
			// 移動後の位置を計算
			this.CalcEndPosTarget( ref this.m_endPos, ref this.m_endTarget, this.m_nextPointX, this.m_nextPointY );
		}
		
		// 移動方向を設定
		this.m_advDir = movingDir;
		// The timer restarts, and Update's MOVE state starts interpolating on its next frame.
		this.m_movingSec = 0f;
		// The move has begun even if this frame's Update has already run, so no caller sees it as ended.
		this.m_moveEnd = false;
	}
	
	// カメラのTransformを渡す
	//! 親GameObjectをフィールドカメラオブジェクトを取得
	public Transform GetTransform()
	{
		// m_trans is created in Start, so this is unusable before Start has run.
		return this.m_trans.transform;
	}
	
	//! カメラの現在の回転を取得
	public Quaternion GetCameraRotation()
	{
		return this.m_trans.transform.localRotation;
	}
	
	//----------------------------------------
	// 内部比較用
	//----------------------------------------
	// 方向が移動前と移動後で異なる場合
	private bool m_changeDir = false;
	
	// 表示を計算しているかどうか
	private bool m_calcDispBlock = false;
	
	//----------------------------------------
	/**	@brief	表示ブロックの計算
	*/
	private void CalcDispBlockArea()
	{
		{
			// Uses the next point so the shown area fits the destination; outside a move, it
			// equals the current point.
			int x = this.m_nextPointX;
			int y = this.m_nextPointY;

    		if( m_map )m_map.CalcDispBlockArea( x, y );
		}
	}
	
	//------------------------------------------------------------
	/**	@brief	開始位置探索
	*/
	private MapBlockData CalcStartPoint(ref int startPointX, ref int startPointY)
	{
		// Scans x in the outer loop and y in the inner one; the first block with a matching
		// startId wins.
		if (this.m_map && this.m_map.GetMapBlockDataArray() != null ) {
			for (int ix=0; ix<this.m_map.mapWidth; ix++) {
				for (int iy=0; iy<this.m_map.mapHeight; iy++) {
					var blockData = this.m_map.GetMapBlockData(ix, iy);
					if (blockData != null) {
						if (blockData.startId == this.m_startId) {
							startPointX = ix;
							startPointY = iy;
							return blockData;
						}
					}
				}
			}
		}
		return null;
	}

	//! ポイント移動
	public void SetPoint(int x, int y, DungeonCameraDir dir = DungeonCameraDir.NONE)
	{
		// Setting next equal to current leaves no move pending.
		this.m_pointX = x;
		this.m_pointY = y;
		this.m_nextPointX = this.m_pointX;
		this.m_nextPointY = this.m_pointY;

		var blockData = this.m_map.GetMapBlockData(this.m_pointX, this.m_pointY);
		if (blockData != null) {
			this.m_nextPointX = this.m_pointX;
			this.m_nextPointY = this.m_pointY;
			
            // 自動で設定する場合は矢印から判定
            if (dir == DungeonCameraDir.NONE) {
                // 上下左右を判定
                var rot = BlockArrowAttrToCameraDir(blockData);
                // If the block has no arrow, the method logs and returns; the point is already
                // changed but the pose and current block data are not.
                if (rot == DungeonCameraDir.NONE) {
                    Debug.Log("ブロック情報に矢印がありません( " + this.m_pointX + "," + this.m_pointY + ")");
                    return;
                }
                this.m_cameraDir = rot;
            } else {
                this.m_cameraDir = dir;
            }
            
			// 移動
			this.CalcEndPosTarget( ref this.m_endPos, ref this.m_endTarget,
				this.m_pointX, (int)this.m_pointY);
			// Snaps straight to the pose, with no interpolation.
			this.m_trans.transform.position = this.m_endPos;
			this.m_trans.transform.LookAt(this.m_endTarget);
			
			// カメラを移動させる場合は、ほかのカメラが追従する
			if (this.m_isCameraMove) {
				this.transform.position = this.m_trans.transform.position;
				this.transform.localRotation = this.m_trans.transform.localRotation;
			}
			
			this.m_currentMapBlockData = blockData;
			
            // 表示するブロック更新
			this.CalcDispBlockArea();
			
			// In MOVE with no move pending, Update sets this back to true on the next frame.
			this.m_moveEnd = false;
			
			// バッチ更新
			this.m_map.updateTrans = true;
		}
    }
    
    //! ブロックの矢印情報からカメラの方向を算出
    public static DungeonCameraDir BlockArrowAttrToCameraDir(MapBlockData blockData) {
        if( null != blockData ){
            // Returns NONE when the block data is null.
            return (DungeonCameraDir)blockData.ArrowAttrToCameraDir();
        }
        return DungeonCameraDir.NONE;
    }
}
