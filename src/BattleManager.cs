/*
 * Runs one battle as a phase state machine stepped from Update, and drives CharaManager and a Lua
 * controller (m_lua) through loading, the intro, the passive-skill display, the first-attack
 * check, repeated turns and the result screen. The background and stage prefabs requested in
 * LoadInit are instantiated in Load once CharaManager, the Lua script and both requests are ready;
 * the Lua script is then given this object as "battleManager" and calls back into the public
 * methods. Each turn gets a CommandOder either from createAttackOder, which checks wait,
 * paralysis, poison and sleep before asking Lua or getCommandEnemy, or from a replay list, and
 * hands it to CharaManager. The outcome goes back to Lua through indexed local flags, and outside
 * code polls IsFinish. Load must run before the first Update reaches LoadInit, because it restores
 * the paths, turn count and random seed and sets m_loadFlag, which skips the intro steps that
 * already ran before the save.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BattleManager.
/// </summary>
public class BattleManager : MonoBehaviour
{
	//パッシブスキル表示演出用
	public class PassiveSkillEffect{
		/// <summary>
		/// One queued passive-skill display entry; AddPsvSkillEffect keeps the first entry per
		/// position and skill ID, so the level, effect, multi and se of a later duplicate are
		/// dropped.
		/// </summary>
		public CharaPosition pos = CharaPosition.SegmentPlayer;
		public string effect = string.Empty;
		public int multi = 0;
		public string se = string.Empty;
		public int skillId = 0;
		public int skillLv = 0;
		/// <summary>
		/// Parameter order (pos, skillId, skillLv, effect, multi, se) matches AddPsvSkillEffect,
		/// not the field order above.
		/// </summary>
		public PassiveSkillEffect(
			CharaPosition pos
			,int skillId
			,int skillLv
			,string effect
			,int multi
			,string se)
		{
			this.pos = pos;
			this.effect = effect;
			this.multi = multi;
			this.se = se;
			this.skillId = skillId;
			this.skillLv = skillLv;
		}
		//同じIDは同じスキルと判定する
		public bool equalCheck(PassiveSkillEffect obj)
		{
			// Only position and skill ID are compared, so the same skill on two positions counts
			// as two entries, while a second level of one skill on one position counts as a
			// duplicate.
			if(pos != obj.pos)
			{
				return false;
			}
			if(skillId != obj.skillId)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Exposes the position as its integer enum value.
		/// </summary>
		public int intPos{ get{ return (int)pos; } }
	}
	/// <summary>
	/// フェーズ一覧
	/// </summary>
	private enum Phase{
		/// <summary>
		/// Update moves roughly Init, LoadInit, Load, CharaManagerLoadWait, EnterCameraInit,
		/// EnterCamera, optionally EnterUIInit and EnterUI, ComboInit through ComboDispWait,
		/// FirstAttackInit through FirstAttackDispWait, PauseInit and Pause, then the loop
		/// TurnInit, TurnInitWait, TurnWait, TurnMarginInit, TurnMargin, with TurnFinish when
		/// everyone has acted, and finally FinishHudInit, FinishHudWait, FinishInit, Finish.
		/// </summary>
		Init			,
		EnterAnimationInit	,
		EnterAnimation		,
		LoadInit			,
		Load				,
		CharaManagerLoadWait,
		EnterCameraInit		,
		EnterCamera			,
		EnterUIInit			,
		EnterUI				,
		ComboInit			,
		ComboWait			,
		ComboDisp			,
		ComboDispWait		,
		FirstAttackInit		,
		FirstAttackDisp		,
		FirstAttackDispWait	,
		PauseInit			,
		Pause				,
		TurnFinish			,
		TurnInit			,
		TurnInitWait		,
		TurnWait			,
		FinishHudInit		,
		FinishHudWait		,
		FinishInit			,
		Finish				,
		//空白
		TurnMarginInit,
		TurnMargin,
	};
	//待機時間(パッシブスキルの1つ毎にかかる)
	private const float PASSIVE_WAIT_TIME = 0.33333334f;
	/// <summary>
	/// Seconds the first-attack text stays up; zero in quick mode.
	/// </summary>
	private const float FIRSTATTACK_WAIT_TIME = 1.0f;
	//ターン切り替え時の空白
	private const float TURNMARGIN_WAIT_TIME = 0.5f;
	//ラジオボタン用フラグ
	private enum LFlag{
		/// <summary>
		/// Each value is cast to int and used as a local flag index in the Lua controller, so the
		/// order here must match what the script reads.
		/// </summary>
		RequestWon				,
		RequestLose				,
		RequestLoseBoss			,
		RequestWonBoss			,
		RequestFinish			,
		RequestEncountNormal	,
		RequestEncountBoss		,
		RequestTutorialFirstTurn,
		RequestTutorialExecuteSkill,
	};
	//現在のフェーズ
	private Phase m_phase;
	//演出短縮
	private bool m_quick;

	//自分の事象を対象にする 対象
	private CharaPosition m_userTartget;

	//一時停止リクエスト
	private bool m_pauseRequest;
	//一時停止強制無効
	private bool m_pauseDisable;
	//一時停止無効：チュートリアル用(LUAからのアクセスのため、pauseから独立)
	private bool m_pauseTutorialDisable;
	//チュートリアル戦闘開始
	private bool m_tutorialNormalBattle;
	//チュートリアル戦闘開始(ボス勝利でチュートリアル終了)
	private bool m_tutorialBossDefeat;
	//チュートリアルターン進行
	private int m_tutorialTurnCount;
	//戦闘指示リスト
	private List<CommandOder> m_oderList;
	//パッシブバフ効果記録用変数
	private List<PassiveSkillEffect> m_psvSkillEffectList;
	/// <summary>
	/// Index of the next entry in m_psvSkillEffectList to display; reset to 0 in ComboInit and
	/// advanced once per ComboDispWait.
	/// </summary>
	private int m_passiveEffectDispStep;
	//待機時間
	private float	m_timer;
	//先制攻撃結果
	FirstAttack m_firstAttackResult;
	//LUA
	private KopiLuaControllerResource m_lua;
	//背景とエフェクト
	private GameObject m_bgParamObj = null;
	/// <summary>
	/// Stays invalid when no path is set, which IsStageLoadExist, Load and OnDestroy all treat as
	/// nothing to wait for or release.
	/// </summary>
	private SystemIO.UniqueID m_bgParamLoadId = SystemIO.UniqueID.invalid;
	private string m_bgParamPath = string.Empty;
	//ステージプレハブ
	private GameObject m_stageObj = null;
	private SystemIO.UniqueID m_stageLoadId = SystemIO.UniqueID.invalid;
	private string m_stagePath = string.Empty;
	//ターン経過
	private int m_turnCount = 0;
	//リプレイ
	private bool m_replayMode = false;
	/// <summary>
	/// Replays do not look at the party, so FinishHudInit takes the win or loss from this value.
	/// </summary>
	private bool m_replayWin = false;
	//リプレイ再生箇所
	private int m_replayStep = 0;
	/// <summary>
	/// Set by Load when resuming saved data; it skips executeSkillPhase, the boss intro UI and the
	/// passive display, and makes Save reuse the stored seed, until the first successful TurnInit
	/// clears it.
	/// </summary>
	private bool m_loadFlag = false;
	//自動生成フラグ
	private bool autoMake = true;

	//ダンジョンマップ
	private DungeonMap m_dungeonMap = null;
	//ブリンク
	private int m_blinkCount;

	/// <summary>
	/// 演出短縮
	/// </summary>
	/// <value><c>true</c> if quick; otherwise, <c>false</c>.</value>
	public bool quick{
		// When true, waits become zero, passives show as text only, margins are skipped and
		// PauseInit starts the turn at once; RequestPause turns it off again.
		get{ return m_quick; } 
		set{ m_quick = value; }
	}
	/// <summary>
	/// パッシブスキル演出を追加登録
	/// </summary>
	public void AddPsvSkillEffect(
		CharaPosition pos
		,int skillId
		,int skillLv
		,string effect
		,int multi
		,string se)
	{
		// Linear scan of the queue; if an equal entry exists the new one is discarded, so the
		// first registration wins.
		PassiveSkillEffect tempEffect = new PassiveSkillEffect(pos,skillId,skillLv,effect,multi,se);
		foreach(PassiveSkillEffect chkEffect in m_psvSkillEffectList)
		{
			//同じスキルの場合は何もしない
			if(chkEffect.equalCheck(tempEffect))
			{
				return;
			}
		}
		//登録
		m_psvSkillEffectList.Add(tempEffect);
	}
	/// <summary>
	/// パッシブスキル演出を追加登録(LUA用)
	/// </summary>
	public void AddPsvSkillEffectValue(
		int pos
		,int skillId
		,int skillLv
		,string effect
		,int multi
		,string se)
	{
		// The position arrives from Lua as an int and is cast to CharaPosition unchanged.
		AddPsvSkillEffect((CharaPosition)pos,skillId,skillLv,effect,multi,se);
	}
	/// <summary>
	/// 対象のターゲット
	/// </summary>
	public int userTartgetValue{
		// TurnWait resets this to Invalid when the target slot becomes empty or its character
		// dies.
		get{ return (int)m_userTartget; } 
		set{ m_userTartget = (CharaPosition)value; }
	}
	//////////////////////////////
	//待機時間
	//////////////////////////////
	/// <summary>
	/// 待機時間を減らす
	/// </summary>
	private void spendTimer()
	{
		// Called once per frame before the phase loop, so a wait set during this frame starts
		// shrinking next frame; it is clamped at zero, e.g. 0.01 left with deltaTime 0.016 becomes
		// 0, not -0.006.
		if(0.0f < m_timer)
		{
			m_timer -= Time.deltaTime;
			if(0.0f > m_timer)
			{
				m_timer = 0.0f;
			}
		}
	}
	/// <summary>
	/// 待機時間を指定
	/// </summary>
	/// <param name="timer">待機時間.</param>
	private void setTimer(float timer)
	{
		// Overwrites any time still remaining.
		m_timer = timer;
	}
	/// <summary>
	/// 待機中かを取得
	/// </summary>
	/// <returns><c>true</c>, if timer was ised, <c>false</c> otherwise.</returns>
	private bool isTimer(){ return 0.0f < m_timer; }
	//////////////////////////////
	//戦闘中止判定
	/// <summary>
	/// 戦闘終了かを取得
	/// </summary>
	/// <returns><c>true</c>, if finish was ised, <c>false</c> otherwise.</returns>
	public bool IsFinish(){ return m_phase == Phase.Finish; }
	/// <summary>
	/// hud演出待機
	/// </summary>
	/// <returns><c>true</c>, if finish hud init was ised, <c>false</c> otherwise.</returns>
	public bool IsFinishHudInit(){ return m_phase == Phase.FinishHudInit; }
	/// <summary>
	/// 戦闘一時停止判定
	/// </summary>
	/// <returns><c>true</c>, if pause was ised, <c>false</c> otherwise.</returns>
	public bool IsPause(){ return m_phase == Phase.Pause; }
	/// <summary>
	/// 戦闘を再開
	/// </summary>
	public void ReviveBattle(){
		// The player segment is revived and the phase goes back to PauseInit, which asks
		// CharaManager to pause again before the battle waits in Pause.
		m_charaManager.ReviveSegment(CharaPosition.SegmentPlayer);
		m_charaManager.RequestRester();
		m_phase = Phase.PauseInit;
		m_charaManager.SaveBattle();
	}
	/// <summary>
	/// リプレイ再生設定
	/// </summary>
	/// <param name="oderList">リプレイ用指示リスト.</param>
	public void setReplay(List<CommandOder> oderList){
		// From here TurnInitWait takes orders from this list starting at index 0 instead of
		// building them, and running out of orders ends the battle.
		m_replayMode = true;
		m_oderList = oderList;
		m_replayStep = 0;
	}
	public void setReplayWin(bool isWin){
		m_replayWin = isWin;
	}
	public bool IsReplayMode{ get{ return m_replayMode; } }
	/// <summary>
	/// Incremented at each TurnFinish and stored by Save.
	/// </summary>
	public int turnCount{
		get{ return m_turnCount; }
		set{ m_turnCount = value; }
	}
	//////////////////////////////
	//初期化
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		//戦闘指示リストを初期化
		m_oderList = new List<CommandOder>();
		//パッシブスキル演出リスト
		m_psvSkillEffectList = new List<PassiveSkillEffect>();
		// Clearing the cache makes the m_charaManager property search the scene on first use.
		mc_charaManager = null;

		m_quick = false;
		m_pauseRequest = false;
		m_pauseDisable = false;
		m_userTartget = CharaPosition.Invalid;
		m_phase = Phase.Init;
		// Only the controller is created here; the script loads in LoadInit and gets its variables
		// and runs in Load.
		m_lua = new KopiLuaControllerResource();
		m_lua.Init("lua_BattleCallbacks","Battle/BattleCallbacks");

		//チュートリアル用フラグ
		m_pauseTutorialDisable = false;
		m_tutorialNormalBattle = false;
		m_tutorialBossDefeat = false;
		//リザルトで使用するドロップを初期化
		Common.GlobalWork.tempResultItemList = new List<ResultItemDropData>();
	}
	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		// Destroys what Load instantiated, releases both load requests if they were made, and
		// clears CharaManager's references to this object and the Lua state.
		m_lua.Destroy();
		if(m_bgParamObj != null){
			Destroy(m_bgParamObj);
		}
		if(m_stageObj != null){
			Destroy(m_stageObj);
		}
		if(m_bgParamLoadId.IsValid()){
			SystemManager.Instance.GetIO().Release(m_bgParamLoadId,true);
		}
		if(m_stageLoadId.IsValid()){
			SystemManager.Instance.GetIO().Release(m_stageLoadId,true);
		}
		m_charaManager.lua = null;
		m_charaManager.battleManager = null;
	}
	/// <summary>
	/// 開始イベント
	/// </summary>
	private void Start()
	{
		//戦闘マネージャー情報をセット
		m_charaManager.battleManager = this;
	}
	/// <summary>
	/// ブリンク時間を取得
	/// </summary>
	/// <value>The brink count.</value>
	public int brinkCount{ 
		get{ 
			// m_blinkCount runs from 1 to 192 and shifting right by 4 divides by 16, so the value
			// steps once every 16 frames through 0 to 12, e.g. 191 gives 11 and 192 gives 12.
			int rDat = m_blinkCount;
			rDat >>= 4;
			return rDat;
		}
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Wraps by subtracting 192 (12 * 16) once the count passes it, so 193 becomes 1.
		m_blinkCount++;
		if(m_blinkCount > (12*16))
		{
			m_blinkCount -= (12*16);
		}
		//待機時間を減らす
		spendTimer();
		// A case that sets phase_reset makes the loop run the next phase in the same frame;
		// otherwise only one phase runs per frame.
		for(;;)
		{
			//フェーズ処理
			bool	phase_reset = false;
			switch(m_phase)
			{
				//初期化(いい感じの画面にする)
			case(Phase.Init):
				// With phase_reset set, LoadInit runs in the same frame, so paths set after the
				// first Update arrive too late.
				m_phase = Phase.LoadInit;
				phase_reset = true;
				break;
				//読み込み開始
			case(Phase.LoadInit):
				// Paths come from SetBgParamPath, SetStagePath or Load; an empty path makes no
				// request and leaves its handle invalid.
				m_lua.Load();
				if(!string.IsNullOrEmpty(m_bgParamPath))
				{
					m_bgParamLoadId = SystemManager.Instance.GetIO().RequestLoad(m_bgParamPath,
						EResourceDataType.PREFAB,EResourceLocation.OVER_RIDE,false);
				}
				if(!string.IsNullOrEmpty(m_stagePath))
				{
					// When a stage prefab is used, the scene's BG layer object is hidden;
					// ReloadDungeonMap shows it again.
					m_stageLoadId = SystemManager.Instance.GetIO().RequestLoad(m_stagePath,
						EResourceDataType.PREFAB,EResourceLocation.OVER_RIDE,false);
					//LayerBG削除 
					//※バトルパラメータではなく、ステージプレハブ使用する様にしたため、戦闘シーンのLayerBGは使用しない
					GameObject nowBG = SystemManager.Instance.GetSystemSceneInfo().GetLayerObject(
						SystemTask.SystemSceneInfo.ELayer.BG);
					if(nowBG != null){
						nowBG.SetActive(false);
					}
				}
				m_phase = Phase.Load;
				break;
				//LUA初期化して待機
			case(Phase.Load):
				//CharaManager
				if(m_charaManager.IsLoading())
				{
					// Each early break leaves the phase at Load, so these checks repeat every
					// frame until CharaManager, the Lua script and both prefab requests are ready.
					break;
				}
				//Lua初期化
				if(!m_lua.IsLoadEnd()){
					break;
				}
				//ステージ関係
				if(IsStageLoadExist())
				{
					break;
				}
				//描画レイヤー
				GameObject nowLayer = SystemManager.Instance.GetSystemSceneInfo().GetLayerObject(
					SystemTask.SystemSceneInfo.ELayer.CHARA);
				//バトルパラメータ
				if(m_bgParamLoadId.IsValid())
				{
					// The background parameter prefab is placed at the origin and parented under
					// the CHARA layer object when that object exists.
					Object paramPrefab = SystemManager.Instance.GetIO().GetPrefab(m_bgParamLoadId);
					if(paramPrefab != null)
					{
						m_bgParamObj = Object.Instantiate(
							paramPrefab,Vector3.zero,Quaternion.identity) as GameObject;
						//Bg描画
						if(m_bgParamObj && nowLayer)
						{
							m_bgParamObj.transform.parent = nowLayer.transform;
						}
					}
				}
				//ステージプレハブ
				if(m_stageLoadId.IsValid())
				{
					GameObject prefab = SystemManager.Instance.GetIO().GetPrefab(m_stageLoadId) as GameObject;
					if(prefab != null){
						// The stage keeps the prefab's own position and rotation, is named
						// "stage", and when the CHARA layer exists is parented under it and given
						// that layer through Common.Utility.setLayerChild.
						m_stageObj = Object.Instantiate(prefab,prefab.transform.position,prefab.transform.rotation) as GameObject;
						if(m_stageObj)
						{
							m_stageObj.name = "stage";
							if(nowLayer){
								m_stageObj.transform.parent = nowLayer.transform;
								m_stageObj.transform.position = prefab.transform.position;
								m_stageObj.transform.rotation = prefab.transform.rotation;
								Common.Utility.setLayerChild(m_stageObj,nowLayer.layer);
							}
						}
					}
				}
				//Lua
				m_lua.AddVariable<KopiLuaControllerUtility>("util",KopiLuaControllerUtility.Instance);
				m_lua.AddVariable<BattleManager>("battleManager",this);
				m_lua.DoCode();
				m_charaManager.lua = m_lua.lua;
				m_phase = Phase.CharaManagerLoadWait;
				break;
				//前処理待機
			case(Phase.CharaManagerLoadWait):
				//CharaManager
				if(m_charaManager.IsLoading())
				{
					break;
				}
				// The phase also waits until the Lua state reports it can resume.
				if(!m_lua.lua.IsResume()){
					break;
				}
				//戦闘チェック
				if(m_charaManager.getTopSegment(CharaPosition.SegmentPlayer) == CharaPosition.Invalid)
				{
					//フラグ受け渡し
					if(m_charaManager.IsBoss){
						// With no player at the top of the player segment the battle ends as a
						// loss before starting; RequestFinish is cleared so FinishHudWait waits
						// for Lua to set it.
						m_lua.lua.SetLocalFlag((int)LFlag.RequestLoseBoss,true);
					}else{
						m_lua.lua.SetLocalFlag((int)LFlag.RequestLose,true);
					}
					m_lua.lua.SetLocalFlag((int)LFlag.RequestFinish,false);
					//戦闘終了
					m_phase = Phase.FinishHudWait;
				}else{
					//戦闘開始
					m_charaManager.battleStart();
					//ロード中実行済みになっている
					if(!m_loadFlag)
					{
						m_charaManager.executeSkillPhase();
					}
					// The turn list is rebuilt in both the fresh and resumed cases.
					m_charaManager.updateTurnList();
					m_phase = Phase.EnterCameraInit;
				}
				break;
			case Phase.EnterCameraInit:
				m_phase = Phase.EnterCamera;
				break;
			case Phase.EnterCamera:
				//戦闘開始カメラ中
				if(!m_charaManager.IsBattleIdle())
				{
					// The phase waits for the opening camera; only a fresh boss battle plays the
					// boss encounter UI, while a resumed one goes straight to ComboInit.
					break;
				}
				//戦闘開始カメラが終了
				if(m_charaManager.IsBoss && 
					!m_loadFlag)
				{
					m_phase = Phase.EnterUIInit;
				}else{
					m_phase = Phase.ComboInit;
				}
				break;
			case Phase.EnterUIInit:
				// Starts the boss encounter animation once; EnterUI then polls until it ends.
				m_charaManager.requestEncountBossPlayerUIAnimation();
				m_phase = Phase.EnterUI;
				break;
			case Phase.EnterUI:
				//UI演出中
				if(m_charaManager.IsPlayEncountAnimation())
				{
					break;
				}
				m_phase = Phase.ComboInit;
				break;
			case(Phase.ComboInit):
				if(m_loadFlag)
				{
					// A resumed battle drops any queued passive entries without showing them.
					m_psvSkillEffectList.Clear();
					//コンボ演出移動
					m_phase = Phase.FirstAttackInit;
				}else{
					m_charaManager.playComboText();
					//戦闘開始(コンボじゃなくてパッシブにする？)
					m_lua.Call("setBattleSkipButtonEnable",true);
					m_lua.Call("setBattleStartButtonEnable",true);
					//コンボ表現
					m_passiveEffectDispStep = 0;
					m_phase = Phase.ComboWait;
				}
				break;
				//待機
			case(Phase.ComboWait):
				if(!m_charaManager.isEndTextEffect())
				{
					break;
				}
				m_phase = Phase.ComboDisp;
				break;
				//パッシブスキル演出
			case(Phase.ComboDisp):
				// ComboDisp and ComboDispWait alternate once per queued entry; with three entries
				// and quick off, the first shows at once and the other two follow after about a
				// third of a second each, then the queue is cleared.
				if(m_passiveEffectDispStep >= m_psvSkillEffectList.Count)
				{
					m_psvSkillEffectList.Clear();
					//コンボ演出移動
					m_phase = Phase.FirstAttackInit;
				}else{
					//待機時間
					setTimer(PASSIVE_WAIT_TIME);
					if(m_quick ||
					   m_passiveEffectDispStep == 0)
					{
						setTimer(0.0f);
					}
					//パッシブスキル表現待機へ
					m_phase = Phase.ComboDispWait;
				}
				break;
			case(Phase.ComboDispWait):
				//パッシブスキル待機
				if(isTimer())
				{
					break;
				}
				//パッシブスキル演出
				if(m_quick){
					// Quick mode shows only the skill text; otherwise the full effect plays.
					m_charaManager.playSkillTextPsv(m_psvSkillEffectList[m_passiveEffectDispStep]);
				}else{
					m_charaManager.playEffectPsv(m_psvSkillEffectList[m_passiveEffectDispStep]);
				}
				m_passiveEffectDispStep += 1;
				//再び、コンボ演出へ移動
				m_phase = Phase.ComboDisp;
				break;
				//先制攻撃
			case(Phase.FirstAttackInit):
				//lua側で処理を行う
				//プレイヤー側
				object[] calcPlayerSpeedResult = new object[1];
				// Lua numbers come back as double, so each speed is cast to double and then int,
				// which drops any fraction.
				m_lua.CallFunction("GetPlayerPartySpeed",null,calcPlayerSpeedResult);
				int playerSpeed = (int)(double)calcPlayerSpeedResult[0];
				//相手側
				object[] calcEnemySpeedResult = new object[1];
				m_lua.CallFunction("GetEnemyPartySpeed",null,calcEnemySpeedResult);
				int enemySpeed = (int)(double)calcEnemySpeedResult[0];
				//先制チェック
				object[] playerSpeedArgs = new object[] {(double)playerSpeed,(double)enemySpeed};
				object[] firstAttackArgs = new object[1];
				m_lua.CallFunction("CheckFirstAttack",playerSpeedArgs,firstAttackArgs);
				// The Lua result goes double to int to FirstAttack; None skips the announcement
				// and goes straight to PauseInit.
				m_firstAttackResult = (FirstAttack)(int)(double)firstAttackArgs[0];
				//演出
				if(m_firstAttackResult != FirstAttack.None)
				{
					m_phase = Phase.FirstAttackDisp;
				}else{
					m_phase = Phase.PauseInit;
				}
				break;
			case(Phase.FirstAttackDisp):
				// A player first attack calls setTurned(true) on the enemy segment; every other
				// non-None result is treated as an enemy first attack and marks the player segment
				// instead.
				if(m_firstAttackResult == FirstAttack.Player)
				{
					m_charaManager.setTurned(CharaPosition.SegmentEnemy,true);
					// setText searches for the "BattleText" object on every call.
					setText("Player FirstAttack");
				}else{
					m_charaManager.setTurned(CharaPosition.SegmentPlayer,true);
					setText("Enemy FirstAttack");
				}
				//演出
				setTimer(m_quick ? 0.0f : FIRSTATTACK_WAIT_TIME);
				m_phase = Phase.FirstAttackDispWait;
				break;
			case(Phase.FirstAttackDispWait):
				if(isTimer())
				{
					break;
				}
				setText(string.Empty);
				m_phase = Phase.PauseInit;
				break;
				//一時停止要求
			case(Phase.PauseInit):
				//戦闘終了
				if(m_charaManager.IsBattleFinish())
				{
					// PauseInit can take several frames: it first calls CharaManager.RequestPause,
					// then stays here until CharaManager reports paused; quick mode then calls
					// RequestStart, which moves to TurnInit for the next frame.
					m_phase = Phase.FinishHudInit;
				}else if(!m_charaManager.IsPause())
				{
					//一時停止
					m_charaManager.RequestPause();
				}else{
					//戦闘開始
					m_lua.Call("setBattleSkipButtonEnable",true);
					m_lua.Call("setBattleStartButtonEnable",true);
					m_pauseRequest = false;
					m_phase = Phase.Pause;
					if(m_quick)
					{
						//開始リクエスト
						RequestStart();
						break;
					}
				}
				break;
				//一時停止中
			case(Phase.Pause):
				// Pause is left only through RequestStart, which moves to TurnInit, or through
				// ReviveBattle.
				break;
				//ターン終了
			case(Phase.TurnFinish):
				//チュートリアル用
				if(m_tutorialNormalBattle)
				{
					// In the tutorial battle the first-turn flag is raised once, after the first
					// full round, and pausing is blocked from then on.
					m_tutorialTurnCount++;
					if(m_tutorialTurnCount == 1)
					{
						m_lua.lua.SetLocalFlag((int)LFlag.RequestTutorialFirstTurn,true);
						m_pauseTutorialDisable = true;
					}
				}
				//ターン経過
				m_turnCount++;
				// Resetting turns and rebuilding the list makes getTurnTop return a character
				// again in the next TurnInitWait.
				m_charaManager.resetTurn();
				m_charaManager.updateTurnList();
				m_phase = Phase.TurnInit;
				break;
				//ターン開始
			case(Phase.TurnInit):
				//キャラ開始要求
				//※CharaManager演出開始
				if(m_charaManager.RequestBattleStart()||m_charaManager.IsBattleIdle())
				{
					//チュートリアル用：スキル実行ダイアログ
					if(m_tutorialNormalBattle
					   && Common.GlobalWork.GetTutorialDungeonBattleSkillFlag())
					{
						m_lua.lua.SetLocalFlag((int)LFlag.RequestTutorialExecuteSkill,true);
						m_pauseTutorialDisable = true;
					}
					// Clearing the flag here makes Save draw a fresh seed from now on instead of
					// reusing the stored one.
					m_loadFlag = false;
					m_phase = Phase.TurnInitWait;
				}
				break;
				//キャラ開始待機
			case(Phase.TurnInitWait):
				if(m_lua.lua.GetLocalState(0) == 1)
				{
					break;
				}
				//キャラ選択
				CommandOder oder;
				//リプレイ再生か？
				if(m_replayMode)
				{
					//リプレイ指示がなくなったら、終了
					if(m_oderList.Count <= m_replayStep)
					{
						// When the replay list runs out, the battle ends through FinishHudInit,
						// which uses m_replayWin.
						Debug.Log("Battle replay list end");
						//戦闘終了
						m_phase = Phase.FinishHudInit;
						break;
					}
					//リプレイ用指示を参照
					oder = m_oderList[m_replayStep];
					m_replayStep += 1;
				}else{
					// Invalid means nobody is left to act this round, so TurnFinish runs next.
					CharaPosition turnDipPos = m_charaManager.getTurnTop();
					//ターン終了チェック
					if(turnDipPos == CharaPosition.Invalid)
					{
						m_phase = Phase.TurnFinish;
						break;
					}
					//一時停止解除
					if(m_pauseDisable)
					{
						//一時停止解除
						m_pauseDisable = false;
					}
					//指示作成
					oder = createAttackOder(turnDipPos);
					//作成失敗
					if(oder == null){
						// A null order means the slot's action was used up without a command, such
						// as the second wait, a missed paralysis roll or sleep, so TurnWait runs
						// in the same frame with nothing requested.
						m_pauseDisable = false;
						phase_reset = true;
						m_phase = Phase.TurnWait;
						break;
					}
				}
				m_charaManager.RequestAttack(oder,m_quick);
				// An order with notPause set keeps a pending pause request from being honoured at
				// the end of this action.
				m_pauseDisable = oder.notPause;
				m_phase = Phase.TurnWait;
				phase_reset = true;
				break;
				//キャラ行動待機
			case(Phase.TurnWait):
				//対象が消されていたら、対象をなしにする
				if(m_userTartget != CharaPosition.Invalid)
				{
					// The target is dropped when its slot is empty or its character is dead.
					if(m_charaManager.IsEmpty(m_userTartget))
					{
						m_userTartget = CharaPosition.Invalid;
					}else if(m_charaManager.getCharaSlot(m_userTartget).Status.IsDead())
					{
						m_userTartget = CharaPosition.Invalid;
					}
				}
				//戦闘終了
				if(m_charaManager.IsBattleFinish())
				{
					m_phase = Phase.FinishHudInit;
				}else{
					//キャラ演出待ち
					if(!m_charaManager.IsBattleIdle())
					{
						break;
					}
					// From here the next phase runs in the same frame.
					phase_reset = true;
					//チュートリアルの場合、戦闘中のみフラグを設定
					if(m_pauseTutorialDisable)
					{
						// While the tutorial flag is set, pausing stays disabled at every action
						// end, so m_pauseRequest stays pending.
						m_pauseDisable = true;				
					}
					//強制的に切り替え
					if(!m_pauseDisable && 
					   m_pauseRequest)
					{
						//一時停止要求
						m_phase = Phase.PauseInit;
					}else{
						if(m_quick)
						{
							// Quick mode skips the turn margin and goes straight to the next
							// action.
							m_phase = Phase.TurnInit;
							break;
						}
						//ターン切り替え演出
						m_phase = Phase.TurnMarginInit;
					}
				}
				break;
				//ターン切り替え演出
			case(Phase.TurnMarginInit):
				//演出
				setTimer(m_quick ? 0.0f : TURNMARGIN_WAIT_TIME);
				m_phase = Phase.TurnMargin;
				break;
			case(Phase.TurnMargin):
				if(isTimer())
				{
					break;
				}
				m_phase = Phase.TurnInit;
				break;
				//戦闘終了
			case(Phase.FinishHudInit):
				// Outside replays the result comes from whether the player segment still has a top
				// character; only a loss calls SaveBattle.
				if(!m_replayMode){
					if(m_charaManager.getTopSegment(CharaPosition.SegmentPlayer) != CharaPosition.Invalid)
					{
						if(m_charaManager.IsBoss)
						{
							m_lua.lua.SetLocalFlag((int)LFlag.RequestWonBoss,true);
						}else{
							m_lua.lua.SetLocalFlag((int)LFlag.RequestWon,true);
						}
					}else{
						if(m_charaManager.IsBoss){
							m_lua.lua.SetLocalFlag((int)LFlag.RequestLoseBoss,true);
						}else{
							m_lua.lua.SetLocalFlag((int)LFlag.RequestLose,true);
						}
						//セーブ
						m_charaManager.SaveBattle();
					}
				}else{
					//リプレイ時
					if(m_replayWin){
						m_lua.lua.SetLocalFlag((int)LFlag.RequestWon,true);
					}else{
						m_lua.lua.SetLocalFlag((int)LFlag.RequestLose,true);
					}
				}
				// RequestFinish is cleared so the next phase waits until the Lua script sets it.
				m_lua.lua.SetLocalFlag((int)LFlag.RequestFinish,false);
				m_phase = Phase.FinishHudWait;
				break;
				//戦闘終了紹介中
			case(Phase.FinishHudWait):
				if(!m_lua.lua.GetLocalFlag((int)LFlag.RequestFinish)){
					break;
				}
				// Once Lua signals finish, the result and request flags are cleared before the
				// last phases.
				m_lua.lua.SetLocalFlag((int)LFlag.RequestFinish,false);
				m_lua.lua.SetLocalFlag((int)LFlag.RequestWon,false);
				m_lua.lua.SetLocalFlag((int)LFlag.RequestLose,false);
				m_lua.lua.SetLocalFlag((int)LFlag.RequestLoseBoss,false);
				m_lua.lua.SetLocalFlag((int)LFlag.RequestEncountNormal,false);
				m_lua.lua.SetLocalFlag((int)LFlag.RequestEncountBoss,false);
				m_lua.lua.SetLocalFlag((int)LFlag.RequestTutorialFirstTurn,false);
				m_lua.lua.SetLocalFlag((int)LFlag.RequestTutorialExecuteSkill,false);
				m_phase = Phase.FinishInit;
				break;
				//戦闘終了処理
			case(Phase.FinishInit):
				// Outside code detects the end through IsFinish once the phase reaches Finish.
				m_phase = Phase.Finish;
				break;
				//戦闘終了を待機(外部からこのフレーズ検知で戦闘終了を検知するッちゃ)
			case(Phase.Finish):
				break;
			}
			if(!phase_reset)
			{
				break;
			}
		}
	}
	//////////////////////////////
	/// <summary>
	/// 敵の指示作成
	/// </summary>
	/// <param name="slot">Slot.</param>
	/// <returns>The command enemy.</returns>
	private int getCommandEnemy(Slot slot)
	{
		//スキルとセグメントを条件で選択
		List<int> skillRateList = new List<int>();
		int maxRate = 0;
		maxRate += slot.Status.atk_rate;
		maxRate += slot.Status.def_rate;
		maxRate += slot.Status.none_rate;
		for(int eachSkillId = 0;eachSkillId < slot.Status.skill_rate.Length;eachSkillId ++)
		{
			// Only skills that exist, have skillType 0 and have a positive rate are candidates;
			// skillRateList holds indexes into the skill arrays, not IDs, and skill_id is read
			// with the same index as skill_rate.
			SkillData chkSkill = Common.GlobalWork.GetSkillFromID(slot.Status.skill_id[eachSkillId]);
			if(chkSkill == null 
			   || chkSkill.skillType != 0 
			   || slot.Status.skill_rate[eachSkillId] <= 0)
			{
				continue;
			}
			skillRateList.Add(eachSkillId);
			maxRate += slot.Status.skill_rate[eachSkillId];
		}
		// Rolls 0 to maxRate - 1 and walks the weights in order: attack, defend, do nothing, then each
		// usable skill. For example atk 50, def 20, none 10 and one skill at 20 give maxRate 100;
		// 0-49 attacks, 50-69 defends, 70-79 does nothing, 80-99 uses the skill. With every weight
		// at zero the roll is 0 and the result is -2.
		int targetRate = Random.Range(0,maxRate);
		//攻撃
		if(targetRate < slot.Status.atk_rate)
		{
			// Return codes match createAttackOder: 0 is a normal attack, -1 defend, -2 do nothing,
			// and a positive value is the skill ID.
			return 0;
		}
		targetRate -= slot.Status.atk_rate;
		//防御
		if(targetRate < slot.Status.def_rate)
		{
			return -1;
		}
		targetRate -= slot.Status.def_rate;
		//何もしない
		if(targetRate < slot.Status.none_rate)
		{
			return -2;
		}
		targetRate -= slot.Status.none_rate;
		foreach(int chkIdx in skillRateList)
		{
			if(targetRate < slot.Status.skill_rate[chkIdx])
			{
				return slot.Status.skill_id[chkIdx];
			}
			targetRate -= slot.Status.skill_rate[chkIdx];
		}
		return -2;
	}
	/// <summary>
	/// 攻撃指示を作成(コンピューター、プレイヤー)
	/// </summary>
	/// <returns>The comand.</returns>
	private CommandOder createAttackOder(CharaPosition pos)
	{
		// Checks run in order: wait, paralysis, poison, sleep, then the normal command; each
		// status check sets its Turned flag before testing, so a later call for the same slot
		// skips past it to the next check.
		Slot slot = m_charaManager.getCharaSlot(pos);
		//以前のstateの状態確認：待機
		if(SlotOperation.Wait == slot.operation)
		{
			//1回目か？
			if(!slot.WaitTurned)
			{
				// The first call while waiting marks WaitTurned and returns a self-targeted HP
				// order whose value is param[1] of the skill with ID 10001, flagged as a
				// percentage, with pausing blocked.
				slot.WaitTurned = true;
				//待機が継続
				if(SlotOperation.Wait == slot.operation)
				{
					CommandOder newOder = new CommandOder();
					newOder.notPause = true;
					CommandOder.Target newTarget = new CommandOder.Target(pos);
					SkillData skill = Common.GlobalWork.GetSkillFromID(10001);
					int value = skill.param[1];
					newTarget.type = CommandOderTargetType.Hp;
					newTarget.hit = true;
					newTarget.val = value;
					newTarget.percent = true;
					newOder.targetList.Add(newTarget);
					return newOder;
				}
			}else{
				// The second call while waiting ends the slot's turn, switches it to attack and
				// sets usedWaitFlag, returning no order.
				slot.turned = true;
				slot.operation = SlotOperation.Atk;
				slot.Status.usedWaitFlag = true;
				//指示作成失敗させる(刻印の回復が2回回るのを防ぐ)
				return null;
			}
		}
		//状態異常確認：麻痺
		if(!slot.ParalysisTurned)
		{
			//麻痺発動回数カウント初期化
			slot.ParalysisTurned = true;
			if (slot.Status.ParalysisRate > 0) {
				//麻痺確率低い場合は：麻痺になる
				if(!KopiLuaControllerUtility.GetPercent(slot.Status.ParalysisRate))
				{
					// The Lua function returns its order as the first element; when GetPercent
					// succeeds instead, the slot's turn ends with no order.
					object[] rDat = m_lua.Call("SetupParalysisRecoverOder", new object[] { (int)pos, slot});
					return (CommandOder)rDat[0];
				}else{
					//発動せず
					slot.turned = true;
					//ターン操作失敗
					return null;
				}
			}
		}
		//状態異常確認：毒
		if(!slot.PoisonTurned)
		{
			//毒発動カウント初期化
			slot.PoisonTurned = true;
			if (slot.Status.PoisonRate > 0) {
				//毒ダメージ処理
				if(KopiLuaControllerUtility.GetPercent(slot.Status.PoisonRate))
				{
					object[] rDat = m_lua.Call("SetupPoisonDamageOder", new object[] { (int)pos, slot});
					return (CommandOder)rDat[0];
				}else{
					//毒回復処理
					object[] rDat = m_lua.Call("SetupPoisonRecoverOder", new object[] { (int)pos, slot});
					return (CommandOder)rDat[0];
				}
			}
		}
		//状態異常確認：睡眠
		if(!slot.SleepTurned)
		{
			//睡眠発動回数カウント初期化
			slot.SleepTurned = true;
			if (slot.Status.SleepRate > 0) {
				//睡眠回復率低い場合は：睡眠になる
				if(!KopiLuaControllerUtility.GetPercent(slot.Status.SleepRate))
				{
					// As with paralysis, a failed roll takes Lua's order and a successful roll
					// ends the turn with no order.
					object[] rDat = m_lua.Call("SetupSleepRecoverOder", new object[] { (int)pos, slot});
					return (CommandOder)rDat[0];
				}else{
					//発動せず
					slot.turned = true;
					//ターン操作失敗
					return null;
				}
			}
		}
		
		
		//指示作成
		Debug.Log("createAttackOder : from " + pos);
		// A non-null Lua result gives the skill ID at index 0 and the level at index 1, overriding
		// both segment paths below.
		int[] commandInts = slot.executeThinkLua();
		//スキルID
		int skillId = 0;
		//スキルレベル
		int skillLv = 1;
		if(commandInts == null)
		{
			//セグメント別に指示を作成
			if(CharaManager.getSegment(pos) == CharaPosition.SegmentEnemy)
			{
				//コンピューター
				skillId = getCommandEnemy(slot);
				// The level is looked up for every result, including 0, -1 and -2.
				skillLv = slot.getSkillLvFromSkillId(skillId);
			}else{
				//プレイヤー
				switch(slot.operation)
				{
				// Player slots map their operation to an ID; Atk and any other operation keep
				// skill 0 with level 1, and Skl1 to Skl3 read skill slots 0 to 2.
				case(SlotOperation.Def)://防御
					skillId = -1;
					break;
				case(SlotOperation.Wait)://待機
					skillId = -2;
					break;
				case(SlotOperation.Skl1)://スキル1
					skillId = slot.Status.skill_id[0];
					skillLv = slot.Status.skill_lv[0];
					break;
				case(SlotOperation.Skl2)://スキル2
					skillId = slot.Status.skill_id[1];
					skillLv = slot.Status.skill_lv[1];
					break;
				case(SlotOperation.Skl3)://スキル3
					skillId = slot.Status.skill_id[2];
					skillLv = slot.Status.skill_lv[2];
					break;
				}
			}
		}else{
			skillId = commandInts[0];
			skillLv = commandInts[1];
		}
		//指示作成
		CommandOder oder = new CommandOder(pos,skillId,skillLv);
		//相手選定
		List<int> targetList = new List<int>();
		//0の場合：通常攻撃
		if(0 == skillId)
		{
			//使用スキルのエフェクト名を設定
			oder.effectName = slot.Status.effect;
			// A normal attack takes its effect and sound from the slot's status, with no heal
			// effect and multi 0.
			oder.healEffectName = null;
			oder.multi = 0;
			oder.seName = slot.Status.se;
		}else if(0 < skillId){
			//使用スキルを参照
			SkillData chkSkill = Common.GlobalWork.GetSkillFromID(skillId);
			// Positive IDs take the effect, heal effect, multi and sound from the skill data;
			// negative IDs (defend, do nothing) keep the CommandOder defaults.
			oder.effectName = chkSkill.effect;
			oder.healEffectName = chkSkill.healEffect;
			oder.multi = chkSkill.multiple;
			oder.seName = chkSkill.se;
		}
		//対象生成
		object[] attackTargetResult = new object[1];
		// The Lua target function fills targetList in place; formation and position go as doubles
		// for Lua numbers, and the skill ID as an int.
		object[] attackTargetList = new object[]{targetList,(double)(int)m_charaManager.formation,(double)(int)pos,skillId};
		//対象選定
		switch(CharaManager.getSegment(pos))
		{
		// The default branch sends any segment other than the enemy through the player target
		// function.
		case(CharaPosition.SegmentPlayer):
		default:
			//プレイヤーパーティ
			m_lua.CallFunction("GetPlayerAttackTarget",attackTargetList,attackTargetResult);
			break;
		case(CharaPosition.SegmentEnemy):
			//敵パーティ
			m_lua.CallFunction("GetEnemyAttackTarget",attackTargetList,attackTargetResult);
			break;
		}
		//対象確定
		foreach(int eachTargetPos in targetList)
		{
			// A candidate is kept only when both GetHit and GetDamage return true; others are
			// dropped without a record.
			CommandOder.Target newTarget = new CommandOder.Target((CharaPosition)eachTargetPos);
			bool	rDat;
			object[] rObj;
			rObj = new object[1];
			m_lua.CallFunction("GetHit",new object[]{oder,newTarget},rObj);
			rDat = (bool)rObj[0];
			if(!rDat)
			{
				continue;			
			}
			//ダメージを出すか
			rObj = new object[1];
			m_lua.CallFunction("GetDamage",new object[]{oder,newTarget},rObj);
			rDat = (bool)rObj[0];
			if(!rDat)
			{
				continue;
			}
			oder.targetList.Add(newTarget);
		}
		//追撃処理
		targetList.Clear();
		// targetList is reused for follow-up targets filled by GetPostAttackOderTarget; these go
		// through GetPostHit and GetPostDamage and end up after the main targets in
		// oder.targetList.
		object[] rObject	= m_lua.Call("GetPostAttackOderTarget",new object[]{oder,targetList,(int)m_charaManager.formation});
		//対象確定
		System.Collections.Generic.List<CommandOder.Target> postTarget = new System.Collections.Generic.List<CommandOder.Target>();
		foreach(int eachTargetPos in targetList)
		{
			CommandOder.Target newTarget = new CommandOder.Target((CharaPosition)eachTargetPos);
			bool	rDat		=true;
			object[] rObj;
			rObj = m_lua.Call("GetPostHit",new object[]{oder,newTarget});
			rDat = (bool)rObj[0];
			if(!rDat)
			{
				continue;			
			}
			//ダメージを出すか
			rObj = m_lua.Call("GetPostDamage",new object[]{oder,newTarget});
			rDat = (bool)rObj[0];
			if(!rDat)
			{
				continue;
			}
			postTarget.Add(newTarget);
		}
		foreach(CommandOder.Target eachTargetPos in postTarget)
		{
			oder.targetList.Add(eachTargetPos);
		}
		
		return oder;
	}
	/// <summary>
	/// 戦闘マネージャー
	/// </summary>
	private CharaManager m_charaManager
	{
		get
		{
			//戦闘マネージャー
			if(mc_charaManager == null)
			{
				// The lookup goes by the object name "CharaManager"; if none is found, this
				// returns null and searches again on the next access.
				GameObject battleManager = GameObject.Find("CharaManager");
				if(battleManager != null){
					mc_charaManager = battleManager.GetComponent<CharaManager>();
				}
			}
			return mc_charaManager;
		}
	}
	//キャッシュ用変数
	private CharaManager mc_charaManager;
	/// <summary>
	/// バトルデータを保存
	/// </summary>
	public void Save()
	{
		// The paths and turn count are stored for Load to restore.
		Common.GlobalWork.m_battleManagerWork.m_bgParamPath = m_bgParamPath;
		Common.GlobalWork.m_battleManagerWork.m_stagePath = m_stagePath;
		//乱数固定
		Common.GlobalWork.m_battleManagerWork.m_turnCount = m_turnCount;
		if(!m_loadFlag)
		{
			// A live battle draws a new seed from the current generator, e.g. Random.value 0.25
			// gives 536870912, reseeds and stores it; a resumed battle reseeds with the stored
			// value so the random sequence repeats.
			UnityEngine.Random.seed = (int)(UnityEngine.Random.value * (float)(int.MaxValue));
			Common.GlobalWork.m_battleManagerWork.m_randamSeed = UnityEngine.Random.seed;
		}else{
			UnityEngine.Random.seed = Common.GlobalWork.m_battleManagerWork.m_randamSeed;
		}
		//確認用
		string logText = "save TurnTest(" + Common.GlobalWork.m_battleManagerWork.m_turnCount + ")";
		Debug.Log(logText);
	}
	/// <summary>
	/// バトルデータ読み込み
	/// ※あまり公開したくないかも
	/// </summary>
	public void Load()
	{
		// These fields are read in LoadInit, so Load must run before the first Update.
		m_bgParamPath = Common.GlobalWork.m_battleManagerWork.m_bgParamPath;
		m_stagePath = Common.GlobalWork.m_battleManagerWork.m_stagePath;
		UnityEngine.Random.seed = Common.GlobalWork.m_battleManagerWork.m_randamSeed;
		m_turnCount = Common.GlobalWork.m_battleManagerWork.m_turnCount;
		m_loadFlag = true;
		//確認用
		string logText = "load TurnTest(" + Common.GlobalWork.m_battleManagerWork.m_turnCount + ")";
		Debug.Log(logText);
	}
	/// <summary>
	/// 戦闘一時停止
	/// </summary>
	/// <returns><c>true</c>, if pause was requested, <c>false</c> otherwise.</returns>
	private bool RequestPause()
	{
		// TurnWait honours the request at the next action end unless pausing is disabled; quick
		// mode is turned off so the pause is not skipped.
		m_pauseRequest = true;
		m_quick = false;
		return true;
	}
	/// <summary>
	/// 開始を要請
	/// </summary>
	/// <returns><c>true</c>, if start was requested, <c>false</c> otherwise.</returns>
	public bool RequestStart()
	{
		//戦闘中ではない
		if(m_phase != Phase.Pause)
		{
			// Only a battle waiting in Pause can be started; every other phase is refused.
			return false;
		}
		//ターン処理へ飛ばして、戦闘再開
		m_phase = Phase.TurnInit;
		return true;
	}
	/// <summary>
	/// 仮：テキストセット
	/// </summary>
	/// <param name="str">String.</param>
	private void setText(string str)
	{
		// Does nothing when the object or its TextMesh is missing.
		GameObject battleText = GameObject.Find("BattleText");
		if(battleText){
			TextMesh textMesh = battleText.GetComponent<TextMesh>();
			if(textMesh){
				textMesh.text = str;
			}
		}
	}
	/// <summary>
	/// ステージ関連が読込中か
	/// </summary>
	/// <returns><c>true</c>, if stage load exist was ised, <c>false</c> otherwise.</returns>
	private bool IsStageLoadExist()
	{
		SystemIO io = SystemManager.Instance.GetIO();
		//バトルパラメータ
		if(m_bgParamLoadId.IsValid()){
			// A valid request still loading counts as loading until it reaches OPEN; an invalid
			// handle counts as done.
			if(io.GetRequestPhase(m_bgParamLoadId) != SystemIO.ERequestPhase.OPEN)
			{
				return true;
			}
		}
		//ステージ
		if(m_stageLoadId.IsValid()){
			if(io.GetRequestPhase(m_stageLoadId) != SystemIO.ERequestPhase.OPEN)
			{
				return true;
			}
		}
		return false;
	}
	//////////////////////////////
	// 情報外部アクセス
	//////////////////////////////
	/// <summary>
	/// 読込中かを取得
	/// </summary>
	/// <returns><c>true</c>, if loading was ised, <c>false</c> otherwise.</returns>
	public bool IsLoading(){
		// Only the first three phases count as loading; CharaManagerLoadWait and later return
		// false.
		switch(m_phase)
		{
		case(Phase.Init):
		case(Phase.LoadInit):
		case(Phase.Load):
			return true;
		}
		return false;
	}
	//////////////////////////////
	// 外部からの操作
	//////////////////////////////
	/// <summary>
	/// ステージパス設定
	/// </summary>
	/// <param name="path">Path.</param>
	public void SetStagePath(string path)
	{
		// Read in LoadInit, so it must be set before the first Update.
		m_stagePath = path;
	}
	/// <summary>
	/// バトル用の背景エフェクトパスを設定
	/// </summary>
	/// <param name="path">Path.</param>
	public void SetBgParamPath(string path)
	{
		m_bgParamPath = path;
	}
	/// <summary>
	/// チュートリアル：一時停止フラグを制御
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetTutorialPauseFlag(bool enable)
	{
		// TurnFinish and TurnInit also set this during the tutorial; TurnWait copies it into
		// m_pauseDisable.
		m_pauseTutorialDisable = enable;
	}
	/// <summary>
	/// チュートリアルフラグを戦闘中は固定するために、保存しておいた変数
	/// ※一時停止で使用しないため(使用するのは切り替え部分のみ)
	/// </summary>
	/// <returns><c>true</c>, if tutorial pause fragment was gotten, <c>false</c> otherwise.</returns>
	public bool GetTutorialPauseFlag()
	{
		return m_pauseTutorialDisable;
	}
	/// <summary>
	/// チュートリアルフラグ(戦闘)
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetTutorialNormalBattle(bool enable)
	{
		m_tutorialNormalBattle = enable;
	}
	public bool GetTutorialNormalBattle()
	{
		return m_tutorialNormalBattle;
	}
	public void SetTutorialBossDefeat(bool enable)
	{
		m_tutorialBossDefeat = enable;
	}
	public bool GetTutorialBossDefeat()
	{
		return m_tutorialBossDefeat;
	}
	//以下LUA用か
	//////////////////////////////
	/// <summary>
	/// 戦指示実行クラス作成
	/// </summary>
	/// <returns>The command oder.</returns>
	public CommandOder CreateCommandOder()
	{
		// Factory helpers so the Lua script can build orders, targets and target types.
		return new CommandOder();
	}
	/// <summary>
	/// 指示ターゲット作成
	/// </summary>
	/// <returns>The command oder target.</returns>
	public CommandOder.Target CreateCommandOderTarget(int pos)
	{
		return new CommandOder.Target((CharaPosition)pos);
	}
	/// <summary>
	/// 指示ターゲット種別に変換
	/// </summary>
	/// <returns>The command oder target type.</returns>
	public CommandOderTargetType CastOderTargetType(int type)
	{
		// The int from Lua is cast straight to the enum.
		return (CommandOderTargetType)type;
	}
	//////////////////////////////
	//現在フィールドデータ
	public void SetDungeonMap(DungeonMap map)
	{
		// Only a reference is kept; the release, reload and loading checks do nothing while it is
		// null.
		m_dungeonMap = map;
	}
	//解放
	public void ReleaseDungeonMap()
	{
		if(m_dungeonMap != null)
		{
			//解放
			m_dungeonMap.ReleaseData();
		}
	}
	//復帰
	public void ReloadDungeonMap()
	{
		if(m_dungeonMap != null){
			// Besides reloading the map, the BG layer hidden in LoadInit is shown again.
			m_dungeonMap.Reload();
		}
		GameObject nowBG = SystemManager.Instance.GetSystemSceneInfo().GetLayerObject(SystemTask.SystemSceneInfo.ELayer.BG);
		//LayerBG表示
		if(nowBG != null)
		{
			nowBG.SetActive(true);
		}
	}
	//ダンジョンマップロード中かを取得すお
	public bool IsLoadingDungeonMap()
	{
		// True only while a map is set and has not finished loading.
		if(m_dungeonMap != null)
		{
			if(!m_dungeonMap.IsLoadEnd())
			{
				return true;
			}
			return false;
		}
		return false;
	}
}
