/*
 * Holds the present box entries as server dictionaries, along with the number of receivable
 * monsters, and offers index-based reads, edits and removal. NetResultPresentBoxData replaces both
 * from a completed request. SetPlayerCharaList updates the global character list only when the
 * result carries one.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPagePresentBoxMenu : MonoBehaviour
{
    private int						m_receivableMonsterCount = 0;
	private List<Dictionary<string,object> >	m_presentBoxList = new List<Dictionary<string,object> >();

	void Awake()
	{
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnDestroy ()
	{
	}

	public List<Dictionary<string,object> > GetPresentBoxList()
	{
		return	m_presentBoxList;
	}

	public int GetPresentBoxCount()
	{
		return	m_presentBoxList.Count;
	}

	public Dictionary<string,object> GetPresentBoxData(int index)
	{
		// An out-of-range index throws ArgumentOutOfRangeException, and so do the edit and removal
		// methods.
		return	m_presentBoxList[index];
	}

	public void AddPresentBoxDataParam(int index, string key, object value)
	{
		// Adds the key or overwrites it on the entry at that index.
		m_presentBoxList[index][key] = value;		
	}

	public void RemovePresentBoxData(int index)
	{
		m_presentBoxList.RemoveAt(index);		
	}

	public int GetReceivableMonsterCount()
	{
		return	m_receivableMonsterCount;
	}

	public void SetReceivableMonsterCount(int count)
	{
		m_receivableMonsterCount = count;
	}

	public void NetResultPresentBoxData(NetworkRequestGeneral request)
	{
		var list = request.GetResult().GetObject<List<Dictionary<string,object> > >("list");
		NetReqParam.ClearCache();
        SetReceivableMonsterCount(request.GetResult().GetInt("receivable_monster_count"));
		// Clearing empties any list previously handed out by GetPresentBoxList before the field
		// switches to the server's list.
		m_presentBoxList.Clear();
		m_presentBoxList = list;
	}

	public void SetPlayerCharaList(NetworkRequestGeneral request)
	{
		if (request.GetResult().IsKey("monsters_list")) {
			Common.GlobalWork.SetPlayerCharaList(request.GetResult().GetObject<List<CharaData>>("monsters_list"));
		}
	}

    /// <summary>
    /// Wraps the raw object in a JsonTable and converts it into a CharaData.
    /// </summary>
    public CharaData GetCharaData(object data)
    {
        var jObj = new JsonTable(data);
        return  jObj.ConvertObject<CharaData>();
    }
}
