/*
 * Drives full-screen fade overlays: Create loads the "UI_fade" scene additively if it is not
 * present, and Update must then be called every frame. In INIT, Update looks the overlay objects
 * up by name each frame until all are found, then caches their widgets, hides them, keeps them
 * across scene loads and switches to MOVE. In MOVE it advances each type's timer and writes the
 * widget alpha. FadeOut raises alpha from 0 toward alphaMax and leaves the overlay shown; FadeIn
 * lowers it and deactivates the overlay at the end. FadeIn, FadeOut and FadeReset do nothing until
 * MOVE is reached.
 */
using UnityEngine;

public class Fade
{
	//--------------------------------------------
	// 構造体,列挙型
	//--------------------------------------------
	//! フェードを行う為の情報
	private struct FadeParam
	{
		public bool fadeIn;
		public bool fadeOut;
		public float timerNow;
		public float timerTgt;
		public float alphaMax;
		public float r;
		public float g;
		public float b;
	}
	
	//! インデックス
	private enum Step
	{
		INIT = 0,
		MOVE,
		MAX
	}
	//---------------------------------------------
	
	private Step 		m_step;
	/// <summary>
	/// Indexed by FadeType; m_fadeParam and m_widget use the same index.
	/// </summary>
	private GameObject[] m_UI_fade;
	private FadeParam[] m_fadeParam;
	/// <summary>
	/// Found once when MOVE is reached and returned unchanged by GetMaskFadeObject.
	/// </summary>
	private GameObject	m_activeFade;
	
	private UIWidget[]	m_widget;
	/// <summary>
	/// Cached on first use by a completed MASTER fade-out.
	/// </summary>
	private UIWidget	m_activity_widget = null;
	
	public Fade()
	{
		m_UI_fade = new GameObject[(int)FadeType.MAX];
		m_fadeParam = new FadeParam[(int)FadeType.MAX];
		
		m_widget = new UIWidget[(int)FadeType.MAX];
		
		m_step = Step.INIT;
	}
	public void Create()
	{
		if(GameObject.Find( "UI_fade") == null)
		{
			Application.LoadLevelAdditive ("UI_fade");
		}
	}
	
