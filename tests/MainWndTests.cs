using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace eWS2300.Tests
{
	// The jobs done in the window itself: create, edit and delete records
	public class MainWndTests
	{
		private static void addRows(DataTable table, params float[] rains)
		{
			for (int i = 0; i < rains.Length; i++)
			{
				table.Rows.Add((UInt32)1, new DateTime(2020, 1, i + 1), 1000f, 2f, (UInt32)3, rains[i], 20f, 10f, (UInt16)50, (UInt16)60);
			}
		}

		[Fact]
		public void createRecord_startsAtZeroThenCopiesTheLastRow()
		{
			using (CWindow w = new CWindow())
			{
				DateTime before = DateTime.Now.AddSeconds(-1);
				w.button("createRecord").PerformClick();
				DataTable t = w.table;
				Assert.Equal(1, t.Rows.Count);
				Assert.Equal((UInt32)1, t.Rows[0][0]);
				Assert.InRange((DateTime)t.Rows[0][1], before, DateTime.Now);
				for (int c = 2; c < 10; c++)
				{
					Assert.Equal(0.0, Convert.ToDouble(t.Rows[0][c]));
				}

				object[] values = { (UInt32)7, t.Rows[0][1], 1001f, 3.5f, (UInt32)4, 12.5f, 21f, 9.5f, (UInt16)40, (UInt16)80 };
				t.Rows[0].ItemArray = values;
				// Added out of date order, the last row of the table is not the latest record
				addRows(t, 0f);
				w.button("createRecord").PerformClick();
				Assert.Equal(3, t.Rows.Count);
				Assert.True((DateTime)t.Rows[2][1] >= (DateTime)values[1]);
				for (int c = 0; c < 10; c++)
				{
					if (c != 1)
					{
						Assert.Equal(values[c], t.Rows[2][c]);
					}
				}
				Assert.True(w.button("save").Enabled);
			}
		}

		[Fact]
		public void rainfallEdit_shiftsLaterRowsAndRefusesALowerValue()
		{
			using (CWindow w = new CWindow())
			{
				DataTable t = w.table;
				addRows(t, 1.1f, 2.2f, 3.3f, 4.4f);

				w.edit(5, 1, "2.3");
				Assert.Equal(new[] { 1.1f, 2.3f, 3.4f, 4.5f }, rains(t));
				Assert.True(w.button("save").Enabled);

				int shown = w.closingMessageBoxes(() => w.edit(5, 2, "2"));
				Assert.Equal(1, shown);
				Assert.Equal(new[] { 1.1f, 2.3f, 3.4f, 4.5f }, rains(t));

				// A row added out of date order: the edit and the shift follow the grid's date order
				t.Rows.Add((UInt32)1, new DateTime(2019, 12, 31), 1000f, 2f, (UInt32)3, 0.5f, 20f, 10f, (UInt16)50, (UInt16)60);
				w.edit(5, 2, "2.5");
				Assert.Equal(new[] { 0.5f, 1.1f, 2.5f, 3.6f, 4.7f }, rains(t));
			}
		}

		// In the grid's date order
		private static float[] rains(DataTable t)
		{
			float[] values = new float[t.Rows.Count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = (float)t.DefaultView[i].Row[5];
			}
			return values;
		}

		[Fact]
		public void otherColumnEdit_fillsEverySelectedCell()
		{
			using (CWindow w = new CWindow())
			{
				DataTable t = w.table;
				addRows(t, 1f, 2f, 3f);
				w.grid.CurrentCell = w.grid[2, 0];
				w.grid[2, 2].Selected = true;

				w.edit(2, 0, "990.5");
				Assert.Equal(990.5f, t.Rows[0][2]);
				Assert.Equal(1000f, t.Rows[1][2]);
				Assert.Equal(990.5f, t.Rows[2][2]);
				Assert.True(w.button("save").Enabled);

				// After a press on a row header, a press on a cell edits that cell's column alone
				press(w.grid, w.grid.RowHeadersWidth / 2, w.grid.GetRowDisplayRectangle(1, true));
				press(w.grid, 0, w.grid.GetCellDisplayRectangle(3, 0, true));
				w.edit(3, 0, "7.5");
				Assert.Equal(new object[] { (UInt32)1, 990.5f, 7.5f }, new[] { t.Rows[0][0], t.Rows[0][2], t.Rows[0][3] });
				Assert.Equal(2f, t.Rows[1][3]);
			}
		}

		// A mouse press and release at x in rectangle r, or at its centre for x = 0
		private static void press(DataGridView grid, int x, System.Drawing.Rectangle r)
		{
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x != 0 ? x : r.X + r.Width / 2, r.Y + r.Height / 2, 0);
			gridMethod("OnMouseDown").Invoke(grid, new object[] { e });
			gridMethod("OnMouseUp").Invoke(grid, new object[] { e });
		}

		private static MethodInfo gridMethod(string name)
		{
			return typeof(DataGridView).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}

		[Fact]
		public void deleteKey_removesTheSelectedRow()
		{
			using (CWindow w = new CWindow())
			{
				DataTable t = w.table;
				addRows(t, 1f, 2f, 3f);
				Assert.False(w.button("save").Enabled);
				w.grid.ClearSelection();
				DataGridViewRow row = w.grid.Rows[1];
				row.Selected = true;

				gridMethod("ProcessDeleteKey").Invoke(w.grid, new object[] { Keys.Delete });
				// Mono's grid removes the row without raising UserDeletedRow, which .NET's raises next
				gridMethod("OnUserDeletedRow").Invoke(w.grid, new object[] { new DataGridViewRowEventArgs(row) });
				Assert.Equal(new[] { 1f, 3f }, rains(t));
				Assert.True(w.button("save").Enabled);
			}
		}
	}
}
