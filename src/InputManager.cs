/*
 * Polls Unity input once per frame into a bit mask and derives trigger, repeat and release masks
 * by comparing it with the previous frame's mask. Axes, Fire buttons, the Android back key, the
 * first touch and, in the editor, the left mouse button all set bits in the same mask, so a drag
 * counts as a direction press. Update must run once per frame before any query; the query methods
 * only read the stored state. Touch positions can also be read in base-resolution units, either
 * from the bottom-left corner or from the screen centre with aspect correction.
 */
using UnityEngine;
///==============================================================================================
///! 入力管理
public class InputManager
{
	#region Variable

	/// <summary>
	/// Bits: 1 positive horizontal, 2 negative horizontal, 4 positive vertical, 8 negative
	/// vertical, 16 Fire1, 32 Android back, 128 debug sub button.
	/// </summary>
	private int		m_press;
	private int		m_trigger;
	private int		m_repeat;
	private int		m_release;
	/// <summary>
	/// Mask of the previous Update, used to split the current mask into trigger, repeat and
	/// release.
	/// </summary>
	private int		m_old;
	private float	m_axisHorizontal;
	private float	m_axisVertical;	

	private Vector2	m_touchStartPos;
	private Vector2 m_touchNowPos;
	private Vector2 m_touchDeltaPos;

	private bool	m_enabled;

	/// <summary>
	/// Factors that stretch one axis when the screen aspect differs from the base aspect; only the
	/// Screen position getters use them.
	/// </summary>
	float screenRateW = 1f;
	float screenRateH = 1f;
   
	#endregion
	// ■コンストラクタ
	public InputManager()
	{
		m_press = 0;
		m_trigger = 0;
		m_repeat = 0;
		m_release = 0;
		m_old = 0;

		m_touchStartPos = Vector2.zero;
		m_touchNowPos = Vector2.zero;
		m_touchDeltaPos = Vector2.zero;
	
		m_enabled = true;

		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		// Example: rate 1.333 against baseRate 1.5 takes the last branch, giving screenRateH = 1.5
		// / 1.333 = 1.125 and screenRateW = 1.
		float rate = screenWidth / screenHeight;
		float baseRate = SystemManager.Instance.GetBaseScreenWidth() / SystemManager.Instance.GetBaseScreenHeight();

		if( rate == baseRate ) 
		{
			screenRateW = 1f;
			screenRateH = 1f;
		}
		else if( rate > baseRate ) 
		{
			screenRateW = rate / baseRate;
			screenRateH = 1f;
		}
		else {
			screenRateW = 1f;
			screenRateH = baseRate / rate;
		}
	}

	// ■入力を有効化
	public bool enabled
	{
		get{ return m_enabled; }
		set{ m_enabled = value; }
	}

	// ■更新
	public void Update()
	{
		updateKey();
		// Example: old 1 and press 17 give trigger 16 (Fire1 newly down), repeat 1 and release 0.
		m_trigger = m_press & ~m_old;
		m_repeat = m_press & m_old;
		m_release = ~m_press & m_old;
		// The masks must be derived before m_old takes the new mask, or every press would read as
		// a repeat.
		m_old = m_press;
	}

