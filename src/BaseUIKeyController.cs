/*
 * Gives each key- or gamepad-navigable UI element links to neighbours in six directions. It moves
 * selection along those links, skipping disabled or inactive elements, and sends a configured
 * message when the element is activated or used as back. Each Select* call either selects this
 * element if it is idle, or hands selection to the first usable neighbour; it returns whichever
 * element now holds focus. Nested tween helpers interpolate a float or Vector3 linearly against
 * real time, and ButtonKeyController uses the Vector3 one to pulse its scale while selected.
 */
using UnityEngine;
using System;

public class BaseUIKeyController : MonoBehaviour {

	/// <summary>
	/// Neighbour reached by SelectLeft. Each isAllowChange flag lets a move arriving from the
	/// opposite direction overwrite this link, so the way back leads to where the user came from.
	/// </summary>
	public BaseUIKeyController leftController;
	public bool isAllowChangeLeftController;

	public BaseUIKeyController rightController;
	public bool isAllowChangeRightController;

	public BaseUIKeyController upController;
	public bool isAllowChangeUpController;

	public BaseUIKeyController downController;
	public bool isAllowChangeDownController;

	public BaseUIKeyController tabLeftController;
	public bool isAllowChangeTabLeftController;

	public BaseUIKeyController tabRightController;
	public bool isAllowChangeTabRightController;

	/// <summary>
	/// A true value set before start means selected at start. Start clears it and then calls
	/// Select(true), so overrides that return early on unchanged state, as in ButtonKeyController,
	/// still run their selection effect.
	/// </summary>
	public bool isSelected = false;
	public bool isDisabled = false;
	public bool isAllowActiveWhenNotSelected = false;

	public bool isDefaultUI = false;
	public bool isDefaultBackUI = false;

	public GameObject eventHandler;
	public string activeMethod;
	public string activeParam = null;
	public string activeSound;

	/// <summary>
	/// Holds isSelected while a panel is covered: PanelsKeyController calls SaveSelectedState
	/// before pushing the panel and LoadSelectedState when it comes back.
	/// </summary>
	protected bool _saveSelectedState;

	protected virtual void Start()
	{
		if (isSelected)
		{
			isSelected = false;
			Select(true);
		}
	}

	protected virtual void Update()
	{

	}

	public virtual void Select(bool p_select)
	{
		isSelected = p_select;
	}

	public virtual void SaveSelectedState()
	{
		_saveSelectedState = isSelected;
	}

	public virtual void LoadSelectedState()
	{
		Select( _saveSelectedState );
	}

	/// <summary>
	/// Moves focus away from a selected element by trying right, left, down, up, tab left and tab
	/// right in that order; each Select* returns this while no usable neighbour is found. Because
	/// isDisabled is already set, none of those calls can take the idle branch and reselect this
	/// element. Returns the new focus, or null when nothing was found or the element was not
	/// selected. With p_effectNextSelect false, the neighbour is returned but not selected.
	/// </summary>
	public virtual BaseUIKeyController Disable(bool p_effectNextSelect = true)
	{
		isDisabled = true;
		
		if (isSelected)
		{
			BaseUIKeyController target = SelectRight(p_effectNextSelect);
			if (target == this)
			{
				target = SelectLeft(p_effectNextSelect);
			}
			
			if (target == this)
			{
				target = SelectDown(p_effectNextSelect);
			}
			
			if (target == this)
			{
				target = SelectUp(p_effectNextSelect);
			}

			if (target == this)
			{
				target = SelectTabLeft(p_effectNextSelect);
			}

			if (target == this)
			{
				target = SelectTabRight(p_effectNextSelect);
			}
			
			if (isSelected)
			{
				Select(false);
			}
			
			if (target == this)
			{
				return null;
			}
			return target;
		}
		
		return null;
	}

	public virtual void Enable()
	{
		isDisabled = false;
	}
	
