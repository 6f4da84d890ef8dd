// Stands in for NGUI 2.x UIButtonColor and UIButton: while pressed, the target's widget takes the
// pressed colour; on release its own colour comes back (set at once, not tweened).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	Color mColor;
	bool mInit;

	protected void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w == null) return;
		if (!mInit) { mInit = true; mColor = w.color; }
		w.color = isPressed ? pressed : mColor;
	}
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;
}
