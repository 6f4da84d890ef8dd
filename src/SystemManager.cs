using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

//!
//! システムマネージャークラス.
//!
public class SystemManager
{
	//! コンストラクタ.
	private SystemManager()
	{
	}
	
	//! インスタンスにアクセス.
	public static SystemManager Instance
	{
		// 取得.
		get
		{
			// インスタンスが無い場合は生成する.
			if (s_m_instance == null)
			{
				s_m_instance = new SystemManager();
				s_m_instance.Init();
			}
			return s_m_instance;
		}
	}
	
	// ========================================
	// プライベート関数.
	// ========================================
	
	//! リソース読み込みリクエストデータ.
	private class ReqLoadSceneData
	{
		public string	m_scene_name = null;
		public string	m_object_name = null;
		public bool		m_resident_flag = false;
		public bool		m_is_loaded = false;
	};
	
	//! リソース読み込みリクエスト.
	public string ReqLoadScene(string sceneName, string objectName, bool resident)
	{
		// 常駐指定の場合、同一名称のシーンが登録済みであれば読み込みをしない.
		if(resident == true)
		{
			foreach(ReqLoadSceneData sceneData in m_reqLoadSceneList)
			{
				if(sceneData.m_scene_name == sceneName)
				{
					return objectName;
				}
			}
		}
		
		// 読み込みリクエストデータを作成.
		ReqLoadSceneData data = new ReqLoadSceneData();
		data.m_scene_name    = sceneName;
		data.m_object_name   = objectName;
		data.m_resident_flag = resident;
		
		// ゲームオブジェクトがまだ生成されていない場合のみ読み込みをリクエスト.
		if(GameObject.Find(objectName) == null)
		{
			Instance.GetIO().ReqLoadScene(sceneName, objectName);
		}
		
		// 作成したリクエストデータを登録.
		m_reqLoadSceneList.Add(data);
		
		return objectName;
	}
	
	//! リソース読み込みリクエストオーバーロード先.
	public string ReqLoadScene(string sceneName, string objectName)
	{
		return ReqLoadScene(sceneName, objectName, false);
	}
	
	//! リソース読み込み確認.
	///
	/// @param[in] 読み込み対象のゲームオブジェクト名.
	///
	public bool IsSceneLoaded(string objectName)
	{
		GameObject obj = GameObject.Find(objectName);
		if(obj == null)
		{
			return false;
		}
		return true;
	}
	
	//! リクエストしたリソースが全て読み込めているかの確認.
	public bool IsSceneLoadedAll()
	{
		foreach(ReqLoadSceneData sceneData in m_reqLoadSceneList)
		{
			if(sceneData.m_is_loaded == true)
			{
				continue;
			}
			
			// リクエスト中の場合に、読み込みが終わっているかどうかのチェック.
			if(IsSceneLoaded(sceneData.m_object_name) == false)
			{
				return false;
			}
		}
		return true;
	}
	
	//! リクエストしたシーンのロードが正常に終わっているかのチェック.
	public void UpdateLoadScene()
	{
		List<ReqLoadSceneData> removeList = new List<ReqLoadSceneData>();
		foreach(ReqLoadSceneData sceneData in m_reqLoadSceneList)
		{
			if(sceneData.m_is_loaded == true)
			{
				continue;
			}
			
			// リクエスト中の場合に、読み込みが終わっているかどうかのチェック.
			if(IsSceneLoaded(sceneData.m_object_name) == false)
			{
				continue;
			}
			
			// 終了したデータは後で削除する.
			if(sceneData.m_resident_flag == true)
			{
				// 常駐指定の場合は、DontDestroyOnLoadを指定して破棄されないように.
				GameObject obj = GameObject.Find(sceneData.m_object_name);
				UnityEngine.Object.DontDestroyOnLoad(obj);
			}
			else
			{
				// 読み込み中削除ではないのでループ中に削除しない.
				removeList.Add(sceneData);
			}
			
			// 読み込み済みにする.
			sceneData.m_is_loaded = true;
		}
		
		// 終了したデータを削除.
		foreach(ReqLoadSceneData sceneData in removeList)
		{
			m_reqLoadSceneList.Remove(sceneData);
		}
	}
	
