/*
 * Four deadzone modes numbered zero to three, with None as zero.
 */
namespace com.braravan.gamecontroller
{
	public enum DeadzoneType
	{
		None,
		AxialClip,
		CircularClip,
		CircularMap
	}
}
