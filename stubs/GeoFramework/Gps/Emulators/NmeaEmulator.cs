// Stand-in for GeoFramework (GPS.NET) NmeaEmulator: a receiver that is driving on, read as NMEA text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using GeoFramework.Gps.Nmea;

namespace GeoFramework.Gps.Emulators
{
    /// <summary>
    /// At each whole second gives an RMC, a GGA and a GSV sentence of a position that moves on at
    /// 10 to 30 knots while its heading slowly turns. ReadLine waits for the next second when
    /// the last one's sentences are all read.
    /// </summary>
    public class NmeaEmulator : TextReader
    {
        private static readonly CultureInfo Nmea = CultureInfo.InvariantCulture;

        private readonly Queue<string> sentences = new Queue<string>();
        private double latitude = 55.7558;
        private double longitude = 37.6173;
        private int seconds;

        public override string ReadLine()
        {
            if (sentences.Count == 0)
            {
                var now = DateTime.UtcNow;
                Thread.Sleep(1000 - now.Millisecond);
                Move(now.AddMilliseconds(1000 - now.Millisecond));
            }
            return sentences.Dequeue();
        }

        private void Move(DateTime time)
        {
            seconds++;
            double knots = 20 + 10 * Math.Sin(seconds / 20.0);
            double heading = (45 + seconds) % 360;
            double metres = knots * 1852 / 3600;
            latitude += metres * Math.Cos(heading * Math.PI / 180) / 111320;
            longitude += metres * Math.Sin(heading * Math.PI / 180) / (111320 * Math.Cos(latitude * Math.PI / 180));

            string utc = time.ToString("HHmmss.ff", Nmea);
            string where = Coordinate(latitude, 2, "N", "S") + "," + Coordinate(longitude, 3, "E", "W");
            Add("GPRMC," + utc + ",A," + where + "," + knots.ToString("0.0", Nmea) + ","
                + heading.ToString("0.0", Nmea) + "," + time.ToString("ddMMyy", Nmea) + ",,");
            Add("GPGGA," + utc + "," + where + ",1,04,1.0,"
                + (150 + 5 * Math.Sin(seconds / 10.0)).ToString("0.0", Nmea) + ",M,14.0,M,,");
            string gsv = "GPGSV,1,1,04";
            foreach (int prn in new[] { 3, 7, 16, 22 })
            {
                gsv += string.Format(Nmea, ",{0:00},{1:00},{2:000},{3:00}",
                    prn, 20 + prn * 2, (prn * 40 + seconds / 10) % 360, 30 + prn / 2);
            }
            Add(gsv);
        }

        private void Add(string body)
        {
            sentences.Enqueue("$" + body + "*" + NmeaInterpreter.Checksum(body));
        }

        // decimal degrees to ddmm.mmmm or dddmm.mmmm and a hemisphere letter
        private static string Coordinate(double value, int degreeDigits, string positive, string negative)
        {
            double abs = Math.Abs(value);
            int degrees = (int)abs;
            return degrees.ToString(new string('0', degreeDigits), Nmea)
                + ((abs - degrees) * 60).ToString("00.0000", Nmea) + "," + (value < 0 ? negative : positive);
        }
    }
}
