// Stand-ins for NGUI's UITweener, TweenPosition, TweenScale and TweenAlpha: linear interpolation over duration after
// delay while enabled; at the end the tween disables itself and runs onFinished once.
using UnityEngine;
using System.Collections.Generic;

public abstract class UITweener : MonoBehaviour
{
	static public UITweener current;

	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	/// <summary>
	/// Never read in this stub; NGUI's tweener sends its callWhenFinished message to this object at
	/// the end, and this stub has no such field.
	/// </summary>
	public GameObject eventReceiver;

	float mFactor = 0f;
	int mDir = 1;
	bool mStarted = false;
	float mWait = 0f;

	/// <summary>
	/// Setter only here, whereas NGUI's tweenFactor can also be read.
	/// </summary>
	public float tweenFactor { set { mFactor = Mathf.Clamp01(value); OnUpdate(mFactor); } }

	void Update ()
	{
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= Time.deltaTime; return; }
		mFactor = Mathf.Clamp01(mFactor + (duration > 0f ? Time.deltaTime / duration : 1f) * mDir);
		OnUpdate(mFactor);
		if (mFactor == (mDir > 0 ? 1f : 0f))
		{
			enabled = false;
			mStarted = false;
			UITweener prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = prev;
		}
	}

	void OnDisable () { mStarted = false; }

	public void PlayForward () { Play(true); }
	public void PlayReverse () { Play(false); }

	public void Play (bool forward)
	{
		mDir = forward ? 1 : -1;
		enabled = true;
	}

	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = mDir < 0 ? 1f : 0f;
		OnUpdate(mFactor);
	}

	protected abstract void OnUpdate (float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Transform cachedTransform { get { return transform; } }

	protected override void OnUpdate (float f) { cachedTransform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate (float f) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate (float f)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, f);
	}
}
