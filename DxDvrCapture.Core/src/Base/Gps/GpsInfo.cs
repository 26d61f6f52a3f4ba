/*
 * Holds one GPS fix: its timestamp, longitude and latitude as text, and its speed.
 */
using System;
namespace DxDvrCapture.Core.Base.Gps
{
    public class GpsInfo
    {
        public DateTime Date { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public double Speed { get; set; }
    }


}
