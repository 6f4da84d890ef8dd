/*
 * Runs the character side of a battle: it owns a board of Slot objects keyed by CharaPosition,
 * steps them through a per-frame phase machine in Update, and hands presentation work (effects,
 * texts, status panels, encounter animations) to a Lua controller through named calls and shared
 * local flags. A position keeps its side (player or enemy segment) in the bits above the low 7, so
 * getSegment and the segment loops can select a whole side. Players are created at once by Add,
 * while enemies are queued and only built by CreateReserveEnemy. Both kinds register their effects
 * and SEs with the particle and SE stores, which load during the ParticleLoadWait phases. An
 * attack goes from RequestAttack through AttackInit, Attack, AttackWait and AttackEnd, or runs in
 * a single call when quick is set, and executeOderDamage applies each target's change to slot
 * status. Save and Load copy the leader, formation and slots through GlobalWork so a battle can be
 * resumed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Common;


/// @file CharaManager.cs
///////////////////////////////////////////////////

/// @brief CharaManager
public class CharaManager : MonoBehaviour
{
	/// @brief Enum
	///////////////////////////////////////////////////
	/// @enum Phase
	private enum Phase
	{
		/// @brief Init
		Init = 0,

		/// @brief ロードまち
		LoadWaitInit,
		/// <summary>
		/// Polled until the Lua EndInit local flag reads true. Then player face stats are pushed,
		/// the local cache and dead SE name are read, and passive skills run unless the battle came
		/// from Load.
		/// </summary>
		LoadWait,

		/// <summary>
		/// Asks both stores to load everything registered so far; ParticleLoadWait then holds until
		/// neither store reports IsLoading.
		/// </summary>
		ParticleLoadWaitInit,
		ParticleLoadWait,

		EnterWaitInit,
		/// <summary>
		/// Holds until every slot reports IsIdle, so entry actions finish before the manager waits
		/// for user input.
		/// </summary>
		EnterWait,

		/// @brief プレイヤーの行動を入力する
		UserWaitInit,
		/// <summary>
		/// Does nothing by itself; RequestBattleStart moves it on to BattleIdleInit.
		/// </summary>
		UserWait,

		/// @brief アイドリング
		BattleIdleInit,
		/// <summary>
		/// Reached from BattleIdleInit once slots are idle, no enemies are queued, the stores are
		/// loaded and neither side is wiped out. A non-quick RequestAttack and RequestPause only
		/// act from here.
		/// </summary>
		BattleIdle,

		/// @brief ポーズ
		PauseInit,
		/// <summary>
		/// Left only through RequestBattleStart.
		/// </summary>
		Pause,

		/// @brief プレイヤーの行動を実行する
		AttackInit,
		/// <summary>
		/// AttackInit waits for the order owner to go idle, and Attack waits for its hit frame
		/// before damage is applied. AttackWait waits for the owner and targets to settle, and
		/// AttackEnd books used skills and checks for a wipe-out.
		/// </summary>
		Attack,
		AttackWait,
		AttackEnd,

		/// @brief クリア
		Clear
	}

	/// @enum LFlag
	private enum LFlag
	{
		/// <summary>
		/// Each LFlag value is used as an index into the Lua controller's local flags, so the order
		/// of these members must match what the Lua side reads and writes.
		/// </summary>
		EndInit	= 0,		//! 初期化終了チェック

		/// <summary>
		/// Reading true makes IsPlayEncountAnimation report false; each encounter request clears
		/// it.
		/// </summary>
		RequestFinish,				//! 戦闘終了フラグ
		RequestEncountNormal,		//! エンカウントリクエスト(通常)
		RequestEncountBoss,			//! エンカウントリクエスト(ボス)
		RequestEncountBossPlayerUIAnimation,	//! エンカウントリクエスト(ボスプレイヤーUI出現演出)
	}

	/// @enum Formation
	/// @brief 陣形
	public enum Formation
	{
		/// <summary>
		/// The formation changes which enemy slot counts as front row and where enemies are placed.
		/// In W, EnemyFront3 sits in the back row (IsFront false, z 1.6, greyed in CreateEnemy),
		/// while in M it is a front slot.
		/// </summary>
		W,			//!< W陣
		M,			//!< M陣
	}


	//! スキル効果の計算タイプ(getCalcTypeSkillParamPartyTotal の calcId)
	public static class SkillParamId
	{
		/// <summary>
		/// Passed as calcId to getCalcTypeSkillParamPartyTotal to sum a side's psv_Greed values.
		/// </summary>
		public const int AUTO_GOLD = (int)CalcType.psv_Greed;
	}

	//////////////////////////////////////////////////////////////////
	/// @class AddEnemyInf
	//! 情報追加用パック()
	public class AddEnemyInf
	{
		public CharaPosition pos;		//! 位置情報
		public CharaData data;			//! キャラ情報(マスターデータ)
		public bool simpleModel;		//! 2Dを利用してるかいないか
		public string resourcePath;		//! リソースパス

		/// <summary>
		/// Copies the given values as they are, so the position must already carry its segment
		/// bits.
		/// </summary>
		public AddEnemyInf(CharaPosition pos, CharaData data, bool simpleModel, string resourcePath, int aiType) {
			this.pos = pos;
			this.data = data;
			this.simpleModel = simpleModel;
			this.resourcePath = resourcePath;
		}
		public AddEnemyInf(CharaData data, int index, bool simpleModel)
		{
			// With null data only the error is logged: pos keeps the default enum value, and data
			// and resourcePath stay null.
			if( data != null ) {
				// Packs the side into the bits above the low 7 and the index below them, so
				// getSegment recovers SegmentEnemy as long as index stays under 128.
				this.pos = (CharaPosition)(((int)CharaPosition.SegmentEnemy << 7) + index);
				this.data = data;
				this.simpleModel = simpleModel;
				// A simple model uses the 2D battle resource and any other model uses the boss
				// resource; CreateEnemy makes the same split into SimpleBord and Boss slots.
				if( simpleModel ) {
					resourcePath = GlobalWork.GetCharaResourcePath(data.resource_name, CharaResourceKind.BATTLE_2D);
				}
				else {
					resourcePath = GlobalWork.GetCharaResourcePath(data.resource_name, CharaResourceKind.BATTLE_BOSS);
				}
			}
			else Debug.LogError("AddEnemyInf CharaData is null");
		}
	}

	/// @class AddPlayerInf
	//! 情報追加用パック
	public class AddPlayerInf
	{
		public CharaPosition pos;		//! 位置情報
		public CharaData data;			//! キャラ情報(マスターデータ)
		public string resourcePath;		//! リソースパス

		public AddPlayerInf(CharaPosition pos, CharaData data, string resourcePath) {
			this.pos = pos;
			this.data = data;
			this.resourcePath = resourcePath;
		}
		public AddPlayerInf(CharaData data)
		{
			if( data != null ) {
				// The character's own location supplies the index under the player segment, e.g.
				// location 2 becomes (SegmentPlayer << 7) + 2.
				this.pos = (CharaPosition)(((int)CharaPosition.SegmentPlayer << 7) + data.location);
				this.data = data;
				resourcePath = GlobalWork.GetCharaResourcePath(data.resource_name, CharaResourceKind.IMAGE_S);
			}
			else Debug.LogError("AddPlayerInf CharaData is null");
		}
	}

	/// @brief メンバ変数
	///////////////////////////////////////////////////
	private BattleParticleStore m_particleStore;	//! パーティクルリソース
	private BattleSeStore m_seStore;				//! SE

	/// <summary>
	/// Set by Load so that the LoadWait phase skips executeSkillPhase for a resumed battle.
	/// </summary>
	private bool m_loadFlag;			//! ロードするかしないか
	/// <summary>
	/// Both flags are overwritten by every CreateEnemy call, so they describe the last enemy built:
	/// a boss model sets IsBoss, and a simple board sets isEnemy.
	/// </summary>
	private bool m_isBoss;				//! ボスがいるかいないか
	private bool m_isEnemy;				//! 敵がいるかいないか

	/// <summary>
	/// Static, so the value read from Lua in LoadWait is shared by every instance and outlives this
	/// object.
	/// </summary>
	private static string m_deadSeName = null;	//! 死亡時の音

	/// <summary>
	/// m_lua runs the CharaCallbacks script used for presentation. m_BattleLua is assigned from
	/// outside through the lua property and is used only by updateTurnList.
	/// </summary>
	private KopiLuaControllerResource m_lua;		//! LUAコントローラ
	private KopiLuaController m_BattleLua;			//! Battle LUAコントローラインターフェース

	private CharaPosition cur_posiotion;			//! コマンド指定位置

	private BattleManager m_battleManager;			//! バトルデータ

	private Formation m_formation;					//!	陣形

	/// <summary>
	/// The board holds one Slot per occupied position; CreatePlayer and CreateEnemy refuse a
	/// position that is already taken.
	/// </summary>
	private Dictionary<CharaPosition, Slot> m_charaSlot;			//!	盤面(スロット)
	/// <summary>
	/// Positions of living slots ordered fastest first, rebuilt by updateTurnList.
	/// </summary>
	private List<CharaPosition> m_turnList;			//! ターンリスト

	/// <summary>
	/// Stored as the int value of the leader's CharaPosition.
	/// </summary>
	private int m_playerLeader;						//! リーダー

	/////////

	private Phase m_phase;							//! フェイズ
	/// <summary>
	/// Set while an attack is in progress and cleared to null at AttackEnd or after a quick attack;
	/// the Attack phases dereference it.
	/// </summary>
	private CommandOder m_commandOder;				//! オーダー情報
	private GameObject m_uiRoot;					//! UIルートパネル

	/// <summary>
	/// Set when a skill lands during a tutorial normal battle; AttackEnd turns it into the global
	/// tutorial skill flag.
	/// </summary>
	private bool m_tutorial_skill_flag;

	/// @brief プロパティ
	///////////////////////////////////////////////////
	public bool IsBoss {
		get { return m_isBoss; }
	}

	public bool isEnemy{
		get{return m_isEnemy; }
	}

	//! 死亡するSEがあるかないか
	public static string deadSeName {
		get { return m_deadSeName; }
	}

	public KopiLuaController lua {
		set { m_BattleLua = value; }
	}

	public BattleManager battleManager {
		get { return m_battleManager; }
		set { m_battleManager = value; }
	}
	
	/// @fn	private	void	AddPsvSkillEffectValue(int pos, int skillId, int skillLv, string effect, int multi, string se)
	/// @brief パッシブスキルの効果を値として追加する
	///	@param[in]	pos			所有者の位置
	///	@param[in]	skillId		スキルID
	///	@param[in]	effect		発動した効果
	///	@param[in]	multi		マルチフラグ
	///	@param[in]	se			効果SE
	private	void	AddPsvSkillEffectValue(int pos, int skillId, int skillLv, string effect, int multi, string se)
	{
		// Without a battle manager the effect is dropped without any log.
		if( m_battleManager == null ) {
			return;
		}
		m_battleManager.AddPsvSkillEffect((CharaPosition)pos, skillId,skillLv,effect, multi, se);
	}

	/// @fn	private	void getCalcTypeSkillParamPartyTotal(CharaPosition segment, CalcTypeSkillHealId calcId)
	///	@brief	部隊内の指定計算式タイプのスキル値の合計値を取得する
	///	@param[in]	segment		部隊を指定
	///	@param[in]	calcId		計算方式を指定
	///	@return	合計値
	public int getCalcTypeSkillParamPartyTotal(CharaPosition segment, int calcId)
	{
		// Sums the calcId value over every slot in the given segment, dead or alive; an empty side
		// yields 0.
		int total = 0;
		//! 部隊を調べて 指定のCalcTypeSkillParam値があるかチェック
		//! フィルタできるように書いているがCalcTypeSkillParam値は現状ない
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot)
		{
			if( getSegment(pair.Key) != segment ) {
				continue;
			}
			//! 合算計算
			total += pair.Value.getCalcTypeSkillParam(calcId);
		}
		return total;
	}	
	
	/// <summary>
	/// Int overloads like this one take a raw numeric segment or position and cast it, so callers
	/// holding plain numbers can reach the typed method.
	/// </summary>
	public int getCalcTypeSkillParamPartyTotalValue(int segment, int calcId)
	{
		return getCalcTypeSkillParamPartyTotal((CharaPosition)segment, calcId);
	}

	/// @fn	private	void getCalcTypeSkillParamPartyMax(CharaPosition segment, CalcTypeSkillHealId calcId)
	///	@brief	部隊内の指定計算式タイプのスキル値の最大値を取得する
	///	@param[in]	segment		部隊を指定
	///	@param[in]	calcId		計算方式を指定
	///	@return	最大値
	public int getCalcTypeSkillParamPartyMax(CharaPosition segment, int calcId)
	{
		// Starts at 0, so an empty side, or one whose values are all negative, gives 0 rather than
		// the true maximum.
		int maxValue = 0;
		//! 部隊を調べて 指定のCalcTypeSkillParam値があるかチェック
		//! フィルタできるように書いているがCalcTypeSkillParam値は現状ない
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot)
		{
			if( getSegment(pair.Key) != segment ) {
				continue;
			}
			//! 最大値計算
			int compareValue = pair.Value.getCalcTypeSkillParam(calcId);
			if( maxValue < compareValue) {
				maxValue = compareValue;
			}
		}
		return maxValue;
	}
	public int getCalcTypeSkillParamPartyMaxValue(int segment, int calcId)
	{
		return getCalcTypeSkillParamPartyMax((CharaPosition)segment, calcId);
	}

	public static CharaPosition getSegment(CharaPosition posType)
	{
		// Drops the low 7 bits of the position to leave only the side.
		return (CharaPosition)(((short)posType >> 7));
	}
	public int getSegmentValue(int posType)
	{
		return (int)getSegment((CharaPosition)posType);
	}

	/// @fn	public bool IsFront(posType)
	/// @brief 存在するキャラクターが前衛がどうかを判定
	///	@param	posType	位置
	///	@return	true	前衛
	///			false	後衛
	public bool IsFront(CharaPosition pos)
	{
		/// 存在しなければ 落とす
		switch( getSegment(pos) ) {
			case CharaPosition.SegmentPlayer:
				switch(pos) {
					case CharaPosition.PlayerFront1:
					case CharaPosition.PlayerFront2:
					case CharaPosition.PlayerFront3:
						return true;

					case CharaPosition.PlayerBack4:
					case CharaPosition.PlayerBack5:
					case CharaPosition.PlayerBack6:
						return false;
				}
				break;

			case CharaPosition.SegmentEnemy:
				switch(pos) {
					case CharaPosition.EnemyFront1:
					case CharaPosition.EnemyFront2:
						return true;

					case CharaPosition.EnemyFront3:
						// EnemyFront3 is front row only in the M formation; in W, getPosition
						// draws it in the back row.
						return m_formation == Formation.M;

					case CharaPosition.EnemyBack4:
					case CharaPosition.EnemyBack5:
						return false;
				}
				break;
		}
		return false;
	}

	public bool IsFrontValue(int pos)
	{
		return IsFront((CharaPosition)pos);
	}

	/// @fn	public Vector3 getPosition(CharaPosition posType)
	/// @brief 指定位置の キャラ越しの座標取得
	///	@param	posType 位置
	///	@return ポジションベクタ
	public Vector3 getPosition(CharaPosition posType)
	{
		Vector3 vret = Vector3.zero;
		float ratio = 1.0f;
		// When the screen is narrower than the base aspect, ratio shrinks the enemy x offsets by
		// the same factor; wider or equal screens keep 1. For example, a current aspect of 0.45
		// against a base of 0.5625 gives a ratio of 0.8, so EnemyFront1 in M moves from x -0.4 to
		// -0.32.
		float now_aspect = (float)Screen.width / (float)Screen.height;
		float standard_aspect = SystemManager.Instance.GetBaseScreenWidth() / SystemManager.Instance.GetBaseScreenHeight();
		if( now_aspect == standard_aspect ) {
			ratio = 1.0f;
		}
		else if( now_aspect < standard_aspect ) {
			// 横幅の変化と同じにする
			ratio = (now_aspect / standard_aspect);
		}

		switch( getSegment(posType) ) {
			case CharaPosition.SegmentPlayer:
				// Every player position gets the same fixed point, matching the face panel offset
				// used in createStatusPanel.
				vret = new Vector3(-51.0f, 0.0f, 0.0f);
				break;
			case CharaPosition.SegmentEnemy:
				// Offsets without a ratio factor belong to centred slots (x 0), so they need no
				// scaling. A position that is not one of the five listed enemy slots keeps
				// Vector3.zero.
				switch(m_formation) {
					case Formation.M:
						switch(posType) {
							case CharaPosition.EnemyFront1:
								vret = new Vector3(-0.4f * ratio, -0.32f, 1.5f);
								break;

							case CharaPosition.EnemyFront2:
								vret = new Vector3(0.0f, -0.32f, 1.5f);
								break;

							case CharaPosition.EnemyFront3:
								vret = new Vector3(0.4f * ratio, -0.32f, 1.5f);
								break;

							case CharaPosition.EnemyBack4:
								vret = new Vector3(-0.23f *ratio, -0.30f, 1.6f);
								break;

							case CharaPosition.EnemyBack5:
								vret = new Vector3(0.23f *ratio, -0.30f, 1.6f);
								break;
						}
						break;

					case Formation.W:
						switch(posType) {
							case CharaPosition.EnemyFront1:
								vret = new Vector3(-0.2f *ratio, -0.32f, 1.5f);
								break;

							case CharaPosition.EnemyFront2:
								vret = new Vector3(0.2f *ratio, -0.32f, 1.5f);
								break;

							case CharaPosition.EnemyFront3:
								vret = new Vector3(-0.45f *ratio, -0.30f, 1.6f);
								break;

							case CharaPosition.EnemyBack4:
								vret = new Vector3(0.0f, -0.30f, 1.6f);
								break;

							case CharaPosition.EnemyBack5:
								vret = new Vector3(0.45f *ratio, -0.30f, 1.6f);
								break;
						}
						break;
				}
				break;
		}
		return vret;
	}
	
	/// @fn	public Formation formation
	/// @brief	陣形
	public Formation formation {
		set { m_formation = value; }
		get { return m_formation; }
	}
	public int formationValue {
		get { return (int)m_formation; }
	}

	/// @fn getCharaSlot
	/// @brief スロットをよこす
	/// @param[in] pos	座標
	public Slot getCharaSlot(CharaPosition pos)
	{
		// A missing position logs a warning and returns null instead of throwing, unlike the
		// direct indexer used elsewhere in this class.
		if( !m_charaSlot.ContainsKey(pos) ) {
			Debug.LogWarning("getCharaSlot() error : key=" + pos.ToString());
			return null;
		}
		return m_charaSlot[pos];
	}
	public Slot getCharaSlotValue(int val)
	{
		return getCharaSlot((CharaPosition)val);
	}
	
	
	//! コードから遷移アニメーション要求 	NORMAL
	public void requestEncountNormalAnimation()
	{
		// Each request sets its encounter flag and clears RequestFinish, so IsPlayEncountAnimation
		// reports true until RequestFinish reads true again.
		m_lua.lua.SetLocalFlag((int)LFlag.RequestEncountNormal, true);
		m_lua.lua.SetLocalFlag((int)LFlag.RequestFinish, false);
	}

	//! コードから遷移アニメーション要求 	BOSS
	public void requestEncountBossAnimation()
	{
		m_lua.lua.SetLocalFlag((int)LFlag.RequestEncountBoss, true);
		m_lua.lua.SetLocalFlag((int)LFlag.RequestFinish, false);
	}
	
	//! コードから遷移アニメーション要求 プレイヤーステータスあり
	public void requestEncountBossPlayerUIAnimation()
	{
		m_lua.lua.SetLocalFlag((int)LFlag.RequestEncountBossPlayerUIAnimation, true);
		m_lua.lua.SetLocalFlag((int)LFlag.RequestFinish, false);
	}
	
	//! アニメーション再生判定
	public bool IsPlayEncountAnimation()
	{
		//! 戦闘終了要求が立っているならば
		if( m_lua.lua.GetLocalFlag((int)LFlag.RequestFinish) == true ) {
			return false;
		}
		return true;
	}

	public int leaderPos {
		get { return m_playerLeader; }
	}

	public GameObject uiRoot {
		get { return m_uiRoot;}
	}


	/// @brief 初期化
	private void Awake()
	{
		// Awake only prepares the empty containers, the Lua resource and the stores; the script
		// itself is loaded by Update in the Init phase.
		m_phase = Phase.Init;
		m_charaSlot = new Dictionary<CharaPosition, Slot>();
		m_turnList = new List<CharaPosition>();

		m_isBoss = false;
		m_isEnemy = false;

		m_lua = new KopiLuaControllerResource();
		m_lua.Init("lua_CharaCallbacks", "Battle/CharaCallbacks", null);

		m_particleStore = new BattleParticleStore();
		m_seStore = new BattleSeStore();

		// システムルートから改めて自前の座標空間を生成させる。
		m_uiRoot = new GameObject("battleRoot");
		// battleRoot is parented under the UI_MAIN panel with that panel's layer and an identity
		// local transform, so anything attached to it inherits the panel's coordinate space.
		GameObject panelobj = SystemManager.Instance.GetSystemSceneInfo().GetPanel(SystemTask.SystemSceneInfo.ELayer.UI_MAIN);
		m_uiRoot.transform.parent = panelobj.transform;
		m_uiRoot.layer = panelobj.layer;
		m_uiRoot.transform.localPosition = Vector3.zero;
		m_uiRoot.transform.localRotation = Quaternion.identity;
		m_uiRoot.transform.localScale = Vector3.one;
	}

	private void OnDestroy()
	{
		// Slots are destroyed first, while the Lua controller and stores they used are still
		// alive.
		Destroy();
		m_lua.Destroy();
		m_particleStore.release();
		m_seStore.release();
	}

	private void Start()
	{

	}

	private void Update()
	{
		// One phase step runs per frame. Most Init phases move to their wait phase at once, and
		// waiting phases simply break until their condition holds.
		switch( m_phase ) {
			//////////////////////////////////////////////////////
			//! 初期化
			case Phase.Init:
				m_lua.Load();
				m_phase = Phase.LoadWaitInit;
				break;

				//////////////////////////////////////////////////////
				//! ロードまち
			case Phase.LoadWaitInit:
				if( m_lua.IsLoadEnd() == false ) {
					break;
				}

				//! MEMO:CharaCallbackからの参照用にLuaコントローラ上にEmmy参照しておく
				m_lua.AddVariable<KopiLuaControllerUtility>("util", KopiLuaControllerUtility.Instance);
				m_lua.AddVariable<CharaManager>("charaManager", this);

				m_lua.DoCode();
				m_phase = Phase.LoadWait;
				break;

			case Phase.LoadWait:
				if( m_lua.lua.GetLocalFlag((int)LFlag.EndInit) == false ) {
					break;
				}
				//! プレイヤーステータスのUWSのセットアップ
				//! MEMO : ここより前で値が更新されたので
				foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
					if( getSegment(pair.Key) != CharaPosition.SegmentPlayer ) {
						continue;
					}
					object[] args = {(int)pair.Key, pair.Value.getObject() };
					m_lua.CallFunction("setFacePlayerStat", args, null);
					pair.Value.MarkAsChanged();
				}

				//! ローカルフラグ
				m_lua.Call("setLocalCache");

				// The first return value of getDeadSeName is cast to string and becomes the static
				// deadSeName.
				m_deadSeName = (string)m_lua.Call("getDeadSeName")[0];

				if( m_loadFlag == false ) {
					executeSkillPhase();
				}

				m_phase = Phase.ParticleLoadWaitInit;
				break;

			case Phase.ParticleLoadWaitInit:
				m_particleStore.loadRequest();
				m_seStore.loadRequest();
				m_phase = Phase.ParticleLoadWait;
				break;

			case Phase.ParticleLoadWait:
				if( m_particleStore.IsLoading() ) {
					break;
				}
				if( m_seStore.IsLoading() ) {
					break;
				}
				m_phase= Phase.EnterWaitInit;
				break;

			case Phase.EnterWaitInit:
				m_phase = Phase.EnterWait;
				break;

			case Phase.EnterWait:
				if( allSlotIdle() == false ) {
					break;
				}
				m_phase = Phase.UserWaitInit;
				break;

				//////////////////////////////////////////////////////
				//! プレイヤーを待つ
			case Phase.UserWaitInit:
				m_phase = Phase.UserWait;
				break;

			case Phase.UserWait:
				//! 入力待ち
				break;

				//////////////////////////////////////////////////////
				//! 誰の入力もできない状態
			case Phase.BattleIdleInit:
				// Retries every frame until all slots are idle, the enemy queue is empty and both
				// stores have finished loading; only then is the command window closed.
				if( allSlotIdle() == false ) {
					break;
				}
				if( m_reserveList != null && m_reserveList.Count > 0 ) {
					break;
				}
				if( m_particleStore.IsLoading() ) {
					break;
				}
				if( m_seStore.IsLoading() ) {
					break;
				}
				closeCommandWindow();

				//! キャラがら死んだかチェックをしてフェイズを移動
				if( IsClearSegment() ) {
					m_phase = Phase.Clear;
				}
				else {
					m_phase = Phase.BattleIdle;
					break;
				}
				break;

			case Phase.BattleIdle:
				//! バトル可能
				break;

				//////////////////////////////////////////////////////
				//! ポーズ
			case Phase.PauseInit:
				m_phase = Phase.Pause;
				break;
			case Phase.Pause:
				//! 再開待ち
				break;

				//////////////////////////////////////////////////////
				//! プレイヤーやAI の攻撃開始(外部からの操作で起動することが多い)
			case Phase.AttackInit:
				// If the owner has no slot, the attack is not held back and runs at once.
				if( m_charaSlot.ContainsKey(m_commandOder.owner)
				&&	 m_charaSlot[m_commandOder.owner].IsIdle() == false ) {
					break;
				}
				executeOderAttack();
				m_phase = Phase.Attack;
				break;

			case Phase.Attack:
				if( m_charaSlot.ContainsKey(m_commandOder.owner)
				&&	 m_charaSlot[m_commandOder.owner].IsAttackHit() == false ) {
					break;
				}
				executeOderDamage();
				m_phase = Phase.AttackWait;
				break;

			case Phase.AttackWait:
				bool isBreak = false;
				if( m_charaSlot.ContainsKey(m_commandOder.owner)
				&&	 m_charaSlot[m_commandOder.owner].IsIdle() == false ) {
					isBreak = true;
				}

				// Any busy target holds the phase. A boss target that reports IsBossDeadFinish,
				// however, clears isBreak and ends the scan, so the phase advances even if the
				// owner or earlier targets are still busy.
				foreach(CommandOder.Target target in m_commandOder.targetList) {
					if( !m_charaSlot.ContainsKey(target.pos) ) {
						continue;
					}
					if( m_charaSlot[target.pos].IsIdle() == false ) {
						isBreak = true;
					}
					//! ボスは0ダメージのダメージ演出を確実に飛ばす
					if( IsBoss && m_charaSlot[target.pos].IsBossDeadFinish() ) {
						isBreak = false;
						break;
					}
				}

				if( isBreak ) {
					break;
				}
				m_phase = Phase.AttackEnd;
				break;

			case Phase.AttackEnd:
				// resetOperation must run before the order is dropped, because it reads the owner
				// position from m_commandOder.
				executeCheckDead();
				resetOperation(m_commandOder.owner);
				m_commandOder = null;

				//!逃げてから戻ってこなかった
				if(GlobalWork.GetTutorialData().dungeon_result == 0 && m_tutorial_skill_flag){
					GlobalWork.SetTutorialDungeonBattleSkillFlag(true);
				}

				//! キャラがら死んだかチェックをしてフェイズを移動
				if( IsClearSegment() ) {
					m_phase = Phase.Clear;
				}
				else {
					m_phase = Phase.BattleIdleInit;
				}
				break;

				//////////////////////////////////////////////////////
				//! クリア
			case Phase.Clear:
				//! 演出が走る。
				break;
		}

		// Slots are updated after the phase step on every frame, in every phase, including Pause
		// and Clear.
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			pair.Value.update();
		}
	}

	/// @fn battleStart
	/// @brief	All CharaManageのエンカウント
	public void battleStart()
	{
		//! CharaManagerのLoad が終ってから呼び出すこと(AppearAnimId が指定される)
		m_lua.Call("battleStart");
	}

	//! パッシブスキルのエフェクト再生
	public void playEffectPsv(BattleManager.PassiveSkillEffect skillEffect)
	{
		m_lua.Call("playEffectPsv", new object[]{skillEffect});
	}

	public void playEffect(CharaPosition pos, string prefabName, int multi, string se)
	{
		m_lua.Call("playEffect", new object[]{(int)pos, prefabName, multi, se});
	}
	public void playEffect(CharaPosition pos, string prefabName, int multi, string se, ref bool mulEff)
	{
		// With multi non-zero, the effect plays only on the first call; the caller's mulEff then
		// suppresses it for the remaining targets of the same order. With multi 0, it plays every
		// time.
		if( multi != 0 ) {
			if(mulEff) {
				return;
			}
			mulEff = true;
		}
		m_lua.Call("playEffect", new object[]{(int)pos, prefabName, multi, se});
	}
	//! パッシブスキルの発動テキスト再生
	public void playSkillTextPsv(BattleManager.PassiveSkillEffect skillEffect)
	{
		m_lua.Call("playSkillTextPsv", new object[]{skillEffect});
	}

	public void playEffectAvoid(CharaPosition pos)
	{
		m_lua.Call("playEffectAvoid", new object[]{(int)pos});
	}

	public void playDamageText(CharaPosition pos, bool isMiss, int damage)
	{
		m_lua.Call("playDamageText", new object[]{(int)pos, isMiss, damage});
	}

	public void playSkillText(CharaPosition pos, SkillId skill, int lv)
	{
		m_lua.Call("playSkillText", new object[]{(int)pos, (int)skill, lv});
	}

	public void playComboText()
	{
		m_lua.Call("playComboText");
	}

	public bool isEndTextEffect()
	{
		// The script's first return value is cast to bool, so a non-bool value makes the cast
		// throw.
		object[] rets = m_lua.Call("isEndTextEffect");
		return (bool)rets[0];
	}

	//! バトルの処置を保存する
	public void SaveBattle()
	{
		// The comeback state is set and Save fills GlobalWork before GlobalSave writes the game
		// data, so the stored data already holds the battle state.
		GlobalWork.gameData.m_comebackState = ComeBackState.BATTLE;
		Save();

		// バトルマネージャ保存
		if(m_battleManager != null){
			m_battleManager.Save();
		}

		GlobalSave.SaveGameData();
	}

	//! バトルの処置を保存する
	public void Save()
	{
		// Clearing first keeps the saved slot list matched to the current board instead of letting
		// it grow across saves.
		GlobalWork.m_charaManagerWork.Clear();

		GlobalWork.m_charaManagerWork.m_playerLeader = m_playerLeader;
		GlobalWork.m_charaManagerWork.m_formation = m_formation;

		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			GlobalWork.m_charaManagerWork.m_slotWorkList.Add(new CharaSlotSaveWork(pair.Key, pair.Value));
		}
	}

	//! バトルの処置を復元する
	public void Load()
	{
		m_playerLeader = GlobalWork.m_charaManagerWork.m_playerLeader;
		m_formation = GlobalWork.m_charaManagerWork.m_formation;

		Slot slot;
		foreach(CharaSlotSaveWork work in GlobalWork.m_charaManagerWork.m_slotWorkList) {
			// Player entries go back through CreatePlayer and all others through CreateEnemy, with
			// SimpleBord selecting the 2D board.
			if( work.m_dispType == SlotDispType.Player ) {
				slot = CreatePlayer(work.m_charaPosition, work.m_chara, work.m_path);
			}
			else {
				slot = CreateEnemy(work.m_charaPosition, work.m_chara, (work.m_dispType == SlotDispType.SimpleBord), work.m_path);
                if (slot.ai != null)
                {
                    // Saved AI flags and states are written back by index, and a null array counts
                    // as zero entries.
                    int flag_num = work.m_aiLuaFlags == null ? 0 : work.m_aiLuaFlags.Count();
                    int state_num = work.m_aiLuaStates == null ? 0 : work.m_aiLuaStates.Count();
                    for (int i = 0; i < flag_num; i++)
                    {
                        slot.ai.lua.SetLocalFlag(i, work.m_aiLuaFlags[i]);
                    }
                    for (int i = 0; i < state_num; i++)
                    {
                        slot.ai.lua.SetLocalState(i, work.m_aiLuaStates[i]);
                    }
                }
			}
			// Entry actions are switched off so that restored characters do not replay their
			// entrance.
			slot.setPlayEnterAction(false);
			setCommandValue((int)work.m_charaPosition, (int)work.m_operation);
			m_lua.Call("setLocalCache");
		}

		// m_loadFlag makes LoadWait skip executeSkillPhase. Going back to LoadWaitInit
		// re-registers the variables and runs the script's DoCode again once loading has ended.
		m_loadFlag = true;

		m_phase = Phase.LoadWaitInit;
	}
	
	//! コマンドウィンドウ閉じる
	public void closeCommandWindow()
	{
		m_lua.CallFunction("closeCommandWindow", null, null);	//! 選択表示更新
	}

	//! 戦闘参加者の描画設定
	public void setVisible(bool drawFlag)
	{
		object[] args = {drawFlag};
		m_lua.CallFunction("setVisible", args, null);
	}
	
	//! オペレーションをスロット状態に反映
	public void setCommandValue(int cur_posiotion, int operation)
	{
		// An unknown position is ignored, and the int is cast straight to SlotOperation without a
		// range check.
		CharaPosition tmp = (CharaPosition)cur_posiotion;
		if( !m_charaSlot.ContainsKey(tmp) ) {
			return;
		}
		m_charaSlot[tmp].operation = (SlotOperation)operation;
	}

	/// @fn	createStatusPanel
	///	@brief	ステータスパネルの作製
	public void createStatusPanel(GameObject parent, CharaPosition charaPos, int depth, int depthIcon)
	{
		// Uses the indexer directly, so a position without a slot throws KeyNotFoundException.
		Slot charaSlot = m_charaSlot[charaPos];
		if( parent == null ) {
			parent = new GameObject("createStatusPanel");
		}

		//! ステータスパネルの作成
		GameObject panel = null;
		GameObject panelHp = null;
		GameObject panelHpRed = null;
		GameObject panelIcon = null;

		// createPlayerStat must return the panel, HP bar, red HP bar and icon in that order; all
		// four start hidden.
		object[] rets = m_lua.Call("createPlayerStat", new object[]{parent, (int)charaPos, depth, depthIcon});
		panel    = (GameObject)rets[0];
		panelHp  = (GameObject)rets[1];
		panelHpRed = (GameObject)rets[2];
		panelIcon = (GameObject)rets[3];

		panel.SetActive(false);							//! 非アクティブ化(ステータス更新までは非表示)
		panelHp.SetActive(false);
		panelHpRed.SetActive(false);
		panelIcon.SetActive(false);

		GameObject	panelFace = new GameObject("FacePanel");
		Chara2D		face	  = panelFace.AddComponent<Chara2D>();
		// The face is loaded from the slot's dataPath and placed one depth above the panel, at the
		// same fixed offset used for player positions.
		face.RequestLoad(charaSlot.dataPath);
		panelFace.transform.parent = parent.transform;

		Utility.setLayerChild(panelFace, parent.layer);

		face.texture.depth = depth + 1;
		panelFace.transform.localScale = new Vector3(64.0f, 64.0f, 1.0f);
		panelFace.transform.localPosition = new Vector3(-51.0f, 0.0f, 0.0f);
	}

	/// <summary>
	/// Also true for an empty board, since no slot can report busy.
	/// </summary>
	private bool allSlotIdle()
	{
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			if( pair.Value.IsIdle() == false ) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Forces every slot idle, which releases the phases that wait on allSlotIdle or IsIdle.
	/// </summary>
	public void SetAllSlotIdle()
	{
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			pair.Value.SetIdle();
		}
	}

	// 攻撃オーダーを実行する
	private void executeOderAttack(bool quickFlag = false)
	{
		/// AIの決定要求コール
		//! Luaに バトル開始要求を起動する
		m_lua.Call("executeOderAttack", new object[]{m_commandOder, quickFlag});

		// The script receives the order even when the owner is Invalid; only the slot request,
		// skill text and turned flag below need a valid owner.
		if( m_commandOder.owner == CharaPosition.Invalid ) {
			return;
		}

		if( m_charaSlot.ContainsKey(m_commandOder.owner) ) {
			//! Magiじゃないなら通常Attack
			if( m_commandOder.type == 0 ) {
				// Type 0 is a normal attack. Any other value is treated as a skill id, which
				// playSkillText shows and RequestAttack2 animates.
				m_charaSlot[m_commandOder.owner].RequestAttack(quickFlag);
			}
			else {
				//! Spキャラが使うスキル(RequestAttack とは別のリソースを利用する)
				m_charaSlot[m_commandOder.owner].RequestAttack2(quickFlag);
			}

			if( quickFlag == false ) {
				//! スキル名 再生
				playSkillText(
					m_commandOder.owner
					, (SkillId)m_commandOder.type
					, m_commandOder.lv
				);
			}
			// Marking the slot as turned stops getTurnTop from picking this character again until
			// resetTurn or setTurned clears the flag.
			m_charaSlot[m_commandOder.owner].turned = true;
		}
	}
	
	public static int percentInt(int percent, int baseVal)
	{
		// Scales baseVal by percent/100 and truncates toward zero: 30 of 250 gives 75, and -20 of
		// 99 gives -19.8, stored as -19.
		return (int)((float)baseVal * ((float)percent / 100.0f));
	}

	// ダメージオーダーを要求する
	private void executeOderDamage(bool quickFlag = false)
	{
		//! 対象側に行われる行動を優先して実行
		/// 攻撃スキルに無効チェックをいれる 与ダメを0にする
		m_lua.Call("executeOderDamage", new object[]{m_commandOder, quickFlag});

		//! 効果エフェクトを発生させるかチェック用(targetList.が2つ以上なら再生しない)
		bool mulEff = false;
		//! 対象すべてに1テーブルにまとめたオーダー情報（KOPILUA内で実行）を実行する
		foreach(CommandOder.Target target in m_commandOder.targetList) {
			// Targets without a slot are skipped. A miss shows the avoid effect and a miss text
			// (unless quick) and changes nothing.
			if( !m_charaSlot.ContainsKey(target.pos) ) {
				continue;
			}
			//! hitしてなければ何もしない
			if( target.hit == false ) {
				if( quickFlag == false ) {
					//! ミステキストの再生
					playEffectAvoid(target.pos);
					playDamageText(target.pos, true, 0);
				}
				continue;
			}

			//! チェック
			Slot charaSlot = m_charaSlot[target.pos];
			
			// A stored NextAvoidance chance applies only to skill orders (type above 0). On
			// success the chance is used up and the target takes no effect.
			if( charaSlot.Status.NextAvoidance > 0
			&&  m_commandOder.type > 0
			&&  KopiLuaControllerUtility.GetPercent(charaSlot.Status.NextAvoidance) == true ) {//! 回避が成立したら何もしないで 回避フラグを抜く
				charaSlot.Status.NextAvoidance = 0;
				//! ミス
				if( quickFlag == false ) {
					//! ミステキストの再生
					playEffectAvoid(target.pos);
					playDamageText(target.pos, true, 0);
				}
				continue;
			}

			//! 記録しておいて nlua.luaで参照する
			if( m_commandOder.type > 0 && !m_tutorial_skill_flag && m_battleManager.GetTutorialNormalBattle() )
				m_tutorial_skill_flag = true;

			charaSlot.updateFlag = true;
			switch( target.type ) {
				case CommandOderTargetType.Hp: {
					int wkVal = target.val;

				
					// In the boss-defeat tutorial, any HP loss to the enemy side is turned into
					// zero while a boss is present.
					if( wkVal < 0 && m_isBoss && getSegment(target.pos) == CharaPosition.SegmentEnemy && m_battleManager.GetTutorialBossDefeat()){
						wkVal = 0;
					}

					//! %はパーセントに
					if( target.percent ) {
						// Percent healing is based on maximum HP and percent damage on current HP:
						// with hpMax 200 and hp 80, +25 heals 50 and -25 takes 20. Any damage, or
						// a change of zero, also clears sleep.
						if( wkVal > 0 ) {
							wkVal = percentInt(wkVal, charaSlot.Status.hpMax);
							charaSlot.RequestAddHp(wkVal,quickFlag);
						}
						else {
							wkVal = percentInt(wkVal, charaSlot.Status.hp);
							charaSlot.RequestAddHp(wkVal,quickFlag);
							charaSlot.Status.SleepRate = 0;
						}
					}
					else {
						charaSlot.RequestAddHp(wkVal,quickFlag);
						if( wkVal <= 0 ) {
							charaSlot.Status.SleepRate = 0;
						}
					}

					//!　チュートリアル　死亡した味方のHPを回復
					if(isEnemy && charaSlot.Status.IsDead() &&  m_battleManager.GetTutorialNormalBattle() && getSegment(target.pos) == CharaPosition.SegmentPlayer){
						charaSlot.Status.hp = 1;
					}

					if( quickFlag == false ) {
						string effectName = m_commandOder.effectName;
						//! 回復エフェクトがある場合は
						if( wkVal > 0 ) {
							// A heal uses the order's heal effect when one is set, and the normal
							// effect otherwise.
							if( string.IsNullOrEmpty(m_commandOder.healEffectName) == false ) {
								effectName = m_commandOder.healEffectName;
							}
						}
						playEffect(target.pos, effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
						//! ダメージテキストの再生
						playDamageText(target.pos, false, wkVal);
					}
					break;
				}
				case CommandOderTargetType.Attack: {
					// Attack, defense and speed buffs accept only percent values; a flat value is
					// logged and ignored, but its effect still plays.
					if( target.percent ) {
						charaSlot.Status.atkSkill += target.val;
					}
					else {
						Debug.LogError("CommandOderTargetType.Attack val.val error");
					}
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.Deffense: {
					if( target.percent ) {
						charaSlot.Status.defSkill += target.val;
					}
					else {
						Debug.LogError("CommandOderTargetType.Deffense val.val error");
					}
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.Speed: {
					// The speed before the change is kept so that the turn order is rebuilt only
					// when the buff actually changes spd.
					int wkSpd = charaSlot.Status.spd;
					if( target.percent ) {
						charaSlot.Status.spdSkill += target.val;
					}
					else {
						Debug.LogError("CommandOderTargetType.Speed val.val error");
					}
					if( wkSpd != charaSlot.Status.spd ) {
						//! 速さを更新して かつターンリストを更新
						updateTurnList();
					}
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.Hit: {
					if( target.percent ) {
						// A percent change that pushes further in the current direction is scaled
						// by the room left toward ±100: at hitSkill 40, +50 gives 40 + 60*50/100 =
						// 70, and at -40, -50 gives -70. A change against the current sign, or any
						// change at 0, is added whole.
						if( charaSlot.Status.hitSkill > 0 ) {
							// 自分の命中が正
							if( target.val < 0 ) {
								// 自分の命中が正 debuff 命中率の割合に応じて下げる
								charaSlot.Status.hitSkill += target.val;
							}
							else {
								// 自分の命中が正 buff 上がりきっいなければ 割合分上げる
								charaSlot.Status.hitSkill += (100 - charaSlot.Status.hitSkill) * target.val / 100;
							}
						}
						else if( charaSlot.Status.hitSkill < 0 ) {
							// 自分の命中が負
							if( target.val > 0 ) {
								// 自分の命中が負 buff 命中率の割合に応じて上げる
								charaSlot.Status.hitSkill += target.val;
							}
							else {
								// 自分の命中が負 debuff 下がりきっていなければ 割合分下げる
								charaSlot.Status.hitSkill += (100 + charaSlot.Status.hitSkill) * target.val / 100;
							}
						}
						else {
							// 自分の命中が0なら、そのまま足す
							charaSlot.Status.hitSkill += target.val;
						}
					}
					else {
						Debug.LogError("CommandOderTargetTypeHit val.val error");
					}
					// Unlike the other buffs, a hit change plays no effect.
					break;
				}
				case CommandOderTargetType.InstaKill: {
					charaSlot.RequestDestroy(quickFlag);
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.StatusRecover: {
					charaSlot.Status.PoisonRate = 0;
					charaSlot.Status.SleepRate = 0;
					charaSlot.Status.ParalysisRate = 0;
					
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.StatusPoison: {
					charaSlot.Status.PoisonRate = target.val;
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.StatusSleep: {
					charaSlot.Status.SleepRate = target.val;
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.StatusParalysis: {
					charaSlot.Status.ParalysisRate = target.val;
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.Revival: {
					// 復活 割合が入ってる
					charaSlot.ReviveSkill(target.val);
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.NextAvoidance: {
					// Stores the chance that the avoidance check above uses up on the next skill
					// aimed at this slot.
					charaSlot.Status.NextAvoidance = target.val;
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
					}
					break;
				}
				case CommandOderTargetType.StatusPoisonDamage: {
					// val sets the ailment rate and val2 the HP change, with percent2 choosing the
					// same hpMax or current-HP split as the Hp case. Unlike that case, sleep is
					// not cleared here.
					int wkVal = target.val2;
					charaSlot.Status.PoisonRate = target.val;

					//! %はパーセントに
					if( target.percent2 ) {
						if( wkVal > 0 ) {
							wkVal = percentInt(wkVal, charaSlot.Status.hpMax);
							charaSlot.RequestAddHp(wkVal,quickFlag);
						}
						else {
							wkVal = percentInt(wkVal, charaSlot.Status.hp);
							charaSlot.RequestAddHp(wkVal,quickFlag);
						}
					}
					else {
						charaSlot.RequestAddHp(wkVal,quickFlag);
					}
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
						//! ダメージテキストの再生
						playDamageText(target.pos, false, wkVal);
					}
					break;
				}
				case CommandOderTargetType.StatusSleepDamage: {
					// Same steps as the poison-damage case, applied to the sleep rate.
					int wkVal = target.val2;
					charaSlot.Status.SleepRate = target.val;

					//! %はパーセントに
					if( target.percent2 ) {
						if( wkVal > 0 ) {
							wkVal = percentInt(wkVal, charaSlot.Status.hpMax);
							charaSlot.RequestAddHp(wkVal,quickFlag);
						}
						else {
							wkVal = percentInt(wkVal, charaSlot.Status.hp);
							charaSlot.RequestAddHp(wkVal,quickFlag);
						}
					}
					else {
						charaSlot.RequestAddHp(wkVal,quickFlag);
					}
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
						//! ダメージテキストの再生
						playDamageText(target.pos, false, wkVal);
					}
					break;
				}
				case CommandOderTargetType.StatusParalysisDamage: {
					// Same steps as the poison-damage case, applied to the paralysis rate.
					int wkVal = target.val2;
					charaSlot.Status.ParalysisRate = target.val;

					//! %はパーセントに
					if( target.percent2 ) {
						if( wkVal > 0 ) {
							wkVal = percentInt(wkVal, charaSlot.Status.hpMax);
							charaSlot.RequestAddHp(wkVal,quickFlag);
						}
						else {
							wkVal = percentInt(wkVal, charaSlot.Status.hp);
							charaSlot.RequestAddHp(wkVal,quickFlag);
						}
					}
					else {
						charaSlot.RequestAddHp(wkVal,quickFlag);
					}
					if( quickFlag == false ) {
						playEffect(target.pos, m_commandOder.effectName, m_commandOder.multi, m_commandOder.seName, ref mulEff);
						//! ダメージテキストの再生
						playDamageText(target.pos, false, wkVal);
					}
					break;
				}
			}//! end switch
		}//! end foreach
	}
	
	// 死亡判定
	private void executeCheckDead()
	{
	}


	/// @brief pauseState
	//! Battle Idle 状態ならPause フェイズまで持っていく
	public bool RemoveEnemy()
	{
		// Removes every enemy slot and unregisters its resources; returns false only if a removal
		// fails.
		return DestroySegment(CharaPosition.SegmentEnemy);
	}
	public bool IsPause()
	{
		//! アニメーションを待つ必要がある
		return (m_phase == Phase.Pause);
	}
	public bool IsBattleIdle()
	{
		return (m_phase == Phase.BattleIdle);
	}
	public bool IsBattleFinish()
	{
		return (m_phase == Phase.Clear);
	}
	public bool IsUserWait()
	{
		return (m_phase == Phase.UserWait);
	}
	/// <summary>
	/// Allowed only once the battle has reached Clear, and sends the manager back to waiting for
	/// input.
	/// </summary>
	public bool RequestUserWait()
	{
		if( m_phase != Phase.Clear ) {
			return false;
		}
		
		m_phase = Phase.UserWaitInit;
		return true;
	}

	public bool IsLoading()
	{
		// Queued enemies count as loading even before CreateReserveEnemy builds them.
		if( m_reserveList != null && m_reserveList.Count > 0 ){
			return true;
		}
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			if( pair.Value.IsLoading() ) {
				return true;
			}
		}
		return false;
	}
	public void Add(AddPlayerInf[] list, CharaPosition leader)
	{
		// Slots that already exist are kept, because CreatePlayer ignores taken positions.
		m_playerLeader = (int)leader;
		foreach(AddPlayerInf inf in list) {
			if( inf == null ) {
				continue;
			}
			CreatePlayer(inf.pos, inf.data, inf.resourcePath);
		}

		// If the script has already finished initialising, face stats are pushed now, because
		// LoadWait has already made its single pass.
		if( m_lua.lua.GetLocalFlag((int)LFlag.EndInit) == true ) {
			foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
				if( getSegment(pair.Key) != CharaPosition.SegmentPlayer ) {
					continue;
				}
				object[] args = {(int)pair.Key, pair.Value.getObject() };
				m_lua.CallFunction("setFacePlayerStat", args, null);
			}
		}

		//! ローカルフラグ
		m_lua.Call("setLocalCache");
	}
	/// <summary>
	/// Same steps as the array overload.
	/// </summary>
	public void Add(List<AddPlayerInf> list, CharaPosition leader)
	{
		m_playerLeader = (int)leader;
		foreach(AddPlayerInf inf in list) {
			if( inf == null ) {
				continue;
			}
			CreatePlayer(inf.pos, inf.data, inf.resourcePath);
		}

		if( m_lua.lua.GetLocalFlag((int)LFlag.EndInit) == true ) {
			foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
				if( getSegment(pair.Key) != CharaPosition.SegmentPlayer ) {
					continue;
				}
				object[] args = {(int)pair.Key, pair.Value.getObject() };
				m_lua.CallFunction("setFacePlayerStat", args, null);
			}
		}

		//! ローカルフラグ
		m_lua.Call("setLocalCache");
	}

	private Slot CreatePlayer(CharaPosition pos, CharaData data, string path)
	{
		// A taken position returns null and leaves the existing slot untouched.
		if( m_charaSlot.ContainsKey(pos) ) {
			return null;
		}
		m_charaSlot[pos] = new Slot();
		m_charaSlot[pos].init(SlotDispType.Player, data, path);
		m_charaSlot[pos].scale = new Vector3(64.0f, 64.0f, 1.0f);
		m_charaSlot[pos].position = getPosition(pos);

		// The character's effect and SE, plus the effect, heal effect and SE of each known skill,
		// are registered with the stores; unknown skill ids are skipped.
		m_particleStore.Add( m_charaSlot[pos].Status.effect );
		m_seStore.Add( m_charaSlot[pos].Status.se );

		//! スキルエフェクト/SEも読み込むこと
		for(int i = 0; i < data.skill_id.Length; ++i) {
			SkillData skillData = GlobalWork.GetSkillFromID(data.skill_id[i]);
			if( skillData == null ){
				continue;
			}
			m_particleStore.Add( skillData.effect );
			m_particleStore.Add( skillData.healEffect );
			m_seStore.Add( skillData.se );
		}
		
		return m_charaSlot[pos];
	}
	/// <summary>
	/// Enemies are only queued here. The formation is set now so that CreateEnemy later places and
	/// tints them for it.
	/// </summary>
	public void Add(AddEnemyInf[] list, Formation type)
	{
		m_formation = type;
		foreach(AddEnemyInf inf in list) {
			if( inf == null ) {
				continue;
			}
			ReserveEnemy(inf.pos, inf.data, inf.simpleModel, inf.resourcePath);
		}
	}
	public void Add(List<AddEnemyInf> list, Formation type)
	{
		m_formation = type;
		foreach(AddEnemyInf inf in list) {
			if( inf == null ) {
				continue;
			}
			ReserveEnemy(inf.pos, inf.data, inf.simpleModel, inf.resourcePath);
		}
	}

	private class ReserveData
	{
		public CharaPosition pos;
		public CharaData data;
		public bool simpleModel;
		public string path;

		public ReserveData( CharaPosition pos, CharaData data, bool simpleModel, string path ){
			this.pos = pos;
			this.data = data;
			this.simpleModel = simpleModel;
			this.path = path;
		}
	}
	/// <summary>
	/// Null when nothing is queued; CreateReserveEnemy empties the list and sets it back to null.
	/// </summary>
	private List<ReserveData> m_reserveList = null;

	private bool ReserveEnemy(CharaPosition pos, CharaData data, bool simpleModel, string path)
	{
		if( m_reserveList == null) {
			m_reserveList = new List<ReserveData>();
		}
		m_reserveList.Add(new ReserveData(pos, data, simpleModel, path));
		return true;
	}
	/// <summary>
	/// Returns false when nothing was queued. CreateEnemy skips positions that are already taken
	/// without any log.
	/// </summary>
	public bool CreateReserveEnemy()
	{
		if( m_reserveList == null) {
			return false;
		}
		foreach(ReserveData reserve in m_reserveList ){
			CreateEnemy(reserve.pos, reserve.data, reserve.simpleModel, reserve.path);
		}
		m_reserveList.Clear();
		m_reserveList = null;
		return true;
	}
	private Slot CreateEnemy(CharaPosition pos, CharaData data, bool simpleModel, string path)
	{
		if( m_charaSlot.ContainsKey(pos) ) {
			return null;
		}
		m_charaSlot[pos] = new Slot();
		m_charaSlot[pos].init(simpleModel?SlotDispType.SimpleBord:SlotDispType.Boss, data, path);
		
		// A 2D board is rotated 180 degrees about Y, halved in size and placed by getPosition.
		// Back-row slots (EnemyBack4, EnemyBack5, and EnemyFront3 in W) are tinted grey.
		if( simpleModel == true ){
			m_charaSlot[pos].position = getPosition(pos);
			m_charaSlot[pos].rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			m_charaSlot[pos].scale = new Vector3(0.5f, 0.5f, 1.0f);
			if( pos == CharaPosition.EnemyBack4 || pos == CharaPosition.EnemyBack5 ||
				(pos == CharaPosition.EnemyFront3 && (m_formation == Formation.W))) {//! w_face
				m_charaSlot[pos].color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
			}
			m_isBoss = false;
			m_isEnemy = true;
		}
		else {
			// A boss model sits at the origin with identity rotation and unit scale, so
			// getPosition is not used for it.
			m_charaSlot[pos].rotation = Quaternion.identity;
			m_charaSlot[pos].scale = Vector3.one;
			m_charaSlot[pos].position = Vector3.zero;
			
			m_isBoss = true;
			m_isEnemy = false;
		}
		
		m_particleStore.Add( m_charaSlot[pos].Status.effect );
		m_seStore.Add( m_charaSlot[pos].Status.se );

		//! スキルエフェクト/SE
		for(int i = 0; i < data.skill_id.Length; ++i) {
			SkillData skillData = GlobalWork.GetSkillFromID(m_charaSlot[pos].Status.skill_id[i]);
			if( skillData == null ){
				continue;
			}
			m_particleStore.Add( skillData.effect );
			m_particleStore.Add( skillData.healEffect );
			m_seStore.Add( skillData.se );
		}
		
		return m_charaSlot[pos];
	}

	// 戦闘開始をリクエストする
	public bool RequestBattleStart()
	{
		// Battle can start only from Pause or UserWait; other phases refuse.
		if( IsPause() || IsUserWait() ) {
			m_phase = Phase.BattleIdleInit;
			return true;
		}
		return false;
	}

	public bool RequestPause()
	{
		// Pausing is allowed only from BattleIdle, and outside replay mode the battle is saved
		// before pausing.
		if( !IsBattleIdle()) {
			return false;
		}

		if( !m_battleManager.IsReplayMode ) {
			SaveBattle();
		}

		m_phase = Phase.PauseInit;
		return true;
	}
	
	public bool RequestRester()
	{
		// Forces the pause phase from any state, with no checks and no save.
		m_phase = Phase.PauseInit;
		return true;
	}
	
	//! 攻撃リクエストを送る
	public bool RequestAttack(CommandOder oder, bool quick = false)
	{
		// A quick attack bypasses the phase machine: attack, damage, bookkeeping and the wipe-out
		// check all run in this call, in any phase, and nothing waits for animations.
		if( quick ) {
			m_commandOder = oder;
			executeOderAttack(quick);
			executeOderDamage(quick);
			executeCheckDead();
			resetOperation(m_commandOder.owner);
			m_commandOder = null;

			//! 行動して死んだかチェック
			//! キャラがら死んだかチェックをしてフェイズを移動
			if( IsClearSegment() ) {
				m_phase = Phase.Clear;
			}
			return true;
		}
		
		if( !IsBattleIdle()) {
			return false;
		}
		m_commandOder = oder;

		//! Magicなのにオーダーが通常になっているならスキルを選択肢に押し上げる
		if( oder.type != 0 && m_charaSlot.ContainsKey(m_commandOder.owner) ) {
			// When a skill order arrives while the slot is set to normal attack, the first unused
			// skill with the same id is selected. resetOperation then marks that skill used; e.g.
			// a match at index 1 sets Skl1 + 1.
			Slot slot = m_charaSlot[m_commandOder.owner];
			if( slot.operation == SlotOperation.Atk ) {//! 通常攻撃系なら
				//! 先頭から比較して使用済みでないものをセットする
				for(int i = 0, num = slot.getSkillNum(); i < num; ++i) {
					if( oder.type == slot.getSkillId(i) && slot.Status.usedSkill[i] == false ) {
						slot.operation = SlotOperation.Skl1 + i;
						break;
					}
				}
			}
		}
		
		m_phase = Phase.AttackInit;
		return true;
	}
	
	//! キャラクターのtutedフラグをクリアする
	public void setTurned(CharaPosition segment, bool flag)
	{
		// Only characters in the turn list are touched, and that list holds the characters alive
		// at the last updateTurnList.
		foreach(CharaPosition cur in m_turnList) {
			if( getSegment(cur) == segment ) {
				m_charaSlot[cur].turned = flag;
			}
		}
	}
	
	//! ターンを取得する
	public CharaPosition getTurnTop()
	{
		// Walks the speed order and returns the fastest living character that has not acted;
		// returns Invalid when everyone has acted or died.
		foreach(CharaPosition pos in  m_turnList) {
			if( m_charaSlot[pos].Status.IsDead()) {
				continue;
			}
			if( m_charaSlot[pos].turned == false) {
				return pos;
			}
		}
		return CharaPosition.Invalid;
	}

	
	/// @fn resetOperation
	///@brief	キャラクターの必殺 回数使ったフラグを立てる
	public void resetOperation(CharaPosition pos)
	{
		if( !m_charaSlot.ContainsKey(pos) ) {
			return;
		}

		Slot slot = m_charaSlot[pos];
		// Wait marks the wait as used. A skill operation marks its skill used and falls back to
		// Atk; operations at or above Skl1 are skill slots, so Skl1 + 2 sets usedSkill[2].
		if( slot.operation == SlotOperation.Wait ) {
			slot.Status.usedWaitFlag = true;
		}
		else if( slot.operation >= SlotOperation.Skl1 ) {
			int idx = (int)(slot.operation - SlotOperation.Skl1);
			slot.Status.usedSkill[idx] = true;
			slot.operation = SlotOperation.Atk;
		}
	}

	//! システムによるターンのリセット
	public void resetTurn()
	{
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			pair.Value.turned = false;
		}
	}

	/// @fn ReviveSegment
	/// @brief 表示物全てに黄泉還り
	public void ReviveSegment(CharaPosition segment)
	{
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			if( getSegment(pair.Key) == segment ) {
				pair.Value.Revive();
			}
		}
	}
	public void ReviveSegmentValue(int segment)
	{
		ReviveSegment((CharaPosition)segment);
	}
	//! 生き残っていた一番目を探す
	public CharaPosition getTopSegment(CharaPosition segment)
	{
		// Returns the first living slot of the segment in dictionary enumeration order; returns
		// Invalid if the side is wiped out or empty.
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			if( pair.Value.Status.IsDead() == true ) {
				continue;
			}
			if( getSegment(pair.Key) == segment ) {
				return pair.Key;
			}
		}
		return CharaPosition.Invalid;
	}

	// 戦闘終了判定
	bool IsClearSegment()
	{
		//! どちらかが全滅してたら終了
		if( countSegment(CharaPosition.SegmentEnemy) == 0 ) {
			//! 敵全滅
			return true;
		}
		// An enemy wipe-out is checked first. A side with no slots at all also counts as wiped
		// out, so the battle reads as cleared before any enemy is created.
		if( countSegment(CharaPosition.SegmentPlayer) == 0 ) {
			//! プレイヤー全滅
			return true;
		}
		return false;
	}
	
	/// @fn countSegment
	/// @brief	生きているか数える
	int	countSegment(CharaPosition segment)
	{
		int num = 0;
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			if( pair.Value.Status.IsDead() ) {
				continue;
			}
			if( getSegment(pair.Key) == segment ) {
				num++;
			}
		}
		return num;
	}
	
	//! HP合計
	int	getHp()
	{
		// Totals the HP of both sides, dead characters included.
		int hp = 0;
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			hp += pair.Value.Status.hp;
		}
		return hp;
	}
	
	//! 存在判定
	public bool IsAlive(CharaPosition pos)
	{
		if( m_charaSlot.ContainsKey(pos) == false) {
			return false;
		}
		else if( m_charaSlot[pos].Status.IsDead() ) {
			return false;
		}
		return true;
	}

	//! Luaにエクスポート 対象になした
	bool IsValueAlive(int val)
	{
		return IsAlive((CharaPosition)val);
	}

	//! 存在判定 存在しない
	public bool IsEmpty(CharaPosition pos)
	{
		if( m_charaSlot.ContainsKey(pos) == false) {
			return true;
		}
		return false;
	}

	//! 存在判定 存在しない Luaにエクスポート
	bool IsEmptyValue(int pos)
	{
		return IsEmpty((CharaPosition)pos);
	}

	//! 全削除
	void Destroy()
	{
		// Destroys every slot and empties the board; OnDestroy calls this before releasing Lua and
		// the stores.
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			pair.Value.Destroy();
		}
		m_charaSlot.Clear();
	}

	//! キャラクター単位の永久削除
	bool Destroy(CharaPosition pos)
	{
		if( m_charaSlot.ContainsKey(pos) == false) {
			return false;
		}

		// The skill effects and SEs are unregistered from the stores before the slot is destroyed
		// and removed.
		for(int i = 0; i < m_charaSlot[pos].Status.skill_id.Length; ++i) {
			SkillData skillData = GlobalWork.GetSkillFromID(m_charaSlot[pos].Status.skill_id[i]);
			if( skillData == null ){
				continue;
			}
			m_particleStore.Sub( skillData.effect );
			m_particleStore.Sub( skillData.healEffect );
			m_seStore.Sub( skillData.se );
		}

		m_charaSlot[pos].Destroy();
		m_charaSlot.Remove(pos);
		return true;
	}
	
	//! 全員削除
	bool DestroySegment(CharaPosition pos)
	{
		bool result;
		// Removing an entry while enumerating a Dictionary invalidates the enumerator, so the scan
		// breaks after each removal and restarts until a full pass finds no slot of the segment.
		do{
			result = false;
			foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot ) {
				if( getSegment(pair.Key) == pos ) {
					// The character's own effect and SE are unregistered here, and Destroy(pos)
					// handles its skill resources.
					m_particleStore.Sub( pair.Value.Status.effect );
					m_seStore.Sub( pair.Value.Status.se );
					if( Destroy(pair.Key) == false ) {
						return false;
					}
					result = true;
					break;
				}
			}
		} while( result == true );

		return true;
	}

	//! ターンリストを再計算
	public void updateTurnList()
	{
		// Speed comes from the script's GetUnitSpeed through m_BattleLua, which must be assigned
		// through the lua property first. Positions are passed and speeds returned as doubles, the
		// number type Lua uses.
		List<TurnData> working = new List<TurnData>();
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			if( pair.Value.Status.IsDead()) {
				continue;
			}
			object[] args = {(double)(int)pair.Key};
			object[] ret = new object[1];
			m_BattleLua.CallFunction("GetUnitSpeed", args, ret);

			TurnData work = new TurnData();
			work.pos = pair.Key;
			work.val = (int)(double)ret[0];
			working.Add(work);
		}

		// Sorts fastest first by subtracting speeds: for speeds 12 and 30, 30 - 12 > 0, so 30
		// comes first. List.Sort keeps no fixed order among equal speeds.
		working.Sort( (TurnData c1, TurnData c2) =>
					{
						return (c2.val - c1.val);
					});

		m_turnList.Clear();
		foreach(TurnData data in working) {
			m_turnList.Add(data.pos);
		}
	}

	// スキル処理
	public void executeSkillPhase()
	{
		//! 戦闘中のイベント情報(開始時にバトル計算のものをクリアする)
		m_lua.Call("resetPsvSkill");

		// Every unused skill of every slot, dead or alive, is passed to the script's executeSkill,
		// and skills already marked in usedSkill are skipped.
		foreach(KeyValuePair<CharaPosition, Slot> pair in m_charaSlot) {
			BattleCharaData proccessData = pair.Value.Status;
			for(int i = 0; i < proccessData.skill_id.Length; ++i) {
				if( proccessData.usedSkill[i] == true ) {
					continue;
				}

				object[] args = { (double)(int)pair.Key, pair.Value, (double)proccessData.skill_id[i], (double)proccessData.skill_lv[i] };
				object[] rets = new object[1];
				m_lua.CallFunction("executeSkill", args, rets);
			}
		}
	}
}
