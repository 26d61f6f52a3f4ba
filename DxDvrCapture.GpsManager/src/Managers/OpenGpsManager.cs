/*
 * Reads GPS data through an OpenGPS NMEA receiver, which is either found automatically or opened
 * on a COM port number parsed from GpsVars.DevicePortName. RunGps creates the receiver and, if it
 * exists, subscribes four handlers. Every handler sets GpsFound, speed readings update a static
 * km/h value, and each position reading appends a GpsInfo carrying that last speed to
 * GpsVars.LstGpsInfo.
 */
using System;
using DxDvrCapture.Core.Base.Gps;
using DxDvrCapture.GpsManager.Interfaces;
using log4net;
using OpenGPS;

namespace DxDvrCapture.GpsManager.Managers
{
    public class OpenGpsManager : IGpsManager
    {

        private GpsVars GpsVars { get; set; }

        private NMEAReceiver NMEAReceiver { get; set; }

        public static readonly ILog LogManual = LogManager.GetLogger("Logger");

        /// <summary>
        /// Static, so it is shared by all instances. Position records hold 0 until the first speed
        /// event arrives.
        /// </summary>
        private static double currentSpeed = 0;

        /// <summary>
        /// A failed setup leaves NMEAReceiver null and is logged. GpsFound is set to false only
        /// when an exception is caught, for example when DevicePortName is null.
        /// </summary>
        public void RunGps(GpsVars gpsVars)
        {
            GpsVars = gpsVars;

            try
            {
                #region Initialize GPS Interpreter
                if (GpsVars.AutoDetectGpsDevice)
                {
                    // Auto Detection
                    NMEAReceiver = NMEAReceiver.AutoFind();
                }
                else
                {
                    // COM port number
                    int comPortNo;
                    // Strips "com" after lowercasing and parses the rest, so "COM3" gives 3. A
                    // name like "ttyS0" becomes "ttys0", fails to parse, is logged and leaves the
                    // receiver null.
                    if (int.TryParse(GpsVars.DevicePortName.ToLower().Replace("com", ""), out comPortNo))
                    {
                        NMEAReceiver = new NMEAReceiver(comPortNo);
                    }
                    else
                    {
                        LogManual.Fatal("Parsing COM port number failed. Initial value: " + GpsVars.DevicePortName);
                    }
                }
                #endregion

                // Handlers are attached only when a receiver was created by either branch.
                if (NMEAReceiver != null)
                {
                    InitializeGps();
                }
                else
                {
                    LogManual.Fatal("GPS initialization failed. ");
                }
            }
            catch (Exception ex)
            {
                GpsVars.GpsFound = false;
                LogManual.Fatal(ex);
            }
        }


        /// <summary>
        /// Each call adds the handlers again, so it must run once per receiver.
        /// </summary>
        private void InitializeGps()
        {
            NMEAReceiver.DateTimeChanged += new NMEAReceiver.DateTimeChangedEventHandler(DateTimeChanged);
            NMEAReceiver.PositionReceived += new NMEAReceiver.PositionReceivedEventHandler(PositionReceived);
            NMEAReceiver.SatelliteReceived += new NMEAReceiver.SatelliteReceivedEventHandler(SatelliteReceived);
            NMEAReceiver.SpeedReceived += new NMEAReceiver.SpeedReceivedEventHandler(SpeedReceived);
        }

        /// <summary>
        /// The receiver reports mph; it is converted to km/h and rounded to a whole number, e.g.
        /// 29.6 mph becomes 48, and it is stored in each later position reading.
        /// </summary>
        public void SpeedReceived(double value)
        {
            GpsVars.GpsFound = true;
            currentSpeed = Math.Round(value * 1.609344);

            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("SpeedReceived");
            }
        }

        /// <summary>
        /// Latitude and longitude are stored exactly as the receiver's strings, without parsing,
        /// together with the local time.
        /// </summary>
        public void PositionReceived(string latitude, string longitude)
        {
            GpsVars.GpsFound = true;

            var instGpsInfo = new GpsInfo()
            {
                Date = DateTime.Now,
                Latitude = latitude,
                Longitude = longitude,
                Speed = currentSpeed
            };
            GpsVars.LstGpsInfo.Add(instGpsInfo);

            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("PositionReceived");
            }
        }

        /// <summary>
        /// The GPS time is ignored; this event only marks the device as found.
        /// </summary>
        public void DateTimeChanged(DateTime dateTime)
        {
            GpsVars.GpsFound = true;

            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("DateTimeChanged");
            }
        }

        /// <summary>
        /// The satellite values are not stored; any satellite report only marks the device as
        /// found.
        /// </summary>
        public void SatelliteReceived(int pseudoRandomCode, int azimuth, int elevation, int signalToNoiseRatio)
        {
            GpsVars.GpsFound = true;

            if (GpsVars.GpsEventsConsoleLog)
            {
                Console.WriteLine("SatelliteReceived");
            }
        }


    }
}
