/*
 * Caches the child objects of one title entry in Awake, exposes them through read-only properties,
 * and scales the entry's progress bar to a fraction. The icon image and achievement count sit
 * under TitleIconObject. The bar and its frame sit under TitleProgress inside TitleProgressObject,
 * with the progress number beside TitleProgress. SetProgressBarPercent reads the frame and bar
 * found in Awake, so calling it earlier dereferences null.
 */
using UnityEngine;

public class CollectionTitleObject : MonoBehaviour {

	private GameObject	m_titleBackground;
	public GameObject titleBackground { get { return m_titleBackground; } }
	private GameObject	m_titleName;
	public GameObject titleName { get { return m_titleName; } }
	private GameObject	m_titleSelectImage;
	public GameObject titleSelectImage { get { return m_titleSelectImage; } }
	private GameObject	m_titleCountIcon;
	public GameObject titleCountIcon { get { return m_titleCountIcon; } }
	private GameObject	m_titleCountImage;
	public GameObject titleCountImage { get { return m_titleCountImage; } }
	private GameObject	m_titleCountText;
	public GameObject titleCountText { get { return m_titleCountText; } }

	private GameObject	m_titleProgressObj;
	public GameObject titleProgressObj { get { return m_titleProgressObj; } }
	private GameObject	m_progressBarObj;
	public GameObject progressBarObj { get { return m_progressBarObj; } }
	private GameObject	m_progressBarFrame;
	public GameObject progressBarFrame { get { return m_progressBarFrame; } }
	private GameObject	m_progressBar;
	public GameObject progressBar { get { return m_progressBar; } }
	private GameObject	m_titleProgressText;
	public GameObject titleProgressText { get { return m_titleProgressText; } }

	void Awake () {

		m_titleBackground = this.gameObject.transform.FindChild( "TitleBackground" ).gameObject;
		m_titleName = this.gameObject.transform.FindChild( "TitleName" ).gameObject;
		m_titleSelectImage = this.gameObject.transform.FindChild( "TitleSelect" ).gameObject;
		m_titleCountIcon = this.gameObject.transform.FindChild( "TitleIconObject" ).gameObject;
		// A lookup through a cached parent needs that parent resolved first; a missing child name
		// makes FindChild return null, and .gameObject then throws.
		m_titleCountImage = m_titleCountIcon.transform.FindChild( "TitleIconImage" ).gameObject;
		m_titleCountText = m_titleCountIcon.transform.FindChild( "TitleAchieveNum" ).gameObject;

		m_titleProgressObj = this.gameObject.transform.FindChild( "TitleProgressObject" ).gameObject;
		m_progressBarObj = m_titleProgressObj.transform.FindChild( "TitleProgress" ).gameObject;
		m_progressBarFrame = m_progressBarObj.transform.FindChild( "TitleProgressBarFrame" ).gameObject;
		m_progressBar = m_progressBarObj.transform.FindChild( "TitleProgressBar" ).gameObject;
		m_titleProgressText = m_titleProgressObj.transform.FindChild( "TitleProgressNum" ).gameObject;
	}

	// Use this for initialization
	void Start () {
	
	}

	//! プログレスゲージを進める(0.0 - 1.0)
	public void SetProgressBarPercent( float percent ) {
		// プログレスバーの最大地点セット
		float progressBarMaxScale = m_progressBarFrame.transform.localScale.x;
	
		// プログレスバーを開始位置に
		m_progressBar.transform.localPosition = Vector3.right * (progressBarMaxScale * 0.01f * 0.5f);
		// The bar is first moved right by half of one percent of the frame's x scale, and its full
		// length is cut to 99 percent: with a frame scale of 200, the offset is 1 and the full
		// length is 198.
		progressBarMaxScale *= 0.99f; // ゠くちょっとだけ短くする
	
		// プログレスバーの％分減らす
		progressBarMaxScale *= percent;
	
		// 減らした値を適用
		Vector3 barScale = m_progressBar.transform.localScale;
		// Only the x scale changes, and percent is not clamped, so 0.5 with the 200 frame gives
		// 99, while values above 1 make the bar longer than 198.
		barScale.x = progressBarMaxScale;
		m_progressBar.transform.localScale = barScale;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
