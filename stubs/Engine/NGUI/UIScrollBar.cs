// Stands in for NGUI 2.x UIScrollBar: keeps its sprites, direction, value and bar size (both
// clamped to 0..1); alpha is that of its sprites.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum Direction { Horizontal, Vertical }

	float mScroll;
	float mSize = 1f;

	public UISprite background { get; set; }
	public UISprite foreground { get; set; }
	public Direction direction { get; set; }
	public bool inverted { get; set; }
	public float scrollValue { get { return mScroll; } set { mScroll = Mathf.Clamp01(value); } }
	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }

	public float alpha
	{
		get { return foreground != null ? foreground.alpha : background != null ? background.alpha : 0f; }
		set
		{
			if (foreground != null) foreground.alpha = value;
			if (background != null) background.alpha = value;
		}
	}
}
