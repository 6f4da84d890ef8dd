/*
 * Builds and drives a modal dialog from a prefab. Create instantiates the prefab, sets up the
 * title, content, window background and either buttons or a download gauge according to the
 * SubWindowType, and then hides the root. A three-step state (INIT, WAIT, EXECUTE) gates display:
 * Update must run once after Create to move from INIT to WAIT, and DrawStart then shows the root
 * and pushes the cached strings into the labels. Every text setter caches its string, but it
 * writes to a label only once the step has left INIT, so text can be set before the window starts.
 * Clicks go as UIButtonMessage calls to one static callback object shared by all instances, and
 * the Check...Push methods read flags from the SubWindowButtonReceive component on the root.
 */
using System;
using UnityEngine;

public class SubWindow
{
	/// <summary>
	/// Sizes are uniform local scales applied to label transforms, not point sizes; the _L variants
	/// are the larger sizes used for titles, buttons and the small windows' content.
	/// </summary>
	private const float FONT_SIZE = 30f;

	private const float FONT_TITLE_SIZE = 32f;

	private const float FONT_SIZE_L = 36f;

	private const float FONT_TITLE_SIZE_L = 44f;

	/// <summary>
	/// Passed to UISysLabel.lineWidth, so content text wraps at this width in label units.
	/// </summary>
	private const int CONTENT_CHARA_LINE_WIDTH = 480;

	/// <summary>
	/// Maximum content line count for the medium OK and YES_NO windows; the small variants use
	/// LINE_NUM_PER_BOX_S.
	/// </summary>
	private const int LINE_NUM_PER_BOX_M = 13;

	private const float CONTENT_BG_HEIGHT_M = 420f;

	private const float BUTTON_POS_Y = -270f;

	/// <summary>
	/// The gauge background is 14 units wider than the full bar, which leaves a 7-unit margin on
	/// each side: the background starts at x - 227 and the bar at x - 220, so a full bar ends at
	/// 220 and the background at 227.
	/// </summary>
	private const float PROGRESS_GAUGE_BG_W = 454f;

	private const float PROGRESS_GAUGE_W = 440f;

	private const float CONTENT_BG_HEIGHT_DATALOAD = 320f;

	private const int CONTENT_CHARA_LINE_WIDTH_DATALOAD = 500;

	private const int CONTENT_CHARA_LINE_WIDTH_S = 480;

	private const int LINE_NUM_PER_BOX_S = 2;

	private const float CONTENT_BG_HEIGHT_S = 100f;

	private const float BUTTON_POS_Y_S = -10f;

	/// <summary>
	/// Draw order from back to front is window pieces 0, button image 5, title background 20,
	/// content background 22, title 23, content 24, error 25 and button text 30. The download
	/// gauge and figure and the left button of a two-button window use depths of their own.
	/// </summary>
	private const int BG_DEPTH = 0;

	private const int BUTTON_IMAGE_DEPTH = 5;

	private const int TITLE_BG_DEPTH = 20;

	private const int CONTENT_BG_DEPTH = 22;

	private const int TITLE_DEPTH = 23;

	private const int CONTENT_DEPTH = 24;

	private const int ERROR_DEPTH = 25;

	private const int BUTTON_TEXT_DEPTH = 30;

	/// <summary>
	/// Fixed in the constructor; it picks the layout in Create and which buttons the setters and
	/// Update show.
	/// </summary>
	private SubWindowType m_createType;

	private GameObject m_parentObject;

	/// <summary>
	/// Starts at INIT, the enum default, and only Create, Update and DrawStart change it.
	/// </summary>
	private SubWindow.Step m_step;

	/// <summary>
	/// Null until Create and again after Destroy; Create builds the window only while this is null.
	/// </summary>
	private GameObject m_rootObject;

	/// <summary>
	/// The button, title, content and postscript strings are cached here so that DrawStart can push
	/// them into labels that could not be written while the step was INIT.
	/// </summary>
	private string m_buttonLeftTxt = string.Empty;

	private string m_buttonRightTxt = string.Empty;

	private string m_buttonCenterTxt = string.Empty;

	private string m_titleTxt = string.Empty;

	private string m_contentTxt = string.Empty;

	private string m_postscriptTxt = string.Empty;

	/// <summary>
	/// Source of the click flags that the Check...Push methods read; Create takes it from the
	/// prefab or adds one.
	/// </summary>
	private SubWindowButtonReceive m_buttonReceive;

	private UIAtlas m_atlas;

	/// <summary>
	/// Set only through SetLoadingAtlas; while it is null the loading figure sprite has no atlas.
	/// </summary>
	private UIAtlas m_loadingAtlas;

	private GameObject m_titleObject;

	private GameObject m_titleBGObject;

	private GameObject m_contentObject;

	private GameObject m_contentBGObject;

	private GameObject m_BGTopObject;

	private GameObject m_BGMiddleObject;

	private GameObject m_BGBottomObject;

	private GameObject m_postscriptObject;

	private GameObject m_postscriptBGObject;

	private UISysLabel m_postscriptLabel;

	private UISlicedSprite m_postscriptBGSprite;

	private UISysLabel m_titleLabel;

	private UISysLabel m_contentLabel;

	private UISlicedSprite m_titleBGSprite;

	private UISlicedSprite m_contentBGSprite;

	private UITiledSprite m_BGTopSprite;

	private UITiledSprite m_BGMiddleSprite;

	private UITiledSprite m_BGBottomSprite;

	private GameObject m_progressObject;

	private GameObject m_prgBarObject;

	private GameObject m_prgBGObject;

	private GameObject m_prgTextObject;

	private UITiledSprite m_prgBarSprite;

	private UISlicedSprite m_prgBGSprite;

	private UISysLabel m_prgTextLabel;

	/// <summary>
	/// Suffix appended after the percent number in the gauge text, loaded from system message 54 in
	/// Create.
	/// </summary>
	private string m_prgUnitStr;

	private UISlicedSprite m_loadingSummoner;

	private UISlicedSprite m_loadingSummonerFrame;

	private GameObject m_buttonLeftObject;

	private GameObject m_buttonRightObject;

	private GameObject m_buttonCenterObject;

	private UISysLabel m_errorLabel;

	/// <summary>
	/// Static, so every SubWindow shares one callback object, created on the first Create and not
	/// destroyed by Destroy; each button's UIButtonMessage targets it.
	/// </summary>
	private static GameObject m_buttonCallback;

	/// <summary>
	/// Only TopLeft and Top move the content for the OK and YES_NO layouts; any other pivot keeps
	/// the default m_contentPos.
	/// </summary>
	private UIWidget.Pivot m_contentPivot;