	// ■キー更新
	private void updateKey()
	{
		// Cleared first, so with input disabled every held bit shows as released on this Update.
		m_press	= 0;
		if( m_enabled == false )
		{
			return;
		}
		
		// キーの取得
		m_axisHorizontal = Input.GetAxis( "Horizontal" );
		m_axisVertical = Input.GetAxis( "Vertical" );
		// Any nonzero axis value sets a bit; the sign picks which of the pair.
		if( Mathf.Abs( m_axisHorizontal ) > 0 )
		{
			m_press	|= ( m_axisHorizontal < 0.0f ) ? 2 : 1;
		}
		if( Mathf.Abs( m_axisVertical ) > 0 )
		{
			m_press	|= ( m_axisVertical < 0.0f ) ? 8 : 4;
		}
		if( Mathf.Abs( Input.GetAxis( "Fire1" ) ) > 0 )
		{
			m_press	|= 16;
		}

		//-----------------------------------------------------------
		// デバッグ用
		if( Debug.isDebugBuild )
		{
			// SUB ボタン
			if( Mathf.Abs( Input.GetAxis( "Fire2" ) ) > 0 )
			{
				m_press |= 128;
			}
			// GetKeyDown is true only in the frame the key goes down, so D gives a one-frame press
			// of bit 128.
			if( Input.GetKeyDown( KeyCode.D ) )
			{
				m_press |= 128;
			}
		}

		//-----------------------------------------------------------
		// Androidのbackキー対応
		if( Application.platform == RuntimePlatform.Android )
		{
			// GetKey keeps bit 32 set for as long as the back key is held.
			if( Input.GetKey( KeyCode.Escape ) )
			{
				m_press |= 32;
			}
		}

		//-----------------------------------------------------------
		// タッチパネル
		if( Input.touchCount > 0 )
		{// iPhone用.
			// Only the first touch is tracked; further fingers are ignored.
			Touch t0 = Input.GetTouch( 0 );
			Vector2 pos = t0.position;

			// On Began the current position is reset too, so the first delta is zero instead of a
			// jump from the last touch.
			if( t0.phase == TouchPhase.Began )
			{
				m_touchStartPos = pos;
				m_touchNowPos = pos;
			}

			// Any movement between frames sets direction bits; a finger held still sets none.
			m_touchDeltaPos = pos - m_touchNowPos;
			m_touchNowPos = pos;
			
			if( Mathf.Abs( m_touchDeltaPos.x ) > 0 )
			{
				m_press	|= ( m_touchDeltaPos.x < 0.0f ) ? 2 : 1;
			}
			if( Mathf.Abs( m_touchDeltaPos.y ) > 0 )
			{
				m_press	|= ( m_touchDeltaPos.y < 0.0f ) ? 8 : 4;
			}
		}
		else if( Application.isEditor == true )
		{
			// マウスの位置取得
			Vector2 pos = Input.mousePosition;

			// Mirrors the touch path with the left mouse button, so the same drag bits appear in
			// the editor without a touch screen.
			if( Input.GetMouseButtonDown( 0 ) )
			{
				// マウスを押したとき
				m_touchStartPos = pos;
				m_touchNowPos = pos;
			}
			else if( Input.GetMouseButtonUp( 0 ) )
			{
				// マウスを離したとき
			}
			else if( Input.GetMouseButton( 0 ) )
			{
				// マウスを押しているとき
				Vector2 deltaPos = (Vector2)Input.mousePosition - m_touchNowPos;
				// The delta is taken before m_touchNowPos is updated below, so it is the move
				// since the previous frame.
				if( Mathf.Abs( deltaPos.x ) > 0 )
				{
					m_press	|= ( deltaPos.x < 0.0f ) ? 2 : 1;
				}
				if( Mathf.Abs( deltaPos.y ) > 0 )
				{
					m_press	|= ( deltaPos.y < 0.0f ) ? 8 : 4;
				}
			}

			// Runs on every editor frame, pressed or not, so the stored position follows the
			// cursor even without a button.
			m_touchDeltaPos = pos - m_touchNowPos;
			m_touchNowPos = pos;
		}
		else
		{
			// 前フレームからの変位
			m_touchDeltaPos = Vector2.zero;
		}
	}
   
	/// <summary>
	/// 入力状態を取得-press
	/// </summary>
	public int IsPress()
	{
		return m_press;
	}
   
	/// <summary>
	/// 入力状態を取得-trigger
	/// </summary>
	public int IsTrigger()
	{
		return m_trigger;
	}

	/// <summary>
	/// 入力状態を取得-repeat
	/// </summary>
	public int IsRepeat()
	{
		return m_repeat;
	}
	
	/// <summary>
	/// 入力状態を取得-release
	/// </summary>
	public int IsRelease()
	{
		return m_release;
	}
   
