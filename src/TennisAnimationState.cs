/// <summary>
/// Eight animation states numbered zero to seven, with None as the default.
/// </summary>
public enum TennisAnimationState
{
	None,
	Moving,
	SwingReady,
	Swinging,
	Diving,
	Sliding,
	Taunting,
	Serving
}
