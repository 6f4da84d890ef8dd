/*
 * Loads the system font prefabs from Resources once, keeps each prefab and its UISysFont component
 * in arrays sized by SysFontType.MAX, and returns them by type. RequestLoad must run before
 * GetSysFont.
 */
using UnityEngine;

// フォント管理
public class FontManager
{
	GameObject[]	m_sysObject;
	UISysFont[]		m_sysFont;

	public FontManager() {}
	public void RequestLoad()
	{
		string[] fontPath = {
			"UIData/font/sysFont",
			"UIData/font/sysFont_L",
			"UIData/font/sysFont_S",
		};

		// A null array means nothing is loaded yet, so repeated calls load only once.
		if( m_sysObject==null )
		{
			m_sysObject = new GameObject[(int)SysFontType.MAX];
			m_sysFont = new UISysFont[(int)SysFontType.MAX];
			
			int cnt=0;
			foreach( string file in fontPath )
			{
				m_sysObject[cnt] = Resources.Load(file) as GameObject;
				m_sysFont[cnt] = m_sysObject[cnt].GetComponent<UISysFont>();
				if( m_sysFont[cnt] )
				{
					m_sysFont[cnt].Init();
				}
				cnt++;
			}
		}
	}

	public UIFont GetFont( FontType type )
	{
		return null;
	}

	public UISysFont GetSysFont( SysFontType type )
	{
		return m_sysFont[(int)type];
	}
}
