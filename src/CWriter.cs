using System;
using System.ComponentModel;
using System.Data;
using System.IO;

namespace eWS2300
{
	// Writes the records table to history.dat or to the drag file
	public static class CWriter
	{
		// Every row in date order, then info's bytes so that saving keeps them
		public static bool write(string fileName, DataTable table, CRecord.info info, BackgroundWorker worker)
		{
			return save(fileName, table, null, info.data, worker);
		}

		// The selected rows only, for dragging
		public static void serialize(string fileName, DataTable dataTable, bool[] selection)
		{
			save(fileName, dataTable, selection, new byte[0], null);
		}

		// Rows go in the grid's order, sorted by date, which the selection's indices follow. A
		// null selection takes every row; a null worker reports nothing
		private static bool save(string fileName, DataTable table, bool[] selection, byte[] extra, BackgroundWorker worker)
		{
			try
			{
				using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
				{
					for (int i = 0; i < table.Rows.Count; i++)
					{
						if (selection == null || selection[i])
						{
							CRecord.write(writer, table.DefaultView[i].Row);
						}

						// Not cancelled: a write stopped halfway would cut the file short
						if (worker != null && i % 500 == 0)
						{
							worker.ReportProgress((Int32)((float)(100 * i) / table.Rows.Count));
						}
					}
					writer.Write(extra);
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
	}
}
