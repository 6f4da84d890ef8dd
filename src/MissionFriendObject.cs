/*
 * Caches the child objects of one friend entry in a mission friend list and exposes them
 * read-only, with a settable FriendData record for the entry. Awake walks fixed child names once:
 * the leader and friend icons under LeaderIconObj, the name, background and Status directly under
 * the root, and every stat label plus three skill labels under Status. Every getter returns null
 * until Awake has run, so callers fill these objects after that. Transform lookups give null for a
 * missing child, so a missing name makes Awake throw when .gameObject is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionFriendObject : MonoBehaviour
{
	//=========================================
	//変数宣言.
	//=========================================
	GameObject m_leaderIconObj = null; //!<「リーダー」のアイコン.
	/// <summary>
	/// Both icons are found under LeaderIconObj, not the root, so that parent must be resolved
	/// first in Awake.
	/// </summary>
	GameObject m_leaderIcon = null; //!<「リーダー」.
    GameObject m_friendIcon = null; //!<「フレンド」.
    GameObject m_userName = null; //!<ユーザーネーム.
	GameObject m_background = null; //!<背景.
    GameObject m_statusObj = null; //!<ステータス.
	/// <summary>
	/// These stat label and value objects are children of Status and are found through m_statusObj.
	/// </summary>
	GameObject m_attackText = null; //!<「こうげき」.
	GameObject m_attackValText = null; //!<こうげきの値.
	GameObject m_defenceText = null; //!<「ぼうぎょ」.
	GameObject m_defenceValText = null; //!<ぼうぎょの値.
	GameObject m_hpText = null; //!<「HP」.
	GameObject m_hpValText = null; //!<HPの値.
	
	/// <summary>
	/// Holds exactly three entries after Awake, in the order Skill1, Skill2, Skill3.
	/// </summary>
	List<GameObject> m_skillTextList = null; //!<「スキル」.
	/// <summary>
	/// Not filled by this class; it is assigned through friendData, and MissionFriendSort reads it
	/// to order entries.
	/// </summary>
	MissionNetworkData.FriendData m_friendData = null;

    //=========================================
    /*!
     * ゲッタープロパティ
    */
    //=========================================
    public GameObject leaderIconObj
    {
        get { return m_leaderIconObj; }
    }

    public GameObject leaderIcon
    {
        get { return m_leaderIcon; }
    }

    public GameObject friendIcon
    {
        get { return m_friendIcon; }
    }

    public GameObject userName
    {
        get { return m_userName; }
    }

    public GameObject background
    {
        get { return m_background; }
    }

    public GameObject statusObj
    {
        get { return m_statusObj; }
    }

    public GameObject attackText
    {
        get { return m_attackText; }
    }

    public GameObject attackValText
    {
        get { return m_attackValText; }
    }

    public GameObject defenceText
    {
        get { return m_defenceText; }
    }

    public GameObject defenceValText
    {
        get { return m_defenceValText; }
    }

    public GameObject hpText
    {
        get { return m_hpText; }
    }

    public GameObject hpValText
    {
        get { return m_hpValText; }
    }

    public List<GameObject> skillTextList
    {
        get { return m_skillTextList; }
    }

    //=========================================
    /*!
     * セッター/ゲッタープロパティ
    */
    //=========================================
    public MissionNetworkData.FriendData friendData
    {
        get { return m_friendData; }
        set { m_friendData = value; }
    }

    // Use this for initialization
    void Awake()
    {
        //「リーダー」のアイコン.
        m_leaderIconObj = gameObject.transform.FindChild("LeaderIconObj").gameObject;

        //「リーダー」.
        m_leaderIcon = m_leaderIconObj.transform.FindChild("LeaderIcon").gameObject;

        //「フレンド」.
        m_friendIcon = m_leaderIconObj.transform.FindChild("FriendIcon").gameObject;

        //ユーザーネーム.
        m_userName = gameObject.transform.FindChild("UserName").gameObject;

		//背景.
        m_background = gameObject.transform.FindChild("Background").gameObject;

        //ステータス.
        m_statusObj = gameObject.transform.FindChild("Status").gameObject;

		//「こうげき」.
		m_attackText = m_statusObj.transform.FindChild("Attack").gameObject;
		
		//こうげきの値.
		m_attackValText = m_statusObj.transform.FindChild("AttackVal").gameObject;
		
		//「ぼうぎょ」.
		m_defenceText = m_statusObj.transform.FindChild("Defence").gameObject;
		
		//ぼうぎょの値.
		m_defenceValText = m_statusObj.transform.FindChild("DefenceVal").gameObject;
		
		//「HP」.
		m_hpText = m_statusObj.transform.FindChild("HP").gameObject;
		
		//HPの値.
		m_hpValText = m_statusObj.transform.FindChild("HPVal").gameObject;
		
		m_skillTextList = new List<GameObject>();
		// i runs from 0 to 2 and i+1 forms the child name, so list index 0 holds Skill1 and index
		// 2 holds Skill3.
		for(int i = 0; i < 3; i++)
		{
			m_skillTextList.Add(m_statusObj.transform.FindChild("Skill"+(i+1)).gameObject);
		}
    }
	
	// Use this for initialization
	void Start() {

	}

	// Update is called once per frame
	void Update() {

	}
}
