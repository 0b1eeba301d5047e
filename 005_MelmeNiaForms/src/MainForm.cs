using System;
using System.Drawing;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Core;

namespace MelmeNia.Forms
{
	/// <summary>
	/// The program's main window: menu bar, plan area and a status strip with a text label and a
	/// progress bar. At start it runs the licence check, which leaves the program in demo mode.
	/// </summary>
	public class MainForm : Form
	{
		#region private members
		private static MainForm sp_oInstance = null;
		private MenuStrip m_mnuMain;
		private StatusStrip m_stsMain;
		private ToolStripStatusLabel m_lblStatus;
		private ToolStripProgressBar m_pbProgress;
		#endregion

		#region construction
		public static MainForm GetInstance()
		{
			if (sp_oInstance == null || sp_oInstance.IsDisposed)
				sp_oInstance = new MainForm();
			return sp_oInstance;
		}

		private MainForm()
		{
			InitializeComponent();
			RegistrationManager.InitLicense(CoreUtils.GetApplicationDataFolder());
			UpdateTitle();
		}

		private void InitializeComponent()
		{
			m_mnuMain = new MenuStrip();
			m_stsMain = new StatusStrip();
			m_lblStatus = new ToolStripStatusLabel();
			m_pbProgress = new ToolStripProgressBar();

			m_mnuMain.Items.Add(new ToolStripMenuItem("&File", null,
				new ToolStripMenuItem("E&xit", null, (s, e) => Close())));

			m_lblStatus.Spring = true;
			m_lblStatus.TextAlign = ContentAlignment.MiddleLeft;
			m_pbProgress.Visible = false;
			m_stsMain.Items.AddRange(new ToolStripItem[] { m_lblStatus, m_pbProgress });

			Controls.Add(m_stsMain);
			Controls.Add(m_mnuMain);
			MainMenuStrip = m_mnuMain;
			ClientSize = new Size(1024, 700);
			StartPosition = FormStartPosition.CenterScreen;
		}
		#endregion

		#region title and status
		/// <summary>
		/// The product's name and version, and demo mode while no valid licence is loaded.
		/// </summary>
		private void UpdateTitle()
		{
			string sTitle = Defs.ProductDefs.def_sProductName + " " + Defs.ProductDefs.def_sProductVersion;
			if (RegistrationManager.sp_bDemoMode)
				sTitle += " - Demo mode";
			Text = sTitle;
			m_lblStatus.Text = RegistrationManager.sp_bDemoMode ? "Demo mode" : string.Empty;
		}
		#endregion
	}
}
