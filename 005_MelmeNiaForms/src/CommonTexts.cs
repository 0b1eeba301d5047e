using MelmeNia.Components;

namespace MelmeNia.UI
{
	/// <summary>
	/// Fixed texts of the library item form: the separator between a title and a name, and the
	/// markers that stand for the tiles and 3D-objects library folders in stored paths.
	/// </summary>
	public static class CommonTexts
	{
		public static string GetText(string i_sKey)
		{
			switch (i_sKey)
			{
				case "_name_separator": return ": ";
				case "_library_folder": return CAppSettings.def_sRelativeFolder_LibraryTiles;
				case "_object_image_folder": return CAppSettings.def_sRelativeFolder_LibraryObjects3D;
				default: return i_sKey;
			}
		}
	}
}
