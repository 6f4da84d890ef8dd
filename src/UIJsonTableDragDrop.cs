/*
 * Gives a character slot widget press-and-hold dragging and drop handling, with each character's
 * data held as a JsonTable. Init looks up the named children once. Update counts how long a press
 * lasts and, after m_dragStartTime seconds, places a tinted clone in the slot and moves this
 * object with the touch. On release this object returns to the clone's place and the clone is
 * destroyed; depending on what lies under the finger, the root menu may be asked to remove the
 * character. A drop on another slot asks the root menu to swap the data of both slots. This class
 * sets the root menu's selectChara and selectObj when a drag begins and clears selectChara on
 * release.
 */
using UnityEngine;
using System;

public class UIJsonTableDragDrop : MonoBehaviour {

	private bool m_initDone = false;		//!< 初期化完了フラグ
	private bool m_pressed = false;			//!< プレス状態
	private float m_pressTime = 0.0f;		//!< プレス時間
	private bool m_dragEnable = false;		//!< ドラッグ有効フラグ
	private GameObject m_idleObject = null;			//!< 入れ替え中アイドルオブジェクト
	private UIJsonTableDragDrop m_idleChara = null;		//!< アイドルUICharaDrogDrop
	private BoxCollider m_boxColider = null;			//!< ボックスコライダー
	private InputManager m_inputManager = null;		//!< InputManager
	private bool m_isDrag = false;					//!< ドラッグ中か

	private MyPageJsonTableDragDropMenuBase m_rootMenu = null;			//!< ルートメニュー

	private Chara2D m_chara2D = null;				//!< キャラクター2D
	private GameObject m_chara2DObj = null;			//!< キャラクター2Dオブジェクト
	private bool m_isChara2DObj = false;

	private GameObject m_emptyObj = null;				//!< 空オブジェクト
	private GameObject m_selectObj = null;			//!< 選択オブジェクト
	private GameObject m_postObj = null;				//!< ポストオブジェクト
	private GameObject m_statusObj = null;			//!< ステータスオブジェクト

	private UIWidget[] m_postWidgets;					//!< ポストオブジェクトのウィジェットリスト
	private int m_srcPostDepth;						//!< 元ポストデプス
	private int m_srcStatusDepth;						//!< 元ステータスデプス

	//@Attention マジックナンバー
	[SerializeField]
	private Vector2 m_dragOffset = new Vector2( -10.0f, 10.0f );	//!< ドラッグオフセット

	/// <summary>
	/// Target of the SendMessage calls whose method names are the three strings below; this
	/// GameObject is passed along. The call is skipped for a null target or a null or empty name,
	/// and a missing receiver method gives no error.
	/// </summary>
	public GameObject buttonMesasgeTarget = null;

	public string PressFunctionName = null;
	public string ReleaseFunctionName = null;
	public string ClickFunctionName = null;

	[SerializeField]
	private GameObject m_dragObjectParent = null;	//!< ドラッグオブジェクトの親

	[SerializeField]
	private bool m_isFriend = false;				//!< フレンドか

	[SerializeField]
	private bool m_is_leader = false;				//!< リーダーか

	[SerializeField]
	private int m_charaIndex = -1;					//!< キャラクターインデックス

	[SerializeField]
	private int m_formationNo = -1;					//!< フォーメーション番号

	
	private JsonTable m_charaData = null;			//!< キャラデータ

	/// <summary>
	/// Seconds of holding before the drag begins. The comparison is strict, so with 1.0 dragging
	/// starts on the first frame whose summed time exceeds 1.0.
	/// </summary>
	[SerializeField]
	private float m_dragStartTime = 1.0f;			//!< ドラッグ開始時間

	[SerializeField]
	private Color m_idleColor = Color.gray;			//!< ドラッグ中のアイドルカラー

	/// <summary>
	/// Depth of the dragged Chara2D. Post widgets are put one higher and the status widget two
	/// higher, so 20 yields 20, 21 and 22.
	/// </summary>
	[SerializeField]
	private int m_dragDepth = 20;						//!< ドラッグ中のデプス

	/**
	 *  ルートメニュー
	 */
	public MyPageJsonTableDragDropMenuBase rootMenu
	{
		get{ return m_rootMenu; } 
		set{ m_rootMenu = value; }
	}

	/**
	 *  chara2D取得
	 */
	public Chara2D chara2D
	{
		get{ return m_chara2D; }
	}

	/**
	 *  chara2DObj取得
	 */
	public GameObject chara2DObj
	{
		get{ return m_chara2DObj; }
	}

