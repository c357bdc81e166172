using System;
using System.Windows.Forms;

namespace eWS2300
{
	static class Program
	{
		// The start: one main window
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainWnd());
		}
	}
}
