using System.IO;
using MelmeNia.Controls;

namespace MelmeNia.Forms
{
	/// <summary>
	/// Texts that the forms build from the state of a control.
	/// </summary>
	public static class CActionResourceManager
	{
		/// <summary>
		/// The library's name followed by the folder shown, relative to the library's base folder.
		/// </summary>
		public static string GetLibraryItemBrowserTitle(LibraryBrowser i_oBrowser)
		{
			string sBase = i_oBrowser.p_sLibraryFolder_Base;
			string sFolder = i_oBrowser.p_sLibraryFolder;
			string sRelative = sFolder.StartsWith(sBase) ? sFolder.Substring(sBase.Length) : sFolder;
			return Path.GetFileName(sBase.TrimEnd('\\', '/')) + Path.DirectorySeparatorChar + sRelative;
		}
	}
}