	// ========================================
	// インターフェース.
	// ========================================
	
	//! 初期化.
	public void Init()
	{
		/// ユーザセーブデータを読み込み.
		Common.GlobalSave.LoadUserData();
		Common.GlobalSave.LoadGameData();

		// 起動シーン名登録.
		s_m_szExecSceneName = Application.loadedLevelName;
		
		s_m_InputManager = new InputManager();		// 入力マネージャー.
		s_m_SoundManager = new SoundManager();		// サウンドマネージャー.
		s_m_MessageManager = new MessageManager();	// メッセージマネージャー.

		m_reqLoadSceneList = new List<ReqLoadSceneData>();	// カスタムシーンロードリクエスト.

		KopiLuaControllerUtility.Create();

		// GameObject作成.
		GameObject SystemIOObj = new GameObject("SystemIO");
		s_m_IO = SystemIOObj.AddComponent<SystemIO>();			// システムIO.
		
		// GameObject作成.
		GameObject SystemTaskObj = new GameObject("SystemTask");
		s_m_SystemTask = SystemTaskObj.AddComponent<SystemTask>();	// システムタスク.

		// Network
		GameObject networkManagerObj = new GameObject("NetworkManager");
		networkManagerObj.AddComponent<NetworkManager>();			// ネットワークマネージャ.

		// 課金マネージャ
		GameObject purchaseManagerObj = new GameObject("PurchaseManager");
		s_m_purchaseManager = purchaseManagerObj.AddComponent<PurchaseManagerForAndroid>();

		// Foxプラグインアプリケーション
		GameObject fpaObj = new GameObject("FoxPlugin");
		s_m_foxPlugin = fpaObj.AddComponent<FoxPluginApplication>();

		// ZaltevikID管理
		GameObject aidmgr = new GameObject("ZaltevikIdManager");
		s_m_zaltevikIdManager = aidmgr.AddComponent<AteamIdManager>();

		
		// フォントマネージャ
		s_m_fontManager = new FontManager();
		s_m_fontManager.RequestLoad();

		// システムフォントのリクエストのゲームオブジェクトを生成.
		GameObject sysFontRequest = new GameObject("UISysFontRequestCharacters");
		s_m_fontRequest = sysFontRequest.AddComponent<UISysFontRequestCharacters>();

		// ジャイロセンサーOFF.
		Input.gyro.enabled = false;
		
		// マルチタッチOFF.
		Input.multiTouchEnabled = false;
	}
	
	// 入力マネージャー.
	public InputManager GetInputManager()
	{
		return s_m_InputManager;
	}

	// サウンドマネージャー.
	public SoundManager GetSoundManager()
	{
		return s_m_SoundManager;
	}

	// システムメッセージマネージャ.
	public MessageManager GetMessageManager()
	{
		return s_m_MessageManager;
	}
	
	// システムIO.
	public SystemIO GetIO()
	{
		return s_m_IO;
	}
	
	// システムボタンコールバック.
	public ButtonCallback GetButtonCallback( )
	{
		return s_m_SystemTask.GetButtonCallback();
	}
	
	// システムボタンコールバックのInspector上のgameobject
	public GameObject GetButtonCallbackGameObject( )
	{
		return s_m_SystemTask.GetButtonCallbackGameObject();
	}

	// 課金マネージャ.
	public PurchaseManager GetPurchaseManager()
	{
		return s_m_purchaseManager;
	}

	// Foxプラグインアプリケーション.
	public FoxPluginApplication GetFoxPlugin()
	{
		return s_m_foxPlugin;
	}

	// ZaltevikID管理.
	public AteamIdManager GetZaltevikIdManager()
	{
		return s_m_zaltevikIdManager;
	}


