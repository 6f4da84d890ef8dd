/*
 * Runs a boss character's short actions as step machines that advance once per frame. Play picks
 * an action and resets its step to Init. Each Update calls the handler for that action and repeats
 * while the handler reports a step change, so several steps can pass in one frame. With a
 * BossChara model set, handlers start its animation states and wait on its hit-timing and
 * state-end checks. Without a model, handlers fake the motion over a few frames by changing scale
 * and a decaying offset force. Callers poll IsEnd, checkAttacked and IsBossDeadFinish, and read
 * position and scale to place the model.
 */
using UnityEngine;
using System;

/// <summary>
/// キャラクターアクションクラス
/// </summary>
public class CharaAction
{
    // アクションの種類列挙
    public enum Action
    {
        /// <summary>
        /// Update sends each value to a Play handler. Attack2 and Damage2 reuse the Attack and
        /// Damage handlers with a second animation state.
        /// </summary>
        Idle = 0,
        Attack,
        Attack2,
        Damage,
        Damage2,
        Dead,
        Revive,
        Enter,
    };

    // ステップの種類列挙
    enum Step
    {
        /// <summary>
        /// Init means the handler has not run yet, and End is the finished state that IsEnd checks.
        /// Only the attack handler uses Attacked, after its hit moment.
        /// </summary>
        Init = 0,
        Start,
        End,
        Attacked,
    }

    /// <summary>
    /// The attack handlers set this at the hit moment. checkAttacked and Play clear it.
    /// </summary>
    bool m_userFlag = false;                              // 攻撃ヒットフラグ
    /// <summary>
    /// Frame countdown used by the handlers that animate scale or force without a model.
    /// </summary>
    int m_timer = 0;                                      // タイマー
    /// <summary>
    /// Offset added on top of m_pos by the position getter. Damage without a model adds random
    /// jitter to it.
    /// </summary>
    Vector3 m_vecForce;                                   // 移動力ベクトル
    Vector3 m_scale = new Vector3(1, 1, 1);
    Vector3 m_pos;                                        // 座標
    Action m_curAction;                                   // アクションの種類
    Step m_curStep;                                       // ステップの種類
    BossChara m_chara;                                    // キャラクター

    public string nowAction
    {
        get{ return m_curAction.ToString(); }
    }
    public string nowStep
    {
        get{ return m_curStep.ToString(); }
    }
    public Vector3 position { 
        // The position read is the base position plus the current shake offset. Setting position
        // replaces only the base, so any shake still in progress stays applied.
        get { return m_pos + m_vecForce; }
        set { m_pos = value; }
    }
    public Vector3 scale { 
        get { return m_scale; }
        set { m_scale = value; }
    }

 /// <summary>
    /// コンストラクタ
    /// </summary>
    public CharaAction()
    {
        m_chara = null;
        m_curAction = CharaAction.Action.Idle;
        m_curStep = Step.Init;
    }
    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // Halving each frame shrinks the offset geometrically: 0.08 becomes 0.04, then 0.02. A
        // damage shake therefore settles back to m_pos within a few frames after new jitter stops.
        m_vecForce *= 0.5f;              // 最終的に0になるように力を減衰

