/*
 * Serializable data records for battle: base character stats read as JSON tables, and a battle
 * subclass with current HP, status-effect odds and per-battle skill flags. Also skill definitions,
 * enemy parties, turn-order entries, battle commands with their targets, and save snapshots of
 * character slots and the manager. CharaData.init either fills test defaults or copies another
 * record. BattleCharaData.init extends that copy with its battle fields. setHp and updateEffectHp
 * together animate a displayed HP value that trails the real one after damage.
 */
using UnityEngine;


/// <summary>
/// キャラクターデータクラス
/// </summary>
[System.Serializable]
public class CharaData : JsonTable
{
    // ステータス
    public long id;                 // ID
	public CommonID monster_id;			// モンスターID
    public string name;             // 名前
    public string description;      // 説明
    public int species;             // 種族ID
    public string species_name;     // 種族名
    public int rarity;              // レアリティ
    public int tribe;               // 部族ID
    public string tribe_name;       // 部族名

    public string resource_name;    // リソース名
    public int location;            // ロケーション

    public bool is_leader;   // リーダーか

    public int bp;                  // バトルポイント
    public int hpMax;               // 体力
    public int atk;                 // 攻撃力
    public int def;                 // 耐久力
    public int spd;                 // 素早さ
    public int luck;                // 運
	public int hit;					// 命中率
	public int dog;					// 回避率
	public int cri;					// 会心率

    public int exp;                 // 経験値
    public int maxExp;              // 最高経験値
    public int lv;                  // レベル
    public int lv_max;              // 最大レベル
    public int drop_gold;           // 死の際に落とすお金

    public int[] skill_id;          // スキルID
    public int[] skill_lv;          // スキルレベル

    public string effect;           // エフェクトデータ
    public string se;               // SEデータ
	public string voice;			// ボイスデータ

    public bool is_sellable;        // 売却可能か

    public int aiType; // AIタイプ

    public int atk_rate;            // 攻撃を選択する確率
    public int def_rate;            // 防御を選択する確率
    public int none_rate;           // 何もしない確率

    public int[] skill_rate;        // スキルを選択する確率

    public CharaData()
    {}

    /// <summary>
    /// With null, fills placeholder values. Rarity is random in 0 to 8, since the integer Range
    /// excludes its upper bound. Otherwise the fields are copied from data, except that
    /// species_name and tribe_name are set to "none".
    /// </summary>
    public virtual void init(CharaData data = null)
    {
        if (data == null)
        {
        id = -1;
        monster_id = new CommonID(-1);
        name = "name";
        description = "none";
        species = 0;
		species_name = "none";
        tribe = 0;
        tribe_name = "none";
        rarity = Random.Range(0,9);
		resource_name = "test";
        location = -1;
        is_leader = false;
        bp = 1;
        hpMax = 1000;
        atk = 15;
        def = 5;
        spd = 3;
        luck = 1;
		hit = 100;
		dog = 5;
		cri = 10;

        exp = 10;
        maxExp = 100;
        lv = 1;
        drop_gold = 100;

        // Three skill slots with ID 0 and level 1 each.
        skill_id = new int[3];
        skill_lv = new int[]{1,1,1};

        effect = "Cmn_hit_10_red";
        se = string.Empty;        
		voice = string.Empty;        

        is_sellable = false;
        aiType = 0;
        atk_rate = 50;
        def_rate = 50;
        none_rate = 50;
        skill_rate = new int[]{30,30,30};
        }
        else
        {
            id = data.id;
            monster_id = data.monster_id;
            name = data.name;
            description = data.description;
            species = data.species;
            species_name = "none";
            tribe = data.tribe;
            tribe_name = "none";
            rarity = data.rarity;
            resource_name = data.resource_name;
            location = data.location;
            is_leader = data.is_leader;
            bp = data.bp;
            hpMax = data.hpMax;
            atk = data.atk;
            def = data.def;
            spd = data.spd;
            luck = data.luck;
			hit = data.hit;
			dog = data.dog;
			cri = data.cri;

            exp = data.exp;
            maxExp = data.maxExp;
            lv = data.lv;
            drop_gold = data.drop_gold;

            // Arrays are reference types, so both records now share the same skill, level and rate
            // arrays. A change through one shows in the other.
            skill_id = data.skill_id;
            skill_lv = data.skill_lv;

            effect = data.effect;
            se = data.se;        
			voice = data.voice;        

            is_sellable = data.is_sellable;
            aiType = data.aiType;
            atk_rate = data.atk_rate;
            def_rate = data.def_rate;
            none_rate = data.none_rate;

            skill_rate = data.skill_rate;
        }
    }
    /// <summary>
    /// 最終補正値を計算します
    /// </summary>
    public void ApplyTotalComboData(){
        // Each combo adds a percentage of the values from before this call, so bonuses add up
        // rather than compound. For hpMax 1000 with combos of 10 and 20, the result is
        // 1000+100+200=1300, not 1320. Each addition is truncated, so atk 15 at 10% adds 1. A
        // second call applies all bonuses again.
        int num = Common.GlobalWork.GetComboListCount();
        int i=0;
        int oldHp = hpMax;
        int oldAtk = atk;
        int oldDef = def;
        for(; i < num; i++ ){
            ComboData combo = Common.GlobalWork.GetComboList(i);
            hpMax  += (int)((oldHp  * (((float)combo.hp) / 100) ));
            atk    += (int)((oldAtk * (((float)combo.attack) / 100) ));
            def    += (int)((oldDef * (((float)combo.defence) / 100) ));
        }
    }
    /// <summary>
    /// In the base class, hp is hpMax. BattleCharaData overrides it with current HP.
    /// </summary>
    public virtual int hp { get { return hpMax; } set { hpMax= value; } }
    public virtual bool IsDead()
    {
        return false;
    }
    /// <summary>
    /// スキルデータ取得
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int	GetSkill(int index)
    {
        // Indexes past the end give 0. A negative index throws.
        if (index < skill_id.Length)
        {
            return skill_id[index];
        }

        return 0;
    }

