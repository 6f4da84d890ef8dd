/*
 * Drives application startup and the global per-frame loop from one component that survives scene
 * loads. Awake gets the managers from SystemManager and builds the fade, the loading screen and
 * SystemSceneInfo. Update then advances an EStep state machine: resident data load, push token
 * registration, authentication, asset list download, resident data reload, binder load, and
 * finally MAIN. While the step is below ERROR_STEP_START, network, load and download failures
 * divert the machine to dialog steps, and LateUpdate reads the dialog result to retry, return to
 * title or quit. Scene changes requested through ChangeScene are completed in Update once the
 * master fade and pending asset unloads finish.
 */
using UnityEngine;
using Common;

/*
=========================================================================
SystemTask
=========================================================================
System全体の処理を担う。
=========================================================================
*/

public class SystemTask : MonoBehaviour {

    //! システム用レイヤー情報
    public class SystemSceneInfo {
        /// <summary>
        /// Each value indexes the four path arrays and the four reference arrays, so a new layer
        /// must go before MAX and get an entry at the same position in every path array. MAX sizes
        /// the arrays, and NONE (-1) lies outside them.
        /// </summary>
        public enum ELayer {
            UI_ROOT,
            UI_BG,
            BG,
            CHARA,
            EFFECT,
            UI_MAIN,
            UI_SUB,
            UI_EFFECT,
            UI_SYSTEM,
            UI_WINDOW,
            UI_TUTORIAL,

            MAX,

            NONE = -1,
        };

        /// <summary>
        /// Root object names that SetSceneInfo looks up with GameObject.Find, which only finds
        /// active objects. Position i belongs to ELayer value i.
        /// </summary>
        public static readonly string[] LAYER_OBJECT_PATH = {
            "UI_Root(2D)",
            "UI_BG(2D)",
            "BG(3D)",
            "Chara(3D)",
            "Effect(3D)",
            "UI_Main(2D)",
            "UI_Sub(2D)",
            "UI_Effect(2D)",
            "UI_System(2D)",
            "UI_Window(2D)",
            "UI_Tutorial(2D)",
        };

        /// <summary>
        /// Every layer, 2D or 3D, has a camera child, so SetSceneInfo searches for a camera on all
        /// MAX layers.
        /// </summary>
        public static readonly string[] CAMERA_PATH = { 
            "UI_Root(2D)/Camera",
            "UI_BG(2D)/Camera",
            "BG(3D)/Camera",
            "Chara(3D)/Camera",
            "Effect(3D)/Camera",
            "UI_Main(2D)/Camera",
            "UI_Sub(2D)/Camera",
            "UI_Effect(2D)/Camera",
            "UI_System(2D)/Camera",
            "UI_Window(2D)/Camera",
            "UI_Tutorial(2D)/Camera",
        };

        /// <summary>
        /// The empty entries are the 3D layers BG, CHARA and EFFECT, which have no anchor under
        /// their camera.
        /// </summary>
        public static readonly string[] ANCHOR_PATH = { 
            "UI_Root(2D)/Camera/Anchor", 
            "UI_BG(2D)/Camera/Anchor", 
            string.Empty,
            string.Empty,
            string.Empty,
            "UI_Main(2D)/Camera/Anchor",
            "UI_Sub(2D)/Camera/Anchor",
            "UI_Effect(2D)/Camera/Anchor",
            "UI_System(2D)/Camera/Anchor",
            "UI_Window(2D)/Camera/Anchor",
            "UI_Tutorial(2D)/Camera/Anchor",
        };

        /// <summary>
        /// Same layout as ANCHOR_PATH. SetScenePanelInfo stores null for the empty 3D entries, so
        /// GetPanel returns null for BG, CHARA and EFFECT.
        /// </summary>
        public static readonly string[] PANAL_PATH = { 
            "UI_Root(2D)/Camera/Anchor/Panel", 
            "UI_BG(2D)/Camera/Anchor/Panel",  
            string.Empty,
            string.Empty,
            string.Empty,
            "UI_Main(2D)/Camera/Anchor/Panel",
            "UI_Sub(2D)/Camera/Anchor/Panel",
            "UI_Effect(2D)/Camera/Anchor/Panel",
            "UI_System(2D)/Camera/Anchor/Panel",
            "UI_Window(2D)/Camera/Anchor/Panel",
            "UI_Tutorial(2D)/Camera/Anchor/Panel",
        };
      
        /// <summary>
        /// Name of the cache root that SetSceneInfo creates once. It is marked DontDestroyOnLoad
        /// and deactivated, so anything parented under it stays inactive in the hierarchy.
        /// </summary>
        public static readonly string CACHE_PATH = "GameObjectCache";//!< このオブジェクト配下のものは、破棄されずに残し続ける

        /// <summary>
        /// References into the currently loaded scene, indexed by ELayer and refreshed by
        /// SetSceneInfo after each scene switch.
        /// </summary>
        private GameObject[] m_layerObject;
        private GameObject[] m_panel;
        private UICamera[] m_uiCamera;
        private GameObject[] m_cameraObject;
        /// <summary>
        /// Created on the first SetSceneInfo call and kept for the life of the application; later
        /// calls find it non-null and reuse it.
        /// </summary>
        private GameObject  m_cache;
        
        //--------------------------------
        // アクセサ -- UI
        public GameObject UIRootPanel   { get { return m_panel[(int)ELayer.UI_ROOT]; } }
        /// <summary>
        /// Each of these shortcuts returns null until SetSceneInfo has found the panel, and returns
        /// null again after ClearSceneInfo.
        /// </summary>
        public GameObject UIBGPanel     { get { return m_panel[(int)ELayer.UI_BG]; } }
        public GameObject UIMainPanel   { get { return m_panel[(int)ELayer.UI_MAIN]; } }
        public GameObject UISubPanel    { get { return m_panel[(int)ELayer.UI_SUB]; } }
        public GameObject UIEffectPanel { get { return m_panel[(int)ELayer.UI_EFFECT]; } }
        public GameObject UISystemPanel { get { return m_panel[(int)ELayer.UI_SYSTEM]; } }
        public GameObject UIWindowPanel { get { return m_panel[(int)ELayer.UI_WINDOW]; } }
        public GameObject UITutorialPanel { get { return m_panel[(int)ELayer.UI_TUTORIAL]; } }

        public GameObject GameObjectCache { get { return m_cache; } }
        
        //--------------------------------

        //! @brief パネルの取得をする
        //! @param layer
        //! @return GameObject
        public GameObject GetPanel(ELayer layer){ 
            // layer must lie between UI_ROOT and UI_TUTORIAL; NONE or MAX would index outside the
            // array and throw IndexOutOfRangeException.
            return m_panel[(int)layer]; 
        }

        //! @brief レイヤーオブジェクトの取得をする
        //! @param layer
        //! @return GameObject
        public GameObject GetLayerObject(ELayer layer){ 
            // Returns the layer root that GameObject.Find located, or null if the scene lacks it
            // or ClearSceneInfo has run since.
            return m_layerObject[(int)layer]; 
        }

        //! @brief カメラの取得をする
        //! @param layer
        //! @return UICamera
        public UICamera GetUICamera(ELayer layer){ 
            // The UICamera component of the layer's camera object; the slot is only written when
            // that camera object was found.
            return m_uiCamera[(int)layer]; 
        }
        
        //! @brief カメラの取得をする
        //! @param layer
        //! @return GameObject
        public GameObject GetCameraObject(ELayer layer){ 
            return m_cameraObject[(int)layer]; 
        }        

        //! constructor
        public SystemSceneInfo()
        {
            // UI層を足して、UIの層を一層追加する場合は
            // ELayerにUI層を追加して、
            // LAYER_OBJECT_PATH, CAMERA_PATH, ANCHOR_PATH, PANAL_PATHにも対応するレイヤー名を追加する

            m_layerObject   = new GameObject[(int)ELayer.MAX];
            // All four arrays get one null slot per layer, so accessors used before SetSceneInfo
            // return null instead of throwing.
            m_panel         = new GameObject[(int)ELayer.MAX];
            m_uiCamera      = new UICamera[(int)ELayer.MAX];
            m_cameraObject      = new GameObject[(int)ELayer.MAX];
        }

