using System.Windows.Forms;

namespace eWS2300
{
	// The records grid
	public class DataGridViewEx : DataGridView
	{
		public DataGridViewEx()
		{
			// Double buffered, so the grid isn't repainted row by row while bindData fills it
			this.DoubleBuffered = true;
		}
	}
}