	/// <summary>
	/// 入力判定-press
	/// </summary>
	public bool IsPress(EInputCode code)
	{
		// True if any bit of code is set, so a code with several bits matches when any one of them
		// is down.
		return (IsPress() & (int)code) != 0 ? true : false;
	}
   
	/// <summary>
	/// 入力判定-trigger
	/// </summary>
	public bool IsTrigger(EInputCode code)
	{
		return (IsTrigger() & (int)code) != 0 ? true : false;
	}
   
	/// <summary>
	/// 入力判定-repeat
	/// </summary>
	public bool IsRepeat(EInputCode code)
	{
		return (IsRepeat() & (int)code) != 0 ? true : false;
	}
   
	/// <summary>
	/// 入力判定-release
	/// </summary>
	public bool IsRelease(EInputCode code)
	{
		return (IsRelease() & (int)code) != 0 ? true : false;
	}

	// ■左右軸取得
	public float GetAxisHorizontal()
	{
		return m_axisHorizontal;
	}

	// ■上下軸取得
	public float GetAxisVertical()
	{
		return m_axisVertical;
	}

	// ■タッチ座標取得
	public Vector2 GetTouchStartPosition()
	{
		return m_touchStartPos;
	}

	public Vector2 GetTouchPosition()
	{
		return m_touchNowPos;
	}

	public Vector2 GetTouchDeltaPosition()
	{
		return m_touchDeltaPos;
	}

	// ■タッチ座標取得（割合指定）
	public Vector2 GetTouchStartPositionRate()
	{
		// Maps pixels to base-resolution units from the bottom-left corner with no aspect
		// correction. Example: x 540 on a 1080-wide screen with base width 640 gives 0.5 × 640 =
		// 320.
		Vector2 buf = new Vector2( m_touchStartPos.x/Screen.width, m_touchStartPos.y/Screen.height );
		buf.x *= SystemManager.Instance.GetBaseScreenWidth();
		buf.y *= SystemManager.Instance.GetBaseScreenHeight();
		return buf;
	}

	public Vector2 GetTouchPositionRate()
	{
		Vector2 buf = new Vector2( m_touchNowPos.x/Screen.width, m_touchNowPos.y/Screen.height );
		buf.x *= SystemManager.Instance.GetBaseScreenWidth();
		buf.y *= SystemManager.Instance.GetBaseScreenHeight();
		return buf;
	}

	public Vector2 GetTouchDeltaPositionRate()
	{
		// A delta is scaled the same way, so it is in base units per frame.
		Vector2 buf = new Vector2( m_touchDeltaPos.x/Screen.width, m_touchDeltaPos.y/Screen.height );
		buf.x *= SystemManager.Instance.GetBaseScreenWidth();
		buf.y *= SystemManager.Instance.GetBaseScreenHeight();
		return buf;
	}


	// ■タッチ座標取得(スクリーンサイズゼロ点)
	public Vector2 GetTouchStartPositionScreen()
	{
		// Measured from the screen centre and stretched by the aspect factor. Example: x 0 on a
		// 1080-wide screen gives -0.5, and times base width 640 and screenRateW 1 gives -320.
		Vector2 buf = new Vector2( (m_touchStartPos.x - (Screen.width*0.5f))/Screen.width, (m_touchStartPos.y - (Screen.height*0.5f))/Screen.height );
		buf.x *= SystemManager.Instance.GetBaseScreenWidth()*screenRateW;
		buf.y *= SystemManager.Instance.GetBaseScreenHeight()*screenRateH;
		return buf;
	}

	public Vector2 GetTouchPositionScreen()
	{
		Vector2 buf = new Vector2( (m_touchNowPos.x - (Screen.width*0.5f))/Screen.width, (m_touchNowPos.y - (Screen.height*0.5f))/Screen.height );
		buf.x *= SystemManager.Instance.GetBaseScreenWidth()*screenRateW;
		buf.y *= SystemManager.Instance.GetBaseScreenHeight()*screenRateH;
		return buf;
	}
}
