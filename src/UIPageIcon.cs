/*
 * Shows one small sprite per page in a horizontal row and marks the current page with the
 * selection atlas and sprite. Awake records the start position and calls Setup, which reuses or
 * creates sprites to match the page count, shifts the row left from that start, and then calls
 * SetPage to give every icon its atlas, sprite name and depth. Changing pageIndex repaints at
 * once; the other setters take effect only on the next Setup or SetPage call.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------
// UI 画面下のアイコン用
//--------------------------------------------------------------
public class UIPageIcon : MonoBehaviour
{
    [SerializeField]
    private int m_depth;		// 深度
    [SerializeField]
    private UIAtlas m_selectAtlas;	// 選択アトラス
	[SerializeField]
	private string m_selectSpriteName;      // 選択名
    [SerializeField]
    private UIAtlas m_normalAtlas;	// 標準アトラス
	[SerializeField]
	private string m_normalSpriteName;      // 標準名
	[SerializeField]
	private int m_pageMax = 1;                   // 最大ページ
	[SerializeField]
	private int m_pageIndex;                     // 現在ページ
    [SerializeField]
    private float m_interval = 25.0f;            // 表示幅
    [SerializeField]
    private Vector2 m_scale = new Vector2( 15.0f, 15.0f );                // 大きさ
	[SerializeField]
	private Vector3 m_initPositon;               // 初期位置

	/// <summary>
	/// Icons created by Setup; entries are reused and only switched on or off by later calls, never
	/// removed.
	/// </summary>
	private List<UISlicedSprite> m_spriteList = new List<UISlicedSprite>();

	// Accesser-----------------------------------------------------
	public int depth
	{
		get { return m_depth;	}
		set { m_depth = value; }
	}
	public UIAtlas selectAtlas
	{
		// Only stores the atlas; icons show it after the next SetPage or Setup.
		set
		{
			if(m_selectAtlas != value)
			{
				m_selectAtlas = value;
			}
		}
	}
	public string selectSpriteName
	{
		get { return m_selectSpriteName; }
		set { m_selectSpriteName = value; }
	}
	public UIAtlas normalAtlas
	{
		set
		{
			if(m_normalAtlas != value)
			{
				m_normalAtlas = value;
			}
		}
	}
	public string normalSpriteName
	{
		get { return m_normalSpriteName; }
		set { m_normalSpriteName = value; }
	}
	public int pageIndex
	{
		get { return m_pageIndex; }
		set
		{ 
			// Setting the same index again skips the repaint.
			if( m_pageIndex != value )
			{
				m_pageIndex = value;
				SetPage();
			}
		}
	}
	public int pageMax
	{
		get { return m_pageMax; }
		set { m_pageMax = value; }
	}
	public float interval
	{
		get { return m_interval; }
		set{ m_interval = value; }
	}
	public Vector2 scale
	{
		get { return m_scale; }
		set{ m_scale = value; }
	}

    //--------------------------------------------------------------
    // Awake
    //--------------------------------------------------------------
    public void Awake()
    {
        // Kept so every Setup call offsets from the same origin instead of adding to the previous
        // shift.
        m_initPositon = gameObject.transform.localPosition;

		Setup();
    }

//--------------------------------------------------------------
// 設定
//--------------------------------------------------------------
	public void Setup()
	{
		// 最大ページが1以上あったら
		if( m_pageMax > 1 )
		{
			//( スプライトリストのページ数 > 最大ページ数 )
			if( m_spriteList.Count > m_pageMax )
			{
				// 最大ページ分描画
				for(int i = 0; i < m_pageMax; i++ )
				{
					m_spriteList[i].enabled = true;
				}
				// ページアイコンを非表示にする
				for(int i = m_pageMax; i < m_spriteList.Count; i++ )
				{
					m_spriteList[i].enabled = false;
				}
			}
			else
			{
				// アイコンを全部再描画
				for(int i = 0; i < m_spriteList.Count; i++ )
				{
					m_spriteList[i].enabled = true;
				}
				// 足りないアイコンを作成
				for( int i = m_spriteList.Count; i < m_pageMax; i++ )
				{
					// New icons start with no atlas until SetPage runs at the end of Setup. Icons
					// sit at interval * i, and Setup then moves the whole row left by interval *
					// pageMax / 2; with 4 pages and interval 25 that shift is 50, so the icons
					// land at -50, -25, 0 and 25 from the start position.
					GameObject pageIconObject = new GameObject ("pageIcon" + i);
					pageIconObject.transform.parent = gameObject.transform;
					pageIconObject.layer = gameObject.layer;
					pageIconObject.transform.position = new Vector3( 0.0f, 0.0f, 0.0f );
					pageIconObject.transform.localPosition = new Vector3( m_interval * i, 0.0f, 0.0f );
					pageIconObject.transform.localScale = new Vector3( m_scale.x, m_scale.y, 1.0f );

					UISlicedSprite pageIconSprite = pageIconObject.AddComponent<UISlicedSprite>();
					m_spriteList.Add( pageIconSprite );
				}
			}
		}
		else
		{
			// 最大ページが1以下
			if( m_spriteList.Count > 0 )
			{
					// すべてのページ画像を非表示に
					foreach( UISlicedSprite item in m_spriteList )
					{
						// With one page or fewer no indicator is needed, so existing icons are
						// hidden but kept.
						item.enabled = false;
					}
			}
		}

		// 中央配置
		gameObject.transform.localPosition = new Vector3( m_initPositon.x - (m_interval * m_pageMax * 0.5f), m_initPositon.y, m_initPositon.z );

		// 色設定
		SetPage();		
	}
	
	//--------------------------------------------------------------
	// 色設定
	//--------------------------------------------------------------
	public void SetPage()
	{
		int index = 0;
		foreach( UISlicedSprite item in m_spriteList )
		{
			// Only the icon whose list position equals m_pageIndex gets the selection look; an
			// index outside the list leaves every icon normal. Hidden icons are painted as well.
			if( index == m_pageIndex )
			{
				item.atlas = m_selectAtlas;
				item.spriteName = m_selectSpriteName;
			}
			else
			{
				item.atlas = m_normalAtlas;
				item.spriteName = m_normalSpriteName;
			}

			item.depth = m_depth;
			index++;
		}
	}
}
