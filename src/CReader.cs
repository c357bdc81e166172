using System;
using System.ComponentModel;
using System.Data;
using System.IO;

namespace eWS2300
{
	// Reads history.dat and the drag file into the records table
	public static class CReader
	{
		// Fills dataTable with the file's records, and info with the bytes after them
		public static bool read(string fileName, DataTable dataTable, out CRecord.info info, BackgroundWorker worker)
		{
			info = new CRecord.info();
			dataTable.Clear();
			return load(fileName, dataTable, info, worker);
		}

		// Adds the dropped records to those already in dataTable
		public static void deserialize(string fileName, DataTable dataTable, BackgroundWorker worker)
		{
			load(fileName, dataTable, new CRecord.info(), worker);
		}

		private static bool load(string fileName, DataTable dataTable, CRecord.info info, BackgroundWorker worker)
		{
			try
			{
				using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
				{
					long count = reader.BaseStream.Length / CRecord.size;
					for (long i = 0; i < count; i++)
					{
						insert(dataTable, CRecord.read(reader));

						if (i % 500 == 0)
						{
							worker.ReportProgress((Int32)(100 * i / count));
							if (worker.CancellationPending)
							{
								return false;
							}
						}
					}
					info.data = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
				}
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}

		// Keeps the table in the grid's date order: each record goes after the last row of an
		// earlier or equal date.
		private static void insert(DataTable dataTable, object[] values)
		{
			DataRow row = dataTable.NewRow();
			row.ItemArray = values;

			int i = dataTable.Rows.Count;
			while (i > 0 && (DateTime)dataTable.Rows[i - 1][1] > (DateTime)row[1])
			{
				i--;
			}
			dataTable.Rows.InsertAt(row, i);
		}
	}
}
