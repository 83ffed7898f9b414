namespace com.braravan.gamecontroller
{
	/// <summary>
	/// Controller axis.
	/// </summary>
	public enum ControllerAxis
	{
		/// <summary>
		/// Axis names mirror the button names LT and RT, but they are a separate type.
		/// </summary>
		LX,
		LY,
		RX,
		RY,
		LT,
		RT,
		DX,
		DY
	}
}
