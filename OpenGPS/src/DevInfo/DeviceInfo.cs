using System.IO.Ports;
using System.Text;

namespace DevInfo
{
	/// <summary>
	/// Hands out the device enumerator for this machine.
	/// </summary>
	class DeviceInfoFactory
	{
		public static IDeviceInfo GetDeviceInfo()
		{
			return new SerialPortDeviceInfo();
		}
	}

	/// <summary>
	/// Lists the serial ports SerialPort.GetPortNames reports as the "Ports" class; each name ends
	/// in "(port name)", e.g. "Communications Port (COM3)".
	/// </summary>
	class SerialPortDeviceInfo : IDeviceInfo
	{
		/// <summary>
		/// ERROR_NO_MORE_ITEMS, returned past the last device or for any other class.
		/// </summary>
		public const int NoMoreItems = 259;

		public int EnumerateDevices(uint DeviceIndex, string ClassName, StringBuilder DeviceName)
		{
			string[] names = ClassName == "Ports" ? SerialPort.GetPortNames() : new string[0];
			if(DeviceIndex >= names.Length)
				return NoMoreItems;
			DeviceName.Append("Communications Port (" + names[DeviceIndex] + ")");
			return 0;
		}
	}
}
