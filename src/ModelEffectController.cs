/*
 * Spawns an animated effect from a prefab and lets the caller control it through the returned
 * AnimationHandle. CreateEffect instantiates the prefab, optionally parents the copy, attaches
 * this controller and starts the named clip. Update then checks the shared handle each frame. The
 * caller sets handle.end to ask for a stop, and the controller sets it when it destroys the
 * object, so one flag carries both directions. A negative startTime delays playback using
 * ParticleController's recursive stop and play helpers.
 */
using UnityEngine;

public class ModelEffectController : MonoBehaviour
{
	private bool m_stopRequest = false;
	private Animation m_animation = null;
	private AnimationHandle m_handle = null;
	private bool m_isStartTime = false;
	private System.DateTime m_startTime;
	private string m_animName;

	public AnimationHandle handle{
		get{ return m_handle;	}
		set{ m_handle = value;	}
	}

	public System.DateTime startTime{
		get{ return m_startTime;	}
		set{ m_startTime = value;	m_isStartTime = true;	}
	}

	public string animName{
		get{ return m_animName;	}
		set{ m_animName = value;	}
	}

	public static AnimationHandle CreateEffect( GameObject original, string animName, GameObject parent = null, float startTime= 0 )
	{
		GameObject obj = UnityEngine.Object.Instantiate( original ) as GameObject;

		// 親子関係を考慮して、ポイント等を再設定
		if( parent != null )
		{
			Vector3 pos = obj.transform.localPosition;
			Quaternion rot = obj.transform.localRotation;
			Vector3 scl = obj.transform.localScale;
			// Assigning transform.parent keeps the world pose, so the prefab's local position,
			// rotation and scale are saved first and restored, placing the copy relative to the
			// parent.
			obj.transform.parent = parent.transform;
			obj.transform.localPosition = pos;
			obj.transform.localRotation = rot;
			obj.transform.localScale = scl;
			Common.Utility.setLayerChild( obj, parent.layer );
		}
			
		ModelEffectController controller = obj.AddComponent<ModelEffectController>();
		controller.handle = new AnimationHandle();

		obj.SetActive(true);

		if( obj.animation != null )
		{
			obj.animation.Play( animName );
			controller.animName = animName;
			
			// アニメーション開始時間をずらす
			if( startTime>0 )
			{
				// A positive value starts partway into the clip: startTime 2 sets the clip time to
				// 2 seconds.
				obj.animation[ animName ].time = startTime;
			}
			else if( startTime<0 )
			{
				// A negative value is a delay: -1.5 sets the start moment to now plus 1.5 seconds,
				// and the whole hierarchy is held stopped until Update reaches that moment.
				controller.startTime = System.DateTime.Now.AddSeconds( -startTime );
				ParticleController.EffectAnimStop(obj);
			}

			if( obj.animation.clip != null )
			{
				controller.handle.isLoop = (obj.animation.clip.wrapMode == WrapMode.Loop);
			}
			else
			{
				controller.handle.isLoop = (obj.animation.wrapMode == WrapMode.Loop);
			}
		}
	
		return controller.handle;
	}
	
	void Start()
	{
		// If no Animation is found here, the next Update destroys the object and sets handle.end.
		m_animation = this.gameObject.animation;
	}
	
	void Update()
	{
		if( m_animation != null )
		{
			// 再生中に停止要求したら止める
			if( m_stopRequest == false )
			{
				if( m_handle.end == true )
				{
					m_animation.Stop();
					m_stopRequest = true;
					
					// Without killImmediate the object survives this frame; the stopped animation
					// then fails isPlaying on a later Update and is destroyed there.
					if( m_handle.killImmediate == true )
					{
						UnityEngine.GameObject.Destroy( this.gameObject );
						m_handle.end = true;
						m_animation = null;
						return;
					}
				}
			}

			// While a delayed start is pending and no stop is requested, the isPlaying check is
			// skipped, so the held-stopped effect is not destroyed early.
			if( m_isStartTime && m_stopRequest == false )
			{
				System.DateTime now = System.DateTime.Now;
				if( m_startTime<=now )
				{
					ParticleController.EffectAnimPlay(this.gameObject);
					m_animation[ animName ].time = now.Subtract(m_startTime).Milliseconds/1000.0f;
					m_isStartTime = false;
				}
			}
			else if( !m_animation.isPlaying )
			{
				UnityEngine.GameObject.Destroy( this.gameObject );
				m_handle.end = true;
				m_animation = null;
			}
		}
		else
		{
			UnityEngine.GameObject.Destroy( this.gameObject );
			m_handle.end = true;
		}

	}
}
