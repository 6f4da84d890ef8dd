/*
 * MonoBehaviour base for characters. Awake creates the CharaAction before calling the overridable
 * awake hook. Each Unity Update advances the action, then the load state, then the overridable
 * update hook. RequestLoad switches to load wait. When IsLoadEnd sees the IO request for loadID
 * open, LoadEnd runs and the character becomes idle. Destruction releases the loaded data through
 * ReleaseData.
 */
using UnityEngine;

/// <summary>
/// キャラクターベースクラス
/// </summary>
public class CharaBase : MonoBehaviour
{
    CharaAction         m_action;           // アクション
    protected CharaData m_data;             // データ

    public CharaAction action { get { return m_action; } set { m_action = value; } }       // アクション委託
    /// <summary>
    /// An inactive object counts as finished, so callers waiting on it do not stall. Otherwise it
    /// asks the action, which exists only after Awake.
    /// </summary>
    public bool isActionEnd { get { if(gameObject.activeInHierarchy == false){return true;} return m_action.IsEnd(); } }      // アクションが終了しているか委託
    public virtual CharaData Status
    {
        get { return m_data; }
        set { m_data = value; }
    }

    public Vector3 position
    {
        get { return m_action.position; }
    }

    public Vector3 scale
    {
        get { return m_action.scale; }
    }
    
    // ロードID
    SystemIO.UniqueID m_loadID;
    public SystemIO.UniqueID loadID
    {
        get { return m_loadID; }
        set { m_loadID = value;  }
    }

    /// <summary>
    /// コンポーネント初期化
    /// </summary>
    protected void init(){
        m_action = new CharaAction();
    }

    void Awake()
    {
        // The action is built before the hook so that overrides of awake can already use it.
        init();
        awake();
    }

    void Start()
    {
        start();
    }
    enum ECharaBaseState
    {
        INIT = 0,
        LOAD_WAIT,
        IDLE,
    };
    void Update()
    {
        m_action.Update();
        switch( m_state )
        {
            case ECharaBaseState.INIT:{}break;     // 初期化
            case ECharaBaseState.LOAD_WAIT:
            {
                if( IsLoadEnd() == false ){
                    break; }
                // The state then moves to IDLE, so LoadEnd runs once per RequestLoad.
                LoadEnd();
                m_state = ECharaBaseState.IDLE;
                }break;     // ロード待ち
            case ECharaBaseState.IDLE:{}break;     // 通常状態
        }
        update();
    }
    void OnDestroy()
    {
        destroy();
    }
    ECharaBaseState m_state = ECharaBaseState.INIT;
    /// <summary>
    /// 破棄時の処理
    /// </summary>
    public virtual void destroy(){
        ReleaseData();
    }
    public virtual void awake(){}
    public virtual void start(){}
    public virtual void update(){}

    /// <summary>
    /// ロードが完了しているか
    /// </summary>
    /// <returns></returns>
    public virtual bool IsLoadEnd(){
        // Only the OPEN phase counts as loaded. Any other phase keeps the character in load wait.
        if(SystemManager.Instance.GetIO().GetRequestPhase(m_loadID) == SystemIO.ERequestPhase.OPEN) 
            return true;
        return false;
    }
    /// <summary>
    /// ロード終了時の処理
    /// </summary>
    public virtual void LoadEnd(){ }
    /// <summary>
    /// ロードをリクエストする
    /// </summary>
    /// <param name="path">Path.</param>
    public virtual void RequestLoad(string path){
        m_state = ECharaBaseState.LOAD_WAIT;
    }
    /// <summary>
    /// データの破棄
    /// </summary>
    public virtual void ReleaseData(){
        // The ID is invalidated after release, so a second call, for example from destroy, does
        // nothing.
        if( m_loadID.IsValid() ){
            SystemManager.Instance.GetIO().Release(m_loadID, true);
            m_loadID.setInvalid(); }
    }

    /// <summary>
    /// 待機状態か
    /// </summary>
    /// <returns><c>true</c>, if idle was ised, <c>false</c> otherwise.</returns>
    public bool IsIdle(){
        return m_state == ECharaBaseState.IDLE;
    }
    /// <summary>
    /// 色の設定。オーバーライドして各自定義
    /// </summary>
    /// <param name="color">Color.</param>
    public virtual void SetColor(Color color){
    }

}