	// シーンの変更.
	public void ChangeScene(string name)
	{
		ChangeScene(name, true);
	}
	public void ChangeScene(string name, bool bNonStopBGM)
	{
		// 一つ前のシーン名を登録.
		s_m_szPrevSceneName = s_m_szExecSceneName;
		
		// 起動シーン名登録.
		s_m_szExecSceneName = name;
		
		// システムタスク変更リクエスト.
		s_m_SystemTask.ChangeScene(name, 1.0f, bNonStopBGM);

		// 必要が無くなったアセットを削除する.
		s_m_IO.ReleaseAllNoResident();
	}

	// 表示中のシーンの作りなおし.
	public void RefoldingScene()
	{
		bool bNonStopBGM = true;
		
		// シーンがなければタイトルに遷移.
		if(s_m_szExecSceneName == null || s_m_szExecSceneName.Equals(string.Empty))
		{
			s_m_szExecSceneName = "title";
			bNonStopBGM = false;
		}
		else if(s_m_szExecSceneName.Equals("title"))
		{// タイトルシーンは切らない.
			bNonStopBGM = false;
		}
		
		// システムタスク変更リクエスト.
		s_m_SystemTask.ChangeScene(s_m_szExecSceneName, 1.0f, bNonStopBGM);
		
		// 必要が無くなったアセットを削除する.
		s_m_IO.ReleaseAllNoResident();
	}

	/// <summary>
	/// タイトルシーンに強制終了.
	/// </summary>
	public void ForceTitleScene()
	{
		s_m_szExecSceneName = "title";

		RefoldingScene();
	}
	
	// アクティブなディレクターをセット.
	public void SetActiveDirector(DirectorBase director)
	{
		s_m_SystemTask.SetActiveDirector(director);
	}
	
	// アクティブなディレクターを取得.
	public DirectorBase GetActiveDirector()
	{
		return s_m_SystemTask.GetActiveDirector();
	}
	
	// 現在のシーン名を取得.
	public string GetExecSceneName()
	{
		return s_m_szExecSceneName;
	}

	// IOエラー取得リクエスト.
	public bool IOisError()
	{
		return s_m_IO.IsError();
	}
	
	// ロードIOエラー発生チェック.
	public bool IOisLoadError()
	{
		return s_m_IO.IsLoadError();
	}
	
	// ダウンロードIOエラー発生チェック.
	public bool IOisDownloadError()
	{
		return s_m_IO.IsDownloadError();
	}
	
	// システムスタート中か？
	public bool IsSystemStart()
	{
		return s_m_SystemTask.IsSystemStart();
	}

	// ローディング表示開始リクエスト.
	public void NowLoadingReq()		{ s_m_SystemTask.NowLoadingReq(); }
	// ローディング表示終了リクエスト.
	public void NowLoadingReqEnd()	{ s_m_SystemTask.NowLoadingReqEnd(); }
	
	// 強制ローディング表示開始リクエスト.
	public void ForceNowLoadingReq()	{ s_m_SystemTask.ForceNowLoadingReq(); }
	// 強制ローディング表示終了リクエスト.
	public void ForceNowLoadingReqEnd()	{ s_m_SystemTask.ForceNowLoadingReqEnd(); }
	
	// ローディングビジー中かどうか.
	public bool IsBusyNowLoading()	{ return s_m_SystemTask.IsBusyNowLoading(); }

	// ローディング時に出力するTipsのセット.
	public void NowLoadingSetTips(int startNo, float dispTime)
	{
		s_m_SystemTask.NowLoadingSetTips(startNo, dispTime);
	}
	// ローディング時に出力するTipsの開始IDをセット.
	public void NowLoadingSetTipsStartNo(int startNo)
	{
		s_m_SystemTask.NowLoadingSetTipsStartNo(startNo);
	}
	// ローディング時に出力するTipsのランダム設定.
	public void NowLoadingSetTipsRandom()
	{
		s_m_SystemTask.NowLoadingSetTipsRandom();
	}
	// ローディング時に出力するTipsのシステムメッセージ設定.
	public void NowLoadingSetTipsMessage()
	{
		s_m_SystemTask.NowLoadingSetTipsMessage();
	}

