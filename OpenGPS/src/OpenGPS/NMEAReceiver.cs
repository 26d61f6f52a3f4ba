/*
 * Opens a COM port at 4800 baud, reads NMEA sentences line by line on a background thread and
 * raises events for what each sentence holds. Parse checks the XOR checksum, strips it and
 * dispatches by type: $GPRMC feeds the position, time, speed, bearing and fix events, $GPGSV the
 * satellite event, and $GPGSA the dilution-of-precision events. All events fire on the reader
 * thread. AutoFind opens a receiver on every port it finds, waits for any of them to raise an
 * event, keeps one that did and disposes the rest. Dispose aborts the reader thread and closes the
 * stream, and the finalizer calls it as well.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Collections;
using System.Text;
using System.IO;
using System.Threading;

namespace OpenGPS
{
	public class NMEAReceiver : IDisposable
	{
		public delegate void PositionReceivedEventHandler(String latitude, String longitude);
		public delegate void DateTimeChangedEventHandler(DateTime dateTime);
		public delegate void BearingReceivedEventHandler(double bearing);
		public delegate void SpeedReceivedEventHandler(double speed);
		public delegate void FixObtainedEventHandler();
		public delegate void FixLostEventHandler();
		public delegate void SatelliteReceivedEventHandler(int pseudoRandomCode, int azimuth, int elevation, int signalToNoiseRatio);
		public delegate void HDOPReceivedEventHandler(double value);
		public delegate void VDOPReceivedEventHandler(double value);
		public delegate void PDOPReceivedEventHandler(double value);

	    /// <summary>
	    /// A fixed culture, so decimal points in NMEA fields parse as '.' whatever the machine's
	    /// locale.
	    /// </summary>
	    public static CultureInfo NmeaCultureInfo = new CultureInfo("en-US");
	    /// <summary>
	    /// Knots to miles per hour; ParseGPRMC multiplies speed by it, so 10 knots is reported as
	    /// about 11.51.
	    /// </summary>
	    public static double MPHPerKnot = double.Parse("1.150779", NmeaCultureInfo);

		public int Port
		{
			get
			{
				return _port;
			}
		}
		public NMEAReceiver(int port)
		{
			_port = port;
			// The port is opened by name, so port 3 opens COM3.
			_ss.Open("COM" + port);
			SerialStream.DCB dcb=new SerialStream.DCB();
			// Win32 DCB settings: 28 is the structure size, and the values give 4800 baud, 8 data
			// bits, no parity, one stop bit (StopBits 0) and no flow control.
			dcb.DCBlength=28;
			dcb.BaudRate=4800;
			dcb.fBinary=1;
			dcb.fParity=0;
			dcb.fOutxCtsFlow=0;
			dcb.fOutxDsrFlow=0;
			dcb.fDtrControl=1; //enable DTR
			dcb.fDsrSensitivity=0;
			dcb.fTXContinueOnXoff=0;
			dcb.fOutX=0;
			dcb.fInX=0;
			dcb.fErrorChar=0;
			dcb.fNull=0;
			dcb.fRtsControl=1; //enable RTS
			dcb.fAbortOnError=0;
			dcb.wReserved=0;
			dcb.wReserved1=0;
			dcb.XonLim=2048;
			dcb.XoffLim=512;
			dcb.ByteSize=8;
			dcb.Parity=0;
			dcb.StopBits=0;
			dcb.XonChar=17; // Ctrl-Q
			dcb.XoffChar=19;// Ctrl-S
			dcb.ErrorChar=0;
			dcb.EofChar=0;
			dcb.EvtChar=0;
			// If the settings are rejected, the stream is disposed before throwing, so the port is
			// not left open.
			if(!_ss.SetPortSettings(dcb))
			{
				_ss.Dispose();
				throw new System.IO.IOException("SerialStream.SetPortSettings returned false");
			}
			// Reading starts at once, so events can fire before the caller has subscribed to them.
			_responseReaderThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReadResponseThread));
			_responseReaderThread.Start();
		}
		~NMEAReceiver()
		{
			Dispose();
		}
		/// <summary>
		/// Errors from aborting the thread or disposing the stream are swallowed, so a second call,
		/// with the thread already null, does not throw.
		/// </summary>
		public void Dispose()
		{
			try
			{
				_responseReaderThread.Abort();
			}
			catch(Exception)
			{
			}
			try
			{
				_ss.Dispose();
			} catch(Exception)
			{}
			_responseReaderThread = null;
			// Cleanup is already done, so the finalizer does not need to run it again.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs until the thread is aborted; a null line is skipped, and an exception on one
		/// sentence is ignored so that reading goes on.
		/// </summary>
		private void ReadResponseThread()
		{
			System.IO.StreamReader sr = new System.IO.StreamReader(_ss, System.Text.Encoding.ASCII);
			try
			{
				while(true)
				{
					string line;
					if((line = sr.ReadLine()) != null)
					{
						try
						{
							// Trimming removes the line ending and spaces, so the text after '*'
							// compares exactly with the computed checksum.
							Parse(line.Trim());
						}
						catch(Exception)
						{
						}
					}
				}
			}
			catch(System.Threading.ThreadAbortException)
			{

			}
		}

		/// <summary>
		/// Subscribes to every event of one receiver; whichever fires first marks the receiver as
		/// found and sets the event shared with AutoFind.
		/// </summary>
		private class AutoFindDetector
		{
			public AutoFindDetector(NMEAReceiver recv, System.Threading.ManualResetEvent evt)
			{
				this.recv = recv;
				this.evt = evt;
				this.found = false;
				recv.BearingReceived += new NMEAReceiver.BearingReceivedEventHandler(FoundTakesDouble);
				recv.DateTimeChanged += new NMEAReceiver.DateTimeChangedEventHandler(this.DateTimeChanged);
				recv.FixLost += new NMEAReceiver.FixLostEventHandler(this.FoundTakesVoid);
				recv.FixObtained += new NMEAReceiver.FixObtainedEventHandler(this.FoundTakesVoid);
				recv.HDOPReceived += new NMEAReceiver.HDOPReceivedEventHandler(FoundTakesDouble);
				recv.PDOPReceived += new NMEAReceiver.PDOPReceivedEventHandler(FoundTakesDouble);
				recv.PositionReceived += new NMEAReceiver.PositionReceivedEventHandler(this.PositionReceived);
				recv.SatelliteReceived += new NMEAReceiver.SatelliteReceivedEventHandler(this.SatelliteReceived);
				recv.SpeedReceived += new NMEAReceiver.SpeedReceivedEventHandler(FoundTakesDouble);
				recv.VDOPReceived += new NMEAReceiver.VDOPReceivedEventHandler(FoundTakesDouble);
			}

			public void FoundTakesVoid()
			{
				found = true;
				evt.Set();
			}
			public void PositionReceived(string latitude, string longitude)
			{
				found = true;
				evt.Set();
			}
			public void DateTimeChanged(DateTime dateTime)
			{
				found = true;
				evt.Set();
			}
			public void SatelliteReceived(int pseudoRandomCode, int azimuth, int elevation, int signalToNoiseRatio)
			{
				found = true;
				evt.Set();
			}
			public void FoundTakesDouble(double value)
			{
				found = true;
				evt.Set();
			}
			public bool Found
			{
				get
				{
					return found;
				}
			}
			public NMEAReceiver NMEAReceiver
			{
				get
				{
					return recv;
				}
			}
			private NMEAReceiver recv;
			private bool found;
			private System.Threading.ManualResetEvent evt;
		}

		/// <summary>
		/// Returns a receiver that produced data, returns null if none did within the wait, and
		/// throws if no port could be opened.
		/// </summary>
		public static NMEAReceiver AutoFind()
		{
			uint i = 0;
			int err = 0;
			ArrayList ports=new ArrayList();
			do
			{
				StringBuilder sb = new StringBuilder();
				// Device classes named Ports are walked by index until the call returns nonzero; a
				// name containing "(COM4)" adds port 4.
				err = DevInfo.DeviceInfoFactory.GetDeviceInfo().EnumerateDevices(i, "Ports", sb);
				if(err == 0)
				{
					int p = sb.ToString().IndexOf("(COM");
					if(p != -1)
					{
						p = p + 4;
						int n = sb.ToString().IndexOf(")", p);
						if(-1 != n)
							ports.Add(int.Parse(sb.ToString().Substring(p, n - p)));
					}
				}
				i = i + 1;
			}while(err == 0);

			ManualResetEvent e = new ManualResetEvent(false);
			ArrayList detectors = new ArrayList();
			foreach(int port in ports)
			{
				NMEAReceiver r = null;
				try
				{
					// A port that cannot be opened is skipped, and its exception is discarded.
					r = new NMEAReceiver(port);
				}
				catch(Exception)
				{
				}
				if(r != null)
					detectors.Add(new AutoFindDetector(r, e));
			}
			if(detectors.Count == 0)
				throw new ApplicationException("Cannot open any COM ports");

			// Waits up to 50 seconds for the first event from any receiver, then stops waiting at
			// once.
			e.WaitOne(50000, false);

			NMEAReceiver ret=null;
			// close all but the one that works.
			ArrayList disposers=new ArrayList();
			// Keeps the first found detector in port order, which need not be the earliest to
			// fire; every other receiver, found or not, is disposed.
			foreach(AutoFindDetector detector in detectors)
				if(detector.Found && ret==null)
					ret = detector.NMEAReceiver;
				else
					disposers.Add(detector.NMEAReceiver);

			foreach(NMEAReceiver receiver in disposers)
				receiver.Dispose();
			
			return ret;
		}


		public event PositionReceivedEventHandler PositionReceived;
		public event DateTimeChangedEventHandler DateTimeChanged;
		public event BearingReceivedEventHandler BearingReceived;
		public event SpeedReceivedEventHandler SpeedReceived;
		public event FixObtainedEventHandler FixObtained;
		public event FixLostEventHandler FixLost;
		public event SatelliteReceivedEventHandler SatelliteReceived;
		public event HDOPReceivedEventHandler HDOPReceived;
		public event VDOPReceivedEventHandler VDOPReceived;
		public event PDOPReceivedEventHandler PDOPReceived;

		/// <summary>
		/// Returns false for a bad checksum or an unhandled sentence type, and otherwise the
		/// sub-parser's result. Everything from '*' on is removed before splitting, so the last
		/// field carries no checksum.
		/// </summary>
		public bool Parse(string sentence)
		{
			if (!IsValid(sentence))
				return false;
			sentence = sentence.Substring(0, sentence.IndexOf("*"));

			switch(GetWords(sentence)[0])
			{
				case "$GPRMC":
					return ParseGPRMC(sentence);
				case "$GPGSV":
					return ParseGPGSV(sentence);
				case "$GPGSA":
					return ParseGPGSA(sentence);
			}
			return false;
		}

		public string[] GetWords(string sentence)
		{
			return sentence.Split(new char[]{','});
		}

		/// <summary>
		/// Fields are taken by position: 1 time, 2 status, 3 and 4 latitude and hemisphere, 5 and 6
		/// longitude and hemisphere, 7 speed in knots, 8 bearing.
		/// </summary>
		public bool ParseGPRMC(string sentence)
		{
			string[] words = GetWords(sentence);

			if (words[3] != "" & words[4] != "" && words[5] != "" && words[6] != "")
			{
				// Position is built as text: 4807.038 with N becomes 48°07.038"N, and 01131.000
				// with E becomes 011°31.000"E.
				String latitude = words[3].Substring(0, 2) + "°";
				latitude += words[3].Substring(2) + "\"" ;
				latitude += words[4];

				String longitude = words[5].Substring(0, 3) + "°";
				longitude += words[5].Substring(3) + "\"" ;
				longitude += words[6];

				if (PositionReceived != null)
					PositionReceived(latitude, longitude);
			}
			if (words[1] != "") 
			{
				// Only the time of day comes from the sentence; the digits after the dot are used
				// as the millisecond count, so 123519.25 gives 12:35:19 and 25 milliseconds.
				int hour = Convert.ToInt32(words[1].Substring(0, 2));
				int minute = Convert.ToInt32(words[1].Substring(2, 2));
				int second = Convert.ToInt32(words[1].Substring(4, 2));
				int thousands=0;
				if(words[1].Length>7)
					thousands = Convert.ToInt32(words[1].Substring(7));
				// will use the Windows date instead of GPS data (issues with Amigo,
				// where GPRMC contains the correct date once every 15 sec., rest of the time it contains a date from about 1990, even sooner)
				// this still is not exactly safe - GPS time (in UTC) should still be used!
				DateTime tmp = DateTime.Now.ToUniversalTime(); 
				// The value has Kind Unspecified, so ToLocalTime below treats it as UTC.
				DateTime d = new DateTime(tmp.Year, tmp.Month, tmp.Day, hour, minute, second, thousands);
				if (DateTimeChanged != null)
					DateTimeChanged(d.ToLocalTime());
			}
			if (words[7] != "")
			{
				double speed = double.Parse(words[7], NmeaCultureInfo) * MPHPerKnot;
					if (SpeedReceived != null)
						SpeedReceived(speed);
			}
			if (words[8] != "")
			{
				double bearing = double.Parse(words[8], NmeaCultureInfo); 
				if (BearingReceived != null)
					BearingReceived(bearing);
			}

			// Any status other than A or V raises neither event.
			if (words[2] != "")
				switch (words[2])
				{
					case "A" : // 'A' = Active
						if (FixObtained != null)
							FixObtained();
						break;
					case "V" : // 'V' = Void,
						if (FixLost != null)
							FixLost();
						break;
				}
		    // Returns true even when every field was empty and no event fired.
		    return true;
		}

		public bool ParseGPGSV(string sentence)
		{
			int pseudoRandomCode = 0;
			int elevation = 0;
			int azimuth = 0;
			int signalToNoiseRatio = 0;
			string[] words = GetWords(sentence);


			// Each sentence carries up to four satellites in groups of four fields starting at
			// index 4; a group that runs past the end or has an empty field is skipped.
			for (int i = 1; i <= 4; i++)
			{
				if (words.Length - 1 >= i * 4 + 3 && words[i * 4] != "" && words[i * 4 + 1] != "" && words[i * 4 + 2] != "" && words[i * 4 + 3] != "") 
				{
					pseudoRandomCode = Convert.ToInt32(words[i * 4]);
					azimuth = Convert.ToInt32(words[i * 4 + 1]);
					elevation = Convert.ToInt32(words[i * 4 + 2]);
					signalToNoiseRatio = Convert.ToInt32(words[i * 4 + 3]);
					// The handler receives each group's fields in the order first, third, second,
					// fourth.
					if (SatelliteReceived != null)
						SatelliteReceived(pseudoRandomCode, elevation, azimuth, signalToNoiseRatio);
				}
			}
			return true;
		}

		public bool ParseGPGSA(string sentence)
		{
			string[] words = GetWords(sentence);

			// Fields 15, 16 and 17 carry PDOP, HDOP and VDOP; an empty field raises nothing.
			if (words[15] != "" && PDOPReceived != null)
				PDOPReceived(double.Parse(words[15], NmeaCultureInfo));
			if (words[16] != "" && HDOPReceived != null)
				HDOPReceived(double.Parse(words[16], NmeaCultureInfo));
			if (words[17] != "" && VDOPReceived != null)
				VDOPReceived(double.Parse(words[17], NmeaCultureInfo));
			return true;
		}

		public bool IsValid(string sentence)
		{
			// Compares the text after '*' with the computed value as exact strings, so only two
			// uppercase hex digits match.
			return sentence.Substring(sentence.IndexOf("*")+1) == GetChecksum(sentence) ? true : false;
		}

		/// <summary>
		/// XOR of every character before '*' except '$'; for "$AB*" it is 0x41 XOR 0x42, which
		/// gives "03".
		/// </summary>
		public string GetChecksum(string sentence)
		{
			byte checksum = 0;
			foreach(char c in sentence)
			{
				// Stop processing before the asterisk
				if (c == '*')
					break;
				switch(c)
				{
					case '$':
						// Ignore the dollar sign
						break;
					default:
						// Is this the first value for the chacksum?
						if (checksum == 0)
						{
							// Yes. Set the checksum to the value
							checksum = Convert.ToByte(c);
						}
						else
						{
							// No. XOR the checksum with this character's value
							checksum = (byte) (checksum ^ Convert.ToByte(c));
						}
						break;
				}
			}

			// Return the checksum formatted as a two-character hexadecimal

			return checksum.ToString("X2");
		}

		protected int _port=0;
		/// <summary>
		/// Created with the object, opened in the constructor and disposed by Dispose.
		/// </summary>
		protected SerialStream _ss=new SerialStream();
		protected Thread _responseReaderThread = null;
	}
}
