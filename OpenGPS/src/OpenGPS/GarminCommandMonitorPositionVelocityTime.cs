/*
 * Turns a device's stream of position, velocity and time packets into .NET events, running the
 * exchange on its own background thread. Start creates that thread, which sends the start command
 * and hands each reply to GotData until GotData returns false. Stop raises the shared
 * _StopRequested flag, waits for the thread to end, then sends an abort command. Dispose calls
 * Stop and falls back to aborting the thread. When the stream is a SerialStream, its read timeout
 * is raised while monitoring and restored afterwards.
 */
using System;
using System.IO;
using System.Threading;

namespace OpenGPS {
  public class GarminCommandMonitorPositionVelocityTime : GarminDeviceCommand, IDisposable {
    public delegate void PositionReceivedEventHandler(double latitude, double longitude);
    public event PositionReceivedEventHandler PositionReceived;
    public delegate void DateTimeChangedEventHandler(DateTime dateTime);
    public event DateTimeChangedEventHandler DateTimeChanged;
    public delegate void BearingReceivedEventHandler(double bearing);
    public event BearingReceivedEventHandler BearingReceived;
    public delegate void SpeedReceivedEventHandler(double speed);
    public event SpeedReceivedEventHandler SpeedReceived;
    public delegate void FixObtainedEventHandler();
    public event FixObtainedEventHandler FixObtained;
    public delegate void FixLostEventHandler();
    public event FixLostEventHandler FixLost;
    public delegate void HDOPReceivedEventHandler(double value);
    public event HDOPReceivedEventHandler HDOPReceived;
    public delegate void VDOPReceivedEventHandler(double value);
    public event VDOPReceivedEventHandler VDOPReceived;
    public delegate void PDOPReceivedEventHandler(double value);
    public event PDOPReceivedEventHandler PDOPReceived;


    // PID constants
    protected const byte _Cmnd_Start_Pvt_Data = 49;
    protected const byte _Cmnd_Stop_Pvt_Data = 50;

    // instance variables
    protected int _OriginalReadTimeout = 0;
    protected Thread _MonitorThread = null;
    protected bool _StopRequested = false;
    protected bool _Fix = false;

