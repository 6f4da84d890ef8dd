/*
 * Runs a per-frame step machine that waits, requests an animation clip through the SystemManager
 * IO, and polls until it is ready. Step 0 passes one frame. Step 1 counts frames and then waits on
 * the download queue. Step 2 issues the request. Step 3 polls its phase. Step 4 idles.
 */
using UnityEngine;
using static SystemIO;

public class TestEffAnim : MonoBehaviour {
	private UniqueID m_loadId;
	private int m_step;
	private int	m_cnt;
	
	// Use this for initialization
	void Start () {
		SystemManager sysMng = SystemManager.Instance;
		sysMng.IsSystemStart();
		Debug.Log("Start");
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_step){
		case	0 :
			m_step++;
			break;
		case	1 :
			// Step 1 lasts at least ten frames. After that it stays put until DownLoadRequestExist
			// returns true.
			if(m_cnt < 10){
				m_cnt++;
				break;
			}
			if( !SystemManager.Instance.GetIO().DownLoadRequestExist() ) break;
			m_step++;
			break;
		case	2 :
			Debug.Log("Update");
			string path = "UIData/prefab/00/anim_DLgauge";
			SystemManager sysMng = SystemManager.Instance;
			m_loadId = sysMng.GetIO().RequestLoad(path , EResourceDataType.ANIMATION_CLIP , EResourceLocation.ASSET_LIST , false );
			m_step++;
			break;
		case	3 :
			// FadeIn with zero time is called for FadeType values 0 through 3 on every frame spent
			// in step 3, not just once.
			for(int i = 0;i < 4;i++){
				SystemManager.Instance.FadeIn((FadeType)i , 0.0f);
			}
			SystemManager sysMng1 = SystemManager.Instance;
			ERequestPhase phase = sysMng1.GetIO().GetRequestPhase(m_loadId);
			// The id saved in step 2 is polled here. The step advances once the phase is OPEN,
			// even if the returned clip is null.
			if(phase == ERequestPhase.OPEN){
				AnimationClip ani = SystemManager.Instance.GetIO().GetAnimationClip(m_loadId);
				if(ani != null){
					Debug.Log("get AnimationClip");
				}
				m_step++;
			}
			break;
		case	4 :
			break;
		}
	}
}
