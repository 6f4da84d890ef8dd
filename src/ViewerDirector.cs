/*
 * A model viewer. After the system and the fade have started, it hides the loading UI. Touch
 * input, or the mouse in the editor, then zooms the camera and drags or rotates the object on the
 * current swipe-menu page. Start resolves the names in VIEW_OBJECT_NAME to children of the menu,
 * giving m_objectArray indexed by viewer type and page. OnGUI draws reset and mode buttons, or
 * boss animation buttons when m_bossChara is assigned. m_bCtrlMenu is shared by OnGUI and
 * UpdateInput and decides whether single drags scroll the menu or move the model.
 */
using UnityEngine;

public class ViewerDirector : MonoBehaviour
{

	private enum EStep{
		INIT = 0,
		INIT_WAIT,
		MOVE,
	}
	
	private enum EViewerType{
		NORMAL = 0,
		SKIN,
		MAX,
	}
	
	[SerializeField] private BossChara m_bossChara = null;
	[SerializeField] private Camera        m_camera  = null;
	[SerializeField] private UISwipeMenu m_menu      = null;
	/// <summary>
	/// Picks the row of m_objectArray used for rotation. MAX is a count, not a valid row.
	/// </summary>
	[SerializeField] private EViewerType m_viewerType = EViewerType.NORMAL;
	[SerializeField] private bool m_dispAnmButton = false;
		
	/// <summary>
	/// Last seen screen position of up to two touches. Index 0 also serves the mouse. Drags and
	/// pinches measure against these values and then overwrite them.
	/// </summary>
	private Vector2[] m_touch_now_pos = new Vector2[2];
	private Vector2 m_object_delta_roll = new Vector2(0.0f, 0.0f);
	private bool m_bCtrlMenu = true;
	/// <summary>
	/// Target camera depth, written to the camera at the end of every UpdateInput. The reset button
	/// sets it back to m_init_camera_z.
	/// </summary>
	private float m_camera_z = 0.0f;
	private float m_init_camera_z = 0.0f;
	/// <summary>
	/// One row per EViewerType below MAX. Start reads rows 0 to MAX-1, so the row count must be at
	/// least MAX.
	/// </summary>
	public static readonly string[][] VIEW_OBJECT_NAME = new string[][]{
                                                                        new string[]{"X_11_Layer", "forest_gardian", "Holy_Fighter" ,"jin" , "sycrops", "cait_sith", "light"},
                                                                        new string[]{"alraune"},
																	};
	
	/// <summary>
	/// Stays null when m_menu is not set at Start. A slot is null when its name was not found under
	/// the menu.
	/// </summary>
	private GameObject[][] 	m_objectArray = null;
	
	private EStep			m_step	= EStep.INIT;
	
	#region MonoBehaviour
	public void Awake()
	{
		SystemManager sysMng = SystemManager.Instance;
		sysMng.IsSystemStart();
	}
	
	void Start () 
	{
		m_step = EStep.INIT;
		
		if(m_camera != null){
			m_init_camera_z = m_camera.transform.position.z;
			m_camera_z = m_init_camera_z;
		}
		
		if(m_menu){
			// Row i gets one slot per name in VIEW_OBJECT_NAME[i]. Later loops skip the null
			// slots.
			m_objectArray = new GameObject[(int)EViewerType.MAX][];
			
			for(int i = 0;i < (int)EViewerType.MAX;i++){
				m_objectArray[i] = new GameObject[VIEW_OBJECT_NAME[i].Length];
				for(int j = 0;j < VIEW_OBJECT_NAME[i].Length;j++){
					Transform trans = m_menu.gameObject.transform.Find(VIEW_OBJECT_NAME[i][j]);
					if(trans != null){
						m_objectArray[i][j] = trans.gameObject;
					}else{
						m_objectArray[i][j] = null;
					}
				}
			}
		}
	}

	void Update () 
	{
		// INIT lasts one frame. INIT_WAIT repeats every frame until the system and the fade have
		// started and the loading object is found. Input is handled only after that.
		switch(m_step){
		case EStep.INIT :
			m_step = EStep.INIT_WAIT;
			break;
		case EStep.INIT_WAIT :
			// The active-fade object is hidden on every waiting frame, even before the system has
			// started.
			GameObject activeFade = GameObject.Find("UI_activeFade(2D)");
			if (activeFade){
				activeFade.SetActive(false);
			}
			if(!SystemManager.Instance.IsSystemStart() || !SystemManager.Instance.IsFadeStart()){
				break;
			}
			SystemManager.Instance.FadeReset(FadeType.MASTER);
			SystemManager.Instance.ForceNowLoadingReqEnd();
			// When the loading object is not found, the step stays in INIT_WAIT. FadeReset and
			// ForceNowLoadingReqEnd then run again next frame.
			GameObject obj = GameObject.Find("UI_loading(2D)");
			if(obj == null){
				break;
			}
			
			obj.SetActive(false);
			
			m_step	= EStep.MOVE;
			break;
		default :
			// MOVE falls through to default. Input is processed only when both the camera and the
			// menu are assigned.
			if(m_camera != null && m_menu != null){
				UpdateInput();
			}
			break;
		}
	}
	
