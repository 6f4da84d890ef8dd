/*
 * Spawns effect prefabs in time with one named boss clip. On Start it finds the sibling BossChara,
 * registers with it, and requests every effect prefab. It also adds animation events to the clip:
 * one per effect, half a second before that effect's start frame, and one stop event at the clip's
 * end. When an event fires, PlayParticle takes the loaded prefab, spawns a model or particle
 * effect under the chosen node with the time already elapsed, and applies the effect's kill rules.
 * Tracked looping effects end on the stop event or when Update sees the clip stopped, and
 * OnDestroy releases the load requests.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

//===========================================================================
/// <summary>
/// モデル用エフェクトセット.
/// </summary>
public class BossEffectSetting : MonoBehaviour {
  //==========================================================================
  /// <summary>機能停止情報</summary>
  [System.Serializable]
  public class KillSetting {
    /// <summary>即機能停止</summary>
    public bool m_immediateKill;
    /// <summary>親アニメーション終了時に機能停止</summary>
    public bool m_killAtEndOfParent = true;
    /// <summary>指定フレームに機能停止</summary>
    public float m_killTime = -1.0f;
  }
  //==========================================================================
  /// <summary>エフェクトイベント</summary>
  [System.Serializable]
  public class EffectEvent {
    /// <summary>エフェクトパス名</summary>
    public string m_effeftPath;
    /// <summary>アニメーション名</summary>
    public string m_animationName;
    /// <summary>モデルか否か</summary>
    public bool m_model;
    /// <summary>開始時間</summary>
    public float m_startTime;
    /// <summary>親ノード名</summary>
    public string m_parentObjectName;
    /// <summary>機能停止情報</summary>
    public KillSetting m_killSetting;
  }

  //==========================================================================
  const float CALLBACK_PRETIME = 0.5f;
  //==========================================================================
  BossChara m_bossChara;		//boss
  /// <summary>アニメーション名</summary>
  [SerializeField] string m_bossAnimName;

	/// <summary>
	/// Pairs each effect's load request with its prefab, which is fetched on first play; as a
	/// struct held in an array, its fields are set in place through m_resource[i].
	/// </summary>
	struct ResourceObject {
		public SystemIO.UniqueID m_uid;	///< UniqueID of resource
		public GameObject m_original;		///< DeepCopy's Reference
	};
  /// <summary>
  /// Stays null until RequestLoadObject, which sizes it to match m_effectEvent index for index.
  /// </summary>
  ResourceObject[] m_resource = null;
  //==========================================================================
  /// <summary>初期エフェクトイベント</summary>
  [SerializeField] EffectEvent[] m_effectEvent = new EffectEvent[1];

  /// <summary>
  /// Maps node names to objects that effects attach to; it holds the boss object under its own
  /// name, plus each named node that was found.
  /// </summary>
  Dictionary<string, GameObject> m_parentObject = new Dictionary<string, GameObject>();
  /// <summary>
  /// Holds only looping effects that are set to end with the parent, so that StopParticle can end
  /// them.
  /// </summary>
  List<AnimationHandle> m_effectList = new List<AnimationHandle>();

  //==========================================================================
  private float m_frameRate = 30.0f;
  /// <summary>
  /// Clip length in seconds, used to wrap the play time; it stays 1, and the frame rate 30, until
  /// Start reads the clip.
  /// </summary>
  private float m_length = 1.0f;

  //==========================================================================
  void Start () {
    // The BossChara is searched for under this object's parent, so the setting must sit beside the
    // boss model.
    m_bossChara = transform.parent.gameObject.GetComponentInChildren<BossChara>();
    if (m_bossChara == null) {
      Debug.LogError("BossCharaがみつかりません");
      return;
    }

    m_bossChara.AddEffectSetting( this );		//ブレンドシェイプ開始用

    RequestLoadObject();

    UnityEngine.Animation animation = m_bossChara.animation;
    AnimationState animationState = animation [m_bossAnimName];
    m_frameRate = animationState.clip.frameRate;
    m_length = animationState.length;
    //イベントを登録する・・
    for (int i = 0; i < m_effectEvent.Length; ++i) {
      AnimationEvent ev = new AnimationEvent ();
      ev.objectReferenceParameter = this;
      ev.stringParameter = "PlayParticle";
      ev.intParameter = i;
      // Start times are in frames: 45 frames at 30 fps is 1.5 s, so the event fires at 1.0 s. The
      // result is then kept between 0 and the clip length.
      ev.time = m_effectEvent[i].m_startTime / m_frameRate - CALLBACK_PRETIME;//開始の0.5秒前に呼ぶ
      if (ev.time > animationState.clip.length) {
        ev.time = animationState.clip.length;
      }
      if (ev.time < 0.0f) {
        ev.time = 0.0f;
      }
      m_bossChara.AddAnimationCallback (m_bossAnimName, ev);
    }

    //stopイベントを登録する・・
    AnimationEvent ev2 = new AnimationEvent ();
    ev2.objectReferenceParameter = this;
    ev2.stringParameter = "StopParticle";
    Debug.Log ("Length = " + animationState.clip.length);
    // The stop event sits at the end of the clip, so the tracked looping effects end when the clip
    // reaches its end.
    ev2.time = animation [m_bossAnimName].length;
    m_bossChara.AddAnimationCallback (m_bossAnimName, ev2);
    //--

    // 親オブジェクト取得
    GameObject go = m_bossChara.gameObject;
    // The boss object is registered under its own name, so an effect that names it attaches there.
    m_parentObject[go.name] = go;
    // エフェクトイベントが張り付くノードを探す
    foreach( EffectEvent event_element in m_effectEvent ) {
      if( event_element.m_parentObjectName != null
          && event_element.m_parentObjectName != string.Empty
          && !m_parentObject.ContainsKey( event_element.m_parentObjectName )
      ) {
        // Each distinct name is searched once among the boss's descendants; a name that is not
        // found logs an error, and the effect later falls back to the boss object.
        GameObject parentObj = Utility.FindChildAll( go, event_element.m_parentObjectName );
        if( parentObj != null )
        {
          m_parentObject[event_element.m_parentObjectName] = parentObj;
        }
        else
        {
          Debug.LogError( this.gameObject.name + " parentObjectName:" + event_element.m_parentObjectName + "がみつかりません" );
        }
      }
    }//-----------------------
  }
  //--------------------
  void Update() {
    // Ends the tracked effects if the clip stops before its stop event has fired.
    if (m_effectList.Count > 0) {//残ってたら消す
      if (!m_bossChara.animation.IsPlaying (m_bossAnimName)) {
        StopParticle ();
      }
    }
  }
  void OnDestroy() {
    //解除したげないと！
    var io = SystemManager.Instance.GetIO();
		if( m_resource != null ) {
			for( int i=0; i<m_resource.Length; ++i ) {
        io.Release (m_resource[i].m_uid,true);
      }
			m_resource = null;
		}
  }

  //--------------------
  public void RequestLoadObject() {
		// Requests are made at most once; later calls return at once.
		if( m_resource != null ) {	return;	}
		m_resource = new ResourceObject[m_effectEvent.Length];
		for( int i=0; i<m_effectEvent.Length; ++i )
		{
			m_resource[i].m_uid = SystemManager.Instance.GetIO().RequestLoad( "Effect/"+m_effectEvent[i].m_effeftPath, EResourceDataType.PREFAB, EResourceLocation.ASSET_LIST );
		}
  }
  //--------------------
  public bool IsLoadExist() {
		// True while at least one request has not reached OPEN; false before any request is made,
		// or once every request is open.
		if( m_resource == null ) { return false; }
		for( int i=0; i<m_effectEvent.Length; ++i )
		{
			if( SystemManager.Instance.GetIO().GetRequestPhase( m_resource[i].m_uid ) != SystemIO.ERequestPhase.OPEN ) {
        return true;
      }
		}
    return false;
  }
  //--------------------
  public void StopParticle( AnimationEvent ev ) {
    StopParticle ();
  }
  //--------------------
  void StopParticle() {
    if (m_effectList.Count > 0) {
      foreach( AnimationHandle handle in m_effectList ){
        // Each handle is only marked to end; the list is then emptied, so no handle is marked
        // twice.
        handle.end = true;
      }
      m_effectList.Clear ();
    }
  }
  //--------------------
  public void PlayParticle( AnimationEvent ev ) {
    // Index into m_effectEvent and m_resource, set in Start when the event was made.
    int effectEventIndex = ev.intParameter;
    // The prefab is fetched on first play. If its request is not open yet, this play is skipped
    // with a warning, and the next event tries again.
    if( m_resource[effectEventIndex].m_original == null ) {
      SystemIO io = SystemManager.Instance.GetIO();
      SystemIO.UniqueID uid = m_resource[effectEventIndex].m_uid;

      if( io.GetRequestPhase( uid ) != SystemIO.ERequestPhase.OPEN ) {
        Debug.LogWarning( "Particle Not Open " + m_effectEvent[effectEventIndex].m_effeftPath );
        return;
      }
      m_resource[effectEventIndex].m_original = io.GetPrefab (uid) as GameObject;
    }

    //親ノードをとる
    GameObject parent = null;
    // A missing name or a name not in the map falls back to the boss object.
    if( m_effectEvent[effectEventIndex].m_parentObjectName == null || !m_parentObject.TryGetValue( m_effectEvent[effectEventIndex].m_parentObjectName, out parent ) ) {
      parent = null;
    }
    if( parent == null ) {
      parent = m_bossChara.gameObject;
    }

    float animationTimeMax = m_length;
    float animationTime = m_bossChara.animation [m_bossAnimName].time;
    // Wraps a looping clip's time into one length: a length of 2 s and a time of 5.3 s give
    // quotient 2 and 1.3 s.
    if (animationTime > animationTimeMax) {
      int quotient = (int)(animationTime / animationTimeMax);
      animationTime -= animationTimeMax * quotient;
    }
    // Seconds the effect is past its start; this is negative when the event fires early, e.g. 1.0
    // s of play time minus a 1.5 s start gives -0.5.
    float time = animationTime - m_effectEvent[effectEventIndex].m_startTime / m_frameRate;
    Debug.Log ("startTime:" + time);
    AnimationHandle handle;
    if( m_effectEvent[effectEventIndex].m_model ) {
      //モデルならアニメを再生するコントローラ
      handle = ModelEffectController.CreateEffect (m_resource [effectEventIndex].m_original, m_effectEvent [effectEventIndex].m_animationName, parent, time);
    } else {
      handle = ParticleController.CreateParticle (m_resource[effectEventIndex].m_original, parent,time);
    }
    //機能停止情報を生成
    //即 親が消えたら・・ ある時刻まで

    if (m_effectEvent [effectEventIndex].m_killSetting.m_immediateKill) {
      handle.killImmediate = true;
    }

    // Only looping handles are tracked here; other handles are not kept in the list.
    if (m_effectEvent[effectEventIndex].m_killSetting.m_killAtEndOfParent && handle.isLoop) {
      m_effectList.Add (handle);
    }
    if (m_effectEvent [effectEventIndex].m_killSetting.m_killTime > 0) {
      AnimationAutoKillTimer timer = this.gameObject.AddComponent<AnimationAutoKillTimer> ();
      timer.handle = handle;
      // The kill time is converted from frames and measured from now: 90 frames at 30 fps with
      // time -0.5 gives 3.5 s.
      timer.time = m_effectEvent [effectEventIndex].m_killSetting.m_killTime / m_frameRate - time;
    }
    
  }





}//====class BossEffectSetting=========
