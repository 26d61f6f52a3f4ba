/*
 * Reads GPS data through GeoFramework's NMEA interpreter, fed either by an emulated device or by a
 * serial port, and appends a GpsInfo to GpsVars.LstGpsInfo whenever the position changes. RunGps
 * stores the GpsVars, builds a fresh interpreter and device map, wires the event handlers and then
 * starts reading. Speed events only update a static km/h value, which later position events copy
 * into their records, so each record carries the last speed seen before it. A detected device sets
 * GpsFound and each attempted device is recorded by name. The other handlers only print their own
 * name to the console when GpsEventsConsoleLog is on.
 */
using System;
using System.Collections.Generic;
using DxDvrCapture.Core.Base.Gps;
using DxDvrCapture.GpsManager.Interfaces;
using GeoFramework;
using GeoFramework.Gps;
using GeoFramework.Gps.Emulators;
using GeoFramework.Gps.IO;
using GeoFramework.Gps.Nmea;
using log4net;

namespace DxDvrCapture.GpsManager.Managers
{
    public class GeoFrameworkGpsManager : IGpsManager
    {
        /// <summary>
        /// This is the shared state object set by RunGps. Every handler reads its console flag and
        /// the position handler appends to its list, so it must be assigned before InitializeGps
        /// subscribes anything.
        /// </summary>
        private GpsVars GpsVars { get; set; }

        private NmeaInterpreter NmeaInterpreter { get; set; }

        /// <summary>
        /// Holds the devices reported by detection attempts, keyed by device name. It is replaced
        /// with an empty map on each RunGps call.
        /// </summary>
        private Dictionary<string, Device> FoundDevices { get; set; }

        public static readonly ILog LogManual = LogManager.GetLogger("Logger");

        /// <summary>
        /// Holds the last speed in whole km/h. Because it is static, it is shared by every instance
        /// of this class, and it stays 0 until the first speed event arrives.
        /// </summary>
        private static double currentSpeed = 0;

        /// <summary>
        /// Sets up and starts the interpreter. Any exception during setup is logged as fatal and
        /// sets GpsFound to false, and nothing is rethrown to the caller.
        /// </summary>
        public void RunGps(GpsVars gpsVars)
        {
            GpsVars = gpsVars;

            try
            {
                // Both are created before InitializeGps, which subscribes to the new interpreter's
                // events and needs the map for detection events.
                FoundDevices = new Dictionary<string, Device>();
                NmeaInterpreter = new NmeaInterpreter();

                #region Initialize GPS Interpreter
                InitializeGps();

                // No Com Port, Using Mock Device
                if (gpsVars.UseMockDevice || string.IsNullOrEmpty(gpsVars.DevicePortName) || gpsVars.DevicePortBaudRate <= 0)
                {
                    // The emulator is used when it is requested, when the port name is empty, or
                    // when the baud rate is not positive. For example, port "COM3" with baud 0
                    // still falls back to emulation.
                    var device = new VirtualDevice(new NmeaEmulator());
                    NmeaInterpreter.Start(device);
                }
                else
                {
                    // Reached only with a non-empty port name and a positive baud rate, such as
                    // COM3 at 4800.
                    var serialDevice = new SerialDevice(gpsVars.DevicePortName, gpsVars.DevicePortBaudRate);
                    NmeaInterpreter.Start(serialDevice);
                }

                NmeaInterpreter.Start();
                #endregion

            }
            catch (Exception ex)
            {
                // Setup failure is the only place GpsFound is set to false. Otherwise it changes
                // only when a device is detected.
                GpsVars.GpsFound = false;
                LogManual.Fatal(ex);
            }
        }

        /// <summary>
        /// Subscribes this instance to the static device-detection events and to the events of the
        /// interpreter just created in RunGps.
        /// </summary>
        private void InitializeGps()
        {
            // Devices events are static and the manager is resolved once, so each handler is
            // detached before it is attached again and fires once per event.
            Devices.DeviceDetectionAttempted -= Devices_DeviceDetectionAttempted;
            Devices.DeviceDetectionAttemptFailed -= Devices_DeviceDetectionAttemptFailed;
            Devices.DeviceDetectionStarted -= Devices_DeviceDetectionStarted;
            Devices.DeviceDetectionCompleted -= Devices_DeviceDetectionCompleted;
            Devices.DeviceDetectionCanceled -= Devices_DeviceDetectionCanceled;
            Devices.DeviceDetected -= Devices_DeviceDetected;

            Devices.DeviceDetectionAttempted += Devices_DeviceDetectionAttempted;
            Devices.DeviceDetectionAttemptFailed += Devices_DeviceDetectionAttemptFailed;
            Devices.DeviceDetectionStarted += Devices_DeviceDetectionStarted;
            Devices.DeviceDetectionCompleted += Devices_DeviceDetectionCompleted;
            Devices.DeviceDetectionCanceled += Devices_DeviceDetectionCanceled;

            Devices.DeviceDetected += Devices_DeviceDetected;

            // Set before the interpreter is started, so the setting is in place when the first
            // readings arrive.
            NmeaInterpreter.IsFilterEnabled = false;
            // Interpreter handlers are added without first being removed, because RunGps creates a
            // new interpreter each time and the old one's subscriptions do not carry over.
            NmeaInterpreter.SentenceReceived += nmeaInterpreter_SentenceReceived;

            NmeaInterpreter.AltitudeChanged += nmeaInterpreter_AltitudeChanged;
            NmeaInterpreter.BearingChanged += nmeaInterpreter_BearingChanged;
            NmeaInterpreter.DateTimeChanged += nmeaInterpreter_DateTimeChanged;
            NmeaInterpreter.PositionChanged += nmeaInterpreter_PositionChanged;
            NmeaInterpreter.SpeedChanged += nmeaInterpreter_SpeedChanged;
            NmeaInterpreter.SatellitesChanged += nmeaInterpreter_SatellitesChanged;

            NmeaInterpreter.Starting += nmeaInterpreter_Starting;
            NmeaInterpreter.Started += nmeaInterpreter_Started;
            NmeaInterpreter.Stopping += nmeaInterpreter_Stopping;
            NmeaInterpreter.Stopped += nmeaInterpreter_Stopped;
            NmeaInterpreter.Paused += nmeaInterpreter_Paused;
            NmeaInterpreter.Resumed += nmeaInterpreter_Resumed;
        }

