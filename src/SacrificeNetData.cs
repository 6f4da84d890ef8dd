/*
 * Holds a base character ID and a list of material IDs and issues three network requests from
 * them: expected parameters, cost bonus rate, and the sacrifice itself. Each Request method stores
 * a newly created request object, and the matching Get method reads from that object. A Get call
 * made before its Request therefore throws a NullReferenceException.
 */
using UnityEngine;
using System.Collections.Generic;

public class SacrificeNetData : MonoBehaviour {
	private string						m_sacrificeId = null;			// 合成ベースのモンスター
	private List<string>				m_materialIdList = new List<string>();			// 合成するモンスター

	private NetReqSacrificeExpectedParameter m_sacrificeExpectedObj = null;		// 強化予測値取得
	private NetReqSacrificeCostBonusRate	m_sacrificeCostBonusRateObj = null;// 合成ボーナス取得
	private NetReqSacrifice					m_sacrificeResultObj = null;		// 合成(結果)

	/// <summary>
	/// Returns the live list, so callers add material IDs to it directly; this same list instance
	/// is passed to the expected-parameter and sacrifice requests.
	/// </summary>
	public List<string> materialIdList
	{
		get
		{
			return m_materialIdList;
		}
	}

	/// <summary>
	/// Write-only; if it is not set before a request, the request is built with null.
	/// </summary>
	public string sacrificeId
	{
		set
		{
			m_sacrificeId = value;
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	// ----------------------------------------------------

	// 強化予測値の通信要求
	public void RequestSacrificeExpected ()
	{
		m_sacrificeExpectedObj = new NetReqSacrificeExpectedParameter (m_sacrificeId, m_materialIdList);
	}
	
	// 強化予測の結果
	public NetworkResultSacrificeExpectedParameter GetSacrificeExpectedResult()
	{
		return m_sacrificeExpectedObj.GetResult ();
	}

	// ----------------------------------------------------

	// 合成ボーナスの通信要求
	public void RequestSacrificeCostBonusRate ()
	{
		// This request takes neither the base ID nor the material list.
		m_sacrificeCostBonusRateObj = new NetReqSacrificeCostBonusRate ();
	}
	
	// 合成ボーナスの結果
	public int GetSacrificeCostBonusRateResult()
	{
		return m_sacrificeCostBonusRateObj.GetResultCostBonusRate ();
	}

	// ----------------------------------------------------

	// 合成モンスターの確定
	public void RequestSacrificeResult ()
	{
		m_sacrificeResultObj = new NetReqSacrifice (m_sacrificeId, m_materialIdList);
	}
	
	// 合成の結果
	public NetworkResultSacrifice GetSacrificeResultResult()
	{
		return m_sacrificeResultObj.GetResult ();
	}

}