	// フェードイン.
	public void FadeIn(int type, float time) { FadeIn((FadeType)type, time); }
	public void FadeIn(FadeType type, float time)
	{
		s_m_SystemTask.FadeIn(type, time);
	}
	// フェードアウト.
	public void FadeOut(int type, float time) { FadeOut((FadeType)type, time); }
	// 最後に使ったフェードの色で
	public void FadeOut(FadeType type, float time, Color color)
	{
		s_m_SystemTask.FadeOut(type, time, color);
	}
	// 最後に使ったフェードの最大透明度で
	public void FadeOut(FadeType type, float time, float alphaMax)
	{
		s_m_SystemTask.FadeOut(type, time, alphaMax);
	}
	public void FadeOut(FadeType type, float time)
	{
		s_m_SystemTask.FadeOut(type, time);
	}
	// フェードリセット.
	public void FadeReset(FadeType type)
	{
		s_m_SystemTask.FadeReset(type);
	}
	// フェードが動作中かどうかの判定.
	public bool IsFade(int type) { return IsFade((FadeType)type); }
	public bool IsFade(FadeType type)
	{
		return s_m_SystemTask.IsFade(type);
	}
	public bool IsCompleteFadeIn(int type) { return IsCompleteFadeIn((FadeType)type); }
	public bool IsCompleteFadeIn(FadeType type)
	{
		return s_m_SystemTask.IsCompleteFadeIn(type);
	}
	// フェード開始確認.
	public bool IsFadeStart()
	{
		return s_m_SystemTask.IsFadeStart();
	}
	
	// フェードのアクティブ設定.
	public void SetActiveFade(int type, bool enable) { SetActiveFade((FadeType)type, enable); }
	public void SetActiveFade(FadeType type, bool enable)
	{
		s_m_SystemTask.SetActiveFade(type, enable);
	}
	
	// フェードのマスク画像を表示しているゲームオブジェクトの取得.
	public GameObject GetMaskFadeObject()
	{
		return s_m_SystemTask.GetMaskFadeObject();
	}
	
	// 言語設定を取得.
	public int GetLanguage()
	{
		return 1;
	}

	// システムテキスト設定.
	public void SetSystemMessage(Message systemMessage)
	{
		s_m_SystemMessage = systemMessage;
	}
	
	// システムテキスト取得.
	public Message GetSystemMessage()
	{
		return s_m_SystemMessage;
	}

	// システムテキストの内容取得.
	public string GetSystemMessageNo(int mesNo)
	{
		if(s_m_SystemMessage == null)
		{
			return string.Empty;
		}
		return s_m_SystemMessage.GetString(mesNo);
	}
	
