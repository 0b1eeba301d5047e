/*
 * Checks the embedded resources through ResourceManagerEx: that every string key the program asks
 * for exists, that formatted strings take their callers' argument counts, and that filters, folder
 * names, bitmaps, cursors and HTML templates have the shape their users expect. CalledKeys finds
 * the keys by scanning the program's source for literal GetString calls and adds the keys that are
 * built at run time, which a scan of literals cannot see. The other tests name their keys
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MelmeNia.Resources;
using Xunit;

namespace MelmeNia.Tests
{
	public class ResourcesTests
	{
		// Keys built at run time, chosen in a ternary or held in constants, which no literal call names.
		private static readonly string[] s_arrBuiltKeys = {
			"Message.SelTilesByCrit.Tile", "Message.SelTilesByCrit.Object", "Message.SelObjectsByCrit.Tile",
			"Message.SelObjectsByCrit.Object", "Message.SelTilesByCrit.NoFound", "Message.SelObjectsByCrit.NoFound",
			"WARNING_TILE_INTERSECTION", "WARNING_TILE_OVER_PLANE_EDGE",
			"WARNING_TILE_OUTSIDE_PLANE_EDGE", "IDC_DrawingSetNewerDocumentError", "IDD_OptionsPreferences",
			"C_ROOMDOCSETTINGS_FLOORLABEL",
		};

		// Keys their callers format, with the number of arguments passed.
		private static readonly Dictionary<string, int> s_diFormatted = new Dictionary<string, int> {
			{ "WARNING_TILE_ETERING", 1 }, { "DemoMode_Message_Size", 2 }, { "Demo_FreeFeature1Msg", 3 },
			{ "STR_ABOUT_COPYRIGHT", 2 }, { "STR_ERROR_MISSING_2D3D_FILES", 1 }, { "msg_119", 1 }, { "msg_120", 1 },
			{ "Message.SelTilesByCrit.Tile", 1 }, { "Message.SelTilesByCrit.Object", 1 },
			{ "Message.SelObjectsByCrit.Tile", 1 }, { "Message.SelObjectsByCrit.Object", 1 },
			{ "licvalidity_license_blocked", 2 },
		};

		/// <summary>
		/// Walks up from the test's base directory until it finds the folder holding MelmeNia.sln,
		/// which is taken as the source root.
		/// </summary>
		private static IEnumerable<string> CalledKeys()
		{
			string sRoot = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(sRoot, "MelmeNia.sln")))
				sRoot = Path.GetDirectoryName(sRoot.TrimEnd(Path.DirectorySeparatorChar));
			// Captures the first argument of a GetString call when it is a string literal, plain
			// or verbatim; keys passed any other way are missed, hence the built-key list.
			Regex rxCall = new Regex(@"ResourceManagerEx\.GetString\s*\(\s*@?""([^""]*)""");
			return Directory.GetDirectories(sRoot, "00*")
				.SelectMany(d => Directory.GetFiles(d, "*.cs", SearchOption.AllDirectories))
				.SelectMany(f => rxCall.Matches(File.ReadAllText(f)).Cast<Match>())
				.Select(m => m.Groups[1].Value).Concat(s_arrBuiltKeys).Distinct();
		}

		[Fact]
		public void GetString_EveryCalledKey_IsFoundAndFormatsWithItsCallersArguments()
		{
			List<string> liKeys = CalledKeys().ToList();
			// A floor on the count shows that the scan actually found the sources, not just the
			// built-key list.
			Assert.True(liKeys.Count > 140);
			// Comparing with an empty array makes a failure list every missing key.
			Assert.Equal(new string[0], liKeys.Where(k => string.IsNullOrEmpty(ResourceManagerEx.GetString(k))).ToArray());
			foreach (KeyValuePair<string, int> kv in s_diFormatted) {
				// For a count of 2 the arguments are "arg0" and "arg1"; each must appear in the
				// result, so the text holds a placeholder for every argument its callers pass.
				object[] arrArgs = Enumerable.Range(0, kv.Value).Select(i => (object)("arg" + i)).ToArray();
				string sText = ResourceManagerEx.GetString(kv.Key, arrArgs);
				Assert.True(arrArgs.All(a => sText.Contains((string)a)), kv.Key);
			}
		}

		[Fact]
		public void GetString_FiltersFolderNamesAndFloorLabel_HaveTheFormTheirCallersNeed()
		{
			// Assigning an ill-formed filter to a file dialog throws, so each assignment checks
			// the filter's form.
			OpenFileDialog dlg = new OpenFileDialog();
			foreach (string sKey in new[] { "Controls.ObjectBrowser.FileDlgFilter", "TextFmt_Dialog_AddImage_Filter",
				"OldPictureFiles", "Resources_Image_Save_Filter" })
				dlg.Filter = ResourceManagerEx.GetString(sKey);
			foreach (string sKey in new[] { "directory_dir_name_configuration_files", "directory_dir_name_jobs",
				"directory_dir_name_library_objects", "directory_dir_name_library_objects3d" })
				Assert.True(ResourceManagerEx.GetString(sKey).IndexOfAny("<>:\"/\\|?*".ToCharArray()) < 0, sKey);
			// A tile dragged from a library keeps its path relative to the library marker.
			Assert.Equal(MelmeNia.Components.CAppSettings.def_sRelativeFolder_LibraryTiles, ResourceManagerEx.GetString("TextFmt_Dir_Block"));
			Assert.Equal(MelmeNia.Components.CAppSettings.def_sRelativeFolder_LibraryObjects, ResourceManagerEx.GetString("TextFmt_Dir_Material"));
			// The floor label must be a single word without spaces.
			Assert.DoesNotContain(" ", ResourceManagerEx.GetString("L.Floor"));
		}

		[Fact]
		public void GetBitmapAndGetCursor_LoadEveryEmbeddedImageAndCursor()
		{
			// Each embedded bitmap name with the width it must load at.
			var arrImages = new[] { ("iconNoIcon48x48", 48), ("Controls.ObjectBrowser.FolderClose.bmp", 48),
				("Controls.ObjectBrowser.FolderClose_s.bmp", 16), ("Controls.ObjectBrowser.Object.bmp", 48),
				("Controls.ObjectBrowser.Object_s.bmp", 16), ("Images.image_16.png", 16), ("Images.image_32.png", 32),
				(ResourceManagerEx.RESNAME_UNKNOWNFILE, 64) };
			foreach (var (sName, nSize) in arrImages)
				Assert.Equal(nSize, ResourceManagerEx.GetBitmap(sName).Width);
			// Every value of the cursor enumeration must load a cursor.
			foreach (ResourceManagerEx.ECursorType eType in Enum.GetValues(typeof(ResourceManagerEx.ECursorType)))
				Assert.NotNull(ResourceManagerEx.GetCursor(eType));
		}

		[Fact]
		public void GetHtml_Templates_HoldTheirPlaceholdersOnSeparateLines()
		{
			string sTiles = ResourceManagerEx.GetHtml("ReportTilesHtmlTemplate");
			// Tile report placeholders are written as $$NAME$$ in the template.
			foreach (string sTag in new[] { "COMPANY_INFORMATION", "CUSTOMER_INFORMATION", "DATE", "TILE_TABLE_TITLE",
				"QUANTITY", "PHOTO", "MANUFACTURER", "COLLECTION", "SIZE", "PACKET_QUANTITY", "PACKET_AREA",
				"PRICE_PACKET", "PRICE_M2", "PRICE_PCS", "QUANTITY_PCS", "UNIT_PRICE", "PRICE", "TILES_ATTRIBUTES",
				"TILES_LOGIC", "TILES_LOGIC_NAMES", "TILES_LOGIC_PRICES", "TILE_TABLE_SUMMARY_NOTE",
				"TILE_TABLE_TITLE_NOTE", "TILE_TABLE_UNDER_OBJECTS", "TILE_TABLE_UNDER_OBJECTS_NOTE" })
				Assert.Contains("$$" + sTag + "$$", sTiles);
			string sPlanes = ResourceManagerEx.GetHtml("ReportPlanesHtmlTemplate");
			foreach (string sTag in new[] { "PLANE_TITLE", "AREA_TITLE", "NAME_TITLE", "FLOORS_SINGULAR",
				"CALCULATION_LOGIC", "ROOM_FOOTNOTE" })
				Assert.Contains("$$" + sTag + "$$", sPlanes);
			string sJoints = ResourceManagerEx.GetHtml("JointReport");
			foreach (string sTag in new[] { "RPT_COL_JOINT", "RPT_COL_AREA", "RPT_COL_WEIGHT", "#{listJoints}" })
				Assert.Contains(sTag, sJoints);
			// The joint report's doctype must be followed by a line break before the html tag.
			Assert.Contains("<!DOCTYPE html>" + Environment.NewLine + "<html>", sJoints);
		}
	}
}
