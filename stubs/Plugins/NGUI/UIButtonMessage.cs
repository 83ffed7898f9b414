// Stand-in for NGUI's UIButtonMessage in the form this game uses: on its trigger it calls
// `target.SendMessage(functionName, this)`, passing itself, so handlers read `passedValue` from the sender.
// OnClick is public so a host can click the button.
using UnityEngine;
using AnimationOrTween;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public string passedValue;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	public void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	public void OnPress(bool isPressed)
	{
		if (enabled && (trigger == Trigger.OnPress || trigger == (isPressed ? Trigger.OnPressTrue : Trigger.OnPressFalse))) Send();
	}

	public void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target == null ? gameObject : target;
		if (!includeChildren)
		{
			go.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
			return;
		}
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			t.gameObject.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
	}
}
