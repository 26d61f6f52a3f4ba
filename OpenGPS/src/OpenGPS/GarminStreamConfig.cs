/*
 * Opens a numbered COM port as a SerialStream and gives it fixed line settings: 9600 baud, 8-bit
 * bytes, binary mode, no handshake or XON/XOFF flow control, and DTR and RTS set on. It then sets
 * a read timeout and returns the open stream.
 */
using System.IO.Ports;
using OpenGPS;

namespace OpenGPS {
	public class GarminStreamConfig {
		public static SerialStream Open(int port) {
			SerialStream s = new SerialStream();
			// The port number is appended to "COM", so port 3 opens "COM3".
			s.Open("COM" + port);
			SerialStream.DCB d = new SerialStream.DCB();
			d.DCBlength = 28;
			d.BaudRate = 9600;
			d.fBinary = 1;
			d.fParity = 0;
			d.fOutxCtsFlow = 0;
			d.fOutxDsrFlow = 0;
			d.fDtrControl = 1;
			d.fDsrSensitivity = 0;
			d.fTXContinueOnXoff = 0;
			d.fOutX = 0;
			d.fInX = 0;
			d.fErrorChar = 0;
			d.fNull = 0;
			d.fRtsControl = 1;
			d.fAbortOnError = 0;
			d.wReserved = 0;
			d.wReserved1 = 0;
			d.XonLim = 0x800;
			d.XoffLim = 0x200;
			d.ByteSize = 8;
			d.Parity = 0;
			d.StopBits = 0;
			d.XonChar = 0x11;
			d.XoffChar = 0x13;
			d.ErrorChar = 0;
			d.EofChar = 0;
			d.EvtChar = 0;

			// A false result becomes an IOException, so callers never receive a stream whose
			// settings were not applied.
			if(!s.SetPortSettings(d)) {
				throw new System.IO.IOException("SerialStream.SetPortSettings returned false");
			}

			s.SetReadTimeout(500);

			return s;
		}
	}
}
