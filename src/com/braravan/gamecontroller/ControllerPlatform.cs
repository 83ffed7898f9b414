/*
 * Four platforms numbered zero to three, with MacOS as the default zero.
 */
namespace com.braravan.gamecontroller
{
	public enum ControllerPlatform
	{
		MacOS,
		Windows,
		Android,
		iOS
	}
}