	public void Update()
	{
		switch( m_step )
		{
		case Step.INIT:
			// Slots 0 to 3 must follow FadeType order, because ParamInit and the index loops treat
			// slot i as FadeType i.
			m_UI_fade [0] = GameObject.Find ("UI_masterFade(2D)");
			m_UI_fade [1] = GameObject.Find ("UI_halfFade(2D)");
			m_UI_fade [2] = GameObject.Find ("UI_below_h_Fade(2D)");
			m_UI_fade [3] = GameObject.Find ("UI_masterWhiteFade(2D)");
			for (int i = 0; i < (int)FadeType.MAX; i++) 
			{
				if ( m_UI_fade[i] == null )
				{
					// A missing object stops this frame's scan; the whole lookup repeats next
					// frame, so earlier entries are reinitialised again.
					break;
				}
				
				ParamInit ((FadeType)i);
				
				// The switch to MOVE only happens once the last slot has been found, so every
				// overlay exists before widgets are cached.
				if( i == (int)(FadeType.MAX-1) )
				{
					m_step = Step.MOVE;
					
					SystemManager.Instance.SetUiSceneScreenSize( SystemManager.UiSceneType.FADE );
					// フェード用の情報
					for( int j = 0; j < (int)FadeType.MAX; j++ )
					{
						m_widget[j] = m_UI_fade[j].GetComponentInChildren<UIWidget>();
					}
					
					KopiLuaControllerUtility.Instance.SetScreenOffsetPositionBottom( m_widget[(int)FadeType.UNDER_MENU].gameObject, 1 );

					// 初期状態は非表示
					for( int k = 0; k < (int)FadeType.MAX; k++ )
					{
						// Overlays start inactive, which makes IsCompleteFadeIn true before any
						// fade.
						m_UI_fade[k].SetActive( false );
					}
				}
				
				GameObject.DontDestroyOnLoad (m_UI_fade [i]);
			}
			
			if(m_step == Step.MOVE)
			{
				m_activeFade =  GameObject.Find ("UI_activeFade(2D)");
				GameObject.DontDestroyOnLoad (m_activeFade);
			}
			break;
			
		case Step.MOVE:
			
			for( int i = 0; i < (int)FadeType.MAX; i++ )
			{
				bool isAutoColor = false;
				float rate = 0.0f;
				if( (m_fadeParam[i].fadeIn == false) && 
				   (m_fadeParam[i].fadeOut == false) )
				{
					continue;
				}
				// フェード処理
				m_fadeParam[i].timerNow +=Time.deltaTime;
				if( m_fadeParam[i].timerNow >= m_fadeParam[i].timerTgt )
				{
					if( m_fadeParam[i].fadeIn )
					{
						// A finished fade-in sets no colour this frame; its overlay is simply
						// deactivated.
						m_fadeParam[i].fadeIn = false;
						// フェードインしている間に、ウィジェットを非表示状態にする
						// (非表示状態で確定しているのは初期化したとき(InitFade))
						m_UI_fade[i].SetActive( false );
					}
					else
					{
						m_fadeParam[i].fadeOut = false;
						// A finished fade-out still runs the colour step once, so rate clamps to 1
						// and the final alpha is exactly alphaMax.
						isAutoColor = true;
					}
				}
				else
				{
					isAutoColor = true;
				}
				
				// 一括で行う方で色を変える場合
				if( isAutoColor )
				{
					// 最大タイムがほぼ0以下なら即座に最終の色にする
					if( m_fadeParam[i].timerTgt <= 0.00001f )
					{
						// Avoids dividing by a zero duration.
						rate = 1.0f;
					}
					else
					{
						// Example: timerTgt 2, timerNow 0.5 gives rate 0.25; with alphaMax 1,
						// fade-in alpha is 0.75 and fade-out alpha is 0.25.
						rate = m_fadeParam[i].timerNow / m_fadeParam[i].timerTgt;
						if( rate > 1.0f )
						{
							rate = 1.0f;
						}
					}
					
					// FadeInかOutかで色の決定具合が変わる
					if (m_fadeParam [i].fadeIn) 
					{
						m_widget[i].color = new Color( m_fadeParam[i].r, m_fadeParam[i].g, m_fadeParam[i].b, (1.0f-rate)*m_fadeParam[i].alphaMax );
					}
					else
					{
						m_widget[i].color = new Color( m_fadeParam[i].r, m_fadeParam[i].g, m_fadeParam[i].b, rate*m_fadeParam[i].alphaMax );
						
						//! アクティブ中は真っ暗になるので、アクティブの文字を表示する
						if( rate == 1.0f && i == (int)FadeType.MASTER )
						{
							if( m_activity_widget == null )
							{
								GameObject activity = GameObject.Find("UI_masterFade(2D)/Camera/Anchor/Panel/activity");
								m_activity_widget = activity.GetComponent<UIWidget>();
							}
							
							m_activity_widget.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						}
					}
				}
			}
			break;
			
		default:
			break;
		}
	}
	
	private void ParamInit(FadeType type)
	{
		m_fadeParam[(int)type].fadeIn = false;
		m_fadeParam[(int)type].fadeOut = false;
		m_fadeParam[(int)type].timerNow = 0.0f;
		m_fadeParam[(int)type].timerTgt = 0.0f;
		
		switch( type )
		{
		case FadeType.MASTER :
		case FadeType.MASTER_WHITE :
			// These defaults are what FadeOut(type, time) reuses until a FadeOut with a colour
			// overrides them.
			m_fadeParam[(int)type].alphaMax = 1.0f;
			break;
		default:
			m_fadeParam[(int)type].alphaMax = 0.5f;
			break;
		}
		m_fadeParam[(int)type].r = 0.0f;
		m_fadeParam[(int)type].g = 0.0f;
		m_fadeParam[(int)type].b = 0.0f;
	}
	
