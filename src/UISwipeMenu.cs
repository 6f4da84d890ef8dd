/*
 * Turns drags inside a screen area into paged movement over a grid of pages. While pressed, Update
 * moves this object with the drag. On release, the last frame's delta or the total drag picks the
 * next or previous page, and AdsorptionPagePos eases the object to that page's position. Swipe
 * start and end are sent to the parent and to this object's subtree as Unity messages.
 * StartDragFromParent and EndDragFromParent pause and resume the whole process.
 */
using UnityEngine;

//----------------------------------------------
// スワイプ画面
//----------------------------------------------
public class UISwipeMenu : MonoBehaviour
{
    private InputManager m_inputManager;    // インプットマネージャ
	[SerializeField]
    private float m_areaCenterX;            // 画面範囲
	[SerializeField]
    private float m_areaCenterY;            // 画面範囲
	[SerializeField]
    private float m_areaWidth;              // 画面範囲
	[SerializeField]
    private float m_areaHeight;             // 画面範囲

	[SerializeField]
    private float m_swipeMoveInputThreshold = 64.0f;                // スワイプを感知する移動量
    [SerializeField]
	private float m_swipeMoveThresholdX = 4.0f;                // スワイプで動く量
    [SerializeField]
    private float m_swipeMoveThresholdY;                // スワイプで動く量
    [SerializeField]
    private float m_swipeTotalThresholdX = 320.0f;                // スワイプで動く量余り
    [SerializeField]
    private float m_swipeTotalThresholdY;                // スワイプで動く量余り
    [SerializeField]
    private float m_swipeMoveX = 640.0f;                // 1画面の大きさ
    [SerializeField]
    private float m_swipeMoveY;                // 1画面の大きさ
    
    [SerializeField]
    private bool m_parentTransHit;              // タッチ情報に親の座標を含むかどうか
    [SerializeField]
    private bool m_loopFlag = true;                // ページループ

    /// <summary>
    /// Drag summed over the current swipe; cleared on release and while swiping is paused.
    /// </summary>
    private Vector2 m_toralPos = new Vector2();  // ドラッグの移動量
    /// <summary>
    /// Scaled delta of the latest pressed frame, kept after release so the flick test can read it
    /// once.
    /// </summary>
    private Vector2 m_lastDelta = new Vector2();  // ドラッグの移動量
    private Vector2 m_initPos =   new Vector2();    // 初期値

    private bool m_isStart;         // 動いてるかどうか
	[SerializeField]
    private int m_pageX;                // 現在の左右ページ
    [SerializeField]
    private int m_pageMaxX = 1;           // 最大左右ページ
    [SerializeField]
    private int m_pageY;                // 現在の上下ページ
    [SerializeField]
    private int m_pageMaxY = 1;         // 最大上下ページ

    [SerializeField]
    private float m_inputPosRate = 1.0f;         // 押した位置によって移動する方向を更新する用の値
    private bool m_isPress;             // 押しているかどうか
	private bool m_isSwipeStart;		// スワイプしているかどうか
    private bool m_swipeEnable = true;  // スワイプが有効かどうか

	
	// アクセサ-----------------------------------
	public float areaX
	{
		get { return m_areaCenterX; }
		set{ m_areaCenterX = value; }
	}
	public float areaY
	{
		get { return m_areaCenterY; }
		set{ m_areaCenterY = value; }
	}
	
	public float areaWidth
	{
		get { return m_areaWidth; }
		set{ m_areaWidth = value; }
	}
	
	public float areaHeight
	{
		get { return m_areaHeight; }
		set{ m_areaHeight = value; }
	}
	
	public float swipeMoveInputThreshold
	{
		get { return m_swipeMoveInputThreshold; }
		set { m_swipeMoveInputThreshold = value; }
	}
	
	public float swipeMoveThresholdX
	{
		get { return m_swipeMoveThresholdX; }
		set { m_swipeMoveThresholdX = value; }
	}
	
	public float swipeMoveThresholdY
	{
		get { return m_swipeMoveThresholdY; }
		set { m_swipeMoveThresholdY = value; }
	}
	
	public float swipeTotalThresholdX
	{
		get { return m_swipeTotalThresholdX; }
		set { m_swipeTotalThresholdX = value; }
	}
	
	public float swipeTotalThresholdY
	{
		get { return m_swipeTotalThresholdY; }
		set { m_swipeTotalThresholdY = value; }
	}
	
	public float swipeMoveX
	{
		get { return m_swipeMoveX; }
		set { m_swipeMoveX = value; }
	}
	
	public float swipeMoveY
	{
		get { return m_swipeMoveY; }
		set { m_swipeMoveY = value; }
	}
	
