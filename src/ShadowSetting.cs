/*
 * Attaches blob shadows to a boss model. Start validates the configured node list, finds the
 * BossChara through this object's parent and resolves each node name to a child of that model. It
 * then registers itself with the boss and requests the shadow prefab. Update polls that request
 * and, once it opens, instantiates one shadow per node under the boss, each driven by a
 * ShadowController that follows its node. IsLoadExist reports true while the request is pending,
 * SetAnimationState afterwards shows or hides every created shadow, and OnDestroy releases the
 * load handle.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShadowSetting : MonoBehaviour
{
	public enum Step
	{
		IDLE,
		LOAD_WAIT,
	}
	//影用ノード群
	[System.Serializable]
	private class ShadowNode
	{
		public string m_nodeName = string.Empty;
		public float m_defaultScale = 1.0f;
		public Color m_color = Color.black;
	}
	
	//影用ノード群
	[SerializeField]
	private ShadowNode[] m_node;
	//影の地面からの距離
	[SerializeField]
	private float m_defaultPosY;
	//影を消すアニメ
	[SerializeField]
	private BossAnmState[] m_hideAnmState;
	
	//影用ノード
	private GameObject[] m_nodes;
	
	//3Dモデル本体
	private BossChara m_bossChara;
	
	//影用プレハブ一時格納リスト
	private List<GameObject> m_shadowList = new	List<GameObject>();
	
	//ステップ
	private Step m_step;
	/// <summary>
	/// Handle of the shadow prefab request, polled in Update and released in OnDestroy when IsValid
	/// reports it.
	/// </summary>
	private SystemIO.UniqueID m_shadowLoadID;



	void Start()
	{
		//影用ノードが指定なしならdisableにして何もしない
		if(m_node == null || m_node.Length == 0)
		{
			this.gameObject.SetActive(false);
			return;
		}

		//BossCharaを取得
		//本クラスは必ずBossCharaの子にくっつくので、親から取得する
		m_bossChara = this.gameObject.transform.parent.gameObject.GetComponentInChildren<BossChara>();
		if(m_bossChara == null)
		{
			Debug.LogError("BossCharaがありません");
			this.gameObject.SetActive(false);
			return;
		}
		
		//ボスの3Dモデルを取得
		GameObject model = m_bossChara.gameObject;
		
		//影用ノードを取得(X・Z軸は追従するため、model自体になるのは不可)
		int nodeCount = m_node.Length;
		// m_nodes[i] holds the object found for m_node[i]; Update relies on this index pairing
		// when it configures each shadow.
		m_nodes = new GameObject[m_node.Length];
		for (int i = 0; i < nodeCount; ++i)
		{
			m_nodes[i] = Common.Utility.FindChildAll(model, m_node[i].m_nodeName);
		}
		
		//影のローダーを登録
		m_bossChara.SetShadow(this);
		//影プレハブの準備
		m_shadowLoadID = SystemManager.Instance.GetIO().RequestLoad("3DChara/shadow/shadow",EResourceDataType.PREFAB,EResourceLocation.ASSET_LIST);
		// Until the step leaves LOAD_WAIT, IsLoadExist returns true.
		m_step = Step.LOAD_WAIT;
	}
	void OnDestroy()
	{
		if(m_shadowLoadID.IsValid())
		{
			SystemManager.Instance.GetIO().Release(m_shadowLoadID);
		}
	}

	void Update()
	{
		switch(m_step)
		{
			case Step.IDLE:
				break;
			
			case Step.LOAD_WAIT:
				if(SystemManager.Instance.GetIO().GetRequestPhase(m_shadowLoadID) == SystemIO.ERequestPhase.OPEN)
				{
					//影プレハブが取得できてればインスタンス生成して影ノード分設置
					Object shadowPlefab = SystemManager.Instance.GetIO().GetPrefab(m_shadowLoadID);
					// A null prefab creates no shadows, but the step still moves to IDLE below, so
					// the load is not polled again.
					if(shadowPlefab != null)
					{
						int nodeCount = m_node.Length;
						for (int i = 0; i < nodeCount; ++i)
						{
							GameObject shadowObj = Instantiate(shadowPlefab) as GameObject;
							shadowObj.transform.parent = m_bossChara.gameObject.transform;
							Common.Utility.setLayerChild(shadowObj, m_bossChara.gameObject.layer);

							// The properties are assigned right after AddComponent, before Unity
							// runs the new controller's Start, which deactivates the shadow if obj
							// is still null.
							ShadowController shadowCtrl = shadowObj.AddComponent<ShadowController>();
							shadowCtrl.obj = m_nodes[i];
							shadowCtrl.defaultScale = m_node[i].m_defaultScale;
							shadowCtrl.defaultPosY = m_defaultPosY;
							shadowCtrl.defaultColor = m_node[i].m_color;
							m_shadowList.Add(shadowObj);
						}
					}
					
					m_step = Step.IDLE;
				}
				break;
		}
	}
	
	//影のロード中確認
	public bool IsLoadExist()
	{
		return (m_step == Step.LOAD_WAIT);
	}
	
	//影非表示処理
	public void SetAnimationState(BossAnmState state)
	{
		//非表示対象のアニメ状態なら非表示
		if(m_hideAnmState != null)
		{
			int stateMax = m_hideAnmState.Length;
			for(int i = 0; i < stateMax; ++i)
			{
				// The first matching state hides every shadow and returns; any other state, or a
				// null list, shows them all.
				if(m_hideAnmState[i] == state)
				{
					SetShadowActive(false);
					return;
				}
			}
		}
		
		//非表示対象のアニメ状態でなければ表示
		SetShadowActive(true);
	}
	
	private void SetShadowActive(bool flag)
	{
		int shadowCount = m_shadowList.Count;
		for(int i = 0; i < shadowCount; ++i)
		{
			m_shadowList[i].SetActive(flag);
		}
	}
}