	// メッセージ取得.
	public string GetTitleMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.TITLE, mesNo); }
	public string GetFriendMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.FRIEND, mesNo); }
	public string GetItemMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.ITEM, mesNo); }
	public string GetSaleMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.SALE, mesNo); }
	public string GetSacrificeMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.SACRIFICE, mesNo); }
	public string GetFormationMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.FORMATION, mesNo); }
	public string GetMyPageMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.MYPAGE, mesNo); }
	public string GetSummonMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.SUMMON, mesNo); }
	public string GetMissionMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.MISSION, mesNo); }
	public string GetCollectionMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.COLLECTION, mesNo); }
	public string GetShopMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.SHOP, mesNo); }
	public string GetOptionMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.OPTION, mesNo); }
	public string GetProfileMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.PROFILE, mesNo); }
	public string GetSearchMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.SEARCH, mesNo); }
	public string GetDungeonMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.DUNGEON, mesNo); }
	public string GetTutorialMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.TUTORIAL, mesNo); }
	public string GetInformationMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.INFORMATION, mesNo); }
	public string GetPresentMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.PRESENT, mesNo); }
	public string GetBonusMessageNo(int mesNo) { return GetMessage((int)EResourceMessage.BONUS, mesNo); }

	// メッセージ読み込み.
	public void MessageLoad(int msgId)
	{
		// メッセージマネージャでメッセージ読み込みリクエスト.
		if(s_m_MessageManager != null)
		{
			s_m_MessageManager.Load(msgId);
		}
	}
	// メッセージ開放.
	public void MessageRelease(int msgId)
	{
		// メッセージマネージャでメッセージ開放.
		if(s_m_MessageManager != null)
		{
			s_m_MessageManager.Release(msgId);
		}
	}
	// メッセージデータ作成.
	public void MessageSet(int msgId)
	{
		// メッセージマネージャでメッセージデータ作成.
		if(s_m_MessageManager != null)
		{
			s_m_MessageManager.SetData(msgId);
		}
	}
	// メッセージデータ破棄.
	public void MessageDelete(int msgId)
	{
		// メッセージマネージャでメッセージデータ破棄.
		if(s_m_MessageManager != null)
		{
			s_m_MessageManager.DeleteData(msgId);
		}
	}
	// メッセージ取得.
	public string GetMessage(int msgId, int msgNo)
	{
		// メッセージマネージャでメッセージ取得.
		if(s_m_MessageManager != null)
		{
			Message message = s_m_MessageManager.GetMessage(msgId);
			if(message != null)
			{
				return message.GetString(msgNo);
			}
		}
		return string.Empty;
	}
	// メッセージデータ取得.
	public Message GetMessageData(int msgId)
	{
		// メッセージマネージャでメッセージ取得.
		if(s_m_MessageManager != null)
		{
			return s_m_MessageManager.GetMessage(msgId);
		}
		return null;
	}

	// 画面サイズ系取得関数
	public float GetBaseScreenWidth()
	{
		return 640.0f;
	}
	public float GetBaseScreenHeight()
	{
		return 960.0f;
	}

	// 画面の基本サイズを求める.
	public Vector2 GetBaseScreen()
	{
		return new Vector2(GetBaseScreenWidth(), GetBaseScreenHeight());
	}

	// 画面の基本サイズから中心座標を求める.
	public Vector2 GetBaseScreenCenter()
	{
		return new Vector2(GetBaseScreenWidth()*0.5f, GetBaseScreenHeight()*0.5f);
	}

	// UIシーン用のスクリーン倍率.
	public float GetUiSceneScreenScale()
	{
		return m_setScreenScale;
	}

	// UIシーン用のスクリーンの大きさを変更.
	public void SetUiSceneScreenSize(UiSceneType type)
	{
		// 実機の画面サイズ.
		float screenSizeX = Screen.width;
		float screenSizeY = Screen.height;
		
		// 作業サイズ.
		float baseSizeX = GetBaseScreenWidth();
		float baseSizeY = GetBaseScreenHeight();
		
		// 作業サイズから見た実機サイズの割合.
		float wariSizeX = screenSizeX / baseSizeX;
		float wariSizeY = screenSizeY / baseSizeY;
		
		// UIシーンごとのアンカーオブジェクト.
		string[][] anchorPaths = new string[][]{
			SystemTask.SystemSceneInfo.ANCHOR_PATH,				// UiSceneType.SYSTEM
			new string[]{"UI_loading(2D)/Camera/Anchor"},				// UiSceneType.NOW_LOADING
			new string[]{"UI_below_h_Fade(2D)/Camera/Anchor", "UI_activeFade(2D)/Camera/Anchor"}	// UiSceneType.FADE
		};
		
		// 実行してはいけない条件チェック(マジックナンバーですが..).
		if( (int)type < 0 || (int)type >= 3 ) { return; }
		
		// 比率を求める.
		if(wariSizeX >= wariSizeY)
		{// そのまま.
			return;
		}
		
		// 比率を求める. 最小サイズの基準にあわてスケールする.
		float wariSize = wariSizeX / wariSizeY;
		
		// アンカーオブジェクトから順次スケール.
		for(int i = 0; i < anchorPaths[(int)type].Length; ++i)
		{
			// アンカーパスの取得に失敗していたら気にしない.
			if(string.IsNullOrEmpty(anchorPaths[(int)type][i]))
			{
				continue;
			}
			
			GameObject anchor = GameObject.Find(anchorPaths[(int)type][i]);
			if(anchor)
			{
				// スケールを変更.
				anchor.transform.localScale = new Vector3(wariSize, wariSize, 1.0f);
			}
		}
		
		// 設定したスケールを保持しておく.
		m_setScreenScale = wariSize;
	}

	// スクリーンの余白を求める.
	public Vector2 GetUiSceneScreenSizeMargin(Vector2 screenSize)
	{
		Vector2 ret = new Vector2(0, 0);
		ret.x = Screen.width - screenSize.x;
		ret.y = Screen.height - screenSize.y;
		return ret;
	}

	// UIシーン用のスクリーンサイズ.
	public Vector2 GetUiSceneScreenSize()
	{
		// 実機の画面サイズ.
		float screenSizeX = Screen.width;
		float screenSizeY = Screen.height;

		// 作業サイズ.
		float baseSizeX = GetBaseScreenWidth();
		float baseSizeY = GetBaseScreenHeight();

		// 作業サイズから見た実機サイズの割合.
		float wariSizeX = screenSizeX / baseSizeX;
		float wariSizeY = screenSizeY / baseSizeY;

		// 作業用の画面サイズをはみ出す割合で変更した用のしてスクリーンのサイズ.
		Vector2 ret = new Vector2(0, 0);

		// 比率を求める.
		if(wariSizeX >= wariSizeY)
		{// 作業サイズの高さと実機の高さで調整.
			ret.x = screenSizeX * (wariSizeY / wariSizeX);
			ret.y = screenSizeY;
		}
		else
		{// 作業サイズの幅と実機の幅で調整.
			ret.x = screenSizeX;
			ret.y = screenSizeY * (wariSizeX / wariSizeY);
		}

		return ret;
	}

	// 画面上部メニューのオフセット値を取得.
	public float GetScreenMenuOffsetY()
	{
		if(m_setScreenScale < 1.0f)
		{// UIシーンがスケールされていた場合.
			// 子シーンのUIスケールを求める.
			float bigAnchorScale = GetScreenMenuScale();

			// 補正する値(拡張後の高さ-元の高さ)/2
			float wariY = bigAnchorScale * GetBaseScreenHeight();
			float sa = wariY - GetBaseScreenHeight();
			
			return sa * 0.5f;
		}

		return 0.0f;
	}
	
	// 画面上部メニューのスケールを取得.
	public float GetScreenMenuScale()
	{
		if(m_setScreenScale < 1.0f)
		{// UIシーンがスケールされていた場合.
			return 1.0f / m_setScreenScale;
		}
		return 1.0f;
	}

	// リソースのInspector上でのPath取得.
	public string GetResourcePath()
	{
		return s_m_ResourcePath;
	}
	
	
	// 情報ウィンドウスリープ通知.
	public void SleepInfoWindow()
	{
	
	}
	
	
	// ロード中のステップ値をスタック.
	public void debugLoadingPush(string str)
	{
		++reqStep;
	}
	// ロード中のステップ値を解除.
	public void debugLoadingPop(string str)
	{
		++reqStep;
	}
	// ロード中の現在位置を出力.
	public void debugLoadingMsg(string str)
	{
		++reqStep;
	}
	
	
	
	
	
	
	
	// ダウンロード処理を開始する.
	public void StartDownload() { s_m_SystemTask.StartDownload(); }
	
	// ダウンロード終了確認.
	public bool isDwonloadEnd() { return s_m_SystemTask.isDwonloadEnd(); }
	
	// ダウンロードパーセンテージを取得.
	public int GetDownloadPercent() { return s_m_SystemTask.GetDownloadPercent(); }
	
	// ダウンロードのリトライ.
	public void RetryDownload() { s_m_SystemTask.RetryDownload(); }
	
	// ダウンロード状態を取得.
	public int GetDownloadState() { return s_m_SystemTask.GetDownloadState(); }
	
	
	// システム用のシーン名情報を取得.
	public SystemTask.SystemSceneInfo GetSystemSceneInfo()
	{
		return s_m_SystemTask.GetSystemSceneInfo();
	}
	
	// フォントマネージャからフォントを取得(UIでの取得のみ).
	public UIFont GetFont(int type) { return s_m_fontManager.GetFont((FontType)type); }
	
	// システムフォントマネージャからフォントを取得.
	public UISysFont GetSysFont(int type) { return s_m_fontManager.GetSysFont((SysFontType)type); }
	
	// 常駐データのユニークID取得.
	public SystemIO.UniqueID GetResidentDataID(int index)
	{
		return s_m_SystemTask.GetResidentDataID(index);
	}
	
	// 一つ前のシーン名を取得.
	public string GetPrevScene()
	{
		return s_m_szPrevSceneName;
	}

	public enum PlatformType
	{
		ANDROID,
		IOS,
		PC,
	}
	public int GetPlatformType()
	{
#if UNITY_ANDROID
		return (int)PlatformType.ANDROID;
#endif
#if UNITY_IOS
		return (int)PlatformType.ANDROID;
#endif
#if UNITY_EDITOR
		// エディタの利用時もAndroid.
		return (int)PlatformType.ANDROID;
#endif
		// そのほかはPC
		return (int)PlatformType.PC;

	}

	// 定期的にメモリリークしないように必要ないアセットを開放する.
	public void RequestUnloadUnusedAssets()
	{
		s_m_SystemTask.RequestUnloadUnusedAssets();
	}

	public enum EnvironmentType
	{
		PROD = 0,
		STAGING,
		LOCAL
	}

	/// <summary>環境タイプを取得.</summary>
	public int GetEnvironmentType()
	{
		return (int)EnvironmentType.PROD;
	}

	
	// ========================================
	// メンバ変数
	// ========================================
	
	public enum UiSceneType
	{
		SYSTEM = 0,		// システム系.
		NOW_LOADING,	// ローディング.
		FADE,			// フェード.

		MAX
	};
	
	private static SystemManager s_m_instance = null;	// シングルトンインスタンス.
	
	private InputManager s_m_InputManager = null;	// 入力マネージャー.
	private SoundManager s_m_SoundManager = null;	// サウンドマネージャー.
	private SystemTask s_m_SystemTask = null;		// システムタスク.
	private SystemIO s_m_IO = null;					// システムIO.
	private MessageManager s_m_MessageManager = null;	// メッセージマネージャ
	private Message	s_m_SystemMessage = null;		// システムテキスト.
	private FontManager s_m_fontManager = null;		// フォントマネージャ.
	private UISysFontRequestCharacters s_m_fontRequest = null;	// システムフォントのリクエスト文字.
	private string s_m_szExecSceneName = string.Empty;				// 起動シーン名.
	private string s_m_szPrevSceneName = string.Empty;				// 一つ前の起動シーン名.

	private PurchaseManager s_m_purchaseManager = null;		// 課金マネージャ.
	private FoxPluginApplication s_m_foxPlugin = null;		// Foxプラグインアプリケーション.
	private AteamIdManager s_m_zaltevikIdManager = null;		// ZaltevikIdManager.

	private List<ReqLoadSceneData> m_reqLoadSceneList = null;	// リソース読み込みリクエスト管理リスト.

	public int reqStep;		// ロード中のステップ値.
	
	private readonly string s_m_ResourcePath = "Assets/Resources";		// リソースのInspector上のパス情報(退避).
	
	private float m_setScreenScale = 1.0f;			// 設定したスクリーンのスケール.
};