	/**
	 *  isChara2DObj取得
	 */
	public bool isChara2DObj
	{
		get{ return m_isChara2DObj; }
		set{ m_isChara2DObj = value; }
	}

	/**
	 *  emptyObj取得
	 */
	public GameObject emptyObj
	{
		get{ return m_emptyObj; }
	}
	
	/**
	 *  selectObj取得
	 */
	public GameObject selectObj
	{
		get{ return m_selectObj; }
	}

	/**
	 *  postObj取得
	 */
	public GameObject postObj
	{
		get{ return m_postObj; }
	}

	/**
	 *  statusObj取得
	 */
	public GameObject statusObj
	{
		get{ return m_statusObj; }
	}

	/**
	 *  ドラッグオブジェクトの親設定
	 */
	public GameObject dragObjectParent
	{
		set{ m_dragObjectParent = value; }
		get{ return m_dragObjectParent; } 
	}

	/**
	 *  フレンドか設定
	 */
	public bool isFriend
	{
		set{ m_isFriend = value; }
		get{ return m_isFriend; }
	}

	/**
	 *  リーダーフラグ
	 */
	public bool is_leader
	{
		set{ m_is_leader = value; }
		get{ return m_is_leader; }
	}

	/**
	 *  デプス
	 */
	public int depth
	{
		// Init runs first so the Chara2D lookup is done even before Awake. When there is no
		// Chara2D child, the getter returns 0 and the setter has no effect.
		get
		{
			this.Init();
			if( m_chara2D )
			{
				return m_chara2D.depth;
			}
			return 0;
		}
		set
		{
			this.Init();
			if( m_chara2D )
			{
				m_chara2D.depth = value;
			}
		}
	}

	/**
	 *  キャラクターデータ
	 */
	public JsonTable charaData
	{
		set{ m_charaData = value; }
		get{ return m_charaData; } 
	}

	/**
	 *  キャラクターインデックス設定
	 */
	public int charaIndex
	{
		// Each assignment, repeated values included, triggers SetCharaData. Without a root menu
		// only the field is stored.
		set
		{
			m_charaIndex = value;
			SetCharaData();
		}
		get{ return m_charaIndex; } 
	}

	/**
	 *  フォーメーション番号設定
	 */
	public int formationNo
	{
		set
		{ 
			m_formationNo = value;
			SetCharaData();
		}
		get{ return m_formationNo; } 
	}

	/**
	 *  ドラッグデプス設定
	 */
	public int dragDepth
	{
		set{ m_dragDepth = value; }
		get{ return m_dragDepth; } 
	}

	/**
	 *  ドラッグ開始時間設定
	 */
	public float dragStartTime
	{
		set{ m_dragStartTime = value; }
		get{ return m_dragStartTime; } 
	}

	/**
	 *  初期化処理
	 */
	private void Init()
	{
		// Children are looked up by the exact names chara2D, empty, select, post and status; any
		// absent child leaves its field null.
		if( !m_initDone )
		{		
			//!< キャラオブジェクト
			Transform transCharaObj = this.gameObject.transform.Find("chara2D");
			if( transCharaObj != null )
			{
				this.m_chara2DObj = transCharaObj.gameObject;
			}


			Transform transEmptyObj = this.gameObject.transform.Find("empty");
			if( transEmptyObj != null )
			{
				this.m_emptyObj = transEmptyObj.gameObject;
			}

			Transform transSelectObj = this.gameObject.transform.Find("select");
			if( transSelectObj != null )
			{
				this.m_selectObj = transSelectObj.gameObject;
			}

			Transform transPostObj = this.gameObject.transform.Find("post");
			if( transPostObj != null )
			{
				this.m_postObj = transPostObj.gameObject;
				if( m_postObj )
				{
					m_postWidgets = m_postObj.GetComponentsInChildren<UIWidget>();
				}
			}

			Transform transStatusObj = this.gameObject.transform.Find("status");
			if( null != transStatusObj )
			{
				this.m_statusObj = transStatusObj.gameObject;
			}

			//!< キャラ2Dがあるなら
			if( m_chara2DObj )
			{
				//!< Chara2Dへの参照取得
				m_chara2D = m_chara2DObj.GetComponent<Chara2D>();

				//!< Chara2Dがあるなら
				if( m_chara2D != null )
				{
					if( m_charaData != null )
					{
						// The resource name is read from the table's resource_name entry, and the
						// load happens only if charaData is set before the first Init. Later
						// assignments do not load anything here.
						m_chara2D.RequestLoad( Common.GlobalWork.GetCharaResourcePath( m_charaData.GetString("resource_name"), CharaResourceKind.IMAGE_S ) );
					}
				}
			}
			m_boxColider = this.GetComponent<BoxCollider>();
			m_inputManager = SystemManager.Instance.GetInputManager();
		}
		m_initDone = true;
	}


