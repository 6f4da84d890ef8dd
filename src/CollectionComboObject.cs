/*
 * Caches references to the child objects of one combo entry so that callers can reach them through
 * read-only properties without searching the hierarchy again. Every lookup runs once in Awake, so
 * each property is null until Awake has run on this object. The background, name, selection image
 * and icon sit directly under this object. Attack, defence and HP each form a group under
 * StatusObject, and each group holds an icon and a value object.
 */
using UnityEngine;

public class CollectionComboObject : MonoBehaviour {
	private GameObject	m_comboBackground;
	public GameObject comboBackground { get { return m_comboBackground; } }
	private GameObject	m_comboName;
	public GameObject comboName { get { return m_comboName; } }
	private GameObject	m_comboSelectImage;
	public GameObject comboSelectImage { get { return m_comboSelectImage; } }
	private GameObject	m_comboIconImage;
	public GameObject comboIconImage { get { return m_comboIconImage; } }

	// ここに数値関連のステータスUIを追加
	private GameObject	m_statusObj;
	public GameObject statusObj { get { return m_statusObj; } }
	private GameObject	m_attackObj;
	public GameObject attackObj { get { return m_attackObj; } }
	private GameObject	m_attackIconImage;
	public GameObject attackIconImage { get { return m_attackIconImage; } }
	private GameObject	m_attackText;
	public GameObject attackText { get { return m_attackText; } }
	private GameObject	m_defenceObj;
	public GameObject defenceObj { get { return m_defenceObj; } }
	private GameObject	m_defenceIconImage;
	public GameObject defenceIconImage { get { return m_defenceIconImage; } }
	private GameObject	m_defenceText;
	public GameObject defenceText { get { return m_defenceText; } }
	private GameObject	m_hpObj;
	public GameObject hpObj { get { return m_hpObj; } }
	private GameObject	m_hpIconImage;
	public GameObject hpIconImage { get { return m_hpIconImage; } }
	private GameObject	m_hpText;
	public GameObject hpText { get { return m_hpText; } }


	void Awake () {
		// Transform.FindChild returns null for a name it cannot find, so a renamed or absent child
		// makes .gameObject throw here and leaves every later field unassigned.
		m_comboBackground = this.gameObject.transform.FindChild( "ComboBackground" ).gameObject;
		m_comboName = this.gameObject.transform.FindChild( "ComboName" ).gameObject;
		m_comboSelectImage = this.gameObject.transform.FindChild( "ComboSelect" ).gameObject;
		m_comboIconImage = this.gameObject.transform.FindChild( "ComboIconImage" ).gameObject;

		m_statusObj = this.gameObject.transform.FindChild( "StatusObject" ).gameObject;
		// Each nested lookup searches from the parent cached on an earlier line, so a group object
		// must be resolved before its icon and value children, and this order cannot be swapped.
		m_attackObj = m_statusObj.transform.FindChild( "AttackObject" ).gameObject;
		m_attackIconImage = m_attackObj.transform.FindChild( "AttackIconImage" ).gameObject;
		m_attackText = m_attackObj.transform.FindChild( "AttackValue" ).gameObject;
		m_defenceObj = m_statusObj.transform.FindChild( "DefenceObject" ).gameObject;
		m_defenceIconImage = m_defenceObj.transform.FindChild( "DefenceIconImage" ).gameObject;
		m_defenceText = m_defenceObj.transform.FindChild( "DefenceValue" ).gameObject;
		m_hpObj = m_statusObj.transform.FindChild( "HPObject" ).gameObject;
		m_hpIconImage = m_hpObj.transform.FindChild( "HPIconImage" ).gameObject;
		m_hpText = m_hpObj.transform.FindChild( "HPValue" ).gameObject;
	}

	// Use this for initialization
	void Start () {
	
	}
}
