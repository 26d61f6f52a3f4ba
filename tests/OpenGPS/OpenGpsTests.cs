/*
 * Unit tests for a serial GPS library, run without hardware. NMEA sentences go straight to a
 * receiver's Parse. The binary receiver protocol runs against one of two things: a receiver object
 * preloaded with product data, track points and position readings, or Wire, which replays a hex
 * script and records the bytes sent back. Track downloads flow from a transfer command into a GPX
 * writer, are saved to a temporary file and are read back through TrackPoint.GetTrackPoints. The
 * monitor tests subscribe to events before Start and then wait on a signal, because readings
 * arrive on the monitor's own thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using GarminReceiver;
using OpenGPS;
using Xunit;

namespace DxDvrCapture.Tests.OpenGPS
{
	public class OpenGpsTests
	{
		// Reads a scripted byte sequence and records what is written, like a serial line.
		class Wire : Stream
		{
			/// <summary>
			/// In holds the scripted input and is set by the constructor; Out starts empty and
			/// collects every Write, so a test can compare the bytes sent by using HexOf.
			/// </summary>
			public MemoryStream In, Out = new MemoryStream();
			public Wire(string hex) { In = new MemoryStream(Hex(hex)); }
			public override int Read(byte[] b, int o, int c) { return In.Read(b, o, c); }
			public override void Write(byte[] b, int o, int c) { Out.Write(b, o, c); }
			public override bool CanRead { get { return true; } }
			public override bool CanWrite { get { return true; } }
			public override bool CanSeek { get { return false; } }
			/// <summary>
			/// Length, Position, Seek and SetLength do nothing useful here, and CanSeek false tells
			/// callers not to rely on them.
			/// </summary>
			public override long Length { get { return 0; } }
			public override long Position { get; set; }
			public override void Flush() { }
			public override long Seek(long o, SeekOrigin s) { return 0; }
			public override void SetLength(long v) { }
		}

		/// <summary>
		/// Turns space-separated hex pairs into bytes; RemoveEmptyEntries lets the concatenated
		/// constants keep a trailing space, so "10 03 " still gives exactly two bytes.
		/// </summary>
		static byte[] Hex(string s)
		{
			return s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
		}

		static string HexOf(Wire w)
		{
			// BitConverter yields upper-case pairs joined by dashes ("10-FE-00"); swapping the
			// dashes for spaces gives the same form the expected strings use.
			return BitConverter.ToString(w.Out.ToArray()).Replace('-', ' ');
		}

		// The receiver's constructor opens a COM port, which this machine cannot attach; the
		// sentences go straight to Parse, the step the reader thread runs for every line.
		static NMEAReceiver Nmea()
		{
			// GetUninitializedObject runs no constructor, so every field starts at its default and
			// no reader thread exists; the tests use only its events, Parse and GetChecksum.
			return (NMEAReceiver)FormatterServices.GetUninitializedObject(typeof(NMEAReceiver));
		}

		static readonly DateTime T0 = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Builds a receiver that answers with fixed product data and two track points; pointSize
		/// sets the bytes per point record, which decides which of altitude, depth and temperature
		/// survive a download (see TrackPointLayouts).
		/// </summary>
		static GarminReceiverStream Receiver(int pointSize)
		{
			GarminReceiverStream r = new GarminReceiverStream { ProductId = 291, SoftwareVersion = 350, Description = "eTrex Legend",
				Protocols = new[] { "L001", "A010", "A301", "D310", "D302" }, TrackName = "ACTIVE LOG", TrackPointSize = pointSize };
			// The first point carries depth and temperature; the second leaves them at their
			// defaults, which come back as 0 when the layout has room for them.
			r.TrackLog.Add(new TrackLogPoint(52.5, 13.25, T0, 34.5f) { Depth = 1.5f, Temperature = 20.25f });
			r.TrackLog.Add(new TrackLogPoint(-33.75, -70.5, T0.AddSeconds(30), 520f));
			return r;
		}

		[Fact]
		public void NmeaSentencesBecomeEvents()
		{
			NMEAReceiver n = Nmea();
			List<string> ev = new List<string>();
			n.PositionReceived += (lat, lon) => ev.Add(lat + " " + lon);
			n.SpeedReceived += s => ev.Add("speed " + s.ToString("0.000"));
			n.BearingReceived += b => ev.Add("bearing " + b);
			n.FixObtained += () => ev.Add("fix");
			n.FixLost += () => ev.Add("lost");
			n.DateTimeChanged += d => ev.Add(d.ToUniversalTime().ToString("HH:mm:ss"));
			n.SatelliteReceived += (prn, az, el, snr) => ev.Add("sat " + prn + "/" + az + "/" + el + "/" + snr);
			n.PDOPReceived += v => ev.Add("pdop " + v);
			n.HDOPReceived += v => ev.Add("hdop " + v);
			n.VDOPReceived += v => ev.Add("vdop " + v);
			// A valid RMC with status A is expected to yield position, time, speed, bearing and
			// fix, in that order; 25.777 is 22.4 knots × 1.15078, the knots-to-miles-per-hour
			// factor.
			Assert.True(n.Parse("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A"));
			// GSV lists each satellite as PRN, elevation, azimuth, SNR, while the event hands over
			// PRN, azimuth, elevation, SNR: "01,40,083,46" becomes "sat 1/83/40/46".
			Assert.True(n.Parse("$GPGSV,2,1,08,01,40,083,46,02,17,308,41,12,07,344,39,14,22,228,45*75"));
			// The last three GSA fields give PDOP 2.5, HDOP 1.3 and VDOP 2.1; the empty satellite
			// slots do not stop the parse.
			Assert.True(n.Parse("$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39"));
			// Status V with empty position fields is expected to give only the time and then
			// FixLost, with no position.
			Assert.True(n.Parse("$GPRMC,235959,V,,,,,,,230394,,*3F"));
			Assert.Equal(new[] { "48°07.038\"N 011°31.000\"E", "12:35:19", "speed 25.777", "bearing 84.4", "fix",
				"sat 1/83/40/46", "sat 2/308/17/41", "sat 12/344/7/39", "sat 14/228/22/45",
				"pdop 2.5", "hdop 1.3", "vdop 2.1", "23:59:59", "lost" }, ev);
		}

		[Fact]
		public void NmeaBadChecksumOrUnknownSentenceIsRefused()
		{
			NMEAReceiver n = Nmea();
			int events = 0;
			n.PositionReceived += (lat, lon) => events++;
			// The same sentence that passes in NmeaSentencesBecomeEvents, but with checksum 6B in
			// place of 6A, so Parse refuses it before any event.
			Assert.False(n.Parse("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6B"));
			// A right checksum, but a sentence the receiver does not know.
			string gga = "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47";
			Assert.Equal("47", n.GetChecksum(gga));
			Assert.False(n.Parse(gga));
			// Neither sentence reached a handler: one failed its checksum, the other only its
			// type.
			Assert.Equal(0, events);
		}

		[Fact]
		public void AutoFindWithoutComPortsThrows()
		{
			// This machine's serial ports have no "(COMn)" name, so no receiver can be opened.
			Assert.Throws<ApplicationException>(() => NMEAReceiver.AutoFind());
		}

		[Fact]
		public void ProductIdTrackDownloadAndPvtMonitor()
		{
			// Point size 25 carries altitude, depth and temperature.
			GarminReceiverStream r = Receiver(25);
			GarminTransactionSendId id = new GarminTransactionSendId(r);
			id.Go();
			Assert.Equal(291, id.product_ID);
			// SoftwareVersion 350 comes back divided by 100, and each protocol tag loses its
			// leading zeros ("L001" becomes "L1").
			Assert.Equal(3.5f, id.software_version);
			Assert.Equal("eTrex Legend", id.product_description);
			Assert.Equal(new[] { "L1", "A10", "A301", "D310", "D302" }, id.protocols);

			GarminCommandTransferTracks tracks = new GarminCommandTransferTracks(r);
			// The writer is created before Go so it is attached when the transfer runs; afterwards
			// its Data holds the downloaded points.
			GarminGPXWriter gpx = new GarminGPXWriter(tracks);
			tracks.Go();
			string path = Path.GetTempFileName();
			gpx.Data.WriteXml(path);
			// A null filter and a null sort keep both points in file order.
			TrackPoint[] points = TrackPoint.GetTrackPoints(path, null, null);
			File.Delete(path);
			Assert.Equal(2, points.Length);
			Assert.Equal(52.5f, points[0].Lat, 4);
			Assert.Equal(-70.5f, points[1].Lon, 4);
			Assert.Equal(T0.AddSeconds(30), points[1].Time.ToUniversalTime());
			// Altitude lands in the GPX data as a decimal element value, 34.5.
			Assert.Equal(34.5m, ((GPX_1_0.trkptRow)gpx.Data.trkpt.Rows[0]).ele);

			// East 3 and North 4 give speed 5, the square root of 9 + 16, and Eph comes out as the
			// HDOP value 2.5.
			r.PvtReadings.Enqueue(new PvtReading { Fix = 3, Latitude = 48.5, Longitude = 11.25, East = 3, North = 4, Eph = 2.5f, Time = T0, LeapSeconds = 18 });
			List<string> ev = new List<string>();
			// Set from the position handler on the monitor's thread; the test waits up to 5 s for
			// it before stopping.
			ManualResetEvent got = new ManualResetEvent(false);
			GarminCommandMonitorPositionVelocityTime pvt = new GarminCommandMonitorPositionVelocityTime(r);
			pvt.DateTimeChanged += d => ev.Add(d.ToUniversalTime().ToString("s"));
			pvt.SpeedReceived += s => ev.Add("speed " + s);
			pvt.HDOPReceived += h => ev.Add("hdop " + h);
			pvt.PositionReceived += (lat, lon) => { ev.Add(lat.ToString("0.00") + " " + lon.ToString("0.00")); got.Set(); };
			pvt.Start();
			Assert.True(got.WaitOne(5000));
			pvt.Stop();
			// Expected order for one reading: HDOP, time, position, speed.
			Assert.Equal(new[] { "hdop 2.5", "2024-05-01T10:00:00", "48.50 11.25", "speed 5" }, ev);
			// Stop sends Abort_Transfer (command data) after the stream.
			Assert.False(r.PvtOn);
			Assert.Equal(10, r.Received[r.Received.Count - 1]);
		}

		[Theory]
		[InlineData(13)]
		[InlineData(21)]
		[InlineData(25)]
		public void TrackPointLayouts(int size)
		{
			GarminCommandTransferTracks t = new GarminCommandTransferTracks(Receiver(size));
			GarminGPXWriter gpx = new GarminGPXWriter(t);
			List<string> ev = new List<string>();
			// BeginNewTrack is expected before any point, with the display flag, color 255 and the
			// track name set in Receiver.
			t.BeginNewTrack += (i, dspl, color, name) => ev.Add("begin " + dspl + " " + color + " " + name);
			t.EndNewTrack += () => ev.Add("end");
			t.TrackPoint += (lat, lon, time, alt, dpth, temp, n) => ev.Add(string.Format("{0:0.0000} {1:0.0000} {2:s} {3} {4} {5}",
				lat, lon, time.ToUniversalTime(), alt, dpth, temp));
			t.Go();
			// 13-byte points report no altitude, depth or temperature (NaN); 21-byte points add
			// altitude and depth; 25-byte points also add temperature.
			string extra = size == 13 ? "NaN NaN NaN" : size == 21 ? "34.5 1.5 NaN" : "34.5 1.5 20.25";
			Assert.Equal(new[] { "begin True 255 ACTIVE LOG", "52.5000 13.2500 2024-05-01T10:00:00 " + extra,
				"-33.7500 -70.5000 2024-05-01T10:00:30 " + (size == 13 ? "NaN NaN NaN" : "520 0 " + (size == 21 ? "NaN" : "0")), "end" }, ev);
			Assert.Equal(2, gpx.Data.trkpt.Rows.Count);
		}

		[Fact]
		public void PvtBearingQuadrantsAndFixChanges()
		{
			GarminReceiverStream r = Receiver(25);
			// Each row is an (East, North) velocity, and the bearing runs clockwise from north:
			// (1, 0) gives 90, (2, -1) gives 180 - 63.43 = 116.57 and (-2, 1) gives 360 - 63.43 =
			// 296.57.
			float[,] v = { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 }, { 1, 1 }, { 2, -1 }, { -1, -1 }, { -2, 1 } };
			// Fix values below 2 count as no fix, and only changes raise events: 3 raises
			// FixObtained, the next 3 nothing, 1 FixLost, the next 1 nothing, 2 FixObtained, 0
			// FixLost, 0 nothing, 4 FixObtained.
			ushort[] fix = { 3, 3, 1, 1, 2, 0, 0, 4 };
			for(int i = 0; i < fix.Length; i++)
				r.PvtReadings.Enqueue(new PvtReading { Fix = fix[i], East = v[i, 0], North = v[i, 1], Time = T0 });
			List<string> ev = new List<string>();
			// Counts one bearing per reading, so Wait returns once all eight readings are
			// processed.
			CountdownEvent left = new CountdownEvent(fix.Length);
			GarminCommandMonitorPositionVelocityTime pvt = new GarminCommandMonitorPositionVelocityTime(r);
			pvt.FixObtained += () => ev.Add("obtained");
			pvt.FixLost += () => ev.Add("lost");
			pvt.BearingReceived += b => { ev.Add(b.ToString("0.00")); left.Signal(); };
			pvt.Start();
			Assert.True(left.Wait(5000));
			pvt.Dispose();
			// Each fix event comes before the bearing of the same reading.
			Assert.Equal(new[] { "obtained", "0.00", "90.00", "lost", "180.00", "270.00", "obtained", "45.00",
				"lost", "116.57", "225.00", "obtained", "296.57" }, ev);
		}

		const string Ack254 = "10 06 02 FE 00 FA 10 03 ";
		// Product data 0x0110 / 100 / "A": the id's DLE byte comes stuffed (10 10).
		const string Product = "10 FF 06 10 10 01 64 00 41 00 45 10 03";

		[Fact]
		public void PacketChecksumAndDleStuffingBothWays()
		{
			Wire w = new Wire(Ack254 + Product);
			GarminTransactionSendId id = new GarminTransactionSendId(w);
			id.Go();
			Assert.Equal(0x0110, id.product_ID);
			Assert.Equal("A", id.product_description);
			// The script sends no protocol data, so ToString ends on the empty protocols heading.
			Assert.EndsWith("protocols:\r\n", id.ToString());
			// Request with no data, then the ACK of product data.
			Assert.Equal("10 FE 00 02 10 03 10 06 02 FF 00 F9 10 03", HexOf(w));

			// The ACK of packet id 0xE8 has checksum 0x10, which goes out stuffed.
			w = new Wire("10 06 02 0A 00 EE 10 03 10 E8 00 18 10 03 10 0C 02 06 00 EC 10 03");
			new GarminCommandTransferTracks(w).Go();
			// The output holds the command followed by an ACK for each packet read that is not
			// itself an ACK.
			Assert.Equal("10 0A 02 06 00 EE 10 03 10 06 02 E8 00 10 10 10 03 10 06 02 0C 00 EC 10 03", HexOf(w));
		}

		[Theory]
		[InlineData(Ack254 + "10 FF 06 10 10 01 64 00 41 00 46 10 03", "checksum calculation failed")]
		[InlineData(Ack254 + "10 FF 06 10 01 64 00 41 00 45 10 03", "extra DLE expected (DLE stuffing)")]
		[InlineData("10 06 02 FD 00 FB 10 03 " + Product, "ACK read failed, ACK contained wrong requested PID")]
		[InlineData("10 15 02 FE 00 EB 10 03 " + Product, "ACK read failed, PID != 0x06")]
		[InlineData(Ack254 + "10 FF 06 10 10 01 64 00 41 00 45 10 04", "expected end of packet (ETX)")]
		public void BadPacketsAreRefused(string wire, string message)
		{
			// Each row alters one part of the valid SendId exchange (the checksum, a stuffed DLE,
			// the PID the ACK names, the ACK's own PID, the closing byte) and expects Go to throw
			// IOException with the matching message.
			Assert.Equal(message, Assert.Throws<IOException>(() => new GarminTransactionSendId(new Wire(wire)).Go()).Message);
		}

		[Theory]
		[InlineData("http://www.topografix.com/GPX/1/0", "<trk><name>x</name>")]
		[InlineData("http://www.topografix.com/GPX/1/1", "<metadata><name>m</name><bounds minlat=\"1\" minlon=\"1\" maxlat=\"2\" maxlon=\"2\"/></metadata><wpt lat=\"1\" lon=\"2\"/><trk><name>x</name>")]
		[InlineData("http://www.cetusgps.dk/gpx/1.0", "<trk>")]
		public void GetTrackPointsFiltersAndSorts(string ns, string head)
		{
			// Three points over two trkseg elements, each with its own seconds value so that the
			// sort can be checked.
			string pt = "<trkpt lat=\"{0}\" lon=\"{1}\"><ele>3</ele><time>2024-05-01T10:00:{2}Z</time></trkpt>";
			string path = Path.GetTempFileName();
			// Only the namespace and the leading elements change between rows, and each row
			// expects the same two points, so the reader must skip metadata, bounds and waypoints.
			File.WriteAllText(path, "<?xml version=\"1.0\"?><gpx version=\"1.1\" creator=\"t\" xmlns=\"" + ns + "\">" + head + "<trkseg>"
				+ string.Format(pt, 51.5, 7.25, 10) + string.Format(pt, 49.5, 8.5, 20) + "</trkseg><trkseg>"
				+ string.Format(pt, 52.25, -1.5, 30) + "</trkseg></trk></gpx>");
			// The filter drops the 49.5 point, and the sort puts second 30 before second 10 even
			// though they sit in different segments.
			TrackPoint[] p = TrackPoint.GetTrackPoints(path, "lat > 50", "time DESC");
			File.Delete(path);
			Assert.Equal(new[] { "52.25 -1.5 30", "51.5 7.25 10" }, p.Select(x => x.Lat + " " + x.Lon + " " + x.Time.ToUniversalTime().Second));
		}
	}
}