	public bool parentTransHit
	{
		get { return m_parentTransHit; }
		set { m_parentTransHit = value; }
	}
	
	public bool loopFlag
	{
		get { return m_loopFlag; }
		set { m_loopFlag = value; }
	}

	public Vector2 initPos
	{
		get { return m_initPos; }
		set { m_initPos = value; }
	}

	public bool isStart
	{
		get { return m_isStart; }
	}
	
	public int pageX
	{
		get { return m_pageX; }
	}
	
	public int pageY
	{
		get { return m_pageY; }
	}
	
	public int pageMaxX
	{
		get { return m_pageMaxX; }
		set{ m_pageMaxX = value; }
	}
	
	public int pageMaxY
	{
		get { return m_pageMaxY; }
		set{ m_pageMaxY = value; }
	}

	
	public bool isPress
	{
		get { return m_isPress; }
	}
	
	// 現在のページのx座標
	private float nowPagePosX
	{
		// Example: m_initPos.x 0, m_swipeMoveX 640, page 2 gives -1280, so later pages lie further
		// left.
		get { return m_initPos.x + ( m_swipeMoveX * -m_pageX); }
	}

    private float nowPagePosY
    {
        get { return m_initPos.y + (m_swipeMoveY * -m_pageY); }
    }
	
	// スワイプ中かどうか
	public bool isSwiping
	{
		get { return m_isSwipeStart; }
	}
	
	// Use this for initialization
	void Start ()
	{
		m_inputManager = SystemManager.Instance.GetInputManager();
		m_initPos.x = gameObject.transform.localPosition.x;
		m_initPos.y = gameObject.transform.localPosition.y;

		m_isStart = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( !enabled || !(m_inputManager.enabled) ){ return; }

		if( !m_swipeEnable )
		{
			// While a parent has paused swiping, the object is pinned to its page and drag state
			// is dropped so nothing carries over on resume.
			m_toralPos = Vector2.zero;
			gameObject.transform.localPosition = new Vector3( nowPagePosX, nowPagePosY, 0.0f );
			m_lastDelta = Vector2.zero;
			return;
		}
	

		// Reset every frame; a touch outside the area leaves it false and runs the release branch.
		m_isPress = false;

        if (m_inputManager.IsPress() != 0)
		{
			float positionX = m_areaCenterX;
			float positionY = m_areaCenterY;

			// 座標にスワイプメニューの座標を含む場合
			if( m_parentTransHit )
			{
				Transform parentTransform = gameObject.transform.parent;
				// With m_parentTransHit the area centre moves by the parent's world position times
				// half the base screen height; a parent x of 0.5 with height 960 shifts it by 240.
				float scrHalf = SystemManager.Instance.GetBaseScreenHeight() * 0.5f;
				if( parentTransform != null )
				{
					positionX = positionX + (parentTransform.position.x * scrHalf);
					positionY = positionY + (parentTransform.position.y * scrHalf);
				}
			}

			Rect swipeArea = new Rect( positionX - (m_areaWidth * 0.5f), positionY - (m_areaHeight * 0.5f), m_areaWidth, m_areaHeight );

            Vector2 point = m_inputManager.GetTouchPositionScreen();
			if (swipeArea.Contains(point))
            {
				m_isPress = true;
			}
		}
		
		if( m_isPress )
		{
            // Stored even before a swipe starts, so a short touch whose last delta passes
            // m_swipeMoveThresholdX can still change page on release.
            m_lastDelta = m_inputManager.GetTouchDeltaPositionRate() * m_inputPosRate;

            // スワイプが開始したかどうかを確認したい場合
			if( m_lastDelta.magnitude > m_swipeMoveInputThreshold )
			{
				SendStartSwipe();
			}

			if( isSwiping )
			{
                // Summed before the locks below, so the total keeps motion on an axis with only
                // one page.
                m_toralPos += m_lastDelta;

                if (m_pageMaxX <= 1)
				{
					m_lastDelta.x = 0.0f;
				}

				if (m_pageMaxY <= 1)
				{
					m_lastDelta.y = 0.0f;
				}

                gameObject.transform.localPosition = new Vector3( gameObject.transform.localPosition.x + (m_lastDelta.x),
                                                                  gameObject.transform.localPosition.y + (m_lastDelta.y),
                                                                  0.0f );
			}
			// Returning skips AdsorptionPagePos, so the object follows the finger with no easing
			// while pressed.
			return;
		}
		else
		{
			// Runs on every unpressed frame; its own flag makes it send only once per swipe.
			SendEndSwipe();

            // 左右
            // 移動速度が閾値を超えていた場合
            if( m_swipeMoveThresholdX > 0.0f && Mathf.Abs(m_lastDelta.x) > m_swipeMoveThresholdX )
            {
				// With a positive rate a leftward (negative) flick goes to the next page, matching
				// pages laid out to the left; a negative rate swaps the two.
				if( m_inputPosRate > 0.0f )
				{
	                if (m_lastDelta.x < 0.0f)
	                {
						NextPageX();
					}
					else
					{
						PrevPageX();
					}
				}
				else
				{
					if (m_lastDelta.x > 0.0f)
					{
						NextPageX();
					}
					else
					{
						PrevPageX();
					}
				}
			}
			else if( m_swipeTotalThresholdX > 0.0f && Mathf.Abs(m_toralPos.x) > m_swipeTotalThresholdX )
			{
				// The total-drag test uses the same sign rule as the flick test.
				if( m_inputPosRate > 0.0f )
				{
	                if (m_toralPos.x < 0.0f)
	                {
						NextPageX();
					}
					else
					{
						PrevPageX();
					}
				}
				else
				{
					if (m_toralPos.x > 0.0f)
					{
						NextPageX();
					}
					else
					{
						PrevPageX();
					}
				}
			}

            // 上下
            if (m_swipeMoveThresholdY > 0.0f && Mathf.Abs(m_lastDelta.y) > m_swipeMoveThresholdY)
            {
				// Vertical paging uses the same flick-then-total rules; both Y thresholds default
				// to zero, which turns them off.
				if( m_inputPosRate > 0.0f )
				{
	                if (m_lastDelta.y < 0.0f)
	                {
						NextPageY();
					}
					else
					{
						PrevPageY();
					}
				}
				else
				{
					if (m_lastDelta.y > 0.0f)
					{
						NextPageY();
					}
					else
					{
						PrevPageY();
					}
				}
			}
			else if( m_swipeTotalThresholdY > 0.0f && Mathf.Abs(m_toralPos.y) > m_swipeTotalThresholdY  )
			{
				if( m_inputPosRate > 0.0f )
				{
	                if (m_toralPos.y < 0.0f)
	                {
						NextPageY();
					}
					else
					{
						PrevPageY();
					}
				}
				else
				{
					if (m_toralPos.y > 0.0f)
					{
						NextPageY();
					}
					else
					{
						PrevPageY();
					}
				}
			}

			// Cleared so the next unpressed frame does not change page again.
			m_lastDelta = Vector2.zero;
			m_toralPos = Vector2.zero;
		}

		AdsorptionPagePos();
	}

