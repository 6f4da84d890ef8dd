// Stands in for NGUI 2.x UILabel: keeps its text and line limits.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int lineWidth { get; set; }
	public int maxLineCount { get; set; }
}
