/*
 * Spawns a particle effect from a prefab and manages its lifetime through a shared
 * AnimationHandle. CreateParticle instantiates and optionally parents the copy, attaches this
 * controller, copies looping from the root ParticleSystem and returns the handle. Each frame,
 * Update stops the particles when the caller sets handle.end and holds a delayed start until its
 * time. It destroys the object once the particles report stopped, and sets handle.end itself. The
 * static stop and play helpers walk the whole hierarchy and are also used by
 * ModelEffectController.
 */
using UnityEngine;

/// パーティクルコントローラ
public class ParticleController : MonoBehaviour
{
	private bool m_stopRequest = false;
	private ParticleSystem m_particle = null;
	private AnimationHandle m_handle = null;
	private bool m_isStartTime = false;
	private System.DateTime m_startTime;

	public ParticleSystem particle{
		get{ return m_particle;	}
		set{ m_particle = value;	}
	}

	public AnimationHandle handle{
		get{ return m_handle;	}
		set{ m_handle = value;	}
	}

	public System.DateTime startTime{
		get{ return m_startTime;	}
		set{ m_startTime = value;	m_isStartTime = true;	}
	}

	public static AnimationHandle CreateParticle( GameObject original, GameObject parent = null, float startTime = 0 )
	{
		GameObject obj = UnityEngine.Object.Instantiate( original ) as GameObject;

		// 親子関係を考慮して、ポイント等を再設定
		if( parent != null )
		{
			Vector3 pos = obj.transform.localPosition;
			Quaternion rot = obj.transform.localRotation;
			Vector3 scl = obj.transform.localScale;
			// The local pose is saved and restored because reparenting keeps the world pose.
			obj.transform.parent = parent.transform;
			obj.transform.localPosition = pos;
			obj.transform.localRotation = rot;
			obj.transform.localScale = scl;
			Common.Utility.setLayerChild( obj, parent.layer );
		}

		ParticleController controller = obj.AddComponent<ParticleController>();
		controller.handle = new AnimationHandle();
		controller.handle.gameObj = obj;
		// Looping is read from the root's ParticleSystem and copied to the handle for the caller.
		controller.particle = obj.GetComponent<ParticleSystem>();
		controller.handle.isLoop = controller.particle.loop;

		obj.SetActive(true);
		
		if( startTime<0 )
		{
			// A negative startTime such as -0.5 sets the start to now plus 0.5 seconds; particles
			// and animations stay stopped until then.
			controller.startTime = System.DateTime.Now.AddSeconds( -startTime );
			EffectAnimStop(obj);
		}
		
		return controller.handle;
	}		

	// アニメーション類のストップ
	public static void EffectAnimStop( UnityEngine.GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		if (obj.particleSystem != null)
		{
			// Stop(false) affects only this system; the loop below visits each child itself, so
			// nested systems and animations are stopped too.
			obj.particleSystem.Stop(false);
		}
		if (obj.animation != null)
		{
			obj.animation.Stop();
		}

		UnityEngine.Transform t = obj.transform;
		int childCnt = t.GetChildCount();
		for (int i = 0; i < childCnt; i++)
		{
			UnityEngine.Transform child = t.GetChild(i);
			EffectAnimStop(child.gameObject);
		}
	}

	// アニメーション類の再生
	public static void EffectAnimPlay(UnityEngine.GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		if (obj.particleSystem != null)
		{
			// As in EffectAnimStop, Play(false) covers this object only, and the recursion below
			// handles its descendants.
			obj.particleSystem.Play(false);
		}
		if (obj.animation != null)
		{
			obj.animation.Play();
		}

		UnityEngine.Transform t = obj.transform;
		int childCnt = t.GetChildCount();
		for (int i = 0; i < childCnt; i++)
		{
			UnityEngine.Transform child = t.GetChild(i);
			EffectAnimPlay(child.gameObject);
		}
	}
	
	void Update()
	{
		if( m_particle != null )
		{
			// 再生中に停止要求したら止める
			if( m_stopRequest == false )
			{
				if( m_handle.end == true )
				{					
					m_particle.Stop();
					m_stopRequest = true;
					
					// Without killImmediate, emission stops now and the object is destroyed on a
					// later frame once isStopped is true.
					if( m_handle.killImmediate == true )
					{
						// その場で破棄する
						UnityEngine.Object.Destroy( m_particle );
						UnityEngine.GameObject.Destroy( this.gameObject );
						m_handle.end = true;
						m_particle = null;
						return;
					}
				}
			}

			// While a delayed start is pending and no stop is requested, the isStopped check is
			// skipped, so the held-stopped particles are not destroyed.
			if( m_isStartTime && m_stopRequest == false )
			{
				System.DateTime now = System.DateTime.Now;
				if( m_startTime<=now )
				{
					EffectAnimPlay(this.gameObject);
					m_isStartTime = false;
				}
			}
			else if( m_particle.isStopped )
			{
				// 停止したら破棄
				UnityEngine.GameObject.Destroy( this.gameObject );
				m_handle.end = true;
				m_particle = null;
			}
		}
		else
		{
			UnityEngine.GameObject.Destroy( this.gameObject );
			m_handle.end = true;
		}
	}
}
