/*
 * Reads one framed packet from a stream: a DLE start byte, a packet ID, a size byte, that many
 * data bytes, a checksum byte, and then DLE and ETX. The size, data and checksum bytes may be
 * DLE-stuffed. The computed checksum is zero minus the sum of ID, size and data, modulo 256. A
 * framing, stuffing or checksum mismatch throws IOException, and the end of the stream throws
 * EndOfStreamException. After ReadPacket returns, PID and Data expose the packet.
 */
using System.Threading;
using System.IO;

namespace OpenGPS
{
	internal class GarminPacketReader
	{
		internal GarminPacketReader(Stream s)
		{
			_s=s;
		}

		public void ReadPacket()
		{
			if(ReadByte() != 0x10)
				throw new IOException("expected new packet (DLE)");
			byte checksum=0;
			_pid=ReadByte();
			if(_pid == 0x10)
				throw new IOException("Invalid packet ID (DLE was sent)");
			// For example, ID 6 followed by a zero size and no data leaves 250 as the expected
			// checksum.
			checksum = (byte) (checksum - _pid);
			_dataSize = ReadDLEStuffedByte(ref checksum);
			_data=new byte[_dataSize];
			for(int i = 0; i < _dataSize; ++i)
				_data[i]=ReadDLEStuffedByte(ref checksum);
			byte dummy=0;
			// The received checksum goes through a throwaway accumulator so that it does not alter
			// the computed sum.
			byte crc = ReadDLEStuffedByte(ref dummy);
			if(ReadByte() !=0x10)
				throw new IOException("expected end of packet marker (DLE)");
			if(ReadByte() != 0x03)
				throw new IOException("expected end of packet (ETX)");
			if(checksum != crc)
				throw new IOException("checksum calculation failed");
		}

		protected byte ReadByte() 
		{
			int ret = _s.ReadByte();
			if (ret == -1) {
				throw new EndOfStreamException("Timeout");
			}
			return (byte)ret;
		}

		protected byte ReadDLEStuffedByte(ref byte checksum)
		{
			byte read=ReadByte();
			if(read == 0x10)
			{
				// if the expected byte is 0x10, it's always stuffed by an extra 0x10.
				byte extra=ReadByte();
				if(extra != 0x10)
					throw new IOException("extra DLE expected (DLE stuffing)");
			}
			// The value is subtracted once even when it arrived doubled as DLE DLE.
			checksum=(byte)(checksum-read);
			return read;

		}

		protected Stream _s;
		protected byte _dataSize;
		protected byte _pid;
		private byte[] _data;

		public byte PID
		{
			get
			{
				return _pid;
			}
		}

		public byte[] Data
		{
			get
			{
				return _data;
			}
		}
	}
}
