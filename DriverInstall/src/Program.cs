/*
 * Starts a Windows Forms message loop on a new Form1, after setting visual styles and text
 * rendering.
 */
using System;
using System.Windows.Forms;

namespace DriverInstall
{
	internal sealed class Program
	{
		/// <summary>
		/// Opens the serial-number dialog.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			// Has to run before any window is created, or it throws.
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}
	}
}