	void Awake()
	{
		this.Init();
	}

	/**
	 *  スタート
	 */
	void Start ()
	{
		m_pressed = false;
		m_pressTime = 0.0f;
	}

	/**
	 *  更新
	 */
	private void Update () 
	{
		do
		{
			if( !m_pressed )
			{
				break;
			}

			// Press time grows only while pressed, and OnPress sets it to zero on press and on
			// release, so a hold never inherits earlier time.
			m_pressTime += Time.deltaTime;

			//!< ドラッグ開始時間が過ぎたら
			if( m_pressTime > m_dragStartTime )
			{
				//!< キャラデータか、フレンドなら
				if( m_charaData != null || m_isFriend )
				{
					//!< ルートメニューなしか、選択キャラだったら
					if( null == m_rootMenu || m_rootMenu.IsSelectChara( this ) )
					{
						m_dragEnable = true;

						//!< アイドルが生成されていなかったら
						if( m_idleObject == null )
						{
							//!< ドラッグ中 
							m_idleObject = GameObject.Instantiate( this.gameObject ) as GameObject;
							// The clone copies this object's parent, position and scale so it
							// remains in the slot. It still has an active collider, because this
							// object's collider is disabled only further down.
							m_idleObject.transform.parent = this.gameObject.transform.parent;
							m_idleObject.transform.position = this.gameObject.transform.position;
							m_idleObject.transform.localPosition = this.gameObject.transform.localPosition;
							m_idleObject.transform.localScale = this.gameObject.transform.localScale;
							
							//! ドラッグ中オブジェクトの調整
							m_idleChara = m_idleObject.GetComponent<UIJsonTableDragDrop>();

							if( m_idleChara )
							{
								// The property setters each call SetCharaData on the clone, so the
								// root menu receives two requests to set the clone's data.
								m_idleChara.m_isFriend = m_isFriend;
								m_idleChara.m_rootMenu = m_rootMenu;
								m_idleChara.charaIndex = m_charaIndex;
								m_idleChara.formationNo = m_formationNo;
								if( m_idleChara.m_chara2D )
								{
									if( null != m_idleChara.m_chara2D.texture )
									{
										m_idleChara.m_chara2D.texture.color = m_idleColor;
									}
								}
								if( m_idleChara.m_selectObj )
								{
									m_idleChara.m_selectObj.SetActive(true);
								}

								if( m_rootMenu )
								{
									// From here the root menu treats the clone as both selected
									// character and selected object. The release path hides its
									// select marker and clears selectChara.
									m_rootMenu.selectChara = m_idleChara;
									m_rootMenu.selectObj = m_idleObject;
								}
							}
							// The clone exists before this depth change, so it holds the original
							// depth that OnPress(false) copies back.
							this.depth = m_dragDepth;
							if( m_postObj )
							{
								if( m_postWidgets != null )
								{
									int selfWidgetMaxDepth = 0;
									for( int i = 0; i < m_postWidgets.Length; i++ )
									{
										if( selfWidgetMaxDepth < m_postWidgets[i].depth ) selfWidgetMaxDepth = m_postWidgets[i].depth;
									}
									m_srcPostDepth = selfWidgetMaxDepth;
									for( int i = 0; i < m_postWidgets.Length; i++ )
									{
										m_postWidgets[i].depth = m_dragDepth + 1;
									}
									
									if( m_statusObj != null )
									{
										UIWidget widget = m_statusObj.GetComponent<UIWidget>();
										if( widget != null )
										{
											m_srcStatusDepth = widget.depth;
											widget.depth = m_dragDepth + 2;
										}
									}
								}
							}

							if( m_boxColider != null )
							{
								// Turning the collider off keeps the dragged object from catching
								// the UI raycast. UICamera.currentTouch.current then names
								// whatever is under it, such as another slot or the clone.
								m_boxColider.enabled = false;
							}

							if( m_dragObjectParent != null )
							{
								// Reparenting happens before SendStartDrag, so a set drag parent
								// receives the start message. SendEndDrag is called before the
								// parent is restored, so the end message goes to the same object.
								this.gameObject.transform.parent = m_dragObjectParent.transform;
							}

							//!< ドラッグ開始を通知
							SendStartDrag();
							m_isDrag = true;
						}

						//!< タッチ位置に配置
						Vector2 touchPos = m_inputManager.GetTouchPositionScreen();
						// The local position becomes the screen touch position plus m_dragOffset,
						// with z kept. Using the default (-10, 10), a touch at (200, 300) gives
						// (190, 310).
						Vector3 localPos = this.gameObject.transform.localPosition;
						localPos.x = touchPos.x + m_dragOffset.x;
						localPos.y = touchPos.y + m_dragOffset.y;
						this.gameObject.transform.localPosition = localPos;

						break;
					}
				}
			}
		}while(false);
	}

