using System;
using System.Data;
using System.IO;

namespace eWS2300
{
	// One record of history.dat and of the drag file: 40 little-endian bytes holding the ten
	// columns of MainWnd.formatDataTable in their order.
	public static class CRecord
	{
		public const int size = 40;

		// The file's extra informations that the grid doesn't show: the bytes after the last
		// whole record. A new info holds none.
		public class info
		{
			public byte[] data = new byte[0];
		}

		// The values of one record, in the order of the table's columns
		public static object[] read(BinaryReader reader)
		{
			return new object[] {
				reader.ReadUInt32(),
				DateTime.FromOADate(reader.ReadDouble()),
				reader.ReadSingle(),
				reader.ReadSingle(),
				reader.ReadUInt32(),
				reader.ReadSingle(),
				reader.ReadSingle(),
				reader.ReadSingle(),
				reader.ReadUInt16(),
				reader.ReadUInt16()
			};
		}

		public static void write(BinaryWriter writer, DataRow row)
		{
			writer.Write((UInt32)row[0]);
			writer.Write(((DateTime)row[1]).ToOADate());
			writer.Write((float)row[2]);
			writer.Write((float)row[3]);
			writer.Write((UInt32)row[4]);
			writer.Write((float)row[5]);
			writer.Write((float)row[6]);
			writer.Write((float)row[7]);
			writer.Write((UInt16)row[8]);
			writer.Write((UInt16)row[9]);
		}
	}
}
