// Stand-in for GeoFramework (GPS.NET): the satellites in view, as an NMEA GSV sentence lists them.
using System;
using System.Collections.Generic;

namespace GeoFramework.Gps
{
    public struct Satellite
    {
        public int PseudorandomNumber;
        public int Elevation;
        public int Azimuth;
        public int SignalToNoiseRatio;
    }

    public class SatelliteListEventArgs : EventArgs
    {
        public SatelliteListEventArgs(IList<Satellite> satellites) { Satellites = satellites; }

        public IList<Satellite> Satellites { get; }
    }
}
