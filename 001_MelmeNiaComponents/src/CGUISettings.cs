/*
 * Stores each form's window state, size and position in its own XML-backed settings instance,
 * using the form identifier as the section name so the values of different forms stay apart. The
 * getters pass the caller's default through to the base reader. The setters write each value as
 * its own integer key.
 */
using System.Drawing;
using System.Windows.Forms;
using MelmeNia.Core;

namespace MelmeNia.Components
{
	#region class CGUISettings
	public class CGUISettings : CConfigSettings
	{
		#region private definitions and initialization
		//Internals variables and etc
		private static CGUISettings sp_Instance = null;
		#endregion
		#region public methods
		private CGUISettings() : base(@"MelmeNia_GUISettings.xml") { }
		public static CGUISettings GetInstance()
		{
			if (sp_Instance == null)
				sp_Instance = new CGUISettings();
			return sp_Instance;
		}
		public FormWindowState GetWindowState(string i_sFormId, FormWindowState i_eDefaultWindowState)
		{
			// The enum is stored as its integer value and cast back, so a stored number matching
			// no FormWindowState member still comes back cast to the enum.
			return (FormWindowState)ReadInt(i_sFormId, @"WindowState", (int)i_eDefaultWindowState);
		}
		public void SetWindowState(string i_sFormId, FormWindowState i_eWindowState)
		{
			WriteInt(i_sFormId, @"WindowState", (int)i_eWindowState);
		}
		public Size GetWindowSize(string i_sFormId, Size i_szDefaultWindowSize)
		{
			return new Size(ReadInt(i_sFormId, @"Width", i_szDefaultWindowSize.Width), ReadInt(i_sFormId, @"Height", i_szDefaultWindowSize.Height));
		}
		public void SetWindowSize(string i_sFormId, Size i_szWindowSize)
		{
			WriteInt(i_sFormId, @"Width", i_szWindowSize.Width);
			WriteInt(i_sFormId, @"Height", i_szWindowSize.Height);
		}
		public Point GetWindowLocation(string i_sFormId, Point i_ptDefaultWindowLocation)
		{
			return new Point(ReadInt(i_sFormId, @"Left", i_ptDefaultWindowLocation.X), ReadInt(i_sFormId, @"Top", i_ptDefaultWindowLocation.Y));
		}
		public void SetWindowLocation(string i_sFormId, Point i_ptWindowLocation)
		{
			WriteInt(i_sFormId, @"Left", i_ptWindowLocation.X);
			WriteInt(i_sFormId, @"Top", i_ptWindowLocation.Y);
		}
		#endregion
	}
	#endregion
}
