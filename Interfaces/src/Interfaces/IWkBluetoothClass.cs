/*
 * Read-only pair of int class values, full and major.
 */
namespace Interfaces
{
	public interface IWkBluetoothClass
	{
		int DeviceClass { get;}

		int MajorDeviceClass { get; }
	}
}