        #region Devices Events

        /// <summary>
        /// Detection is the only way GpsFound becomes true for this backend.
        /// </summary>
        private void Devices_DeviceDetected(object sender, DeviceEventArgs e)
        {
            GpsVars.GpsFound = true;

            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("Devices_DeviceDetected");
            }
        }

        private void Devices_DeviceDetectionCanceled(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("Devices_DeviceDetectionCanceled");
            }
        }

        private void Devices_DeviceDetectionCompleted(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("Devices_DeviceDetectionCompleted");
            }
        }

        private void Devices_DeviceDetectionStarted(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("Devices_DeviceDetectionStarted");
            }
        }

        private void Devices_DeviceDetectionAttemptFailed(object sender, DeviceDetectionExceptionEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("Devices_DeviceDetectionAttemptFailed");
            }
        }

        private void Devices_DeviceDetectionAttempted(object sender, DeviceEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("Devices_DeviceDetectionAttempted");
            }

            // Compares by reference, so the same Device object reported again is recorded only
            // once.
            foreach (KeyValuePair<string, Device> device in FoundDevices)
            {
                if (object.ReferenceEquals(device.Value, e.Device))
                {
                    return;
                }
            }

            // Keyed by device name. Dictionary.Add throws if a different Device object with the
            // same name was recorded earlier.
            FoundDevices.Add(e.Device.Name, e.Device);
        }
        #endregion

        #region Nmea Events
        private void nmeaInterpreter_SpeedChanged(object sender, SpeedEventArgs e)
        {
            var speed = e.Speed;
            // Converts to km/h and rounds to a whole number using Math.Round's default
            // round-half-to-even, so 12.5 becomes 12 and 13.5 becomes 14. No record is written
            // here; the value waits for the next position event.
            currentSpeed = Math.Round(speed.ToKilometersPerHour().Value);

            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_SpeedChanged");
            }
        }

        private void nmeaInterpreter_PositionChanged(object sender, PositionEventArgs e)
        {
            // Stamps each reading with the local clock rather than the GPS time, and copies the
            // last stored speed, which is 0 if no speed event has arrived yet.
            var instGpsInfo = new GpsInfo()
            {
                Date = DateTime.Now,
                Latitude = e.Position.Latitude.ToString(),
                Longitude = e.Position.Longitude.ToString(),
                Speed = currentSpeed
            };
            // LstGpsInfo grows by one entry per position change, and nothing in this class removes
            // entries.
            GpsVars.LstGpsInfo.Add(instGpsInfo);

            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_PositionChanged");
            }
        }

        /// <summary>
        /// From here on, each handler only traces its event name when GpsEventsConsoleLog is on;
        /// the bearing, altitude, satellite and time values are not stored.
        /// </summary>
        private void nmeaInterpreter_BearingChanged(object sender, AzimuthEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_BearingChanged");
            }
        }

        private void nmeaInterpreter_AltitudeChanged(object sender, DistanceEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_AltitudeChanged");
            }
        }

        private void nmeaInterpreter_Paused(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_Paused");
            }
        }

        private void nmeaInterpreter_Resumed(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_Resumed");
            }
        }

        /// <summary>
        /// Lifecycle events of the interpreter, such as starting, stopping, pausing and resuming,
        /// are only traced and do not change GpsFound.
        /// </summary>
        private void nmeaInterpreter_Starting(object sender, DeviceEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_Starting");
            }
        }
        private void nmeaInterpreter_Started(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_Started");
            }
        }
        private void nmeaInterpreter_Stopping(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_Stopping");
            }
        }

        private void nmeaInterpreter_Stopped(object sender, System.EventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_Stopped");
            }
        }

        private void nmeaInterpreter_SatellitesChanged(object sender, SatelliteListEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_SatellitesChanged");
            }
        }

        private void nmeaInterpreter_DateTimeChanged(object sender, DateTimeEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_DateTimeChanged");
            }
        }

        /// <summary>
        /// Raised for each received NMEA sentence, so with console logging on it traces every
        /// sentence, not only the changes of a value.
        /// </summary>
        private void nmeaInterpreter_SentenceReceived(object sender, NmeaSentenceEventArgs e)
        {
            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("nmeaInterpreter_SentenceReceived");
            }
        }
        #endregion
    }
}
