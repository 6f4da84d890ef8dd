/*
 * Loads and plays battle effects and sound effects, and runs the state machine for one battle
 * character slot. EffectStore queues resource names and hands them to the subclass load override
 * the next time IsLoading is polled. BattleParticleStore reference-counts particle prefabs loaded
 * through SystemIO, and BattleSeStore tracks loaded sound effects in the SoundManager. Slot builds
 * a character object of the kind its display type selects and loads an optional Lua think script.
 * Its per-frame update() then steps through load, entry, idle, attack, damage and death phases.
 * Request methods queue the next action in m_nextPhase, which is taken up only from Idle, while
 * death overrides the current phase at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
 * @file Slot.cs
 * モデル・UI・コントローラ管理をまとめたクラス
 */
/*
 * 管理用パーティクルストア
 */
class EffectStore
{
	protected EffectStore()
	{
		// Names wait here until loadRequest passes them to load. The same name added twice is kept
		// twice and loaded twice.
		m_requestIdList = new List<string>();
	}
	public void Add(string resName)
	{
		if(resName == null ){return;}
		if(resName == string.Empty ){return;}
		m_requestIdList.Add(resName);
	}

	public void loadRequest()
	{
		// load is virtual, so each name goes to the subclass override; the list is cleared only
		// after every name has been handed over.
		foreach(string resName in m_requestIdList)
		{
			load(resName);
		}
		m_requestIdList.Clear();


	}
	public virtual void load(string requestId)
	{
	}
	public virtual bool IsLoading()
	{
		// Any queued names are flushed here, so the first poll after an Add always returns true,
		// even if the loads finish at once; callers keep polling until it returns false.
		if(m_requestIdList.Count() > 0)
		{
			loadRequest();
			return(true);
		}
		return(false);
	}
	private List<string> m_requestIdList;
};
class BattleParticleStore : EffectStore
{
	public	Dictionary<string,loadResource> loadIdList
	{
		get{ return m_loadIdList;}
	}
	/// <summary>
	/// Each key is a resource name, mapped to its SystemIO uid and a count of how many loads share
	/// it.
	/// </summary>
	private Dictionary<string,loadResource> m_loadIdList;	//!< リソース名キー
	private GameObject mc_objUiEffect;
	public BattleParticleStore()
	{
		m_loadIdList = new Dictionary<string,loadResource>();
		mc_objUiEffect = null;
	}
	GameObject m_objUiEffect	//!< エフェクトの親
	{
		get
		{
			// The UI effect camera object is fetched on first use and fetched again on each use
			// while it is still null.
			if(mc_objUiEffect == null)
			{
				mc_objUiEffect = SystemManager.Instance.GetSystemSceneInfo().GetCameraObject(SystemTask.SystemSceneInfo.ELayer.UI_EFFECT);
			}
			return(mc_objUiEffect);
		}
	}
	private SystemIO GetIO()
	{
		return(SystemManager.Instance.GetIO());
	}

	//!< 一括削除
	public void release()
	{
		//リストから最後まで回して削除
		foreach(KeyValuePair<string,loadResource> pair in m_loadIdList)
		{
			// Only the uid of each entry is released here.
			GetIO().Release(pair.Value.uid);
		}

	}
	//!< 減算
	public void Sub(string resName)
	{
		if(resName == null ){return;}
		if(resName == string.Empty ){return;}
		//同じ物を考慮
		if(m_loadIdList.ContainsKey(resName) == false)
		{
			return;
		}
		// The prefab is released only when its count reaches zero. For example, a name loaded
		// twice has num 2: the first Sub leaves 1 and keeps it, and the second releases the uid
		// and removes the key.
		m_loadIdList[resName].num -= 1;
		if(m_loadIdList[resName].num > 0)
		{
			return;
		}
		GetIO().Release(m_loadIdList[resName].uid);
		m_loadIdList.Remove(resName);
	}

	public override void load(string requestId)
	{
		base.load(requestId);
		EResourceLocation location = EResourceLocation.ASSET_LIST;

		// A repeated request only raises the count and issues no second IO request, so each load
		// must be matched by a Sub.
		if(m_loadIdList.ContainsKey(requestId) == true)
		{
			m_loadIdList[requestId].num += 1;
			return;
		}
		// Prefabs are requested from the "Effect/" folder of the asset list; the new entry starts
		// with a count of 1.
		m_loadIdList.Add(requestId,
						 new loadResource(
						 GetIO().RequestLoad("Effect/"+requestId,EResourceDataType.PREFAB,location)));

	}
	public override bool IsLoading()
	{
		if(base.IsLoading() == true)
		{
			return(true);
		}
		// Loading counts as finished only when every uid in the dictionary has reached the OPEN
		// request phase.
		foreach(KeyValuePair<string,loadResource> pair in m_loadIdList)
		{
			if(GetIO().GetRequestPhase( pair.Value.uid ) != SystemIO.ERequestPhase.OPEN)
			{
				return (true);
			}
		}
		return(false);
	}
    /**
     * @fn	
     * @brief	パーティクル生成を行います。 当たり判定等を行う場合は当たり判定用のスプライトも一緒に移動してください。 
     * @param[in]	name 生成したいエフェクトのリソース名です。 
     * @return	生成したエフェクトのインスタンスを返します。 
     */ 
	public GameObject create(string resName)
	{
		// resName must already be a key of m_loadIdList; otherwise the indexer throws
		// KeyNotFoundException. The particle is parented under the UI effect object.
		GameObject obj = SystemManager.Instance.GetIO().GetPrefab( m_loadIdList[resName].uid ) as GameObject;
		AnimationHandle result								= ParticleController.CreateParticle(obj,m_objUiEffect);
		return(result.gameObj);
	}
	public GameObject createValue(string resName)
	{
		return(create(resName));
	}

