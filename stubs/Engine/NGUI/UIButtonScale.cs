// Stands in for NGUI 2.x UIButtonScale: while pressed, the target is scaled by `pressed`; on
// release its own scale comes back (set at once, not tweened).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mInit;

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (tweenTarget == null) tweenTarget = transform;
		if (!mInit) { mInit = true; mScale = tweenTarget.localScale; }
		tweenTarget.localScale = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
	}
}