	public virtual BaseUIKeyController SelectLeft(bool p_effectNextSelect = true)
	{
		// An idle, enabled element takes focus itself instead of moving, so the first key press
		// after focus was lost lands here.
		if (!isSelected && !isDisabled)
		{
			Select(true);
			return this;
		}
		
		BaseUIKeyController target = leftController;
		// Skips disabled or inactive elements and stops at the first usable one, at the end of the
		// chain, or on coming back to this element. With A.left = B (disabled) and B.left = C,
		// focus goes from A to C, and C.right becomes A when allowed.
		while (target != null && target != this)
		{
			if (target.isDisabled || !target.gameObject.activeSelf)
			{
				target = target.leftController;
				continue;
			}

			Select(false);

			if (p_effectNextSelect)
			{
				target.Select(true);
			}

			if (target.isAllowChangeRightController)
			{
				target.rightController = this;
			}

			break;
		}
		
		// No usable element found: focus stays and this is returned, so the caller never receives
		// null.
		if (target == null)
		{
			return this;
		}
		
		return target;
	}

	public virtual BaseUIKeyController SelectRight(bool p_effectNextSelect = true)
	{
		if (!isSelected && !isDisabled)
		{
			Select(true);
			return this;
		}
		
		BaseUIKeyController target = rightController;
		while (target != null && target != this)
		{
			if (target.isDisabled || !target.gameObject.activeSelf)
			{
				target = target.rightController;
				continue;
			}
			
			Select(false);
			
			if (p_effectNextSelect)
			{
				target.Select(true);
			}

			if (target.isAllowChangeLeftController)
			{
				target.leftController = this;
			}

			break;
		}
		
		if (target == null)
		{
			return this;
		}
		
		return target;
	}

	public virtual BaseUIKeyController SelectUp(bool p_effectNextSelect = true)
	{
		if (!isSelected && !isDisabled)
		{
			Select(true);
			return this;
		}
		
		BaseUIKeyController target = upController;
		while (target != null && target != this)
		{
			if (target.isDisabled || !target.gameObject.activeSelf)
			{
				target = target.upController;
				continue;
			}
			
			Select(false);
			
			if (p_effectNextSelect)
			{
				target.Select(true);
			}

			if (target.isAllowChangeDownController)
			{
				target.downController = this;
			}

			break;
		}
		
		if (target == null)
		{
			return this;
		}
		
		return target;
	}

	public virtual BaseUIKeyController SelectDown(bool p_effectNextSelect = true)
	{
		if (!isSelected && !isDisabled)
		{
			Select(true);
			return this;
		}
		
		BaseUIKeyController target = downController;
		while (target != null && target != this)
		{
			if (target.isDisabled || !target.gameObject.activeSelf)
			{
				target = target.downController;
				continue;
			}
			
			Select(false);
			
			if (p_effectNextSelect)
			{
				target.Select(true);
			}

			if (target.isAllowChangeUpController)
			{
				target.upController = this;
			}

			break;
		}
		
		if (target == null)
		{
			return this;
		}
		
		return target;
	}

	public virtual BaseUIKeyController SelectTabLeft(bool p_effectNextSelect = true)
	{
		if (!isSelected && !isDisabled)
		{
			Select(true);
			return this;
		}
		
		BaseUIKeyController target = tabLeftController;
		while (target != null && target != this)
		{
			if (target.isDisabled || !target.gameObject.activeSelf)
			{
				target = target.tabLeftController;
				continue;
			}

			Select(false);

			if (p_effectNextSelect)
			{
				target.Select(true);
			}

			if (target.isAllowChangeTabRightController)
			{
				target.tabRightController = this;
			}

			break;
		}
		
		if (target == null)
		{
			return this;
		}
		
		return target;
	}
	
	public virtual BaseUIKeyController SelectTabRight(bool p_effectNextSelect = true)
	{
		if (!isSelected && !isDisabled)
		{
			Select(true);
			return this;
		}
		
		BaseUIKeyController target = tabRightController;
		while (target != null && target != this)
		{
			if (target.isDisabled || !target.gameObject.activeSelf)
			{
				target = target.tabRightController;
				continue;
			}
			
			Select(false);
			
			if (p_effectNextSelect)
			{
				target.Select(true);
			}
			
			if (target.isAllowChangeTabLeftController)
			{
				target.tabLeftController = this;
			}
			
			break;
		}
		
		if (target == null)
		{
			return this;
		}
		
		return target;
	}