    //----------------------------------------------
    // 現在の位置を移動速度によって補正
    private void AdsorptionPagePos()
    {
        // 現在の位置
        Vector2 NowPos = new Vector2(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y);

        // ページの座標
        Vector2 PagePos = new Vector2(nowPagePosX, nowPagePosY);

        // 増減に使う方向
        Vector2 AddPos = PagePos - NowPos;

        // 増減値を画面に表示する1フレームの時間を速度として乗算
        AddPos *= 6.0f * Time.deltaTime;

        // 現在の座標に増減値を加算
        NowPos += AddPos;

        // X軸
        if (AddPos.x < 0.0f)
        {
            //増減値が負
            // 現在の座標がマイナス以下にならないようにする
            if (NowPos.x < PagePos.x)
            {
                // Each frame moves 6 * deltaTime of the remaining gap. Example: at 0 heading for
                // -640 at 60 fps the step is -64. These clamps stop a long frame, where 6 *
                // deltaTime exceeds 1, from overshooting the page.
                NowPos.x = PagePos.x;
            }
        }
        else
        {
            //else ページ座標より大きかったら
            if (NowPos.x > PagePos.x)
            {
                NowPos.x = PagePos.x;
            }
        }

        if (AddPos.y < 0.0f)
        {
            //増減値が負
            // 現在の座標がマイナス以下にならないようにする
            if (NowPos.y < PagePos.y)
            {
                NowPos.y = PagePos.y;
            }
        }
        else
        {
            //else ページ座標より大きかったら
            if (NowPos.y > PagePos.y)
            {
                NowPos.y = PagePos.y;
            }
        }

        // 現在座標に代入
        gameObject.transform.localPosition = new Vector3(NowPos.x, NowPos.y, 0.0f);
    }

    //----------------------------------------------
	// ページの設定
	public void SetNowPageX( int x )
	{
		// Accepts 0 through m_pageMaxX inclusive and logs and ignores anything else; x jumps
		// straight to the page with no easing.
		if( x < 0 || x > m_pageMaxX )
		{
			Debug.Log( "SetNowPageX error" );
			return;
		}

		m_pageX = x;
		gameObject.transform.localPosition = new Vector3( nowPagePosX, gameObject.transform.localPosition.y, 0.0f );
	}
	
