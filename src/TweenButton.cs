/*
 * Builds its own scale animation at Start by adding two UIPlayTween and two TweenScale components,
 * paired by tween group: 0 for press and 1 for release. On a press it sets UIGlobal.buttonPress
 * and sends the pressHandler message to target at once. A release is deferred through Invoke, so
 * DelayedRelease clears the flag and sends releaseHandler slightly later. Each message passes the
 * button component itself as its argument.
 */
using UnityEngine;

/// <summary>
/// Scales the button down on press and back up on release.
/// </summary>
public class TweenButton : MonoBehaviour
{
    private const float SCALE_MAX = 1f;
    /// <summary>
    /// A press shrinks the button to 85% of full size over 0.1 s, and a release grows it back to 1.
    /// </summary>
    private const float SCALE_MIN = 0.85f;
    private const float COLOR_MAX = 1f;
    private const float COLOR_MIN = 0.5f;
	
    [SerializeField]
    public GameObject target;
	
    [SerializeField]
    public string pressHandler;//PRESS_HANDLER
	
    [SerializeField]
    public string releaseHandler;//RELEASE_HANDLER
	
    private UIPlayTween pressTween;
    private UIPlayTween releaseTween;
    private TweenScale pressScaleAnim;
    private TweenScale releaseScaleAnim;
	
    private void Start ()
    {
        pressTween = gameObject.AddComponent<UIPlayTween> ();
        pressTween.tweenTarget = gameObject;
        // The tween group ties each UIPlayTween to the TweenScale with the same group number.
        pressTween.tweenGroup = 0;
        pressTween.trigger = AnimationOrTween.Trigger.OnPressTrue;
        pressTween.playDirection = AnimationOrTween.Direction.Forward;
        // resetOnPlay makes each press play the tween from its start.
        pressTween.resetOnPlay = true;
        pressTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
        pressTween.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
        pressTween.includeChildren = false;

        releaseTween = gameObject.AddComponent<UIPlayTween> ();
        releaseTween.tweenTarget = gameObject;
        releaseTween.tweenGroup = 1;
        releaseTween.trigger = AnimationOrTween.Trigger.OnPressFalse;
        // Plays the release scale forward, from SCALE_MIN back to SCALE_MAX as authored below.
        releaseTween.playDirection = AnimationOrTween.Direction.Forward;
        releaseTween.resetOnPlay = true;
        releaseTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
        releaseTween.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
        releaseTween.includeChildren = false;

        // SCALE

        pressScaleAnim = gameObject.AddComponent<TweenScale> ();
        pressScaleAnim.method = UITweener.Method.EaseOut;
        pressScaleAnim.duration = 0.1f;
        pressScaleAnim.tweenGroup = 0;
        pressScaleAnim.from.x = SCALE_MAX;
        pressScaleAnim.from.y = SCALE_MAX;
        pressScaleAnim.from.z = SCALE_MAX;
        pressScaleAnim.to.x = SCALE_MIN;
        pressScaleAnim.to.y = SCALE_MIN;
        pressScaleAnim.to.z = SCALE_MIN;
        releaseScaleAnim = gameObject.AddComponent<TweenScale> ();
        releaseScaleAnim.method = UITweener.Method.EaseOut;
        releaseScaleAnim.duration = 0.1f;
        releaseScaleAnim.tweenGroup = 1;
        releaseScaleAnim.from.x = SCALE_MIN;
        releaseScaleAnim.from.y = SCALE_MIN;
        releaseScaleAnim.from.z = SCALE_MIN;
        releaseScaleAnim.to.x = SCALE_MAX;
        releaseScaleAnim.to.y = SCALE_MAX;
        releaseScaleAnim.to.z = SCALE_MAX;
    }
	
    void OnPress (bool isPressed)
    {
        // A disabled component ignores both presses and releases.
        if (enabled) {
            if (isPressed) {
                UIGlobal.buttonPress = isPressed;
                // A null target or an empty handler name skips the message; DontRequireReceiver
                // means no error when target has no such method.
                if (target != null && pressHandler != string.Empty) {
                    target.SendMessage (pressHandler, this, SendMessageOptions.DontRequireReceiver);
                }
            } else {
                // Deferring the release keeps UIGlobal.buttonPress true until the Invoke fires, at
                // the earliest after this call returns.
                Invoke ("DelayedRelease", 0.001f);
            }
        }
    }
	
    private void DelayedRelease ()
    {
        UIGlobal.buttonPress = false;
        if (target != null && releaseHandler != string.Empty) {
            target.SendMessage (releaseHandler, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
