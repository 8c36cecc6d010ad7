// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition): a tween plays
// while it is enabled, in unscaled time, so enabling or adding one starts it; a Once tween that
// reaches its end switches itself off and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	float mLastTime;

	public void SetOnFinished(EventDelegate.Callback callback)
	{
		SetOnFinished(new EventDelegate(callback));
	}

	public void SetOnFinished(EventDelegate del)
	{
		onFinished.Clear();
		onFinished.Add(del);
	}

	/// <summary>Plays towards the "to" end.</summary>
	public void PlayForward()
	{
		Play(1f);
	}

	/// <summary>Plays back the other way from where the tween stands.</summary>
	public void Toggle()
	{
		Play(-mDirection);
	}

	void Play(float direction)
	{
		mDirection = direction;
		if (enabled) Restart();
		else enabled = true;
	}

	void OnEnable()
	{
		Restart();
	}

	// Starts timing from now; a Once tween that already stands at its end starts over.
	void Restart()
	{
		mLastTime = Time.unscaledTime;
		if (style == Style.Once && AtEnd()) mFactor = mDirection > 0f ? 0f : 1f;
		Sample(Ease(mFactor));
	}

	bool AtEnd() { return mDirection > 0f ? mFactor >= 1f : mFactor <= 0f; }

	void Update()
	{
		float delta = Time.unscaledTime - mLastTime;
		mLastTime = Time.unscaledTime;
		mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
		if (style == Style.Loop)
		{
			mFactor = Mathf.Repeat(mFactor, 1f);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
			mFactor = Mathf.Clamp01(mFactor);
		}
		else
		{
			mFactor = Mathf.Clamp01(mFactor);
		}
		Sample(Ease(mFactor));
		if (style == Style.Once && AtEnd())
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	float Ease(float t)
	{
		switch (method)
		{
			case Method.EaseIn: return t * t;
			case Method.EaseOut: return 1f - (1f - t) * (1f - t);
			case Method.EaseInOut: return t * t * (3f - 2f * t);
			default: return t;
		}
	}

	/// <summary>Applies the value at the eased point t (0 = from, 1 = to).</summary>
	protected abstract void Sample(float t);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float t)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = from + (to - from) * t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float t)
	{
		transform.localScale = from + (to - from) * t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float t)
	{
		transform.localPosition = from + (to - from) * t;
	}
}