    /// <summary>
    /// The original timeout is kept so MonitorThread can put it back once monitoring ends.
    /// </summary>
    public GarminCommandMonitorPositionVelocityTime(Stream s) : base(s) {
      // if s is a SerialStream, store away its original read timeout
      // and set it to something large
      if (_s is SerialStream) {
  _OriginalReadTimeout = ((SerialStream)_s).ReadTimeout;
  ((SerialStream)_s).SetReadTimeout(5000);
      } else {
  _OriginalReadTimeout = 0;
      }
    }
    ~GarminCommandMonitorPositionVelocityTime() {
      Dispose();
    }
    /// <summary>
    /// Stop throws ApplicationException when the thread will not end within five seconds; that case
    /// falls through to Abort.
    /// </summary>
    public void Dispose() {
      Thread monitorThread = _MonitorThread;
      if (monitorThread != null) {
  try {
    Stop();
  } catch (ApplicationException) {
  }
  if (monitorThread.IsAlive) {
    monitorThread.Abort();
  }
      }
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// East is the first argument, unlike the north, east order in GotData's comment, and the
    /// result is degrees clockwise from north in the range 0 to 360. Axis cases return fixed
    /// values, so zero velocity gives 0. Each quadrant adds an arctangent angle to its base: east
    /// 1, north -1 gives 90 + 45 = 135, and east -1, north -1 gives 180 + 45 = 225.
    /// </summary>
    private double GetBearingFromVelocityComponents(double east, double north) {
      double result = 0.0;
      // South = 180
      // East = 90
      // North = 0 (360)
      // West = 270 (-90)
      // Northeast = 0 to 90
      // Northwest = 270 to 360
      if (east == 0.0 && north >= 0.0) {
	return (0.0);
      } else if (east > 0.0 && north == 0.0) {
	return (90.0);
      } else if (east == 0.0 && north < 0.0) {
	return (180.0);
      } else if (east < 0.0 && north == 0.0) {
	return (270.0);
      } else if (east > 0.0 && north > 0.0) {
	result = 0.0;
      } else if (east > 0.0 && north < 0.0) {
	return (90.0 + (Math.Atan(Math.Abs(north)/Math.Abs(east))*(180.0/Math.PI)));
      } else if (east < 0.0 && north < 0.0) {
	result = 180.0;
      } else if (east < 0.0 && north > 0.0) {
	return (270.0 + (Math.Atan(Math.Abs(north)/Math.Abs(east))*(180.0/Math.PI)));
      }
      return (result + (Math.Atan(Math.Abs(east)/Math.Abs(north))*(180.0/Math.PI)));
    }

    /// <summary>
    /// Values are read at fixed offsets, so a reply shorter than 64 bytes is rejected before any
    /// event fires.
    /// </summary>
    protected override bool GotData(byte pid, byte[] data) {
      if (data.Length < 4*16) {
	throw (new IOException("Expecting data length >= 64"));
      }
      if (PDOPReceived != null) {
	PDOPReceived(bytesTOfloat32(data[4], data[5], data[6], data[7]));
      }
      if (HDOPReceived != null) {
	HDOPReceived(bytesTOfloat32(data[8], data[9], data[10], data[11]));
      }
      if (VDOPReceived != null) {
	VDOPReceived(bytesTOfloat32(data[12], data[13], data[14], data[15]));
      }
      // A fix value of 2 or more counts as a fix. The events fire only on a change in _Fix, so
      // repeated packets with the same state raise nothing.
      ushort fix = bytesTOuint16(data[16], data[17]);
      ushort _FixPosition2D = 2;
      if ((fix >= _FixPosition2D) && (!_Fix)) {
	if (FixObtained != null) {
	  FixObtained();
	}
	_Fix = true;
      } else if ((fix < _FixPosition2D) && (_Fix)) {
	if (FixLost != null) {
	  FixLost();
	}
	_Fix = false;
      }

      // The time is built from a day count added to this base date, then the seconds of that day,
      // less the leap seconds between GPS time and UTC. DateTime here has no zone, and ToLocalTime
      // treats it as UTC.
      DateTime dt = new DateTime(1989, 12, 31);
      // The day count is added first, then the seconds of that day, then the leap-second
      // correction is subtracted.
      dt = dt.AddDays(bytesTOuint32(data[60], data[61], data[62], data[63]));
      dt = dt.AddSeconds(bytesTOfloat64(data[18], data[19], data[20], data[21], data[22], data[23], data[24], data[25]));
      dt = dt.AddSeconds(-bytesTOsint16(data[58], data[59]));
      if (DateTimeChanged != null) {
	DateTimeChanged(dt.ToLocalTime());
      }
      if (PositionReceived != null) {
	// Latitude and longitude arrive in radians; multiplying by 180/pi gives degrees.
	PositionReceived((bytesTOfloat64(data[26], data[27], data[28], data[29], data[30], data[31], data[32], data[33])*(180.0/Math.PI)), (bytesTOfloat64(data[34], data[35], data[36], data[37], data[38], data[39], data[40], data[41])*(180.0/Math.PI)));
      }

      // The velocity is decoded only when a bearing or speed handler is attached.
      if ((BearingReceived != null) || (SpeedReceived != null)) {
	// velocity_north, velocity_east, velocity_up
	double velocity_east = bytesTOfloat32(data[42], data[43], data[44], data[45]);
	double velocity_north = bytesTOfloat32(data[46], data[47], data[48], data[49]);

	if (BearingReceived != null) {
	  BearingReceived(GetBearingFromVelocityComponents(velocity_east, velocity_north));
	}
	if (SpeedReceived != null) {
	  // Speed is the length of the horizontal vector: east 3 and north 4 give 5, with a bearing of
	  // about 36.87.
	  SpeedReceived(Math.Sqrt(Math.Pow(velocity_east, 2.0) + Math.Pow(velocity_north, 2.0)));
	}
      }
      
      // The result turns false once Stop has set _StopRequested, and Stop relies on this to see
      // the monitor thread end within its join.
      return (!_StopRequested);
    }
    /// <summary>
    /// Runs on the monitor thread and blocks in Go for the whole session.
    /// </summary>
    protected void MonitorThread() {
      if (_s is SerialStream) {
        ((SerialStream)_s).SetReadTimeout(5000);
      }
      Go(_Cmnd_Start_Pvt_Data, true);
      if (_s is SerialStream) {
        ((SerialStream)_s).SetReadTimeout(_OriginalReadTimeout);
      }
    }
    /// <summary>
    /// A second Start before Stop throws, because _MonitorThread is still set.
    /// </summary>
    public void Start() {
      if (_MonitorThread != null) {
	throw (new ThreadStateException("Thread is already started"));
      }
      _MonitorThread = new Thread(new ThreadStart(this.MonitorThread));
      _MonitorThread.Start();
    }
    /// <summary>
    /// When the join times out, both _MonitorThread and _StopRequested stay set, so a later Stop
    /// waits again.
    /// </summary>
    public void Stop() {
      if (_MonitorThread == null) {
	throw (new ApplicationException("Stop already requested or already stopped"));
      }
      _StopRequested = true;
      if (!(_MonitorThread.Join(5000))) {
	throw (new ApplicationException("Stop wasn't acknowledged"));
      }
      _StopRequested = false;
      _MonitorThread = null;
      GarminCommandAbort abort = new GarminCommandAbort(_s);
      bool abortCompleted = false;
      // The abort command is sent up to four times and stops at the first attempt that throws
      // nothing. A failure on the fourth attempt is swallowed.
      for (int i = 0; (i < 4) && (!abortCompleted); ++i) {
	abortCompleted = true;
	try {
	  abort.Go();
	} catch (Exception) {
	  abortCompleted = false;
	}
      }
    }
  }
}
