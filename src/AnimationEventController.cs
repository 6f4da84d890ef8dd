/*
 * Plays sound effects and particles named by animation events, and preloads what those events
 * refer to. AddRefEventList collects the string parameters of PlayParticle and PlaySe events, and
 * RequestLoadObject turns them into load requests and returns their ids. PlayParticle instantiates
 * a cached or newly fetched prefab, and Update destroys spawned particle objects once they stop.
 */
using System.Collections.Generic;
using UnityEngine;
using UniqueID = SystemIO.UniqueID;
using ERequestPhase = SystemIO.ERequestPhase;

public class AnimationEventController : MonoBehaviour
{
	class PrefabsObject
	{
		GameObject m_obj;
		UniqueID m_uid;
	}

	class PlayParticleObject
	{
		public GameObject m_obj;
		public ParticleSystem m_particle;
	}

	List<string> m_refParticleEventList = new List<string>();
	List<string> m_refSeEventList = new List<string>();
	Dictionary<string , GameObject> m_particlePrefabs = new Dictionary<string, GameObject> ();
	List<PlayParticleObject> m_playParticleList = new List<PlayParticleObject>();

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () {
		// Removing an item invalidates the foreach enumerator, hence the break: at most one
		// stopped particle is destroyed per frame, and looping systems are never removed here.
		foreach (PlayParticleObject pass in m_playParticleList) {
			if (pass.m_particle.loop) {
				continue;
			}
			if (pass.m_particle.isStopped) {
				GameObject.Destroy (pass.m_obj);
				m_playParticleList.Remove (pass);
				break;
			}
		}
	}
	public void PlaySe(string SePath)
	{
		if( Common.GlobalWork.userData.m_option.m_seMute )
		{
			return;
		}

		SoundManager sm = SystemManager.Instance.GetSoundManager ();
		// PlaySE returns null only when SE is muted or the same path already started this frame;
		// with mute checked above, the warning marks a repeat within one frame.
		if( sm.PlaySE( SePath ) == null )
		{
			Debug.LogWarning("SE Not Open " + SePath);
			return;
		}
	}

	public void PlayParticle(string ParticlePath)
	{
		GameObject prefabObj;
		
		// A prefab is cached per path after its first successful lookup, so the loader is queried
		// only on the first play of each path. A path that is not yet open is skipped and not
		// cached.
		if (!m_particlePrefabs.TryGetValue (ParticlePath, out prefabObj))
		{
			SystemIO io = SystemManager.Instance.GetIO();
			var uid = io.GetUid(ParticlePath);

			if (io.GetRequestPhase (uid) != ERequestPhase.OPEN) {
				Debug.LogWarning("Particle Not Open " + ParticlePath);
				return;
			}

			prefabObj = io.GetPrefab(uid) as GameObject;

			m_particlePrefabs[ParticlePath] = prefabObj;
		}

		PlayParticleObject newObj = new PlayParticleObject ();

		newObj.m_obj = (GameObject.Instantiate(prefabObj) as GameObject);
		newObj.m_particle = newObj.m_obj.GetComponent<ParticleSystem> ();
		
		m_playParticleList.Add (newObj);
	}

	public List<UniqueID> RequestLoadObject()
	{
		List<UniqueID> result = new List<UniqueID> ();

		foreach (string one in m_refParticleEventList)
		{
			var uid = SystemManager.Instance.GetIO ().RequestLoad (one, EResourceDataType.PREFAB, EResourceLocation.ASSET_LIST, false);

			result.Add (uid);
		}

		// SE loads are requested only while SE is unmuted, so when muted the returned list holds
		// only particle ids.
		if (!Common.GlobalWork.userData.m_option.m_seMute) {
			foreach (string one in m_refSeEventList)
			{
				Debug.Log ("Load Sound " + one);
				var uid = SystemManager.Instance.GetIO ().RequestLoad (one, EResourceDataType.SOUND, EResourceLocation.ASSET_LIST, false);

				result.Add (uid);
			}
		}

		return result;
	}

	public void ClearRefEventList()
	{
		m_refParticleEventList.Clear ();
		m_refSeEventList.Clear ();
	}

	public void AddRefEventList(AnimationEvent ev)
	{
		// Events with any other function name are ignored, and a duplicate parameter is added
		// again, giving a duplicate load request.
		switch (ev.functionName) {
		case "PlayParticle":
			m_refParticleEventList.Add(ev.stringParameter);
			break;
		case "PlaySe":
			m_refSeEventList.Add(ev.stringParameter);
			break;
		default:
			break;
		}
	}
}
