/*
 * Starts a GPS backend that writes its readings into the given GpsVars.
 */
using DxDvrCapture.Core.Base.Gps;

namespace DxDvrCapture.GpsManager.Interfaces
{
    public interface IGpsManager
    {
        void RunGps(GpsVars gpsVars);
    }
}
