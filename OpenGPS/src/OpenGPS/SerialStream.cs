using System;
using System.IO;
using System.IO.Ports;

namespace OpenGPS
{
	/// <summary>
	/// A Stream over one COM port, set up through a Win32-style DCB and carried by
	/// System.IO.Ports.SerialPort. A read that times out returns 0 bytes, as ReadFile does.
	/// </summary>
	public class SerialStream : Stream
	{
		/// <summary>
		/// The Win32 device control block fields; the bit fields are one value each.
		/// </summary>
		public struct DCB
		{
			public uint DCBlength;
			public uint BaudRate;
			public uint fBinary;
			public uint fParity;
			public uint fOutxCtsFlow;
			public uint fOutxDsrFlow;
			public uint fDtrControl;
			public uint fDsrSensitivity;
			public uint fTXContinueOnXoff;
			public uint fOutX;
			public uint fInX;
			public uint fErrorChar;
			public uint fNull;
			public uint fRtsControl;
			public uint fAbortOnError;
			public ushort wReserved;
			public ushort XonLim;
			public ushort XoffLim;
			public byte ByteSize;
			public byte Parity;
			public byte StopBits;
			public byte XonChar;
			public byte XoffChar;
			public byte ErrorChar;
			public byte EofChar;
			public byte EvtChar;
			public ushort wReserved1;
		}

		public void Open(string portName)
		{
			_port = new SerialPort(portName);
			_port.Open();
		}

		/// <summary>
		/// Applies baud rate, byte size, parity, stop bits (0 one, 1 one and a half, 2 two) and
		/// DTR/RTS (1 = raised). Returns false when the port refuses any of them.
		/// </summary>
		public bool SetPortSettings(DCB dcb)
		{
			try
			{
				_port.BaudRate = (int)dcb.BaudRate;
				_port.DataBits = dcb.ByteSize;
				_port.Parity = (Parity)dcb.Parity;
				_port.StopBits = dcb.StopBits == 0 ? StopBits.One : (dcb.StopBits == 1 ? StopBits.OnePointFive : StopBits.Two);
				_port.DtrEnable = dcb.fDtrControl == 1;
				_port.RtsEnable = dcb.fRtsControl == 1;
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		public void SetReadTimeout(int milliseconds)
		{
			_port.ReadTimeout = milliseconds;
		}

		public override int ReadTimeout
		{
			get
			{
				return _port.ReadTimeout;
			}
			set
			{
				SetReadTimeout(value);
			}
		}

		public override bool CanTimeout { get { return true; } }
		public override bool CanRead { get { return true; } }
		public override bool CanWrite { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			try
			{
				return _port.Read(buffer, offset, count);
			}
			catch(TimeoutException)
			{
				return 0;
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_port.Write(buffer, offset, count);
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && _port != null)
				_port.Close();
			base.Dispose(disposing);
		}

		private SerialPort _port;
	}
}
