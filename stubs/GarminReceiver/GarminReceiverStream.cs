// Stand-in for a Garmin GPS receiver on its serial line: answers the Garmin link protocol over a Stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GarminReceiver
{
	/// <summary>
	/// One point of the receiver's track log: degrees, metres and a time in UTC.
	/// </summary>
	public class TrackLogPoint
	{
		public double Latitude;
		public double Longitude;
		public DateTime Time;
		public float Altitude;
		public float Depth;
		public float Temperature;
		public bool NewTrack;

		public TrackLogPoint(double latitude, double longitude, DateTime time, float altitude)
		{
			Latitude = latitude;
			Longitude = longitude;
			Time = time;
			Altitude = altitude;
		}
	}

	/// <summary>
	/// One position, velocity and time reading (degrees, metres per second, UTC time, and the
	/// leap seconds that GPS time is ahead of UTC).
	/// </summary>
	public class PvtReading
	{
		public short LeapSeconds;
		public float Altitude, Epe, Eph, Epv;
		public ushort Fix;
		public DateTime Time;
		public double Latitude, Longitude;
		public float East, North, Up;
	}

	/// <summary>
	/// The receiver's end of the cable. The host writes packets; each is checked and ACKed, and
	/// the answers (product data, track log, PVT readings) are queued for the host to read. A read
	/// with nothing queued returns 0 bytes, as a serial read that times out.
	/// </summary>
	public class GarminReceiverStream : Stream
	{
		const byte DLE = 0x10, ETX = 0x03, Ack = 6, Nak = 21, CommandData = 10, ProductRequest = 254;

		public ushort ProductId = 0;
		public short SoftwareVersion = 0;
		public string Description = "";
		public string[] Protocols = new string[0];
		public string TrackName = "";
		/// <summary>Track point layout sent: 13 (D300), 21 (D301) or 25 (D302) bytes.</summary>
		public int TrackPointSize = 25;
		public List<TrackLogPoint> TrackLog = new List<TrackLogPoint>();
		public Queue<PvtReading> PvtReadings = new Queue<PvtReading>();
		/// <summary>Every packet id the host has sent, ACKs included.</summary>
		public List<byte> Received = new List<byte>();
		/// <summary>Becomes false on Abort_Transfer or Stop_Pvt_Data.</summary>
		public bool PvtOn;

		static readonly DateTime Base = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);
		List<byte> input = new List<byte>();
		Queue<byte> output = new Queue<byte>();

		public override void Write(byte[] buffer, int offset, int count)
		{
			lock(output)
			{
				for(int i = 0; i < count; i++)
					input.Add(buffer[offset + i]);
				byte pid;
				byte[] data;
				while(TakePacket(out pid, out data))
					Answer(pid, data);
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			lock(output)
			{
				int n = 0;
				while(n < count && output.Count > 0)
					buffer[offset + n++] = output.Dequeue();
				return n;
			}
		}

		// Cuts one whole frame off the input; a frame with a bad checksum is NAKed and dropped.
		bool TakePacket(out byte pid, out byte[] data)
		{
			pid = 0;
			data = null;
			List<byte> body = new List<byte>();
			int i = 1;
			if(input.Count < 2)
				return false;
			if(input[0] != DLE)
				throw new IOException("frame does not start with DLE");
			for(; i < input.Count; i++)
			{
				if(input[i] == DLE)
				{
					if(i + 1 >= input.Count)
						return false;
					if(input[i + 1] == ETX)
						break;
					i++;
				}
				body.Add(input[i]);
			}
			if(i >= input.Count)
				return false;
			input.RemoveRange(0, i + 2);
			byte sum = 0;
			foreach(byte b in body)
				sum += b;
			if(body.Count < 3 || body[1] != body.Count - 3 || sum != 0)
			{
				Send(Nak, new byte[] { body.Count > 0 ? body[0] : (byte)0, 0 });
				return false;
			}
			pid = body[0];
			data = body.GetRange(2, body.Count - 3).ToArray();
			return true;
		}

		void Answer(byte pid, byte[] data)
		{
			Received.Add(pid);
			if(pid == Ack)
			{
				// The host ACKs each PVT packet; while streaming, that brings the next reading.
				if(data.Length > 0 && data[0] == 51 && PvtOn)
					SendPvt();
				return;
			}
			Send(Ack, new byte[] { pid, 0 });
			if(pid == ProductRequest)
			{
				List<byte> p = new List<byte>(BitConverter.GetBytes(ProductId));
				p.AddRange(BitConverter.GetBytes(SoftwareVersion));
				p.AddRange(Encoding.ASCII.GetBytes(Description + "\0"));
				Send(255, p.ToArray());
				List<byte> a = new List<byte>();
				foreach(string s in Protocols)
				{
					a.Add((byte)s[0]);
					a.AddRange(BitConverter.GetBytes(ushort.Parse(s.Substring(1))));
				}
				Send(253, a.ToArray());
			}
			else if(pid == CommandData)
			{
				switch(BitConverter.ToUInt16(data, 0))
				{
					case 0: // Abort_Transfer
					case 50: // Stop_Pvt_Data
						PvtOn = false;
						break;
					case 6: // Transfer_Trk
						Send(27, BitConverter.GetBytes((ushort)(TrackLog.Count + 1)));
						List<byte> h = new List<byte>(new byte[] { 1, 255 });
						h.AddRange(Encoding.ASCII.GetBytes(TrackName + "\0"));
						Send(99, h.ToArray());
						foreach(TrackLogPoint t in TrackLog)
							Send(34, TrackPoint(t));
						Send(12, BitConverter.GetBytes((ushort)6));
						break;
					case 49: // Start_Pvt_Data
						PvtOn = true;
						SendPvt();
						break;
				}
			}
		}

		byte[] TrackPoint(TrackLogPoint t)
		{
			List<byte> d = new List<byte>();
			d.AddRange(BitConverter.GetBytes((int)Math.Round(t.Latitude * 2147483648.0 / 180.0)));
			d.AddRange(BitConverter.GetBytes((int)Math.Round(t.Longitude * 2147483648.0 / 180.0)));
			d.AddRange(BitConverter.GetBytes((uint)(t.Time.ToUniversalTime() - Base).TotalSeconds));
			if(TrackPointSize >= 21)
			{
				d.AddRange(BitConverter.GetBytes(t.Altitude));
				d.AddRange(BitConverter.GetBytes(t.Depth));
			}
			if(TrackPointSize == 25)
				d.AddRange(BitConverter.GetBytes(t.Temperature));
			d.Add((byte)(t.NewTrack ? 1 : 0));
			return d.ToArray();
		}

		// D800 layout: alt, epe, eph, epv, fix, tow, lat, lon (radians), east, north, up,
		// msl_hght, leap_scnds, wn_days.
		void SendPvt()
		{
			if(PvtReadings.Count == 0)
				return;
			PvtReading r = PvtReadings.Dequeue();
			TimeSpan since = r.Time.ToUniversalTime().AddSeconds(r.LeapSeconds) - Base;
			int weekDays = since.Days / 7 * 7;
			List<byte> d = new List<byte>();
			foreach(float f in new float[] { r.Altitude, r.Epe, r.Eph, r.Epv })
				d.AddRange(BitConverter.GetBytes(f));
			d.AddRange(BitConverter.GetBytes(r.Fix));
			d.AddRange(BitConverter.GetBytes((since - TimeSpan.FromDays(weekDays)).TotalSeconds));
			d.AddRange(BitConverter.GetBytes(r.Latitude * Math.PI / 180.0));
			d.AddRange(BitConverter.GetBytes(r.Longitude * Math.PI / 180.0));
			foreach(float f in new float[] { r.East, r.North, r.Up, 0f })
				d.AddRange(BitConverter.GetBytes(f));
			d.AddRange(BitConverter.GetBytes(r.LeapSeconds));
			d.AddRange(BitConverter.GetBytes((uint)weekDays));
			Send(51, d.ToArray());
		}

		void Send(byte pid, byte[] data)
		{
			byte sum = (byte)(pid + data.Length);
			output.Enqueue(DLE);
			output.Enqueue(pid);
			List<byte> body = new List<byte>(data);
			body.Insert(0, (byte)data.Length);
			foreach(byte b in data)
				sum += b;
			body.Add((byte)(0 - sum));
			foreach(byte b in body)
			{
				output.Enqueue(b);
				if(b == DLE)
					output.Enqueue(DLE);
			}
			output.Enqueue(DLE);
			output.Enqueue(ETX);
		}

		public override bool CanRead { get { return true; } }
		public override bool CanWrite { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