        //! @brief シーン用カメラ情報の取得をする
        //! @param layerIndex
        //! @param path
        private void SetSceneUICameraInfo(int layerIndex, string path){
            // A missing camera object is only logged. The UICamera slot is filled only when the
            // object exists, and an empty path sets it to null.
            if(!string.IsNullOrEmpty(path)) {
                m_cameraObject[layerIndex]  = GameObject.Find(path);
                if(m_cameraObject[layerIndex] == null){
                    Debug.Log("This Scene havn't [" + path + "]");
                }else{
                    m_uiCamera[layerIndex]      = m_cameraObject[layerIndex].GetComponent<UICamera>();
                }
            }else{
                m_uiCamera[layerIndex]  = null;
            }	
        }

        //! @brief シーン用パネル情報の取得をする
        //! @param layerIndex
        //! @param path
        private void SetScenePanelInfo(int layerIndex, string path){
            // An empty path sets the slot to null without searching. A non-empty path that finds
            // nothing is logged and also leaves null, because Find returned null.
            if(!string.IsNullOrEmpty(path)) {
                m_panel[layerIndex]     = GameObject.Find(path);
                if(m_panel[layerIndex] == null){
                    Debug.Log("This Scene havn't [" + path + "]");
                }
            }else{
                m_panel[layerIndex]     = null;
            }	
        }

        //! @brief シーン用レイヤー情報の取得をする
        //! @param layerIndex
        //! @param path
        private void SetSceneLayerObjectInfo(int layerIndex, string path){
            // Same pattern as the panel lookup, writing into m_layerObject.
            if(!string.IsNullOrEmpty(path)) {
                m_layerObject[layerIndex]   = GameObject.Find(path);
                if(m_layerObject[layerIndex] == null){
                    Debug.Log("This Scene havn't [" + path + "]");
                }
            }else{
                m_layerObject[layerIndex]   = null;
            }	
        }
        
        //! @brief シーン用情報の設定をする
        public void SetSceneInfo(){

            // For every index from 0 to MAX-1 the panel, layer root and camera are looked up in
            // that order. Each path array is read by the same index, so each must hold at least
            // MAX entries.
            for(int i=0; i<(int)ELayer.MAX; ++i){

                // パネルの参照
                SetScenePanelInfo       (i, PANAL_PATH[i]);

                // レイヤーオブジェクトの参照
                SetSceneLayerObjectInfo (i, LAYER_OBJECT_PATH[i]);

                // カメラの参照
                SetSceneUICameraInfo    (i, CAMERA_PATH[i]);
            }

            // The null check means repeated calls (at Awake and on every SetActiveDirector) build
            // the cache object only once.
            if(m_cache == null){
                // キャッシュ用が生成されていなければ作る
                m_cache = new GameObject(CACHE_PATH);
                // Keeps the cache root across level loads; deactivating it makes everything placed
                // under it inactive until it is taken out again.
                Object.DontDestroyOnLoad(m_cache);
                m_cache.SetActive(false);
            }
        }
        
        //! @brief シーン用情報の解放をする
        public void ClearSceneInfo(){
            // Drops the panel and layer root references before a level load so they no longer
            // point at objects of the outgoing scene; SetSceneInfo refills them afterwards.
            for(int i=0; i<(int)ELayer.MAX; ++i){
                m_panel[i]      = null;
                        
                m_layerObject[i]= null;
            }
        }
    }

    //! @brief 状態種別
    protected enum EErrorType
    {
        /// <summary>
        /// Set while an error dialog is built and read in LateUpdate's DIALOG_WAIT. RETRY resumes
        /// m_prevStep on YES; TITLE and LOAD_ERROR go back to the title scene; DOWNLOAD retries on
        /// YES; INTERNET opens m_url and quits; QUIT quits.
        /// </summary>
        RETRY,      //!< リトライ
        TITLE,      //!< タイトルへ
        DOWNLOAD,   //!< ダウンロードリトライ
        QUIT,       //!< 終了
        INTERNET,   //!< 終了しインターネットブラウザ操作
        LOAD_ERROR, //!< 終了　タイトルへ
    };

    //! @brief ダウンロード状態
    protected enum EDownloadState
    {
        /// <summary>
        /// StartDownload sets COUNT_WAIT while the load coroutine sizes the download. The coroutine
        /// then sets READY when bytes are pending or NONE when there are none, and LateUpdate sets
        /// NONE once the download finishes.
        /// </summary>
        COUNT_WAIT,     //!< カウント待ち
        READY,          //!< 開始準備中
        NONE,           //!< ダウンロード不要
    };

    //! @brief ステップ
    protected enum EStep
    {
        //!< シーンロード待ち
        SCENE_LOAD_WAIT,

        /// <summary>
        /// Steps run in declaration order up to MAIN. Update only watches for errors while m_Step
        /// is below ERROR_STEP_START, so any new normal step must be declared before it.
        /// </summary>
        MESSAGE_LOAD_WAIT,
        RESIDENT_LOAD_WAIT,
        GET_DEVICE_TOKEN,
        GET_DEVICE_TOKEN_WAIT,
        START_WAIT_INIT,
        START_WAIT,

        //!< ダウンロード開始
        DOWN_LOAD_INIT,
        //!< ダウンロード開始
        DOWN_LOAD_START,
        //!< ダウンロード中
        DOWN_LOAD,
        //!< ダウンロード完了
        DOWN_LOAD_END,

        //!< リソース再読み込み開始
        RELOAD_RESIDENT_DATA_INIT,
        //!< リソース再読み込み中
        RELOAD_RESIDENT_DATA,
        //!< リソース再読み込み完了
        RELOAD_RESIDENT_DATA_END,

        /// <summary>
        /// Releases the previous binder loads and requests every BINDER resource.
        /// </summary>
        BIND_INIT,
        //!< バインダーファイルの読み込み待ち
        BIND,

        //!< システム開始
        MAIN_INIT,
        //!< システム開始
        MAIN,

        //!< システムエラー
        ERROR_STEP_START,
        //!< システムエラー ダイアログ初期化
        NETWORK_ERROR_DIALOG_INIT    = ERROR_STEP_START,
        //!< システムエラー ダイアログ初期化
        LOAD_ERROR_DIALOG_INIT,
        //!< ダウンロードエラー  ダイアログ初期化
        DOWNLOAD_ERROR_DIALOG_INIT,
        //!< システムエラー ダイアログ初期化
        DOWNLOAD_WRITE_ERROR_DIALOG_INIT,
        //!< システムエラー ダイアログ待ち
        DIALOG_WAIT,
        //!< システムエラー
        DIALOG_END,

        //!< タイトルに戻る
        TO_TITLE,
    };

    //! @brief 常駐データID
    public enum EResidentDataID
    {
        //!< 00a
        ATLAS_00a,
        //<! サブウインドウ
        PREFAB_SUB_WINDOW,
        //<! システムウインドウ
        PREFAB_SYSTEM_WINDOW,
        //<!ローディング
        CHARA_2D_LOADING,

        /// <summary>
        /// LoadReqestResidentData loops up to MAX and reads RESIDENT_DATA_ID_PATH by the same
        /// index, so the paths must follow this enum's order and count.
        /// </summary>
        MAX
    }

    //! @brief 常駐データパス
    public static readonly string[] RESIDENT_DATA_ID_PATH = {
        "UIData/atlas/00/00a/00a",
        "UIData/prefab/00/subWindow",
        "UIData/prefab/00/systemWindow",
        "UIData/atlas/00/00a/chara2d_load",
    };

    //! @brief ダウンロード1分のデータ(byte)
    const long DOWNLOAD_ONE_MINUTE_SIZE = 35 * 1024 * 1024;

    //! @brief ダウンロード確認設定時間
    const float WIFI_TIME_TO_3G = 3.0f;

    // 内部定数定義
    const int   m_iInt = 2;


    //--------------------------------
    // 外部データ参照
    protected string        m_SceneName;        //!< シーン名
    /// <summary>
    /// Manager references fetched once in Awake from SystemManager.Instance and used every frame.
    /// </summary>
    protected SoundManager  m_SoundManager;     //!< サウンド管理用
    protected InputManager  m_InputManager;     //!< 入力管理
    protected SystemIO      m_IO;               //!< ファイルアクセス用

    //--------------------------------
    // ローカルデータ
    protected DirectorBase  m_ActiveDirector = null; //!< ディレクター
    /// <summary>
    /// Set by ChangeScene and cleared by Update once the level load has been issued. While it is
    /// true, Update polls for the fade and the asset unloads to finish.
    /// </summary>
    protected bool          m_bChangeScene;          //!< Unity標準マソースフェードフラグ
    /// <summary>
    /// Only changes inside OnApplicationPause, and only when a director is present.
    /// </summary>
    protected bool          m_bActive = true;        //!< アクティブ状態
    protected EStep         m_Step;                  //!< ステップ
    /// <summary>
    /// The step to resume after a RETRY dialog answered YES. Only the network error branch in
    /// Update stores it.
    /// </summary>
    protected EStep         m_prevStep;              //!< 以前のステップ
    protected EErrorType    m_errorType = EErrorType.TITLE; //!< 状態種別