	public class loadResource
	{
		public SystemIO.UniqueID	uid;
		public int num;
		public loadResource(SystemIO.UniqueID uid)
		{
			this.uid = uid;
			this.num = 1;
		}
	};


}
/**
 * SE管理クラス
 */
class BattleSeStore : EffectStore
{
	/// <summary>
	/// Holds one entry per load call, so a name loaded twice appears twice.
	/// </summary>
	public List<string> loadIdList
	{
		get{ return m_loadIdList;}
	}
	private List<string> m_loadIdList;		//!< リソース名キー
	public BattleSeStore()
	{
		m_loadIdList = new List<string>();
	}
	private SoundManager m_sound
	{//!< サウンドマネージャー
		get
		{
			return(SystemManager.Instance.GetSoundManager());
		}
	}
	//!< 一括削除
	public void release()
	{
		//リストから最後まで回して削除
		foreach(string resName in m_loadIdList)
		{
			m_sound.CloseSEFromFilename(resName);
		}
	}
	//!< 減算
	public void Sub(string resName)
	{
		// Only one list entry is removed, but the sound effect is closed in the sound manager
		// without checking whether other entries remain.
		m_loadIdList.Remove(resName);
		//BattleMainは同じ物を考慮しない(ローディングで変わってしまう為)
		m_sound.CloseSEFromFilename(resName);
	}

	public override void load(string requestId)
	{
		base.load(requestId);
		// Loading goes straight to the sound manager by file name, and IsLoading watches the
		// shared IO queue to see when it ends.
		m_sound.LoadSEFromFilename(requestId);
		m_loadIdList.Add(requestId);
	}
	public override bool IsLoading()
	{
		if(base.IsLoading() == true)
		{
			return(true);
		}
		//!< IO非同期チェック
		if(SystemManager.Instance.GetIO().RequestExist())
		{
			return(true);
		}
		return(false);
	}
    /**
     * @fn	
     * @brief	SEを再生します。 
     * @param[in]	resName 再生したいSEのリソース名です。 
     * @return	再生したSEのリソース名を返します。 
     */ 
	public string create(string resName)
	{
		m_sound.PlaySEFromFilename(resName);
		return(resName);
	}
	public string createValue(string resName)
	{
		return(create(resName));
	}

};


/**
 * @class	Slot
 * @brief	スロットのキャラを表示する
 *
 * @note	3Dの場合はZ軸が一緒に移動する
 *			2Dの場合はrectTransformをpositionと同じ様に[-size.x/2,+size.x/2] [-size.y/2,+size.y/2]で設定する。
 * @note	2DでもTransform.scaleは有効 2D3DスナップはスナップのTransformをそのまま
 */
public class Slot
{
	/// <summary>
	/// Phases ending in Init start a motion or step and move on within the same update; phases
	/// ending in Wait hold until the current motion ends.
	/// </summary>
	private enum Phase:int
	{
		LoadWait,
		LoadLuaWait,
		LoadEffectWait,
		EnterInit,
		EnterWait,
		EnterIdleInit,
		EnterIdle,
		IdleInit,
		Idle,
		AttackInit,
		AttackWait,
		Attack2Init,
		Attack2Wait,
		DamageInit,
		DamageWait,
		Damage2Init,
		Damage2Wait,
		DeadInitSe,
		DeadInit,
		DeadWait,
	};

	/// <summary>
	/// The values match the order of entries in the rate list built by executeThinkLua; every index
	/// from skill onward stands for a skill slot.
	/// </summary>
	enum cmdSelect
	{
		atk,
		def,
		wait,
		skill,
	};
	/// <summary>
	/// In update, the character's own position is multiplied by this value before m_pos is added;
	/// init sets it to 0.1, 1 or 150 depending on display type.
	/// </summary>
	public float m_posRate;			///!< positionの倍率 3Dは0.1
	private bool	IsBoss;			//!< ボスバトルかどうか
	private SlotDispType m_dispType;//!< 表示方法
	private GameObject		m_obj;	//!< キャラを表示しているオーナー
	private CharaBase		m_chara;//!< キャラ操作用のコントローラ

