/*
 * Shows the managed heap in whole megabytes against system memory, and a frames-per-second figure,
 * as red labels in the top-left corner.
 */
using UnityEngine;
public class DebugInfo : MonoBehaviour
{
	[SerializeField]
	private GUIStyle m_style=new GUIStyle();
	
	//カウント間隔
	private const float INTERVAL=1.0f;
	
	//FPS計測用開始時間
	private float m_startTime=0;
	
	//カウント
	private int m_count=0;
	
	//FPS値
	private float m_fps=0.0f;
	
	//==================================================
	void Awake()
	{
		//測定開始時刻の記憶
		m_startTime=Time.time;
		
		//カウントをゼロに
		m_count=0;
		
		m_style.normal.textColor=Color.red;
		
		// Keeps this object across scene loads so the readout stays on screen.
		DontDestroyOnLoad(this);
	}
	
	void Start(){
		
	}
	
	/// <summary>
	/// Counts frames until at least INTERVAL seconds pass, then sets FPS to frames divided by
	/// elapsed time and restarts the count; for example, 58 frames over 1.02 s gives about 56.9.
	/// </summary>
	void Update()
	{
		//カウントした回数を増やす
		m_count++;

		//計測中の経過時間
		float time=Time.time-m_startTime;

		//１秒経過したら
		if(time>=INTERVAL)
		{
			//FPS計測
			m_fps=m_count/time;
			//測定開始時刻の記憶

			m_startTime = Time.time;
			//カウントをゼロに
			m_count=0;
		}
	}
	
	void OnGUI()
	{
		GUI.Label(new Rect(10, 10, 200, 20), Profiler.usedHeapSize/(1024u*1024u) + " / " + SystemInfo.systemMemorySize + " MB", m_style);
		GUI.Label(new Rect(10, 30, 200, 20), "fps:" + m_fps.ToString(), m_style);
	}
}
