/*
 * Holds paging settings and builds collection request objects from them, then hands back their
 * results. The setters are write-only. Each Request call reads the current settings and replaces
 * the previous request. The matching Get call reads from whichever request was built last, so
 * Request must be called first or the field is still null when it is dereferenced.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionNetwork : MonoBehaviour {
	int m_startIndex;
	int m_dataNum;
	tribeId m_attribute;

	NetReqTitleCollectionData m_collectionTitleObj = null;
	NetReqMonsterCollectionData m_collectionMonsterObj = null;
	NetReqComboCollectionData m_collectionComboObj = null;

	public int startIndex {
		set {
			m_startIndex = value;
		} 
	}
	public int dataNum {
		set {
			m_dataNum = value;
		}
	}
	public int attribute {
		set {
			m_attribute = (tribeId)value;
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void RequestCollectionTitle()
	{
		m_collectionTitleObj = new NetReqTitleCollectionData();
	}
	public List<NetResultTitleCollectionData> GetCollectionTitleResult()
	{
		return m_collectionTitleObj.GetResult();
	}

	public void RequestCollectionMonster()
	{
		// The start index, count and attribute are passed in as values now, so changing them
		// through the setters later does not alter this request.
		m_collectionMonsterObj = new NetReqMonsterCollectionData( m_startIndex, m_dataNum, (int)m_attribute );
	}
	public List<NetResultMonsterCollectionData> GetCollectionMonsterResult()
	{
		return m_collectionMonsterObj.GetResult();
	}
	public string GetCollectionMonsterCollectedCount() {
		return m_collectionMonsterObj.GetResultCollectedCount().ToString();
	}

	public void RequestCollectionCombo()
	{
		m_collectionComboObj = new NetReqComboCollectionData( m_startIndex, m_dataNum );
	}
	public NetResultComboCollectionData GetCollectionComboResult()
	{
		return m_collectionComboObj.GetResult();
	}
}
