/*
 * Declares an interface with one method taking a device index, a class name and a StringBuilder
 * for a device name.
 */
using System.IO.Ports;
using System.Text;

namespace DevInfo
{
    interface IDeviceInfo
    {
        int EnumerateDevices(uint DeviceIndex, string ClassName, StringBuilder DeviceName);
    }
}
