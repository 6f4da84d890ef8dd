// Stands in for the system-font plug-in's UISysLabel (an NGUI-style label drawn with the device
// font): keeps text, font, line limits, effect and symbol style so they read back.
using UnityEngine;

public class UISysLabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UISysFont font { get; set; }
	public int lineWidth { get; set; }
	public int maxLineCount { get; set; }
	public Effect effectStyle { get; set; }
	public Color effectColor { get; set; } = Color.black;
	public Vector2 effectDistance { get; set; } = Vector2.one;
	public UISysFont.SymbolStyle symbolStyle { get; set; } = UISysFont.SymbolStyle.Uncolored;
}
