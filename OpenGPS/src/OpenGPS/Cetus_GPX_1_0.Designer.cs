namespace OpenGPS {
    
    
    /// <summary>
    /// Typed data set for Cetus GPS track files: the GPX 1.0 track tables (trk, trkseg, trkpt with
    /// lat, lon, ele, time) under the Cetus namespace.
    /// </summary>
    public class Cetus_GPX_1_0 : GPX_1_0 {
        public Cetus_GPX_1_0() : 
                base("http://www.cetusgps.dk/gpx/1.0") {
        }
    }
}
