/*
 * Runs the report, library update and library loader logic on rooms built through CRoomDocument,
 * with library items stored in a temp folder made for each test. Item writes a small PNG and
 * stores the item's row in the folder's library config, and Put places an item relative to the
 * corner of the plane's frame. Report calls a report's HTML builder with a worker, as the report
 * window does, and checks that no placeholder was left unfilled. Row then picks one tile's table
 * row out of that HTML by its name cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Logic;
using MelmeNia.Resources;
using Xunit;

namespace MelmeNia.Tests
{
	public class LogicTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own folder and library
		/// rows.
		/// </summary>
		private readonly string m_sLibrary = Path.Combine(Path.GetTempPath(), "melmenia-logic-" + Path.GetRandomFileName());

		public LogicTests()
		{
			Directory.CreateDirectory(m_sLibrary);
		}

		// A library item with its image in the test's library folder, stored in the folder's config;
		// its path ends the folder with '\\', as the library folder setting does
		private CLibraryItem Item(CLibraryItem.EItemType i_eType, string i_sName, float w, float h, bool i_bPerPacket, float i_fPacketArea, float i_fPrice)
		{
			// The image only has to exist; the item's size comes from w and h.
			using (Bitmap oBitmap = new Bitmap(8, 8)) oBitmap.Save(Path.Combine(m_sLibrary, i_sName + ".png"), ImageFormat.Png);
			CLibraryItem oItem = new CLibraryItem(i_eType, true, i_sName + ".png", m_sLibrary + "\\" + i_sName + ".png") { p_szSize = new SizeF(w, h), p_bPerPacket = i_bPerPacket,
				p_fPacketArea = i_fPacketArea, p_fPrice = i_fPrice, p_sProducer = "Maker", p_sCollection = "Line", p_bCheckTiles = i_eType == CLibraryItem.EItemType.eObject };
			Store(oItem);
			return oItem;
		}

		private LibraryConfig.LibraryItemRow Store(CLibraryItem i_oItem)
		{
			// The folder's config is read, the row added, and the whole file written back, so
			// items stored earlier stay in it.
			LibraryConfig oConfig = CLibraryItemLoader.GetLibraryConfig(m_sLibrary);
			LibraryConfig.LibraryItemRow oRow = i_oItem.AddLibraryItemConfigRow(oConfig);
			oConfig.WriteXml(CLibraryItemLoader.GetLibraryConfigFile(m_sLibrary));
			return oRow;
		}

		private static CRoomDocument Room(float w, float l, float h)
		{
			CRoomSettings oSettings = new CRoomSettings();
			oSettings.SetRoomSize(w, l, h);
			CRoomDocument oDoc = new CRoomDocument();
			oDoc.ApplyRoomSettings(oSettings);
			return oDoc;
		}

		private static CDrawingSet Wall(CRoomDocument i_oDoc) { return i_oDoc.p_oRoomSettings.p_liFloorVertices[0].p_oWall; }

		// Places a library item with its face's corner at (x, y) from the plane's corner
		private static CDrawObjLibraryItem Put(CRoomDocument i_oDoc, CDrawingLayer i_oLayer, CLibraryItem i_oItem, float x, float y, float i_fJoint = 0, Color i_colJoint = default(Color))
		{
			PointF pt = i_oDoc.GetFrameObject(i_oLayer).p_rcBoundingBox.Location;
			return i_oLayer.AddDrawObj_LibraryItem(i_oItem, new PointF(pt.X + x, pt.Y + y), i_fJoint, i_colJoint);
		}

		// Runs a report as the report window does, on a worker that reports progress
		private static string Report(Func<BackgroundWorker, Func<Graphics, string>> i_fnReport)
		{
			using (Bitmap oBitmap = new Bitmap(4, 4))
			using (Graphics g = Graphics.FromImage(oBitmap))
			{
				// The worker can report progress and be cancelled, as the window's worker can; the
				// builder made for it is then called with the small bitmap's Graphics.
				string sHtml = i_fnReport(new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true })(g);
				// A leftover "$$" or "{0}" would be a template marker or format slot that was
				// never filled.
				Assert.DoesNotContain("$$", sHtml);
				Assert.DoesNotContain("{0}", sHtml);
				return sHtml;
			}
		}

		private static string Row(string i_sHtml, string i_sTileName)
		{
			// The tempered (?!<tr>) part allows no other <tr> between the start of the match and
			// the name cell, so the match begins at that row's own <tr>; without Singleline, '.'
			// stops at a newline, so the row must sit on one line.
			return Regex.Match(i_sHtml, "<tr>(?:(?!<tr>).)*<td>" + i_sTileName + "</td>.*?</tr>").Value;
		}

		// Room 3000 x 4000 x 2200
		[Fact]
		public void TilesReport_WallAndFloor_CountsPiecesPacketsPricesAndWarnings()
		{
			CRoomDocument oDoc = Room(3000, 4000, 2200);
			CDrawingSet oFloor = oDoc.GetFloor();
			CDrawingLayer oWallTiles = oDoc.GetTilesLayer(Wall(oDoc)), oFloorTiles = oDoc.GetTilesLayer(oFloor);
			// Wall: 10 tiles of 0.09 m2 in packets of 0.4477 m2 (5 tiles) at 10 a m2: 2.01 packets, so 3 whole ones
			CLibraryItem oWallTile = Item(CLibraryItem.EItemType.eTile, "a_wall", 300, 300, true, 0.4477f, 10);
			// Four tiles per row at a 310 pitch give rows of 4, 4 and 2, with 10-unit gaps so that
			// none overlap.
			for (int i = 0; i < 10; i++) Put(oDoc, oWallTiles, oWallTile, 310 * (i % 4), 310 * (i / 4));
			// Floor: 0.1 m2 pieces at 3 each: two overlapping, one over the edge, one outside (not counted)
			CLibraryItem oFloorTile = Item(CLibraryItem.EItemType.eTile, "b_floor", 400, 250, false, 1, 3);
			// The first two floor pieces overlap over x 200 to 400; the third runs from 2800 to
			// 3200, past the 3000-wide floor; the fourth lies wholly outside.
			Put(oDoc, oFloorTiles, oFloorTile, 0, 0);
			Put(oDoc, oFloorTiles, oFloorTile, 200, 0);
			Put(oDoc, oFloorTiles, oFloorTile, 2800, 3900);
			Put(oDoc, oFloorTiles, oFloorTile, 5000, 5000);
			Put(oDoc, oDoc.GetObjectsLayer(oFloor), Item(CLibraryItem.EItemType.eObject, "c_object", 100, 100, true, 1, 0), 50, 50);

			string sHtml = Report(w => new CReportTiles(oDoc, w).GetHtmlReport);

			Assert.True(File.Exists(Path.Combine(m_sLibrary, "a_wall.png")));
			// 0.4477 m2 at 0.09 m2 a tile gives 5 tiles per packet; 10 tiles are 0.90 m2, or 2.01
			// packets, rounded up to 3. A packet costs 0.4477 × 10 = 4.48, so three cost 13.43,
			// with the bare 9.00 in superscript. The total cell, 22.43 over 18.00, adds the
			// floor's 9.00 and spans both tile rows.
			Assert.Equal("<tr><td align=\"center\"><img src=\"" + Path.Combine(m_sLibrary, "a_wall.png") + "\" width=\"64\" height=\"96\" /></td><td>Maker</td><td>Line</td><td>a_wall</td>"
				+ "<td>30 × 30</td><td>&nbsp;</td><td> 5&nbsp;</td><td>0.45&nbsp;</td><td>4.48&nbsp;</td><td>10.00</td><td>0.90</td><td> 3<sup>2.01</sup>&nbsp;</td>"
				+ "<td>13.43<sup>9.00</sup>&nbsp;€</td><td class=\"RowBegin\" rowspan=\"2\">22.43<sup>18.00</sup>&nbsp;€</td><td align=\"center\"></td></tr>", Row(sHtml, "a_wall"));
			// Three counted floor pieces at 3.00 each come to 9.00 for 0.30 m2, with the fourth
			// left out; the notes cell lists warnings 1 to 3.
			Assert.EndsWith("<td>40 × 25</td><td>3.00&nbsp;</td><td>&nbsp;</td><td>&nbsp;</td><td>&nbsp;</td><td> 3&nbsp;</td><td>0.30</td><td>&nbsp;</td><td>9.00</td>"
				+ "<td align=\"center\">1, 2, 3</td></tr>", Row(sHtml, "b_floor"));
			Assert.Contains(string.Format("(1) {0}<br />(2) {1}<br />(3) {2}", ResourceManagerEx.GetString("WARNING_TILE_INTERSECTION"),
				ResourceManagerEx.GetString("WARNING_TILE_OVER_PLANE_EDGE"), ResourceManagerEx.GetString("WARNING_TILE_OUTSIDE_PLANE_EDGE")), sHtml);
			// The object on the floor's objects layer gets its own warning, quoted by name.
			Assert.Contains(ResourceManagerEx.GetString("WARNING_TILE_ETERING", "\"c_object\""), sHtml);
		}

		[Fact]
		public void TilesReport_OneTileNoWarnings_HidesTheNotesAndHasNoTotalCell()
		{
			CRoomDocument oDoc = Room(3000, 4000, 2200);
			Put(oDoc, oDoc.GetTilesLayer(Wall(oDoc)), Item(CLibraryItem.EItemType.eTile, "a_wall", 300, 200, true, 0.06f, 10), 100, 100);

			string sHtml = Report(w => new CReportTiles(oDoc, w).GetHtmlReport);

			// One 0.06 m2 tile in packets of 0.06 at 10 makes one packet for 0.60.
			Assert.Contains("<td>1.00</td><td>0.06</td><td> 1&nbsp;</td><td>0.60</td><td align=\"center\"></td></tr>", sHtml);
			// With a single tile row there is no total cell spanning rows, and three sections are
			// hidden with display:none.
			Assert.DoesNotContain("RowBegin\"", sHtml);
			Assert.Equal(3, Regex.Matches(sHtml, "display:none").Count);
		}

		[Fact]
		public void TilesReport_TileLyingWhollyOnAnother_IsWarnedOfAsIntersecting()
		{
			CRoomDocument oDoc = Room(3000, 4000, 2200);
			CDrawingLayer oTiles = oDoc.GetTilesLayer(Wall(oDoc));
			// The small tile, 200 to 300 x 150 to 250, lies inside the big face, 100 to 500 x 100
			// to 350, with no edges crossing.
			Put(oDoc, oTiles, Item(CLibraryItem.EItemType.eTile, "a_big", 400, 250, false, 1, 3), 100, 100);
			Put(oDoc, oTiles, Item(CLibraryItem.EItemType.eTile, "b_small", 100, 100, false, 1, 3), 200, 150);

			string sHtml = Report(w => new CReportTiles(oDoc, w).GetHtmlReport);

			// The intersection is flagged on a_big's row.
			Assert.EndsWith("<td align=\"center\">1</td></tr>", Row(sHtml, "a_big"));
			Assert.Contains("(1) " + ResourceManagerEx.GetString("WARNING_TILE_INTERSECTION"), sHtml);
		}

		// A new room in demo mode: 1400 x 1800, 2200 high
		[Fact]
		public void PlanesReport_DemoRoom_GivesEachWallTheirSumAndTheFloor()
		{
			CRoomDocument oDoc = Room(DemoDefs.def_fDemoRoomDocumentWidth, DemoDefs.def_fDemoRoomDocumentLength, DemoDefs.def_fDemoRoomDocumentHeight);

			string sHtml = Report(w => new CReportPlanes(oDoc, w).GetHtmlReport);

			string sWall = oDoc.p_oRoomSettings.p_liFloorVertices[0].p_sWallLabel;
			// Wall 0 is 1.40 × 2.20 = 3.08 m2; the cell spanning the four wall rows sums 2 × 3.08
			// + 2 × 3.96 = 14.08.
			Assert.Contains("<tr><td>" + sWall + "</td><td>140.00 × 220.00 &nbsp;=</td><td>3.08 m<sup>2</sup> </td><td rowspan=\"4\" valign=\"center\">4<br />14.08 m<sup>2</sup></td></tr>", sHtml);
			Assert.Equal(2, Regex.Matches(sHtml, "<td>180.00 × 220.00 &nbsp;=</td><td>3.96 m<sup>2</sup> </td></tr>").Count);
			// The floor is 1.40 × 1.80 = 2.52 m2.
			Assert.Contains("<tr><td>" + ResourceManagerEx.GetString("TOTAL") + "</td><td>140.00 × 180.00 &nbsp;=</td><td>2.52 m<sup>2</sup> </td></tr>", sHtml);
		}

		[Fact]
		public void JointsReport_SumsAreaAndWeightPerJointColour()
		{
			CRoomDocument oDoc = Room(3000, 4000, 2200);
			CLibraryItem oTile = Item(CLibraryItem.EItemType.eTile, "d_tile", 300, 300, true, 1, 10);
			// The second blue joint has half alpha, yet the report gives only one blue row, so
			// alpha does not split the colour.
			CDrawObjLibraryItem[] arrBlue = { Put(oDoc, oDoc.GetTilesLayer(Wall(oDoc)), oTile, 0, 0, 10, Color.Blue),
				Put(oDoc, oDoc.GetTilesLayer(oDoc.GetFloor()), oTile, 400, 0, 10, Color.FromArgb(128, Color.Blue)) };
			Put(oDoc, oDoc.GetTilesLayer(oDoc.GetFloor()), oTile, 0, 0, 4, Color.Red);

			string sHtml = Report(w => new CReportJoints(oDoc, w).GetHtmlReport);

			// The joint is the band between the outline and the face
			float fBlue = arrBlue.Sum(o => (MathUtils.GetPolygonArea(o.p_arrPoints_Base, true) - MathUtils.GetPolygonArea(o.p_arrImagePoints_Base, true)) / 1000000f);
			// Each row captures the joint colour, then the two sums shown for it.
			MatchCollection arrRows = Regex.Matches(sHtml, "<tr><td><div class=\"SpectrumReportSpectrum\"><div style=\"BACKGROUND-COLOR: (.*?)\">Boja</div></div></td>"
				+ "<td><div class=\"SpectrumReportSum\">(.*?)</div></td><td><div class=\"SpectrumReportSum\">(.*?)</div></td></tr>");
			// Blue comes first, then red.
			Assert.Equal(new[] { "rgb(0, 0, 255)", "rgb(255, 0, 0)" }, arrRows.Cast<Match>().Select(m => m.Groups[1].Value));
			// The first cell is the blue area times 12.539327 with no decimals; the second is the
			// area itself to two places.
			Assert.Equal(string.Format("{0:N0}", fBlue * 12.539327f), arrRows[0].Groups[2].Value);
			Assert.Equal(string.Format("{0:0.00}", fBlue), arrRows[0].Groups[3].Value);
		}

		[Fact]
		public void UpdateFromLibrary_RefreshesPlacedTilesAndKeepsThoseThatFailToLoad()
		{
			CRoomDocument oDoc = Room(1300, 1500, 1200);
			CDrawingLayer oTiles = oDoc.GetTilesLayer(Wall(oDoc));
			// The placed tiles hold clones of the library items, so later library changes reach
			// them only through the update.
			CDrawObjLibraryItem oTile = Put(oDoc, oTiles, Item(CLibraryItem.EItemType.eTile, "e_tile", 300, 300, true, 1, 10).CloneLibraryItem(), 0, 0);
			CDrawObjLibraryItem oBroken = Put(oDoc, oTiles, Item(CLibraryItem.EItemType.eTile, "f_tile", 300, 300, true, 1, 10).CloneLibraryItem(), 400, 0);
			// The library changes: new figures for e_tile, a row whose checksum no longer holds for f_tile
			Store(new CLibraryItem(CLibraryItem.EItemType.eTile, true, "e_tile.png", oTile.p_oLibraryItem.p_sItemPath)
				{ p_szSize = new SizeF(200, 100), p_bPerPacket = false, p_fPacketArea = 2, p_fPrice = 7, p_sProducer = "New", p_sCollection = "Set" });
			// Price is set straight on f_tile's stored row, and the file is written again.
			LibraryConfig oConfig = CLibraryItemLoader.GetLibraryConfig(m_sLibrary);
			((LibraryConfig.LibraryItemRow)oConfig.LibraryItem.Rows.Find("f_tile.png")).Price = 99;
			oConfig.WriteXml(CLibraryItemLoader.GetLibraryConfigFile(m_sLibrary));

			// Every placed tile's item is read again from the library.
			new CUpdateFromLibraryEngine(oDoc).UdpateTiles();

			CLibraryItem oItem = oTile.p_oLibraryItem;
			Assert.Equal(new object[] { new SizeF(200, 100), false, 2f, 7f, "New", "Set" }, new object[] { oItem.p_szSize, oItem.p_bPerPacket, oItem.p_fPacketArea, oItem.p_fPrice, oItem.p_sProducer, oItem.p_sCollection });
			// f_tile keeps its old price of 10 because its row no longer reads.
			Assert.Equal(10f, oBroken.p_oLibraryItem.p_fPrice);
		}

		[Fact]
		public void LibraryItemLoader_LoadsConfigAndItemByStoredPath_SetsAsideAnUnreadableConfig()
		{
			Item(CLibraryItem.EItemType.eTile, "g_tile", 330, 330, false, 1, 5);
			// Relative item paths are resolved through the tiles folder setting, so the setting is
			// pointed at the test folder.
			CAppSettings.GetInstance().p_sFolder_LibraryTiles = m_sLibrary;
			CLibraryItemLoader oLoader = new CLibraryItemLoader();

			Assert.NotNull(CLibraryItemLoader.GetLibraryConfig(m_sLibrary).LibraryItem.Rows.Find("g_tile.png"));
			// The stored path is the relative tiles folder prefix plus the file name.
			CLibraryItem oItem = oLoader.LoadLibraryItem(CLibraryItem.EItemType.eTile, CAppSettings.def_sRelativeFolder_LibraryTiles + "g_tile.png");
			Assert.Equal(new SizeF(330, 330), oItem.p_szSize);
			Assert.Equal(5f, oItem.p_fPrice);
			// Loading the same path a second time returns the same instance.
			Assert.Same(oItem, oLoader.LoadLibraryItem(CLibraryItem.EItemType.eTile, CAppSettings.def_sRelativeFolder_LibraryTiles + "g_tile.png"));

			// The truncated XML cannot be parsed.
			File.WriteAllText(CLibraryItemLoader.GetLibraryConfigFile(m_sLibrary), "<LibraryConfig><LibraryItem>");
			// Reading it gives an empty config, and the bad file is moved aside to a name matching
			// MelmeNia_*.Failed.
			Assert.Equal(0, CLibraryItemLoader.GetLibraryConfig(m_sLibrary).LibraryItem.Rows.Count);
			Assert.False(File.Exists(CLibraryItemLoader.GetLibraryConfigFile(m_sLibrary)));
			Assert.Single(Directory.GetFiles(m_sLibrary, "MelmeNia_*.Failed"));
		}

		[Fact]
		public void DemoDefs_FindsCatalogueTilesIgnoringCase()
		{
			string sTile = Path.Combine(j.at(1637497911), j.at(1637495482), j.at(1637495657));
			// The whole path in upper case still matches a catalogue tile.
			Assert.True(DemoDefs.IsDemoTile(sTile.ToUpperInvariant()));
			Assert.Equal(new SizeF(230f, 230f), DemoDefs.GetDemoTileSize(sTile));
			Assert.Equal(36308, DemoDefs.GetDemoTileFileSize(sTile));
			// Another file name in the same folder is not a catalogue tile, and an unknown name
			// gets SizeF.Empty.
			Assert.False(DemoDefs.IsDemoTile(Path.Combine(j.at(1637497911), j.at(1637495482), "tile.jpg")));
			Assert.Equal(SizeF.Empty, DemoDefs.GetDemoTileSize("tile.jpg"));
		}
	}
}
