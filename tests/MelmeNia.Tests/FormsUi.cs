using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Logic;

namespace MelmeNia.Tests
{
	/// <summary>
	/// Helpers for the dialog tests: the settings files put back as they were, a library folder
	/// with its MelmeNia.lib, and a dialog answered while its opener waits on it.
	/// </summary>
	internal sealed class SavedSettingsFiles : IDisposable
	{
		private readonly Dictionary<string, byte[]> m_hFiles = new Dictionary<string, byte[]>();

		public SavedSettingsFiles()
		{
			foreach (string sFile in Directory.GetFiles(CoreUtils.GetApplicationDataFolder(), "*.xml"))
				m_hFiles[sFile] = File.ReadAllBytes(sFile);
		}

		/// <summary>Writes the files back and empties the settings' caches, which held the test's values (used by the form and main-window tests).</summary>
		public void Dispose()
		{
			foreach (string sFile in Directory.GetFiles(CoreUtils.GetApplicationDataFolder(), "*.xml"))
				if (!m_hFiles.ContainsKey(sFile))
					File.Delete(sFile);
			foreach (KeyValuePair<string, byte[]> kv in m_hFiles)
				File.WriteAllBytes(kv.Key, kv.Value);
			foreach (object oSettings in new object[] { CAppSettings.GetInstance(), CGUISettings.GetInstance() })
				((IDictionary)typeof(CConfigSettings).GetField("m_hCache", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(oSettings)).Clear();
		}
	}

	internal static class FormsUi
	{
		/// <summary>A tile of the given colour stored in i_sLibrary's config, its path made as the library pane makes it (folder, '\\', file).</summary>
		public static CLibraryItem Item(string i_sLibrary, string i_sName, Color i_col, float w, float h)
		{
			string sPath = Path.Combine(i_sLibrary, i_sName + ".png");
			using (Bitmap oBitmap = new Bitmap(32, 24))
			{
				using (Graphics g = Graphics.FromImage(oBitmap)) g.Clear(i_col);
				oBitmap.Save(sPath, ImageFormat.Png);
			}
			CLibraryItem oItem = new CLibraryItem(CLibraryItem.EItemType.eTile, true, i_sName + ".png", CoreUtils.EnsureTrailingBackslash(i_sLibrary) + i_sName + ".png") { p_szSize = new SizeF(w, h), p_sProducer = i_sName + "Maker" };
			LibraryConfig oConfig = CLibraryItemLoader.GetLibraryConfig(i_sLibrary);
			oItem.AddLibraryItemConfigRow(oConfig);
			oConfig.WriteXml(CLibraryItemLoader.GetLibraryConfigFile(i_sLibrary));
			return oItem;
		}

		/// <summary>Runs i_delOpen, which shows a T modally, and lets i_delUser work that dialog once it is up.</summary>
		public static void With<T>(Action<T> i_delUser, Action i_delOpen) where T : Form
		{
			bool bDone = false;
			using (Timer oTimer = new Timer { Interval = 50 })
			{
				oTimer.Tick += (s, e) =>
				{
					foreach (Form f in new ArrayList(Application.OpenForms))
						if (!bDone && f is T && f.Visible && f.Modal)
						{
							bDone = true;
							i_delUser((T)f);
						}
				};
				oTimer.Start();
				i_delOpen();
			}
			if (!bDone)
				throw new InvalidOperationException(typeof(T).Name + " was not shown");
		}

		public static T Field<T>(object i_oForm, string i_sName)
		{
			for (Type t = i_oForm.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(i_sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (fi != null)
					return (T)fi.GetValue(i_oForm);
			}
			throw new MissingFieldException(i_sName);
		}

		public static void Click(object i_oForm, string i_sButton)
		{
			Field<Button>(i_oForm, i_sButton).PerformClick();
		}
	}
}