	private void OnGUI()
	{
		float x = 0.0f;
		float y = 760.0f;
		// Layout uses a 620x960 reference size. On a 1240x1920 screen both rates are 2, so the
		// reset button lands at (240, 1520) with size 200x160.
		float rate_x = Screen.width  / 620.0f;
		float rate_y = Screen.height / 960.0f;
		if(m_bossChara == null){
			if(m_camera != null && m_menu != null){
				if(GUI.Button(new Rect((x + 120.0f) * rate_x, y * rate_y, 100.0f * rate_x, 80.0f * rate_y), "reset")){
					// Reset restores the initial depth, zeroes the rotation of every found object
					// for all viewer types, and moves the menu back to initPos (0, 0).
					m_camera_z = m_init_camera_z;
					if(m_objectArray != null){
						for(int i = 0;i < (int)EViewerType.MAX;i++){
							for(int j = 0;j < m_objectArray[i].Length;j++){
								if(m_objectArray[i][j]){
									m_objectArray[i][j].transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
								}
							}
						}
					}
					m_menu.initPos = new Vector2(0.0f, 0.0f);
					m_camera.transform.position = new Vector3(m_camera.transform.position.x, m_camera.transform.position.y, m_camera_z);
				}
				
				// model_roll disables the swipe menu so single drags move the model. menu_roll
				// re-enables it.
				if(m_bCtrlMenu){
					if(GUI.Button(new Rect(x * rate_x, y * rate_y, 100.0f * rate_x, 80.0f * rate_y), "model_roll")){
						m_bCtrlMenu = false;
						m_menu.enabled = false;
					}
				}
				else{
					if(GUI.Button(new Rect(x * rate_x, y * rate_y, 100.0f * rate_x, 80.0f * rate_y), "menu_roll")){
						m_bCtrlMenu = true;
						m_menu.enabled = true;
					}
				}
			}
		}
		else{
			// With a boss assigned, the viewer buttons are never drawn. Animation buttons appear
			// only when m_dispAnmButton is set.
			if(m_dispAnmButton){
				if(GUI.Button(new Rect(x * rate_x, y * rate_y, 100.0f * rate_x, 80.0f * rate_y), "enter")){
					if(m_bossChara != null){
						m_bossChara.SetAnimationState(BossAnmState.ENTER);
					
					}
				}
				if(GUI.Button(new Rect((x + 120.0f) * rate_x, y * rate_y, 100.0f * rate_x, 80.0f * rate_y), "fw")){
					if(m_bossChara != null){
						m_bossChara.SetAnimationState(BossAnmState.FW);
					
					}
				}
				if(GUI.Button(new Rect((x + 240.0f) * rate_x, y * rate_y, 100.0f * rate_x, 80.0f * rate_y), "at01")){
					if(m_bossChara != null){
						m_bossChara.SetAnimationState(BossAnmState.AT01);
					
					}
				}
				if(GUI.Button(new Rect((x + 360.0f) * rate_x, y * rate_y, 100.0f * rate_x, 80.0f * rate_y), "at02")){
					if(m_bossChara != null){
						m_bossChara.SetAnimationState(BossAnmState.AT02);
					
					}
				}
				if(GUI.Button(new Rect(x * rate_x, (y + 100.0f) * rate_y, 100.0f * rate_x, 80.0f * rate_y), "dmg01")){
					if(m_bossChara != null){
						m_bossChara.SetAnimationState(BossAnmState.DMG01);
					
					}
				}
				if(GUI.Button(new Rect((x + 120.0f) * rate_x, (y + 100.0f) * rate_y, 100.0f * rate_x, 80.0f * rate_y), "dmg02")){
					if(m_bossChara != null){
						m_bossChara.SetAnimationState(BossAnmState.DMG02);
					
					}
				}
				if(GUI.Button(new Rect((x + 240.0f) * rate_x, (y + 100.0f) * rate_y, 100.0f * rate_x, 80.0f * rate_y), "die")){
					if(m_bossChara != null){
						m_bossChara.SetAnimationState(BossAnmState.DIE);
					
					}
				}
			}
		}
		
	}

