/*
 * Opens the room settings, wall label, shape, 3D view, image saving, selection, message box and 3D
 * object browser forms one at a time and works them through their own controls, then checks the
 * room document, the files written or the settings. Room builds the shared starting point: a new
 * 1400 x 1800 x 2200 room with four blue tiles on the selected plane. Modal dialogs that an action
 * opens are handled by OnDialog, whose timer runs inside the dialog's own message loop, and SaveAs
 * fills in a file dialog found through All. Tests that change an application setting put it back
 * in a finally block, and the settings files are restored when the test class is disposed. Private
 * controls are reached by field name through Get.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Forms;
using Xunit;

namespace MelmeNia.Tests
{
	/// <summary>
	/// The room, 3D, image and selection dialogs doing their jobs under Xvfb, each through its own
	/// controls; the settings files they write are put back afterwards.
	/// </summary>
	public class RoomAndBrowserFormsTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test and disposes it afterwards, so the settings
		/// files are saved and restored around every test.
		/// </summary>
		private readonly SavedSettingsFiles m_oSettings = new SavedSettingsFiles();

		public void Dispose()
		{
			m_oSettings.Dispose();
		}

		private static T Get<T>(object i_oForm, string i_sField) { return ControlsUi.Field<T>(i_oForm, i_sField); }

		// The room of a new project (1400 x 1800 x 2200) with four blue tiles on wall 0, which is selected.
		private static CRoomDocument Room()
		{
			CRoomSettings oSettings = new CRoomSettings();
			oSettings.SetRoomSize(1400f, 1800f, 2200f);
			CRoomDocument oDoc = new CRoomDocument();
			oDoc.ApplyRoomSettings(oSettings);
			oDoc.p_oDrawingDoc.ResetState();
			// A 30 x 20 solid blue PNG in a fresh folder, used as the image of every tile.
			string sTile = Path.Combine(ControlsUi.NewFolder("melmenia-formsb-"), "blue.png");
			using (Bitmap oBitmap = new Bitmap(30, 20))
			{
				using (Graphics g = Graphics.FromImage(oBitmap)) g.Clear(Color.Blue);
				oBitmap.Save(sTile, ImageFormat.Png);
			}
			CDrawingLayer oLayer = oDoc.GetTilesLayer(oDoc.p_oDrawingDoc.p_oSelectedDrawing);
			// The tiles are placed from the corner of the plane's frame object.
			PointF pt = oDoc.GetFrameObject(oLayer).p_rcBoundingBox.Location;
			// Tiles of 300 mm width stepped by 310 mm leave 10 mm between neighbours, all 1000 mm
			// up from the frame's corner.
			for (int i = 0; i < 4; i++)
				oLayer.AddDrawObj_LibraryItem(new CLibraryItem(CLibraryItem.EItemType.eTile, true, "blue.png", sTile) { p_szSize = new SizeF(300, 200) },
					new PointF(pt.X + 310 * i, pt.Y + 1000), 3f, Color.Gray);
			return oDoc;
		}

		/// <summary>Runs i_delAction; each modal dialog it opens is handed once to i_delOnDialog.</summary>
		private static void OnDialog(Action<Form> i_delOnDialog, Action i_delAction)
		{
			// Forms already open before the action are never passed to the handler.
			List<Form> liSeen = new List<Form>(Application.OpenForms.Cast<Form>());
			// A Windows Forms timer ticks on the UI thread, and its ticks still arrive while the
			// modal dialog runs its own message loop; the using block stops it once the action
			// returns.
			using (Timer oTimer = new Timer { Interval = 200 })
			{
				oTimer.Tick += (s, e) =>
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
						if (f.Modal && !liSeen.Contains(f))
						{
							// The dialog is recorded before the handler runs, so a dialog still
							// open at the next tick is not handled twice.
							liSeen.Add(f);
							i_delOnDialog(f);
						}
				};
				oTimer.Start();
				i_delAction();
			}
		}

		/// <summary>Types i_sFile into a file dialog and presses its Save button.</summary>
		private static void SaveAs(Form i_oDialog, string i_sFile)
		{
			// The file name box is the first visible editable combo box of the dialog.
			All(i_oDialog).OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = i_sFile;
			All(i_oDialog).OfType<Button>().First(b => b.Visible && b.Text.Replace("&", "") == "Save").PerformClick();
		}

		/// <summary>
		/// Yields every control below the parent, each before its own children.
		/// </summary>
		private static IEnumerable<Control> All(Control i_oParent)
		{
			foreach (Control c in i_oParent.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}

		private class StatusBar : IStatusTextProvider
		{
			public string m_sText;
			/// <summary>
			/// Keeps only the last text set, which the selection test checks.
			/// </summary>
			public void SetStatusText(string i_sText) { m_sText = i_sText; }
		}

		[Fact]
		public void MessageBoxForm_ShowsEachMessageOnce_UntilItsOkClosesIt()
		{
			using (Form oParent = ControlsUi.Host(new Panel()))
			{
				Func<MessageBoxForm[]> fnShown = () => Application.OpenForms.OfType<MessageBoxForm>().Where(f => f.Visible).ToArray();
				MessageBoxForm.ShowMessage(oParent, "Title", "Room too big");
				// The same message shown twice while the first is open yields a single visible
				// form.
				MessageBoxForm.ShowMessage(oParent, "Title", "Room too big");
				Application.DoEvents();
				MessageBoxForm oShown = fnShown().Single();
				Assert.Equal("Title", oShown.Text);

				Get<Button>(oShown, "m_oOkButton").PerformClick();
				Application.DoEvents();
				Assert.Empty(fnShown());
				// After OK closed the form, the same message shows again.
				MessageBoxForm.ShowMessage(oParent, "Title", "Room too big");
				fnShown().Single().Close();
			}
		}

		[Fact]
		public void NewItemForm_AnswersObjectBrowserFormsNewFolder_WithTheTrimmedValidName()
		{
			string sLibrary = ControlsUi.NewFolder("melmenia-obj3d-");
			string sOld = CAppSettings.GetInstance().p_sFolder_LibraryObjects3D;
			CAppSettings.GetInstance().p_sFolder_LibraryObjects3D = sLibrary;
			bool bOkForBadName = true;
			try
			{
				using (ObjectBrowserForm oBrowser = new ObjectBrowserForm())
				{
					oBrowser.Show();
					Application.DoEvents();
					OnDialog(f =>
					{
						NewItemForm oForm = (NewItemForm)f;
						TextBox oText = Get<TextBox>(oForm, "m_oTextBox");
						Button oOk = Get<Button>(oForm, "m_oOkButton");
						// A slash makes the name invalid, so OK is read while disabled.
						oText.Text = "a/b";
						bOkForBadName = oOk.Enabled;
						// The spaces around the name are trimmed off, giving a folder named
						// Chairs.
						oText.Text = "  Chairs ";
						oOk.PerformClick();
					}, () => Get<ToolStripButton>(oBrowser, "toolStripButton_NewFolder").PerformClick());
					oBrowser.Close();
				}
			}
			finally
			{
				CAppSettings.GetInstance().p_sFolder_LibraryObjects3D = sOld;
			}
			Assert.False(bOkForBadName);
			Assert.True(Directory.Exists(Path.Combine(sLibrary, "Chairs")));
		}

		[Fact]
		public void ObjectBrowserForm_PreviewsTheChosenModel_AndDeletesIt()
		{
			string sCube = OpenGLTests.WriteCube();
			string sOld = CAppSettings.GetInstance().p_sFolder_LibraryObjects3D;
			CAppSettings.GetInstance().p_sFolder_LibraryObjects3D = Path.GetDirectoryName(sCube);
			try
			{
				// Choose mode opens on the given model, previews it and hands it back
				using (ObjectBrowserForm oForm = new ObjectBrowserForm(true, sCube))
				{
					oForm.Show();
					Application.DoEvents();
					ObjectView3D oView = Get<ObjectView3D>(oForm, "m_obj3DView");
					oView.ZoomOut(); oView.ZoomOut(); oView.ZoomOut(); oView.ZoomOut();
					using (Bitmap bmpFrame = (Bitmap)ControlsUi.Invoke(oView, "CaptureFrame"))
					{
						Color colCentre = bmpFrame.GetPixel(bmpFrame.Width / 2, bmpFrame.Height / 2);
						// The centre of the frame shows the red material of the cube, and the
						// corner pixel differs from it.
						Assert.True(colCentre.R > 100 && colCentre.G < 40, colCentre.ToString());
						Assert.NotEqual(colCentre, bmpFrame.GetPixel(2, 2));
					}
					// Help opens its page and leaves the browser open
					Assert.True(ControlsUi.Answering(DialogResult.Cancel, () => Get<Button>(oForm, "button_Help").PerformClick()));
					// Help leaves the form open with no dialog result set.
					Assert.Equal(DialogResult.None, oForm.DialogResult);
					Get<Button>(oForm, "button_Accept").PerformClick();
					Assert.Equal(DialogResult.OK, oForm.DialogResult);
					// The library folder keeps its trailing backslash (file APIs map it under Mono)
					Assert.Equal(sCube, oForm.p_sSelectedObjectPath.Replace("\\/", "/"));
				}
				// Managing: the selected model is deleted once the user says yes
				using (ObjectBrowserForm oForm = new ObjectBrowserForm(false, sCube))
				{
					oForm.Show();
					Application.DoEvents();
					// Yes answers the confirmation the delete button asks for.
					ControlsUi.Answering(DialogResult.Yes, () => Get<ToolStripButton>(oForm, "toolStripButton_Delete").PerformClick());
					oForm.Close();
				}
				Assert.False(File.Exists(sCube));
			}
			finally
			{
				CAppSettings.GetInstance().p_sFolder_LibraryObjects3D = sOld;
			}
		}

		[Fact]
		public void RoomSettingsForm_KeepsTheDemoLimits_ThenResizesTheRoom()
		{
			CRoomDocument oDoc = Room();
			using (RoomSettingsForm oForm = new RoomSettingsForm(false, oDoc))
			{
				oForm.Show();
				Application.DoEvents();
				NumericUpDownEx oWidth = Get<NumericUpDownEx>(oForm, "m_nudRoomWidth"), oLength = Get<NumericUpDownEx>(oForm, "m_nudRoomLength");
				Button oOk = Get<Button>(oForm, "m_btnOK");
				// Over the demo limit: a message, the width is cut back and the dialog stays open
				oWidth.p_fValue = 200f;
				oOk.PerformClick();
				Assert.Equal(140f, oWidth.p_fValue);
				Assert.True(oForm.Visible);
				// Closes any message boxes the refusal left open before the next click.
				foreach (MessageBoxForm f in Application.OpenForms.OfType<MessageBoxForm>().ToArray())
					f.Close();

				oWidth.p_fValue = 120f;
				oLength.p_fValue = 150f;
				Get<ColorPickerEx>(oForm, "m_cplFloorColor").p_colColor = Color.Yellow;
				// The room holds tiles, so the user confirms the change of shape
				ControlsUi.Answering(DialogResult.Yes, oOk.PerformClick);
				Assert.Equal(DialogResult.OK, oForm.DialogResult);
				// The form only returns its settings; the test applies them to the document
				// itself.
				oDoc.ApplyRoomSettings(oForm.p_oRoomSettings);
			}
			Assert.Equal(new SizeF(1200, 1500), oDoc.GetFloor().p_szDrawingSize);
			Assert.Equal(Color.Yellow.ToArgb(), oDoc.p_oRoomSettings.p_colFloorColor.ToArgb());
		}

		[Fact]
		public void RoomSettingsWallLabelsForm_NamesTheWalls_OfTheRoom()
		{
			CRoomDocument oDoc = Room();
			CRoomSettings oSettings = oDoc.p_oRoomSettings.CloneRoomSettings();
			using (RoomSettingsWallLabelsForm oForm = new RoomSettingsWallLabelsForm(oSettings))
			{
				oForm.Show();
				DataGridView oGrid = Get<DataGridView>(oForm, "m_dgvLabels");
				// One row for each of the room's four walls.
				Assert.Equal(4, oGrid.Rows.Count);
				// The second column of row 1 holds the label of wall 1.
				oGrid.Rows[1].Cells[1].Value = "Window";
				Get<Button>(oForm, "m_btnOK").PerformClick();
				Assert.Equal(DialogResult.OK, oForm.DialogResult);
			}
			oDoc.ApplyRoomSettings(oSettings);
			Assert.Equal("Window", oDoc.p_oRoomSettings.p_liFloorVertices[1].p_oWall.p_sDrawingLabel);
		}

		[Fact]
		public void RoomSettingsShapeForm_MovesAFloorCorner_WithTheArrowButtons()
		{
			CRoomSettings oSettings = Room().p_oRoomSettings.CloneRoomSettings();
			using (RoomSettingsShapeForm oForm = new RoomSettingsShapeForm(oSettings))
			{
				oForm.Show();
				Application.DoEvents();
				RoomView oView = Get<RoomView>(oForm, "m_oRoomView");
				// Corner 2 is selected by a click at its screen position, converted from its
				// document position.
				IRoomVertex oCorner = oView.p_liVertices[2];
				PointF ptCorner = oCorner.p_ptVertexDocPos;
				PointF pt = (PointF)ControlsUi.Invoke(oView, "DocPosToScreenPos", ptCorner);
				ControlsUi.Mouse(oView, "OnMouseDown", MouseButtons.Left, pt.X, pt.Y);
				ControlsUi.Mouse(oView, "OnMouseUp", MouseButtons.Left, pt.X, pt.Y);
				// With a 10 mm step, two presses of Left move the corner 20 mm towards smaller X.
				Get<RadioButton>(oForm, "m_oRadioButton_10mm").Checked = true;
				Get<Button>(oForm, "m_oButton_Left").PerformClick();
				Get<Button>(oForm, "m_oButton_Left").PerformClick();
				Get<Button>(oForm, "m_oButton_Ok").PerformClick();
				Assert.Equal(DialogResult.OK, oForm.DialogResult);
				Assert.Equal(new PointF(ptCorner.X - 20, ptCorner.Y), ((IRoomVertex)oSettings.p_liFloorVertices[2]).p_ptVertexDocPos);
			}
		}

		[Fact]
		public void RoomView3DForm_ShowsTheTiledRoom_AndSavesAScreenshot()
		{
			CRoomDocument oDoc = Room();
			int nOldMode = CAppSettings.GetInstance().p_nSaveImageMode;
			// Set to 0 for this test and restored in the finally block.
			CAppSettings.GetInstance().p_nSaveImageMode = 0;
			string sFile = Path.Combine(ControlsUi.NewFolder("melmenia-3d-"), "room.png");
			try
			{
				using (RoomView3DForm oForm = new RoomView3DForm(oDoc))
				{
					oForm.Show();
					Application.DoEvents();
					// The screenshot button opens a file dialog, which SaveAs answers with the
					// test file.
					OnDialog(f => SaveAs(f, sFile), () => Get<ToolStripButton>(oForm, "m_tsbSaveScreenshot").PerformClick());
					oForm.Close();
				}
			}
			finally
			{
				CAppSettings.GetInstance().p_nSaveImageMode = nOldMode;
			}
			using (Bitmap bmpShot = new Bitmap(sFile))
			{
				// Wall 0 faces the camera with its blue tiles; white background elsewhere
				int nBlue = 0;
				// Samples every fourth pixel in both directions and counts strongly blue ones.
				for (int y = 0; y < bmpShot.Height; y += 4)
					for (int x = 0; x < bmpShot.Width; x += 4)
					{
						Color c = bmpShot.GetPixel(x, y);
						if (c.B > 200 && c.R < 60 && c.G < 60) nBlue++;
					}
				Assert.True(nBlue > 50, nBlue.ToString());
			}
		}

		[Fact]
		public void SaveImageForm_WritesThePlaneAsTheChosenFile()
		{
			CRoomDocument oDoc = Room();
			string sFolder = ControlsUi.NewFolder("melmenia-image-");
			// A name of another type is written as PNG, not dropped
			foreach (string sName in new[] { "wall.png", "wall.gif" })
				using (SaveImageForm oForm = new SaveImageForm(oDoc, EDrawMode.eView))
				{
					oForm.Show();
					Application.DoEvents();
					OnDialog(f => SaveAs(f, Path.Combine(sFolder, sName)), ControlsUi.Field<Button>(oForm, "m_oBtnSave").PerformClick);
					Assert.Equal(DialogResult.OK, oForm.DialogResult);
				}
			foreach (string sName in new[] { "wall.png", "wall.gif" })
				using (Bitmap bmpSaved = new Bitmap(Path.Combine(sFolder, sName)))
				{
					// Both files are PNG, including the one named .gif.
					Assert.Equal(ImageFormat.Png, bmpSaved.RawFormat);
					// The longer side of the written image is 512 pixels.
					Assert.Equal(512, Math.Max(bmpSaved.Width, bmpSaved.Height));
				}
		}

		[Fact]
		public void SelectByCriteriasForm_SelectsTheTilesOfTheCheckedItem_AndSaysSo()
		{
			CRoomDocument oDoc = Room();
			CDrawingLayer oLayer = oDoc.p_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer;
			StatusBar oStatus = new StatusBar();
			using (SelectByCriteriasForm oForm = new SelectByCriteriasForm(oDoc, oStatus))
			{
				oForm.Show();
				Application.DoEvents();
				// The four tiles are all of one kind, so the shapes list shows a single check box.
				All(Get<ListViewEx>(oForm, "m_lvShapes")).OfType<CheckBox>().Single().Checked = true;
				Get<Button>(oForm, "m_btnOk").PerformClick();
				Assert.Equal(DialogResult.OK, oForm.DialogResult);
			}
			// Every tile of the kind checked is selected on the layer.
			Assert.Equal(4, oLayer.p_liSelectedObjects.Count);
			Assert.False(string.IsNullOrEmpty(oStatus.m_sText));
		}
	}
}
