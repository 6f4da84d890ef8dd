/*
 * Caches references to named child objects of a mission dungeon UI item when it wakes, and exposes
 * them as read-only properties. It also sizes the inner progress bar to a given fraction. Awake
 * looks up ReturnIcon, QuestProgress and ProgressBarObj before their own children. Every named
 * child must exist: if a lookup finds nothing, reading .gameObject on the null result throws.
 */
using UnityEngine;

public class MissionDungeonObject : MonoBehaviour
{
	private GameObject m_dungeonImage;
	private GameObject m_dungeonName;
	private GameObject m_dungeonNameBackground;
	private GameObject m_eventAreaBanner;
	private GameObject m_returnIcon;
	private GameObject m_returnImage;
	private GameObject m_returnText;
	private GameObject m_labyrinthPw;
	private GameObject m_questObj;
	private GameObject m_questText;
	private GameObject m_questBackground;
	private GameObject m_progressBarObj;
	private GameObject m_progressBarFrame;
	private GameObject m_progressBar;
	private GameObject m_questProgressText;

	public GameObject dungeonImage			{ get{ return m_dungeonImage;} } 
	public GameObject dungeonName			{ get{ return m_dungeonName;} }
	public GameObject dungeonNameBackground	{ get{ return m_dungeonNameBackground;} }
	public GameObject eventAreaBanner		{ get{ return m_eventAreaBanner;} }
	public GameObject returnIcon			{ get{ return m_returnIcon;} }
	public GameObject returnImage			{ get{ return m_returnImage;} }
	public GameObject returnText			{ get{ return m_returnText;} }
    public GameObject labyrinthPw           { get{ return m_labyrinthPw; } }
	public GameObject questObj				{ get{ return m_questObj; } }
	public GameObject questText 			{ get{ return m_questText;} }
	public GameObject questBackground 		{ get{ return m_questBackground;} }
	public GameObject progressBarObj 		{ get{ return m_progressBarObj;} }
	public GameObject progressBarFrame 		{ get{ return m_progressBarFrame;} }
	public GameObject progressBar 			{ get{ return m_progressBar;} }
	public GameObject questProgressText 	{ get{ return m_questProgressText;} }

	void Awake()
	{
		m_dungeonImage			= this.gameObject.transform.FindChild("DungeonImage").gameObject;
		m_dungeonName			= this.gameObject.transform.FindChild("DungeonName").gameObject;
		m_dungeonNameBackground = this.gameObject.transform.FindChild("DungeonNameBackground").gameObject;
		m_eventAreaBanner		= this.gameObject.transform.FindChild("EventBanner").gameObject;
		m_returnIcon			= this.gameObject.transform.FindChild("ReturnIcon").gameObject;
		// These two are looked up under ReturnIcon, not the root, so m_returnIcon must be set
		// first.
		m_returnImage			= m_returnIcon.transform.FindChild("ReturnImage").gameObject;
		m_returnText			= m_returnIcon.transform.FindChild("ReturnText").gameObject;
		m_labyrinthPw			= this.gameObject.transform.FindChild("DungeonPw").gameObject;
		m_questObj				= this.gameObject.transform.FindChild("QuestProgress").gameObject;
		m_questText				= m_questObj.transform.FindChild("QuestText").gameObject;
		m_questBackground		= m_questObj.transform.FindChild("QuestBackground").gameObject;
		m_progressBarObj 		= m_questObj.transform.FindChild("ProgressBarObj").gameObject;
		m_progressBarFrame 		= m_progressBarObj.transform.FindChild("ProgressBarFrame").gameObject;
		m_progressBar 			= m_progressBarObj.transform.FindChild("ProgressBar").gameObject;
		m_questProgressText		= m_questObj.transform.FindChild("QuestProgressText").gameObject;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    /// <summary>
    /// percent is a fraction: 1.0 fills the bar to 96% of the frame's x scale, and 0 makes it zero
    /// width. The bar is first shifted by half of the 4% margin. Trace with frame scale 10 and
    /// percent 0.5: the offset is 10 * 0.04 * 0.5 = 0.2 and the width is 10 * 0.96 * 0.5 = 4.8.
    /// </summary>
    public void SetProgressBarPercent( float percent )
	{
		// プログレスバーの最大値。scale倍率
		float progressMaxScale = m_progressBarFrame.transform.localScale.x;
		
		// プログレスバーの内側に位置をもってくる
		m_progressBar.transform.localPosition = Vector3.right * (progressMaxScale * (1.0f - 0.96f) * 0.5f);
		// プログレスバーのサイズ調整
		progressMaxScale *= 0.96f;
		progressMaxScale *= percent;
		// Only x is changed, so the bar keeps its y and z scale.
		Vector3 vec = m_progressBar.transform.localScale;
		vec.x = progressMaxScale;
		m_progressBar.transform.localScale = vec;
	}
}
