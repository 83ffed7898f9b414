namespace com.braravan.gamecontroller
{
	/// <summary>
	/// Controller button state.
	/// </summary>
	public enum ControllerButtonState
	{
		/// <summary>
		/// Press is zero and so the default state for an unset field.
		/// </summary>
		Press,
		Up,
		Down
	}
}