	#endregion MonoBehaviour
	
	private void UpdateInput()
	{
		// The roll is cleared every frame, so rotation happens only on frames where a drag moved.
		m_object_delta_roll.x = 0.0f;
		m_object_delta_roll.y = 0.0f;

		if(Input.touchCount > 0){
			if(Input.touchCount > 1){
				// Only touches 0 and 1 count. Storing Began positions makes the first Moved frame
				// measure from where the fingers landed.
				for(int i = 0;i<2;i++){
					Touch touch = Input.GetTouch(i);
					if(touch.phase == TouchPhase.Began){
						m_touch_now_pos[i] = touch.position;
					}
				}

				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);

				if(touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved){
					float old_dist = Vector2.Distance(m_touch_now_pos[0], m_touch_now_pos[1]);
					float now_dist = Vector2.Distance(touch0.position, touch1.position);
					
					// Spreading the fingers lowers z. For example, going from 100 px apart to 140
					// px apart reduces m_camera_z by 40 * 0.005 = 0.2.
					m_camera_z -= (now_dist - old_dist) * 0.005f;

					m_touch_now_pos[0] = touch0.position;
					m_touch_now_pos[1] = touch1.position;
				}
			}
			else{
				Touch touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began){
					m_touch_now_pos[0] = touch.position;
				}
				else{
					// Drags act only below y 740 in raw, unscaled pixels, and only in model mode.
					// A 20 px move to the right gives a yaw of -10 degrees. A 20 px move up raises
					// initPos.y and localPosition.y by 0.1.
					if(touch.position.y < 740.0f && !m_bCtrlMenu){
						m_object_delta_roll.y = -(touch.position.x - m_touch_now_pos[0].x) * 0.5f;
					
						Vector2 adapt_pos = new Vector2((touch.position.x - m_touch_now_pos[0].x) * 0.005f, -((touch.position.y - m_touch_now_pos[0].y) * 0.005f));
				
						m_menu.initPos = new Vector2(m_menu.initPos.x, m_menu.initPos.y - adapt_pos.y);
				
						Transform tm = m_menu.gameObject.transform;
						tm.localPosition = new Vector3(tm.localPosition.x, tm.localPosition.y - adapt_pos.y, 0);
					}
					// For touch, the stored position is refreshed on every non-Began frame, even
					// outside the 740 band. This stops a jump when the finger re-enters the band.
					m_touch_now_pos[0] = touch.position;
				}
			}
		}else if(Application.isEditor){
			Vector2 mouse_pos = Input.mousePosition;
			if(Input.GetMouseButtonDown(0)){
				m_touch_now_pos[0] = mouse_pos;
			}
			else if(Input.GetMouseButtonUp(0)){

			}
			else if(Input.GetMouseButton(0)){
				// Unlike the touch path, the stored mouse position is not refreshed above y 740.
				// Re-entering the band therefore measures from the last in-band point.
				if(mouse_pos.y < 740.0f){
					if(!m_bCtrlMenu){
						m_object_delta_roll.y = -(mouse_pos.x - m_touch_now_pos[0].x) * 0.5f;
				
						Vector2 adapt_pos = new Vector2((mouse_pos.x - m_touch_now_pos[0].x) * 0.005f, -((mouse_pos.y - m_touch_now_pos[0].y) * 0.005f));
				
						m_menu.initPos = new Vector2(m_menu.initPos.x, m_menu.initPos.y - adapt_pos.y);
			
						Transform tm = m_menu.gameObject.transform;
						tm.localPosition = new Vector3(tm.localPosition.x, tm.localPosition.y - adapt_pos.y, 0);
					}
					m_touch_now_pos[0] = mouse_pos;
				}
			}
		}
		
		if(!m_bCtrlMenu){
			// Uses the menu's pageX as the column, so pageX must be within that row's length.
			// Multiplying on the left applies the roll in world axes.
			GameObject obj = m_objectArray[(int)m_viewerType][m_menu.pageX];
			if(obj != null){
				obj.transform.rotation = Quaternion.Euler(m_object_delta_roll.x , m_object_delta_roll.y , 0) * obj.transform.rotation;
			}
		}
		
		// The camera's depth is rewritten every input frame, including frames where no pinch
		// happened.
		m_camera.transform.position = new Vector3(m_camera.transform.position.x, m_camera.transform.position.y, m_camera_z);
	}
}
