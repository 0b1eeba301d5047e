/*
 * Drives the single main window through its own menus, drag-and-drop handler and public save, open
 * and report methods, checking its title, status bar and document afterwards. WithMainForm wraps
 * each test: it saves the settings files first, shows the window, runs the test, then marks the
 * document unmodified, closes and disposes the window and restores the settings files last.
 * Private fields such as m_oRoomDocument are read by name through ControlsUi.Field, and the
 * document is read again after each open because opening puts a new document object in its place.
 * DropTile is the usual way to give the room content, a 300 x 200 tile in the middle of the plan.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Forms;
using MelmeNia.Logic;
using MelmeNia.Resources;
using Xunit;

namespace MelmeNia.Tests
{
	/// <summary>
	/// Each test runs against one window fetched through MainForm.GetInstance, so the tests share
	/// that window's settings and clipboard.
	/// </summary>
	public class MainFormTests
	{
		/// <summary>A room document as a newer version of the program writes it: format 2.</summary>
		[Serializable]
		private class NewerRoomDocument : ISerializable
		{
			/// <summary>
			/// Writes only a format number, 2, into a buffer, so the stream carries nothing a
			/// reader of that format could use beyond its version.
			/// </summary>
			public void GetObjectData(SerializationInfo i_oInfo, StreamingContext i_oContext)
			{
				// Records the stream's type as CRoomDocument, so deserialising the file goes
				// through CRoomDocument's own reading code, not this test class.
				i_oInfo.SetType(typeof(CRoomDocument));
				FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();
				oWriter.Write(2);
				// The buffer goes in under the entry name CRoomDocument.
				oWriter.AddBufferToSerializationInfo(i_oInfo, "CRoomDocument");
			}
		}

		/// <summary>
		/// Runs i_delTest on the shown main window, then closes it and puts back the recent-files
		/// entries that the window wrote into the GUI settings.
		/// </summary>
		private static void WithMainForm(Action<MainForm> i_delTest)
		{
			// Created before the window so that the recent-files entries the window writes can be
			// put back when it is disposed at the end.
			SavedSettingsFiles oSettings = new SavedSettingsFiles();
			MainForm oForm = MainForm.GetInstance();
			try
			{
				oForm.Show();
				// Lets the messages queued by Show run before the test touches the controls.
				Application.DoEvents();
				i_delTest(oForm);
			}
			finally
			{
				// Cleared before Close so that the window closes with its document counted as
				// unmodified.
				Document(oForm).p_oDrawingDoc.p_bModified = false;
				oForm.Close();
				oForm.Dispose();
				// Disposed only after the window has closed, so whatever the window wrote on
				// closing is also put back.
				oSettings.Dispose();
			}
		}

		private static CRoomDocument Document(MainForm i_oForm)
		{
			// Read anew on each call: after an open the field holds a different document, as the
			// recent-files test checks with NotSame.
			return ControlsUi.Field<CRoomDocument>(i_oForm, "m_oRoomDocument");
		}

		private static CDrawingLayer TilesLayer(MainForm i_oForm)
		{
			CRoomDocument oDoc = Document(i_oForm);
			// The tiles layer of whichever plane is selected at the time of the call.
			return oDoc.GetTilesLayer(oDoc.p_oDrawingDoc.p_oSelectedDrawing);
		}

		private static void Click(MainForm i_oForm, string i_sMenu, string i_sItem)
		{
			// Ampersands are removed because they mark access keys in menu texts; Single throws
			// unless exactly one menu and one item carry the name.
			ToolStripMenuItem oMenu = i_oForm.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text.Replace("&", "") == i_sMenu);
			oMenu.DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text.Replace("&", "") == i_sItem).PerformClick();
		}

		/// <summary>Drops a library tile in the middle of the plan, as LibraryBrowser hands it on.</summary>
		private static void DropTile(MainForm i_oForm)
		{
			DrawingView oView = ControlsUi.Field<DrawingView>(i_oForm, "m_oDrawingView");
			// The size is in millimetres, and the path lies under the relative tiles folder, as a
			// tile coming from the library browser would.
			CLibraryItem oItem = new CLibraryItem(CLibraryItem.EItemType.eTile, true, "tile.png", CAppSettings.def_sRelativeFolder_LibraryTiles + "tile.png") { p_szSize = new SizeF(300, 200) };
			// DragEventArgs carries screen coordinates, so the centre of the view is converted
			// before the call.
			Point ptScreen = oView.PointToScreen(new Point(oView.Width / 2, oView.Height / 2));
			ControlsUi.Invoke(oView, "OnDragDrop", new DragEventArgs(new DataObject(oItem), 0, ptScreen.X, ptScreen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
		}

		[Fact]
		public void MainForm_DroppedTile_MarksTitle_EditMenuDeletesUndoesRedoes()
		{
			WithMainForm(oForm =>
			{
				Assert.StartsWith("Untitled - ", oForm.Text);
				Assert.EndsWith("Demo mode", oForm.Text);
				// A layer strip selects its layer on clicks past its first 28 pixels: the visibility box fits in them
				foreach (string sStrip in new[] { "m_tsTilesLayer", "m_tsObjectsLayer" })
					Assert.InRange(ControlsUi.Field<LayerToolStrip>(oForm, sStrip).Items[0].Bounds.Right, 1, 28);
				CRoomDocument oDoc = Document(oForm);
				CDrawingLayer oTiles = TilesLayer(oForm);

				// Paste with nothing copied and Properties with nothing selected do nothing
				Clipboard.Clear();
				Click(oForm, "Edit", "Paste");
				// A false answer means no dialog came up to be cancelled, so Properties did
				// nothing with no selection.
				Assert.False(ControlsUi.Answering(DialogResult.Cancel, () => Click(oForm, "Edit", "Properties...")));
				Assert.Equal(0, oDoc.GetObjectsCount(oTiles));

				DropTile(oForm);
				Assert.Equal(1, oDoc.GetObjectsCount(oTiles));
				// The asterisk after the name marks the document as modified once the tile lands.
				Assert.StartsWith("Untitled* - ", oForm.Text);

				// Delete acts on the selection, so every library-item object of the tiles layer is
				// selected first.
				oTiles.Select(oTiles.p_liObjects.OfType<CDrawObjLibraryItem>().Cast<CDrawObjBase>().ToList());
				Click(oForm, "Edit", "Delete");
				Assert.Equal(0, oDoc.GetObjectsCount(oTiles));
				// Undo brings the deleted tile back and Redo removes it again, counted on the same
				// layer object.
				Click(oForm, "Edit", "Undo");
				Assert.Equal(1, oDoc.GetObjectsCount(oTiles));
				Click(oForm, "Edit", "Redo");
				Assert.Equal(0, oDoc.GetObjectsCount(oTiles));
			});
		}

		[Fact]
		public void MainForm_TileDroppedOnAPlaneWithAJointColour_DrawsItsJointBandInThatColour()
		{
			WithMainForm(oForm =>
			{
				CRoomDocument oDoc = Document(oForm);
				// The settings are cloned and changed, then applied as a whole, so the document
				// sees one change.
				CRoomSettings oSettings = oDoc.p_oRoomSettings.CloneRoomSettings();
				oSettings.p_colWallJointColor = Color.Lime;
				oDoc.ApplyRoomSettings(oSettings);
				DropTile(oForm);

				// The tile drawn at 1 px a mm: its joint band lies between its face and its outline
				CDrawObjLibraryItem oTile = TilesLayer(oForm).p_liObjects.OfType<CDrawObjLibraryItem>().Single();
				RectangleF rcTile = oTile.p_rcBoundingBoxExact;
				// The bitmap is 20 pixels larger each way and the transform shifts the tile's
				// corner to (10, 10), leaving a 10-pixel white margin on every side; a 300 x 200
				// tile gives a 320 x 220 bitmap.
				using (Bitmap oBitmap = new Bitmap((int)rcTile.Width + 20, (int)rcTile.Height + 20))
				{
					using (Graphics g = Graphics.FromImage(oBitmap))
					{
						g.Clear(Color.White);
						g.TranslateTransform(10 - rcTile.X, 10 - rcTile.Y);
						oTile.Draw(g, EDrawMode.eImage);
					}
					// Columns 0 to 19 of the middle row cover the left margin and the first 10
					// pixels of the tile, where the lime joint band must show.
					Assert.Contains(Enumerable.Range(0, 20), x => oBitmap.GetPixel(x, oBitmap.Height / 2).ToArgb() == Color.Lime.ToArgb());
				}
			});
		}

		[Fact]
		public void MainForm_LibraryMenuEditsTilesOnly_RenamesTheSelectedTile_KeepingItsProperties()
		{
			string sLibrary = ControlsUi.NewFolder("melmenia-main-lib-");
			// A red item of 300 x 200 whose producer the config records as redMaker, the value
			// checked after the rename.
			FormsUi.Item(sLibrary, "red", Color.Red, 300, 200);
			// A folder entry in the list, used to check that editing ignores folders.
			Directory.CreateDirectory(Path.Combine(sLibrary, "sub"));
			WithMainForm(oForm =>
			{
				CAppSettings.GetInstance().p_sFolder_LibraryTiles = sLibrary;
				// Applying the settings makes the browser list the test library folder.
				ControlsUi.Invoke(oForm, "ApplySettings");
				ListView livList = FormsUi.Field<ListView>(ControlsUi.Field<LibraryBrowser>(oForm, "m_oTilesBrowser"), "livList");
				// Edit acts on tiles only, not on a folder
				livList.Items.Cast<ListViewItem>().Single(li => li.Text == "sub").Selected = true;
				Assert.False(ControlsUi.Answering(DialogResult.Cancel, () => Click(oForm, "Library", "Edit the selected item...")));
				livList.Items.Cast<ListViewItem>().Single(li => li.Text == "red").Selected = true;

				// The rename dialog is answered by typing the new name and pressing its OK button.
				FormsUi.With<NewItemForm>(f => { FormsUi.Field<TextBox>(f, "m_oTextBox").Text = "brick"; FormsUi.Click(f, "m_oOkButton"); },
					() => Click(oForm, "Library", "Rename the selected item..."));
			});
			Assert.True(File.Exists(Path.Combine(sLibrary, "brick.png")));
			// The config keeps a single row whose file name follows the rename and whose producer
			// is unchanged.
			LibraryConfig.LibraryItemRow oRow = CLibraryItemLoader.GetLibraryConfig(sLibrary).LibraryItem.Rows.Cast<LibraryConfig.LibraryItemRow>().Single();
			Assert.Equal("brick.png", oRow.FileName);
			Assert.Equal("redMaker", oRow.Producer);
		}

		[Fact]
		public void MainForm_SavesOpensFromRecentFiles_RefusesNewerVersion()
		{
			string sFolder = ControlsUi.NewFolder("melmenia-main-");
			string sFile = Path.Combine(sFolder, "room.fel"), sNewer = Path.Combine(sFolder, "newer.fel");
			// A file whose format number is above what the program opens, written with the same
			// formatter the document uses.
			using (FileStream oStream = File.Create(sNewer))
				new BinaryFormatter().Serialize(oStream, new NewerRoomDocument());

			WithMainForm(oForm =>
			{
				DropTile(oForm);
				// Saving gives the title the file's name without its extension.
				Assert.True(oForm.SaveDocument(sFile));
				Assert.StartsWith("room - ", oForm.Text);
				CRoomDocument oSaved = Document(oForm);

				// A newer document is refused with its message; the open one stays
				ControlsUi.Answering(DialogResult.OK, () => Assert.False(oForm.OpenDocument(sNewer)));
				Assert.Same(oSaved, Document(oForm));
				string sMessage = ResourceManagerEx.GetString(CRoomDocument.C_RESMNGR_PROJECT_FORMAT_TOONEW);
				Assert.False(string.IsNullOrEmpty(sMessage));
				// The same refusal text is also left in the status label.
				Assert.Equal(sMessage, ControlsUi.Field<ToolStripStatusLabel>(oForm, "m_lblStatus").Text);

				// The recent file opens the saved room again, on its tiles layer
				ToolStripMenuItem oRecent = ControlsUi.Field<ToolStripMenuItem>(oForm, "m_mnuRecentFiles");
				// The saved file is the first entry of the recent-files menu.
				MRUMenuItem oItem = oRecent.DropDownItems.OfType<MRUMenuItem>().First();
				Assert.Equal(sFile, oItem.p_sFilePath);
				oItem.PerformClick();
				CRoomDocument oOpened = Document(oForm);
				Assert.NotSame(oSaved, oOpened);
				CDrawingSet oPlane = oOpened.p_oDrawingDoc.p_oSelectedDrawing;
				// After opening, the selected layer of the selected plane is its tiles layer,
				// holding the one dropped tile.
				Assert.Same(oOpened.GetTilesLayer(oPlane), oPlane.p_oSelectedLayer);
				Assert.Equal(1, oOpened.GetObjectsCount(oPlane.p_oSelectedLayer));
				Assert.StartsWith("room - ", oForm.Text);
			});
		}

		[Fact]
		public void MainForm_RunReport_WritesTilesReportToFile()
		{
			string sFile = Path.Combine(ControlsUi.NewFolder("melmenia-report-"), "tiles.html");
			WithMainForm(oForm =>
			{
				DropTile(oForm);
				CRoomDocument oDoc = Document(oForm);
				bool bDone = false;
				Exception oError = null;
				using (Bitmap bmp = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(bmp))
				{
					// The callback gets the error, or null, and sets bDone; the Graphics stays
					// alive in the using block until the wait ends because the report delegate
					// draws through it.
					oForm.RunReport(w => new CReportTiles(oDoc, w).GetHtmlReport(g), sFile, ex => { oError = ex; bDone = true; });
					// Waits up to 30 seconds while keeping the message loop running, so the
					// report's completion can be handled before the asserts.
					DateTime dtEnd = DateTime.Now.AddSeconds(30);
					while (!bDone && DateTime.Now < dtEnd)
						Application.DoEvents();
				}
				Assert.True(bDone);
				Assert.Null(oError);
				Assert.Contains("<td>tile</td>", File.ReadAllText(sFile));
				// The progress bar is hidden again once the report has finished.
				Assert.False(ControlsUi.Field<ToolStripProgressBar>(oForm, "m_pbProgress").Visible);
			});
		}
	}
}