	private KopiLuaControllerResource m_thinkLua;	//!< 思考用のスクリプト
	bool		m_playEnterAction = true;

	public void setPlayEnterAction(bool flag)
	{
		m_playEnterAction = flag;
	}

	public bool updateFlag
	{
		set{ m_updateFlag = value;}
		get{ return(m_updateFlag);}
	}
	public bool m_updateFlag = true;

	/**
	 * @fn	dispType
	 * @brief	表示方法を返す
	 * @return	表示方法を返す
	 */
	public SlotDispType dispType
	{
		get
		{
			return(m_dispType);
		}
	}
	public KopiLuaControllerResource ai
	{
		get{ return m_thinkLua;}
	}

	private Phase	m_phase;		//!< フェーズ
	/// <summary>
	/// Idle means that no action is queued. The Idle phase moves to any other value and then resets
	/// this field.
	/// </summary>
	private Phase m_nextPhase=Phase.Idle;		//!< フェーズ
	private int m_phaseTimer;

	/**
	 * @fn	executeThinkLua
	 * @brief	思考ルーチンのLUAを動作させる
	 * @return	実行結果
	 */
	public int[] executeThinkLua()
	{
		//ルーチン無しの場合は何も返さない
		if(m_thinkLua == null)
		{
			return(null);
		}
		CharaData status = m_chara.Status;
		if(status == null)
		{
			return(null);
		}

		//思考タイプ0は各行動の割合から抽選する
		if(status.aiType == 0)
		{
			// Weighted lottery over attack, defend, wait and each skill rate. For example, with
			// rates 50, 30, 20 and one skill at 10, the total is 110. A roll of 85 passes attack
			// (35 left) and defend (5 left) but stops at wait, giving {-2,1}. A roll of 105 ends
			// at 5 against the skill's 10, so select is 3 and skill slot 0 is returned.
			int total = 0;
			List<int> rates = new List<int>();
			rates.Add(status.atk_rate);
			total += status.atk_rate;
			rates.Add(status.def_rate);
			total += status.def_rate;
			rates.Add(status.none_rate);
			total += status.none_rate;
			foreach(int rate in status.skill_rate)
			{
				rates.Add(rate);
				total += rate;
			}
			// When every rate is zero the total is 0; Unity's Random.Range(0,0) returns 0 and the
			// total>0 guard stops the loop, so attack is chosen.
			int rand = UnityEngine.Random.Range(0,total);
			int select = 0;
			foreach(int rate in rates)
			{
				if(total > 0 && rand >= rate)
				{
					rand -= rate;
					select++;
				}else
				{
					break;
				}
			}
			switch((cmdSelect)select)
			{
			case cmdSelect.atk:
				return(new int[]{0,1});
			case cmdSelect.def:
				return(new int[]{-1,1});
			case cmdSelect.wait:
				return(new int[]{-2,1});
			default:
				int skillIndex = select - (int)cmdSelect.skill;
				return(new int[]{m_chara.Status.skill_id[skillIndex],m_chara.Status.skill_lv[skillIndex]});
			}
		}

		//アクション順決定用LUAの実行
		object[] result = ai.Call("executeThink",status.aiType);
		// Lua numbers come back boxed as double, so each is unboxed to double before being cut to
		// int.
		return(new int[]{(int)((double)result[0]),(int)((double)result[1])});
	}
	private string			m_dataPath;		//!< モデルパス

	private bool m_turned;
	public bool PoisonTurned,ParalysisTurned,SleepTurned;
	public bool WaitTurned;
	public bool turned
	{
		// Setting false also clears the poison, paralysis, sleep and wait turn flags; setting true
		// leaves them as they are.
		set
		{
			m_turned = value;
			if( !m_turned )
			{
				PoisonTurned = ParalysisTurned = SleepTurned = false;
				WaitTurned = false;
			}
		}
		get{ return(m_turned);}
	}
	public string dataPath
	{//!< データのパス
		get	{ return(m_dataPath); }
	}


	private Vector3			m_pos;
	private Vector3			m_scale;

	private SlotOperation m_operation;

	/**
	 * @fn	operation
	 * @brief	
	 * @param[in]	value 
	 * @note	すぐにfalseに戻される。毎回更新はしない
	 */
	public SlotOperation operation
	{
		// Every assignment also raises updateFlag, even when the value is unchanged.
		set
		{
			m_operation = value;
			updateFlag = true;
		}
		get
		{
			return(m_operation);
		}
	}
	private int getOperationValue()
	{
		return((int)m_operation);
	}

	public bool IsIdle()
	{
		// EnterIdle counts as idle, although queued requests are only applied from the Idle phase.
		if(m_phase == Phase.Idle || m_phase == Phase.EnterIdle)
		{
			return(true);
		}
		return(false);
	}

