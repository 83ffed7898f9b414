// Stand-in for NGUI's UITweener: the base tween. It moves a factor from 0 to 1 (or back) over `duration`
// after `delay`, frame by frame in Update, and hands the eased factor to the subclass. ignoreTimeScale uses
// real time. When a one-shot tween ends it disables itself and sends `callWhenFinished` (with itself as the
// argument) to `eventReceiver`.
using UnityEngine;
using AnimationOrTween;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, }
	public enum Style { Once, Loop, PingPong, }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;

	/// <summary>Raised when a one-shot tween reaches its end (UIPlayTween listens).</summary>
	internal System.Action<UITweener> finished;

	private bool mStarted;
	private float mStartTime;
	private float mLastRealTime = -1f;
	private float mAmountPerDelta = 1000f;
	private float mFactor;

	public float amountPerDelta
	{
		get
		{
			float a = duration > 0f ? 1f / duration : 1000f;
			if (Mathf.Abs(mAmountPerDelta) != a) mAmountPerDelta = mAmountPerDelta < 0f ? -a : a;
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	public Direction direction { get { return amountPerDelta < 0f ? Direction.Reverse : Direction.Forward; } }

	protected virtual void Start() { Update(); }

	protected virtual void OnEnable() { mLastRealTime = -1f; }

	protected virtual void Update()
	{
		float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		float delta;
		if (ignoreTimeScale)
		{
			delta = mLastRealTime < 0f ? 0f : now - mLastRealTime;
			mLastRealTime = now;
		}
		else delta = Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
		}
		if (now < mStartTime) return;

		mFactor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mAmountPerDelta = -mAmountPerDelta; }
			else if (mFactor < 0f) { mFactor = -mFactor; mAmountPerDelta = -mAmountPerDelta; }
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (finished != null) finished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor, false);
	}

	/// <summary>Applies the eased value of this factor to the target.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
			case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
			case Method.EaseInOut: val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI); break;
		}
		OnUpdate(val, isFinished);
	}

	public void Play() { Play(true); }

	/// <summary>Plays forward (towards `to`) or in reverse (towards `from`) from the current factor.</summary>
	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Plays in the other direction.</summary>
	public void Toggle()
	{
		Play(amountPerDelta < 0f);
	}

	/// <summary>Goes back to the start of the current direction; the delay counts again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mLastRealTime = -1f;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
