/// <summary>
/// Values are implicit with Begin at 0, so inserting a state renumbers later states.
/// </summary>
public enum GameFlowStates
{
	Begin,
	Service,			// starting a new serve
	PostService,	// after the serve, before the set / guess on the return
	Rally,			// ball in play
	BallOut,		// about to reset
	Ending,			// point / game / set / match is over based on the actions n the previous state
	End				// move to results and cleanup
}
