//==============================
// バトルエフェクトビューワ
//==============================

using UnityEngine;
using Common;

/// <summary>
/// ビューワーメインディレクター
/// </summary>
public class ViewBattleDirector : MonoBehaviour
{
	/// <summary>
	/// 開始から最初のシーン待ちまでのピンポンステップ
	/// </summary>
	private enum EStep : int
	{
		INIT = 0,
		INIT_WAIT,
		MAP_LOAD_WAIT,
		MOVE,
		BATTLE_LOAD_WAIT,
		BATTLE_WAIT,
	}
	
    /// <summary>
    /// 現在のシーン段階
    /// </summary>
    private EStep m_step;
	
	/// <summary>
	/// キャラマネージャクラスのインスタンス
	/// </summary>
	private CharaManager m_charaManager = null;

	/// <summary>
	/// バトルマネージャクラスのインスタンス
	/// </summary>
	private BattleManager m_battleManager = null;

	/// <summary>
	/// マップ名
	/// </summary>
	[SerializeField]
	public string m_mapName = "map24";

	//--------------------------------------------
	// 関数
	//--------------------------------------------
	
	/// <summary>
	/// 初期化のヨビダシ
	/// </summary>
	public void Awake()
	{
		SystemManager sm = SystemManager.Instance;
		sm.IsSystemStart();
		
		GameObject obj = null;
		
		obj = new GameObject("CharaManager");
		m_charaManager = obj.AddComponent<CharaManager>();
		// Its effects come from the asset list: it runs once the system has started (INIT_WAIT).
		m_charaManager.enabled = false;

		// One CharaData instance is shared by all six player slots, so a change to it shows in
		// every slot.
		CharaData cData = new CharaData();
		cData.init(null);
		cData.skill_id = new int[1]{ 0 };

		CharaManager.AddPlayerInf[] players = new CharaManager.AddPlayerInf[] {
			new CharaManager.AddPlayerInf(CharaPosition.PlayerFront1, cData, "2DChara/img_s/s_01100100"),
			new CharaManager.AddPlayerInf(CharaPosition.PlayerFront2, cData, "2DChara/img_s/s_01100100"),
			new CharaManager.AddPlayerInf(CharaPosition.PlayerFront3, cData, "2DChara/img_s/s_01100100"),
			new CharaManager.AddPlayerInf(CharaPosition.PlayerBack4, cData, "2DChara/img_s/s_01100100"),
			new CharaManager.AddPlayerInf(CharaPosition.PlayerBack5, cData, "2DChara/img_s/s_01100100"),
			new CharaManager.AddPlayerInf(CharaPosition.PlayerBack6, cData, "2DChara/img_s/s_01100100"),
		};
		// PlayerFront1 is passed as the leader position.
		m_charaManager.Add(players, CharaPosition.PlayerFront1);

		// debugInfo
		obj = new GameObject("DebugInfo");
		obj.layer = Common.Utility.GetLayerNumber("SystemDialog");
		obj.AddComponent<DebugInfo>();
	}
	