    /// <summary>
    /// スキルレベル取得
    /// </summary>
	public int	GetSkillLv(int index)
	{
		// Unlike GetSkill, there is no bounds check here.
		return skill_lv[index];
	}

    /// <summary>
    /// スキルIDから所持しているスキルのレベル検索
    /// </summary>
    public int    GetSkillId2Lv(int id)
    {
        // Returns the level at the first matching slot, or 0 when the skill is not held.
        for (int i = 0; i < skill_id.Length; i++)
        {
            if (skill_id[i] == id)
            {
                return skill_lv[i];
            }
        }
        return 0;
    }
}
/// <summary>
/// バトル用キャラクターデータクラス
/// </summary>
[System.Serializable]
public class BattleCharaData : CharaData
{
    // 状態異常

    public int PoisonRate;       // 毒になる確率
    public int ParalysisRate;    // マヒになる確率
    public int SleepRate;        // 眠りになる確率

    public int NextAvoidance;    // 次のアクションを回避できるかを受け渡す用

    // バトル

    public int hpNow;            // 現在の体力
    public int hpOld;            // 元々の体力

    public int effectHp;         // エフェクト用HP
    public int m_effectHpTimer;  // タイマー
    public int m_dispTimer;

    public int spdFirstDoubleRate;  // 素早さで先行をとられない確率
    public int atkFirstDoubleRate;  // 判断速度均衡時、攻撃で先行をとられずにいける確率

    public int spdSkill;         // 素早さ上昇スキル
    public int atkSkill;         // 攻撃力上昇スキル
    public int defSkill;         // 守備力上昇スキル
    public int hitSkill;         // 命中上昇スキル
    public int dogSkill;         // 回避上昇スキル
    public int criSkill;         // 会心上昇スキル

    public bool[] usedSkill;     // 使ったスキルの確認用
    public bool   m_usedWait;    // 待機を使ったかどうか

    public override int hp { get { return hpNow; } set { hpNow = value; } }

    /// <summary>
    /// 体力を設定
    /// </summary>
    /// <param name="val"></param>
    public void setHp(int val){
        // The current HP is saved as hpOld and as the displayed effectHp, so the gauge starts from
        // the old value. Values above hpMax clamp down. Zero or below clamps to 0 and clears all
        // three status odds. The 15 holds the display still for 15 updateEffectHp calls.
        effectHp = hpOld = hpNow;
        hpNow = val;
        if( hpNow > hpMax ){
            hpNow = hpMax; }
        if( hpNow <= 0 ){
            hpNow = 0;
            PoisonRate = 0;
            ParalysisRate = 0;
            SleepRate = 0;
        }
        m_effectHpTimer = 15;
    }

