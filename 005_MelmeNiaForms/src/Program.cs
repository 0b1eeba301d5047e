using System;
using System.Windows.Forms;

namespace MelmeNia.Forms
{
	/// <summary>
	/// The program's start: runs the main window.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(MainForm.GetInstance());
		}
	}
}
