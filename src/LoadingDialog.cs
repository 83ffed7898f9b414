/*
 * Shows a modal loading message with an optional spinning icon, registering itself with
 * PanelsKeyController while visible. It can close on a click or the back button when allowed, or
 * after a timeout. actionWhenClose runs once on closing.
 */
using UnityEngine;
using System.Collections;
using com.braravan.gamecontroller;

public class LoadingDialog : MonoBehaviour {
	public UISprite loadingIcon;
	public UILabel loadingText;
	public UISprite darkBackground;
	public GameObject blockControl;
	public System.Action actionWhenClose;
	public bool allowClickClose;
	
	public void Show(string p_text, bool p_loadingIcon, bool p_allowClickClose = false, float p_closeTime = -1) {
		SetActive(true);
		SetText(p_text);
		if (p_loadingIcon) {
			ShowLoadingIcon();
		} else {
			HideLoadingIcon();
		}
		
		allowClickClose = p_allowClickClose;
		
		// A non-positive time, -1 by default, leaves the dialog open until it is closed.
		if (p_closeTime > 0) {
			CloseByTime(p_closeTime);
		}
	}
	
	public void SetActive(bool p_active) {
		// Every show or hide clears the callback, so actionWhenClose must be assigned after Show.
		actionWhenClose = null;
		
		gameObject.SetActive(p_active);
		if (p_active) {
			PanelsKeyController.ActivePanel("LoadingDialog", null, null);
		} else {
			PanelsKeyController.RemovePanel("LoadingDialog");
		}
	}
	
	public void SetText(string p_text) {
		if (loadingText != null) {
			loadingText.text = p_text;
		}
	}
	
	public void SetTextColor(Color p_color) {
		if (loadingText != null) {
			loadingText.color = p_color;
		}
	}
	
	public void OnClickClose() {
		if (allowClickClose) Close();
	}
	
	public void Close() {
		// Runs the callback before deactivating, then clears it so it runs only once.
		if (actionWhenClose != null) actionWhenClose();
		actionWhenClose = null;
		
		SetActive(false);
	}
	
	public void CloseByTime(float p_seconds) {
		StartCoroutine(_CloseByTime(p_seconds));
	}
	
	/// <summary>
	/// Deactivating the GameObject stops this coroutine, so an earlier Close cancels the timed
	/// close.
	/// </summary>
	protected IEnumerator _CloseByTime(float p_seconds) {
		yield return new WaitForSeconds(p_seconds);
		Close();
	}
	
	void Update() {
		if (loadingIcon != null) {
			loadingIcon.transform.Rotate(Vector3.forward * -2.5f);
		}
		
		// The back button closes the dialog only when click-close is allowed and this panel is the
		// active one.
		if (allowClickClose && PanelsKeyController.IsActivating("LoadingDialog") &&
			ControllerWrapper.Instance.GetButtonDown_Back()) {
			Close();
		}
	}
	
	public void HideLoadingIcon() {
		if (loadingIcon != null) {
			loadingIcon.gameObject.SetActive(false);
		}
	}
	
	public void ShowLoadingIcon() {
		if (loadingIcon != null) {
			loadingIcon.gameObject.SetActive(true);
		}
	}
}