	/// <summary>
	/// Fails when disabled, when no handler or method name is set, or when not selected unless
	/// isAllowActiveWhenNotSelected is true; in that last case the element is selected before the
	/// message is sent.
	/// </summary>
	public virtual bool DoActive()
	{
		if (isDisabled || ((!isAllowActiveWhenNotSelected && !isSelected)
		    || eventHandler == null || activeMethod == null || activeMethod == string.Empty))
		{
			return false;
		}

		if (!isSelected)
		{
			Select(true);
		}

		if (activeParam == null || activeParam == string.Empty)
		{
			eventHandler.SendMessage(activeMethod);
		}
		else
		{
			eventHandler.SendMessage(activeMethod, activeParam);
		}

		return true;
	}

	/// <summary>
	/// Sends the same message as DoActive but needs no selection, since the back UI is triggered
	/// while focus sits on another element.
	/// </summary>
	public virtual bool DoBack()
	{
		if (isDisabled || eventHandler == null || activeMethod == null || activeMethod == string.Empty)
		{
			return false;
		}
		
		if (activeParam == null || activeParam == string.Empty)
		{
			eventHandler.SendMessage(activeMethod);
		}
		else
		{
			eventHandler.SendMessage(activeMethod, activeParam);
		}
		
		return true;
	}

	/// <summary>
	/// Linear float tween timed by Time.realtimeSinceStartup, which ignores Time.timeScale. The
	/// owner calls Init and then polls Update each frame while isComplete is false.
	/// </summary>
	protected class NumberTweenItem
	{
		public bool isComplete = true;

		private float init;
		private float target;
		private float range;
		private float totalTime;
		private float startTime;
		public float value;
		public Action onComplete;

		public void Init(float p_init, float p_target, float p_time, float p_delay, Action p_onComplete = null)
		{
			init = p_init;
			target = p_target;
			range = target - init;
			totalTime = p_time;
			// Until the delay has passed, Update returns the initial value unchanged.
			startTime = Time.realtimeSinceStartup + p_delay;
			onComplete = p_onComplete;
			isComplete = false;
			
			value = init;
		}

		public float Update()
		{
			if (Time.realtimeSinceStartup < startTime)
			{
				return value;
			}

			// Elapsed fraction, clamped to 1. For example, from 0 to 10 over 0.2 s, 0.05 s after
			// start gives 0.25 and value 2.5.
			float time = (Time.realtimeSinceStartup - startTime) / totalTime;
			if (time > 1)
			{
				time = 1;
			}

			value = init + range * time;

			// Fires onComplete on the update that reaches the end. The callback may call Init
			// again, which resets isComplete and starts a new run.
			if (time == 1)
			{
				isComplete = true;
				if (onComplete != null)
				{
					onComplete();
				}
			}

			return value;
		}

		/// <summary>
		/// Sets the value at a caller-given fraction with no clamping and no change to timing or
		/// isComplete, so 1.5 overshoots by half the range.
		/// </summary>
		public float Update(float p_rateTime)
		{
			value = init + range * p_rateTime;
			return value;
		}
	}

	protected class Vector3TweenItem
	{
		public bool isComplete = true;

		private Vector3 init;
		private Vector3 target;
		private Vector3 range;
		private float totalTime;
		private float startTime;
		public Vector3 value;
		public Action onComplete;

		public void Init(Vector3 p_init, Vector3 p_target, float p_time, float p_delay, Action p_onComplete = null)
		{
			init = p_init;
			target = p_target;
			range = target - init;
			totalTime = p_time;
			startTime = Time.realtimeSinceStartup + p_delay;
			onComplete = p_onComplete;
			isComplete = false;
			
			value = init;
		}
		
		public Vector3 Update()
		{
			if (Time.realtimeSinceStartup < startTime)
			{
				return value;
			}
			
			float time = (Time.realtimeSinceStartup - startTime) / totalTime;
			if (time > 1)
			{
				time = 1;
			}
			
			value = init + range * time;
			
			if (time == 1)
			{
				isComplete = true;
				if (onComplete != null)
				{
					onComplete();
				}
			}
			
			return value;
		}
		
		public Vector3 Update(float p_rateTime)
		{
			value = init + range * p_rateTime;
			return value;
		}		
	}
}

public class ButtonKeyController : BaseUIKeyController
{
	public Transform targetEffect;

