/*
 * Twenty mapping kinds numbered zero to nineteen; None is last at nineteen, so an unset field's
 * zero is the first mapping, not None.
 */
namespace com.braravan.gamecontroller
{
	public enum ControllerMapType
	{
		Amazon_CONSOLE,
		Amazon_REMOTE,
		Ouya_CONSOLE,
		PS3_ANDROID,
		XBOX360_ANDROID_wireless,
		XBOX360_ANDROID,
		GameStick_CONSOLE,
		Broadcom_ANDROID,
		MogaPro_ANDROID,
		Generic_ANDROID,
		Ouya_WIN,
		PS3_WIN,
		XBox360_WIN,
		GameStick_WIN,
		MotionInJoy_WIN,
		PS3_OSX,
		GameStick_OSX,
		TattieBogle_OSX,
		Unknown,
		None
	}
}
