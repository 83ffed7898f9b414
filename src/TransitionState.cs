/// <summary>
/// Six states numbered zero to five, with None as the default value.
/// </summary>
public enum TransitionState
{
	None,
	Initial,
	Waiting,
	WaitingToStart,
	WaitingToTransition,
	Finished
}
