// Stand-in for NGUI's AnimationOrTween.Trigger: the events that start a UIPlayTween or a UIButtonMessage.
namespace AnimationOrTween
{
	public enum Trigger { OnClick, OnPress, OnPressTrue, OnPressFalse, }
}
