namespace com.braravan.gamecontroller
{
	/// <summary>
	/// Player number, starting at 1: P01 uses controller slot 0 and the "Joy1" axes and buttons.
	/// </summary>
	public enum ControllerPlayerIndex
	{
		P01 = 1,
		P02 = 2,
		P03 = 3,
		P04 = 4,
		P05 = 5,
		P06 = 6,
		P07 = 7,
		P08 = 8
	}
}
