/*
 * Holds the limits for demo builds and a fixed table of demo tiles that can be looked up by
 * relative path. The static constructor first reads the app settings instance. It then builds each
 * DemoTile, which joins two j.at values and the file name into a relative path and derives a
 * library path from it. Every tile is stored under its lowercased relative path. IsDemoTile,
 * GetDemoTileSize and GetDemoTileFileSize all go through FindDemoTile, which lowercases the given
 * path before looking it up, so lookups ignore letter case and return an empty size or zero for
 * paths not in the table.
 */
using System;
using System.Drawing;
using System.IO;
using MelmeNia.Components;

namespace MelmeNia.Logic
{
	/// <summary>
	/// All about restrictions and limitations in MelmeNia DEMO versions.
	/// </summary>
	public class DemoDefs
	{
		/// <summary>
		/// If new document is created in Demo version, the default settings
		/// could not be greater than these preferences.
		/// </summary>
		public const float def_fDemoRoomDocumentWidth = 1400.0f;    // Width: 1400 mm
		public const float def_fDemoRoomDocumentLength = 1800.0f;    // Length: 1800 mm
		public const float def_fDemoRoomDocumentHeight = 2200.0f;    // Height: 2200 mm

		/// <summary>
		/// If demo object exceeds it's area (X*Y), it starts blinking (exclamation).
		/// </summary>
		public const float def_fDemoAreaLimit = 1260000.0f;	// 1260000 = 1400x900; 1260000 = 3600x350; 1260000 = 900x1400

		/// <summary>
		/// Demo users cannot place more then this number of objects.
		/// After this number, they will receive an error message. Tile, clipped tile, objects.
		/// </summary>
		public const int def_fDemoObjectsCountLimit_Tiles = 15;
		public const int def_fDemoObjectsCountLimit_ClippedTiles = 50;
		public const int def_fDemoObjectsCountLimit_Objects = 5;


