/*
 * Runs a loading overlay as a per-frame state machine. Create loads the overlay scene additively,
 * and Update then locates its objects, waits for a resident atlas, and shows or hides the overlay
 * from a countdown fed by draw requests. Callers keep the overlay up by calling DrawReq on every
 * frame while work is pending, or pin it with ForceDrawReq until ForceDrawReqEnd. A second small
 * state machine shows tip titles and messages and rotates them on a timer. Set00aData and
 * Release00aData attach and detach the shared atlas on the saved frame sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class NowLoading
{
	// Inner Types
	private enum Step
	{
		/// <summary>
		/// INIT repeats until the overlay object exists, and UI_WAIT repeats until the atlas is
		/// open. WAIT means hidden and DRAW means shown. IsDrawNow depends on this order.
		/// </summary>
		INIT = 0,
		UI_WAIT,
		WAIT,				// 待ち中
		DRAW,				// 描画中
		MAX
	}
	
	private enum TipsStep
	{
		IDLE = 0,
		IN,
		IN_WAIT,
		WAIT,
		OUT,
		OUT_WAIT,
	}

	// Constant Value
	public const float TIPS_DEFAULT_TIME = 5.0f;		// Tips切り替え時間

	// Field
	private Step m_step;
	/// <summary>
	/// The number of further Updates the overlay stays visible. Requests refill it to 8 and a
	/// forced draw pins it at 2.
	/// </summary>
	private int m_refCount;
	/// <summary>
	/// Set by DrawReq and cleared at the end of each Update's request handling, so each request
	/// counts for a single frame.
	/// </summary>
	private bool m_reqFlag;
	private bool m_forceDrawFlag;
	/// <summary>
	/// Grows only while requests arrive on consecutive Updates. The first Update without a request
	/// resets it to zero.
	/// </summary>
	private float m_reqTimer;

	private GameObject m_UI_loading;
	
	private GameObject m_TipsParent;
	
	/// Tips用
	// 番号
	private int m_tipsNo;
	private int m_tipsNoMax;
	// 状態
	private TipsStep m_tipsStep;
	// 時間管理
	private float m_tipDispTime;
	private float m_tipDispTimeMax;

	private List<string> m_titleList;
	private List<string> m_messageList;

	private UISysLabel m_tipTitleLabel;
	private UISysLabel m_tipMessageLabel;

	// 00aのUIスクリプトを保存するため
	private UISprite[] m_loading00aSprites;

	private UIAtlas m_loadingAtlas;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NowLoading()
	{
		m_step = Step.INIT;
		m_refCount = 0;
		m_tipsStep = NowLoading.TipsStep.IDLE;
		m_titleList = new List<string> ();
		m_messageList = new List<string>();
	}

	/// <summary>
	/// Atlasを返す
	/// </summary>
	public UIAtlas loadingAtlas {
		get {
			return m_loadingAtlas;
		}
	}

	/// <summary>
	/// 作成
	/// </summary>
	public void Create()
	{
		if( GameObject.Find( "UI_loading" ) == null )
		{
			Application.LoadLevelAdditive( "UI_loading" );
		}
    }
	/// <summary>
	/// 毎フレーム更新．必ず毎フレーム呼ぶこと
	/// </summary>
	public void Update()
	{
		// フレーム経過をもとに判定を更新する

		if( m_reqFlag == true )	// リクエスト中です
		{
			m_reqTimer += Time.deltaTime;
		}
		
		// A forced draw holds the counter at 2, which becomes 1 after the decrement and keeps DRAW
		// active. After ForceDrawReqEnd, the next Update takes it to 0 and hides the overlay.
		if (m_forceDrawFlag == true) {
			m_refCount = 2;
		} else {
			if (m_reqFlag == true) {
				// カウントは1だがリクエスト中であれば呼び続ける
				if (m_refCount == 0) {
					// With the counter at zero, the overlay appears only after requests have
					// continued for more than one second, so short loads do not flash it. Once
					// shown, each request refills the counter to 8, and it reaches 0 seven Updates
					// after the last request.
					if (m_reqTimer > 1.0f) {
						m_refCount = 8;
					}
				} else {
					m_refCount = 8;
				}
			}
			else
			{
				// 一連のリクエストのリクエンスト完了なので時間を止める
				m_reqTimer = 0.0f;
			}
		}
		
		// Cleared here, which means DrawReq must be called again on every frame the overlay should
		// stay requested.
		m_reqFlag = false;
		
		if( m_refCount > 0 )
		{
			m_refCount--;			// ロード表示カウンタ減らす
		}
		
		switch (m_step) {
		case Step.INIT:
				m_UI_loading = GameObject.Find ("UI_loading(2D)");
				if (m_UI_loading != null) {
					m_TipsParent = GameObject.Find ("UI_loading(2D)/Camera/Anchor/Panel/all_loading/loading_long");
					GameObject obj = null;
					obj = GameObject.Find ("UI_loading(2D)/Camera/Anchor/Panel/all_loading/loading_long/loading_font_01");
					if (obj != null) {
						m_tipTitleLabel = obj.GetComponent<UISysLabel> ();
					}
					obj = GameObject.Find ("UI_loading(2D)/Camera/Anchor/Panel/all_loading/loading_long/loading_font_02");
					if (obj != null) {
						m_tipMessageLabel = obj.GetComponent<UISysLabel> ();
					}

					// 00aのUIセットのUIスクリプトを保存
					Transform waku = m_TipsParent.transform.Find ("ioading_waku");
					if (waku != null) {
						m_loading00aSprites = waku.gameObject.GetComponentsInChildren<UISprite> ();
					}

					// ローディング用のAtlasを保存
					GameObject lantern = GameObject.Find ("UI_loading(2D)/Camera/Anchor/Panel/all_loading/loading_lantern");
					if (lantern != null) {
						UISprite sprite = lantern.GetComponent<UISprite> ();
						if (sprite != null) {
							m_loadingAtlas = sprite.atlas;
						}
					}

					SystemManager.Instance.SetUiSceneScreenSize(SystemManager.UiSceneType.NOW_LOADING);

					// The overlay starts hidden, and DontDestroyOnLoad below keeps it alive across
					// scene loads.
					m_UI_loading.SetActive(false);

					m_step = Step.UI_WAIT;

					GameObject.DontDestroyOnLoad(m_UI_loading);
					
					// とりあえず固定メッセージ
					m_titleList.Add (SystemManager.Instance.GetSystemMessageNo(113));
					m_messageList.Add(SystemManager.Instance.GetSystemMessageNo(114));
					SetTipsMessage(0);
				}
				break;
				

		case Step.UI_WAIT:
				// Stays in UI_WAIT on every frame until the resident atlas request is open.
				if (Set00aData()) {
					m_step = Step.WAIT;
				}
				break;
				
		case Step.WAIT:

				if( m_refCount > 0 )
				{
					// 描画要求中
					if( m_UI_loading != null )
					{
						// 表示する
						m_UI_loading.SetActive(true);

					}

					// Tips stay hidden unless SetTips has already moved the tip step out of IDLE.
					if (m_tipsStep == TipsStep.IDLE) {
						// TIPSは切っておく
						if (m_TipsParent != null) {
							m_TipsParent.SetActive(false);
						}
					}

					m_step = Step.DRAW;
				}
				break;

		case Step.DRAW:

				if( m_refCount <= 0 ){
					// 描画終了要求中

					if( m_UI_loading != null )
					{
						// 非表示にする
						m_UI_loading.SetActive(false);

					}

					// Tips停止にして再リクエスト待ち
					m_tipsStep = TipsStep.IDLE;
					// Because the tip step was reset to IDLE just above, each showing needs a
					// fresh SetTips call to display tips.
					m_step = Step.WAIT;

				}

				break;

		}
		
		// Tips更新
		TipsUpdate();
	}

	/// <summary>
	/// 表示リクエスト
	/// </summary>
	public void DrawReq()
	{
		// 次のUpdateで表示
		m_reqFlag = true;
	}
	
	/// <summary>
	/// 表示リクエスト
	/// </summary>
	public void DrawReqEnd()
	{
        // 何もしない
	}

	/// <summary>
	/// 強制表示リクエスト
	/// </summary>
	public void ForceDrawReq()
	{
		// 次のUpdateで表示
		m_forceDrawFlag = true;
	}
	
	/// <summary>
	/// 強制表示リクエスト解除
	/// </summary>
	public void ForceDrawReqEnd()
	{
		m_forceDrawFlag = false;
	}

	public bool IsDrawNow(){
		// True only in DRAW, the sole step ordered after WAIT that Update ever sets.
		if (m_step <= Step.WAIT) {
				return false;
		}
		return true;
	}

	/// <summary>
	/// Tipsを表示する
	/// ・1回ロード後1回だけIN
	/// </summary>
	public void SetTips()
	{
		// The int overload of Random.Range excludes its upper bound. With m_tipsNoMax 5, the start
		// index is one of 0 to 3.
		SetTips(Random.Range(0,m_tipsNoMax-1),TIPS_DEFAULT_TIME);
	}
	/// <summary>
	/// Tipsを表示する
	/// ・1回ロード後1回だけIN
	/// </summary>
	/// <param name="startNo">Start no.</param>
	/// <param name="dispTime">Disp time.</param>
	public void SetTips(int startNo,float dispTime)
	{
		m_tipsNo = startNo;
		m_tipDispTime = 0.0f;
		m_tipDispTimeMax = dispTime;
		m_tipsStep = TipsStep.IN;
		SetTipsMessage(m_tipsNo);
	}
	/// <summary>
	/// Tips更新
	/// </summary>
	private void TipsUpdate()
	{
		// IN activates the tip panel, and IN_WAIT spends one frame. WAIT then advances the tip
		// every m_tipDispTimeMax seconds, and a value of zero or less never rotates.
		switch (m_tipsStep) {
		case TipsStep.IDLE:
				break;
		case TipsStep.IN:
				if( m_TipsParent != null )
				{
					m_TipsParent.SetActive(true);
				}
				
				// 次のステップ
				m_tipsStep = TipsStep.IN_WAIT;
				
				break;

		case TipsStep.IN_WAIT:

				m_tipsStep = TipsStep.WAIT;
		
				break;

		case TipsStep.WAIT:

				m_tipDispTime += Time.deltaTime;
				if( (m_tipDispTimeMax > 0.0f) && (m_tipDispTime > m_tipDispTimeMax) )
				{
					// 一定時間で切り替える
					m_tipsNo++;
					// With m_tipsNoMax 5, the sequence runs 0, 1, 2, 3 and then back to 0.
					if (m_tipsNo >= m_tipsNoMax-1) {
						m_tipsNo = 0;
					}
					SetTipsMessage(m_tipsNo);
					m_tipDispTime = 0.0f;
				}
				
				// 継続する
				
				break;
				
		case TipsStep.OUT:

				break;

		case TipsStep.OUT_WAIT:

				break;

		}
	}

	/// <summary>
	/// データからヒントを取得する
	/// </summary>
	public void SetTipsMessage()
	{
		// Loads message groups 18 and 19 as parallel title and content lists. A missing group or
		// unequal counts logs a message and leaves the previous lists and count unchanged.
		SystemManager mgr = SystemManager.Instance;
		Message tipTitleMessage = mgr.GetMessageData(18);
		Message tipContentMessage = mgr.GetMessageData(19);
		if (tipTitleMessage == null){
			Debug.Log("SetTipsMessage error TipsTitle is no data");
			return;
		}
		if (tipContentMessage == null){
			Debug.Log("SetTipsMessage error TipsContent is no data");
			return;
		}
		int sizeTitle = tipTitleMessage.GetStringCount();
		int sizeContent = tipContentMessage.GetStringCount();
		if (sizeTitle != sizeContent){
			Debug.Log("SetTipsMessage error TipsTitle TipsContent size not equal");
			return;
		}
		
		m_titleList.Clear();
		m_messageList.Clear();
		
		for (int i=0; i < sizeTitle; i++) {
			m_titleList.Add(mgr.GetMessage(18,i));
			m_messageList.Add(mgr.GetMessage(19,i));
		}
		
		m_tipsNoMax = m_messageList.Count;
		
	}

	/// <summary>
	/// ヒントの文字を入れる
	/// </summary>
	private void SetTipsMessage(int no)
	{
		// no must be a valid index into both lists. Missing labels are skipped.
		if (m_tipTitleLabel != null) {
			m_tipTitleLabel.text = m_titleList[no];
		}
		if (m_tipMessageLabel != null) {
			m_tipMessageLabel.text = m_messageList[no];
		}
	}

	/// <summary>
	/// ヒントの非表示
	/// </summary>
	public void DisableTips()
	{
		if (m_TipsParent != null) {
			m_TipsParent.SetActive(false);
		}
		m_tipsStep = TipsStep.IDLE;
	}
	
	/// <summary>
	/// 00aのデータを分離する
	/// </summary>
	public void Release00aData()
	{
		// Acts only while the resident atlas request is open. It clears just the sprites that use
		// that atlas, leaving them null so Set00aData can reattach it.
		SystemManager mgr = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;

		SystemIO.UniqueID uid = mgr.GetResidentDataID ((int)SystemTask.EResidentDataID.ATLAS_00a);
		if (uid.IsValid () == true && mgr.GetIO ().GetRequestPhase (uid) == SystemIO.ERequestPhase.OPEN) {
			UIAtlas atlas = util.GetUIAtlasPrefab (uid);
			if (m_loading00aSprites != null) {
				int size = m_loading00aSprites.Length;
				for (int i = 0; i < size; ++i) {
					if (m_loading00aSprites [i].atlas == atlas) {
						m_loading00aSprites [i].atlas = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// 00aのデータをセットする
	/// </summary>
	public bool Set00aData()
	{
		SystemManager mgr = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;

		SystemIO.UniqueID uid = mgr.GetResidentDataID ((int)SystemTask.EResidentDataID.ATLAS_00a);
		// Fills only sprites whose atlas is null and leaves others untouched. It returns true once
		// the atlas is open, even when no sprites were saved.
		if (uid.IsValid () == true && mgr.GetIO ().GetRequestPhase (uid) == SystemIO.ERequestPhase.OPEN) {
			UIAtlas atlas = util.GetUIAtlasPrefab (uid);
			if (m_loading00aSprites != null) {
				int size = m_loading00aSprites.Length;
				for (int i = 0; i < size; ++i) {
					if (m_loading00aSprites [i].atlas == null) {
						m_loading00aSprites [i].atlas = atlas;
					}
				}
			}
			return true;
		}
		return false;
	}
}
