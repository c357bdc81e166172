using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Forms share the one display: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace eWS2300.Tests
{
	// A shown MainWnd, its private members reached by reflection
	public class CWindow : IDisposable
	{
		public MainWnd wnd = new MainWnd();

		public CWindow()
		{
			wnd.Show();
			Application.DoEvents();
		}

		public T get<T>(string name)
		{
			return (T)field(name).GetValue(wnd);
		}

		public void set(string name, object value)
		{
			field(name).SetValue(wnd, value);
		}

		public object call(string name, params object[] args)
		{
			return typeof(MainWnd).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wnd, args);
		}

		public DataTable table { get { return get<DataTable>("dataTable"); } }
		public DataGridView grid { get { return get<DataGridView>("recordsGrid"); } }
		public Button button(string name) { return get<Button>(name); }

		// Types text into a cell as the user does, which raises CellBeginEdit and CellEndEdit
		public void edit(int column, int row, string text)
		{
			if (grid.CurrentCell != grid[column, row])
			{
				grid.CurrentCell = grid[column, row];
			}
			Assert.True(grid.BeginEdit(true));
			grid.EditingControl.Text = text;
			Assert.True(grid.EndEdit());
		}

		// Starts a worker as its handler does
		public void run(string worker, object argument)
		{
			BackgroundWorker w = get<BackgroundWorker>(worker);
			if (argument == null) w.RunWorkerAsync(); else w.RunWorkerAsync(argument);
			wait(worker);
		}

		// Pumps messages until a worker has completed
		public void wait(string worker)
		{
			BackgroundWorker w = get<BackgroundWorker>(worker);
			DateTime end = DateTime.Now.AddSeconds(30);
			while (w.IsBusy && DateTime.Now < end)
			{
				Application.DoEvents();
			}
			Application.DoEvents();
			Assert.False(w.IsBusy);
		}

		// Closes the message boxes that the window shows meanwhile, and counts them
		public int closingMessageBoxes(Action action)
		{
			int closed = 0;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form != wnd)
					{
						form.Close();
						closed++;
						return;
					}
				}
			};
			timer.Start();
			action();
			timer.Dispose();
			return closed;
		}

		private FieldInfo field(string name)
		{
			return typeof(MainWnd).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}

		public void Dispose()
		{
			// Dispose without Close, so no save prompt is shown
			wnd.Dispose();
		}
	}
}
