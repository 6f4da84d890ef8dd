using UnityEngine;
using System.Collections.Generic;

public class CollectionMonsterData : MonoBehaviour {

	private List<NetResultMonsterCollectionData> m_monsterDataList = new List<NetResultMonsterCollectionData>();
	public List<NetResultMonsterCollectionData> monsterDataList {
		get { return m_monsterDataList; }
		// The setter stores the given list reference and does not copy its entries.
		set { m_monsterDataList = value; }
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