	// 左右
	public void NextPageX()
	{
        // On the last page nothing changes unless m_loopFlag is set.
        if (m_pageMaxX - 1 > m_pageX)
		{
			m_pageX++;
        }
		else if(m_loopFlag)
		{
			// Looping forward places the object one page right of page 0 and then targets page 0,
			// so the easing slides it left; with spacing 640 it starts at 640 and eases to 0.
			gameObject.transform.localPosition = new Vector3( m_initPos.x + m_swipeMoveX, gameObject.transform.localPosition.y, 0.0f );
			m_pageX = 0;
		}
	}

	public void PrevPageX()
	{
        if (m_pageX > 0)
		{
			m_pageX--;
        }
		else if(m_loopFlag)
		{
			// Looping back places the object one page past the last one and then targets the last
			// page; three pages of 640 start it at -1920 and ease to -1280.
			gameObject.transform.localPosition = new Vector3( m_initPos.x - (m_pageMaxX * m_swipeMoveX), gameObject.transform.localPosition.y, 0.0f );
			m_pageX = m_pageMaxX - 1;
		}
	}
	
	// 上下
	public void NextPageY()
	{
        // Vertical pages stop at both ends and never loop.
        if (m_pageMaxY - 1 > m_pageY)
		{
			m_pageY++;
        }
	}

	public void PrevPageY()
	{
        if (m_pageY > 0)
		{
			m_pageY--;
        }
	}

    //----------------------------------------------
    // 親または子から移動側を動作させるのと入力を破棄する場合に送信
    // 親オブジェクトからメッセージ送信したい場合はSendMessageが使えるが、
    // 子オブジェクトに向けて送信したい場合はBroadcastMessageを使わないといけないので注意
	// 親からのドラッグ開始通知
    private void StartDragFromParent()
    {
        // While false, Update pins the object to its page every frame until EndDragFromParent.
        m_swipeEnable = false;
    }

	// 親からのドラッグ終了通知
    private void EndDragFromParent()
    {
        m_swipeEnable = true;
    }

	// 子オブジェクトから移動側を動作させるのと入力を破棄する場合に
	private void ResetMenuFromChild()
	{
		// Passes the message up to the parent with SendMessage, which can reach private methods;
		// DontRequireReceiver means a parent without a receiver is not an error.
		gameObject.transform.parent.SendMessage( "ResetMenuFromChild", null, SendMessageOptions.DontRequireReceiver );
	}

	// 子からのドラッグ開始通知
	private void StartDragFromChild()
	{
		gameObject.transform.parent.SendMessage( "StartDragFromChild", null, SendMessageOptions.DontRequireReceiver );
	}
	
	// 子からのドラッグ終了通知
	private void EndDragFromChild()
	{
		gameObject.transform.parent.SendMessage( "EndDragFromChild", null, SendMessageOptions.DontRequireReceiver );
	}

    //  ドラッグ開始メッセージ送信
    private void SendStartSwipe()
    {
        // スワイプしていなかったら
		if( !m_isSwipeStart )
        {
            // スワイプしている
			m_isSwipeStart = true;
            // 送信
			if( gameObject.transform.parent != null )
			{
				// The parent gets StartSwipeFromChild; BroadcastMessage delivers
				// StartSwipeFromParent to this object and every descendant.
				gameObject.transform.parent.SendMessage( "StartSwipeFromChild", null, SendMessageOptions.DontRequireReceiver );
			}
			gameObject.BroadcastMessage( "StartSwipeFromParent", null, SendMessageOptions.DontRequireReceiver );
		}
	}

    //  ドラッグ終了メッセージ送信
    private void SendEndSwipe()
	{
        // スワイプしていたら
		if( m_isSwipeStart )
		{
            // スワイプしてない
			m_isSwipeStart = false;
            // 送信
			if( gameObject.transform.parent != null )
			{
				gameObject.transform.parent.SendMessage( "EndSwipeFromChild", null, SendMessageOptions.DontRequireReceiver );
			}
			gameObject.BroadcastMessage( "EndSwipeFromParent", null, SendMessageOptions.DontRequireReceiver );
		}
	}

    //---------------------------------------------------
    /// <summary>
    /// ページ移動してるかどうかの判定
    /// SendMsessage等でページ部分の色変えし忘れがなくなるように与える処理を統一したので
    /// 処理を行う前に以下の関数で判定をお願いします
    /// </summary>
    /// <returns></returns>
    public bool IsMovePage()
    {
        // True while the object is one unit or more from its page position, during a drag or the
        // easing.
        Vector2 NowPos = new Vector2(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y);
        Vector2 PagePos = new Vector2(nowPagePosX, nowPagePosY);

        var AddPos = PagePos - NowPos;
        
        if (1 > AddPos.magnitude)
            return false;
        
        return true;
    }
}
