using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using GarminReceiver;
using OpenGPS;

namespace OpenGpsExample
{
	/// <summary>
	/// OpenGpsExample [track.gpx] [sentences.nmea] [garmin COM number]
	/// Downloads the track log of a Garmin receiver into a GPX 1.0 file, reads it back, watches a
	/// few PVT readings, then passes NMEA sentences through NMEAReceiver. Without a COM number the
	/// Garmin receiver is the stand-in from stubs/GarminReceiver.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			string gpx = args.Length > 0 ? args[0] : "track.gpx";
			string nmea = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.nmea");
			Stream s = args.Length > 2 ? GarminStreamConfig.Open(int.Parse(args[2])) : StandIn();

			GarminTransactionSendId id = new GarminTransactionSendId(s);
			id.Go();
			Console.WriteLine("Product {0} ({1}), software {2}", id.product_ID, id.product_description, id.software_version);

			GarminCommandTransferTracks tracks = new GarminCommandTransferTracks(s);
			GarminGPXWriter writer = new GarminGPXWriter(tracks);
			tracks.Go();
			writer.Data.WriteXml(gpx);
			TrackPoint[] points = TrackPoint.GetTrackPoints(gpx, null, "time");
			Console.WriteLine("{0}: {1} track points", gpx, points.Length);
			foreach(TrackPoint p in points)
				Console.WriteLine("  {0:0.00000} {1:0.00000} {2:u}", p.Lat, p.Lon, p.Time.ToUniversalTime());

			ManualResetEvent got = new ManualResetEvent(false);
			GarminCommandMonitorPositionVelocityTime pvt = new GarminCommandMonitorPositionVelocityTime(s);
			pvt.PositionReceived += (lat, lon) => Console.WriteLine("PVT position {0:0.00000} {1:0.00000}", lat, lon);
			pvt.SpeedReceived += speed => { Console.WriteLine("PVT speed {0:0.0} m/s", speed); got.Set(); };
			pvt.BearingReceived += bearing => Console.WriteLine("PVT bearing {0:0.0}", bearing);
			pvt.Start();
			got.WaitOne(10000);
			Thread.Sleep(500);
			pvt.Stop();

			// NMEAReceiver reads a COM port from its constructor on; with no receiver attached the
			// sentences go through Parse, the step its reader thread runs for each line.
			NMEAReceiver r = (NMEAReceiver)FormatterServices.GetUninitializedObject(typeof(NMEAReceiver));
			r.PositionReceived += (lat, lon) => Console.WriteLine("NMEA position {0} {1}", lat, lon);
			r.SpeedReceived += speed => Console.WriteLine("NMEA speed {0:0.0} mph", speed);
			r.SatelliteReceived += (prn, az, el, snr) => Console.WriteLine("NMEA satellite {0} azimuth {1} elevation {2} snr {3}", prn, az, el, snr);
			r.HDOPReceived += v => Console.WriteLine("NMEA HDOP {0}", v);
			r.FixObtained += () => Console.WriteLine("NMEA fix obtained");
			r.FixLost += () => Console.WriteLine("NMEA fix lost");
			foreach(string line in File.ReadAllLines(nmea))
				if(!r.Parse(line.Trim()))
					Console.WriteLine("NMEA refused: " + line);
		}

		static Stream StandIn()
		{
			GarminReceiverStream g = new GarminReceiverStream();
			g.ProductId = 291;
			g.SoftwareVersion = 350;
			g.Description = "eTrex Legend (stand-in)";
			g.Protocols = new string[] { "L001", "A010", "A301", "D310", "D301", "A800", "D800" };
			g.TrackName = "ACTIVE LOG";
			g.TrackPointSize = 21;
			DateTime t = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
			for(int i = 0; i < 5; i++)
				g.TrackLog.Add(new TrackLogPoint(48.1173 + i * 0.001, 11.5167 + i * 0.0015, t.AddSeconds(i * 10), 520 + i));
			for(int i = 0; i < 3; i++)
			{
				PvtReading p = new PvtReading();
				p.Fix = 3;
				p.Latitude = 48.1223 + i * 0.0001;
				p.Longitude = 11.5242;
				p.East = 2f;
				p.North = 1.5f;
				p.Time = t.AddMinutes(5).AddSeconds(i);
				g.PvtReadings.Enqueue(p);
			}
			return g;
		}
	}
}
