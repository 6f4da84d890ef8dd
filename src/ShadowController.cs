using UnityEngine;
public class ShadowController : MonoBehaviour
{
	const float SHADOW_ENABLE_HEIGHT = 5.0f;
	
	//影の本体(X・Z軸が参照される)
	private GameObject m_obj;
	public GameObject	obj
	{
		set{ m_obj = value;}
		get{ return m_obj;}
	}
	//初期スケールに対する倍率値
	private float m_defaultScale;
	public float	defaultScale
	{
		set{ m_defaultScale = value;}
		get{ return m_defaultScale;}
	}
	//影の地面からの距離
	private float m_defaultPosY;
	public float	defaultPosY
	{
		set{ m_defaultPosY = value;}
		get{ return m_defaultPosY;}
	}
	//モデルの指定カラー
	private Color m_color;
	//影の通常時のカラー
	private Color m_defaultColor;
	public Color	defaultColor
	{
		set{ m_defaultColor = value;}
		get{ return m_defaultColor;}
	}
	//影表示のReader
	private Renderer m_renderer;
	//影表示のマテリアル
	private Material m_material;
	


	void Start()
	{
		//影対象が登録されていなければ処理を止める
		if(m_obj == null)
		{
			Debug.LogError("影対象が登録されていません");
			this.gameObject.SetActive(false);
		}

		//レンダラーとマテリアルの取得
		m_renderer = this.gameObject.GetComponent<Renderer>();
		m_material = m_renderer.material;

		//影の指定カラーの適用
		m_material.SetColor("_TintColor",m_color);
	}
	
	void LateUpdate()
	{
		//The position of the shadow transform
		//影位置の更新
		this.gameObject.transform.localPosition =
				new Vector3(m_obj.transform.position.x,
							m_defaultPosY,
							m_obj.transform.position.z);
		
		//The color of the shadow
		//影カラーの更新
		m_color = m_defaultColor;
		//影とモデルの距離による透過度の計算
		float colorPercentage = 1.0f - (m_obj.transform.position.y / SHADOW_ENABLE_HEIGHT);
		//影とモデルの距離に応じた範囲外の値の補正
		if (colorPercentage < 0.0f || colorPercentage > 1.0f)
		{
			colorPercentage = 0;
		}

		//Applying with lightening
		m_color.a = colorPercentage;
		m_color.r += (1.0f - m_color.r) * (1.0f - m_color.a);
		m_color.g += (1.0f - m_color.g) * (1.0f - m_color.a);
		m_color.b += (1.0f - m_color.b) * (1.0f - m_color.a);
		
		//Applying for the shadow invisible texuture
		m_material.SetColor("_TintColor", m_color);
		
		//Fit with the model's scale
		this.gameObject.transform.localScale = m_obj.transform.localScale * defaultScale * colorPercentage;
	}
}
