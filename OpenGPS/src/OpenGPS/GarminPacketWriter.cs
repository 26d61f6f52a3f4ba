using System.IO;

namespace OpenGPS
{
	/// <summary>
	/// Writes one framed packet: DLE, id, size, data, checksum, DLE, ETX, the inverse of
	/// GarminPacketReader. Size, data and checksum bytes equal to DLE are sent twice.
	/// </summary>
	internal class GarminPacketWriter
	{
		internal GarminPacketWriter(Stream s)
		{
			_s=s;
		}

		/// <summary>
		/// Null data sends an empty packet. The whole packet goes out in one Write.
		/// </summary>
		public void WritePacket(byte pid, byte[] data)
		{
			if(data == null)
				data=new byte[0];
			MemoryStream m=new MemoryStream();
			m.WriteByte(0x10);
			m.WriteByte(pid);
			// The checksum is the two's complement of the sum of id, size and data.
			byte checksum=(byte)(0 - pid);
			WriteDLEStuffedByte(m, (byte)data.Length, ref checksum);
			foreach(byte b in data)
				WriteDLEStuffedByte(m, b, ref checksum);
			byte dummy=0;
			WriteDLEStuffedByte(m, checksum, ref dummy);
			m.WriteByte(0x10);
			m.WriteByte(0x03);
			_s.Write(m.GetBuffer(), 0, (int)m.Length);
		}

		protected void WriteDLEStuffedByte(Stream m, byte b, ref byte checksum)
		{
			m.WriteByte(b);
			if(b == 0x10)
				m.WriteByte(0x10);
			checksum=(byte)(checksum-b);
		}

		protected Stream _s;
	}
}