	private static readonly Vector3 BG_TOP_POS_L = new Vector3(-1f, 385f, 0f);

	private static readonly Vector3 BG_MIDDLE_POS_L = new Vector3(0f, 58f, 0f);

	private static readonly Vector3 BG_BOTTOM_POS_L = new Vector3(2f, -298f, 0f);

	private static readonly Vector3 BG_SCALE_L = new Vector3(590f, 600f, 1f);

	private static readonly Vector3 TITLE_POS_L = new Vector3(0f, 375f, 0f);

	private static readonly Vector3 TITLE_POS = new Vector3(0f, 230f, 0f);

	private static readonly Vector3 CONTENT_POS_TOP = new Vector3(0f, 190f, 0f);

	private static readonly Vector3 CONTENT_POS_TOP_LEFT = new Vector3(-240f, 190f, 0f);

	/// <summary>
	/// Default content position, kept for pivots other than Top and TopLeft; Create overwrites the
	/// field for those two, so the choice persists on the instance.
	/// </summary>
	private Vector3 m_contentPos = new Vector3(0f, -15f, 0f);

	private static readonly Vector3 BG_TOP_POS = new Vector3(-1f, 273f, 0f);

	private static readonly Vector3 BG_MIDDLE_POS = new Vector3(0f, -1f, 0f);

	private static readonly Vector3 BG_BOTTOM_POS = new Vector3(2f, -298f, 0f);

	private static readonly Vector3 BG_SCALE = new Vector3(590f, 438f, 1f);

	private static readonly Vector3 PROGRESS_POS = new Vector3(0f, 40f, 0f);

	private static readonly Vector3 TITLE_POS_S = new Vector3(0f, 160f, 0f);

	private static readonly Vector3 CONTENT_POS_S_TOP = new Vector3(0f, 120f, 0f);

	private static readonly Vector3 CONTENT_POS_S_TOP_LEFT = new Vector3(-230f, 120f, 0f);

	private static readonly Vector3 BG_TOP_POS_S = new Vector3(-1f, 191f, 0f);

	private static readonly Vector3 BG_MIDDLE_POS_S = new Vector3(0f, 71f, 0f);

	private static readonly Vector3 BG_BOTTOM_POS_S = new Vector3(2f, -50f, 0f);

	private static readonly Vector3 BG_SCALE_S = new Vector3(590f, 130f, 1f);

	/// <summary>
	/// Stores settings only; nothing is built until Create is called.
	/// </summary>
	public SubWindow(SubWindowType type, GameObject parent, UIWidget.Pivot pivot)
	{
		this.m_createType = type;
		this.m_parentObject = parent;
		this.m_contentPivot = pivot;
	}

