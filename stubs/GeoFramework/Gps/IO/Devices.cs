// Stand-in for GeoFramework (GPS.NET) devices: the static detection events and the devices an NmeaInterpreter reads.
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using GeoFramework.Gps.Emulators;

namespace GeoFramework.Gps.IO
{
    /// <summary>
    /// Detection events of every device an NmeaInterpreter is started with. A device counts as
    /// detected when its first sentence with a good checksum arrives.
    /// </summary>
    public static class Devices
    {
        public static event EventHandler DeviceDetectionStarted;
        public static event EventHandler<DeviceEventArgs> DeviceDetectionAttempted;
        public static event EventHandler<DeviceDetectionExceptionEventArgs> DeviceDetectionAttemptFailed;
        public static event EventHandler<DeviceEventArgs> DeviceDetected;
        public static event EventHandler DeviceDetectionCompleted;
        public static event EventHandler DeviceDetectionCanceled;

        internal static void OnDetectionStarted(Device device) { DeviceDetectionStarted?.Invoke(device, EventArgs.Empty); }

        internal static void OnDetectionAttempted(Device device) { DeviceDetectionAttempted?.Invoke(device, new DeviceEventArgs(device)); }

        internal static void OnDetectionAttemptFailed(Device device, Exception ex) { DeviceDetectionAttemptFailed?.Invoke(device, new DeviceDetectionExceptionEventArgs(device, ex)); }

        internal static void OnDetected(Device device) { DeviceDetected?.Invoke(device, new DeviceEventArgs(device)); }

        internal static void OnDetectionCompleted(Device device) { DeviceDetectionCompleted?.Invoke(device, EventArgs.Empty); }

        internal static void OnDetectionCanceled(Device device) { DeviceDetectionCanceled?.Invoke(device, EventArgs.Empty); }
    }

    /// <summary>
    /// A source of NMEA text.
    /// </summary>
    public abstract class Device
    {
        protected Device(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Opens the device and returns a reader of its sentences; throws when it cannot be opened.
        /// </summary>
        internal abstract TextReader Open();
    }

    /// <summary>
    /// A device whose sentences come from an emulator instead of hardware.
    /// </summary>
    public class VirtualDevice : Device
    {
        private readonly NmeaEmulator emulator;

        public VirtualDevice(NmeaEmulator emulator) : base("Virtual NMEA device")
        {
            this.emulator = emulator;
        }

        internal override TextReader Open()
        {
            return emulator;
        }
    }

    /// <summary>
    /// A receiver on a serial port, 8 data bits, no parity, one stop bit.
    /// </summary>
    public class SerialDevice : Device
    {
        private readonly int baudRate;

        public SerialDevice(string portName, int baudRate) : base(portName)
        {
            this.baudRate = baudRate;
        }

        internal override TextReader Open()
        {
            var port = new SerialPort(Name, baudRate);
            port.Open();
            return new StreamReader(port.BaseStream, Encoding.ASCII);
        }
    }

    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(Device device) { Device = device; }

        public Device Device { get; }
    }

    public class DeviceDetectionExceptionEventArgs : DeviceEventArgs
    {
        public DeviceDetectionExceptionEventArgs(Device device, Exception exception) : base(device)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
