/*
 * Runs request and acknowledge exchanges over a shared stream. Go locks the stream and writes one
 * packet. It requires an ACK that echoes the PID it sent. It can then read data packets, ACKing
 * each one and passing it to GotData until GotData declines or the stream ends. The remaining
 * helpers convert numbers to and from bytes with BitConverter, so byte order follows the
 * machine's. GarminDeviceCommand wraps a 16-bit command id in a command-data packet, and
 * GarminCommandAbort sends the abort id without waiting for data.
 */
using System;
using System.IO;
using Ask.Threading;

namespace OpenGPS {
	public abstract class GarminTransaction {
		protected Stream _s;

		protected GarminTransaction(Stream s) {
			_s = s;
		}
		
		protected void Go(byte pid, byte[] data, bool expectData) {
			// The stream object itself is the lock, held for up to 5000 ms, so exchanges made
			// through Go do not interleave packets. A busy stream raises LockTimeoutException
			// instead of blocking forever.
			using(TimedLock l = TimedLock.Lock(_s, 5000)) {
				GarminPacketWriter w = new GarminPacketWriter(_s);
				GarminPacketReader r = new GarminPacketReader(_s);

				w.WritePacket(pid, data);

				r.ReadPacket();

				// The first reply must be an ACK packet, PID 0x06.
				if(r.PID != 0x06) {
					throw new IOException("ACK read failed, PID != 0x06");
				}

				// The ACK's first data byte must repeat the sent PID, so sending PID 0x0A needs
				// Data[0] == 0x0A.
				if(r.Data[0] != pid) {
					throw new IOException("ACK read failed, ACK contained wrong requested PID");
				}

				try {
					// Each data packet is ACKed with its own PID and a zero byte before GotData
					// sees it. The loop ends when GotData returns false, and an
					// EndOfStreamException from the reader ends the exchange quietly.
					while(expectData) {
						r.ReadPacket();
						w.WritePacket(0x06, new Byte[2] { r.PID, 0x00});
						if(!GotData(r.PID, r.Data)) {
							break;
						}
					}
				} catch(System.IO.EndOfStreamException) {}
			}
		}

		/// <summary>
		/// By default every packet is accepted and more are requested, so with expectData set only
		/// the end of the stream stops the loop.
		/// </summary>
		protected virtual bool GotData(byte pid, byte[] data) {
			return true;
		}

		protected byte bytesTOuint8(byte b1) {
			return b1;
		}

		protected byte uint8TObytes(byte val) {
			return val;
		}

		protected ushort bytesTOuint16(byte[] b) {
			return BitConverter.ToUInt16(b, 0);
		}

		/// <summary>
		/// b0 goes to index 0, so on a little-endian machine (0x34, 0x12) gives 0x1234.
		/// </summary>
		protected ushort bytesTOuint16(byte b0, byte b1) {
			byte[] b = new byte[2];
			b[0] = b0;
			b[1] = b1;
			return bytesTOuint16(b);
		}

		protected byte[] uint16TObytes(ushort val) {
			return BitConverter.GetBytes(val);
		}

		protected uint bytesTOuint32(byte[] b) {
			return BitConverter.ToUInt32(b, 0);
		}

		protected uint bytesTOuint32(byte b0, byte b1, byte b2, byte b3) {
			byte[] b = new byte[4];
			b[0] = b0;
			b[1] = b1;
			b[2] = b2;
			b[3] = b3;
			return bytesTOuint32(b);
		}

		protected byte[] uint32TObytes(uint val) {
			return BitConverter.GetBytes(val);
		}

		protected short bytesTOsint16(byte[] b) {
			return BitConverter.ToInt16(b, 0);
		}

		protected short bytesTOsint16(byte b0, byte b1) {
			byte[] b = new byte[2];
			b[0] = b0;
			b[1] = b1;
			return bytesTOsint16(b);
		}

		protected byte[] sint16TObytes(short val) {
			return BitConverter.GetBytes(val);
		}

		protected int bytesTOsint32(byte[] b) {
			return BitConverter.ToInt32(b, 0);
		}

		protected int bytesTOsint32(byte b0, byte b1, byte b2, byte b3) {
			byte[] b = new byte[4];
			b[0] = b0;
			b[1] = b1;
			b[2] = b2;
			b[3] = b3;
			return bytesTOsint32(b);
		}

		protected byte[] sint32TObytes(int val) {
			return BitConverter.GetBytes(val);
		}

		protected float bytesTOfloat32(byte[] b) {
			return BitConverter.ToSingle(b, 0);
		}

		protected float bytesTOfloat32(byte b0, byte b1, byte b2, byte b3) {
			byte[] b = new byte[4];
			b[0] = b0;
			b[1] = b1;
			b[2] = b2;
			b[3] = b3;
			return bytesTOfloat32(b);
		}

		protected byte[] float32TObytes(float val) {
			return BitConverter.GetBytes(val);
		}

		protected double bytesTOfloat64(byte[] b) {
			return BitConverter.ToDouble(b, 0);
		}

		protected double bytesTOfloat64(byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6, byte b7) {
			byte[] b = new byte[8];
			b[0] = b0;
			b[1] = b1;
			b[2] = b2;
			b[3] = b3;
			b[4] = b4;
			b[5] = b5;
			b[6] = b6;
			b[7] = b7;
			return bytesTOfloat64(b);
		}

		protected byte[] float64TObytes(double val) {
			return BitConverter.GetBytes(val);
		}

		/// <summary>
		/// Any nonzero byte reads as true, while boolTObytes writes only 0 or 1.
		/// </summary>
		protected bool bytesTObool(byte b1) {
			return b1 != 0;
		}

		protected byte boolTObytes(bool val) {
			return (byte)(val ? 1 : 0);
		}
	}

	public abstract class GarminDeviceCommand : GarminTransaction {
		protected const byte _Pid_Command_Data = 0x0A;
		
		public GarminDeviceCommand(Stream s) : base(s) {}

		/// <summary>
		/// The command id travels as two bytes from uint16TObytes in a PID 0x0A packet, so id 0
		/// sends data {0x00, 0x00}.
		/// </summary>
		protected void Go(UInt16 command_Id_Type, bool expectData) {
			base.Go(_Pid_Command_Data, uint16TObytes(command_Id_Type), expectData);
		}
	}

	public class GarminCommandAbort : GarminDeviceCommand {
		protected const byte _Cmnd_Abort_Transfer = 0x00;

		public GarminCommandAbort(Stream s) : base(s) {}

		/// <summary>
		/// Sends the abort command, expects no data, and returns once its ACK is checked.
		/// </summary>
		public void Go() {
			base.Go(_Cmnd_Abort_Transfer, false);
		}
	}
}
