/*
 * Holds GPS device settings and state, together with the shared list of recent fixes.
 */
namespace DxDvrCapture.Core.Base.Gps
{
    public class GpsVars
    {
        public GpsInfoList LstGpsInfo { get; set; }
        public bool GpsFound { get; set; }
        public string DevicePortName { get; set; }
        public int DevicePortBaudRate { get; set; }
        public bool UseMockDevice { get; set; }
        public bool GpsEventsConsoleLog { get; set; }
        public bool AutoDetectGpsDevice { get; set; }

        public GpsVars()
        {
            GpsEventsConsoleLog = false;
            // Keeps the 60 newest fixes; adding a 61st evicts the oldest.
            LstGpsInfo = new GpsInfoList(60);
        }
    }
}
