/*
 * Two named devices plus Unknown, numbered zero to two.
 */
namespace com.braravan.gamecontroller
{
	public enum AndroidBluetoothDevice
	{
		Ouya,
		MogaPro,
		Unknown
	}
}
