// Stand-in for GeoFramework (GPS.NET) NmeaInterpreter: reads a device's NMEA sentences and raises an event for each changed value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GeoFramework.Gps.IO;

namespace GeoFramework.Gps.Nmea
{
    public class NmeaSentenceEventArgs : EventArgs
    {
        public NmeaSentenceEventArgs(string sentence) { Sentence = sentence; }

        public string Sentence { get; }
    }

    /// <summary>
    /// Reads RMC, GGA and GSV sentences on a background thread. Sentences with a wrong checksum
    /// are dropped; a value's event is raised only when it differs from the last one.
    /// </summary>
    public class NmeaInterpreter
    {
        private static readonly CultureInfo Nmea = CultureInfo.InvariantCulture;

        private Device device;
        private Thread thread;
        private bool detected;
        private Position? position;
        private double? speed, bearing, altitude;
        private DateTime? dateTime;
        private List<Satellite> satellites = new List<Satellite>();
        private List<Satellite> pendingSatellites = new List<Satellite>();

        /// <summary>
        /// The stand-in has no position filter; readings pass as the device gives them either way.
        /// </summary>
        public bool IsFilterEnabled { get; set; }

        public event EventHandler<NmeaSentenceEventArgs> SentenceReceived;
        public event EventHandler<DistanceEventArgs> AltitudeChanged;
        public event EventHandler<AzimuthEventArgs> BearingChanged;
        public event EventHandler<DateTimeEventArgs> DateTimeChanged;
        public event EventHandler<PositionEventArgs> PositionChanged;
        public event EventHandler<SpeedEventArgs> SpeedChanged;
        public event EventHandler<SatelliteListEventArgs> SatellitesChanged;
        public event EventHandler<DeviceEventArgs> Starting;
        public event EventHandler Started;
        public event EventHandler Stopping;
        public event EventHandler Stopped;

        // The stand-in is never paused.
        public event EventHandler Paused { add { } remove { } }
        public event EventHandler Resumed { add { } remove { } }

