/*
 * Drives a legacy Animation component through boss states, where each state owns an ordered list
 * of clip names that subclasses register with AddAnimationName. SetAnimationState resets to the
 * first clip of the new state and plays it with that state's fade time. Each update then starts
 * the next clip once the current one stops, and IsStateEnd turns true when the last clip has
 * stopped. Near the end of a clip, the local transform is captured and reapplied in LateUpdate for
 * two frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossAnimationController : MonoBehaviour {
  //**************************************************
  [SerializeField] private float m_motionFadeEnter;
  [SerializeField] private float m_motionFadeFw;
  [SerializeField] private float m_motionFadeAt01;
  [SerializeField] private float m_motionFadeAt02;
  [SerializeField] private float m_motionFadeAt03;
  [SerializeField] private float m_motionFadeAt04;
  [SerializeField] private float m_motionFadeDmg01;
  [SerializeField] private float m_motionFadeDmg02;
  [SerializeField] private float m_motionFadeDie;
  //**************************************************
  private BossAnmState m_anmState = BossAnmState.NONE;
  public BossAnmState anmState {
    get{ return m_anmState; }
  }

  private Animation m_refAnm;
  public Animation refAnm {
    get{ return m_refAnm; }
  }

  /// <summary>
  /// Index into the current state's clip list; the clip in use is
  /// m_anmNameList[state][m_anmSubState].
  /// </summary>
  private int 	m_anmSubState;
  private string m_anmName;
  private List<string>[] m_anmNameList;
  private Quaternion m_rotationHold;
  private Vector3 m_positionHold;
  /// <summary>
  /// Updates left during which LateUpdate keeps overwriting the local rotation and position with
  /// the held values.
  /// </summary>
  private int m_holdFrame;

  //************************************************
  void Awake() {
    awake();
  }

  //**************************************************
  void Start() {
    start();
  }
  /// <summary>
  /// Unity messages forward to lowercase virtual methods, so subclasses extend them by overriding.
  /// </summary>
  void Update() {
    update();
  }

  void LateUpdate() {
    if (m_holdFrame > 0) {
      transform.localRotation	= m_rotationHold;
      transform.localPosition	= m_positionHold;
    }
  }

  public virtual void awake() {
    m_refAnm = animation;
    // One list per enum value, indexed by the cast state, so every state below MAX has a list even
    // when no clip is added.
    m_anmNameList = new List<string>[(int)BossAnmState.MAX];
    for (int i = 0; i < (int)BossAnmState.MAX; ++i) {
      m_anmNameList[i] = new List<string>();
    }
    m_anmState = BossAnmState.NONE;
  }

  public virtual void start() {
  }

  public virtual void update() {
    if (m_holdFrame > 0) {
      m_holdFrame--;
    }
    else if (!string.IsNullOrEmpty (m_anmName)) {
      //ノイズ除去
      AnimationState anmState	= m_refAnm[m_anmName];
      AnimationClip clip = anmState.clip;
      // Window of frames treated as the clip's end: twice the frames one update spans, but at
      // least 2. With a 30 fps clip at 60 updates per second this is 1, raised to 2.
      float range = 2.0f * clip.frameRate * Time.deltaTime;
      if (range < 2.0f) {
        range = 2.0f;
      }
      // True when fewer than range frames remain, e.g. a 60-frame clip at frame 59 with range 2;
      // the pose is then frozen for two updates while the clip ends.
      if (anmState.time * clip.frameRate + range > clip.length * clip.frameRate) {
        m_rotationHold = transform.localRotation;
        m_positionHold = transform.localPosition;
        m_holdFrame = 2;
      }
    }
    //サブ状態をチェック
    if (!IsAnimationPlaying () && m_anmSubState < m_anmNameList [(int)m_anmState].Count - 1) {
      m_anmSubState++;
      m_anmName = m_anmNameList [(int)m_anmState] [m_anmSubState];
      AnimationPlay ();
    }
  }

  void AnimationPlay(float fade = 0.0f) {
    if (!string.IsNullOrEmpty (m_anmName)) {
      if (fade > 0.0f) {
        m_refAnm.CrossFade (m_anmName, fade);
      } else {
        m_refAnm.Play(m_anmName);
      }
    }
  }

  public bool IsAnimationPlaying() {
    if (!string.IsNullOrEmpty (m_anmName)) {
      return m_refAnm.IsPlaying(m_anmName);
    }
    return false;
  }

  public bool IsStateEnd() {
    if (!IsAnimationPlaying () && m_anmSubState >= m_anmNameList [(int)m_anmState].Count - 1) {
      return true;
    }
    return false;
  }

  public void AddAnimationName(BossAnmState state , string name) {
    m_anmNameList[(int)state].Add (name);
  }

  public virtual void SetAnimationState(BossAnmState state) {
    // The NONE entry stays 0, so switching to NONE plays without a crossfade.
    float[] fadetimes = new float[(int)BossAnmState.MAX];
    fadetimes[(int)BossAnmState.ENTER] = m_motionFadeEnter;
    fadetimes[(int)BossAnmState.FW] = m_motionFadeFw;
    fadetimes[(int)BossAnmState.AT01] = m_motionFadeAt01;
    fadetimes[(int)BossAnmState.AT02] = m_motionFadeAt02;
    fadetimes[(int)BossAnmState.AT03] = m_motionFadeAt03;
    fadetimes[(int)BossAnmState.AT04] = m_motionFadeAt04;
    fadetimes[(int)BossAnmState.DMG01] = m_motionFadeDmg01;
    fadetimes[(int)BossAnmState.DMG02] = m_motionFadeDmg02;
    fadetimes[(int)BossAnmState.DIE] = m_motionFadeDie;

    m_anmSubState = 0;
    m_anmState = state;
    // A state with no registered clips falls back to the first clip of FW.
    if (m_anmNameList [(int)m_anmState].Count == 0) {
      m_anmName = m_anmNameList [(int)BossAnmState.FW] [0];
      AnimationPlay (fadetimes [(int)state]);
    } else {
      m_anmName = m_anmNameList [(int)m_anmState] [m_anmSubState];
      AnimationPlay (fadetimes [(int)state]);
    }
  }

}