		/// <summary>
		/// One entry of the demo tile table; it is private, so callers reach its size and file size
		/// only through the static getters below.
		/// </summary>
		private sealed class DemoTile
		{
			public string FileName = string.Empty;
			/// <summary>
			/// Built in the constructor as first segment, second segment, then file name; its
			/// lowercased form is the dictionary key used for every lookup.
			/// </summary>
			public string RelativePath = string.Empty;
			/// <summary>
			/// The same path with the first segment's text swapped for the library tiles folder
			/// setting.
			/// </summary>
			public string LibraryPath = string.Empty;
			/// <summary>
			/// Byte count returned by GetDemoTileFileSize; every entry in the table is positive, so
			/// a 0 from that getter can only mean the path was not found.
			/// </summary>
			public int FileSize;
			/// <summary>
			/// Tile dimensions as width then height, such as 180 x 270 or 230 x 230 in the table.
			/// </summary>
			public SizeF TileSize = SizeF.Empty;
			public DemoTile(string i_sFileName, int i_nFileSize, SizeF i_TileSize)
			{
				this.FileName = i_sFileName;
				// Joins the two j.at values with the platform path separator to form the folder
				// part of the path.
				this.RelativePath = Path.Combine(j.at(1637497911), j.at(1637495482));
				// Appends the file name to the folder part.
				this.RelativePath = Path.Combine(this.RelativePath, i_sFileName);
				// String.Replace swaps every occurrence of the first segment's text, not only the
				// leading one, for p_sFolder_LibraryTiles. This reads s_AppSettings, so that field
				// must be set before any DemoTile is built.
				this.LibraryPath = this.RelativePath.Replace(j.at(1637497911), DemoDefs.s_AppSettings.p_sFolder_LibraryTiles);
				this.FileSize = i_nFileSize;
				this.TileSize = i_TileSize;
			}
		}
		/// <summary>
		/// Maps each lowercased relative path to its tile; it is filled once in the static
		/// constructor and only read afterwards.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<string, DemoDefs.DemoTile> s_DemoTiles;
		static DemoDefs()
		{
			// Starts with room for 32 entries; the table below has 96, so the dictionary grows
			// while it is being filled.
			DemoDefs.s_DemoTiles = new System.Collections.Generic.Dictionary<string, DemoDefs.DemoTile>(32);
			// Must run before the array below is built, because each DemoTile constructor reads
			// s_AppSettings. If this line came after the loop, that field would still be null, the
			// constructor call would throw, and the first use of DemoDefs would fail with a type
			// initialization error.
			DemoDefs.s_AppSettings = CAppSettings.GetInstance();
			foreach (DemoDefs.DemoTile tile in new DemoDefs.DemoTile[]
			{
				new DemoDefs.DemoTile(j.at(1637495473), 34838, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495449), 35596, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495425), 35282, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495657), 36308, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637495638), 43931, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637495615), 46600, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637495588), 22077, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495565), 24639, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495786), 24829, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495763), 32154, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495737), 32498, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495719), 32257, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637495693), 9506, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637493866), 12563, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637493843), 2088, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637493816), 2334, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637493793), 34688, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493774), 35404, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494007), 35080, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493980), 37097, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493946), 44369, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493920), 47419, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493902), 23930, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494132), 26061, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494098), 26310, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494072), 32061, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494055), 32430, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494018), 32017, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494249), 9619, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637494231), 12486, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637494205), 2088, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637494171), 2276, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637494145), 34078, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494383), 34761, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494357), 34541, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494323), 36037, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637494302), 40873, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637494277), 44283, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637494496), 23808, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494479), 25879, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494442), 26080, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494417), 31467, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494653), 31831, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494617), 31546, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494597), 9527, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637494560), 12277, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637494543), 1762, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637494762), 1912, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637494737), 34746, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494715), 35476, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494701), 35494, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637494679), 38574, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637492862), 44651, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637492833), 47589, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637492808), 24191, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637492787), 26345, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637492762), 26541, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637492749), 32266, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637492981), 32599, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637492957), 32459, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637492933), 10116, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637492908), 13127, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637492887), 2107, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637493118), 2372, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637493089), 38854, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493071), 40235, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493045), 39983, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493011), 41153, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493246), 47583, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493221), 52239, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493184), 26987, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493167), 29672, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493130), 29844, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493361), 36193, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493341), 36688, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493305), 36425, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493285), 11349, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637493248), 14718, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637493487), 2385, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637493450), 2523, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637493425), 35250, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493400), 36163, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493379), 35229, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493610), 33566, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493586), 43883, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493562), 49128, new SizeF(230f, 230f)),
				new DemoDefs.DemoTile(j.at(1637493538), 21595, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493514), 23769, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493746), 24189, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493722), 30889, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493699), 31752, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493672), 31089, new SizeF(180f, 270f)),
				new DemoDefs.DemoTile(j.at(1637493649), 9118, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637491833), 12160, new SizeF(180f, 80f)),
				new DemoDefs.DemoTile(j.at(1637491809), 2261, new SizeF(180f, 40f)),
				new DemoDefs.DemoTile(j.at(1637491785), 2287, new SizeF(180f, 40f))
			})
			{
				// Indexer assignment, unlike Add, does not throw on a repeated key: if two entries
				// produced the same lowercased path, the later one would silently replace the
				// earlier. The lowercasing here must match the lowercasing in FindDemoTile, or no
				// lookup would ever hit.
				DemoDefs.s_DemoTiles[tile.RelativePath.ToLower()] = tile;
			}
		}

		/// <summary>
		/// True when the relative path, in any letter case, names a tile in the table; a null path
		/// throws from ToLower inside FindDemoTile.
		/// </summary>
		public static bool IsDemoTile(string i_sFilePathRelative)
		{
			string text = i_sFilePathRelative;
			return DemoDefs.FindDemoTile(text) != null;
		}
		/// <summary>
		/// Returns the stored size, or SizeF.Empty (0 x 0) when the path is unknown, so a caller
		/// can test IsEmpty instead of calling IsDemoTile first.
		/// </summary>
		public static SizeF GetDemoTileSize(string i_sFilePathRelative)
		{
			DemoDefs.DemoTile tile = DemoDefs.FindDemoTile(i_sFilePathRelative);
			if (tile == null)
			{
				return SizeF.Empty;
			}
			return tile.TileSize;
		}
		/// <summary>
		/// Returns the stored byte count, or 0 for an unknown path.
		/// </summary>
		public static int GetDemoTileFileSize(string i_sFilePathRelative)
		{
			DemoDefs.DemoTile tile = DemoDefs.FindDemoTile(i_sFilePathRelative);
			if (tile == null)
			{
				return 0;
			}
			return tile.FileSize;
		}
		/// <summary>
		/// Shared lookup for the three public methods. i_sID must be in the relative form (first
		/// segment, second segment, file name) and not the LibraryPath form, since only
		/// RelativePath is used as a key.
		/// </summary>
		private static DemoDefs.DemoTile FindDemoTile(string i_sID)
		{
			// Lowercases with the same call used when the keys were stored, so a path with
			// upper-case letters maps to the same key as its lower-case form.
			string key = i_sID.ToLower();
			// Checking first avoids the KeyNotFoundException the indexer would throw for a missing
			// key; the cost is a second lookup on a hit.
			if (!DemoDefs.s_DemoTiles.ContainsKey(key))
			{
				return null;
			}
			return DemoDefs.s_DemoTiles[key];
		}

        /// <summary>
        /// Settings instance captured in the static constructor; here it only supplies
        /// p_sFolder_LibraryTiles when tile library paths are built.
        /// </summary>
        private static MelmeNia.Components.CAppSettings s_AppSettings;
	}
}