    protected int                               m_errorState;                           //!< エラー状態
    /// <summary>
    /// Total bytes reported by SystemIO after RequestDownLoad. It is the denominator for progress
    /// and the basis of the minute estimate shown in the download window.
    /// </summary>
    protected long                              m_downLoadRequestByte;                  //!< ダウンロード総サイズ
    /// <summary>
    /// Equal to the total until RetryDownload lowers it to the bytes still requested. The
    /// difference between the total and this value counts as already downloaded.
    /// </summary>
    protected long                              m_retryDownLoadRequestByte;             //!< リトライダウンロード総サイズ
    protected EDownloadState                    m_downloadState;                        //!< ダウンロード状態
    protected bool                              m_bRedownload;                          //!< リダウンロード

    protected SystemSceneInfo                   m_sceneInfo;                            //!< システム用シーン情報クラス
    /// <summary>
    /// Created in Awake as its own object named ButtonCallback; the null check stops a second one
    /// from being made.
    /// </summary>
    protected GameObject                        m_ButtonCallbackGameObject = null;      //!< ボタンコールバックを持つオブジェクト
    protected ButtonCallback                    m_ButtonCallback = null;                //!< ボタンコールバック
    protected NowLoading                        m_loading;                              //!< ローディング
    protected Fade                              m_fade;                                 //!< フェード

    /// <summary>
    /// IDs in EResidentDataID order. LoadReqestResidentData fills the list and ReleaseResidentData
    /// empties it, and GetResidentDataID reads it by index.
    /// </summary>
    protected System.Collections.Generic.List<SystemIO.UniqueID>    m_residentDataIDList = new System.Collections.Generic.List<SystemIO.UniqueID>();   //!< 常駐データのIDリスト
    /// <summary>
    /// IDs of the binder loads made in BIND_INIT; their order sets the bind priority in BIND.
    /// </summary>
    protected System.Collections.Generic.List<SystemIO.UniqueID>    m_bindIDList         = new System.Collections.Generic.List<SystemIO.UniqueID>();   //!< 常駐データのIDリスト

    /// <summary>
    /// Tasks that UpdateTask advances every frame and removes once IsEnd reports true.
    /// </summary>
    protected System.Collections.Generic.List < TaskBase > m_taskList;                  //!< タスクリスト
    /// <summary>
    /// The single dialog task the state machine is watching, either the download window or an error
    /// dialog. It is set to null once its outcome has been handled.
    /// </summary>
    protected SubWindowTask m_task;                                                     //!< ダウンロード終了等のタスク
    /// <summary>
    /// Becomes true at MAIN_INIT and false when an error sends the game back to title. While it is
    /// false, server error codes also open the error dialog.
    /// </summary>
    protected bool m_isStart;                                                           //!< システム起動しているか
    /// <summary>
    /// Set by RequestUnloadUnusedAssets. Update calls Resources.UnloadUnusedAssets once no asset
    /// unloads are pending, then clears the flag.
    /// </summary>
    protected bool m_isReqUnloadUnusedAssets = false;                                   //!< 不要リソースの削除要求が来たか

    /// <summary>
    /// Obtained in GET_DEVICE_TOKEN and polled in GET_DEVICE_TOKEN_WAIT until it yields a token or
    /// an error.
    /// </summary>
    protected Teldanor.RemoteNotificationManager  m_rnMgr;    //!< プッシュ通知管理

    /// <summary>
    /// Filled from the response's message field on an app version error and opened by the INTERNET
    /// branch in LateUpdate.
    /// </summary>
    protected string m_url;                                 //!< アプリ未対応の場合へ開くURL
	//--------------------------------
    // シーン初期化
    private T AddTask<T>(T t) where T : TaskBase{
        // Registers the task for UpdateTask and returns it with its own type, so callers keep a
        // typed reference such as SubWindowTask.
        m_taskList.Add(t);
        return t;
    }

    //! @brief タスクの更新をする
    //! @return void
    private  void UpdateTask(){
        if(m_taskList.Count != (int)DefinitionCommon.Value.N0)
        {
            // Ended tasks are collected here and removed after the loop, because removing from
            // m_taskList inside its own foreach would throw InvalidOperationException.
            System.Collections.Generic.List < TaskBase> endTaskList = new System.Collections.Generic.List<TaskBase>();

            foreach(TaskBase task in m_taskList)
            {
                // A task that has already ended is not updated again.
                if(task.IsEnd()){
                    endTaskList.Add(task);
                    continue;
                }

                task.Update();
				
                // A task that ends during its own Update skips UpdateChildTask for that frame.
                if(task.IsEnd()){
                    endTaskList.Add(task);
                    continue;
                }

                task.UpdateChildTask();
			}
			
			foreach(TaskBase task in endTaskList)
			{
				m_taskList.Remove(task);
			}
		}
	}
    
    //! @brief ダウンロードを開始する
    public void StartDownload(){

        // COUNT_WAIT is set before the coroutine starts, so DOWN_LOAD_START keeps waiting until
        // load() has chosen READY or NONE.
        m_downloadState = EDownloadState.COUNT_WAIT;
        StartCoroutine(load());
    }

    //! @brief ダウンロード完了しているか
    //! @return bool
    public bool isDwonloadEnd(){

        //リダウンロード中か
        if(m_bRedownload){
            return false;
        }

        // Only NONE counts as finished; COUNT_WAIT and READY mean the size check or the transfer
        // is still under way.
        switch(m_downloadState)
        {
            case EDownloadState.COUNT_WAIT:
            case EDownloadState.READY:
                return  false;

            case EDownloadState.NONE:
            default:
                break;
        }
    
        return true;
    }

    //! @brief ダウンロード進行度取得
    //! @return 進行度　パーセンテージで渡す
    public int GetDownloadPercent(){

        // Sums the bytes already written, the bytes of the request in flight, and the bytes
        // completed before the latest retry. Example: total 200 MB, retry size 80 MB, 30 MB
        // written and 10 MB in flight give 30 + 10 + 120 = 160 MB, which is 0.8 of the total
        // before scaling by N100.
        long nowDownloadByte = m_IO.GetDownLoadByte() + m_IO.GetNowDownLoadByte() + (m_downLoadRequestByte - m_retryDownLoadRequestByte);
        // The float result is truncated toward zero by the int cast.
        int persent = (int)((float)(((float)nowDownloadByte * (float)DefinitionCommon.Value.N100)/(float)m_downLoadRequestByte));

        // When some bytes have arrived but the truncated percentage equals N0, N1 is returned
        // instead, so the display moves as soon as data starts coming in.
        if(persent == (int)DefinitionCommon.Value.N0 && nowDownloadByte > (int)DefinitionCommon.Value.N0)
        {
            return (int)DefinitionCommon.Value.N1;
        }
        
        return persent;
    }

    //! @brief ダウンロードリトライ
    //! @return void
    public void RetryDownload(){
        //サーバーからのダウンロード予定サイズを計測しなおす
        m_retryDownLoadRequestByte  = m_IO.GetRetryDownLoadRequestByte();

        //ダウンロードリクエストを全て残す
        m_IO.Retry();

        //失敗したリクエストの情報を全て排除する
        m_IO.ClearErrorDownload();
        // Both error lists are cleared before the machine returns to DOWN_LOAD_START, because
        // Update re-enters the download error dialogs whenever IsDownloadError or
        // IsDownloadWriteError is true.
        m_IO.ClearErrorDownloadWrite();
    }

    //! @brief ダウンロードの状態取得
    //! @return bool
    public int GetDownloadState(){

        // Returned as the EDownloadState ordinal: 0 COUNT_WAIT, 1 READY, 2 NONE.
        return (int)m_downloadState;
    }