	/**
	 *  遅延更新...
	 */
	private void LateUpdate()
	{
		// Resetting the flag here and not in OnPress(false) leaves it true until this frame ends.
		// That way OnClick still skips the click after a drag, and OnDrop on the target still
		// finds the dragged character drag-enabled.
		do
		{		
			//!< 押されていない場合
			if( !m_pressed )
			{
				//!< ドラッグ無効に
				m_dragEnable = false;
				break;
			}
		}while(false);
	}

	/**
	 *  キャラクターがクリックされたら
	 */
	private void OnClick()
	{
		do{
			if( !enabled ) break;

			if( !m_initDone ) Init();

			//!< ドラッグが有効でないときのみ
			if( false == m_dragEnable )
			{			
				if( buttonMesasgeTarget && false == String.IsNullOrEmpty(ClickFunctionName) )
				{
					buttonMesasgeTarget.SendMessage(ClickFunctionName, this.gameObject, SendMessageOptions.DontRequireReceiver );
				}
			}
		}while(false);
	}

	/**
	 *  キャラクターが押されたら
	 */
	private void OnPress( bool pressed )
	{
		do{
			if( !enabled ) break;

			m_pressed = pressed;
			m_pressTime = 0.0f;
			
			//!< 離すと
			if( !pressed )
			{
				if( buttonMesasgeTarget && false == String.IsNullOrEmpty(ReleaseFunctionName) )
				{
					buttonMesasgeTarget.SendMessage(ReleaseFunctionName, this.gameObject, SendMessageOptions.DontRequireReceiver );
				}
				// Saved before m_isDrag is reset, because the removal check below depends on
				// whether a drag happened.
				bool wasDrag = m_isDrag;
				if( m_isDrag )
				{
					//!< ドラッグ終了を通知
					SendEndDrag();
					m_isDrag = false;
				}
				
				//!< ドラッグ中のオブジェクトがあるなら
				if( m_idleObject != null )
				{
					//!< 親と座標を戻す
					this.gameObject.transform.parent = m_idleObject.transform.parent;
					this.gameObject.transform.localPosition = m_idleObject.transform.localPosition;
					// The unmoved clone supplies the parent, local position and original depth to
					// return to.
					if( m_idleChara )
					{
						this.depth = m_idleChara.depth;
					}
					if( m_postObj )
					{
						if( m_postWidgets != null )
						{
							for( int i = 0; i < m_postWidgets.Length; i++ )
							{
								m_postWidgets[i].depth = m_srcPostDepth;
							}
							if( m_statusObj != null )
							{
								UIWidget widget = m_statusObj.GetComponent<UIWidget>();
								if( widget != null )
								{
									widget.depth = m_srcStatusDepth;
								}
							}
						}
					}
					
					//!< ドラッグ中のオブジェクトを削除
					m_idleChara = null;
					// Destruction takes effect at the end of the frame. The reference is cleared
					// at once, so a later drag creates a fresh clone.
					GameObject.Destroy( m_idleObject );
					m_idleObject = null;
				}

				if( m_boxColider != null )
				{
					m_boxColider.enabled = true;
				}

				//!< ルートメニューがあるなら
				if( m_rootMenu && m_rootMenu.selectChara != null )
				{
					// selectChara is normally the clone. Its select marker is turned off and the
					// reference cleared, so the menu no longer points at the object being
					// destroyed.
					if( m_rootMenu.selectChara && m_rootMenu.selectChara.m_selectObj )
					{
						m_rootMenu.selectChara.m_selectObj.SetActive(false);
					}
					m_rootMenu.selectChara = null;
				}

				// A drag released over nothing, or over an object without UIJsonTableDragDrop,
				// removes the character. A release over any slot, this one included, keeps it.
				// Friends without charaData and slots with a negative formationNo are never removed
				// here.
				if( wasDrag && m_charaData != null && m_formationNo >= 0 )
				{
					bool isRemove = false;

					if( null == UICamera.currentTouch )
					{
						isRemove = true;
					}
					else if( null == UICamera.currentTouch.current )
					{
						isRemove = true;
					}
					else if( null == UICamera.currentTouch.current.GetComponent<UIJsonTableDragDrop>() )
					{
						isRemove = true;
					}
				
					if( isRemove && m_rootMenu ) m_rootMenu.RemoveChara(this);
				}
			}
			else
			{
				//!< ボタンメッセージの押下送信
				if( buttonMesasgeTarget && false == String.IsNullOrEmpty(PressFunctionName) )
				{
					buttonMesasgeTarget.SendMessage(PressFunctionName, this.gameObject, SendMessageOptions.DontRequireReceiver );
				}
				
				//!< ドラッグ無効に
				m_dragEnable = false;
			}
		}while(false);
	}

