/*
 * Three inputs, the two sticks and the DPad, numbered zero to two.
 */
namespace com.braravan.gamecontroller
{
	public enum ControllerJoystick
	{
		LStick,
		RStick,
		DPad
	}
}