        // A handler returns true when it changed step, and the loop then runs it again at once. It
        // returns false while waiting or once at End, which ends this frame's work. Without the
        // loop, each step change would cost an extra frame.
        for(;;) {
            bool check = false;
            switch(m_curAction)
            {
            case Action.Idle:   check = PlayIdle();     break;    // 何もしない
            case Action.Attack: check = PlayAttack();   break;    // 攻撃
            case Action.Attack2: check = PlayAttack(BossAnmState.AT02);   break;    // 攻撃
            case Action.Damage: check = PlayDamage();   break;    // ダメージ
            case Action.Damage2: check = PlayDamage(BossAnmState.DMG02);   break;    // ダメージ
            case Action.Dead:   check = PlayDead();     break;    // 死亡
            case Action.Revive: check = PlayRevive();   break;    // 復活
            case Action.Enter:   check = PlayEnter();   break;    // 入場
            }
            if( !check )break;
        }
    }

    /// <summary>
    /// モデル設定
    /// </summary>
    public void setModel(BossChara chara){
        m_chara = chara;
    }
    /// <summary>
    /// 再生
    /// </summary>
    public void Play(Action no)
    {
        // Any running action is abandoned. The hit flag and scale are reset so a cut-short attack
        // or death leaves no stale flag or squashed scale. m_vecForce is not cleared here and
        // keeps decaying.
        m_curAction = no;
        m_curStep = Step.Init;
        m_userFlag = false;
        m_scale.Set(1,1,1);
    }
    /// <summary>
    /// 終了しているか
    /// </summary>
    public bool IsEnd()
    {
        return (m_curStep == Step.End) ? true : false;
    }
    /// <summary>
    /// 待機アニメーション再生
    /// </summary>
    bool PlayIdle()
    {
        switch(m_curStep)
        {
        // Idle finishes within the same Update it starts in. It also zeroes the shake offset at
        // once.
        case Step.Init:
            if(m_chara!=null){
                m_chara.SetAnimationState(BossAnmState.FW);
            }
            m_vecForce = Vector3.zero;
            m_curStep = Step.End;
            return true;
        case Step.End:  break;
        }
        return false;
    }
    /// <summary>
    ///  攻撃がヒットしたか
    /// </summary>
    public bool checkAttacked(){
        // Reading the flag clears it, so each hit is reported only once. During any other action
        // it returns false and leaves the flag unchanged.
        if(m_curAction!=Action.Attack && m_curAction!=Action.Attack2){
            return false;}
        bool temp = m_userFlag;
        m_userFlag = false;
        return temp;
    }

    /// <summary>
    /// 死亡モーションが終了している
    /// </summary>
    public bool IsBossDeadFinish()
    {
        // True only with a model, during Dead, at End. A model-less death still reaches End, but
        // it is seen only through IsEnd.
        if(m_chara==null){return false;}
        if(m_curAction != Action.Dead){return false;}
        if(m_curStep != Step.End){return false;}
        return true;
    }

    /// <summary>
    /// 攻撃アニメーション再生
    /// </summary>
    bool PlayAttack(BossAnmState bossAction=BossAnmState.AT01)
    {
        // With a model, the attack starts the animation, waits for IsAfterHitTiming to raise the
        // hit flag, then waits for IsStateEnd before ending.
        if(m_chara!=null){
            switch(m_curStep)
            {
            case Step.Init:
                m_chara.SetAnimationState(bossAction);
                m_curStep = Step.Start;
                return true;
            case Step.Start:
                if( m_chara.IsAfterHitTiming() == false ){
                    break;}
                m_userFlag = true;
                m_curStep = Step.Attacked;
                return true;
            case Step.Attacked:
                if( m_chara.IsStateEnd() == false ){
                    break;}
                m_curStep = Step.End;
                return true;
            case Step.End: break;
            }
        }else{ 
            switch(m_curStep)
            {
            case Step.Init:
                // Without a model, Init runs Start in the same frame. Scale x and y then grow 1.1,
                // 1.2, 1.3 over three frames. On the fourth frame the hit flag is set and the
                // timer is rearmed to 3.
                m_timer = 3;
                m_curStep = Step.Start;
                return true;
            case Step.Start:
                if(m_timer > 0) {
                    m_timer--;
                    m_scale.x += 0.1f;
                    m_scale.y += 0.1f;
                }else{
                    m_userFlag = true;
                    m_timer = 3;
                    m_curStep = Step.Attacked;
                    return true;
                }
                break;
            case Step.Attacked:
                // The shrink runs on every pass, including the one that finishes. Scale goes 1.2,
                // 1.1, 1.0, 0.9 and is then snapped back to 1 as the step ends.
                m_scale.x -= 0.1f;
                m_scale.y -= 0.1f;
                if(m_timer > 0) {
                    m_timer--;
                }else{
                    m_scale.x = 1;
                    m_scale.y = 1;
                    m_curStep = Step.End;
                    return true;
                }
                break;
            case Step.End:    break;
            }
        }
        return false;
    }
    /// <summary>
    /// ダメージアニメーション再生
    /// </summary>
    bool PlayDamage( BossAnmState bossAction=BossAnmState.DMG01 )
    {
        // With a model, damage only plays the given state and ends when the model reports
        // IsStateEnd.
        if(m_chara!=null){
            switch(m_curStep)
            {
            case Step.Init:
                m_chara.SetAnimationState(bossAction);
                m_curStep = Step.Start;
                return true;
            case Step.Start:
                if( m_chara.IsStateEnd() == false ){
                    break;}
                m_curStep = Step.End;
                return true;
            case Step.End:
                break;
            }
        }else{
            switch(m_curStep)
            {
            case Step.Init:
                // Five passes each add random jitter in -0.1 to 0.1 to the force. Update halves
                // the force first, so the offset stays small. The sixth pass ends the action.
                m_timer = 5;
                m_curStep = Step.Start;
                return true;
            case Step.Start:
                if(m_timer > 0) {
                    m_timer--;
                    m_vecForce.x += UnityEngine.Random.Range(-0.10f, 0.10f);
                    m_vecForce.y += UnityEngine.Random.Range(-0.10f, 0.10f);
                }else{
                    m_curStep = Step.End;
                    return true;
                }
                break;
            case Step.End:
                break;
            }
        }
        return false;
    }
    /// <summary>
    /// 死亡アニメーション再生
    /// </summary>
    bool PlayDead()
    {
        // With a model, death plays the DIE state and ends when the model reports IsStateEnd.
        if(m_chara!=null){
            switch(m_curStep)
            {
            case Step.Init:
                m_chara.SetAnimationState(BossAnmState.DIE);
                m_curStep = Step.Start;
                return true;
            case Step.Start:
                if( m_chara.IsStateEnd() == false ){
                    break;}
                m_curStep = Step.End;
                return true;
                
            case Step.End:
                break;
            }
        }else{
            switch(m_curStep)
            {
            case Step.Init:
                // Without a model, scale.y is the remaining timer over 5: 0.8, 0.6, 0.4, 0.2, 0
                // over five frames. The sixth pass sets End.
                m_timer = 5;
                m_curStep = Step.Start;
                return true;
            case Step.Start:
                if(m_timer > 0) {
                    m_timer--;
                    m_scale.y = (float) m_timer / 5;
                }else{
                    m_scale.y = 0;
                    m_curStep = Step.End;
                    return true;
                }
                break;
            case Step.End:    break;
            }
        }
        return false;
    }
    /// <summary>
    /// 復活アニメーション再生
    /// </summary>
    bool PlayRevive()
    {
        // Revive has no model branch, so it always animates scale. scale.y becomes 1 minus timer
        // over 5: 0.2, 0.4, 0.6, 0.8, 1. The sixth pass ends it.
        switch(m_curStep)
        {
        case Step.Init:
            m_timer = 5;
            m_curStep = Step.Start;
            return true;
        case Step.Start:
            if(m_timer > 0) {
                m_timer--;
                m_scale.y = 1 - ((float) m_timer / 5);
            }else{
                m_scale.y = 1;
                m_curStep = Step.End;
                return true;
            }
            break;
        case Step.End:    break;
        }
        return false;
    }
    /// <summary>
    /// 入場アニメーション再生
    /// </summary>
    bool PlayEnter()
    {
        switch(m_curStep)
        {
        case Step.Init:
            // Without a model, entering ends at once. Start is therefore only reached with a
            // model.
            if(m_chara == null){
                m_curStep = Step.End;
                return true;
            }
            m_chara.SetAnimationState(BossAnmState.ENTER);
            m_curStep = Step.Start;
            return true;
        case Step.Start:
            if( m_chara.IsStateEnd() == false ){
                break;}
            m_curStep = Step.End;
            return true;
        case Step.End:
            break;
        }
        return false;
    }
}