	/**
	 *  キャラクターがドラッグされたら
	 */
	private void OnDrag( Vector2 delta )
	{
		//!< ドラッグ時選択オブジェクトをセット
		do{
			if( !enabled ) break;

			if( !m_initDone ) Init();

			//!< ドラッグが有効なときのみ
			if( m_dragEnable )
			{
				//!< ルートメニューがあるなら
				if( m_rootMenu )
				{
					// The root menu is informed only on a change of hovered object. selectObj
					// starts as the clone in the original slot, so nothing is reported until the
					// touch moves off it, and empty space is reported as null.
					if( UICamera.currentTouch != null && m_rootMenu.selectObj != UICamera.currentTouch.current )
					{
						m_rootMenu.selectObj = UICamera.currentTouch.current;
						if( null != UICamera.currentTouch.current )
						{
							UIJsonTableDragDrop dstDrogChara = UICamera.currentTouch.current.GetComponent<UIJsonTableDragDrop>();
							if( null != dstDrogChara )
							{ 
								m_rootMenu.SelectDrogChara( dstDrogChara, m_idleChara );
							}
							else
							{
								m_rootMenu.SelectDrogChara( null, m_idleChara );
							}
						}
						else
						{
							m_rootMenu.SelectDrogChara( null, m_idleChara );
						}
					}
				}
			}
		}while(false);
	}

	/**
	 *  キャラクターにドロップされたら
	 */
	private void OnDrop( GameObject drag )
	{
		do{
			if( !enabled ) break;

			if( !m_initDone ) Init();

			//!< ドラッグオブジェクトがあるなら
			if( null != drag )
			{
				//!< ドロップされたキャラクター取得
				UIJsonTableDragDrop dragDropChara = drag.GetComponent<UIJsonTableDragDrop>();

				if( dragDropChara != null && dragDropChara.m_dragEnable && m_rootMenu )
				{
					//!< ルートメニューが有効なら
					if( m_rootMenu.EnableSwapChara( this, dragDropChara ) )
					{
						//!< キャラデータ入れ替え
						m_rootMenu.SwapCharaData( this, dragDropChara );

						//!< キャラクターデータをセット
						SetCharaData();
						dragDropChara.SetCharaData();
			
						//!< ドラッグ＆ドロップメニューにリセット通知
						SendResetMenu();
					}
				}
			}
		}while(false);
	}

	/** 
	 * サスペンド状態でポーズする
	 */
	public void OnApplicationPause( bool paused ) 
	{
		// When the app is suspended during a drag, the release path runs, removing the clone and
		// returning this object to its slot.
		if( paused )
		{
			if( m_isDrag )
			{
				OnPress( false );
			}
		}
	}

	/**
	 *  キャラクターデータ設定
	 */
	public void SetCharaData()
	{
		if( m_rootMenu )
		{
			m_rootMenu.SetCharaData( this );
		}
	}

	/**
	 *  ドラッグ＆ドロップメニューにリセットを通知
	 */
	private void SendResetMenu()
	{
		// Goes only to the current parent, so a parent is required, or this line throws. A parent
		// without ResetMenuFromChild ignores the message.
		this.gameObject.transform.parent.gameObject.SendMessage( "ResetMenuFromChild",SendMessageOptions.DontRequireReceiver );
	}

	/**
	 *  ドラッグ＆ドロップメニューにドラッグ開始を通知
	 */
	private void SendStartDrag()
	{
		this.gameObject.transform.parent.gameObject.SendMessage( "StartDragFromChild",SendMessageOptions.DontRequireReceiver );
	}

	/**
	 *  ドラッグ＆ドロップメニューにドラッグ終了を通知
	 */
	private void SendEndDrag()
	{
		this.gameObject.transform.parent.gameObject.SendMessage( "EndDragFromChild",SendMessageOptions.DontRequireReceiver );
	}

	/**
	 *  スワイプ開始を親から通知
	 */
	private void StartSwipeFromParent()
	{
		//!< もし選択中なら解除
		if( m_pressed )
		{
			// A swipe signalled by the parent ends an ongoing press through the usual release
			// path, which stops any drag and sends the release message.
			OnPress( false );
		}
	}
}
