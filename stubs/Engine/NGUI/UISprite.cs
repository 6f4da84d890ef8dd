// Stands in for NGUI 2.x UISprite, UISlicedSprite and UITiledSprite: an atlas and sprite name
// (and the sliced fill flag) kept so they read back.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
}

public class UISlicedSprite : UISprite
{
	public bool fillCenter { get; set; } = true;
}

public class UITiledSprite : UISlicedSprite
{
}