    public void Awake() {
        // The frame rate is set to the same value again in START_WAIT once authentication ends.
        Application.targetFrameRate = (int)DefinitionCommon.ESetting.FPS30;

        // Keeps this object, and with it the task list, the fade and the state machine, alive
        // across Application.LoadLevel.
        DontDestroyOnLoad(this);

        // 外部データ参照
        m_SoundManager      = SystemManager.Instance.GetSoundManager();     // サウンド管理用
        m_InputManager      = SystemManager.Instance.GetInputManager();     // 入力管理
        m_IO                = SystemManager.Instance.GetIO();               // ファイルアクセス用

        // ローカルデータ初期化
        m_ActiveDirector    = null;                                         // ディレクター
        m_bChangeScene      = false;                                        // Unity標準マソースフェードフラグ
        m_Step              = EStep.SCENE_LOAD_WAIT;                        // ステップ
        
        m_fade              = new Fade();
        m_loading           = new NowLoading();

        // Installs the message manager's system data now; LoadEndResidentData later replaces it
        // with the loaded SYSTEM message resource.
        SystemManager.Instance.SetSystemMessage(SystemManager.Instance.GetMessageManager().GetSystemData());

        //起動時のシーン設定
         m_SceneName = "title";

         m_taskList = new System.Collections.Generic.List<TaskBase>();
         m_sceneInfo = new SystemSceneInfo();

         // Needs m_sceneInfo from the line before. It finds the startup scene's layer objects and
         // creates the cache root.
         SetSceneInfo();
         
         // このコンポーネントをアタッチしたオブジェクトは、
         // シーンを切り替えても、保存されるため、
         // 並行で動作するべき処理は、ここから作りだす

         // ボタンコールバックの初期化
         if(m_ButtonCallbackGameObject == null){
            m_ButtonCallbackGameObject = new GameObject("ButtonCallback");
            m_ButtonCallback = m_ButtonCallbackGameObject.AddComponent<ButtonCallback>();
         }
        
        // Subshaders whose LOD is above this limit are skipped; OnDestroy restores the unlimited
        // value.
        Shader.globalMaximumLOD = 2000; 
        Handheld.ClearShaderCache();
    }

    protected void OnDestroy(){
        Shader.globalMaximumLOD = int.MaxValue;
    }
    
    /*!
    * @brief 初期化
    */
    public void Start() {
        // Fade and loading are created here. Until m_fade reports started, Update and LateUpdate
        // do nothing beyond the fade and loading updates.
        m_fade.Create();
        m_loading.Create();
    }

