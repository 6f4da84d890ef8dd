/*
 * Boss model controller that, on each state change, also drives its camera and shadow, toggles the
 * main UI and a named stage object, and restarts a per-state timer. Its own clips are registered
 * by name prefix, and the timer is compared with per-attack hit frames. Effect settings register
 * themselves here. Animation events added through AddAnimationCallback come back through
 * AnimationCallback, which invokes a method named by the event's string on the event's object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossChara : BossAnimationController {

  public BossChara () : base() {}


  //**************************************************
  [SerializeField] private BossAnmState m_anmNextStateSerialize;
  [SerializeField] private BossCamera m_bossCamera;
  private float m_animationStateTime;
  public BossCamera bossCamera{
    get{ return m_bossCamera; }
    set{ m_bossCamera = value; }
  }
  //**************************************************

  [SerializeField] private int m_hitTimingAt01;
  [SerializeField] private int m_hitTimingAt02;
  [SerializeField] private int m_hitTimingAt03;
  [SerializeField] private int m_hitTimingAt04;


  /// <summary>
  /// Converts the current attack state's hit frame to seconds by the target frame rate and compares
  /// it with the time since the last state change; 30 frames at 60 fps gives 0.5 s. Non-attack
  /// states use 0.
  /// </summary>
  public bool IsAfterHitTiming() {
    int[] hittimings = new int[(int)BossAnmState.MAX];
    hittimings[(int)BossAnmState.AT01] = m_hitTimingAt01;
    hittimings[(int)BossAnmState.AT02] = m_hitTimingAt02;
    hittimings[(int)BossAnmState.AT03] = m_hitTimingAt03;
    hittimings[(int)BossAnmState.AT04] = m_hitTimingAt04;

    float time = (float)hittimings [(int)anmState] / (float)Application.targetFrameRate;

    return (m_animationStateTime > time);
  }
  //*************************************************

  private static readonly string[] ANM_STATE_STARTS_NAME = new string[(int)BossAnmState.MAX] {
    string.Empty,
    "enter",
    "fw",
    "at_01",
    "at_02",
    "at_03",
    "at_04",
    "dmg_01",
    "dmg_02",
    "die",
  };

  [SerializeField] string m_enterHideStageName;
  GameObject m_stageObject;
  GameObject m_enterHideStageObject;

  //**************************************************
  //エフェクト
  List<BossEffectSetting> m_effectSettingList = new List<BossEffectSetting>();
  //シャドウ
  ShadowSetting m_shadow;

  //**************************************************

  public override void awake() {
    base.awake ();
  }

  public override void start () {
    base.start ();

    // Without an assigned camera, the BossCamera on the parent object is used.
    if (m_bossCamera == null) {
      m_bossCamera = gameObject.transform.parent.GetComponent<BossCamera>();
    }
    foreach (AnimationState state in refAnm) {
      string animName = state.name;
      for (int i = (int)BossAnmState.ENTER; i < (int)BossAnmState.MAX; ++i) {
        // Unlike the camera, plain prefixes are matched here, so "fw_loop" would go to FW; the
        // first matching state in enum order wins.
        if (animName.StartsWith (ANM_STATE_STARTS_NAME [i])) {
          AddAnimationName ((BossAnmState)i, animName);
          break;
        }
      }
    }
  }


  public override void update() {
    base.update ();
    m_animationStateTime += Time.deltaTime;
  }

  public override void SetAnimationState(BossAnmState state ) {

    // 演出時にUIが被ってたらすごく見にくいので非表示にする
    var mainui = SystemManager.Instance.GetSystemSceneInfo().GetLayerObject( SystemTask.SystemSceneInfo.ELayer.UI_MAIN );
    if( mainui != null ) {
      // The UI is hidden only for ENTER and DIE, and shown again for any other state.
      if( state == BossAnmState.ENTER || state == BossAnmState.DIE ) {
        mainui.SetActive(false);
      } else {
        mainui.SetActive(true);
      }
    }

    //登場シーンは背景は非表示にする
    if (m_stageObject == null) {
      Transform parent = transform.parent.parent;
      if (parent != null) {
        Transform root = parent.parent;
        if (root != null) {
          Transform stage = root.Find ("stage");
          if (stage != null) {
            m_stageObject = stage.gameObject;
          }
        }

      }
    }
    // The child to hide is searched under the stage by m_enterHideStageName, only until it has
    // been found once.
    if (m_enterHideStageObject == null && !string.IsNullOrEmpty(m_enterHideStageName) && m_stageObject != null) {
      Transform enterHide = m_stageObject.transform.Find (m_enterHideStageName);
      if (enterHide != null) {
        m_enterHideStageObject = enterHide.gameObject;
      }
    }
    if (m_enterHideStageObject != null) {
      if (state == BossAnmState.ENTER) {
        m_enterHideStageObject.SetActive (false);
      } else {
        m_enterHideStageObject.SetActive (true);
      }
    }

    // The camera and shadow are switched to the same state right after this object.
    base.SetAnimationState (state);
    if (m_bossCamera) {
      m_bossCamera.SetAnimationState (state);
    }

    if (m_shadow) {
      m_shadow.SetAnimationState (state);
    }

    // Reset last, so IsAfterHitTiming measures from this state change.
    m_animationStateTime = 0.0f;
  }
  //--------------------------
  //エフェクト----
  //--------------------------
  public bool IsEffectLoadExist() {
    foreach(BossEffectSetting e in m_effectSettingList) {
      if (e.IsLoadExist()) {
        return true;
      }
    }
    return false;
  }

  public void AddEffectSetting(BossEffectSetting e) {
    m_effectSettingList.Add (e);
  }

  //--------------------------
  //シャドウ----
  //--------------------------
  public bool IsShadowLoadExist() {
    if (m_shadow) {
      return m_shadow.IsLoadExist ();
    }
    return false;
  }

  public void SetShadow(ShadowSetting s) {
    m_shadow = s;
  }

  //---------------------------
  // イベント系統
  //---------------------------
  // 基本はキャラクタ内の登録専用。どこでも受け取れる
  public void AddAnimationCallback(string animName, AnimationEvent ev) {
    // Every event added here targets AnimationCallback on this object; the event is added to the
    // clip itself, so each call adds one more event.
    ev.functionName = "AnimationCallback";
    animation [animName].clip.AddEvent (ev);
  }
  /// <summary>
  /// Needs both the object and the method name; the public method named by stringParameter on the
  /// object's runtime type is invoked with the event itself, e.g. PlayParticle on a
  /// BossEffectSetting.
  /// </summary>
  public void AnimationCallback(AnimationEvent ev) {
    if (ev.objectReferenceParameter == null || ev.stringParameter == null) {
      return;
    }
    System.Type evRefParamType = ev.objectReferenceParameter.GetType ();
    System.Reflection.MethodInfo callback = evRefParamType.GetMethod( ev.stringParameter );
    callback.Invoke(ev.objectReferenceParameter, new object[] {ev});
    return;
  }
  //------------------------------------

}