        /// <summary>
        /// Opens the device and starts reading it. An open failure is reported through
        /// Devices.DeviceDetectionAttemptFailed and thrown.
        /// </summary>
        public void Start(Device device)
        {
            this.device = device;
            detected = false;
            Starting?.Invoke(this, new DeviceEventArgs(device));
            Devices.OnDetectionStarted(device);
            Devices.OnDetectionAttempted(device);

            TextReader reader;
            try
            {
                reader = device.Open();
            }
            catch (Exception ex)
            {
                Devices.OnDetectionAttemptFailed(device, ex);
                Devices.OnDetectionCompleted(device);
                throw;
            }

            thread = new Thread(() => Read(reader)) { IsBackground = true, Name = "NMEA " + device.Name };
            thread.Start();
            Started?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing while the device is read; otherwise starts the last device again.
        /// </summary>
        public void Start()
        {
            if (thread != null && thread.IsAlive)
                return;
            if (device == null)
                throw new InvalidOperationException("No GPS device to start.");
            Start(device);
        }

        private void Read(TextReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    try
                    {
                        Parse(line.Trim());
                    }
                    catch (FormatException)
                    {
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                    catch (IndexOutOfRangeException)
                    {
                    }
                }
            }
            catch (IOException)
            {
            }

            Stopping?.Invoke(this, EventArgs.Empty);
            reader.Dispose();
            if (!detected)
                Devices.OnDetectionCanceled(device);
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// XOR of the characters between '$' and '*', as two upper-case hex digits.
        /// </summary>
        internal static string Checksum(string body)
        {
            return body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2");
        }

        private void Parse(string line)
        {
            int star = line.LastIndexOf('*');
            if (!line.StartsWith("$") || star < 0 || line.Length < star + 3)
                return;
            string body = line.Substring(1, star - 1);
            if (string.Compare(line.Substring(star + 1, 2), Checksum(body), StringComparison.OrdinalIgnoreCase) != 0)
                return;

            if (!detected)
            {
                detected = true;
                Devices.OnDetected(device);
                Devices.OnDetectionCompleted(device);
            }
            SentenceReceived?.Invoke(this, new NmeaSentenceEventArgs(line));

            string[] w = body.Split(',');
            switch (w[0].Length == 5 ? w[0].Substring(2) : "")
            {
                case "RMC":
                    ParseRmc(w);
                    break;
                case "GGA":
                    if (w[6] != "" && w[6] != "0" && w[9] != "")
                        SetAltitude(double.Parse(w[9], Nmea));
                    break;
                case "GSV":
                    ParseGsv(w);
                    break;
            }
        }

        // time, status, latitude, N/S, longitude, E/W, speed in knots, course, date ddmmyy
        private void ParseRmc(string[] w)
        {
            if (w[1].Length >= 6 && w[9].Length == 6)
            {
                var value = DateTime.ParseExact(w[9] + w[1].Substring(0, 6), "ddMMyyHHmmss", Nmea,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                if (value != dateTime)
                {
                    dateTime = value;
                    DateTimeChanged?.Invoke(this, new DateTimeEventArgs(value));
                }
            }
            if (w[2] != "A")
                return;

            if (w[7] != "" && double.Parse(w[7], Nmea) != speed)
            {
                speed = double.Parse(w[7], Nmea);
                SpeedChanged?.Invoke(this, new SpeedEventArgs(new Speed(speed.Value, 1.852)));
            }
            if (w[8] != "" && double.Parse(w[8], Nmea) != bearing)
            {
                bearing = double.Parse(w[8], Nmea);
                BearingChanged?.Invoke(this, new AzimuthEventArgs(bearing.Value));
            }

            // Raised after speed and bearing, so a position's handler sees this sentence's speed.
            var newPosition = new Position(Coordinate(w[3], w[4], 2), Coordinate(w[5], w[6], 3));
            if (!newPosition.Equals(position))
            {
                position = newPosition;
                PositionChanged?.Invoke(this, new PositionEventArgs(newPosition));
            }
        }

        private void SetAltitude(double value)
        {
            if (value != altitude)
            {
                altitude = value;
                AltitudeChanged?.Invoke(this, new DistanceEventArgs(value));
            }
        }

        // count of messages, this message's number, satellites in view, then per satellite:
        // PRN, elevation, azimuth, signal to noise ratio
        private void ParseGsv(string[] w)
        {
            if (w[2] == "1")
                pendingSatellites = new List<Satellite>();
            for (int i = 4; i + 3 < w.Length; i += 4)
            {
                if (w[i] == "")
                    continue;
                pendingSatellites.Add(new Satellite
                {
                    PseudorandomNumber = int.Parse(w[i], Nmea),
                    Elevation = w[i + 1] == "" ? 0 : int.Parse(w[i + 1], Nmea),
                    Azimuth = w[i + 2] == "" ? 0 : int.Parse(w[i + 2], Nmea),
                    SignalToNoiseRatio = w[i + 3] == "" ? 0 : int.Parse(w[i + 3], Nmea)
                });
            }
            if (w[1] == w[2] && !pendingSatellites.SequenceEqual(satellites))
            {
                satellites = pendingSatellites;
                SatellitesChanged?.Invoke(this, new SatelliteListEventArgs(satellites.AsReadOnly()));
            }
        }

        // ddmm.mmmm or dddmm.mmmm to decimal degrees, negative to the south and west
        private static double Coordinate(string value, string hemisphere, int degreeDigits)
        {
            double degrees = int.Parse(value.Substring(0, degreeDigits), Nmea)
                + double.Parse(value.Substring(degreeDigits), Nmea) / 60;
            return Math.Round(hemisphere == "S" || hemisphere == "W" ? -degrees : degrees, 6);
        }
    }
}
