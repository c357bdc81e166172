using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace eWS2300.Tests
{
	// The jobs that read and write history.dat and the drag file, through MainWnd's workers
	public class HistoryFileTests : IDisposable
	{
		private string dir = Path.Combine(Path.GetTempPath(), "eWS2300.Tests." + Guid.NewGuid().ToString("N"));

		public HistoryFileTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		// One record's values on day n, each column distinct
		private static object[] values(int n)
		{
			return new object[] { (UInt32)(100 + n), new DateTime(2020, 1, n, 6, 0, 0), 1000.5f + n, 2.25f + n, (UInt32)(n % 16),
				10.125f + n, 20.5f + n, -5.5f + n, (UInt16)(40 + n), (UInt16)(70 + n) };
		}

		// history.dat with the records of these days, in this order, then the extra bytes
		private string history(int[] days, byte[] extra)
		{
			string file = Path.Combine(dir, "history" + string.Concat(days) + ".dat");
			using (BinaryWriter w = new BinaryWriter(File.Create(file)))
			{
				foreach (int n in days)
				{
					object[] v = values(n);
					w.Write((UInt32)v[0]);
					w.Write(((DateTime)v[1]).ToOADate());
					w.Write((float)v[2]);
					w.Write((float)v[3]);
					w.Write((UInt32)v[4]);
					w.Write((float)v[5]);
					w.Write((float)v[6]);
					w.Write((float)v[7]);
					w.Write((UInt16)v[8]);
					w.Write((UInt16)v[9]);
				}
				w.Write(extra);
			}
			return file;
		}

		// Opens the file as open_Click does once the backup is made
		private static CWindow open(string file)
		{
			CWindow w = new CWindow();
			w.call("unbindData");
			w.set("fileName", file);
			w.run("readWorker", null);
			return w;
		}

		// The table, the grid and the expected days all in one order
		private static void assertDays(CWindow w, params int[] days)
		{
			Assert.Equal(days.Length, w.table.Rows.Count);
			Assert.Equal(days.Length, w.grid.Rows.Count);
			for (int i = 0; i < days.Length; i++)
			{
				Assert.Equal(values(days[i]), w.table.Rows[i].ItemArray);
				Assert.Equal(values(days[i])[1], w.grid[1, i].Value);
			}
		}

		[Fact]
		public void open_showsTheRecordsInDateOrder()
		{
			using (CWindow w = open(history(new[] { 3, 1, 2 }, new byte[0])))
			{
				assertDays(w, 1, 2, 3);
				Assert.True(w.grid.Enabled);
			}
		}

		[Fact]
		public void saveChanges_writesTheTableAndKeepsTheExtraBytes()
		{
			byte[] extra = { 1, 2, 3, 4, 5 };
			string file = history(new[] { 1, 2, 3 }, extra);
			using (CWindow w = open(file))
			{
				w.edit(6, 1, "30");
				w.button("save").PerformClick();
				w.wait("writeWorker");
				Assert.False(w.button("save").Enabled);

				byte[] saved = File.ReadAllBytes(file);
				Assert.Equal(3 * CRecord.size + extra.Length, saved.Length);
				Assert.Equal(extra, saved.Skip(3 * CRecord.size));

				// Opened again, the file gives the table back
				w.call("unbindData");
				w.run("readWorker", null);
				Assert.Equal(30f, w.table.Rows[1][6]);
				w.table.Rows[1][6] = values(2)[6];
				assertDays(w, 1, 2, 3);
			}
		}

		[Fact]
		public void saveSelectionAs_writesOnlyTheSelectedRecords()
		{
			string file = history(new[] { 2, 3 }, new byte[] { 9, 9 });
			string target = Path.Combine(dir, "selection.dat");
			using (CWindow w = open(file))
			{
				// Added out of date order, day 1 is the grid's first row
				w.table.Rows.Add(values(1));
				w.run("writeSelectionWorker", new object[] { new[] { true, false, true }, target });
			}

			Assert.Equal(File.ReadAllBytes(history(new[] { 1, 3 }, new byte[0])), File.ReadAllBytes(target));
		}

		[Fact]
		public void drag_movesTheSelectedRecordsIntoAnotherWindowInDateOrder()
		{
			string dragFile = Path.Combine(dir, "eWS2300.tmp");
			using (CWindow from = open(history(new[] { 3, 5 }, new byte[0])))
			using (CWindow to = open(history(new[] { 2, 4 }, new byte[0])))
			{
				// Added out of date order, day 1 is the grid's first row
				from.table.Rows.Add(values(1));
				bool[] moved = new[] { true, false, true };
				// as recordsGrid_MouseMove, then recordsGrid_DragDrop and a Move result
				CWriter.serialize(dragFile, from.table, moved);
				to.call("unbindData");
				to.run("addWorker", dragFile);
				from.call("unbindData");
				from.run("removeWorker", moved);

				assertDays(to, 1, 2, 4, 5);
				assertDays(from, 3);
				Assert.True(to.button("save").Enabled);
			}
		}

		[Fact]
		public void closing_letsTheSaveEndFirst()
		{
			// Enough records that a write takes a while
			byte[] record = File.ReadAllBytes(history(new[] { 1 }, new byte[0]));
			string file = Path.Combine(dir, "big.dat");
			File.WriteAllBytes(file, Enumerable.Repeat(record, 20000).SelectMany(b => b).ToArray());
			using (CWindow w = open(file))
			{
				w.edit(6, 1, "30");
				w.button("save").PerformClick();
				w.wnd.Close();
			}

			byte[] saved = File.ReadAllBytes(file);
			Assert.Equal(20000 * CRecord.size, saved.Length);
			Assert.Equal(30f, BitConverter.ToSingle(saved, CRecord.size + 28));
		}

		[Fact]
		public void errors_aMissingFileOrAnUnwritableOneIsReported()
		{
			using (CWindow w = new CWindow())
			{
				w.button("createRecord").PerformClick();
				w.set("fileName", dir);
				Assert.Equal(1, w.closingMessageBoxes(() => { w.button("save").PerformClick(); w.wait("writeWorker"); }));
				Assert.True(w.button("save").Enabled);

				w.call("unbindData");
				w.set("fileName", Path.Combine(dir, "missing.dat"));
				Assert.Equal(1, w.closingMessageBoxes(() => w.run("readWorker", null)));
				Assert.Equal(0, w.table.Rows.Count);
			}
		}
	}
}