	public void Create()
	{
		// Created lazily here so that ButtonSetting, which runs later in Create, has a message
		// target for the buttons.
		if (SubWindow.m_buttonCallback == null)
		{
			SubWindow.m_buttonCallback = new GameObject("SubWindowButtonCallback");
			SubWindow.m_buttonCallback.AddComponent<SubWindowButtonCallback>();
		}
		// Rebuilds nothing when a root already exists, so repeated calls are no-ops until Destroy
		// clears the root.
		if (this.m_rootObject == null)
		{
			SystemManager sys = SystemManager.Instance;
			KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
			UnityEngine.Object prefab = sys.GetIO().GetPrefab(sys.GetResidentDataID((int)SystemTask.EResidentDataID.PREFAB_SUB_WINDOW));
			this.m_atlas = util.GetUIAtlasPrefab(sys.GetResidentDataID((int)SystemTask.EResidentDataID.ATLAS_00a));
			this.m_rootObject = (UnityEngine.Object.Instantiate(prefab) as GameObject);
			// With no parent the instance stays unattached and InitGameObject is not called on it.
			if (this.m_parentObject)
			{
				util.AttachGameObject(this.m_rootObject, this.m_parentObject);
				util.InitGameObject(this.m_rootObject);
			}
			this.m_buttonReceive = this.m_rootObject.GetComponent<SubWindowButtonReceive>();
			if (this.m_buttonReceive == null)
			{
				this.m_buttonReceive = this.m_rootObject.AddComponent<SubWindowButtonReceive>();
			}
			// Each case fixes the content position from the pivot first, because CreateContent
			// reads m_contentPos; the small _S layouts use smaller background, title and content
			// positions, two content lines and a button at y -10.
			switch (this.m_createType)
			{
			case SubWindowType.OK:
				if (this.m_contentPivot == UIWidget.Pivot.TopLeft)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_TOP_LEFT;
				}
				else if (this.m_contentPivot == UIWidget.Pivot.Top)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_TOP;
				}
				this.CreateTitle(SubWindow.FONT_TITLE_SIZE_L, SubWindow.TITLE_POS);
				this.CreateContent(SubWindow.FONT_SIZE, this.m_contentPos, this.m_contentPivot, SubWindow.LINE_NUM_PER_BOX_M, SubWindow.CONTENT_BG_HEIGHT_M, SubWindow.CONTENT_CHARA_LINE_WIDTH);
				this.CreateWindowBG(SubWindow.BG_TOP_POS, SubWindow.BG_MIDDLE_POS, SubWindow.BG_SCALE, SubWindow.BG_BOTTOM_POS);
				this.CreateButtonOK(SubWindow.BUTTON_POS_Y, SubWindow.FONT_SIZE_L);
				this.CreateError(SubWindow.FONT_SIZE, SubWindow.BG_BOTTOM_POS);
				break;
			case SubWindowType.YES_NO:
				if (this.m_contentPivot == UIWidget.Pivot.TopLeft)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_TOP_LEFT;
				}
				else if (this.m_contentPivot == UIWidget.Pivot.Top)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_TOP;
				}
				this.CreateTitle(SubWindow.FONT_TITLE_SIZE_L, SubWindow.TITLE_POS);
				this.CreateContent(SubWindow.FONT_SIZE, this.m_contentPos, this.m_contentPivot, SubWindow.LINE_NUM_PER_BOX_M, SubWindow.CONTENT_BG_HEIGHT_M, SubWindow.CONTENT_CHARA_LINE_WIDTH);
				this.CreateWindowBG(SubWindow.BG_TOP_POS, SubWindow.BG_MIDDLE_POS, SubWindow.BG_SCALE, SubWindow.BG_BOTTOM_POS);
				this.CreateButtonYesNo(SubWindow.BUTTON_POS_Y, SubWindow.FONT_SIZE_L);
				this.CreateError(SubWindow.FONT_SIZE, SubWindow.BG_BOTTOM_POS);
				break;
			case SubWindowType.OK_S:
				if (this.m_contentPivot == UIWidget.Pivot.TopLeft)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_S_TOP_LEFT;
				}
				else if (this.m_contentPivot == UIWidget.Pivot.Top)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_S_TOP;
				}
				this.CreateTitle(SubWindow.FONT_TITLE_SIZE_L, SubWindow.TITLE_POS_S);
				this.CreateContent(SubWindow.FONT_SIZE_L, this.m_contentPos, this.m_contentPivot, SubWindow.LINE_NUM_PER_BOX_S, SubWindow.CONTENT_BG_HEIGHT_S, SubWindow.CONTENT_CHARA_LINE_WIDTH_S);
				this.CreateWindowBG(SubWindow.BG_TOP_POS_S, SubWindow.BG_MIDDLE_POS_S, SubWindow.BG_SCALE_S, SubWindow.BG_BOTTOM_POS_S);
				this.CreateButtonOK(SubWindow.BUTTON_POS_Y_S, SubWindow.FONT_SIZE_L);
				this.CreateError(SubWindow.FONT_SIZE, SubWindow.BG_BOTTOM_POS_S);
				break;
			case SubWindowType.YES_NO_S:
				if (this.m_contentPivot == UIWidget.Pivot.TopLeft)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_S_TOP_LEFT;
				}
				else if (this.m_contentPivot == UIWidget.Pivot.Top)
				{
					this.m_contentPos = SubWindow.CONTENT_POS_S_TOP;
				}
				this.CreateTitle(SubWindow.FONT_TITLE_SIZE_L, SubWindow.TITLE_POS_S);
				this.CreateContent(SubWindow.FONT_SIZE_L, this.m_contentPos, this.m_contentPivot, SubWindow.LINE_NUM_PER_BOX_S, SubWindow.CONTENT_BG_HEIGHT_S, SubWindow.CONTENT_CHARA_LINE_WIDTH_S);
				this.CreateWindowBG(SubWindow.BG_TOP_POS_S, SubWindow.BG_MIDDLE_POS_S, SubWindow.BG_SCALE_S, SubWindow.BG_BOTTOM_POS_S);
				this.CreateButtonYesNo(SubWindow.BUTTON_POS_Y_S, SubWindow.FONT_SIZE_L);
				this.CreateError(SubWindow.FONT_SIZE, SubWindow.BG_BOTTOM_POS_S);
				break;
			// The download layout has no buttons and no error label; the content sits at y -80
			// with up to six lines, and a postscript box below it at y -250 takes up to four
			// lines.
			case SubWindowType.DOWNLOAD_DATA:
				this.CreateTitle(SubWindow.FONT_TITLE_SIZE_L, SubWindow.TITLE_POS_L);
				this.CreateContent(28f, new Vector3(0f, -80f, 0f), this.m_contentPivot, 6, 200f, SubWindow.CONTENT_CHARA_LINE_WIDTH_DATALOAD);
				this.CreatePostscript(22f, new Vector3(0f, -250f, 0f), this.m_contentPivot, 4, 120f, 500);
				this.CreateWindowBG(SubWindow.BG_TOP_POS_L, SubWindow.BG_MIDDLE_POS_L, SubWindow.BG_SCALE_L, SubWindow.BG_BOTTOM_POS_L);
				this.CreateDataLoadProgressBar(SubWindow.FONT_SIZE, SubWindow.PROGRESS_POS, this.m_contentPivot);
				this.CreateDataLoadSummoner(new Vector3(0f, 190f, 0f), 0.8f);
				this.m_prgUnitStr = sys.GetSystemMessageNo(54);
				break;
			}
			// Starts hidden in INIT, so the window cannot be shown until Update has moved the step
			// to WAIT.
			this.m_step = SubWindow.Step.INIT;
			this.m_rootObject.SetActive(false);
		}
	}

	public void Update()
	{
		// INIT runs once: it activates the buttons for the window type and moves to WAIT; WAIT and
		// EXECUTE do nothing per frame.
		switch (this.m_step)
		{
		case SubWindow.Step.INIT:
			switch (this.m_createType)
			{
			// SubWindowType.OK has no case of its own, so it takes this default branch together
			// with any other type not listed.
			default:
				if (this.m_buttonCenterObject)
				{
					this.m_buttonCenterObject.SetActive(true);
					// The step is still INIT here, so the setter only re-stores the cached text;
					// DrawStart writes it into the label later.
					this.SetButtonCenterTxt(this.m_buttonCenterTxt);
				}
				break;
			case SubWindowType.YES_NO:
				if (this.m_buttonLeftObject)
				{
					this.m_buttonLeftObject.SetActive(true);
					this.SetButtonLeftTxt(this.m_buttonLeftTxt);
				}
				if (this.m_buttonRightObject)
				{
					this.m_buttonRightObject.SetActive(true);
					this.SetButtonRightTxt(this.m_buttonRightTxt);
				}
				break;
			case SubWindowType.OK_S:
				if (this.m_buttonCenterObject)
				{
					this.m_buttonCenterObject.SetActive(true);
					this.SetButtonCenterTxt(this.m_buttonCenterTxt);
				}
				break;
			case SubWindowType.YES_NO_S:
				if (this.m_buttonLeftObject)
				{
					this.m_buttonLeftObject.SetActive(true);
					this.SetButtonLeftTxt(this.m_buttonLeftTxt);
				}
				if (this.m_buttonRightObject)
				{
					this.m_buttonRightObject.SetActive(true);
					this.SetButtonRightTxt(this.m_buttonRightTxt);
				}
				break;
			case SubWindowType.DOWNLOAD_DATA:
				break;
			}
			// From here IsStart reports true, and DrawStart becomes allowed.
			this.m_step = SubWindow.Step.WAIT;
			break;
		case SubWindow.Step.WAIT:
			break;
		case SubWindow.Step.EXECUTE:
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Destroying the root also destroys its children, but the references to them are left as they
	/// were; the step is reset to INIT only by the next Create.
	/// </summary>
	public void Destroy()
	{
		if (this.m_rootObject != null)
		{
			UnityEngine.Object.Destroy(this.m_rootObject);
			this.m_rootObject = null;
		}
	}

	/// <summary>
	/// Shared button setup. The collider and the image get the same size, so the clickable area
	/// matches the drawn button (210 by 90 for every button here). A null button does nothing, and
	/// the UIButtonMessage and BoxCollider are reused if the prefab already has them.
	/// </summary>
	private void ButtonSetting(GameObject button, float posX, float posY, string funcName, string spriteName, float sizeX, float sizeY, float fontSize, int textDepth, int imgDepth)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		if (button)
		{
			button.transform.localPosition = new Vector3(posX, posY, 0f);
			UIButtonMessage uIButtonMessage = button.GetComponent<UIButtonMessage>();
			if (uIButtonMessage == null)
			{
				uIButtonMessage = button.AddComponent<UIButtonMessage>();
			}
			if (uIButtonMessage)
			{
				uIButtonMessage.target = SubWindow.m_buttonCallback;
				uIButtonMessage.functionName = funcName;
				// On click, UIButtonMessage calls funcName on the shared static callback object.
				uIButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
			}
			BoxCollider boxCollider = button.GetComponent<BoxCollider>();
			if (boxCollider == null)
			{
				boxCollider = button.AddComponent<BoxCollider>();
			}
			if (boxCollider)
			{
				boxCollider.center = new Vector3(0f, 0f, 0f);
				boxCollider.size = new Vector3(sizeX, sizeY, 1f);
				// The collider is a trigger, so it only serves for hit tests and does not take
				// part in physics.
				boxCollider.isTrigger = true;
			}
			GameObject imgObject = util.FindGameObjectChild(button, "button_img");
			if (imgObject)
			{
				imgObject.transform.localScale = new Vector3(sizeX, sizeY, 1f);
				UISlicedSprite sprite = imgObject.GetComponent<UISlicedSprite>();
				if (sprite)
				{
					sprite.atlas = this.m_atlas;
					sprite.spriteName = spriteName;
					sprite.depth = imgDepth;
				}
			}
			GameObject txtObject = util.FindGameObjectChild(button, "button_txt");
			if (txtObject)
			{
				// Text size is applied as the uniform scale of the label object, which is the
				// FONT_SIZE_L value passed in by Create.
				txtObject.transform.localScale = new Vector3(fontSize, fontSize, 1f);
				UISysLabel label = txtObject.GetComponent<UISysLabel>();
				if (label)
				{
					label.font = sys.GetSysFont((int)SysFontType.TYPE_0);
					label.color = Color.white;
					label.pivot = UIWidget.Pivot.Center;
					label.depth = textDepth;
					label.effectStyle = UISysLabel.Effect.Outline;
				}
			}
		}
	}

	/// <summary>
	/// The center button stays inactive until Update's INIT step turns it on, which keeps it hidden
	/// before the window has started.
	/// </summary>
	private void CreateButtonOK(float posY, float scaleButton)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		this.m_buttonCenterObject = util.FindGameObjectChild(this.m_rootObject, "button_C");
		if (this.m_buttonCenterObject)
		{
			this.m_buttonCenterObject.SetActive(false);
		}
		this.ButtonSetting(this.m_buttonCenterObject, 0f, posY, "ButtonCenter", "00a_0004_btn_s01", 210f, 90f, scaleButton, SubWindow.BUTTON_TEXT_DEPTH, SubWindow.BUTTON_IMAGE_DEPTH);
		string text = sys.GetSystemMessageNo(2);
		// Falls back to literal text when system message 2 comes back as an empty string.
		if (text == string.Empty)
		{
			text = "OK";
		}
		this.m_buttonCenterTxt = text;
	}

	/// <summary>
	/// The right button uses system message 0 with the fallback YES, and the left button uses
	/// message 1 with the fallback NO. The buttons sit 143 units to each side of center and stay
	/// inactive until Update.
	/// </summary>
	private void CreateButtonYesNo(float posY, float scaleButton)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		this.m_buttonLeftObject = util.FindGameObjectChild(this.m_rootObject, "button_L");
		this.m_buttonRightObject = util.FindGameObjectChild(this.m_rootObject, "button_R");
		if (this.m_buttonLeftObject)
		{
			this.m_buttonLeftObject.SetActive(false);
		}
		if (this.m_buttonRightObject)
		{
			this.m_buttonRightObject.SetActive(false);
		}
		this.ButtonSetting(this.m_buttonRightObject, 143f, posY, "ButtonRight", "00a_0004_btn_s01", 210f, 90f, scaleButton, SubWindow.BUTTON_TEXT_DEPTH, SubWindow.BUTTON_IMAGE_DEPTH);
		this.ButtonSetting(this.m_buttonLeftObject, -143f, posY, "ButtonLeft", "00a_0004_btn_s01", 210f, 90f, scaleButton, 31, 6);
		string text = sys.GetSystemMessageNo(1);
		if (text == string.Empty)
		{
			text = "NO";
		}
		this.m_buttonLeftTxt = text;
		text = sys.GetSystemMessageNo(0);
		if (text == string.Empty)
		{
			text = "YES";
		}
		this.m_buttonRightTxt = text;
	}

	/// <summary>
	/// Finds the prefab's title label and its background and places both at pos, with the
	/// background fixed at 480 by 58. The title is cleared through SetTitleTxt, which leaves the
	/// label untouched because the string is empty.
	/// </summary>
	private void CreateTitle(float size, Vector3 pos)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		this.m_titleObject = util.FindGameObjectChild(this.m_rootObject, "title");
		if (this.m_titleObject)
		{
			this.m_titleLabel = this.m_titleObject.GetComponent<UISysLabel>();
			this.m_titleObject.transform.localScale = new Vector3(size, size, 1f);
			this.m_titleObject.transform.localPosition = pos;
			if (this.m_titleLabel)
			{
				this.m_titleLabel.font = sys.GetSysFont((int)SysFontType.TYPE_0);
				this.m_titleLabel.enabled = true;
				this.m_titleLabel.symbolStyle = UISysFont.SymbolStyle.Colored;
				this.m_titleLabel.depth = SubWindow.TITLE_DEPTH;
				this.m_titleLabel.effectStyle = UISysLabel.Effect.Outline;
			}
			this.m_titleBGObject = util.FindGameObjectChild(this.m_rootObject, "titlebg");
			if (this.m_titleBGObject)
			{
				this.m_titleBGObject.transform.localScale = new Vector3(480f, 58f, 1f);
				this.m_titleBGObject.transform.localPosition = pos;
				this.m_titleBGSprite = this.m_titleBGObject.GetComponent<UISlicedSprite>();
				if (this.m_titleBGSprite)
				{
					this.m_titleBGSprite.atlas = this.m_atlas;
					this.m_titleBGSprite.spriteName = "00a_0051_mark_headlineItem";
					this.m_titleBGSprite.depth = SubWindow.TITLE_BG_DEPTH;
				}
			}
			// Resets the cached title so that a later DrawStart does not show text from before.
			this.SetTitleTxt(string.Empty);
		}
	}

	/// <summary>
	/// lineNum caps the label's line count and lineWidth sets its wrap width, and the content
	/// background is 520 wide with bgSize as its height, centered at the same pos as the text.
	/// </summary>
	private void CreateContent(float size, Vector3 pos, UIWidget.Pivot pivot, int lineNum, float bgSize, int lineWidth)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		this.m_contentObject = util.FindGameObjectChild(this.m_rootObject, "content");
		if (this.m_contentObject)
		{
			this.m_contentLabel = this.m_contentObject.GetComponent<UISysLabel>();
			this.m_contentObject.transform.localScale = new Vector3(size, size, 1f);
			this.m_contentObject.transform.localPosition = pos;
			if (this.m_contentLabel)
			{
				this.m_contentLabel.font = sys.GetSysFont((int)SysFontType.TYPE_0);
				this.m_contentLabel.enabled = true;
				this.m_contentLabel.symbolStyle = UISysFont.SymbolStyle.Colored;
				this.m_contentLabel.pivot = pivot;
				this.m_contentLabel.lineWidth = lineWidth;
				this.m_contentLabel.depth = SubWindow.CONTENT_DEPTH;
				this.m_contentLabel.maxLineCount = lineNum;
			}
			this.m_contentBGObject = util.FindGameObjectChild(this.m_rootObject, "contentbg");
			if (this.m_contentBGObject)
			{
				this.m_contentBGObject.transform.localScale = new Vector3(520f, bgSize, 1f);
				this.m_contentBGObject.transform.localPosition = pos;
				this.m_contentBGSprite = this.m_contentBGObject.GetComponent<UISlicedSprite>();
				if (this.m_contentBGSprite)
				{
					this.m_contentBGSprite.atlas = this.m_atlas;
					this.m_contentBGSprite.spriteName = "00a_0041_window_04";
					this.m_contentBGSprite.depth = SubWindow.CONTENT_BG_DEPTH;
				}
			}
			this.SetContentTxt(string.Empty);
		}
	}

	/// <summary>
	/// Unlike the title and content, the postscript label and its background are new objects
	/// created under the root, because they are not looked up as prefab children; the postscript
	/// shares the content's draw depths.
	/// </summary>
	private void CreatePostscript(float size, Vector3 pos, UIWidget.Pivot pivot, int lineNum, float bgSize, int lineWidth)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		this.m_postscriptObject = util.CreateGameObject("postscript", this.m_rootObject);
		if (this.m_postscriptObject)
		{
			this.m_postscriptLabel = this.m_postscriptObject.AddComponent<UISysLabel>();
			this.m_postscriptObject.transform.localScale = new Vector3(size, size, 1f);
			this.m_postscriptObject.transform.localPosition = pos;
			if (this.m_postscriptLabel)
			{
				this.m_postscriptLabel.font = sys.GetSysFont((int)SysFontType.TYPE_0);
				this.m_postscriptLabel.enabled = true;
				this.m_postscriptLabel.symbolStyle = UISysFont.SymbolStyle.Colored;
				this.m_postscriptLabel.pivot = pivot;
				this.m_postscriptLabel.lineWidth = lineWidth;
				this.m_postscriptLabel.depth = SubWindow.CONTENT_DEPTH;
				this.m_postscriptLabel.maxLineCount = lineNum;
			}
			this.m_postscriptBGObject = util.CreateGameObject("postscriptBg", this.m_rootObject);
			if (this.m_postscriptBGObject)
			{
				this.m_postscriptBGObject.transform.localScale = new Vector3(520f, bgSize, 1f);
				this.m_postscriptBGObject.transform.localPosition = pos;
				this.m_postscriptBGSprite = this.m_postscriptBGObject.AddComponent<UISlicedSprite>();
				if (this.m_postscriptBGSprite)
				{
					this.m_postscriptBGSprite.atlas = this.m_atlas;
					this.m_postscriptBGSprite.spriteName = "00a_0041_window_04";
					this.m_postscriptBGSprite.depth = SubWindow.CONTENT_BG_DEPTH;
				}
			}
			this.SetPostscriptTxt(string.Empty);
		}
	}

	/// <summary>
	/// The window frame is made of three tiled pieces. The top piece is 592 by 114 and the bottom
	/// is 606 by 156 in every layout, and only the middle piece's scale, together with the three
	/// positions, changes per type.
	/// </summary>
	private void CreateWindowBG(Vector3 posTop, Vector3 posMiddle, Vector3 scaleMiddle, Vector3 posBottom)
	{
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		this.m_BGTopObject = util.FindGameObjectChild(this.m_rootObject, "window_00");
		this.m_BGMiddleObject = util.FindGameObjectChild(this.m_rootObject, "window_01");
		this.m_BGBottomObject = util.FindGameObjectChild(this.m_rootObject, "window_02");
		if (this.m_BGTopObject)
		{
			this.m_BGTopObject.transform.localScale = new Vector3(592f, 114f, 1f);
			this.m_BGTopObject.transform.localPosition = posTop;
			this.m_BGTopSprite = this.m_BGTopObject.GetComponent<UITiledSprite>();
			if (this.m_BGTopSprite)
			{
				this.m_BGTopSprite.atlas = this.m_atlas;
				this.m_BGTopSprite.spriteName = "00a_0042_window_03";
				this.m_BGTopSprite.depth = SubWindow.BG_DEPTH;
			}
		}
		if (this.m_BGMiddleObject)
		{
			this.m_BGMiddleObject.transform.localScale = scaleMiddle;
			this.m_BGMiddleObject.transform.localPosition = posMiddle;
			this.m_BGMiddleSprite = this.m_BGMiddleObject.GetComponent<UITiledSprite>();
			if (this.m_BGMiddleSprite)
			{
				this.m_BGMiddleSprite.atlas = this.m_atlas;
				this.m_BGMiddleSprite.spriteName = "00a_0043_window_02";
				this.m_BGMiddleSprite.depth = SubWindow.BG_DEPTH;
			}
		}
		if (this.m_BGBottomObject)
		{
			this.m_BGBottomObject.transform.localScale = new Vector3(606f, 156f, 1f);
			this.m_BGBottomObject.transform.localPosition = posBottom;
			this.m_BGBottomSprite = this.m_BGBottomObject.GetComponent<UITiledSprite>();
			if (this.m_BGBottomSprite)
			{
				this.m_BGBottomSprite.atlas = this.m_atlas;
				this.m_BGBottomSprite.spriteName = "00a_0044_window_01";
				this.m_BGBottomSprite.depth = SubWindow.BG_DEPTH;
			}
		}
	}

	/// <summary>
	/// Sets up the prefab's progress_bar child at the root origin. Both gauge sprites pivot at
	/// their left edge, so changing the bar's x scale in SetProgress grows it to the right from its
	/// fixed start.
	/// </summary>
	private void CreateDataLoadProgressBar(float size, Vector3 pos, UIWidget.Pivot pivot)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		this.m_progressObject = util.FindGameObjectChild(this.m_rootObject, "progress_bar");
		if (this.m_progressObject)
		{
			this.m_progressObject.transform.localScale = new Vector3(1f, 1f, 1f);
			this.m_progressObject.transform.localPosition = Vector3.zero;
			this.m_prgBGObject = util.FindGameObjectChild(this.m_progressObject, "gauge_bg_img");
			if (this.m_prgBGObject)
			{
				this.m_prgBGObject.transform.localScale = new Vector3(SubWindow.PROGRESS_GAUGE_BG_W, 29f, 1f);
				this.m_prgBGObject.transform.localPosition = new Vector3(pos.x - 227f, pos.y, pos.z);
				this.m_prgBGSprite = this.m_prgBGObject.GetComponent<UISlicedSprite>();
				if (this.m_prgBGSprite)
				{
					this.m_prgBGSprite.atlas = this.m_atlas;
					this.m_prgBGSprite.spriteName = "00a_0014_bar01_1";
					this.m_prgBGSprite.depth = 24;
					this.m_prgBGSprite.pivot = UIWidget.Pivot.Left;
				}
			}
			this.m_prgBarObject = util.FindGameObjectChild(this.m_progressObject, "gauge_bar_img");
			if (this.m_prgBarObject)
			{
				// The bar starts at zero width and stays that way until SetProgress gets a
				// positive total.
				this.m_prgBarObject.transform.localScale = new Vector3(0f, 18f, 1f);
				this.m_prgBarObject.transform.localPosition = new Vector3(pos.x - 220f, pos.y + 2f, pos.z);
				this.m_prgBarSprite = this.m_prgBarObject.GetComponent<UITiledSprite>();
				if (this.m_prgBarSprite)
				{
					this.m_prgBarSprite.atlas = this.m_atlas;
					this.m_prgBarSprite.spriteName = "00a_0013_bar01_2";
					this.m_prgBarSprite.depth = 25;
					this.m_prgBarSprite.pivot = UIWidget.Pivot.Left;
				}
			}
			this.m_prgTextObject = util.FindGameObjectChild(this.m_progressObject, "rate_text");
			if (this.m_prgTextObject)
			{
				this.m_prgTextObject.transform.localScale = new Vector3(size, size, 1f);
				this.m_prgTextObject.transform.localPosition = new Vector3(pos.x, pos.y + 5f, pos.z);
				this.m_prgTextLabel = this.m_prgTextObject.GetComponent<UISysLabel>();
				if (this.m_prgTextLabel)
				{
					this.m_prgTextLabel.font = sys.GetSysFont((int)SysFontType.TYPE_0);
					this.m_prgTextLabel.enabled = true;
					this.m_prgTextLabel.symbolStyle = UISysFont.SymbolStyle.Colored;
					this.m_prgTextLabel.effectStyle = UISysLabel.Effect.Outline;
					this.m_prgTextLabel.pivot = pivot;
					this.m_prgTextLabel.depth = 26;
				}
				// A total of zero makes SetProgress return at once, so this leaves the text and
				// the bar as they are.
				this.SetProgress(0L, 0L);
			}
		}
	}

	/// <summary>
	/// Draws a framed figure: the frame (depth 21) sits behind the figure (depth 22), 10 units
	/// higher. With scale 0.8 the figure is 294.4 by 240 and the frame 320 by 280.
	/// </summary>
	private void CreateDataLoadSummoner(Vector3 pos, float scale)
	{
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		GameObject gameObject = util.CreateGameObject("loading_summoner", this.m_rootObject);
		util.InitGameObject(gameObject);
		this.m_loadingSummoner = gameObject.AddComponent<UISlicedSprite>();
		this.m_loadingSummoner.depth = 22;
		gameObject.transform.localScale = new Vector3(368f, 300f, 0f) * scale;
		gameObject.transform.localPosition = pos;
		// The loading atlas is normally set later through SetLoadingAtlas; if it is already set,
		// the sprite is filled in here.
		if (this.m_loadingAtlas != null)
		{
			this.m_loadingSummoner.atlas = this.m_loadingAtlas;
			this.m_loadingSummoner.spriteName = "UI_loading_0005_loading_men";
		}
		gameObject = util.CreateGameObject("loading_summoner_frame", this.m_rootObject);
		util.InitGameObject(gameObject);
		this.m_loadingSummonerFrame = gameObject.AddComponent<UISlicedSprite>();
		this.m_loadingSummonerFrame.depth = 21;
		gameObject.transform.localScale = new Vector3(400f, 350f, 0f) * scale;
		gameObject.transform.localPosition = new Vector3(pos.x, pos.y + 10f, pos.z);
		if (this.m_atlas != null)
		{
			this.m_loadingSummonerFrame.atlas = this.m_atlas;
			this.m_loadingSummonerFrame.spriteName = "00a_0052_base_item00_2";
		}
	}

	/// <summary>
	/// Places the error label 200 to the left of and 30 below the given bottom background position,
	/// so with BG_BOTTOM_POS (2, -298) it lands at (-198, -328). It starts inactive until
	/// SetErrorID gets a nonzero id.
	/// </summary>
	private void CreateError(float size, Vector3 pos)
	{
		SystemManager sys = SystemManager.Instance;
		KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
		GameObject gameObject = util.FindGameObjectChild(this.m_rootObject, "errorLabel");
		if (gameObject)
		{
			gameObject.transform.localScale = new Vector3(size, size, 1f);
			gameObject.transform.localPosition = new Vector3(pos.x - 200f, pos.y - 30f, 0f);
			this.m_errorLabel = gameObject.GetComponent<UISysLabel>();
			if (this.m_errorLabel)
			{
				this.m_errorLabel.font = sys.GetSysFont((int)SysFontType.TYPE_0);
				this.m_errorLabel.enabled = true;
				this.m_errorLabel.symbolStyle = UISysFont.SymbolStyle.Colored;
				this.m_errorLabel.depth = SubWindow.ERROR_DEPTH;
			}
			gameObject.SetActive(false);
		}
	}

	public void AllDrawOff()
	{
		if (this.m_rootObject != null)
		{
			this.m_rootObject.SetActive(false);
		}
	}

	public void AllDrawOn()
	{
		if (this.m_rootObject != null)
		{
			this.m_rootObject.SetActive(true);
		}
	}

	/// <summary>
	/// True in both WAIT and EXECUTE, so the setters write to labels as soon as Update has run
	/// once, even before DrawStart.
	/// </summary>
	public bool IsStart()
	{
		return this.m_step != SubWindow.Step.INIT;
	}

	/// <summary>
	/// Does nothing unless the step is WAIT, so it runs at most once per Create, and it requires
	/// Update to have run first. It shows the root and then re-applies every cached string for the
	/// window type.
	/// </summary>
	public void DrawStart()
	{
		if (this.m_step != SubWindow.Step.WAIT)
		{
			return;
		}
		this.AllDrawOn();
		switch (this.m_createType)
		{
		case SubWindowType.OK:
		default:
			this.SetTitleTxt(this.m_titleTxt);
			this.SetContentTxt(this.m_contentTxt);
			this.SetButtonCenterTxt(this.m_buttonCenterTxt);
			break;
		case SubWindowType.YES_NO:
			this.SetTitleTxt(this.m_titleTxt);
			this.SetContentTxt(this.m_contentTxt);
			this.SetButtonLeftTxt(this.m_buttonLeftTxt);
			this.SetButtonRightTxt(this.m_buttonRightTxt);
			break;
		case SubWindowType.OK_S:
			this.SetTitleTxt(this.m_titleTxt);
			this.SetContentTxt(this.m_contentTxt);
			this.SetButtonCenterTxt(this.m_buttonCenterTxt);
			break;
		case SubWindowType.YES_NO_S:
			this.SetTitleTxt(this.m_titleTxt);
			this.SetContentTxt(this.m_contentTxt);
			this.SetButtonLeftTxt(this.m_buttonLeftTxt);
			this.SetButtonRightTxt(this.m_buttonRightTxt);
			break;
		case SubWindowType.DOWNLOAD_DATA:
			this.SetTitleTxt(this.m_titleTxt);
			this.SetContentTxt(this.m_contentTxt);
			this.SetPostscriptTxt(this.m_postscriptTxt);
			// A total of zero leaves the gauge unchanged, so it keeps the zero width set in
			// Create.
			this.SetProgress(0L, 0L);
			break;
		}
		this.m_step = SubWindow.Step.EXECUTE;
	}

	private void CalcContextTxtBoxCollider()
	{
	}

	/// <summary>
	/// Always caches the string. Once started, only the YES_NO and YES_NO_S windows show the left
	/// button and set its text; any other type hides it.
	/// </summary>
	public void SetButtonLeftTxt(string str)
	{
		this.m_buttonLeftTxt = str;
		if (!this.IsStart())
		{
			return;
		}
		switch (this.m_createType)
		{
		default:
			if (this.m_buttonLeftObject)
			{
				this.m_buttonLeftObject.SetActive(false);
			}
			break;
		case SubWindowType.YES_NO:
			if (this.m_buttonLeftObject)
			{
				this.m_buttonLeftObject.SetActive(true);
				UISysLabel label = this.m_buttonLeftObject.GetComponentInChildren<UISysLabel>();
				if (label)
				{
					label.text = str;
				}
			}
			break;
		case SubWindowType.YES_NO_S:
			if (this.m_buttonLeftObject)
			{
				this.m_buttonLeftObject.SetActive(true);
				UISysLabel label = this.m_buttonLeftObject.GetComponentInChildren<UISysLabel>();
				if (label)
				{
					label.text = str;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Same rule as the left button: only the two YES_NO types show the right button and set its
	/// text, and any other type deactivates it.
	/// </summary>
	public void SetButtonRightTxt(string str)
	{
		this.m_buttonRightTxt = str;
		if (!this.IsStart())
		{
			return;
		}
		switch (this.m_createType)
		{
		default:
			if (this.m_buttonRightObject)
			{
				this.m_buttonRightObject.SetActive(false);
			}
			break;
		case SubWindowType.YES_NO:
			if (this.m_buttonRightObject)
			{
				this.m_buttonRightObject.SetActive(true);
				UISysLabel label = this.m_buttonRightObject.GetComponentInChildren<UISysLabel>();
				if (label)
				{
					label.text = str;
				}
			}
			break;
		case SubWindowType.YES_NO_S:
			if (this.m_buttonRightObject)
			{
				this.m_buttonRightObject.SetActive(true);
				UISysLabel label = this.m_buttonRightObject.GetComponentInChildren<UISysLabel>();
				if (label)
				{
					label.text = str;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Once started, only the OK and OK_S windows show the center button and set its label; any
	/// other type, including DOWNLOAD_DATA, hides it.
	/// </summary>
	public void SetButtonCenterTxt(string str)
	{
		this.m_buttonCenterTxt = str;
		if (!this.IsStart())
		{
			return;
		}
		switch (this.m_createType)
		{
		default:
			if (this.m_buttonCenterObject)
			{
				this.m_buttonCenterObject.SetActive(false);
			}
			break;
		case SubWindowType.OK:
			if (this.m_buttonCenterObject)
			{
				this.m_buttonCenterObject.SetActive(true);
				UISysLabel label = this.m_buttonCenterObject.GetComponentInChildren<UISysLabel>();
				if (label)
				{
					label.text = str;
				}
			}
			break;
		case SubWindowType.OK_S:
			if (this.m_buttonCenterObject)
			{
				this.m_buttonCenterObject.SetActive(true);
				UISysLabel label = this.m_buttonCenterObject.GetComponentInChildren<UISysLabel>();
				if (label)
				{
					label.text = str;
				}
			}
			break;
		}
	}

	public void SetTitleTxt(string str)
	{
		this.m_titleTxt = str;
		// An empty string is cached but never written, so it cannot clear text already shown; the
		// same rule holds for content and postscript.
		if (str != string.Empty && this.IsStart() && this.m_titleLabel)
		{
			this.m_titleLabel.text = str;
		}
	}

	public void SetContentTxt(string str)
	{
		this.m_contentTxt = str;
		if (str != string.Empty && this.IsStart() && this.m_contentLabel)
		{
			this.m_contentLabel.text = str;
		}
	}

	public void SetPostscriptTxt(string str)
	{
		this.m_postscriptTxt = str;
		if (str != string.Empty && this.IsStart() && this.m_postscriptLabel)
		{
			this.m_postscriptLabel.text = str;
		}
	}

	/// <summary>
	/// The percent is truncated toward zero. For example, 25 of 200 gives 0.125, so the text reads
	/// 12 followed by the unit string, and the bar is 0.125 × 440 = 55 wide. The method returns
	/// when the total is zero or less or the window is still in INIT.
	/// </summary>
	public void SetProgress(long nowProgress, long allProgress)
	{
		if (allProgress <= 0L)
		{
			return;
		}
		if (!this.IsStart())
		{
			return;
		}
		float num = (float)nowProgress / (float)allProgress;
		if (this.m_prgTextLabel)
		{
			this.m_prgTextLabel.text = ((int)(num * 100f)).ToString() + this.m_prgUnitStr;
		}
		if (this.m_prgBarObject)
		{
			this.m_prgBarObject.transform.localScale = new Vector3(num * SubWindow.PROGRESS_GAUGE_W, 18f, 1f);
		}
	}

	/// <summary>
	/// Every case looks up the same button, so the result does not depend on the window type; it
	/// does nothing when the button or its collider is missing. Disabling the collider stops clicks
	/// without hiding the button.
	/// </summary>
	public void SetLeftBtnBoxCollider(bool on)
	{
		BoxCollider boxCollider = null;
		switch (this.m_createType)
		{
		case SubWindowType.YES_NO:
		case SubWindowType.OK_S:
		default:
			if (this.m_buttonLeftObject)
			{
				boxCollider = this.m_buttonLeftObject.GetComponent<BoxCollider>();
			}
			break;
		case SubWindowType.YES_NO_S:
			if (this.m_buttonLeftObject)
			{
				boxCollider = this.m_buttonLeftObject.GetComponent<BoxCollider>();
			}
			break;
		}
		if (boxCollider)
		{
			boxCollider.enabled = on;
		}
	}

	public void SetRightBtnBoxCollider(bool on)
	{
		BoxCollider boxCollider = null;
		switch (this.m_createType)
		{
		case SubWindowType.YES_NO:
		case SubWindowType.OK_S:
		default:
			if (this.m_buttonRightObject)
			{
				boxCollider = this.m_buttonRightObject.GetComponent<BoxCollider>();
			}
			break;
		case SubWindowType.YES_NO_S:
			if (this.m_buttonRightObject)
			{
				boxCollider = this.m_buttonRightObject.GetComponent<BoxCollider>();
			}
			break;
		}
		if (boxCollider)
		{
			boxCollider.enabled = on;
		}
	}

	public void SetCenterBtnBoxCollider(bool on)
	{
		BoxCollider boxCollider = null;
		switch (this.m_createType)
		{
		case SubWindowType.OK:
		case SubWindowType.YES_NO:
		default:
			if (this.m_buttonCenterObject)
			{
				boxCollider = this.m_buttonCenterObject.GetComponent<BoxCollider>();
			}
			break;
		case SubWindowType.OK_S:
			if (this.m_buttonCenterObject)
			{
				boxCollider = this.m_buttonCenterObject.GetComponent<BoxCollider>();
			}
			break;
		}
		if (boxCollider)
		{
			boxCollider.enabled = on;
		}
	}

	/// <summary>
	/// 0 plays the in clip, and any other value plays the out clip; the call does nothing when the
	/// root has no Animation component.
	/// </summary>
	public void SetAnimation(int animNo)
	{
		Animation animation = null;
		if (this.m_rootObject)
		{
			animation = this.m_rootObject.GetComponent<Animation>();
		}
		if (animation)
		{
			if (animNo == 0)
			{
				animation.Play("anim_window_In");
			}
			else
			{
				animation.Play("anim_window_out");
			}
		}
	}

	public bool IsAnimationPlaying()
	{
		Animation animation = null;
		if (this.m_rootObject)
		{
			animation = this.m_rootObject.GetComponent<Animation>();
		}
		// False when there is no root or no Animation component, so callers waiting for the
		// animation to end do not block.
		return animation && animation.isPlaying;
	}

	/// <summary>
	/// Reads the flag without clearing it; call ResetButtonPush to clear the flags before waiting
	/// for the next click.
	/// </summary>
	public bool CheckButtonLeftPush()
	{
		return this.m_buttonReceive ? this.m_buttonReceive.buttonLeftClicked : false;
	}

	public bool CheckButtonRightPush()
	{
		return this.m_buttonReceive ? this.m_buttonReceive.buttonRightClicked : false;
	}

	public bool CheckButtonCenterPush()
	{
		return this.m_buttonReceive ? this.m_buttonReceive.buttonCenterClicked : false;
	}

	public void ResetButtonPush()
	{
		if (this.m_buttonReceive)
		{
			this.m_buttonReceive.ResetButtonPush();
		}
	}

	public SubWindowType GetWindowType()
	{
		return this.m_createType;
	}

	/// <summary>
	/// Ignored while the step is INIT, so it cannot show a window before Update has run.
	/// </summary>
	public void SetVisible(bool b)
	{
		if (!this.IsStart())
		{
			return;
		}
		if (b)
		{
			this.AllDrawOn();
		}
		else
		{
			this.AllDrawOff();
		}
	}

	/// <summary>
	/// Zero hides the error label, and any other id shows it in brackets, for example 12 shows as
	/// [12].
	/// </summary>
	public void SetErrorID(int id)
	{
		if (id != 0)
		{
			if (this.m_errorLabel)
			{
				this.m_errorLabel.gameObject.SetActive(true);
				this.m_errorLabel.text = "[" + id.ToString() + "]";
			}
		}
		else if (this.m_errorLabel)
		{
			this.m_errorLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Can be called before or after Create. Before, the atlas is only stored and
	/// CreateDataLoadSummoner applies it; after, it is applied to the existing figure sprite at
	/// once.
	/// </summary>
	public void SetLoadingAtlas(UIAtlas atlas)
	{
		this.m_loadingAtlas = atlas;
		if (this.m_loadingSummoner != null && this.m_loadingAtlas != null)
		{
			this.m_loadingSummoner.atlas = this.m_loadingAtlas;
			this.m_loadingSummoner.spriteName = "UI_loading_0005_loading_men";
		}
	}

	/// <summary>
	/// INIT lasts from Create until the first Update, WAIT lasts until DrawStart, and EXECUTE means
	/// the window has been shown.
	/// </summary>
	private enum Step
	{
		INIT,
		WAIT,
		EXECUTE
	}
}