	private void setBossCamera(bool enterFlag)
	{
		var cameraObject = SystemManager.Instance.GetSystemSceneInfo().GetCameraObject( SystemTask.SystemSceneInfo.ELayer.CHARA );
		if( cameraObject != null )
		{
			// Entering hides the CHARA-layer camera object and leaving shows it again; a missing
			// camera is ignored.
			cameraObject.SetActive( !enterFlag );
		}
	}

	/**
	 * @fn	SetIdle
	 * @brief	待機モーションにする
	 * @note	ダメージや回避では待機になるが、同じ待機モーションは強制的にしない
	 */
	public void SetIdle()
	{
		// Goes through IdleInit, so a dead character turns to the death motion instead of idling.
		// This is also the only shown way out of EnterIdle.
		m_phase = Phase.IdleInit;
	}

	/**
	 * @fn	IsLoading
	 * @brief	非同期ロード中か
	 * @return	非同期ロード中か
	 */
	public bool IsLoading()
	{
		if( m_phase == Phase.LoadWait )
		{
			return( true );
		}
		if( m_phase == Phase.LoadLuaWait )
		{
			return( true );
		}
		if( m_phase == Phase.LoadEffectWait )
		{
			return( true );
		}
		return( false );
	}

	/**
	 * @fn	IsAttack
	 * @brief	攻撃中か
	 * @return	攻撃中か
	 * @note	攻撃アクションの取得
	*/
	public bool IsAttack()
	{
		if( m_phase == Phase.AttackWait )
		{
			return( true );		//攻撃中
		}
		return( false );		//攻撃は終了している
	}

	/**
	 * @fn	IsBossDeadFinish
	 * @brief	ボスの死亡演出終了
	 * @return	ボスの死亡演出終了
	*/
	public bool IsBossDeadFinish()
	{
		return( m_chara.action.IsBossDeadFinish() );
	}

	/**
	 * @fn	IsAttackHit
	 * @brief	攻撃ヒットしたか
	 * @return	攻撃ヒットしたか
	 * @note	攻撃エフェクトのアトリビュートで有効になる
	*/
	public bool IsAttackHit()
	{
		return( m_chara.action.checkAttacked() );
	}



	/**
	 * @fn	getSkillId
	 * @brief	スキルIDを取得
	 * @param[in]	no 持っているスキルのインデックス
	 * @return	スキルID
	 */
	public int getSkillId( int no )
	{
		// Out-of-range indexes return 0, while getSkillLv returns level 1 for them.
		if( no >= Status.skill_id.Length || no < 0 )
		{
			return( 0 );
		}
		return( Status.skill_id[no] );
	}
	/**
	 * @fn	getSkillLv
	 * @brief	スキルレベルを取得
	 * @param[in]	no 持っているスキルのインデックス
	 * @return	スキルレベル
	 */
	public int getSkillLv( int no )
	{
		if( no >= Status.skill_id.Length || no < 0 )
		{
			return( 1 );
		}
		return( Status.skill_lv[no] );
	}
	/**
	 * @fn	getSkillLvFromSkillId
	 * @brief	スキルIDから、そのスキルレベルを取得
	 * @param[in]	skillId 取得したいスキルID
	 * @return	スキルレベル
	 */
	public int getSkillLvFromSkillId( int skillId )
	{
		// Only the first matching slot counts; an id that is not held gives level 1.
		for(int i = 0 ; i < Status.skill_id.Length ; i++)
		{
			if(Status.skill_id[i] == skillId)
			{
				return(Status.skill_lv[i]);
			}
		}
		return(1);
	}
	/**
	 * @fn	getSkillParam
	 * @brief	スキルIDから、その効果値を取得
	 * @param[in]	skillId 取得したいスキルID
	 * @return	スキルIDの効果値
	 */
	public int getSkillParam( int skillId )
	{
		int result = 0;
		for(int i = 0 ; i < Status.skill_id.Length ; i++)
		{
			// Every slot holding this id adds its value, so a skill held twice is counted twice.
			// The level is used directly as the index into param.
			if(Status.skill_id[i] == skillId)
			{
				int lv = Status.skill_lv[i];
				SkillData data										= Common.GlobalWork.GetSkillFromID(skillId);
				result += data.param[lv];
			}
		}
		return(result);
	}


	/**
	 * @fn	getCalcTypeSkillParam
	 * @brief	計算タイプから、その効果値の合計を取得
	 * @param[in]	calcType 取得したい計算タイプ
	 * @return	計算タイプの効果値
	 */
	public int getCalcTypeSkillParam( int calcType )
	{
		int result = 0;
		for(int i = 0 ; i < Status.skill_id.Length ; i++)
		{
			SkillData data										= Common.GlobalWork.GetSkillFromID(Status.skill_id[i]);
			// Skill ids with no skill data are skipped, so empty slots add nothing.
			if(data == null){continue;}
			if(data.calcType == calcType)
			{
				int lv = Status.skill_lv[i];
				result += data.param[lv];
			}
		}
		return(result);
	}

