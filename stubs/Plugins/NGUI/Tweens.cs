// Stand-in for NGUI 2.x UITweener and TweenColor: the tween runs over its duration in the frame loop, then calls callWhenFinished on eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear = 0, EaseOut = 2 }

	public Method method = Method.Linear;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;

	void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.unscaledDeltaTime / duration) : 1f;
		Sample(mFactor);
		if (mFactor < 1f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	void Sample(float factor)
	{
		OnUpdate(method == Method.EaseOut ? (float)System.Math.Sin(factor * System.Math.PI * 0.5) : factor);
	}

	protected abstract void OnUpdate(float factor);

	// Finds or adds the tweener on go and restarts it.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		UITweener tw = comp;
		tw.mFactor = 0f;
		tw.duration = duration;
		tw.enabled = true;
		return comp;
	}

	protected void Finish()
	{
		mFactor = 1f;
		Sample(1f);
		enabled = false;
	}
}

// Tweens the colour of the UIWidget on its GameObject from `from` to `to`.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget Widget { get { return GetComponent<UIWidget>(); } }

	protected override void OnUpdate(float factor)
	{
		UIWidget w = Widget;
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		UIWidget w = comp.Widget;
		comp.from = w != null ? w.color : comp.to;
		comp.to = color;
		if (duration <= 0f) comp.Finish();
		return comp;
	}
}
