namespace com.braravan.gamecontroller
{
	/// <summary>
	/// Controller trigger.
	/// </summary>
	public enum ControllerTrigger
	{
		/// <summary>
		/// Left is zero and so the default for an unset field.
		/// </summary>
		Left,
		Right
	}
}
