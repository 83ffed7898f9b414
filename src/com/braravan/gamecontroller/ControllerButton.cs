/*
 * Seventeen buttons numbered zero to sixteen, from A through SYSTEM, in declared order.
 */
namespace com.braravan.gamecontroller
{
	/// <summary>
	/// Controller button.
	/// </summary>
	public enum ControllerButton
	{
		A,
		B,
		X,
		Y,
		LB,
		RB,
		L3,
		R3,
		LT,
		RT,
		DU,
		DD,
		DL,
		DR,
		START,
		SELECT,
		SYSTEM
	}
}