	//! フェードしているか
	public bool IsFade( FadeType type )
	{
		if( (m_fadeParam[(int)type].fadeIn) || (m_fadeParam[(int)type].fadeOut) )
		{
			return true;
		}
		return false;
	}
	
	public bool IsCompleteFadeIn( FadeType type )
	{
		// Also true after FadeReset or before any fade, not just after a fade-in.
		return !m_UI_fade[(int)type].activeInHierarchy;
	}
	
	public void FadeIn( FadeType type, float time )
	{
		if( m_step != Step.MOVE )
		{
			return;
		}
		
		m_fadeParam[(int)type].fadeIn = true;
		m_fadeParam[(int)type].fadeOut = false;
		m_fadeParam[(int)type].timerNow = 0.0f;
		m_fadeParam[(int)type].timerTgt = time;
		
		// Alpha is not reset here; the first Update computes it from rate 0.
		m_UI_fade[(int)type].SetActive( true );
	}
	public void FadeOut( FadeType type, float time, Color color )
	{
		if( m_step != Step.MOVE )
		{
			return;
		}
		
		m_fadeParam[(int)type].fadeIn = false;
		m_fadeParam[(int)type].fadeOut = true;
		m_fadeParam[(int)type].timerNow = 0.0f;
		m_fadeParam[(int)type].timerTgt = time;
		// The colour's alpha becomes the target alpha and persists for later calls to
		// FadeOut(type, time).
		m_fadeParam[(int)type].alphaMax = color.a;
		m_fadeParam[(int)type].r = color.r;
		m_fadeParam[(int)type].g = color.g;
		m_fadeParam[(int)type].b = color.b;
		m_UI_fade[(int)type].SetActive( true );
		
		UIWidget widget = m_UI_fade[(int)type].GetComponentInChildren<UIWidget>();
		
		if( time <= 0.00001f )
		{
			// With a near-zero duration the widget is set opaque at once, rather than waiting for
			// Update.
			widget.color = new Color(color.r, color.g, color.b, 1.0f );	
		}
		else
		{
			widget.color = new Color(color.r, color.g, color.b, 0.0f );
		}
	}
	public void FadeOut( FadeType type, float time, float alphaMax )
	{
		switch(type)
		{
		case FadeType.MASTER:
			FadeOut( type, time, new Color(0.0f, 0.0f, 0.0f, alphaMax));
			break;
		case FadeType.HALF:
			FadeOut( type, time, new Color(0.0f, 0.0f, 0.0f, alphaMax));
			break;
		case FadeType.UNDER_MENU:
			FadeOut( type, time, new Color(0.0f, 0.0f, 0.0f, alphaMax));
			break;
		case FadeType.MASTER_WHITE:
			// MASTER_WHITE fades to white; every other type fades to black.
			FadeOut( type, time, new Color(1.0f, 1.0f, 1.0f, alphaMax));
			break;
		default:
			FadeOut( type, time, new Color(0.0f, 0.0f, 0.0f, alphaMax));
			break;
		}
	}
	public void FadeOut( FadeType type, float time )
	{
		// Reapplies the type's default black or white, not the colour from an earlier call.
		FadeOut( type, time, m_fadeParam[(int)type].alphaMax );
	}
	
	public void FadeReset( FadeType type )
	{
		if( m_step != Step.MOVE )
		{
			return;
		}
		m_fadeParam[(int)type].fadeIn = false;
		m_fadeParam[(int)type].fadeOut = false;
		m_fadeParam[(int)type].timerNow = 0.0f;
		m_fadeParam[(int)type].timerTgt = 0.0f;
		m_UI_fade [(int)type].SetActive (false);
	}
	
	public bool IsStart()
	{
		if (m_step == Step.MOVE) {
			return true;
		}else{
			return false;
		}
	}

	public void SetActiveFade(FadeType type, bool enable)
	{
		// Only toggles the object; fade flags and timers keep running.
		m_UI_fade[(int)type].SetActive( enable );
	}

	public GameObject GetMaskFadeObject()
	{
		return m_activeFade;
	}
}
