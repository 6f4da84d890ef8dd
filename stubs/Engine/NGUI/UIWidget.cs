// Stands in for NGUI 2.x UIWidget, the base of every UI element: keeps colour, alpha, depth, pivot,
// material and texture so they read back (nothing is drawn).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;
	Material mMat;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get; set; }
	public Pivot pivot { get; set; } = Pivot.Center;
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	public virtual Texture mainTexture
	{
		get { return mMat != null ? mMat.mainTexture : null; }
		set { if (mMat != null) mMat.mainTexture = value; }
	}

	// NGUI rebuilds the widget's geometry here; nothing is drawn.
	public void MarkAsChanged() { }
}
