// Stand-in for NGUI's UIPlayTween: on its trigger (or Play) it plays the tweens of `tweenGroup` on
// `tweenTarget` (and its children if includeChildren) in `playDirection`.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;

	public void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	public void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnPress || trigger == (isPressed ? Trigger.OnPressTrue : Trigger.OnPressFalse))
			Play(trigger != Trigger.OnPress || isPressed);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			go.SetActive(true);
		}

		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			if (playDirection == Direction.Toggle)
			{
				if (resetOnPlay) tw.ResetToBeginning();
				tw.Toggle();
			}
			else
			{
				bool fwd = forward ? playDirection == Direction.Forward : playDirection == Direction.Reverse;
				if (resetOnPlay)
				{
					tw.Play(fwd);
					tw.ResetToBeginning();
				}
				tw.Play(fwd);
			}
			if (disableWhenFinished != DisableCondition.DoNotDisable)
			{
				tw.finished -= OnTweenFinished;
				tw.finished += OnTweenFinished;
			}
		}
	}

	private void OnTweenFinished(UITweener tw)
	{
		tw.finished -= OnTweenFinished;
		// Each tween deactivates its own object as it ends, whereas NGUI waits until every tween
		// of the group has stopped in that direction and then deactivates tweenTarget.
		if ((int)tw.direction == (int)disableWhenFinished) tw.gameObject.SetActive(false);
	}
}
