/*
 * Scrolls a menu along one axis with drag input and momentum, and shows only the listed children
 * whose box colliders fall in a clipping area. Start records the starting local position and
 * fetches the input manager. Each Update reads the touch, moves m_scrollValue and m_speed, clamps
 * the value, toggles each listed child's active state, collider and button message, and then sets
 * this object at the starting position plus the scroll value. The child list starts empty, so
 * nothing is clipped until ChildObjectFind or ChildObjectFindNum fills it.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------------------------------
// スクロールメニュー
//----------------------------------------------
public class UIScrollClippingMenu : MonoBehaviour
{
    public enum Direction 
	{
        Horizontal,     // 横
        Vertical        // 縦
    };

    [SerializeField]
    private Direction m_dir = Direction.Vertical;    // スクロール方向  
	[SerializeField]
    private Rect m_rect;                            // スクロール範囲
	[SerializeField]
    private float m_scrollAttenuation = 0.9f;       // 減衰率
    private float m_speed;                          // 速度
	[SerializeField]
    private float m_scrollSpace;                    // 移動範囲
	[SerializeField]
    private float m_scrollValue;                    // 現在値
    private InputManager m_inputManager;            // インプットマネージャ
	[SerializeField]
    private bool m_enable = true;                   // 動作フラグ
	private bool m_isScroll;						// スクロール中かどうか
	[SerializeField]
    private float m_scrollThresholdSpeed = 4.0f;    // スクロールしている中とみなす閾値

	[SerializeField]
	private bool m_isVariableHeight;				//　上下にfooterUp,footerDownから伸びるかどうか
	[SerializeField]
	private float m_variableOffsetHeight = 1.0f;	//　上下にfooterUp,footerDownから伸びる場合にのみ有効となるメニューサイズ微調整値
	[SerializeField]
	private bool m_isSetVariableOffset;				//　メニュー画面サイズをオフセットの分上下に広げるかどうか
	private Vector2 m_initPos = new Vector2 ();

	private List<UIScrollClippingMenuObject> m_childObjectList = new List<UIScrollClippingMenuObject>();

	private class UIScrollClippingMenuObject
	{
		public BoxCollider m_boxColider = null;
		public UIButtonMessage m_buttonMassage = null;
		public GameObject m_gameObject = null;
	};

    //--------------------------------------------
    // アクセサ
    //--------------------------------------------
    public Rect rect            
    {
        get { return m_rect; }
        set { m_rect = value; }
    }
    public float rect_width
    {
        get { return m_rect.width; }
        set { m_rect.width = value; }
    }
    public float rect_height
    {
        get { return m_rect.height; }
        set { m_rect.height = value; }
    }
    public float rect_x
    {
        get { return m_rect.x; }
        set { m_rect.x = value; }
    }
    public float rect_y
    {
        get { return m_rect.y; }
        set { m_rect.y = value; }
    }
    public float scrollValue    
    {
        get { return m_scrollValue; }
        set 
		{
            m_scrollValue = value;
            m_speed = 0.0f;
        }
    }
    public float scrollSpace    
    {
        get { return m_scrollSpace; }
        set { m_scrollSpace = value; }
    }
    public float scrollAttenuation  
    {
        get { return m_scrollAttenuation; }
        set { m_scrollAttenuation = value; }
    }
    public bool enable  
    {
        get { return m_enable; }
        set { m_enable = value; }
    }
	public bool isVariableHeight
	{
		get { return m_isVariableHeight; }
		set { m_isVariableHeight = value; }
	}
	public float variableOffsetHeight
	{
		get { return m_variableOffsetHeight; }
		set { m_variableOffsetHeight = value; }
	}
	public bool isSetVariableOffset
	{
		get { return m_isSetVariableOffset; }
		set { m_isSetVariableOffset = value; }
	}

	/// <summary>
	/// Computes the same range Update clamps to: m_scrollSpace minus twice the screen menu offset
	/// times m_variableOffsetHeight. Example: space 300, offset 100, factor 1 gives 100, so true;
	/// offset 200 gives -100, so false.
	/// </summary>
	public bool isVariableScrool()
	{
		float vari_scroll_range = m_scrollSpace;
		if(m_isVariableHeight)
		{
			vari_scroll_range -= (SystemManager.Instance.GetScreenMenuOffsetY() * 2.0f) * m_variableOffsetHeight;
		}

		if(vari_scroll_range > 0.0f)
		{
			return true;
		}
		return false;
	}
	
    // Use this for initialization
    void Start()
    {
        m_inputManager = SystemManager.Instance.GetInputManager();
		// Update rebuilds localPosition from this base every frame, so moving the transform after
		// Start is overwritten.
		m_initPos.x = gameObject.transform.localPosition.x;
		m_initPos.y = gameObject.transform.localPosition.y;
    }

    // Update is called once per frame
    void Update()
    {
		// True only when a press lands inside the menu area this frame. The early return below
		// checks the component's own enabled flag; m_enable, tested later, only stops the scroll
		// motion while clamping, clipping and positioning still run.
		bool m_hit_flag = false;
        // リターン
		if(!enabled || !(m_inputManager.enabled)){ return; }

		//スクロール可能領域確認
		
		//自動で領域設定をした場合のオフセット
		float variable_range = 0.0f;
		//元のレンダーテクスチャ領域をコピー
		float height_original = m_rect.height;
		//スクロールできる範囲
		float space_original = m_scrollSpace;
		
		//必要に応じて領域設定をする場合
		if(m_isVariableHeight)
		{
			// The touch area grows by variable_range above and below and the scroll range shrinks
			// by the same total. Example: height 400, offset 50, factor 1 gives an area 500 high
			// and a range of m_scrollSpace - 100.
			variable_range = (SystemManager.Instance.GetScreenMenuOffsetY() * m_variableOffsetHeight);
			height_original = m_rect.height + (variable_range * 2.0f);
			space_original = m_scrollSpace - (variable_range * 2.0f);
		}

		if(m_inputManager.IsPress() != 0)
		{	
	        Vector2 point = m_inputManager.GetTouchPositionScreen ();
			Rect origin_rect = new Rect (m_rect.x - m_rect.width * 0.5f, m_rect.y - height_original * 0.5f, m_rect.width, height_original);
	        if (origin_rect.Contains (point))
	        {
				m_hit_flag = true;
			}
		}

		if(enable)
        {
			if( m_hit_flag )
			{
				// タッチ情報
				float deltaDistance = 0.0f;		// タッチ差分
	            if (m_dir == Direction.Vertical)
	            {
	                deltaDistance = m_inputManager.GetTouchDeltaPositionRate().y;
	            }
	            else
	            {
	                deltaDistance = m_inputManager.GetTouchDeltaPositionRate().x;
	            }
	            // Each drag delta is also added to the speed, so on release the built-up speed
	            // keeps the menu moving as momentum.
	            m_speed = m_speed + deltaDistance;
	            m_scrollValue = m_scrollValue + deltaDistance;
			}
            else
            {
                // With no touch the value coasts by the speed: at 0.9 a speed of 10 moves 10, then
                // 9, then 8.1 per frame.
                m_scrollValue = m_scrollValue + m_speed;
            }
            m_speed *= m_scrollAttenuation;
        }

		// スクロール判定
		if( Mathf.Abs(m_speed) > m_scrollThresholdSpeed )
		{
			// While a touch stays on the menu and the speed drops, m_isScroll keeps its previous
			// value, so a slowed drag still counts as scrolling.
			m_isScroll = true;
		}
		else if( !m_hit_flag )
		{
			m_isScroll = false;
		}

		// スクロール終点
        if (m_scrollValue > space_original)
		{
            // When space_original is negative this sets a negative value, which the start clamp
            // below raises to zero.
            m_scrollValue = space_original;
			m_speed = 0.0f;
        }
		// スクロール始点
        if (m_scrollValue < 0.0f)
        {
			m_scrollValue = 0.0f;
			m_speed = 0.0f;
		}
		// ヒットチェック
		foreach( UIScrollClippingMenuObject item in m_childObjectList )
        {
			if( item.m_boxColider != null )
			{
				Vector3 bokCenter = item.m_boxColider.center;
				Vector3 boxSize = item.m_boxColider.size;
	            Transform hitTransform = item.m_boxColider.gameObject.transform;
				
				// Clipping area in this object's local space: the centred rect minus the starting
				// position, shifted against the scroll value so it stays over the same screen area
				// while the object moves. Example: a 200 by 400 rect at the origin with scroll 50
				// spans y -250 to 150.
				Rect mMenuRect = new Rect( m_rect.x - m_rect.width * 0.5f - m_initPos.x, m_rect.y - height_original * 0.5f - (m_initPos.y + variable_range), m_rect.width, height_original );
				if( m_dir == Direction.Vertical )
				{
					mMenuRect.y -= m_scrollValue;
				}
				else
				{
	                mMenuRect.x -= m_scrollValue;
				}

				// A collider with no width or height cannot be placed in the area, so its object
				// is hidden.
				if( boxSize.x <= 0.0f || boxSize.y <= 0.0f )
				{
					item.m_gameObject.SetActive( false );
				}
				else
				{
					// 親の親の位置
					Vector3 HitPosOffset = hitTransform == transform ? Vector3.zero : hitTransform.localPosition;
					// 親の親の大きさ
					Vector3 HitScaleOffset = hitTransform == transform ? Vector3.one : hitTransform.localScale;
					// 自身の親から最上位まで確認
					Transform nextParentTransform = hitTransform == transform ? transform : hitTransform.parent;
					// Adds each ancestor's local scale and position up to, but excluding, this
					// object; rotation is ignored. A collider on this object itself uses its
					// own local space.
					for( ; nextParentTransform.gameObject != gameObject; nextParentTransform = nextParentTransform.parent )
					{
						// 位置計算
						HitPosOffset = Vector3.Scale( HitPosOffset, nextParentTransform.localScale ) + nextParentTransform.localPosition;
						// 大きさ計算
						HitScaleOffset = Vector3.Scale( HitScaleOffset, nextParentTransform.localScale );
					}
						
					// Example: collider centre (0,0) size (100,40) on a child at (10,0) under a
					// parent at (0,50) with scale 2 gives offset (20,50), scale 2, a 200 by 80 box
					// and a rect corner at (-80,10).
					Vector2 m_hitBoxSize = new Vector2( boxSize.x * HitScaleOffset.x, boxSize.y * HitScaleOffset.y );
						
					Rect m_hitRect = new Rect( bokCenter.x * HitScaleOffset.x - (m_hitBoxSize.x * 0.5f) + HitPosOffset.x,
					                           bokCenter.y * HitScaleOffset.y - (m_hitBoxSize.y * 0.5f) + HitPosOffset.y,
					                           m_hitBoxSize.x,
					                           m_hitBoxSize.y );

				    // 描画チェック
					if( Common.Utility.HitRect( mMenuRect, m_hitRect ) )
					{
						item.m_gameObject.SetActive( true );
					}
					else
					{
						item.m_gameObject.SetActive( false );
					}
				}
				
				// 当たり判定
				if( m_isScroll )
				{
					// Colliders and button messages are off while the menu moves, so items cannot
					// be pressed during a scroll.
					item.m_boxColider.enabled = false;
				}
				else
				{
					item.m_boxColider.enabled = true;
				}
			}
			
			// マウスイベント・デバッグ用
			if( item.m_buttonMassage != null )
			{
				if( m_isScroll )
				{
					item.m_buttonMassage.enabled = false;
				}
				else
				{
					item.m_buttonMassage.enabled = true;
				}
			}
        }

        // 現在値を設定
		if( m_dir == Direction.Vertical )
		{
			// 可変値の範囲指定であり、中央に配置する場合
			if(m_isVariableHeight && m_isSetVariableOffset)
			{	
				// Adds variable_range on top of the start and scroll values, shifting the whole
				// menu up by that amount.
				gameObject.transform.localPosition = new Vector3( m_initPos.x, m_initPos.y + m_scrollValue + variable_range, 0.0f );
			}
			else
			{
				gameObject.transform.localPosition = new Vector3( m_initPos.x, m_initPos.y + m_scrollValue, 0.0f );
			}
		}
		else
		{
			gameObject.transform.localPosition = new Vector3( m_initPos.x + m_scrollValue, m_initPos.y, 0.0f );
		}
    }

	//----------------------------------------------
	// 子オブジェクトの検索
	public void ChildObjectFind()
	{
		// GetComponentsInChildren includes this object and every depth, inactive objects
		// included, so items hidden by Update are found again if this is called again.
		m_childObjectList.Clear();
		
		Transform[] childTransform = gameObject.GetComponentsInChildren<Transform>( true );
        // 自分と孫まで
		foreach( Transform item in childTransform )
        {
            // collider
			BoxCollider col = item.gameObject.GetComponent<BoxCollider>();
			if( col )
            {
                // buttonmsg
				UIButtonMessage btnm = item.gameObject.GetComponent<UIButtonMessage>();
                // オブジェクト
				GameObject obj = item.gameObject;
				// マネージャに追加
				UIScrollClippingMenuObject addObject = new UIScrollClippingMenuObject();
				addObject.m_boxColider = col;
				addObject.m_buttonMassage = btnm;
				addObject.m_gameObject = obj;
				// Children without a UIButtonMessage are listed with a null one, which Update
				// skips.
				m_childObjectList.Add( addObject );
            }
        }
	}

	// 子オブジェクトの初期化
	public void ChildObjectClear()
	{
		// With an empty list Update stops toggling children, so each keeps its last active and
		// collider state.
		m_childObjectList.Clear();
	}

	/// <summary>
	/// Same search as ChildObjectFind but stops after num collider objects, in the order
	/// GetComponentsInChildren returns them; num of zero or less leaves the list empty.
	/// </summary>
	public void ChildObjectFindNum( int num )
	{
		int objectNum = 0;
		
		m_childObjectList.Clear();
		
		Transform[] childTransform = gameObject.GetComponentsInChildren<Transform>( true );
        // 自分と孫まで
		foreach( Transform item in childTransform )
        {
            // collider
			BoxCollider col = item.gameObject.GetComponent<BoxCollider>();

			if( objectNum >= num )
			{
				break;
			}

			if( col )
            {
                // buttonmsg
				UIButtonMessage btnm = item.gameObject.GetComponent<UIButtonMessage>();
                // オブジェクト
				GameObject obj = item.gameObject;
				// マネージャに追加
				UIScrollClippingMenuObject addObject = new UIScrollClippingMenuObject();
				addObject.m_boxColider = col;
				addObject.m_buttonMassage = btnm;
				addObject.m_gameObject = obj;
				m_childObjectList.Add( addObject );
				objectNum++;
            }
        }
	}
}
