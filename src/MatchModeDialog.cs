/*
 * Lets the user pick a quick, one-set or three-set match, with a remember checkbox, and slides in
 * and out with a TweenPosition. Either outcome is reported to eventReceiver as an OnCloseMatchMode
 * message carrying true for a selection and false for closing.
 */
using UnityEngine;

public class MatchModeDialog : MonoBehaviour {

	[SerializeField] private GameObject eventReceiver;
	[SerializeField] private UISprite rememberCheckbox;

	[HideInInspector] public bool isRemember = false;
	
	private TweenPosition tweenPosition;
	
	// Use this for initialization
	private void Start () {
		SetRememberCheck(UserData.isRememberMatchMode);
		
		// Show and Hide use this tween, so they need Start to have run.
		tweenPosition = GetComponent<TweenPosition>();
	}
	
	public void OnSelectModeQuick(object p_sender) {
		UserData.matchMode = MatchMode.QuickMatch;
		OnSelectedMode();
	}

	public void OnSelectMode1Set(object p_sender) {
		UserData.matchMode = MatchMode.OneSetMatch;
		OnSelectedMode();
	}

	public void OnSelectMode3Set(object p_sender) {
		UserData.matchMode = MatchMode.ThreeSetMatch;
		OnSelectedMode();
	}
	
	private void OnSelectedMode() {
		AudioController.Play("ui_positive");
		
		// The remember flag is saved only when a mode is picked; closing discards checkbox
		// changes.
		UserData.isRememberMatchMode = isRemember;			
		
		Hide();
		
		eventReceiver.SendMessage("OnCloseMatchMode", true);
	}
	
	public void OnClickClose(object p_sender) {
		AudioController.Play("ui_negative");
		
		Hide();
		
		eventReceiver.SendMessage("OnCloseMatchMode", false);
	}
	
	public void OnSelectRemember(object p_sender) {
		AudioController.Play("ui_positive");
		
		SetRememberCheck(!isRemember);			
	}
	
	/// <summary>
	/// The sprite always mirrors isRemember.
	/// </summary>
	public void SetRememberCheck(bool p_select) {
		isRemember = p_select;
		if (isRemember) {
			rememberCheckbox.spriteName = "matchMode_checkBoxTick";
		} else {
			rememberCheckbox.spriteName = "matchMode_checkBox";
		}
	}
	
	public void Show(float p_delay = 0f) {
		// Showing slides in after the given pause, while hiding starts at once.
		tweenPosition.delay = p_delay;
		tweenPosition.duration = 0.25f;
		
		tweenPosition.Play(true);
	}
	
	public void Hide() {
		// Both directions take 0.25 seconds.
		tweenPosition.delay = 0f;
		tweenPosition.duration = 0.25f;

		tweenPosition.Play(false);
	}
}