    /*!
    * @brief 更新
    */
    public void Update(){

        // Before the fade has started, only the fade and the loading display advance; the state
        // machine, tasks, input and sound wait.
        if(m_fade.IsStart() == false){
            m_fade.Update();
            m_loading.Update();
            return;
        }

        //ステップが終了以前ならエラー監視
	    if(m_Step < EStep.ERROR_STEP_START){

            //ネットワークでのエラー
            if(NetworkWork.Instance.responseId != NETWORK_RESPONSE_ID.NONE){

                // ユーザーエラー
                if((NETWORK_RESPONSE_ID.USER_ERcode_END >= NetworkWork.Instance.responseId) && (NETWORK_RESPONSE_ID.USER_ERcode_START <= NetworkWork.Instance.responseId)){
                    // The current step is saved so that a RETRY answer can resume it. User error
                    // codes always open the dialog.
                    m_prevStep = m_Step;
                    m_Step = EStep.ERROR_STEP_START;

                    //待機中にネットワークエラーが来たら、待機中断
                    if(m_task != null) m_task.RequestFrameOut();
                }
                // サーバーエラー
                else if((m_isStart == false) && (NETWORK_RESPONSE_ID.SERVER_ERcode_END >= NetworkWork.Instance.responseId) && (NETWORK_RESPONSE_ID.SERVER_ERcode_START <= NetworkWork.Instance.responseId)){
                    // Server error codes open the dialog only before MAIN_INIT has set m_isStart.
                    m_prevStep = m_Step;
                    m_Step = EStep.ERROR_STEP_START;

                    //待機中にネットワークエラーが来たら、待機中断
                    if(m_task != null) m_task.RequestFrameOut();
                }
            }

            //ロードでのエラー
            if(m_IO.IsLoadError())
            {
                // These checks run in order, so when several failures show up in one frame the
                // last matching one decides m_Step. They do not save m_prevStep, since none of
                // their dialogs resumes it.
                m_Step = EStep.LOAD_ERROR_DIALOG_INIT;
                
                //待機中にネットワークエラーが来たら、待機中断
                if(m_task != null) m_task.RequestFrameOut();
            }
		
            //リソース解凍時のエラー
            if(m_IO.IsDownloadError()){

                m_Step = EStep.DOWNLOAD_ERROR_DIALOG_INIT;

                //待機中にネットワークエラーが来たら、待機中断
                if(m_task != null) m_task.RequestFrameOut();
            }
		
            //リソースダウンロード時のエラー
            if(m_IO.IsDownloadWriteError()){

                m_Step = EStep.DOWNLOAD_WRITE_ERROR_DIALOG_INIT;

                //待機中にネットワークエラーが来たら、待機中断
                if(m_task != null) m_task.RequestFrameOut();
            }

        }//エラー監視

        // リソース読み込み更新
        SystemManager.Instance.UpdateLoadScene();


        // ----------
        // 自身の更新
        m_InputManager.Update();                 // 入力判定

        // 画面フェードの更新
        m_fade.Update();
        
        // タスクの更新
        UpdateTask();

        //--------------------------------
        // シーンの取捨選択

        switch( m_Step ) {
            // The first two steps each run once and move on the next frame; the loading screen is
            // forced on before resident data is requested.
            case EStep.SCENE_LOAD_WAIT:{
                    FoxPlugin.sendStartSession();
                    
                    // ローディング表示
                    ForceNowLoadingReq();

                    m_Step = EStep.MESSAGE_LOAD_WAIT;
                }
                break;		
            case EStep.MESSAGE_LOAD_WAIT:{
                    // ロード開始
                    LoadReqestResidentData();

                    m_Step = EStep.RESIDENT_LOAD_WAIT;
                }
                break;
            case EStep.RESIDENT_LOAD_WAIT:{
                    // The next step is set first and put back while loads are outstanding, so
                    // LoadEndResidentData runs only on the frame when all requests are done.
                    m_Step = EStep.GET_DEVICE_TOKEN;

                    if(IsLoadingResidentData()){
                        // ロード待ち
                        m_Step = EStep.RESIDENT_LOAD_WAIT;
                        break;
                    }
                    
                    // 常駐データの読み込み終了処理
                    LoadEndResidentData();
                }
                break;
            case EStep.GET_DEVICE_TOKEN:
                m_rnMgr = Teldanor.RemoteNotificationManager.GetInstance();
                // The registration result arrives later; GET_DEVICE_TOKEN_WAIT polls for it.
                m_rnMgr.RegisterForAndroid("YOUR_GCM_SENDER_ID");
                m_Step = EStep.GET_DEVICE_TOKEN_WAIT;
                break;
            case EStep.GET_DEVICE_TOKEN_WAIT:
                // This step waits until registration returns either a device token or an error.
                string deviceToken = m_rnMgr.GetDeviceToken();
                if((deviceToken == null) && string.IsNullOrEmpty(m_rnMgr.GetRegistrationError())){
                    break;
                }
                
                // デバイストークン受信時
                if(deviceToken != null){
                    var ni = NetworkWork.Instance;
                    ni.deviceToken = deviceToken;
                    Debug.Log("Recieve DeviceToken = " + deviceToken);
                }
                
                // GCMへの登録がエラーの場合
                string registrationError = m_rnMgr.GetRegistrationError();
                if((registrationError != null) && (registrationError != string.Empty)){
                    Debug.LogError("Notification Register Error = " + registrationError);
                }

                m_Step = EStep.START_WAIT_INIT;
                break;
            case EStep.START_WAIT_INIT:
                // Only constructs the request here; START_WAIT then polls
                // NetworkManager.Instance.isEnd for it to finish.
                new NetReqAuth();
                m_Step = EStep.START_WAIT;
                break;

            case EStep.START_WAIT:
                if(NetworkManager.Instance.isEnd == false){
                    break;
                }
                Application.targetFrameRate = (int)DefinitionCommon.ESetting.FPS30;
                m_Step = EStep.DOWN_LOAD_INIT;
                break;

            case EStep.DOWN_LOAD_INIT:
                //ダウンロード開始
                StartDownload();
                m_Step = EStep.DOWN_LOAD_START;

                break;

            case EStep.DOWN_LOAD_START:
                
                // ダウンロード中はディスプレイを消す制御をできないようにする
                AndroidBinding.AutoSleepDisable();

                //ダウンロード準備待ち
                if(m_downloadState == EDownloadState.COUNT_WAIT){
                    // Stays in this step each frame until load() leaves COUNT_WAIT.
                    break;
                }
                
                // 描画処理を始める
                // ダウンロードを開始
                m_IO.DownloadStart();

                // タスクを開始
                if(m_downloadState == EDownloadState.READY)
                {
                    //ローディングTIPS消去
                    m_loading.DisableTips();

                    // READY means bytes are pending, so a download window is placed on the
                    // UI_WINDOW panel with the server's download message followed by system
                    // messages 126 to 133.
                    m_task = AddTask(new SubWindowTask(
                        SystemManager.Instance.GetSystemMessageNo(67),
                        SystemManager.Instance.GetSystemMessageNo(68),
                        SubWindowType.DOWNLOAD_DATA,
                        UIWidget.Pivot.Center,
                        SystemManager.Instance.GetSystemSceneInfo().GetPanel(SystemSceneInfo.ELayer.UI_WINDOW)
                    ));

                    m_task.SetLoadingAtlas(m_loading.loadingAtlas);

                    m_task.AddContentMessage(NetworkWork.Instance.downloadMessage);
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(126));
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(127));
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(128));
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(129));
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(130));
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(131));
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(132));
                    m_task.AddContentMessage(SystemManager.Instance.GetSystemMessageNo(133));

                    // Whole minutes at 35 MiB per minute, with integer division. Example: a 100
                    // MiB request gives 2, and anything under 35 MiB gives 0, which is raised to
                    // N1.
                    int downmintute = (int)(m_downLoadRequestByte / DOWNLOAD_ONE_MINUTE_SIZE);
                    if(downmintute < (int)DefinitionCommon.Value.N1){
                        downmintute = (int)DefinitionCommon.Value.N1;
                    }
                    
                    // Multiplies the minute estimate by 3.0 and truncates, so 2 minutes gives 6.
                    int byte3gminute = (int)((float)downmintute * WIFI_TIME_TO_3G);

                    // Format item 0 receives the minute estimate and item 1 the multiplied figure.
                    m_task.SetPostscriptTxt(string.Format(SystemManager.Instance.GetSystemMessageNo(136), downmintute, byte3gminute));

                    // From here LateUpdate ends the download by watching DownLoadRequestExist.
                    m_Step = EStep.DOWN_LOAD;
                }
                else
                {
                    // With nothing to download, the resident reload is skipped and the binders
                    // load at once.
                    m_Step = EStep.BIND_INIT;
                }
                break;
				
            case EStep.DOWN_LOAD:
                if(m_task != null){

                    //ダウンロード進行度を伝える
                    long nowDounloadByte    = m_IO.GetDownLoadByte() + m_IO.GetNowDownLoadByte() + (m_downLoadRequestByte - m_retryDownLoadRequestByte);
                    m_task.SetDownloadProgress(nowDounloadByte, m_downLoadRequestByte);
                }
 
                break;
                
            case EStep.DOWN_LOAD_END:
			    
                // Starts a master fade-out; RELOAD_RESIDENT_DATA_INIT waits for it before touching
                // resident data.
                FadeOut(FadeType.MASTER, (float)EValue.V20 / (float)DefinitionCommon.Value.N200); // 次のシーンへ

                m_Step = EStep.RELOAD_RESIDENT_DATA_INIT;
                break;
			
            case EStep.RELOAD_RESIDENT_DATA_INIT:
                //常駐データのリロード開始

                // フェード中？
                if( IsFade(FadeType.MASTER) ) {
                    // The release and the reload start only after the master fade has finished.
                    break;
                }

                // 常駐データの解放
                ReleaseResidentData();
                
                // ロード開始
                LoadReqestResidentData();

                // The release runs first so m_residentDataIDList is emptied before the new IDs are
                // appended; otherwise GetResidentDataID would keep returning the old IDs.
                m_Step = EStep.RELOAD_RESIDENT_DATA;
                break;
			
			
            case EStep.RELOAD_RESIDENT_DATA:
                //ロード待ち
                if( IsLoadingResidentData() ) {
                    break;
                }
                m_Step = EStep.RELOAD_RESIDENT_DATA_END;
                break;
			

            case EStep.RELOAD_RESIDENT_DATA_END:
                //常駐データリロード完了
                LoadEndResidentData();
                // Both startup paths, with or without a download, meet at BIND_INIT.
                m_Step = EStep.BIND_INIT;
                break;

            case EStep.BIND_INIT:

                //まえのやつ消す
                foreach(SystemIO.UniqueID id in m_bindIDList){
                    // Earlier binder loads are released first, so passing through BIND_INIT again
                    // after returning to title does not keep two sets loaded.
                    m_IO.Release(id,true);
                }
                m_bindIDList.Clear();

                //取得
                for(int idx = ResourcePath.GetNumResources(EResourceID.BINDER), i = (int)DefinitionCommon.Value.N0 ; i < idx ; ++i){
                    SResourceData data = ResourcePath.Get(EResourceID.BINDER, (uint)i);
                    string path = SystemIO.GetCachePath(data.path);

                    SystemIO.UniqueID id = m_IO.RequestLoad(path, EResourceDataType.CPK, EResourceLocation.LOCAL, true);
                    m_bindIDList.Add(id);
                }

                m_Step = EStep.BIND;
                break;

            case EStep.BIND:

                //全て読みこまれて
                if(m_IO.RequestExist()){
                    // Waits until SystemIO has no outstanding requests of any kind, not only the
                    // binder ones.
                    break;
                }
    
                //優先度つける

                int priority = (int)DefinitionCommon.Value.N0;
                foreach(SystemIO.UniqueID id in m_bindIDList){

                    // Priorities follow list order: the first binder gets N0 and each following
                    // one gets one more.
                    SystemIO.SetBindPriority(m_IO.GetBindId(id), priority);

                    priority++;
                }

                m_Step = EStep.MAIN_INIT;
                break;
            case EStep.MAIN_INIT:
                // フェード中？
                if( IsFade(FadeType.MASTER) ) {
                    break;
                }
                Debug.Log("SaveListVersion");
                // Runs only after the master fade has finished and the binders have been
                // prioritised.
                ResourcePath.SaveListVersion(); //!< アセットの書き込み保存

                // ダウンロード終了後はスリープOK
                AndroidBinding.AutoSleepEnable();

                // From here on, server error codes no longer interrupt. MAIN has no case of its
                // own, so it runs the default branch every frame.
                m_isStart = true;

                m_Step = EStep.MAIN;
                break;
            // The defaults give a one-button dialog with message 20 and error type QUIT; the
            // switch on the response ID overrides them.
            case EStep.ERROR_STEP_START:{
                //ネットワークのエラー処理
                
                string    title = SystemManager.Instance.GetSystemMessageNo(19); //エラー
                string       tx = SystemManager.Instance.GetSystemMessageNo(20); //タイトルロード。
                string      usl = SystemManager.Instance.GetSystemMessageNo(2);
                string      usr = SystemManager.Instance.GetSystemMessageNo(2);
                SubWindowType st = SubWindowType.OK;
                m_errorType      = EErrorType.QUIT;

                // Codes in the user range keep the QUIT defaults; every other unlisted code
                // becomes a YES/NO retry dialog.
                switch(NetworkWork.Instance.responseId){
                    //再起動
                    default:{
                            // ユーザーエラー
                            if((NETWORK_RESPONSE_ID.USER_ERcode_END >= NetworkWork.Instance.responseId) && (NETWORK_RESPONSE_ID.USER_ERcode_START <= NetworkWork.Instance.responseId)){
                            
                            }else{
                                title   = SystemManager.Instance.GetSystemMessageNo(19); //エラー
                                tx      = SystemManager.Instance.GetSystemMessageNo(18); //再試行
                                usl     = SystemManager.Instance.GetSystemMessageNo(9); //おｋ
                                usr     = SystemManager.Instance.GetSystemMessageNo(7); //いいえ
                                st      = SubWindowType.YES_NO;
                                m_errorType = EErrorType.RETRY;
                            }
                        }
                        break;
                        
                    //アプリバージョン不正
                    case NETWORK_RESPONSE_ID.ERROR_APP_VERSION:{
                        title   = SystemManager.Instance.GetSystemMessageNo(73); //通信エラー
                        tx      = SystemManager.Instance.GetSystemMessageNo(74); //アプリケーションの更新が必要です。
                        JsonTable json = NetworkWork.Instance.responseTable;
                        // The URL comes from the response table's message field and is opened
                        // after the dialog is closed.
                        m_url   = json.GetString("message");

                        m_errorType = EErrorType.INTERNET;
                    } 
                    break;
                    
                    //アプリ認証失敗
                    case NETWORK_RESPONSE_ID.DEVICE_AUTHORIZE:{
                        title   = SystemManager.Instance.GetSystemMessageNo(25); //アプリ認証失敗
                        tx      = SystemManager.Instance.GetSystemMessageNo(26); //パッケージ違い。
                    }
                    break;
                    
                    //アカウントオーバー
                    case NETWORK_RESPONSE_ID.ERROR_ACCOUNT_OVER:{
                        // Appends the device ID to the default text; the dialog still quits.
                        tx = tx + "\n\n" + NetworkWork.Instance.deviceId;
                    }
                    break;
                    
                    //メンテナンス中
                    case NETWORK_RESPONSE_ID.MAINTENANCE:{
                        JsonTable json = NetworkWork.Instance.responseTable;
                        // The server's message is used when present; a null or empty one falls
                        // back to message 24.
                        tx = json.GetString("message");
                        title   = SystemManager.Instance.GetSystemMessageNo(23);
                        if(string.IsNullOrEmpty(tx))
                        {
                            tx = SystemManager.Instance.GetSystemMessageNo(24);    //ゲームオンメンテナンス中です。
                        }
                        usl     = SystemManager.Instance.GetSystemMessageNo(9); //おｋ
                    }
                    break;
                    
                    //アセットリストバージョン不正
                    case NETWORK_RESPONSE_ID.ERROR_ASSET_LIST_VERSION:{

                        // Decrypts and parses the response, then stores the new asset list, its
                        // versions and the download message in NetworkWork. The TITLE branch and
                        // TO_TITLE then rerun load(), which reads them.
                        string body = NetworkWork.Instance.DecryptRc4Text(NetworkWork.Instance.responseText);
                        JsonTable json      = new JsonTable(body);
                        NetworkWork.Instance.assetListPathList      = json.GetObject<string[]>("asset_list");
                        NetworkWork.Instance.assetListVersionList   = json.GetObject<int[]>("asset_list_ver");
                        NetworkWork.Instance.downloadMessage        = json.GetObject<string>("download_msg");

                        // 更新中 表示
                        title = SystemManager.Instance.GetSystemMessageNo(36); 
                        tx    = SystemManager.Instance.GetSystemMessageNo(37);

                        m_errorType  = EErrorType.TITLE;

                        break;
                    }
                    
                    case NETWORK_RESPONSE_ID.RETCODE_ERROR_CONNECT_HARDWARE:{
                        title   = SystemManager.Instance.GetSystemMessageNo(21); //通信エラー
                        tx      = SystemManager.Instance.GetSystemMessageNo(22); //通信失敗。
                        usl     = SystemManager.Instance.GetSystemMessageNo(9); //おｋ
                        usr     = SystemManager.Instance.GetSystemMessageNo(7); //いいえ
                        st      = SubWindowType.YES_NO;
                        m_errorType = EErrorType.RETRY;
                    }
                    break;

                    case NETWORK_RESPONSE_ID.ERROR_INCOMPATIBLE_DEVICE:{
                        JsonTable json = NetworkWork.Instance.responseTable;
                        // Both the title and the body come from the response table.
                        title = json.GetString("title");
                        tx    = json.GetString("message");
                        usl   = SystemManager.Instance.GetSystemMessageNo(9); //おｋ
                    }
                    break;
                }
                    
                 // m_task is replaced here, and LateUpdate waits for this dialog to end.
                 m_task = AddTask(new SubWindowTask(title,tx,st,UIWidget.Pivot.Center));
                 // OK dialogs show usl on the centre button; YES_NO dialogs get usr and usl in
                 // that order.
                 if(st == SubWindowType.OK){
                    m_task.SetButtonCenterTxt(usl);
                 }else{
                    m_task.SetButtonTxt(usr,usl);
                 }
                 m_task.SetErrorID((int)NetworkWork.Instance.responseId);
            
                 m_Step = EStep.DIALOG_WAIT;
                }
                break;
            case EStep.LOAD_ERROR_DIALOG_INIT:{
                //ロードエラー
                //エラー確認通知なし
                if(m_IO.RequestExistNoError() == false)
                {
                    // The dialog opens only once m_IO.RequestExistNoError() reports false; until
                    // then this step repeats every frame.
                    m_task = AddTask(new SubWindowTask(SystemManager.Instance.GetSystemMessageNo(34),SystemManager.Instance.GetSystemMessageNo(35),SubWindowType.OK,UIWidget.Pivot.Center));
                    m_task.SetButtonCenterTxt(SystemManager.Instance.GetSystemMessageNo(9));
                    m_errorType = EErrorType.LOAD_ERROR;
                    m_Step = EStep.DIALOG_WAIT;
                }
                }
                break;
                
            
            case EStep.DOWNLOAD_ERROR_DIALOG_INIT:{
                // Decompression and write failures share one title, the same buttons and the
                // DOWNLOAD error type; only the body message differs.
                m_task = AddTask(new SubWindowTask(SystemManager.Instance.GetSystemMessageNo(69),SystemManager.Instance.GetSystemMessageNo(70),SubWindowType.YES_NO,UIWidget.Pivot.Center));
                
                m_task.SetButtonTxt(SystemManager.Instance.GetSystemMessageNo(7),SystemManager.Instance.GetSystemMessageNo(9));
                m_errorType = EErrorType.DOWNLOAD;
                
                m_Step = EStep.DIALOG_WAIT;
                }
                break;
            case EStep.DOWNLOAD_WRITE_ERROR_DIALOG_INIT:{
                m_task = AddTask(new SubWindowTask(SystemManager.Instance.GetSystemMessageNo(69),SystemManager.Instance.GetSystemMessageNo(121),SubWindowType.YES_NO,UIWidget.Pivot.Center));
                
                m_task.SetButtonTxt(SystemManager.Instance.GetSystemMessageNo(7),SystemManager.Instance.GetSystemMessageNo(9));
                m_errorType = EErrorType.DOWNLOAD;
                
                m_Step = EStep.DIALOG_WAIT;
                }
                break;
            // Both steps are handled in LateUpdate; Update does nothing for them.
            case EStep.DIALOG_WAIT:
            case EStep.DIALOG_END:
                break;
            case EStep.TO_TITLE:
                // Waits for network activity to end, then loads saved game data and restarts the
                // sequence from DOWN_LOAD_INIT. The later steps then run again, and MAIN_INIT sets
                // m_isStart once more.
                if(NetworkManager.Instance.isEnd == false){
                    break;
                }
                //実績ロード
                GlobalSave.LoadGameData();
                
                m_Step = EStep.DOWN_LOAD_INIT;

                break;


            // Only MAIN reaches this branch. The Escape key, which Unity reports for the Android
            // back button, is forwarded to ButtonCallback.
            default:
                
                //たんまつ戻るボタンコールバック
                if(Input.GetKeyDown(KeyCode.Escape))
                {
                    m_ButtonCallback.SendBackButton();
                }

                break;
        }

        // サウンドの更新
        m_SoundManager.Update();

        // シーン切り替えの監視
	    if(m_bChangeScene) {

            // The level load waits until the master fade is no longer running and SystemIO has no
            // pending asset unloads.
            if(SystemManager.Instance.IsFade(FadeType.MASTER) == false && m_IO.GetUnloadAssetListCount() == (int)DefinitionCommon.Value.N0)
            {
                m_IO.enableUnloadAsset = false;

                //通常はディレクターで破棄するが。
                Destroy(m_ActiveDirector);
                m_ActiveDirector = null;
	
                // The flag is cleared so the load is issued once, and the scene references are
                // dropped before Application.LoadLevel.
                m_bChangeScene         = false;
                        
                //シーン情報の削除
                RemoveSceneInfo();

                Handheld.ClearShaderCache();

                // Resident data survives the switch. Only non-resident resources are released
                // after the load call, and the loading screen is then forced on with random tips.
                Application.LoadLevel(m_SceneName);			//実際にシーンをロードする
                
                //不要リソースの解放
                m_IO.ReleaseAllNoResident();

                ForceNowLoadingReq();
                
                NowLoadingSetTipsRandom();
            }
	    }

        // Runs only after pending asset unloads are finished, so a request made earlier waits here
        // across frames.
        if(m_isReqUnloadUnusedAssets && m_IO.GetUnloadAssetListCount() == (int)DefinitionCommon.Value.N0)
        {
            Resources.UnloadUnusedAssets();
            m_isReqUnloadUnusedAssets = false;
        }

        m_loading.Update();
    }

    /*!
    * @brief 遅延更新
    */
    public void LateUpdate() {

        // As in Update, nothing happens here until the fade has started.
        if(m_fade.IsStart() == false){
            return;
        }

        switch(m_Step)
        {
            case EStep.DOWN_LOAD:
            
                if(m_task != null)
                {
                    // When no download request remains, the window is set to full, closed with
                    // RequestFrameOut and dropped, and the machine moves to DOWN_LOAD_END. Setting
                    // NONE makes isDwonloadEnd report true.
                    if(m_IO.DownLoadRequestExist() == false)
                    {
					m_task.SetDownloadProgress(m_downLoadRequestByte, m_downLoadRequestByte);

                        m_downloadState = EDownloadState.NONE;
                        
                        m_task.RequestFrameOut();
                        m_task = null;

                        m_Step = EStep.DOWN_LOAD_END;
                    }
                }

                break;

            case EStep.DIALOG_WAIT:
                if(m_task != null){

                    // Waits until the dialog task has ended before reading its result.
                    if(m_task.IsEnd() == false){
                        break;
                    }


                    switch(m_errorType){
                        //リトライ
                        case EErrorType.RETRY:
                            if(m_task.GetResult() == SubWindowTask.Result.YES){
                                NetworkManager.Instance.Retry();
                                // Resumes the step that Update saved when it detected the network
                                // error.
                                m_Step = m_prevStep;
                            }else{
                                Application.Quit();
                            }
                            break;
                        
                        // Sound is stopped and closed and non-resident data released before
                        // ChangeScene to title. TO_TITLE then waits for network activity before
                        // rerunning the download.
                        case EErrorType.TITLE:
                            m_SoundManager.StopBGM();
                            m_SoundManager.StopAllLoopSE();
                            m_IO.ReleaseAllNoResident();
                            m_SoundManager.CloseAllBGM();
                            m_SoundManager.CloseAllSE();
                            SystemManager.Instance.ChangeScene("title");
                            m_Step = EStep.TO_TITLE;
                            // Cleared so that server errors open the dialog again during the
                            // repeated startup.
                            m_isStart = false;
                            break;

                        case EErrorType.DOWNLOAD:
                            if(m_task.GetResult() == SubWindowTask.Result.YES){
                                // RetryDownload lowers the remaining byte count and clears the
                                // errors. The machine then re-enters DOWN_LOAD_START, which calls
                                // m_IO.DownloadStart again.
                                RetryDownload();

                                m_Step = EStep.DOWN_LOAD_START;
                            }else{
                                Application.Quit();
                            }
                            break;

                        case EErrorType.INTERNET:{
                            // Opens the URL taken from the app version error response, then quits.
                            Application.OpenURL(m_url);
                            Application.Quit();
                        }
                            break;

                        case EErrorType.LOAD_ERROR:
                            m_SoundManager.StopBGM();
                            m_SoundManager.StopAllLoopSE();
                            m_IO.ReleaseAllNoResident();
                            m_SoundManager.CloseAllBGM();
                            m_SoundManager.CloseAllSE();
                            SystemManager.Instance.ChangeScene("title");
                            // Same teardown as TITLE, plus the load error is cleared so Update's
                            // check does not fire again once the startup steps rerun.
                            m_IO.ClearErrorLoad();
                             m_Step = EStep.TO_TITLE;
                            m_isStart = false;
                            break;

                        default:
                            Application.Quit();
                            break;
                    }
                    
                    // Cleared after every outcome so the next error can assign a new dialog.
                    m_task = null;
                }
                break;

            default:
                break;
        }

        m_SoundManager.LateUpdate();		// サウンドの更新
    }

    /*!
    * @brief物理更新
    */
    public void FixedUpdate() {

        if(m_fade.IsStart() == false){
            return;
        }
    }

    public void OnGUI() {
    }

    /*
        アプリ復帰時にフォーカスが当たると実行
     */
    public void OnApplicationFocus(){
    }

    /*
        アプリ中断時
     */
    public void OnApplicationPause (bool paused){

        // The director's pause follows the paused argument when a director is present.
        if(m_ActiveDirector){

            // アクティブ状態になる
            if(paused){
                m_ActiveDirector.PauseStart();
                m_bActive = false;
            }else{
                m_ActiveDirector.PauseEnd();
                m_bActive = true;
            }
        }

        // Session end is reported on pause and session start on resume, whether or not a director
        // is present.
        if(paused) {
            // ポーズ前
            FoxPlugin.sendEndSession();
        }else {
            // ポーズ終了、再開
            Debug.Log("OnApplicationPause paused : false");
            FoxPlugin.sendStartSession();

            // アプリケーション起動のFacebookPush
            AndroidBinding.FacebookPublishInstall();
        }
    }

    /*!
    * @brief アプリケーションの終了
    */
    public void OnApplicationQuit(){
        FoxPlugin.sendEndSession();
    }
    
    /*!
    * @brief シーン切り替え
    * @param string name				@IN:シーン名
    * @param float fFadeOutTime			@IN:BGMフェードアウト時間
    * @param bool bNonStopBGM			@IN:BGMを止めない場合
    */
    public void ChangeScene(string name, float fFadeOutTime, bool bNonStopBGM)
    {
        // Only records the request: the director is disabled, a zero-length master fade-out
        // starts, and m_bChangeScene makes Update perform the load later.
        m_SceneName = name;
	    if( m_ActiveDirector != null ) {
            m_ActiveDirector.enabled = false;
        }
	
	    // 強制画面フェードを行う
	    SystemManager.Instance.FadeOut(FadeType.MASTER, 0.0f);	
        m_bChangeScene = true;

        // fFadeOutTime only takes effect when the BGM is stopped.
        if(bNonStopBGM == false) {
            m_SoundManager.StopBGM(fFadeOutTime);
        }
    }

    //! @brief アクティブディレクターセット
    //! @param director
    public void SetActiveDirector(DirectorBase director)
    {
        // Each new director triggers SetSceneInfo, which looks up the layer objects again in the
        // scene that is now loaded.
        m_ActiveDirector = director;
        
        SetSceneInfo();
    }

    //! @brief アクティブディレクター取得
    //! @return 
    public DirectorBase GetActiveDirector(){
        return m_ActiveDirector;
    }

    /**
    * @brief システム起動取得
    * @return true ： 起動中　false ： 停止中
    */
    public bool IsSystemStart(){
        return m_isStart;
    }

    /*
    * @brief NowLoading開始
    * @return void
    */
    public void NowLoadingReq()
    {
        m_loading.DrawReq();
    }
	
    /*
    * @brief NowLoading終了
    * @return void
    */
    public void NowLoadingReqEnd()
    {
        m_loading.DrawReqEnd();
    }
	
    /*
    * @brief 強制NowLoading開始を指示
    * @return void
    */
    public void ForceNowLoadingReq()
    {
        // The state machine uses the forced request itself at startup and after every scene load.
        m_loading.ForceDrawReq();
    }

    /*
    * @brief 強制NowLoading終了を指示
    * @return void
    */
    public void ForceNowLoadingReqEnd()
    {
        m_loading.ForceDrawReqEnd();
    }

    /*
    * @brief NowLoadingの描画状態取得
    * @return bool
    */
    public bool IsBusyNowLoading()
    {
        return m_loading.IsDrawNow();
    }
    
    /*!
    * @brief NowLoading開始
    * @parma startNo    開始tipsNo
    */
    public void NowLoadingSetTips(int startNo, float dispTime = (float)EValue.V125/(float)DefinitionCommon.Value.N10)
    {
        m_loading.SetTips(startNo, dispTime);
    }
    
    /*!
    * @brief NowLoading開始
    * @parma startNo    開始tipsNo
    */
    public void NowLoadingSetTipsStartNo(int startNo)
    {
        // Same call as NowLoadingSetTips with a fixed 5.0 display time.
        m_loading.SetTips(startNo, 5.0f);
    }
    /*!
    * @brief NowLoading開始 ランダム
    */
    public void NowLoadingSetTipsRandom()
    {
        m_loading.SetTips();
    }

    /*!
    * @brief NowLoading開始 メッセージ
    */
    public void NowLoadingSetTipsMessage()
    {
        m_loading.SetTipsMessage();
    }

    /*!
    * @brief フェードイン
    * @param type 
    * @param time
    * @return void
    */
    public void FadeIn(FadeType type, float time)
    {
        m_fade.FadeIn(type, time);
    }

    /*
    * @brief フェードアウト
    * @param type 
    * @param time
    * @return void
    */
    public void FadeOut(FadeType type, float time, Color color)
    {
        m_fade.FadeOut(type, time, color);
    }
	
    /*!
    * @brief フェードアウト
    * @param type 
    * @param time
    * @return void
    */
    public void FadeOut(FadeType type, float time, float alphaMax)
    {
        m_fade.FadeOut(type, time, alphaMax);
    }

    /*!
    * @brief フェードアウト
    * @param type 
    * @param time
    * @return void
    */
    public void FadeOut(FadeType type, float time)
    {
        m_fade.FadeOut(type, time);
    }

    /*!
    * @brief フェードリセット
    * @brief type
    * @return void
    */
    public void FadeReset( FadeType type )
    {
        m_fade.FadeReset(type);
    }

    /*!
    * @brief フェード状態確認
    * @brief type
    * @return bool
    */
    public bool IsFade( FadeType type )
    {
        return m_fade.IsFade(type);
    }

    /*!
    * @brief フェードイン完了状態確認
    * @brief type
    * @return bool
    */
    public bool IsCompleteFadeIn( FadeType type )
    {
        return m_fade.IsCompleteFadeIn(type);
    }

    /*!
    * @brief フェード起動確認
    * @return bool
    */
    public bool IsFadeStart()
    {
        // Returns false while m_fade has not been created.
        if(m_fade != null){
            return m_fade.IsStart();
        }

        return false;
    }

    /*!
    * @brief アクティブオブジェクトをセット
    * brief type フェードの種類
    * @param enable true ： する　false しない
    * @return void
    */
    public void SetActiveFade(FadeType type, bool enable)
    {
        m_fade.SetActiveFade(type, enable);
    }

	
    /*
    * @brief フェードマスク取得
    * @return GameObject
    */
    public GameObject GetMaskFadeObject()
    {
        // Returns null while m_fade has not been created.
        if(m_fade != null){
            return m_fade.GetMaskFadeObject();
        }

        return null;
    }

    // ダウンロードリクエスト取得
    private System.Collections.IEnumerator load(){
    
        //不要CPKデータ削除
        SystemIO.DeleteNoCpkData();


        // アセットリストの取得
        string[] assetList      = NetworkWork.Instance.assetListPathList;
        //アセットリストバージョン取得
        int[]    assetListVer   = NetworkWork.Instance.assetListVersionList;

        // The asset list and the sound ID list are cleared before the new list from NetworkWork is
        // registered, so entries from a previous run do not remain.
        ResourcePath.ClearAssetList();
        m_SoundManager.ClearIdList();


        //新アセットリストのアセットを、更新登録
        if(assetList != null)
        {
            // assetListVer is read with the same index, so both arrays from NetworkWork must have
            // matching lengths. The message list entry is loaded separately and every other entry
            // is added to ResourcePath.
            for(int i = (int)DefinitionCommon.Value.N0; i < assetList.Length; ++i)
            {
                if(assetList[i] == "AssetMessageList.txt")
                {
                    // DL
                    ResourceMessagePath.Load(assetListVer[i]);
                }
                else
                {
                    ResourcePath.AddAssetList(assetList[i],assetListVer[i]);
                }
            }
        }

        //メッセージのロード待ち
        while(!ResourceMessagePath.isDone){
            // Each wait polls once per frame.
            yield return null;
        }

        //アセットリストの取得待ち
        while(ResourcePath.isDone == false){
            yield return null;
        }
        
        //アセットリストの中から、バージョン一覧の読み込み
        ResourcePath.LoadVersionList();
        
        //バージョンリストの取得待ち
        while(ResourcePath.IsDoneLoadVersionList() == false){
            yield return null;
        }

        //パス名の設定
        System.Collections.IEnumerator itrSetUp = null;

        // Each SetUp enumerator is advanced once per frame until it finishes; only the pacing is
        // kept, and its yielded values are not passed on.
        itrSetUp = ResourceMessagePath.SetUp();
        while(itrSetUp.MoveNext()){
            yield return null;
        }

        itrSetUp = ResourcePath.SetUp();
        while(itrSetUp.MoveNext()){
            yield return null;
        }


        //ダウンロードデータのパス取得をリクエスト
        m_IO.RequestDownLoad();
        

        //リソースの全容量取得
        m_downLoadRequestByte       = m_IO.GetDownLoadRequestByte();
        // The retry offset starts equal to the total, so the total minus this value adds nothing
        // to progress until RetryDownload changes it.
        m_retryDownLoadRequestByte  = m_downLoadRequestByte;
        
        //リソースが終了しているか
        if(m_downLoadRequestByte > (int)DefinitionCommon.Value.N0){
            // This is the coroutine's last state change, the one DOWN_LOAD_START waits for.
            m_downloadState = EDownloadState.READY;
        }else{
            m_downloadState = EDownloadState.NONE;
        }

        yield return null;
    }

    //! @brief シーン用情報の設定をする
    private void SetSceneInfo(){
        // After the layers are refreshed, SystemManager is told to use the SYSTEM UI screen size.
        m_sceneInfo.SetSceneInfo();
        SystemManager.Instance.SetUiSceneScreenSize(SystemManager.UiSceneType.SYSTEM);
    }

    //! @brief シーン用情報の解放をする
    private void RemoveSceneInfo(){
        m_sceneInfo.ClearSceneInfo();
    }

    /*
    * @brief システム用シーン情報取得
    * @brief システム用シーン情報
    */  
    public SystemSceneInfo GetSystemSceneInfo()
    {
        //シーンロードの初期化で保障するので、明示的に渡す
        return m_sceneInfo;
    }

    /*
    * @brief ボタンコールバック取得
    * @brief ボタンコールバック
    */  
    public ButtonCallback GetButtonCallback()
    {
        //シーンロードの初期化で保障するので、明示的に渡す
        return m_ButtonCallback;
    }

    /*
    * @brief ボタンコールバックオブジェクト取得
    * @brief ボタンコールバックオブジェクト
    */  
    public GameObject GetButtonCallbackGameObject()
    {
        //シーンロードの初期化で保障するので、明示的に渡す
        return m_ButtonCallbackGameObject;
    }
    
    //! @brief 常駐データの解放
    //! @return void
    private void ReleaseResidentData(){
        
        // Releases the loading-screen data first, then each resident load, then the SYSTEM
        // messages. The ID list is emptied so the next request starts again at index 0.
        m_loading.Release00aData();
        
        foreach(SystemIO.UniqueID id in m_residentDataIDList){
            m_IO.Release(id, true);
        }
        m_residentDataIDList.Clear();
        
        SystemManager.Instance.GetMessageManager().Release((int)EResourceMessage.SYSTEM);
    }
    
    //! @brief 常駐データの読み込みを開始
    //! @return void
    private void LoadReqestResidentData(){
        
        // Messages load through the message manager, while each resident prefab is requested from
        // the location SystemIO picks for its path. The IDs are appended in EResidentDataID order.
        SystemManager.Instance.GetMessageManager().Load((int)EResourceMessage.SYSTEM);
        
        for(int i = (int)DefinitionCommon.Value.N0; i < (int)EResidentDataID.MAX; ++i){
            EResourceLocation loc = SystemIO.GetResidentDataLocation(RESIDENT_DATA_ID_PATH[i]);
            m_residentDataIDList.Add(m_IO.RequestLoad(RESIDENT_DATA_ID_PATH[i], EResourceDataType.PREFAB, loc, true));
        }
    }

    //! @brief 読み込み待ち
    //! @return bool
    private bool IsLoadingResidentData(){
        
        //ロード完了待ち
        if(m_IO.RequestExist()){
            // True while any SystemIO request is pending, not only resident ones.
            return true;
        }
        return false;
    }

    //! @brief 常駐データの読み込みを終了（読み込み終了の後処理をまとめてある。）
    //! @return void
    private void LoadEndResidentData(){

        // Replaces the system messages installed in Awake with the freshly loaded SYSTEM messages,
        // then gives the loading screen its data.
        SystemManager.Instance.SetSystemMessage(SystemManager.Instance.GetMessageManager().GetData((int)EResourceMessage.SYSTEM));

        m_loading.Set00aData();
    }

    //! @brief 指定した常駐データのIDを得る
    //! @param index データのインデックス
    //! @return ID
    public SystemIO.UniqueID GetResidentDataID(int index){
        // Indexes follow EResidentDataID. Before the first load or after a release the list is
        // short, and UniqueID.invalid is returned.
        if(index < m_residentDataIDList.Count){
            return m_residentDataIDList[index];
        }
        return SystemIO.UniqueID.invalid;
    }

    //! @brief 未使用アセットの削除リクエスト
    //! @return void
    public void RequestUnloadUnusedAssets(){
        // Only sets a flag, so repeated calls before Update acts result in a single
        // UnloadUnusedAssets call.
        m_isReqUnloadUnusedAssets = true;
    }
}