    /// <summary>
    /// HPが変動しているかどうか
    /// </summary>
    /// <returns></returns>
    public bool isHispHp(){
        // True while the hold timer runs, while the linger timer runs, or while the displayed HP
        // is still above the real HP.
        if( 0 < m_effectHpTimer ){
            return true; }
        if( 0 < m_dispTimer ){
            return true; }
        if( effectHp > hpNow ){
            return true; 
        }
        return false;
    }
    public void updateEffectHp(){
        if( 0 < m_effectHpTimer ){
            m_effectHpTimer--;
            return; }
        if( effectHp > hpNow ){
            // After the hold, the display falls each call by 6% of the last change, but at least
            // 1. From 1000 to 500 the change is -500, so effectHp drops 30 per call. A change of
            // -10 gives -0.6, which is above -1, so it drops by 1. It never goes below hpNow.
            // After healing, effectHp is below hpNow and does not move.
            float div = (float) ((float)hpNow - (float)hpOld) * 0.06f;
            if( -1 < div ){
                effectHp --;
            }else{
                effectHp += (int) div; }
            if( effectHp < hpNow ){
                effectHp = hpNow;
            }
            // Rearmed on every moving call, then counted down below. isHispHp therefore stays true
            // for about 30 calls after the last step.
            m_dispTimer = 30;
        }
        if(0<m_dispTimer){
            m_dispTimer--; }
    }
    public int hpPercent(){
        // Truncates, so 333 of 1000 gives 33.
        return (int)((((float) hpNow) / hpMax) * 100);
    }

    /// <summary>
    /// 待機を選択したか
    /// </summary>
    /// <value><c>true</c> if used wait flag; otherwise, <c>false</c>.</value>
    public bool usedWaitFlag{
        set{ m_usedWait = value; }
        get{ return m_usedWait; }
    }
    /// <summary>
    /// スキルを使用したか 設定
    /// </summary>
    /// <param name="usedFlag">If set to <c>true</c> used flag.</param>
    public void setSkillUsedFlag(bool usedFlag)
    {
        int i;
        // Sets every skill slot to the same value, for example to clear all used marks.
        for (i = 0; i < usedSkill.Length; i++)
        {
            usedSkill[i] = usedFlag;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    public override void init(CharaData data = null)
    {
        // The base copies the common stats first. Battle fields are copied only when the source is
        // itself a BattleCharaData. Otherwise HP starts full and counters and odds start at zero,
        // even when copying a plain CharaData.
        base.init(data);
        BattleCharaData baData = data as BattleCharaData;
        if (baData == null)
        {
        hpNow = hpMax;
        hpOld = hpMax;

        spdFirstDoubleRate = 0;
        atkFirstDoubleRate = 0;

        spdSkill = 0;
        atkSkill = 0;
        defSkill = 0;
        hitSkill = 0;
        dogSkill = 0;
        criSkill = 0;

        PoisonRate = 0;
        ParalysisRate = 0;
        SleepRate = 0;

        // One used flag per skill slot, sized from skill_id.
        usedSkill = new bool[skill_id.Length];
        for (int i = 0; i < skill_id.Length; i++)
        {
            usedSkill[i] = false;
        }
        m_usedWait = false;
        }
        else
        {
            hpNow = baData.hpNow;
            hpOld = baData.hpOld;

            spdFirstDoubleRate = baData.spdFirstDoubleRate;
            atkFirstDoubleRate = baData.atkFirstDoubleRate;

            spdSkill = baData.spdSkill;
            atkSkill = baData.atkSkill;
            defSkill = baData.defSkill;
            hitSkill = baData.hitSkill;
            dogSkill = baData.dogSkill;
            criSkill = baData.criSkill;

            PoisonRate = baData.PoisonRate;
            ParalysisRate = baData.ParalysisRate;
            SleepRate = baData.SleepRate;

            // The used flags array is shared with the source record, not duplicated.
            usedSkill = baData.usedSkill;
            m_usedWait = baData.m_usedWait;
        }
    }
    /// <summary>
    /// 死亡
    /// </summary>
    /// <returns></returns>
    public override bool IsDead()
    {
        // hp here is the overridden current HP, so a record is dead at 0 or below.
        if (hp <= 0)
            return true;
        return false;
    }
}
/// <summary>
/// スキルデータクラス
/// </summary>
public class SkillData : JsonTable
{
    public int id;                  // スキルID
    public string name;             // 名前
    public string description;      // 説明
    public string effect;           // エフェクトデータ
    public string healEffect;       // エフェクトデータ（回復なら設定）
    public string se;               // SEデータ
    public int skillType;           // スキルの使用タイプ 1が攻撃
    public int calcType;            // 算出タイプ0だったら防御、もしくは素早さの影響を受けない。１でスキルレベル、2で素早さ３で防御。
    public int multiple;            // スキルレベル算出での使用、倍率(計算タイプ0の場合は、倍率分の固定値になる)
	public int[]	param;			// スキルレベル毎のパラメータ

    /// <summary>
    /// スキルのレベルから名称取得
    /// </summary>
    public string GetSkillName(int lv)
    {
        // The name is used as a format pattern, with the level filling its first placeholder.
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }

        return string.Format(name, lv.ToString());
    }

    /// <summary>
    /// スキルレベルから文字取得
    /// </summary>
    public string GetSkillDescription(int lv)
    {
        // Returns empty when name is empty, param is missing, or lv is outside 1 to param.Length.
        // Levels are 1-based, so lv 2 formats param[1] into the description.
        if( string.IsNullOrEmpty(name) ||
            null == param ||
            0 >= lv || lv > param.Length)
            return string.Empty;
        return string.Format(description, param[lv - 1].ToString());
    }
    /// <summary>
    /// スキルパラメータ取得
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
	public int	GetParam(int lv)
	{
		// Same 1-based indexing as the description, without the range check.
		return param[lv - 1];
	}
}

/// <summary>
/// パーティーデータクラス
/// </summary>
public class PartyData : JsonTable
{
    public int id;                 // Id
    public int formationType;       // フォーメーションタイプ
    public long[] enemyIdList;      // 敵IDリスト
    