	/// <summary>
	/// 初期化2段目
	/// </summary>
	private void Start()
	{
		m_step = EStep.INIT;
	}

	
	/// <summary>
	/// 毎フレーム処理 : シーンのピンポン実行
	/// </summary>
	private void Update()
	{
		switch (m_step) {
      	// INIT only moves on to INIT_WAIT, so the waiting work starts one frame after Start.
      	case EStep.INIT:
			m_step = EStep.INIT_WAIT;
			break;

		case EStep.INIT_WAIT:
			// The fade object is looked up and hidden on every frame spent in INIT_WAIT.
			GameObject fadeObj = GameObject.Find("UI_activeFade(2D)");
			if (fadeObj) {
				fadeObj.SetActive(false);
			}
			// The step stays in INIT_WAIT until the system and the fade have started and
			// "UI_loading(2D)" exists, so the map load is requested only once.
			if (SystemManager.Instance.IsSystemStart() == false || SystemManager.Instance.IsFadeStart() == false) {
				break;
			}
			m_charaManager.enabled = true;
			SystemManager.Instance.FadeReset(FadeType.MASTER);
			SystemManager.Instance.ForceNowLoadingReqEnd();

			GameObject loadingObj = GameObject.Find("UI_loading(2D)");
			if (loadingObj == null) {
				break;
			}
			loadingObj.SetActive(false);
			
			// With the default map name "map24" this loads "3DMap/BattleStage/map24/all".
			SystemManager.Instance.GetIO().RequestLoad("3DMap/BattleStage/" + m_mapName + "/all", EResourceDataType.PREFAB, EResourceLocation.LOCAL, false);
			m_step = EStep.MAP_LOAD_WAIT;
			break;

		case EStep.MAP_LOAD_WAIT:
			// MOVE is entered once the IO has no pending request, and MOVE itself waits for a
			// button press.
			if (SystemManager.Instance.GetIO().RequestExist() == false) {
				m_step = EStep.MOVE;
			}
			break;

		case EStep.MOVE:
			break;

		case EStep.BATTLE_LOAD_WAIT:
			// The battle starts once the encounter animation has stopped and the characters have
			// loaded (RequestBattleStart refuses before), and the skill phase follows in the same frame.
			if (m_charaManager.IsPlayEncountAnimation() == false && m_charaManager.RequestBattleStart()) {
				m_charaManager.executeSkillPhase();
                m_step = EStep.BATTLE_WAIT;
			}
			break;

		case EStep.BATTLE_WAIT:
			break;
		}
	}

	/// <summary>
	/// GUI表示
	/// </summary>
	private void OnGUI()
	{
		// Each button sets BATTLE_LOAD_WAIT whatever the current step is.
		if (GUI.Button(new Rect(0, 50, 100, 80), "forest1")) {
			this.CreateBossBattle("_05202300", this.m_mapName, "_05202300");
			m_step = EStep.BATTLE_LOAD_WAIT;
		}

		if (GUI.Button(new Rect(0, 150, 100, 80), "forest2")) {
			this.CreateBossBattle("_05202300_Test2", this.m_mapName, "_05202300");
			m_step = EStep.BATTLE_LOAD_WAIT;
		}
		if (GUI.Button(new Rect(0, 250, 100, 80), "forest3")) {
			this.CreateBossBattle("_05202300_Test3", this.m_mapName, "_05202300");
			m_step = EStep.BATTLE_LOAD_WAIT;
		}
	}

	/// <summary>
	/// バトル生成
	/// </summary>
	/// <param name="bossRes">ボスのリソース名</param>
	/// <param name="mapName">マップ名</param>
	/// <param name="lightProbeName">ライトプローブ名</param>
	private void CreateBossBattle(string bossRes, string mapName, string lightProbeName)
	{
		// The previous enemy and BattleManager are removed before the new boss is added, so
		// repeated presses leave one boss and one BattleManager.
		if (this.m_charaManager) {
			this.m_charaManager.RequestUserWait();
			this.m_charaManager.RemoveEnemy();
			
			if (this.m_battleManager != null) {
				Destroy(this.m_battleManager.gameObject);
				this.m_battleManager = null;
			}
			
			
			CharaData cData = new CharaData();
			cData.init(null);
			cData.skill_id = new int[1]{ 0 };	// 敵の必殺技を変更したい場合はここを設定する。

			CharaManager.AddEnemyInf []enemies = new CharaManager.AddEnemyInf[1] {
				new CharaManager.AddEnemyInf(CharaPosition.EnemyFront2, cData, false, Common.GlobalWork.GetCharaResourcePath(bossRes, CharaResourceKind.BATTLE_BOSS), 0),
			};

			this.m_charaManager.Add(enemies, CharaManager.Formation.M);
			// m_battleManager is always null at this point, so every battle gets a new
			// BattleManager.
			if (this.m_battleManager == null) {
				GameObject battleObj = new GameObject("BattleManager");
				if (battleObj != null) {
					this.m_battleManager = battleObj.AddComponent<BattleManager>();
				}
			}
			
			if (this.m_battleManager != null) {
				this.m_battleManager.SetStagePath(Common.GlobalWork.GetBossStagePath(mapName));
				// For example, "_05202300" gives "LightBgParam/_05202300_BgParam".
				this.m_battleManager.SetBgParamPath("LightBgParam/" + lightProbeName + "_BgParam");
			}
		}

		this.m_charaManager.requestEncountNormalAnimation();
	}

}
