using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Data;
using Xunit;

namespace MelmeNia.Tests
{
	public class ControlsDrawingViewTests
	{
		// The zoom is shared by every view; 100 % is a scale of 0.3.
		private static PointF DocToView(DrawingView i_oView, float x, float y)
		{
			// At 100 %, a document x of 1000 lands at view x 300. AutoScrollPosition is negative
			// when scrolled, so adding it shifts the point back into view.
			float fScale = 0.3f * i_oView.p_nZoomLevel_Percentage / 100f;
			return new PointF(x * fScale + i_oView.AutoScrollPosition.X, y * fScale + i_oView.AutoScrollPosition.Y);
		}

		[Fact]
		public void DrawingView_ShowsPlane_Zooms_TakesDroppedTile_SelectsDragsDeletes()
		{
			string sTile = Path.Combine(ControlsUi.NewFolder("melmenia-view-"), "tile.png");
			using (Bitmap bmp = new Bitmap(30, 20))
			{
				using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Blue);
				bmp.Save(sTile, ImageFormat.Png);
			}
			CRoomSettings oSettings = new CRoomSettings();
			oSettings.SetRoomSize(1400f, 1800f, 1400f);
			CRoomDocument oDoc = new CRoomDocument();
			oDoc.ApplyRoomSettings(oSettings);
			CDrawingLayer oTiles = oDoc.GetTilesLayer(oDoc.p_oDrawingDoc.p_oSelectedDrawing);

			DrawingView oView = new DrawingView();
			string sTilesFolder = CAppSettings.GetInstance().p_sFolder_LibraryTiles;
			// The tiles folder is pointed at the temp folder so the relative path below resolves
			// to tile.png. CAppSettings is shared and persisted, so the finally block restores it.
			CAppSettings.GetInstance().p_sFolder_LibraryTiles = Path.GetDirectoryName(sTile);
			// As after a library folder change in the options: images cached under the same
			// relative path by earlier tests are dropped.
			CImageManager.ClearBitmapsCache();
			using (Form oForm = ControlsUi.Host(oView, 600, 500))
			try
			{
				oView.p_oDrawingDoc = oDoc.p_oDrawingDoc;
				Assert.Equal(100, oView.p_nZoomLevel_Percentage);
				Size szPlane = oView.AutoScrollMinSize;
				// The plane is wider than the 600-pixel host, and the view starts scrolled down.
				Assert.True(szPlane.Width > 600 && oView.AutoScrollPosition.Y < 0);

				// Zoom steps and the wheel scrolls
				int nZoom = 0;
				oView.p_evZoomLevelChanged += n => nZoom = n;
				oView.ZoomIn();
				Assert.Equal(150, nZoom);
				// Zooming in goes from 100 to 150 %. The plane width scales by 3/2, within a pixel
				// of rounding.
				Assert.InRange(oView.AutoScrollMinSize.Width, szPlane.Width * 3 / 2 - 1, szPlane.Width * 3 / 2 + 1);
				oView.ZoomOut();
				Point ptScroll = oView.AutoScrollPosition;
				oView.GetType().GetMethod("OnMouseWheel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(oView, new object[] { new MouseEventArgs(MouseButtons.None, 0, 300, 250, -120) });
				Assert.True(oView.AutoScrollPosition.Y < ptScroll.Y);

				// A library tile dropped on the wall lands in its tiles layer where it was dropped
				// as LibraryBrowser hands it on: the path under the tiles library's token, with a backslash
				CLibraryItem oItem = new CLibraryItem(CLibraryItem.EItemType.eTile, true, "tile.png", CAppSettings.def_sRelativeFolder_LibraryTiles + "tile.png") { p_szSize = new SizeF(300, 200) };
				PointF ptDrop = DocToView(oView, 10600, 10600);
				// DragEventArgs carries screen coordinates, so the view point is converted.
				Point ptScreen = oView.PointToScreen(Point.Round(ptDrop));
				ControlsUi.Invoke(oView, "OnDragDrop", new DragEventArgs(new DataObject(oItem), 0, ptScreen.X, ptScreen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
				// The dropped tile is the only untagged object in the tiles layer.
				CDrawObjLibraryItem oTile = Assert.IsType<CDrawObjLibraryItem>(oTiles.p_liObjects.Single(o => o.p_sTag == null));
				Assert.True(oTile.p_rcBoundingBoxExact.Contains(10600, 10600));
				Assert.Equal(Color.Blue.ToArgb(), CImageManager.GetInstance().GetOriginalSizeBitmap(oItem.p_sItemPath).GetPixel(1, 1).ToArgb());

				// Click selects, a drag moves, a rubber band around it selects it again
				oTiles.Select(new System.Collections.Generic.List<CDrawObjBase>());
				// The centre of the 300x200 tile.
				PointF ptTile = DocToView(oView, oTile.p_rcBoundingBoxExact.X + 150, oTile.p_rcBoundingBoxExact.Y + 100);
				ControlsUi.Mouse(oView, "OnMouseDown", MouseButtons.Left, ptTile.X, ptTile.Y);
				Assert.Same(oTile, oTiles.p_liSelectedObjects.Single());
				ControlsUi.Mouse(oView, "OnMouseMove", MouseButtons.Left, ptTile.X + 30, ptTile.Y + 15);
				ControlsUi.Mouse(oView, "OnMouseUp", MouseButtons.Left, ptTile.X + 30, ptTile.Y + 15);
				// After a 30-pixel drag, the tile centre lies under the cursor within 2 document
				// units.
				Assert.InRange(oTile.p_rcBoundingBoxExact.X + 150, DocToDoc(oView, ptTile.X + 30) - 2, DocToDoc(oView, ptTile.X + 30) + 2);

				oTiles.Select(new System.Collections.Generic.List<CDrawObjBase>());
				RectangleF rcTile = oTile.p_rcBoundingBoxExact;
				PointF pt1 = DocToView(oView, rcTile.Left - 50, rcTile.Top - 50), pt2 = DocToView(oView, rcTile.Right + 50, rcTile.Bottom + 50);
				// The press starts outside the tile, so it opens a rubber band instead of a drag.
				ControlsUi.Mouse(oView, "OnMouseDown", MouseButtons.Left, pt1.X, pt1.Y);
				ControlsUi.Mouse(oView, "OnMouseMove", MouseButtons.Left, (pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
				ControlsUi.Mouse(oView, "OnMouseMove", MouseButtons.Left, pt2.X, pt2.Y);
				ControlsUi.Mouse(oView, "OnMouseUp", MouseButtons.Left, pt2.X, pt2.Y);
				Assert.Same(oTile, oTiles.p_liSelectedObjects.Single());

				// Delete removes the selection
				ControlsUi.Invoke(oView, "OnKeyDown", new KeyEventArgs(Keys.Delete));
				// Delete marks the object as deleted and leaves it in p_liObjects.
				Assert.True(oTile.p_bDeleted);
				Assert.Empty(oTiles.p_liSelectedObjects);
			}
			finally
			{
				CAppSettings.GetInstance().p_sFolder_LibraryTiles = sTilesFolder;
			}
		}

		private static float DocToDoc(DrawingView i_oView, float i_fViewX)
		{
			// This is the inverse of DocToView for x. At 100 % with no scroll, view x 300 gives
			// 1000.
			return (i_fViewX - i_oView.AutoScrollPosition.X) / (0.3f * i_oView.p_nZoomLevel_Percentage / 100f);
		}
	}
}
