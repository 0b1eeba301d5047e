/*
 * Holds the application's saved preferences as one lazily created instance tied to its own XML
 * settings file. Each property maps to a section and key pair in the CConfigSettings base and
 * hands the base reader a fallback value. Colours are converted to and from strings on the way in
 * and out. Library folder paths are given a trailing backslash both when read and when written.
 * The static constructor builds the default library folders before any instance exists, and the
 * friendly-path methods rely on those normalised folders to rewrite absolute paths into localized,
 * library-relative text.
 */
using System;
using System.Drawing;
using System.IO;
using MelmeNia.Core;
using MelmeNia.Resources;

namespace MelmeNia.Components
{
	#region classs CAppSettings
	public class CAppSettings : CConfigSettings
	{
		#region public definitions
		//language
		public const string def_sLanguage_PL = @"pl-PL";
		/// <summary>
		/// Culture names; p_sLanguage passes the same text as the Polish one as its fallback.
		/// </summary>
		public const string def_sLanguage_EN = @"en-US";
		//colors
		public static readonly Color def_colBackground = Color.FromArgb(172, 168, 153);
		public static readonly Color def_colSelectedObjects = Color.LightGray;
		public static readonly Color def_colObjectsIntersections = Color.HotPink;
		//relative folders
		public const string def_sRelativeFolder_LibraryTiles	= @"%Tiles%\";
		public const string def_sRelativeFolder_LibraryObjects	= @"%Objects%\";
		public const string def_sRelativeFolder_LibraryObjects3D		= @"%Objects3D%\";
		//libraries
		private static readonly string mk_sDefaultLibraryTilesFolderPath;
		private static readonly string mk_sDefaultLibraryObjectsFolderPath;
		private static readonly string mk_sDefaultLibraryObjects3DFolderPath;
		private static readonly string mk_sDefaultLibraryJointsFolderPath;
		#endregion
		#region private definitions and initialization
		/// <summary>
		/// The shared instance; the constructor is private and only GetInstance calls it, so every
		/// instance method of this class sees this same object here.
		/// </summary>
		private static CAppSettings sp_Instance = null;
		//private variables and initialization
		static CAppSettings()
		{
			// Start from the stored folder names; the block below joins each onto the application
			// data folder.
			mk_sDefaultLibraryTilesFolderPath = StringTable.cp(1527534692);
			mk_sDefaultLibraryObjectsFolderPath = StringTable.cp(1527534672);
			mk_sDefaultLibraryObjects3DFolderPath = StringTable.cp(1527534686);
			mk_sDefaultLibraryJointsFolderPath = StringTable.cp(1527534670);

			//extend default
			string sBase = CoreUtils.GetApplicationDataFolder();
			// Path.Combine puts each name under the base folder, and the trailing backslash makes
			// the defaults match what the folder getters return, e.g. base C:\Data\ and name Lib
			// give C:\Data\Lib\.
			mk_sDefaultLibraryTilesFolderPath = CoreUtils.EnsureTrailingBackslash(Path.Combine(sBase, mk_sDefaultLibraryTilesFolderPath));
			mk_sDefaultLibraryObjectsFolderPath = CoreUtils.EnsureTrailingBackslash(Path.Combine(sBase, mk_sDefaultLibraryObjectsFolderPath));
			mk_sDefaultLibraryObjects3DFolderPath = CoreUtils.EnsureTrailingBackslash(Path.Combine(sBase, mk_sDefaultLibraryObjects3DFolderPath));
			mk_sDefaultLibraryJointsFolderPath = CoreUtils.EnsureTrailingBackslash(Path.Combine(sBase, mk_sDefaultLibraryJointsFolderPath));
		}
		/// <summary>
		/// Private so callers must go through GetInstance; the name given to the base is the XML
		/// file these settings use.
		/// </summary>
		private CAppSettings() : base(@"MelmeNia_AppSettings.xml") { }
		/// <summary>
		/// Builds the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static CAppSettings GetInstance()
		{
			if (sp_Instance == null)
				sp_Instance = new CAppSettings();
			return sp_Instance;
		}
		#endregion
		#region properties
		//CAD
		public bool p_bRoomView_ShowDimensions
		{
			// Every property below follows this pattern: section name, key name, and as third
			// argument the fallback handed to the base reader.
			get { return ReadBool(@"CAD", @"RoomView_ShowDimensions", true); }
			set { WriteBool(@"CAD", @"RoomView_ShowDimensions", value); }
		}
		public bool p_bRoomView_ShowLabels
		{
			get { return ReadBool(@"CAD", @"RoomView_ShowLabels", true); }
			set { WriteBool(@"CAD", @"RoomView_ShowLabels", value); }
		}
		public bool p_bShowWelcomeScreen
		{
			get { return ReadBool(@"CAD", @"ShowWelcomeScreen", true); }
			set { WriteBool(@"CAD", @"ShowWelcomeScreen", value); }
		}
		public bool p_bCheckForUpdates
		{
			get { return ReadBool(@"CAD", @"CheckForUpdates", true); }
			set { WriteBool(@"CAD", @"CheckForUpdates", value); }
		}
		public string p_sCheckForUpdates_LatestVersion
		{
			get { return ReadString(@"CAD", @"CheckForUpdates_LatestVersion", @"0"); }
			set { WriteString(@"CAD", @"CheckForUpdates_LatestVersion", value); }
		}
		public bool p_bCheckForUpdates_SkipLatestVersion
		{
			get { return ReadBool(@"CAD", @"CheckForUpdates_SkipLatestVersion", false); }
			set { WriteBool(@"CAD", @"CheckForUpdates_SkipLatestVersion", value); }
		}
		public string p_sLanguage
		{
			get { return ReadString(@"CAD", @"Language", @"pl-PL"); }
			set { WriteString(@"CAD", @"Language", value); }
		}
		public int p_nMRUItems
		{
			get { return ReadInt(@"CAD", @"MRUItems", 4); }
			set { WriteInt(@"CAD", @"MRUItems", value); }
		}
		public bool p_bDebugMode
		{
			// There is no setter here, so this flag is only read through this property.
			get { return ReadBool(@"CAD", @"DebugMode", false); }
		}
		//Colors
		public Color p_colBackground
		{
			// The fallback colour is first turned into its string form so ReadString can take it
			// as text, and StringToColor converts whatever text comes back. The setter stores the
			// same string form, so values round-trip.
			get { return CoreUtils.StringToColor(ReadString(@"Colors", @"Background", CoreUtils.ColorToString(def_colBackground))); }
			set
			{
				string sColor = CoreUtils.ColorToString(value);
				WriteString(@"Colors", @"Background", sColor);
			}
		}
		public Color p_colSelectedObjects
		{
			get { return CoreUtils.StringToColor(ReadString(@"Colors", @"SelectedObjects", CoreUtils.ColorToString(def_colSelectedObjects))); }
			set
			{
				string sColor = CoreUtils.ColorToString(value);
				WriteString(@"Colors", @"SelectedObjects", sColor);
			}
		}
		public Color p_colObjectsIntersections
		{
			get { return CoreUtils.StringToColor(ReadString(@"Colors", @"ObjectsIntersections", CoreUtils.ColorToString(def_colObjectsIntersections))); }
			set
			{
				string sColor = CoreUtils.ColorToString(value);
				WriteString(@"Colors", @"ObjectsIntersections", sColor);
			}
		}
		//3D objects
		public int p_nTexturesQuality
		{
			get { return ReadInt(@"Objects3D", @"TexturesQuality", 2); }
			set { WriteInt(@"Objects3D", @"TexturesQuality", value); }
		}
		public int p_nSaveImageMode
		{
			get { return ReadInt(@"Objects3D", @"SaveImageMode", 1); }
			set { WriteInt(@"Objects3D", @"SaveImageMode", value); }
		}
		public int p_nMultisamplingFactor
		{
			get { return ReadInt(@"Objects3D", @"MultisamplingFactor", 0); }
			set { WriteInt(@"Objects3D", @"MultisamplingFactor", value); }
		}
		//Libraries
		public string p_sFolder_LibraryTiles
		{
			// Normalised on read as well as on write, so a stored folder lacking a trailing
			// backslash still comes back ending in one. The GetFriendlyPath replacements depend on
			// this to match the folder prefix exactly.
			get { return CoreUtils.EnsureTrailingBackslash(ReadString(@"Libraries", @"Library_Tiles", mk_sDefaultLibraryTilesFolderPath)); }
			set
			{
				string sFixed = CoreUtils.EnsureTrailingBackslash(value);
				WriteString(@"Libraries", @"Library_Tiles", sFixed);
			}
		}
		public string p_sFolder_LibraryObjects
		{
			get { return CoreUtils.EnsureTrailingBackslash(ReadString(@"Libraries", @"Library_Objects", mk_sDefaultLibraryObjectsFolderPath)); }
			set
			{
				string sFixed = CoreUtils.EnsureTrailingBackslash(value);
				WriteString(@"Libraries", @"Library_Objects", sFixed);
			}
		}
		public string p_sFolder_LibraryObjects3D
		{
			get	{ return CoreUtils.EnsureTrailingBackslash(ReadString(@"Libraries", @"Library_Objects3D", mk_sDefaultLibraryObjects3DFolderPath)); }
			set
			{
				string sFixed = CoreUtils.EnsureTrailingBackslash(value);
				WriteString(@"Libraries", @"Library_Objects3D", sFixed);
			}
		}
		public string p_sFolder_LibraryJoints
		{
			get { return CoreUtils.EnsureTrailingBackslash(ReadString(@"Libraries", @"Library_Joints", mk_sDefaultLibraryJointsFolderPath)); }
			set
			{
				string sFixed = CoreUtils.EnsureTrailingBackslash(value);
				WriteString(@"Libraries", @"Library_Joints", sFixed);
			}
		}
		#endregion
		#region path utility methods
		public string GetFriendlyPath_Tiles(string i_sPath)
		{
			// Input that CoreUtils.IsEmptyString judges empty is returned as it came.
			if (CoreUtils.IsEmptyString(i_sPath))
				return i_sPath;

			// Two steps: the configured absolute folder becomes the token, then the token becomes
			// the localized resource text, e.g. folder C:\Lib\T\ turns C:\Lib\T\a.png into
			// %Tiles%\a.png and then into the resource text followed by a.png. String.Replace is
			// case-sensitive, so a path whose folder differs only in letter case is left as it is.
			// A token already present in the input is converted too.
			return i_sPath.Replace(sp_Instance.p_sFolder_LibraryTiles, def_sRelativeFolder_LibraryTiles).Replace(def_sRelativeFolder_LibraryTiles, ResourceManagerEx.GetString(@"FilePath_Relative_Library_Tiles"));
		}
		public string GetFriendlyPath_Objects(string i_sPath)
		{
			if (CoreUtils.IsEmptyString(i_sPath))
				return i_sPath;

			// Same two-step rewrite as GetFriendlyPath_Tiles, using the objects folder and its
			// token.
			return i_sPath.Replace(sp_Instance.p_sFolder_LibraryObjects, def_sRelativeFolder_LibraryObjects).Replace(def_sRelativeFolder_LibraryObjects, ResourceManagerEx.GetString(@"FilePath_Relative_Library_Objects"));
		}
		public string GetFriendlyPath_Objects3D(string i_sPath)
		{
			if (CoreUtils.IsEmptyString(i_sPath))
				return i_sPath;

			// Same two-step rewrite, using the 3D objects folder and its token.
			return i_sPath.Replace(sp_Instance.p_sFolder_LibraryObjects3D, def_sRelativeFolder_LibraryObjects3D).Replace(def_sRelativeFolder_LibraryObjects3D, ResourceManagerEx.GetString(@"FilePath_Relative_Library_Objects3D"));
		}
		#endregion
	}
	#endregion
}
