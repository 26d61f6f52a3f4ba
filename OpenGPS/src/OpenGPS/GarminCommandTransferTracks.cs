/*
 * Runs a track transfer over a Garmin packet stream and turns the incoming packets into events. A
 * track header raises BeginNewTrack, each track point is decoded into latitude, longitude, local
 * time and optional altitude, depth and temperature and raised as TrackPoint, and the
 * transfer-complete packet closes any open track with EndNewTrack. The _BeginNewTrackProcessed
 * flag ties these together: each track is opened before its points and closed before the next
 * header or at completion, and a default header is raised if points arrive first. Go starts the
 * transfer, and GotData handles each packet.
 */
using System;
using System.Text;
using System.IO;

namespace OpenGPS
{
	public class GarminCommandTransferTracks: GarminDeviceCommand  
	{
		public delegate void BeginNewTrackEventHandler(uint index, bool dspl, byte color, string trk_ident);
		public delegate void EndNewTrackEventHandler();
		public delegate void TrackPointEventHandler(double latitude, double longitude, DateTime time, double alt, double dpth, double temp, bool new_trk);

		/// <summary>
		/// Command code that Go passes to the base Go to request the track transfer.
		/// </summary>
		protected const byte _Cmnd_Transfer_Trk=6;

		/// <summary>
		/// True while a track has been begun and not yet ended; it pairs each BeginNewTrack with
		/// one EndNewTrack.
		/// </summary>
		private bool _BeginNewTrackProcessed;

		public GarminCommandTransferTracks(System.IO.Stream s): base(s)
		{
			_BeginNewTrackProcessed = false;
		}

		public event BeginNewTrackEventHandler BeginNewTrack;
		public event TrackPointEventHandler TrackPoint;
		public event EndNewTrackEventHandler EndNewTrack;

		protected override bool GotData(byte pid, byte[] data)
		{
			switch(pid)
			{
				case 99: // track header
					// A header that arrives while a track is still open ends that track first, so
					// listeners see begin and end in pairs.
					if (_BeginNewTrackProcessed)
					{
						// It means that we have a consecutive track (without PID.Data!?!?!?)
						if(EndNewTrack != null)
							EndNewTrack();
						_BeginNewTrackProcessed = false;
					}

					if(BeginNewTrack != null)
					{
						UInt16 index=0;
						bool dspl=true;
						byte color=255;
						string trk_ident="";
						// Data of two bytes or less is read as a 16-bit index; longer data holds a
						// display flag, a colour byte and the identifier from byte 2 on, with zero
						// bytes dropped.
						if (data.Length <= 2)
							index = bytesTOuint16(data[0], data[1]);
						else
						{
							dspl = (data[0] != 0);
							color = data[1];
							if (data.Length >= 3)
							{
								StringBuilder TempS=new StringBuilder(data.Length-2);
								for (int i = 2; i < data.Length; i++)
									if (data[i] != 0)
										TempS.Append((char)data[i]);
								trk_ident = TempS.ToString();
							}
						}
						BeginNewTrack(index, dspl, color, trk_ident);
					}
					// Set even when nobody listens to BeginNewTrack, so the matching EndNewTrack
					// still fires later.
					_BeginNewTrackProcessed = true;
					return base.GotData (pid, data);
						
				case 34: // track point
					// Points with no header before them get a default header (index 0, displayed,
					// colour 255, empty name), so listeners always have an open track.
					if (_BeginNewTrackProcessed == false)
					{
						if (BeginNewTrack != null)
							BeginNewTrack(0, true, 255, "");
						_BeginNewTrackProcessed = true;
					}
					if(TrackPoint != null)
					{
						// Coordinates are signed 32-bit values scaled by 180/2^31 to degrees, so
						// 1073741824 maps to 90 and -2147483648 to -180.
						double latitude  = bytesTOsint32(data[0], data[1], data[2], data[3]) * (180.0 / 2147483648.0);
						double longitude = bytesTOsint32(data[4], data[5], data[6], data[7]) * (180.0 / 2147483648.0);
						DateTime time=new DateTime(1989, 12, 31, 0, 0, 0, 0);
						// The unsigned 32-bit field counts seconds from the base time built above;
						// a value of 86400 moves it forward exactly one day.
						time=time.AddSeconds(bytesTOuint32(data[8], data[9], data[10], data[11]));
						// NaN marks the values that the shorter record layouts do not carry.
						float alt=float.NaN;
						float dpth=float.NaN;
						float temp=float.NaN;
						bool new_trk=false;
						// The record length picks the layout: 13 bytes carry only the new-track
						// flag, 21 add altitude and depth, 25 add temperature as well, and any
						// other length throws.
						if (data.Length == 13)
							new_trk   = (data[12] != 0);
						else if(data.Length == 21) 
						{
							alt  = bytesTOfloat32(data[12], data[13], data[14], data[15]);
							dpth = bytesTOfloat32(data[16], data[17], data[18], data[19]);
							new_trk  = (data[20] != 0);
						}
						else if(data.Length == 25) 
						{
							alt  = bytesTOfloat32(data[12], data[13], data[14], data[15]);
							dpth = bytesTOfloat32(data[16], data[17], data[18], data[19]);
							temp = bytesTOfloat32(data[20], data[21], data[22], data[23]);
							new_trk  = (data[24] != 0);
						}
						else
						{
							throw new IOException("expected data length 13, 21 or 25, but got " + data.Length);
						}
						// The base time has Kind Unspecified, so ToLocalTime treats it as UTC when
						// converting.
						TrackPoint(latitude, longitude, time.ToLocalTime(), alt, dpth, temp, new_trk);
					}
					return base.GotData (pid, data);
			
				case 12: // transfer complete
					// Completion closes any open track, and the method then returns false whatever
					// the base returns.
					if (_BeginNewTrackProcessed)
					{
						if(EndNewTrack != null)
							EndNewTrack();
						_BeginNewTrackProcessed = false;
					}
					base.GotData (pid, data);
					return false;
			}
			return base.GotData (pid, data);
		}

		/// <summary>
		/// Hides the base Go and starts the transfer by passing it the track command code.
		/// </summary>
		public new void Go()
		{
			base.Go(_Cmnd_Transfer_Trk, true);
		}
	}
}
