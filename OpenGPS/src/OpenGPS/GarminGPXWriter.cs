using System;

namespace OpenGPS {
	public class GarminGPXWriter {
		GPX_1_0 data;
		GPX_1_0.trkRow trkRow;
		GPX_1_0.trksegRow currTrksegRow;

		/// <summary>
		/// Builds one track row up front; every later segment hangs under it, so a download yields
		/// a single track holding one segment per track header.
		/// </summary>
		public GarminGPXWriter(GarminCommandTransferTracks gc) {
			data = new GPX_1_0();
			trkRow = data.trk.NewtrkRow();
			data.trk.AddtrkRow(trkRow);
			gc.BeginNewTrack += new GarminCommandTransferTracks.BeginNewTrackEventHandler(
					BeginNewTrackEventHandler);
			gc.TrackPoint += new GarminCommandTransferTracks.TrackPointEventHandler(
					TrackPointEventHandler);
		}

		public GarminGPXWriter(GPX_1_0 data) {
			this.data = data;
		}

		public GPX_1_0 Data {
			get { return data; }
		}

		public void BeginNewTrackEventHandler(uint index, bool dspl, byte color, 
				string trk_ident) {
			// Each track header opens a new segment that the following points attach to.
			currTrksegRow = data.trkseg.NewtrksegRow();
			currTrksegRow.trkRow = trkRow;
			data.trkseg.AddtrksegRow(currTrksegRow);
		}

		/// <summary>
		/// A point that arrives before any track header gets a null segment; depth, temperature and
		/// the new-track flag are not stored, nor an altitude the point does not have (NaN).
		/// </summary>
		public void TrackPointEventHandler(double latitude, double longitude, DateTime time, 
				double alt, double dpth, double temp, bool new_trk) {
			GPX_1_0.trkptRow r = data.trkpt.NewtrkptRow();
			r.lat = (decimal)latitude;
			r.lon = (decimal)longitude;
			if (!double.IsNaN(alt))
				r.ele = (decimal)alt;
			r.time = time;
			r.trksegRow = currTrksegRow;
			data.trkpt.AddtrkptRow(r);
		}

		public void EndNewTrackEventHandler() {
		}
	}
}
