/*
 * Holds a scene's fog, ambient light, lightmap and light probe settings as inspector fields and
 * copies them into Unity's global RenderSettings and LightmapSettings when Start runs. The latest
 * script to call SetRender becomes the static instance, and OnDestroy clears it only if it is
 * still that script, so destroying an older background does not unregister a newer one.
 */
using UnityEngine;

/// <summary>
/// 背景設定用スクリプト
/// </summary>
public class BgParamScript : MonoBehaviour 
{
	#region member
	#region serialize

	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap00 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap01 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap02 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap03 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap04 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap05 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap06 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap07 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap08 = null;
	/// <summary>
	/// ライトマップ
	/// </summary>
	public Texture2D m_lightmap09 = null;	
	/// <summary>
	/// Number of lightmap slots built; only the first ten can receive textures, so larger values
	/// leave the extra slots empty, and a negative value makes the array allocation throw.
	/// </summary>
	public int					m_lightmapLength		= 0;
	public Color				m_fogColor;										// フォグシェーダー色.
	public FogMode			 	m_fogMode				= FogMode.Linear;		// 減衰モード.
	public float				m_fogDensity			= 0.01F;				// フォグの濃さ.
	public float				m_fogStartDistance;								// フォグが開始される距離.
	public float				m_fogEndDistance		= 300F;					// フォグが終了する距離.
	public float				m_haloStrength			= 0.5f;					// ハロー強度.
	public float				m_flareStrength			= 1f;					// フレア強度.
	public Color				m_ambientLight;									// 環境光.
	public float[]m_lightprobes_coefficients;
	public int m_lightprobes_count;
	public int m_lightprobes_cellCount;
	public LightProbes m_lightprobes;
	public GameObject[]	m_flothing = new GameObject[0];		// 浮遊物.
	#endregion serialize
	#region static
	static BgParamScript m_instance = null;
	#endregion static
	#region property
	/// <summary>
	/// インスタンス取得
	/// </summary>
	public static BgParamScript instance { get { return m_instance; } }
	#endregion property
	#endregion member
	#region function
	#region creation
	// Use this for initialization
	void Start () {
		SetRender();
	}
	
	public void SetRender()
	{
		// Registered here rather than in Awake, so instance stays null until Start or an explicit
		// SetRender call.
		m_instance = this;
		// フォグ有効化.
		RenderSettings.fog				= true;
		// フォグ属性設定.
		RenderSettings.fogColor			= m_fogColor;
		RenderSettings.fogMode			= m_fogMode;
		RenderSettings.fogDensity		= m_fogDensity;
		RenderSettings.fogStartDistance	= m_fogStartDistance;
		RenderSettings.fogEndDistance	= m_fogEndDistance;
		RenderSettings.haloStrength		= m_haloStrength;
		RenderSettings.flareStrength	= m_flareStrength;
		// 環境光設定.
		RenderSettings.ambientLight		= m_ambientLight;
		// ライトマップの設定
		LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
		// Every slot starts as an empty LightmapData so unfilled slots are still valid, then slot
		// n takes m_lightmap0n while n is below m_lightmapLength; for a length of 3, slots 0 to 2
		// get textures 00 to 02.
		LightmapData[] lightmaps = new LightmapData[m_lightmapLength];
		for(int i = 0;i < m_lightmapLength;i++)
		{
			lightmaps[i] = new LightmapData();
		}
		if(m_lightmapLength>=1)
		{
			lightmaps[0].lightmapFar = m_lightmap00;
		}
		if(m_lightmapLength>=2)
		{
			lightmaps[1].lightmapFar = m_lightmap01;
		}
		if(m_lightmapLength>=3)
		{
			lightmaps[2].lightmapFar = m_lightmap02;
		}
		if(m_lightmapLength>=4)
		{
			lightmaps[3].lightmapFar = m_lightmap03;
		}
		if(m_lightmapLength>=5)
		{
			lightmaps[4].lightmapFar = m_lightmap04;
		}
		if(m_lightmapLength>=6)
		{
			lightmaps[5].lightmapFar = m_lightmap05;
		}
		if(m_lightmapLength>=7)
		{
			lightmaps[6].lightmapFar = m_lightmap06;
		}
		if(m_lightmapLength>=8)
		{
			lightmaps[7].lightmapFar = m_lightmap07;
		}
		if(m_lightmapLength>=9)
		{
			lightmaps[8].lightmapFar = m_lightmap08;
		}
		if(m_lightmapLength>=10)
		{
			lightmaps[9].lightmapFar = m_lightmap09;
		}
		// Assigning the array replaces the scene's whole lightmap set, so a length of 0 clears all
		// lightmaps.
		LightmapSettings.lightmaps = lightmaps;
		// ライトプローブ設定
		if (this.m_lightprobes_coefficients != null)
		{
			// Probes are assigned only when baked coefficients exist, and the coefficients are
			// copied only when the probe set has the same count, so a mismatched set keeps its own
			// data.
			LightmapSettings.lightProbes = this.m_lightprobes;
			if(LightmapSettings.lightProbes != null && LightmapSettings.lightProbes.coefficients.Length == this.m_lightprobes_coefficients.Length)
			{
				LightmapSettings.lightProbes.coefficients = this.m_lightprobes_coefficients;
			}
		}
	}

#endregion creation



	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// マネージャー破棄
	/// </summary>
	void OnDestroy()
	{
		if(m_instance == this)
		{
			m_instance = null;
		}
	}

	/// <summary>
	/// マネージャー取得
	/// </summary>
	/// <returns>マネージャー</returns>
	public static BgParamScript GetInstance()
	{
		return m_instance;
	}

	/// <summary>
	/// 浮遊物 表示/非表示 切替え.
	/// </summary>
	public static void SetFlothingVisible( bool i_visible ) {
		// Does nothing until some background has registered through SetRender.
		if( m_instance == null ) {
			return;
		}

		int		i;
		GameObject	work;

		for( i = 0 ; i < m_instance.m_flothing.Length ; i++ ) {
			work = m_instance.m_flothing[ i ];

			if( work == null ) {
				continue;
			}

		}
	}

	#endregion function
}
