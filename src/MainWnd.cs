using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Globalization;
using System.IO;

namespace eWS2300
{
	public partial class MainWnd : Form
	{
		// Application
		public static string appName = "eWS2300";
		// Filename of history.dat
		private string fileName = "";
		// Store the records in a DataTable
		private DataTable dataTable = new DataTable();
		// Extra informations
		private CRecord.info info = new CRecord.info();
		// Use to improve loading
		private DataGridViewEx recordsGrid = new DataGridViewEx();

		// Use to pass parameters to the writeSelectionWorker
		private object[] param = new object[2];
		// Whether changes were waiting to be saved when the selection's save began
		private bool saveWasEnabled = false;

		// Set while this grid's own drag runs, so that a drop back onto it can be refused
		private bool dragging = false;

		public MainWnd()
		{
			InitializeComponent();

			this.recordsGrid.Name = "recordsGrid";
			this.recordsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.recordsGrid.BorderStyle = BorderStyle.Fixed3D;
			this.recordsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.recordsGrid.ShowEditingIcon = false;
			this.recordsGrid.AllowUserToAddRows = false;
			this.recordsGrid.AllowDrop = true;
			this.recordsGrid.AllowUserToResizeRows = false;
			this.recordsGrid.AllowUserToOrderColumns = false;
			this.recordsGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.recordsGrid.Location = new System.Drawing.Point(12, 12);
			this.recordsGrid.Size = new System.Drawing.Size(603, 333);
			this.recordsGrid.RowHeadersWidth = 70;
			this.recordsGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.recordsGrid_DragDrop);
			this.recordsGrid.DragOver += new System.Windows.Forms.DragEventHandler(this.recordsGrid_DragOver);
			this.recordsGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.recordsGrid_MouseDown);
			this.recordsGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.recordsGrid_MouseMove);
			this.recordsGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.recordsGrid_CellBeginEdit);
			this.recordsGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.recordsGrid_CellEndEdit);
			this.recordsGrid.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.recordsGrid_UserDeletedRow);
			this.recordsGrid.SelectionChanged += new System.EventHandler(this.recordsGrid_SelectionChanged);

			this.Controls.Add(this.recordsGrid);

			this.addWorker = new System.ComponentModel.BackgroundWorker();
			this.addWorker.WorkerReportsProgress = true;
			this.addWorker.WorkerSupportsCancellation = true;
			this.addWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.addWorker_DoWork);
			this.addWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.addWorker_RunWorkerCompleted);
			this.addWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.workers_ProgressChanged);

			this.removeWorker = new System.ComponentModel.BackgroundWorker();
			this.removeWorker.WorkerReportsProgress = true;
			this.removeWorker.WorkerSupportsCancellation = true;
			this.removeWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.removeWorker_DoWork);
			this.removeWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.removeWorker_RunWorkerCompleted);
			this.removeWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.workers_ProgressChanged);

			this.readWorker = new System.ComponentModel.BackgroundWorker();
			this.readWorker.WorkerReportsProgress = true;
			this.readWorker.WorkerSupportsCancellation = true;
			this.readWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.readWorker_DoWork);
			this.readWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.readWorker_RunWorkerCompleted);
			this.readWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.workers_ProgressChanged);

			this.writeWorker = new System.ComponentModel.BackgroundWorker();
			this.writeWorker.WorkerReportsProgress = true;
			this.writeWorker.WorkerSupportsCancellation = true;
			this.writeWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.writeWorker_DoWork);
			this.writeWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.writeWorker_RunWorkerCompleted);
			this.writeWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.workers_ProgressChanged);

			this.writeSelectionWorker = new System.ComponentModel.BackgroundWorker();
			this.writeSelectionWorker.WorkerReportsProgress = true;
			this.writeSelectionWorker.WorkerSupportsCancellation = true;
			this.writeSelectionWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.writeSelectionWorker_DoWork);
			this.writeSelectionWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.writeSelectionWorker_RunWorkerCompleted);
			this.writeSelectionWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.workers_ProgressChanged);
		}

		private void MainWnd_Load(object sender, EventArgs e)
		{
			// The separator must be '.' (not ',')
			CultureInfo ci = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentCulture = ci;
			formatDataTable(dataTable);
			bindData();
		}

		// Set the name and data type of columns
		private static void formatDataTable(DataTable dt)
		{
			// The order of these columns fixes the indices used throughout: 0 hidden, 1 date, 5
			// rain.
			dt.Columns.Add(new DataColumn("Unknown", Type.GetType("System.UInt32")));
			dt.Columns.Add(new DataColumn("Date", Type.GetType("System.DateTime")));
			dt.Columns.Add(new DataColumn("Abs. Pressure\n(hPa)", Type.GetType("System.Single")));
			dt.Columns.Add(new DataColumn("Wind speed\n(km/h)", Type.GetType("System.Single")));
			dt.Columns.Add(new DataColumn("Wind direction\n(0..15)", Type.GetType("System.UInt32")));
			dt.Columns.Add(new DataColumn("Abs. Rainfall\n(mm)", Type.GetType("System.Single")));
			dt.Columns.Add(new DataColumn("In. Temperature\n(°C)", Type.GetType("System.Single")));
			dt.Columns.Add(new DataColumn("Out. Temperature\n(°C)", Type.GetType("System.Single")));
			dt.Columns.Add(new DataColumn("In. Humidity\n(%)", Type.GetType("System.UInt16")));
			dt.Columns.Add(new DataColumn("Out. Humidity\n(%)", Type.GetType("System.UInt16")));

			// Sort records by date
			dt.DefaultView.Sort = "Date ASC";
		}

		private void open_Click(object sender, EventArgs e)
		{
			// This must run before unbindData, which clears save.Enabled; otherwise the save
			// prompt would never appear.
			checkSave();

			unbindData();
			// An empty fileName makes saveFile ask for a target name.
			this.fileName = "";
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.fileName = openFileDialog.FileName;

				// Make a backup of file
				try
				{
					// File.Copy without overwrite fails if the target exists, so the old backup is
					// deleted once the user agrees. Answering No stops the open before anything is
					// read.
					if (System.IO.File.Exists(this.fileName + ".bak"))
					{
						if (MessageBox.Show("The backup file " + this.fileName + ".bak already exists.\n" +
							"Do you really want to overwrite it ?", appName, MessageBoxButtons.YesNo) == DialogResult.No)
						{
							return;
						}
						else
						{
							System.IO.File.Delete(this.fileName + ".bak");
						}
					}

					System.IO.File.Copy(this.fileName, this.fileName + ".bak");
				}
				catch (System.IO.IOException ex)
				{
					MessageBox.Show(ex.Message, appName, MessageBoxButtons.OK);
					return;
				}

                // These stay disabled until readWorker_RunWorkerCompleted, so the worker cannot be
                // started again while busy.
                open.Enabled = false;                
                createRecord.Enabled = false;
				readWorker.RunWorkerAsync();
			}
		}

		private void save_Click(object sender, EventArgs e)
		{
			saveFile();
		}

		private void checkSave()
		{
			if (save.Enabled &&
				MessageBox.Show("Do you want save your changes ?", appName, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				saveFile();
				// The callers close the window or read another file next, so the save must end
				// first.
				waitFor(writeWorker);
			}
		}

		// Keeps the window answering until the worker has completed
		private static void waitFor(BackgroundWorker worker)
		{
			while (worker.IsBusy)
			{
				Application.DoEvents();
			}
		}

		private void saveFile()
		{
			// There is no opened file yet, so a name is asked for. Cancelling leaves the buttons
			// untouched.
			if (this.fileName == "")
			{
				if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				this.fileName = saveFileDialog.FileName;
			}

			save.Enabled = false;
			open.Enabled = false;            
            createRecord.Enabled = false;
			writeWorker.RunWorkerAsync();
		}

		// to enable or disable saveSelectionAs button
		private void recordsGrid_SelectionChanged(object sender, EventArgs e)
		{
			if (recordsGrid.SelectedRows.Count != 0)
			{
				saveSelectionAs.Enabled = true;
			}
			else
			{
				saveSelectionAs.Enabled = false;
			}
		}

		// Save only the selection of records in a new file
		private void saveSelectionAs_Click(object sender, EventArgs e)
		{
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				saveWasEnabled = save.Enabled;
				save.Enabled = false;
				open.Enabled = false;
				saveSelectionAs.Enabled = false;                
                createRecord.Enabled = false;

				// This is a snapshot of row selection by grid index, taken on the UI thread before
				// the worker runs.
				bool[] selection = new bool[recordsGrid.Rows.Count];

				for (int i = 0; i < recordsGrid.Rows.Count; i++)
				{
					selection[i] = recordsGrid.Rows[i].Selected;
				}

				param[0] = selection;
				param[1] = saveFileDialog.FileName;

				writeSelectionWorker.RunWorkerAsync(param);
			}
		}
		
		private void recordsGrid_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
		{
			save.Enabled = true;
		}

		private void recordsGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// save the old value of cell for changing process (see recordsGrid_CellEndEdit)
			this.oldValue = dataTable.DefaultView[e.RowIndex].Row[e.ColumnIndex];

			// Rain column only or aux column
			if (e.ColumnIndex == 5)
			{
				// cellRowSelection is not refreshed here. MouseDown has turned MultiSelect off for
				// this column, so only one cell is involved.
				return; // only the selected cell will be changed
			}

			// save the selection and concerned column for changing process
			this.cellRowSelection = new int[recordsGrid.SelectedCells.Count];
			if (recordsGrid.SelectedCells.Count > 0)
			{
				this.cellColumnSelection = recordsGrid.SelectedCells[0].ColumnIndex;
			}

			for (int i = 0; i < recordsGrid.SelectedCells.Count; i++)
			{
				this.cellRowSelection[i] = recordsGrid.SelectedCells[i].RowIndex;
			}
		}
		
		private void recordsGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Index 5 is "Abs. Rainfall", following the column order in formatDataTable.
			if (e.ColumnIndex == 5)	// Rain column
			{
				// To keep absolute rainfall according to modifications
				float diff = (float)dataTable.DefaultView[e.RowIndex].Row[e.ColumnIndex] - (float)oldValue;

				// if new cell value is lower than previous, restore old value
				if(e.RowIndex >= 1 && (float)dataTable.DefaultView[e.RowIndex].Row[e.ColumnIndex] < (float)dataTable.DefaultView[e.RowIndex-1].Row[e.ColumnIndex])
				{
					// Only the previous row is compared, and row 0 accepts any value. The early
					// return skips both the propagation and enabling Save.
					MessageBox.Show("The value is less than the previous record. You can't do that !", appName, MessageBoxButtons.OK);
					dataTable.DefaultView[e.RowIndex].Row[e.ColumnIndex] = (float)oldValue;
					return;
				}

				// change all successive values
				for (int i = e.RowIndex + 1; i < dataTable.Rows.Count; i++)
				{
					// Every later row is shifted by the same difference, so the per-interval
					// rainfall between rows stays unchanged. For example, with 12.500 edited to
					// 13.000 (diff 0.5), a later 14.200 becomes 14.700. Rounding to 3 decimals
					// matches the "0.000" display format and keeps float drift from piling up.
					dataTable.DefaultView[i].Row[e.ColumnIndex] = (float)Math.Round((float)dataTable.DefaultView[i].Row[e.ColumnIndex] + diff, 3);
				}
			}
			else // aux columns, not the rain column
			{
				// if cell is finished to be edited, and changes detected
				if (!object.Equals(oldValue, dataTable.DefaultView[e.RowIndex].Row[e.ColumnIndex]))
				{
					// change selected cell, row per row
					for (int i = 0; i < cellRowSelection.Length; i++)
					{
						// The edited value is copied into every cell selected when editing began,
						// using the column of the first selected cell.
						recordsGrid.Rows[cellRowSelection[i]].Cells[cellColumnSelection].Value = recordsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
					}
				}
			}

			save.Enabled = true;
		}

		// For drag and drop records
		private void recordsGrid_MouseDown(object sender, MouseEventArgs e)
		{
			int columnIndex = recordsGrid.HitTest(e.X, e.Y).ColumnIndex;
			int rowIndex = recordsGrid.HitTest(e.X, e.Y).RowIndex;

			// Rain cell selection only or aux column selection
			switch (columnIndex)
			{
				// alone column selection :
				case 5: // rain column selection
					// Rain cells are edited one at a time because each change shifts every later
					// row.
					recordsGrid.MultiSelect = false;
					// Rectangle.Empty means that no drag may start from this press. Only a press
					// on a row header (column -1, row != -1) allows one.
					dragBoxFromMouseDown = Rectangle.Empty;
					break;

				// multiple column selection :
				case -1: // whole row selection
					recordsGrid.MultiSelect = true;
					if (rowIndex != -1)
					{
						recordsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

						Size dragSize = SystemInformation.DragSize;
						// The box is centred on the mouse-down point. A drag starts only once the
						// pointer leaves it, so a plain click on a row header still just selects.
						dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2),
							e.Y - (dragSize.Height / 2)), dragSize);
					}
					else
					{
						dragBoxFromMouseDown = Rectangle.Empty;
					}
					break; // aux cells selection
				default:
					recordsGrid.MultiSelect = true;
					// A row header press may have left whole-row selection on, which would make
					// SelectedCells hold every column of the row.
					recordsGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
					dragBoxFromMouseDown = Rectangle.Empty;
					break;
			}
		}

		// Dragging
		private void recordsGrid_MouseMove(object sender, MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left &&
				dragBoxFromMouseDown != Rectangle.Empty &&
				!dragBoxFromMouseDown.Contains(e.X, e.Y))
			{
				// Save selection
				bool[] selection = new bool[recordsGrid.Rows.Count];
				for (int i = 0; i < recordsGrid.Rows.Count; i++)
				{
					selection[i] = recordsGrid.Rows[i].Selected;
				}

				// make a backup of selection
				string fileBackup = (System.Environment.GetEnvironmentVariable("TEMP") + "\\eWS2300.tmp");
				// The selected rows go to a fixed file in TEMP, and its path is the drag payload.
				// recordsGrid_DragDrop reads the file back to append the rows.
				CWriter.serialize(fileBackup, dataTable, selection);

				// Run data dragging
				dragging = true;
				DragDropEffects dropEffects = recordsGrid.DoDragDrop(fileBackup, DragDropEffects.Move);
				dragging = false;
				// The originals are removed only when the drop target reports Move. A cancelled
				// drag leaves the table as it was.
				if (dropEffects == DragDropEffects.Move)
				{
					unbindData();
					// Remove records
					removeWorker.RunWorkerAsync(selection);
				}
			}
		}

		// Dragging
		private void recordsGrid_DragOver(object sender, DragEventArgs e)
		{
			// Dropped back onto their own grid, the rows would be added and removed by two
			// workers at once on dataTable.
			e.Effect = dragging ? DragDropEffects.None : DragDropEffects.Move;
		}

		// Dragging
		private void recordsGrid_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Effect == DragDropEffects.Move)
			{
				// restore selection from file
				string fileBackup = (string)e.Data.GetData(typeof(string));

				unbindData();
				// Add records
				addWorker.RunWorkerAsync(fileBackup);
			}
		}

		private void createRecord_Click(object sender, EventArgs e)
		{
			DataRow newRow = dataTable.NewRow();
			// The new record copies the latest record, so the cumulative rain does not jump.
			// Only the date is new.
			newRow[1] = System.DateTime.Now;// new date
			if (dataTable.Rows.Count != 0)
			{
				DataRow prevRow = dataTable.DefaultView[dataTable.Rows.Count - 1].Row;// Get the old record
				newRow[0] = prevRow[0];
				newRow[2] = prevRow[2];
				newRow[5] = prevRow[5];
				newRow[8] = prevRow[8];
				newRow[6] = prevRow[6];
				newRow[9] = prevRow[9];
				newRow[7] = prevRow[7];
				newRow[4] = prevRow[4];
				newRow[3] = prevRow[3];
			}
			else // no previous record
			{
				// With no previous row, every numeric field starts at zero and column 0 at 1.
				newRow[0] = 1;
				newRow[2] = (float)0.0;
				newRow[5] = (float)0.0;
				newRow[8] = 0;
				newRow[6] = (float)0.0;
				newRow[9] = 0;
				newRow[7] = (float)0.0;
				newRow[4] = 0;
				newRow[3] = (float)0.0;
			}

			dataTable.Rows.Add(newRow);

			recordsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			// The new row is selected, ready to edit in full-row mode.
			recordsGrid.CurrentCell = recordsGrid[1, recordsGrid.Rows.Count - 1];
			recordsGrid.Rows[recordsGrid.Rows.Count - 1].Selected = true;

			save.Enabled = true;
		}

		// bind data to dataTable
		// Show the data on the main data grid view
		private void bindData()
		{
			// The grid stays disabled until the progress loop ends, so it is not edited while
			// DoEvents runs.
			recordsGrid.Enabled = false;
			recordsGrid.DataSource = dataTable;

			// Don't show unknown column
			recordsGrid.Columns[0].Visible = false;

			// change cell format for those columns
			recordsGrid.Columns[1].DefaultCellStyle.Format = "yyyy/MM/dd HH:mm";
			recordsGrid.Columns[2].DefaultCellStyle.Format = "0.0";
			recordsGrid.Columns[3].DefaultCellStyle.Format = "0.00";
			recordsGrid.Columns[6].DefaultCellStyle.Format = "0.0";
			recordsGrid.Columns[5].DefaultCellStyle.Format = "0.000";
			recordsGrid.Columns[7].DefaultCellStyle.Format = "0.0";

			// show the progress while the rows are displayed
			for (int i = 0; i < recordsGrid.Rows.Count; i++)
			{
				if(i % 100 == 0)
				{
					// For example, i = 300 of 1200 gives 25. The progress bar and DoEvents run
					// only every 100 rows, keeping the window responsive while the rows are
					// created.
					Int32 progress = (Int32)((float)(100 * i) / recordsGrid.Rows.Count);
					progressBar.Value = progress;
					Application.DoEvents();
				}
			}

			progressBar.Value = 100;
			recordsGrid.Enabled = true;
		}

		// Allows to reset the rest of the table
		private void unbindData()
		{
			save.Enabled = false;

			// Detaching the source keeps the grid from reacting while a worker changes dataTable.
			recordsGrid.DataSource = null;
		}

		private void readWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// The primary work is performed by the CReader object
			BackgroundWorker worker = sender as BackgroundWorker;

			worker.ReportProgress(0);
			e.Result = CReader.read(fileName, dataTable, out info, worker);
			worker.ReportProgress(100);
		}

		private void readWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The result is the bool returned by CReader.read.
			if ((bool)e.Result)
			{
				bindData();
			}
			else
			{
				MessageBox.Show("Unable to read the file.", appName, MessageBoxButtons.OK);
			}

            open.Enabled = true;            
            createRecord.Enabled = true;
		}

		private void writeWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// The primary work is performed by the CWriter object
			BackgroundWorker worker = sender as BackgroundWorker;

			worker.ReportProgress(0);
			e.Result = CWriter.write(this.fileName, dataTable, info, worker);
			worker.ReportProgress(100);
		}

		private void writeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!(bool)e.Result)
			{
				MessageBox.Show("Unable to save the file.", appName, MessageBoxButtons.OK);
				save.Enabled = true;
			}
			else
			{
				save.Enabled = false;
			}

			open.Enabled = true;
            createRecord.Enabled = true;
		}

		private void writeSelectionWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;

			DataTable selectionTable = new DataTable();
			formatDataTable(selectionTable);

			object[] param = (object[])e.Argument;
			bool[] selection = (bool[])param[0];
			string selectionFileName = (string)param[1];
			worker.ReportProgress(0);
			for (int i = 0; i < dataTable.Rows.Count; i++)
			{
				if (selection[i])
				{
					selectionTable.Rows.Add(dataTable.DefaultView[i].Row.ItemArray);
				}

				// Progress and cancellation are checked only every 500 rows.
				if (i % 500 == 0)
				{
					Int32 progress = (Int32)((float)(100 * i) / dataTable.Rows.Count);
					worker.ReportProgress(progress);

					if (worker.CancellationPending)
					{
						return;
					}
				}
			}
			worker.ReportProgress(100);

			// The selection file gets an empty info, not the one read from the opened file.
			e.Result = CWriter.write(selectionFileName, selectionTable, new CRecord.info(), worker); // no extra info to write (price, currency)
			worker.ReportProgress(100);
		}

		private void writeSelectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!(bool)e.Result)
			{
				MessageBox.Show("Unable to save the file.", appName, MessageBoxButtons.OK);
			}

			// The buttons come back whatever the result, Save as it was before.
			save.Enabled = saveWasEnabled;
			open.Enabled = true;
			saveSelectionAs.Enabled = true;
            createRecord.Enabled = true;
		}

		private void addWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;
			string fileBackup = (string)e.Argument;

			worker.ReportProgress(0);
			CReader.deserialize(fileBackup, dataTable, worker);
			worker.ReportProgress(100);
		}

		private void addWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Rows were added, so the table differs from the file.
			save.Enabled = true;
			open.Enabled = true;
            createRecord.Enabled = true;
			bindData();
		}

		private void removeWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;
			bool[] selection = (bool[])e.Argument;

			int nRowsCount = dataTable.Rows.Count;
			worker.ReportProgress(0);
			// Walk backwards so that Remove does not shift the indices of rows still to be
			// checked. The selection indices come from the grid rows captured when the drag
			// started.
			for (int i = nRowsCount - 1; i >= 0; i--)
			{
				if (selection[i])
				{
					dataTable.Rows.Remove(dataTable.DefaultView[i].Row);
				}

				if (i % 500 == 0)
				{
					// Progress counts the rows already visited from the end. With 1000 rows, i =
					// 500 reports 50.
					Int32 progress = (Int32)((float)(100 * (nRowsCount - i)) / nRowsCount);
					worker.ReportProgress(progress);

					if (worker.CancellationPending)
					{
						return;
					}
				}
			}
			worker.ReportProgress(100);
		}

		private void removeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			open.Enabled = true;
			save.Enabled = true;
            createRecord.Enabled = true;

			bindData();
		}

		private void workers_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Values run from 0 to 100, matching the progress bar's default range.
			progressBar.Value = e.ProgressPercentage;
		}

		private void MainWnd_FormClosing(object sender, FormClosingEventArgs e)
		{
			// While any worker is busy, the save prompt is skipped. A read, add or remove is only
			// asked to cancel, but a write is waited for: stopped halfway, it would cut the file
			// short.
			bool bPromptToSave = true;

			// Cancel current process if any
			if (readWorker.IsBusy)
			{
				readWorker.CancelAsync();
				bPromptToSave = false;
			}
			if (writeWorker.IsBusy)
			{
				waitFor(writeWorker);
				bPromptToSave = false;
			}
			if (writeSelectionWorker.IsBusy)
			{
				waitFor(writeSelectionWorker);
				bPromptToSave = false;
			}
			if (addWorker.IsBusy)
			{
				addWorker.CancelAsync();
				bPromptToSave = false;
			}
			if (removeWorker.IsBusy)
			{
				removeWorker.CancelAsync();
				bPromptToSave = false;
			}

			if (bPromptToSave)
			{
				checkSave();
			}
		}	
	}
}
