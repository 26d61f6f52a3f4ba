// Stand-in for GeoFramework (GPS.NET): the speed and position values and the event arguments that carry them.
using System;

namespace GeoFramework
{
    /// <summary>
    /// A speed in some unit, kept with the number of km/h that one unit is.
    /// </summary>
    public struct Speed
    {
        private readonly double kilometersPerHourPerUnit;

        internal Speed(double value, double kilometersPerHourPerUnit)
        {
            Value = value;
            this.kilometersPerHourPerUnit = kilometersPerHourPerUnit;
        }

        public double Value { get; }

        public Speed ToKilometersPerHour()
        {
            return new Speed(Value * kilometersPerHourPerUnit, 1);
        }
    }

    /// <summary>
    /// Latitude and longitude in decimal degrees; south and west are negative.
    /// </summary>
    public struct Position
    {
        internal Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class SpeedEventArgs : EventArgs
    {
        public SpeedEventArgs(Speed speed) { Speed = speed; }

        public Speed Speed { get; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) { Position = position; }

        public Position Position { get; }
    }

    /// <summary>
    /// A bearing in degrees from true north.
    /// </summary>
    public class AzimuthEventArgs : EventArgs
    {
        public AzimuthEventArgs(double azimuth) { Azimuth = azimuth; }

        public double Azimuth { get; }
    }

    /// <summary>
    /// An altitude in metres above sea level.
    /// </summary>
    public class DistanceEventArgs : EventArgs
    {
        public DistanceEventArgs(double distance) { Distance = distance; }

        public double Distance { get; }
    }

    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime dateTime) { DateTime = dateTime; }

        public DateTime DateTime { get; }
    }
}
