/*
 * Drives the room document through its public members: building the floor and wall planes, adding,
 * dragging, selecting and deleting tiles, the edit and clipping commands, undo and redo, binary
 * save and load, the library file with its checksum, and rendering a plane. Each test starts from
 * NewRoom and places tiles with AddTile on the selected plane's tiles layer, using a blue 30 x 20
 * PNG made once for the class. Live keeps only undeleted, untagged objects, so the counts see just
 * the tiles and pieces. The small bitmap's Graphics is passed to the calls that need one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.Data;
using Xunit;

namespace MelmeNia.Tests
{
	// One class: the drawing layers keep mouse, keyboard and clipboard state in statics.
	public class DataTests
	{
		/// <summary>
		/// The file is made once when the class is first used and is shared by every test; its blue
		/// pixels are what the render test looks for.
		/// </summary>
		private static readonly string s_sTileFile = MakeTileImage();
		/// <summary>
		/// Only a Graphics source for the move and clip calls; its pixels are never read.
		/// </summary>
		private readonly Bitmap m_oBitmap = new Bitmap(4, 4);
		private readonly Graphics m_oGraphics;

		public DataTests()
		{
			m_oGraphics = Graphics.FromImage(m_oBitmap);
		}

		private static string MakeTileImage()
		{
			// The random part of the name keeps repeated or parallel runs from sharing a file.
			string sPath = Path.Combine(Path.GetTempPath(), "melmenia-tile-" + Path.GetRandomFileName() + ".png");
			using (Bitmap oBitmap = new Bitmap(30, 20))
			{
				using (Graphics g = Graphics.FromImage(oBitmap)) g.Clear(Color.Blue);
				oBitmap.Save(sPath, ImageFormat.Png);
			}
			return sPath;
		}

		// The new project's room, 1400 x 1800, 2200 high; wall 0 (1400 x 2200) selected, its frame at (10300, 9900).
		private static CRoomDocument NewRoom()
		{
			CRoomSettings oSettings = new CRoomSettings();
			oSettings.SetRoomSize(1400f, 1800f, 2200f);
			CRoomDocument oDoc = new CRoomDocument();
			oDoc.ApplyRoomSettings(oSettings);
			oDoc.p_oDrawingDoc.ResetState();
			return oDoc;
		}

		private static CLibraryItem NewItem()
		{
			// The file name doubles as the item name; the size is fixed at 300 x 200 whatever the
			// image's pixel size.
			return new CLibraryItem(CLibraryItem.EItemType.eTile, true, Path.GetFileName(s_sTileFile), s_sTileFile) { p_szSize = new SizeF(300, 200) };
		}

		private static CDrawingLayer Tiles(CRoomDocument i_oDoc)
		{
			// Follows whichever plane is selected at the moment, so after SelectNextWall it gives
			// the new wall's tiles layer.
			return i_oDoc.GetTilesLayer(i_oDoc.p_oDrawingDoc.p_oSelectedDrawing);
		}

		private static CDrawObjLibraryItem AddTile(CRoomDocument i_oDoc, float x, float y)
		{
			// Every tile here has a 3-unit grey joint.
			return Tiles(i_oDoc).AddDrawObj_LibraryItem(NewItem(), new PointF(x, y), 3f, Color.Gray);
		}

		private static CDrawObjBase[] Live(CDrawingLayer i_oLayer)
		{
			// Objects with any non-null tag are dropped together with deleted ones.
			return i_oLayer.p_liObjects.Where(o => !o.p_bDeleted && o.p_sTag == null).ToArray();
		}

		private static void AssertNear(PointF i_ptExpected, PointF i_ptActual)
		{
			// Tolerance is 0.05 per coordinate.
			Assert.InRange(i_ptActual.X, i_ptExpected.X - 0.05f, i_ptExpected.X + 0.05f);
			Assert.InRange(i_ptActual.Y, i_ptExpected.Y - 0.05f, i_ptExpected.Y + 0.05f);
		}

		[Fact]
		public void ApplyRoomSettings_NewRoom_MakesFloorAndOnePlanePerWallWithFourLayers()
		{
			CRoomDocument oDoc = NewRoom();
			CDrawingDoc oDrawingDoc = oDoc.p_oDrawingDoc;

			// Five planes: the floor and four walls. Wall 1 runs along the 1800 side, so it is
			// 1800 x 2200.
			Assert.Equal(5, oDrawingDoc.p_liDrawings.Count);
			Assert.Equal(new SizeF(1400, 1800), oDoc.GetFloor().p_szDrawingSize);
			Assert.Equal(4, oDrawingDoc.p_liDrawings.Count(oDoc.IsWall));
			Assert.Equal(new SizeF(1800, 2200), oDrawingDoc.p_liDrawings[1].p_szDrawingSize);
			foreach (CDrawingSet oPlane in oDrawingDoc.p_liDrawings)
			{
				// Every layer of every plane has a frame object, and the frame of the tiles layer
				// is a snap object.
				Assert.Equal(4, oPlane.p_liLayers.Count);
				Assert.All(oPlane.p_liLayers, oLayer => Assert.NotNull(oDoc.GetFrameObject(oLayer)));
				Assert.IsAssignableFrom<CDrawObjSnap>(oDoc.GetFrameObject(oDoc.GetTilesLayer(oPlane)));
			}
			// The selected plane starts with its tiles layer selected; the mouse and edit commands
			// in the later tests act on that layer.
			Assert.Same(oDoc.GetTilesLayer(oDrawingDoc.p_oSelectedDrawing), oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer);
		}

		[Fact]
		public void LibraryTile_AddedMovedNearTheFrameCornerSelectedAndDeleted()
		{
			CRoomDocument oDoc = NewRoom();
			CDrawingDoc oDrawingDoc = oDoc.p_oDrawingDoc;
			// The tile sits 100 right of and 100 below the frame corner (10300, 9900).
			CDrawObjLibraryItem oTile = AddTile(oDoc, 10400, 10000);
			Assert.Equal(new SizeF(300, 200), oTile.p_szSize);
			Assert.Equal(1, oDoc.GetObjectsCount(Tiles(oDoc)));

			// Grab the tile and drag its corner to a few units from the frame's corner: it snaps there
			Assert.True(oDrawingDoc.OnMouseDown(new PointF(10550, 10100), MouseButtons.Left));
			Assert.Same(oTile, Tiles(oDoc).p_liSelectedObjects.Single());
			RectangleF rcInvalidate = RectangleF.Empty;
			// The drag moves the grab point by (-95, -95), which leaves the tile a few units short
			// of the frame corner; snapping then puts its bounding box exactly on (10300, 9900).
			oDrawingDoc.MoveSelectedObjects(m_oGraphics, new PointF(10455, 10005), ref rcInvalidate);
			oDrawingDoc.OnMouseUp(new PointF(10455, 10005), MouseButtons.Left);
			AssertNear(new PointF(10300, 9900), oTile.p_rcBoundingBoxExact.Location);
			// A tile that snapped inside the frame does not count as clipped.
			Assert.Equal(0, oDoc.GetClippedObjectsCount(Tiles(oDoc)));

			// Removal marks the tile deleted instead of dropping it from the list, and it clears
			// the selection.
			oDrawingDoc.RemoveSelectedObjects();
			Assert.True(oTile.p_bDeleted);
			Assert.Equal(0, oDoc.GetObjectsCount(Tiles(oDoc)));
			Assert.Empty(Tiles(oDoc).p_liSelectedObjects);
		}

		[Fact]
		public void EditCommands_CutCopyPasteFrontBackCentre()
		{
			CRoomDocument oDoc = NewRoom();
			CDrawingDoc oDrawingDoc = oDoc.p_oDrawingDoc;
			CDrawingLayer oLayer = Tiles(oDoc);
			// oB is added after oA, so it starts on top.
			CDrawObjLibraryItem oA = AddTile(oDoc, 10400, 10400), oB = AddTile(oDoc, 10500, 10450);

			oLayer.Select(new[] { (CDrawObjBase)oA }.ToList());
			oDrawingDoc.BringToFrontSelectedObjects();
			// The top object is checked by its box and item name, not by identity, so the test
			// holds whether the command moves oA or replaces it.
			CDrawObjLibraryItem oTop = Assert.IsType<CDrawObjLibraryItem>(Live(oLayer).Last());
			Assert.Equal(oA.p_rcBoundingBoxExact, oTop.p_rcBoundingBoxExact);
			Assert.Equal(oA.p_oLibraryItem.p_sItemName, oTop.p_oLibraryItem.p_sItemName);
			oDrawingDoc.SendToBackSelectedObjects();
			Assert.Equal(oA.p_rcBoundingBoxExact, Live(oLayer).First().p_rcBoundingBoxExact);
			// After the send to back, oB is last again.
			Assert.Same(oB, Live(oLayer).Last());

			// Centring moves the whole selection, shapes that are not library items too
			CDrawObjBase oSnap = oLayer.AddDrawObj(EDrawObjType.eSnap, new PointF(10400, 10800), new SizeF(50, 50), 0, null, 0, Color.Black);
			oLayer.Select(new[] { oB, oSnap }.ToList());
			// The snap-to-oB offset is taken before centring and checked again afterwards, showing
			// that the selection moves as one.
			PointF ptSnapToB = new PointF(oB.p_rcBoundingBoxExact.X - oSnap.p_rcBoundingBoxExact.X, oB.p_rcBoundingBoxExact.Y - oSnap.p_rcBoundingBoxExact.Y);
			oDrawingDoc.CenterSelectedObjects(ECenterMode.eBoth);
			RectangleF rcBoth = RectangleF.Union(oB.p_rcBoundingBoxExact, oSnap.p_rcBoundingBoxExact);
			// Centring both ways puts the middle of the union of the two boxes on the plane's
			// midpoint.
			AssertNear(oDrawingDoc.p_oSelectedDrawing.p_ptMidPoint, new PointF(rcBoth.X + rcBoth.Width / 2, rcBoth.Y + rcBoth.Height / 2));
			AssertNear(ptSnapToB, new PointF(oB.p_rcBoundingBoxExact.X - oSnap.p_rcBoundingBoxExact.X, oB.p_rcBoundingBoxExact.Y - oSnap.p_rcBoundingBoxExact.Y));

			oLayer.Select(new[] { (CDrawObjBase)oB }.ToList());
			oDrawingDoc.CopySelectedObjects();
			oDrawingDoc.PasteSelectedObjects();
			CDrawObjLibraryItem oPasted = Assert.IsType<CDrawObjLibraryItem>(oLayer.p_liSelectedObjects.Single());
			Assert.NotSame(oB, oPasted);
			// The paste lands 50 units right of and 50 below the copied tile.
			Assert.Equal(new PointF(50, 50), new PointF(oPasted.p_ptPosition.X - oB.p_ptPosition.X, oPasted.p_ptPosition.Y - oB.p_ptPosition.Y));

			int nBefore = oDoc.GetObjectsCount(oLayer);
			// Cut deletes the pasted tile and fills what paste reads, so pasting again brings the
			// count back.
			oDrawingDoc.CutSelectedObjects();
			Assert.True(oPasted.p_bDeleted);
			Assert.Equal(nBefore - 1, oDoc.GetObjectsCount(oLayer));
			oDrawingDoc.PasteSelectedObjects();
			Assert.Equal(nBefore, oDoc.GetObjectsCount(oLayer));
		}

		[Fact]
		public void ClippingCommands_ToFrameAlongFrameHoleContourTrim()
		{
			CRoomDocument oDoc = NewRoom();
			CDrawingLayer oLayer = Tiles(oDoc);

			// Half outside the frame's left edge (x = 10300)
			CDrawObjLibraryItem oTile = AddTile(oDoc, 10150, 10400);
			// The tile spans x 10150 to 10450, so with the frame edge at 10300 half of it lies
			// outside.
			oLayer.Select(new[] { (CDrawObjBase)oTile }.ToList());
			// Clipping deletes the tile and adds a piece whose left edge is at 10300; the piece
			// keeps the tile's image binding, so its picture does not shift.
			oDoc.ClipObjectsToFrame(m_oGraphics);
			Assert.True(oTile.p_bDeleted);
			CDrawObjLibraryItem oInside = Assert.IsType<CDrawObjLibraryItem>(Live(oLayer).Single());
			Assert.InRange(oInside.p_rcBoundingBoxExact.Left, 10299.9f, 10300.1f);
			Assert.Equal(1, oDoc.GetClippedObjectsCount(oLayer));
			Assert.Equal(oTile.p_ptImageBinding, oInside.p_ptImageBinding);

			CDrawObjLibraryItem oTile2 = AddTile(oDoc, 10150, 10800);
			oLayer.Select(new[] { (CDrawObjBase)oTile2 }.ToList());
			// Clipping along the frame keeps the inside and the outside halves and selects both;
			// with the earlier piece, that makes three live objects.
			oDoc.ClipObjectsAlongFrame(m_oGraphics);
			Assert.Equal(2, oLayer.p_liSelectedObjects.Count);
			Assert.Equal(3, oDoc.GetObjectsCount(oLayer));

			// A hole of a tile over another one's corner leaves an L; a contour keeps the corner too
			CDrawObjLibraryItem oBig = AddTile(oDoc, 11000, 11400), oCorner = AddTile(oDoc, 11200, 11500);
			// The big tile spans 11000 to 11300 x 11400 to 11600 and the corner tile 11200 to
			// 11500 x 11500 to 11700, so they overlap in a 100 x 100 square.
			oLayer.Select(new[] { (CDrawObjBase)oCorner }.ToList());
			oDoc.MakeHoleInTiles(m_oGraphics);
			Assert.True(oBig.p_bDeleted);
			// The L is the live piece other than oCorner whose box starts at or beyond the big
			// tile's corner.
			CDrawObjLibraryItem oL = (CDrawObjLibraryItem)Live(oLayer).Single(o => o != oCorner && o.p_rcBoundingBoxExact.Left > 10990 && o.p_rcBoundingBoxExact.Top > 11390);
			// 300 x 200 less the 100 x 100 overlap gives 50000; the range also accepts up to 2000
			// less.
			Assert.InRange(MathUtils.GetPolygonArea(oL.p_arrImagePoints_Base, true), 300 * 200 - 100 * 100 - 2000, 300 * 200 - 100 * 100);
			Assert.False(oCorner.p_bDeleted);

			CDrawObjLibraryItem oBig2 = AddTile(oDoc, 12000, 11400), oCorner2 = AddTile(oDoc, 12200, 11500);
			int nBefore = oDoc.GetObjectsCount(oLayer);
			oLayer.Select(new[] { (CDrawObjBase)oCorner2 }.ToList());
			// The contour deletes oBig2 and adds two pieces, a net gain of one live object.
			oDoc.MakeContourInTiles(m_oGraphics);
			Assert.True(oBig2.p_bDeleted);
			Assert.Equal(nBefore + 1, oDoc.GetObjectsCount(oLayer));

			CDrawObjLibraryItem oTrim = AddTile(oDoc, 10500, 12400);
			oLayer.Select(new[] { (CDrawObjBase)oTrim }.ToList());
			// Trimming 50 off the right side leaves the piece 50 narrower, and the new piece
			// replaces oTrim as the selection.
			oDoc.TrimObjects(MathUtils.ETrimmingSide.eRight, 50, true);
			CDrawObjLibraryItem oTrimmed = Assert.IsType<CDrawObjLibraryItem>(oLayer.p_liSelectedObjects.Single());
			Assert.InRange(oTrimmed.p_rcBoundingBoxExact.Width, oTrim.p_rcBoundingBoxExact.Width - 50.1f, oTrim.p_rcBoundingBoxExact.Width - 49.9f);
		}

		[Fact]
		public void UndoRedo_OfAddMoveDeleteAndClip()
		{
			CRoomDocument oDoc = NewRoom();
			CDrawingDoc oDrawingDoc = oDoc.p_oDrawingDoc;
			CUndoManager oUndo = oDrawingDoc.p_oUndoManager;
			CDrawingLayer oLayer = Tiles(oDoc);
			// A fresh document has nothing to undo.
			Assert.False(oUndo.Undo());

			CDrawObjLibraryItem oTile = AddTile(oDoc, 10150, 10400);
			// Undoing the add marks the tile deleted; redo brings it back and leaves nothing more
			// to redo.
			Assert.True(oUndo.Undo());
			Assert.True(oTile.p_bDeleted);
			Assert.True(oUndo.Redo());
			Assert.False(oTile.p_bDeleted);
			Assert.False(oUndo.Redo());

			RectangleF rcStart = oTile.p_rcBoundingBoxExact, rcFaceStart = oTile.p_pathImageOutline.GetBounds();
			// (10300, 10500) lies inside the tile at 10150 to 10450 x 10400 to 10600, so the press
			// grabs it.
			oDrawingDoc.OnMouseDown(new PointF(10300, 10500), MouseButtons.Left);
			RectangleF rcInvalidate = RectangleF.Empty;
			oDrawingDoc.MoveSelectedObjects(m_oGraphics, new PointF(10700, 11000), ref rcInvalidate);
			oDrawingDoc.OnMouseUp(new PointF(10700, 11000), MouseButtons.Left);
			RectangleF rcMoved = oTile.p_rcBoundingBoxExact;
			Assert.NotEqual(rcStart, rcMoved);
			// Undoing the move restores both the box and the bounds of the face path.
			oUndo.Undo();
			Assert.Equal(rcStart, oTile.p_rcBoundingBoxExact);
			Assert.Equal(rcFaceStart, oTile.p_pathImageOutline.GetBounds());
			oUndo.Redo();
			Assert.Equal(rcMoved, oTile.p_rcBoundingBoxExact);
			// The tile returns to its start, half outside the frame, ready for the clip.
			oUndo.Undo();

			oLayer.Select(new[] { (CDrawObjBase)oTile }.ToList());
			// Clipping swaps the tile for an inside piece; undo brings the tile back as the only
			// live object, and redo swaps them again.
			oDoc.ClipObjectsToFrame(m_oGraphics);
			Assert.True(oTile.p_bDeleted);
			oUndo.Undo();
			Assert.False(oTile.p_bDeleted);
			Assert.Same(oTile, Live(oLayer).Single());
			oUndo.Redo();
			Assert.True(oTile.p_bDeleted);
			Assert.Single(Live(oLayer));

			// The clip is undone before the delete, so the delete acts on the original tile.
			oUndo.Undo();
			oLayer.Select(new[] { (CDrawObjBase)oTile }.ToList());
			oDrawingDoc.RemoveSelectedObjects();
			oUndo.Undo();
			Assert.False(oTile.p_bDeleted);
		}

		[Fact]
		public void RoomDocument_SavedAndLoaded_KeepsTilesAndWalls_AndTheSameSettingsKeepThem()
		{
			CRoomDocument oDoc = NewRoom();
			// Moving to the next wall places the tile and the saved selection off wall 0.
			oDoc.SelectNextWall();
			CDrawObjLibraryItem oTile = AddTile(oDoc, 10700, 10700);
			string sWallId = oDoc.p_oDrawingDoc.p_oSelectedDrawing.p_sDrawingId;

			// The document makes a round trip through BinaryFormatter in memory.
			MemoryStream oStream = new MemoryStream();
			new BinaryFormatter().Serialize(oStream, oDoc);
			oStream.Position = 0;
			CRoomDocument oLoaded = (CRoomDocument)new BinaryFormatter().Deserialize(oStream);

			Assert.Equal(5, oLoaded.p_oDrawingDoc.p_liDrawings.Count);
			// The wall is found by the id read before saving.
			CDrawingSet oWall = oLoaded.GetWall(sWallId);
			CDrawObjLibraryItem oLoadedTile = Assert.IsType<CDrawObjLibraryItem>(Live(oLoaded.GetTilesLayer(oWall)).Single());
			Assert.Equal(oTile.p_rcBoundingBoxExact, oLoadedTile.p_rcBoundingBoxExact);
			Assert.Equal(oTile.p_arrImagePoints_Base, oLoadedTile.p_arrImagePoints_Base);
			Assert.Equal(s_sTileFile, oLoadedTile.p_sImageFileName);
			Assert.Equal(oTile.p_oLibraryItem.p_szSize, oLoadedTile.p_oLibraryItem.p_szSize);
			Assert.Equal(new SizeF(1400, 1800), oLoaded.p_oRoomSettings.p_szRoomDocumentSize);

			// Applying a clone of the loaded settings keeps the same wall object and the same tile
			// instance, so unchanged settings do not rebuild the planes.
			oLoaded.ApplyRoomSettings(oLoaded.p_oRoomSettings.CloneRoomSettings());
			Assert.Same(oWall, oLoaded.GetWall(sWallId));
			Assert.Same(oLoadedTile, Live(oLoaded.GetTilesLayer(oWall)).Single());
		}

		[Fact]
		public void RoomDocument_FromANewerVersion_IsRefused()
		{
			// The serialization data is built by hand, holding only a version value of 2 stored
			// under the CRoomDocument key.
			SerializationInfo oInfo = new SerializationInfo(typeof(CRoomDocument), new FormatterConverter());
			FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();
			oWriter.Write(2);
			oWriter.AddBufferToSerializationInfo(oInfo, "CRoomDocument");

			// The non-public deserializing constructor is reached through reflection, so its
			// exception arrives wrapped in a TargetInvocationException.
			TargetInvocationException oException = Assert.Throws<TargetInvocationException>(() =>
				Activator.CreateInstance(typeof(CRoomDocument), BindingFlags.Instance | BindingFlags.NonPublic, null,
				                         new object[] { oInfo, new StreamingContext() }, null));
			Assert.IsType<CRoomDocumentNewerVersionException>(oException.InnerException);
		}

		[Fact]
		public void LibraryItemRow_WrittenToAndReadFromTheLibraryFile_WithItsChecksum()
		{
			string sFolder = Path.Combine(Path.GetTempPath(), "melmenia-lib-" + Path.GetRandomFileName());
			Directory.CreateDirectory(sFolder);
			string sLibFile = Path.Combine(sFolder, "MelmeNia.lib");
			CLibraryItem oItem = NewItem();
			oItem.p_fPrice = 12.5f;
			oItem.p_sProducer = "Acme";
			oItem.p_arrVertices = new[] { new PointF(0, 0), new PointF(30, 0), new PointF(0, 20) };
			LibraryConfig oConfig = new LibraryConfig();
			// The item's row, with its checksum, goes into a new config that is then written as
			// XML.
			oItem.AddLibraryItemConfigRow(oConfig);
			oConfig.WriteXml(sLibFile);

			// Read back; CheckTiles, left out of the file, falls back to the item's default
			File.WriteAllText(sLibFile, File.ReadAllText(sLibFile).Replace("<CheckTiles>false</CheckTiles>", string.Empty));
			LibraryConfig oRead = new LibraryConfig();
			oRead.ReadXml(sLibFile);
			// The lookup uses the item name in upper case, and the row is still found.
			CLibraryItem oReadItem = new CLibraryItem(CLibraryItem.EItemType.eTile, true, oItem.p_sItemName.ToUpper(), s_sTileFile);
			Assert.True(oReadItem.ReadLibraryConfigData(oRead));
			Assert.Equal(new SizeF(300, 200), oReadItem.p_szSize);
			Assert.Equal(12.5f, oReadItem.p_fPrice);
			Assert.Equal("Acme", oReadItem.p_sProducer);
			Assert.Equal(oItem.p_arrVertices, oReadItem.p_arrVertices);

			// A changed value no longer matches the checksum
			File.WriteAllText(sLibFile, File.ReadAllText(sLibFile).Replace("<Price>12.5</Price>", "<Price>1.5</Price>"));
			// A fresh item is used, so nothing carries over from the read above.
			LibraryConfig oTampered = new LibraryConfig();
			oTampered.ReadXml(sLibFile);
			Assert.False(NewItem().ReadLibraryConfigData(oTampered));
		}

		[Fact]
		public void Plane_RenderedToABitmap_ShowsTheTile_AndTheDemoWatermark()
		{
			CRoomDocument oDoc = NewRoom();
			CDrawObjLibraryItem oTile = AddTile(oDoc, 10300, 9900);
			Size szRender;
			// 440 pixels for the 2200 height is a scale of 0.2, so the 1400-wide wall renders 280
			// wide and the 300 x 200 tile covers 60 x 40.
			using (Bitmap oBitmap = oDoc.p_oDrawingDoc.p_oSelectedDrawing.RenderToBitmap(440, false, Brushes.White, EDrawMode.eImage, out szRender))
			{
				Assert.Equal(new Size(280, 440), szRender);
				// The tile covers the top-left 60 x 40 pixels
				Color colTile = oBitmap.GetPixel(30, 20);
				// (30, 20) lies in the middle of the tile's 60 x 40 pixels.
				Assert.True(colTile.B > 200 && colTile.R < 60, colTile.ToString());

				// The scan starts at row 70, below the tile, looking for a strongly red pixel,
				// which the demo watermark is expected to give.
				bool bReddish = false;
				for (int x = 0; x < oBitmap.Width && !bReddish; x++)
					for (int y = 70; y < oBitmap.Height && !bReddish; y++)
					{
						Color c = oBitmap.GetPixel(x, y);
						bReddish = c.R > 200 && c.G < 200 && c.B < 200;
					}
				Assert.True(RegistrationManager.sp_bDemoMode);
				Assert.True(bReddish);
			}
		}
	}
}