	/**
	 * @fn	getSkillUsed
	 * @brief	スキル使用判定取得
	 * @param[in]	no 持っているスキルのインデックス
	 * @return	スキル使用判定
	 */
	public bool getSkillUsed( int no )
	{
		// The index is checked against skill_id's length, but the flag is read from usedSkill.
		if( no >= Status.skill_id.Length || no < 0 )
		{
			return( false );
		}
		return( Status.usedSkill[no] );
	}
	/**
	 * @fn	getSkillNum
	 * @brief	所持スキル数を取得
	 * @return	所持スキル数
	 */
	public int getSkillNum()
	{
		return( Status.skill_id.Length );
	}


	/**
	 * @fn	Revive
	 * @brief	復活させる
	 */
	public void Revive()
	{
		//m_chara Playerの場合はチェックしていない
		if( m_dispType == SlotDispType.Player )
		{
			// The player has no revive motion, so its 2D widget is set back to untinted white,
			// undoing the grey tint applied by DeadInit.
			UIWidget widget = m_obj.GetComponent<UIWidget>();
			if( null != widget )
			{
				widget.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f );
				widget.MarkAsChanged();
			}
		}
		else
		{
			m_chara.action.Play( CharaAction.Action.Revive );
		}

		// A full revive also resets the skill-used and wait flags; ReviveSkill restores only HP.
		// Neither revive method changes the current phase.
		Status.hp = Status.hpMax;
		Status.setSkillUsedFlag( false );		//スキル使用フラグを戻す
		Status.usedWaitFlag = false;				//待機フラグを戻す
		updateFlag = true;
	}
	/**
	 * @fn	ReviveSkill
	 * @brief	指定割合のHPでの復活
	 */
	public void ReviveSkill(int percent)
	{
		//m_chara Playerの場合はチェックしていない
		if( m_dispType == SlotDispType.Player )
		{
			UIWidget widget = m_obj.GetComponent<UIWidget>();
			if( null != widget )
			{
				widget.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f );
				widget.MarkAsChanged();
			}
		}
		else
		{
			m_chara.action.Play( CharaAction.Action.Revive );
		}
		// HP is set to the given percent of hpMax through CharaManager.percentInt.
		Status.hp = CharaManager.percentInt(percent,Status.hpMax);	//バトルデータから最大HPを取得して設定する
		updateFlag = true;
	}

	/**
	 * @fn	RequestAttack
	 * @brief	攻撃を行う
	 * @param[in]	quick 旨安処理かどうか
	 * @retval	true 成功
	 * @retval	false 失敗
	*/
	public bool RequestAttack(bool quickFlag = false)
	{
		// Quick mode skips the motion. The request otherwise waits in m_nextPhase until the Idle
		// phase takes it, and a later request made before then replaces it.
		if(quickFlag == true){return(true);}
		m_nextPhase = Phase.AttackInit;
		return(true);
	}

	/**
	 * @fn	RequestAttack2
	 * @brief	攻撃を行う
	 * @param[in]	quick 旨安処理かどうか
	 * @retval	true 成功
	 * @retval	false 失敗
	*/
	public bool RequestAttack2(bool quickFlag = false)
	{
		if(quickFlag == true){return(true);}
		m_nextPhase = Phase.Attack2Init;
		return(true);
	}

	/**
	 * @fn	RequestAddHp
	 * @brief	体力を増減させる
	 * @param[in]	val 体力増減値
	 * @param[in]	quick 旨安処理かどうか
	 * @retval	true 成功
	 * @retval	false 失敗
	*/
	public bool RequestAddHp(int val,bool quickFlag = false)
	{

		//回復の可能性もあるので計算式はここで
		Status.setHp(Status.hp + val);
		//死んだ？
		if(Status.IsDead() == true)
		{
			m_phase = Phase.DeadInitSe;
			return(true);
		}

		if(quickFlag == true){return(true);}

		// Damage below 15% of hpMax plays the light damage motion; anything larger plays Damage2.
		// For example, with hpMax 1000 the threshold is 150: val -100 gives DamageInit, and val
		// -150 gives Damage2Init. Healing queues no motion.
		if( val < 0 )
		{
			//hpMaxの15%
			int damage = (int)(Status.hpMax * 0.15f);
			if( damage > -val )
			{
				m_nextPhase = Phase.DamageInit;
			}
			else
			{
				m_nextPhase = Phase.Damage2Init;
			}
		}
		return(true);
	}
	/**
	 * @fn	RequestDestroy
	 * @brief	即死処理
	 * @param[in]	quick 旨安処理かどうか
	 * @retval	true 成功
	 * @retval	false 失敗
	*/
	public bool RequestDestroy(bool quickFlag = false)
	{
		Status.setHp(0);
		//死んだ？
		if(Status.IsDead() == true)
		{
			m_phase = Phase.DeadInitSe;
			return(true);
		}

		if(quickFlag == true){return(true);}

		// This is reached only when IsDead reports false after HP is set to 0.
		m_nextPhase = Phase.DamageInit;
		return(true);
	}


	/**
	 * @fn	Status
	 * @brief	キャラのステータスを返す
	 * @return	キャラのステータス
	*/
	public BattleCharaData Status
	{
		get
		{
			// The cast relies on init having stored a BattleCharaData.
			return((BattleCharaData)m_chara.Status );
		}
		set
		{
			m_chara.Status = value;
		}
	}
	/**
	 * @fn	position
	 * @brief	位置(xy:-1 〜1 z:aimOfst運動平面/2)
	 * @return	位置
	*/
	public Vector3 position
	{
		get
		{
			return( m_pos );
		}
		set
		{
			// This is an offset from the character's own position; update adds it after scaling
			// the character position by m_posRate.
			m_pos = value;
		}
	}
	/**
	 * @fn	scale
	 * @brief	スケールを取得
	 * @return	スケール
	 * @warning	posが1と3Dでも同じ比率になるため補正が必要
	*/
	public Vector3 scale
	{
		get
		{
			return( m_scale );
		}
		set
		{
			// In update, this is multiplied component by component with the character's own scale.
			m_scale = value;
		}
	}
	/**
	 * @fn	rotation
	 * @brief	回転
	 * @return	回転
	*/
	public Quaternion rotation
	{
		get
		{
			return( m_obj.transform.rotation );
		}
		set
		{
			m_obj.transform.rotation = value;
		}
	}


	/**
	 * @fn	color
	 * @brief	色
	 * @param[in]	value 色
	*/
	public Color color
	{
		set
		{
			// Does nothing when the object has no CharaBase component.
			CharaBase chara = m_obj.GetComponent<CharaBase>();
			if(null != chara)
			{
				chara.SetColor( value );
			}
		}
	}

	/**
	 * @fn	Destroy
	 * @brief	破棄
	*/
	public void Destroy()
	{
		if( m_thinkLua != null )
		{
			m_thinkLua.Destroy();
		}

		// The CHARA-layer camera object is shown again for every display type, not only for
		// bosses.
		setBossCamera( false );
		//モデルの削除
		UnityEngine.Object.Destroy( m_obj );
	}
	/**
	 * @fn	getObject
	 * @brief	オーナーのゲームオブジェクトを返す
	*/
	public GameObject getObject()
	{
		return( m_obj );
	}

	/**
	 * @fn	init
	 * @brief	初期化
	 * @param[in]	type 表示方法
	 * @param[in]	data データ
	 * @param[in]	path データパス
	*/
	public void init(SlotDispType type,CharaData data,string path)
	{
		IsBoss = false;
		//キャラを表示するオーナーを作成
		m_obj = new	GameObject("Slot_"+type.ToString());
		m_posRate = 1.0f;
		//type毎に処理変更
		switch(type)
		{
		case SlotDispType.SimpleBord:
		{
			//簡易ボードの作成
			m_chara = m_obj.AddComponent<Chara3DZako>();
			GameObject parent									= SystemManager.Instance.GetSystemSceneInfo().GetLayerObject(SystemTask.SystemSceneInfo.ELayer.CHARA);
			m_obj.transform.parent								= parent.transform;
			Common.Utility.setLayerChild(m_obj,parent.layer);
			m_posRate											= 0.1f;	//ストーリーと同じ
			m_thinkLua											= null;
			break;
		}
		case SlotDispType.Boss:
		case SlotDispType.Model:
		{
			//モデルの作成
			m_chara												= m_obj.AddComponent<Chara3D>();
			GameObject parent									= SystemManager.Instance.GetSystemSceneInfo().GetLayerObject(SystemTask.SystemSceneInfo.ELayer.CHARA);
			m_obj.transform.parent								= parent.transform;
			Common.Utility.setLayerChild(m_obj,parent.layer);

			// Boss and Model both hide the CHARA-layer camera, set IsBoss and load the think
			// script, so the Lua and entry phases run for both.
			setBossCamera( true );

			IsBoss = true;

			m_thinkLua = new KopiLuaControllerResource();
			m_thinkLua.Init("lua_think","Battle/EnemyThink");
			m_thinkLua.Load();
			break;
		}
		case SlotDispType.Player:
		{
			//2Dイメージの作成
			m_chara												= m_obj.AddComponent<Chara2D>();
			KopiLuaControllerUtility.Instance.AttachGameObjectToUIMainPanel( m_obj );
			KopiLuaControllerUtility.Instance.InitGameObject( m_obj );

			Chara2D chara2D = m_chara as Chara2D;
			// The 2D image is given a fixed depth of 100 on the UI main panel.
			chara2D.depth = 100;

			m_posRate = 150.0f;	//ストーリーと同じ
			m_thinkLua											= null;
			break;
		}
		}
		//共通処理
		m_chara.Status											= new BattleCharaData();
		m_chara.Status.init( data );
		m_chara.RequestLoad( path );

		m_dispType												= type;
		m_dataPath												= path;
		m_phase													= Phase.LoadWait;
		m_operation												= SlotOperation.Atk;
		m_scale.Set(1,1,1);
		m_pos.Set(0,0,0);
		// The forced loading screen started here is ended in LoadEffectWait once effects and
		// shadows have loaded.
		if(IsBoss == true)
		{
			//ボスローディング中なので強制ロードを開始
			//2Dbodyは含めない（重いため）
			SystemManager.Instance.ForceNowLoadingReq();
		}

		// Uses the property so that all turn flags are cleared too.
		turned = false;
	}

	public void MarkAsChanged() {
		if( m_obj != null ) {
			var chara = m_obj.GetComponent<Chara2D>();
			if( chara != null ) {
				chara.MarkAsChanged();
			}
		}
	}

	public void update()
	{
		/*****************************************************/
		// バトル中にダメージ演出が来た場合の暫定対策
		/*****************************************************/
		Status.updateEffectHp();

		//位置スケール補正
		m_obj.transform.localPosition							= m_pos + (m_chara.position * m_posRate);
		// Position and scale are applied every call, before the phase logic and even while
		// loading.
		m_obj.transform.localScale								= Vector3.Scale(m_scale , m_chara.scale);
		//rotationの同期は無し attachに渡す以上はキャラから渡すパラメータが無い

		//phaseは連続実行が終了するまで実行
		bool loop;
		do
		{
			// A case that sets loop continues into the next phase within this same call; a bare
			// break waits for the next update. For example, IdleInit, Idle, AttackInit and
			// AttackWait can all run in one call.
			loop = false;
			switch(m_phase)
			{
			case Phase.LoadWait:
			{
				//NormalIdleになるまでポーズ
				if(m_chara.IsIdle() == false){break;}

				
				// When the loaded model has a BossChara child, it is handed to the action
				// controller before any motion is played.
				BossChara chara = m_chara.transform.gameObject.GetComponentInChildren<BossChara>();
				if(chara != null)
				{
					m_chara.action.setModel(chara);
				}

				//表示を有効にする
				//Siblingは自機探索では設定していない
				Common.Utility.setLayerChild(m_obj,m_obj.layer);

				//おまじない
				m_phaseTimer = 2;
				if(m_thinkLua != null)
				{
					m_phase = Phase.LoadLuaWait;
				}else
				{
					m_phase = Phase.LoadEffectWait;
				}

				break;
			}
			case Phase.LoadLuaWait:
			{
				//思考ルーチンのロード完了を待つ
				if(m_thinkLua.IsLoadEnd() == false){break;}
				// util and Slot are exposed to the script before DoCode, so the script's top-level
				// code can use them.
				m_thinkLua.AddVariable<KopiLuaControllerUtility>("util",KopiLuaControllerUtility.Instance);
				m_thinkLua.AddVariable<Slot>("Slot",this);
				m_thinkLua.DoCode();
				m_phase = Phase.LoadEffectWait;
				break;
			}
			case Phase.LoadEffectWait:
			{
				//おまじない
				if(m_phaseTimer > 0)
				{
					m_phaseTimer--;
				}else
				{
					//エフェクト読み込み中の場合はここでポーズ
					BossChara effect = m_chara.transform.gameObject.GetComponentInChildren<BossChara>();
					// Holds here while the BossChara is still loading effects or shadows.
					if(effect != null){if(effect.IsEffectLoadExist() == true){break;}}
					//影読み込み中の場合はここでポーズ
					if(effect != null){if(effect.IsShadowLoadExist() == true){break;}}

					//ボスローディング中なので強制ロードを終了
					//2Dbodyは含まれていないがここで終了する（2Dbodyロード中に死んだ場合のキープ）
					if(IsBoss == true)
					{
						SystemManager.Instance.ForceNowLoadingReqEnd();
					}

					// The entry motion plays only for bosses when m_playEnterAction is still true;
					// other slots go straight to idle.
					if(m_playEnterAction && IsBoss)
					{
						m_phase = Phase.EnterInit;
					}else
					{
						m_phase = Phase.IdleInit;
					}
					loop = true;
				}
				break;
			}
			case Phase.EnterInit:
			{
				//フェードイン
				SystemManager.Instance.FadeIn(FadeType.MASTER,1.0f);

				//飛んでくるモーションから開始
				m_chara.action.Play( CharaAction.Action.Enter );
				m_phase = Phase.EnterWait;
				loop = true;
				break;
			}
			case Phase.EnterWait:
			{
				//モーション終了待ち
				if(m_chara.isActionEnd == false){break;}
				m_phase = Phase.EnterIdleInit;
				break;
			}
			case Phase.EnterIdleInit:
			{
				// EnterIdle does nothing by itself, so the slot stays there until SetIdle or a
				// death request changes the phase.
				m_phase = Phase.EnterIdle;
				break;
			}
			case Phase.EnterIdle:
			{
				//スロットマネージャーで強制終了する
				break;
			}
			//通常待機-----------------------------------------------
			case Phase.IdleInit:
			{
				//死亡チェック
				if(m_chara.Status.IsDead() == true)
				{
					// Going to DeadInit here skips DeadInitSe, so no defeat sound is played on
					// this path.
					m_phase = Phase.DeadInit;
					loop = true;
				}else
				{
					//待機
					m_chara.action.Play( CharaAction.Action.Idle );
					m_phase = Phase.Idle;
					loop = true;
					break;
				}
				break;
			}
			case Phase.Idle:
			{
				if(m_nextPhase != Phase.Idle)
				{
					// Queued requests are applied only here, one per pass, and the queue is reset
					// to Idle.
					m_phase = m_nextPhase;
					m_nextPhase = Phase.Idle;
					loop = true;
				}
				break;
			}
			//攻撃---------------------------------------------------
			case Phase.AttackInit:
			{
				//攻撃モーションにする
				m_chara.action.Play( CharaAction.Action.Attack );
				m_phase = Phase.AttackWait;
				loop = true;
				break;
			}
			case Phase.AttackWait:
			{
				//モーション終了待ち
				if(m_chara.isActionEnd == false){break;}
				m_phase = Phase.IdleInit;
				loop = true;
				break;
			}
			//追加攻撃---------------------------------------------------
			case Phase.Attack2Init:
			{
				//攻撃モーションにする
				m_chara.action.Play( CharaAction.Action.Attack2 );
				m_phase = Phase.Attack2Wait;
				loop = true;
				break;
			}
			case Phase.Attack2Wait:
			{
				//モーション終了待ち
				if(m_chara.isActionEnd == false){break;}
				m_phase = Phase.IdleInit;
				loop = true;
				break;
			}


			//ダメージ---------------------------------------------------
			case Phase.DamageInit:
			{
				//ダメージモーションにする
				m_chara.action.Play( CharaAction.Action.Damage );
				m_phase = Phase.DamageWait;
				loop = true;
				break;
			}
			case Phase.DamageWait:
			{
				//モーション終了待ち
				if(m_chara.isActionEnd == false){break;}
				m_phase = Phase.IdleInit;
				loop = true;
				break;
			}
			//ダメージ2-----------------------------------------------
			case Phase.Damage2Init:
			{
				m_chara.action.Play( CharaAction.Action.Damage2 );
				m_phase = Phase.Damage2Wait;
				loop = true;
				break;
			}
			case Phase.Damage2Wait:
			{
				//モーション終了待ち
				if(m_chara.isActionEnd == false){break;}
				m_phase = Phase.IdleInit;
				loop = true;
				break;
			}

			//敗北---------------------------------------------------
			case Phase.DeadInitSe:
			{
				//SEの処理(敗北音)
				if( IsBoss == false )
				{
					//ストーリーチュートリアルから死んだ音を消す
					if(Common.GlobalWork.GetTutorialDungeonBattlePlayerUnDead() == true)
					{
						if(m_dispType == SlotDispType.SimpleBord || m_dispType == SlotDispType.Model )
						{
							//実行
							if( CharaManager.deadSeName != null )
							{
								SystemManager.Instance.GetSoundManager().PlaySEFromFilename( CharaManager.deadSeName );
							}
						}
					}else
					{
						//実行
						if( CharaManager.deadSeName != null )
						{
							SystemManager.Instance.GetSoundManager().PlaySEFromFilename( CharaManager.deadSeName );
						}
					}
						
				}
				m_phase = Phase.DeadInit;
				loop = true;
				break;
			}
			case Phase.DeadInit:
			{
				//敗北のモーションにする
				//m_chara	Playerの場合は倒れたモーション無し
				if( m_dispType == SlotDispType.Player )
				{
					//死亡カラーの設定
					UIWidget widget = m_obj.GetComponent<UIWidget>();
					// The player is greyed out only when the tutorial undead flag is off.
					if(( null != widget )&&(Common.GlobalWork.GetTutorialDungeonBattlePlayerUnDead() == false))
					{
						widget.color = new Color( 0.3f , 0.3f , 0.3f , 1.0f );
						widget.MarkAsChanged();
					}
				}
				else
				{
					m_chara.action.Play( CharaAction.Action.Dead );
				}
				m_phase = Phase.DeadWait;
				loop = true;
				break;
			}
			case Phase.DeadWait:
			{
				//モーション終了待ち
				if(m_chara.isActionEnd == false){break;}

				//モーション終了後は消去
				//簡易ボードなら表示ごと消す
				if(m_dispType == SlotDispType.SimpleBord)
				{
					// Only a simple board is hidden after death; other models keep their final
					// pose.
					m_chara.gameObject.SetActive(false);
				}
				// Returns to Idle rather than IdleInit, so the idle motion does not replace the
				// death pose, though Idle still applies any queued m_nextPhase.
				m_phase = Phase.Idle;
				loop = true;
				break;
			}
			}
		}while(loop == true);
	}


}