    public PartyData()
    { }
}

/// <summary>
/// Pairs a character position with a number that affects turn order.
/// </summary>
public class TurnData
{
    public CharaPosition pos;       // キャラの位置
    public int val;                 // ターンに影響を与える数値

    public TurnData()
    {}
}
/// <summary>
/// 命令
/// </summary>
public class CommandOder
{
    public CharaPosition owner;                     // 実行者の位置
    public System.Collections.Generic.List<Target> targetList; // ターゲット
    /// <summary>
    /// Holds either a skill ID or the attack value. The default constructor uses SkillId.none.
    /// </summary>
    public int type;                                // スキルか、攻撃か
    public int lv;                                  // 命令のレベル
    public bool notPause;                           // ポーズがかかっているかどうか
    public string effectName;                       // エフェクト
    public string healEffectName;                   // エフェクト
    public int  multi;                              // 倍率
    public string seName;                           // SE

    /// <summary>
    /// Effect, SE and multiplier fields keep their defaults until the caller fills them.
    /// </summary>
    public CommandOder(CharaPosition owner, int type, int lv)
    {
        this.owner = owner;
        this.type = type;
        this.lv = lv;
        this.targetList = new System.Collections.Generic.List<Target>();
        this.notPause = false;
    }

    public CommandOder()
    {
        this.owner = CharaPosition.Invalid;
        this.type = (int)SkillId.none;
        this.targetList = new System.Collections.Generic.List<Target>();
        this.notPause = false;
    }

    public int ownerValue
    {
        get{ return (int)owner; }
        set{ owner = (CharaPosition)value; }
    }

    /// <summary>
    /// ターゲットのヒットvalを合計
    /// </summary>
    public int GetTargetTotalHitVal()
    {
        // Sums val over targets marked hit only. An empty list gives 0.
        int ret = 0;
        foreach (Target i in this.targetList)
        {
            if (i.hit)
            {
                ret += i.val;
            }
        }
        return ret;
    }

