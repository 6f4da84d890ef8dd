// Stands in for NGUI 2.x UITweener, the base of the tweens: while enabled, Update moves the factor by
// Time.deltaTime / duration (Once, Loop or PingPong, eased by method) and applies the value; a Once
// tween applies its end value and disables itself. IsFinished (a local addition) is true once it stopped.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;

	float mFactor;
	float mDir = 1f;

	public bool IsFinished { get { return !enabled; } }

	protected void Update()
	{
		mFactor += mDir * (duration > 0f ? Time.deltaTime / duration : 1f);
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = Mathf.Clamp01(2f - mFactor); mDir = -mDir; }
			else if (mFactor < 0f) { mFactor = Mathf.Clamp01(-mFactor); mDir = -mDir; }
		}
		else if ((mDir > 0f && mFactor >= 1f) || (mDir < 0f && mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor);
			enabled = false;
			return;
		}
		Sample(mFactor);
	}

	void Sample(float factor)
	{
		float v = Mathf.Clamp01(factor);
		const float PI2 = Mathf.PI * 2f;
		switch (method)
		{
			case Method.EaseIn: v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v)); break;
			case Method.EaseOut: v = Mathf.Sin(0.5f * Mathf.PI * v); break;
			case Method.EaseInOut: v = v - Mathf.Sin(v * PI2) / PI2; break;
			case Method.BounceIn: v = 1f - Bounce(1f - v); break;
			case Method.BounceOut: v = Bounce(v); break;
		}
		OnUpdate(v);
	}

	static float Bounce(float v)
	{
		if (v < 0.363636f) return 7.5685f * v * v;
		if (v < 0.727272f) { v -= 0.545454f; return 7.5625f * v * v + 0.75f; }
		if (v < 0.90909f) { v -= 0.818181f; return 7.5625f * v * v + 0.9375f; }
		v -= 0.9545454f;
		return 7.5625f * v * v + 0.984375f;
	}

	// Applies the eased factor (0 = from, 1 = to).
	protected abstract void OnUpdate(float factor);
}