	private Vector3 initScale;
	private Vector3 bigScale;
	private Vector3 smallScale;
	Vector3TweenItem tweenScale = new Vector3TweenItem();

	/// <summary>
	/// Set by GetEventFromUIButtonMessage; DoActive then sends it as the sender.
	/// </summary>
	protected UIButtonMessage buttonMessage;

	/// <summary>
	/// Takes the target and function name of p_buttonMessage, or of this object's own
	/// UIButtonMessage when null, so the key or gamepad active press calls the same handler as a
	/// tap, with that UIButtonMessage (and its passedValue) as the sender.
	/// </summary>
	public void GetEventFromUIButtonMessage(UIButtonMessage p_buttonMessage = null)
	{
		if (p_buttonMessage == null)
		{
			p_buttonMessage = GetComponent<UIButtonMessage>();
		}

		if (p_buttonMessage == null)
		{
			return;
		}

		buttonMessage = p_buttonMessage;
		// Falls back to the UIButtonMessage's own GameObject, so eventHandler is not left null
		// here.
		eventHandler = (buttonMessage.target != null) ? buttonMessage.target : buttonMessage.gameObject;
		activeMethod = buttonMessage.functionName;
	}

	/// <summary>
	/// With a UIButtonMessage taken, its current target and function are called with it as the
	/// only argument; otherwise the base behaviour applies.
	/// </summary>
	public override bool DoActive()
	{
		if (buttonMessage == null)
		{
			return base.DoActive();
		}

		// Re-reads target and function name on every press, so later edits to the UIButtonMessage
		// take effect.
		GetEventFromUIButtonMessage(buttonMessage);
		if (isDisabled || (!isAllowActiveWhenNotSelected && !isSelected)
		    || activeMethod == null || activeMethod == string.Empty)
		{
			return false;
		}

		if (!isSelected)
		{
			Select(true);
		}

		eventHandler.SendMessage(activeMethod, buttonMessage);
		return true;
	}

	/// <summary>
	/// As a back UI, a button with a UIButtonMessage sends it to its handler too.
	/// </summary>
	public override bool DoBack()
	{
		if (buttonMessage == null)
		{
			return base.DoBack();
		}

		GetEventFromUIButtonMessage(buttonMessage);
		if (isDisabled || activeMethod == null || activeMethod == string.Empty)
		{
			return false;
		}

		eventHandler.SendMessage(activeMethod, buttonMessage);
		return true;
	}

	protected override void Start ()
	{
		// A button with no handler set follows its own UIButtonMessage.
		if (eventHandler == null)
		{
			GetEventFromUIButtonMessage();
		}

		if (targetEffect == null)
		{
			targetEffect = this.transform;
		}

		// Captured before base.Start, because base.Start may call Select(true) and start the pulse
		// from these values. A local scale of (1,1,1) pulses between (1,1,1) and (0.8,0.8,0.8).
		initScale = targetEffect.localScale;
		bigScale = initScale * 1f;
		smallScale = initScale * 0.8f;

		base.Start();
	}

	public override void Select( bool p_select )
	{
		// Returning on unchanged state keeps a running pulse from restarting on repeated
		// Select(true) calls.
		if (isSelected == p_select)
		{
			return;
		}

		isSelected = p_select;
		
		//plus minor effect
		if (isSelected)
		{
			// AnimScaleDown and AnimScaleUp name each other as onComplete, so the scale pulses
			// every 0.2 s while selected.
			AnimScaleDown();
		}
		else
		{
			// This tween has no callback, which ends the pulse loop and returns to the captured
			// scale in 0.1 s from wherever the pulse was.
			AnimScaleBackInit();
		}
	}

	protected override void Update ()
	{
		base.Update();

		if (!tweenScale.isComplete)
		{
			targetEffect.localScale = tweenScale.Update();
		}
	}

	private void AnimScaleBackInit()
	{
		tweenScale.Init(targetEffect.localScale, initScale, 0.1f, 0);
	}

	private void AnimScaleUp()
	{
		tweenScale.Init(smallScale, bigScale, 0.2f, 0f, AnimScaleDown);
	}

	private void AnimScaleDown()
	{
		tweenScale.Init(bigScale, smallScale, 0.2f, 0f, AnimScaleUp);
	}
}