    /// <summary>
    /// ターゲットのvalを合計
    /// </summary>
    public int GetTargetTotalVal()
    {
        // Sums val over every target, hit or not.
        int ret = 0;
        foreach (Target i in this.targetList)
        {
            ret += i.val;
        }
        return ret;
    }

    /// <summary>
    /// ターゲットのヒットval2を合計
    /// </summary>
    public int GetTargetTotalHitVal2()
    {
        int ret = 0;
        foreach (Target i in this.targetList)
        {
            if (i.hit)
            {
                ret += i.val2;
            }
        }
        return ret;
    }

    /// <summary>
    /// ターゲットのval2を合計
    /// </summary>
    public int GetTargetTotalVal2()
    {
        int ret = 0;
        foreach (Target i in this.targetList)
        {
            ret += i.val2;
        }
        return ret;
    }

    /// <summary>
    /// One target of a command. percent and percent2 mark whether val and val2 are percentages.
    /// </summary>
    public class Target
    {
        public CharaPosition pos;   // 相手の位置
        public int   val;           // 効果値
        public int   val2;          // 効果値2
        public CommandOderTargetType type;  // val値の種類
        public bool hit;            // 命中
        public bool percent;        // パーセント指定
        public bool percent2;       // パーセント指定Val2用


        public Target()
        {
        }
        /// <summary>
        /// val2 and percent2 keep their defaults.
        /// </summary>
        public Target(CharaPosition pos)
        {
            this.pos = pos;
            this.val = 0;
            this.type = CommandOderTargetType.Hp;
            this.hit = false;
            this.percent = false;
        }

        public int posValue
        {
            get{ return (int)pos; }
            set{ pos = (CharaPosition)value; }
        }
        public int typeValue
        {
            get { return (int)type; }
            set { type = (CommandOderTargetType)value; }
        }

        /// <summary>
        /// Marks the target as hit with a zero value of the given kind. val2 and percent2 are left
        /// unchanged.
        /// </summary>
        public void SetRecoverStatus(CommandOderTargetType type)
        {
            this.hit        = true;
            this.percent    = false;
            this.type       = type;
            this.val        = 0;
        }
    };
}
[System.Serializable]
public class CharaSlotSaveWork{
    public BattleCharaData m_chara;
    public CharaPosition m_charaPosition;
    public SlotDispType m_dispType;
    public SlotOperation m_operation;
    public string m_path;
    
    public bool[] m_aiLuaFlags;
    public int[]  m_aiLuaStates;

    public CharaSlotSaveWork(){
    }

    public CharaSlotSaveWork(CharaPosition pos, Slot slot){
        m_chara = slot.Status;
        m_charaPosition = pos;
        m_dispType = slot.dispType;
        m_path = slot.dataPath;
        m_operation = slot.operation;

        m_aiLuaStates = null;
        m_aiLuaFlags = null;

        // Lua local states and flags are copied only when the slot has AI and the count is
        // positive. Otherwise the arrays stay null rather than empty.
        if(slot.ai != null){
            var num=slot.ai.lua.localStateCount;
            if(0 < num){
                m_aiLuaStates = new int[num];
                for(int i=0; i < num; i++ ){
                    m_aiLuaStates[i] = slot.ai.lua.GetLocalState(i); 
                }
            }
            num=slot.ai.lua.localFlagCount;
            if(0 < num){
                m_aiLuaFlags = new bool[num];
                for(int i=0; i < num; i++ ){
                    m_aiLuaFlags[i] = slot.ai.lua.GetLocalFlag(i); 
                }
            }
        }
    }
}
[System.Serializable]
public class CharaManagerSaveWork{
    public int m_playerLeader;
    public CharaManager.Formation m_formation;

    public System.Collections.Generic.List<CharaSlotSaveWork> m_slotWorkList;

    /// <summary>
    /// The list is created here so that Clear and adding slots work on a new object.
    /// </summary>
    public CharaManagerSaveWork(){
        m_slotWorkList = new System.Collections.Generic.List<CharaSlotSaveWork>();
    }
    /// <summary>
    /// Empties the slot list but keeps the same list object.
    /// </summary>
    public void Clear()
    {
        m_slotWorkList.Clear();
    }

}
