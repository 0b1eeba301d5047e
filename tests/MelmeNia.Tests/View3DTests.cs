/*
 * Tests the OpenGL 3D views by showing each in a 200 x 150 form and reading frames back through
 * test subclasses. ShowCube gives the object view a loaded, scaled cube on a blue background and
 * zooms out. The tests then check sampled pixels against expected colours, or compare frames with
 * SamePicture. The screenshot test fills in the modal save dialog from a WinForms timer, using
 * FindControl to find its controls. The room test sets geometry and textures before showing the
 * view, and sets the static wall switch back after use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MelmeNia.Controls;
using MelmeNia.OpenGL;
using Xunit;

namespace MelmeNia.Tests
{
	/// <summary>
	/// The 3D views in a shown form under Xvfb and Mesa; the frames are read back from OpenGL.
	/// </summary>
	public class View3DTests
	{
		/// <summary>
		/// Each subclass only adds a public Frame method that returns CaptureFrame, so the tests
		/// can capture what was drawn.
		/// </summary>
		class TestObjectView : ObjectView3D { public Bitmap Frame() { return CaptureFrame(); } }
		class TestRoomView : RoomView3D { public Bitmap Frame() { return CaptureFrame(); } }

		/// <summary>
		/// The view fills a 200 x 150 client area, so (100, 75) is the centre pixel. DoEvents lets
		/// the form handle its pending messages before any frame is taken. The caller owns the
		/// returned form and disposes it.
		/// </summary>
		static Form Show(Control i_oView)
		{
			Form oForm = new Form { ClientSize = new Size(200, 150) };
			i_oView.Dock = DockStyle.Fill;
			oForm.Controls.Add(i_oView);
			oForm.Show();
			Application.DoEvents();
			return oForm;
		}

		/// <summary>The cube loaded and scaled as ObjectBrowserForm does, seen from 4 steps back.</summary>
		static TestObjectView ShowCube(out Form o_oForm)
		{
			TestObjectView oView = new TestObjectView();
			o_oForm = Show(oView);
			CObject3D oCube = new CWavefrontObjLoader().Load(OpenGLTests.WriteCube(), false);
			oCube.ScaleToUnit(4f, false);
			oView.SetObjects(new List<CObject3D> { oCube });
			oView.SetBackgroundColor(Color.Blue);
			// Four ZoomOut calls set the starting distance; the reset test repeats them to get the
			// same picture back.
			for (int i = 0; i < 4; i++)
				oView.ZoomOut();
			return oView;
		}

		/// <summary>
		/// Compares only every third pixel in each direction: 67 x 50 = 3350 pixels for a 200 x 150
		/// frame. Sizes are taken from the first bitmap.
		/// </summary>
		static bool SamePicture(Bitmap i_bmpA, Bitmap i_bmpB)
		{
			for (int y = 0; y < i_bmpA.Height; y += 3)
				for (int x = 0; x < i_bmpA.Width; x += 3)
					if (i_bmpA.GetPixel(x, y) != i_bmpB.GetPixel(x, y))
						return false;
			return true;
		}

		[Fact]
		public void ObjectView3D_ShowsTheLitModelOnTheBackground_AndHidingEmptiesIt()
		{
			Form oForm;
			TestObjectView oView = ShowCube(out oForm);
			using (oForm)
			{
				// Once a view is shown, the static maximum texture size must be at least 2048.
				Assert.True(BaseGLControl.sp_nMaxTextureSize >= 2048);
				Bitmap bmpLit = oView.Frame();
				Color colLit = bmpLit.GetPixel(100, 75);
				Assert.True(colLit.R > 140 && colLit.G < 40 && colLit.B < 40, colLit.ToString());
				Assert.Equal(Color.FromArgb(0, 0, 255), bmpLit.GetPixel(3, 3));

				// Unlit, the face takes its plain diffuse colour
				oView.SetLightning(false);
				Color colUnlit = oView.Frame().GetPixel(100, 75);
				// With lighting off, the red channel must be within 1 of 128.
				Assert.True(Math.Abs(colUnlit.R - 128) <= 1 && colUnlit.G == 0 && colUnlit.B == 0, colUnlit.ToString());

				oView.SetObjectsVisibility(false);
				Bitmap bmpEmpty = oView.Frame();
				for (int y = 0; y < 150; y += 5)
					for (int x = 0; x < 200; x += 5)
						Assert.Equal(Color.FromArgb(0, 0, 255), bmpEmpty.GetPixel(x, y));
			}
		}

		[Fact]
		public void ObjectView3D_CameraButtonsChangeThePicture_AndResetRestoresIt()
		{
			Form oForm;
			TestObjectView oView = ShowCube(out oForm);
			using (oForm)
			{
				Bitmap bmpStart = oView.Frame();
				// Each move is compared with the frame taken just before it, so the moves add up.
				// The method name in the message names the move that failed.
				foreach (Action delMove in new Action[] { oView.ZoomIn, oView.ZoomOut, oView.RotateLeft, oView.RotateRight, oView.RotateUp, oView.RotateDown })
				{
					Bitmap bmpBefore = oView.Frame();
					delMove();
					Assert.False(SamePicture(bmpBefore, oView.Frame()), delMove.Method.Name);
				}
				// Reset followed by the same four zoom-outs must give the starting frame on the
				// sampled grid.
				oView.ResetCamera();
				for (int i = 0; i < 4; i++)
					oView.ZoomOut();
				Assert.True(SamePicture(bmpStart, oView.Frame()));
			}
		}

		[Fact]
		public void SaveScreenshot_WritesTheDrawnFrameWithTheCustomizersDrawing_ToTheFileChosen()
		{
			Form oForm;
			TestObjectView oView = ShowCube(out oForm);
			using (oForm)
			{
				string sFile = Path.Combine(Path.GetTempPath(), "melmenia-shot-" + Path.GetRandomFileName() + ".png");
				Bitmap bmpFrame = oView.Frame();
				// SaveScreenshot shows a modal dialog and waits. This timer ticks inside that
				// dialog's message loop and treats the first open form other than the test form as
				// the dialog. It stops before acting, so it acts only once.
				Timer oTimer = new Timer { Interval = 200 };
				// Types the file name into the save dialog and presses its Save button.
				oTimer.Tick += (o, e) =>
				{
					foreach (Form oDialog in Application.OpenForms)
					{
						if (oDialog == oForm)
							continue;
						oTimer.Stop();
						try
						{
							// With null text, FindControl returns the first visible ComboBox whose
							// style is DropDown.
							FindControl<ComboBox>(oDialog, null).Text = sFile;   // the editable one: the file name
							FindControl<Button>(oDialog, "Save").PerformClick();
						}
						catch (NullReferenceException)
						{
							// Closing the dialog without saving leaves no file, so new
							// Bitmap(sFile) throws instead of the test hanging.
							oDialog.Close();   // fails the test instead of waiting
						}
						return;
					}
				};
				oTimer.Start();

				oView.p_eSaveImageMode = BaseView3D.ESaveImageMode.FILE;
				// The customizer draws a 10 x 10 lime square in the bottom-left corner; on a
				// 150-high image, (5, 145) is inside it.
				oView.SaveScreenshot((oGraphics, szImage) => oGraphics.FillRectangle(Brushes.Lime, 0, szImage.Height - 10, 10, 10));
				oTimer.Dispose();

				using (Bitmap bmpSaved = new Bitmap(sFile))
				{
					Assert.Equal(bmpFrame.Size, bmpSaved.Size);
					Assert.Equal(bmpFrame.GetPixel(100, 75), bmpSaved.GetPixel(100, 75));
					Assert.Equal(bmpFrame.GetPixel(190, 140), bmpSaved.GetPixel(190, 140));
					Assert.Equal(Color.FromArgb(0, 255, 0), bmpSaved.GetPixel(5, 145));
				}
			}
		}

		/// <summary>
		/// Searches depth first, going into each child before its next sibling, and returns null if
		/// nothing matches. Text is compared with ampersands removed, so "&amp;Save" matches
		/// "Save".
		/// </summary>
		static T FindControl<T>(Control i_oParent, string i_sText) where T : Control
		{
			foreach (Control oChild in i_oParent.Controls)
			{
				if (oChild is T && oChild.Visible && (i_sText != null ? oChild.Text.Replace("&", "") == i_sText
					: (oChild as ComboBox).DropDownStyle == ComboBoxStyle.DropDown))
					return (T)oChild;
				T oFound = FindControl<T>(oChild, i_sText);
				if (oFound != null)
					return oFound;
			}
			return null;
		}

		/// <summary>
		/// The bitmap is 64 x 32, and the area outside the 48 x 16 drawing stays black.
		/// </summary>
		static Bitmap Texture(Color i_colColor)
		{
			// The drawing fills the top-left 48 x 16 pixels, with a white mark at its top-left corner.
			Bitmap bmpTexture = new Bitmap(64, 32);
			using (Graphics oGraphics = Graphics.FromImage(bmpTexture))
			{
				oGraphics.Clear(Color.Black);
				oGraphics.FillRectangle(new SolidBrush(i_colColor), 0, 0, 48, 16);
				oGraphics.FillRectangle(Brushes.White, 0, 0, 8, 4);
			}
			return bmpTexture;
		}

		[Fact]
		public void RoomView3D_ShowsTheTexturedFloorAndWalls_AsRoomView3DFormSetsThem()
		{
			TestRoomView oView = new TestRoomView();
			// A 4 x 4 floor centred on the origin, 2 high, as RoomView3DForm.LoadData scales a room.
			oView.p_arrFloorVertices = new[] { new PointF(-2, -2), new PointF(2, -2), new PointF(2, 2), new PointF(-2, 2) };
			oView.p_fFloorLevel = -1f;
			oView.p_fWallHeight = 2f;
			oView.p_bmpFloorTexture = Texture(Color.Lime);
			oView.p_szFloorTextureSize = new SizeF(0.75f, 0.5f);
			// All four walls share this one shape: 4 wide and 2 high, given in the wall's own
			// plane.
			PointF[] arrWall = { new PointF(0, 2), new PointF(4, 2), new PointF(4, 0), new PointF(0, 0) };
			oView.p_liWallsVertices = new List<PointF[]> { arrWall, arrWall, arrWall, arrWall };
			oView.p_arrWallTextures = new[] { Texture(Color.Red), Texture(Color.Blue), Texture(Color.Yellow), Texture(Color.Magenta) };
			oView.p_arrWallTextureSizes = new[] { new SizeF(0.75f, 0.5f), new SizeF(0.75f, 0.5f), new SizeF(0.75f, 0.5f), new SizeF(0.75f, 0.5f) };
			using (Form oForm = Show(oView))
			{
				oView.SetBackgroundColor(Color.Black);
				oView.SetLightning(false);
				Bitmap bmpRoom = oView.Frame();
				// Wall 0 stands on the far edge (-2, -2) -> (2, -2), facing the camera; the wall
				// nearest the camera faces away and is not drawn.
				Assert.Equal(Color.FromArgb(255, 0, 0), bmpRoom.GetPixel(100, 75));
				// Its drawing's top-left corner is at the wall's start, up left.
				Assert.Equal(Color.FromArgb(255, 255, 255), bmpRoom.GetPixel(54, 54));
				// Below the centre is the lime floor, to the left is wall 3 (magenta), to the
				// right is wall 1 (blue), and above the walls is the black background.
				Assert.Equal(Color.FromArgb(0, 255, 0), bmpRoom.GetPixel(100, 125));
				Assert.Equal(Color.FromArgb(255, 0, 255), bmpRoom.GetPixel(15, 75));
				Assert.Equal(Color.FromArgb(0, 0, 255), bmpRoom.GetPixel(185, 75));
				Assert.Equal(Color.FromArgb(0, 0, 0), bmpRoom.GetPixel(100, 5));

				// The switch is static and shared by every RoomView3D. It is set back before the
				// asserts, so a failing assert cannot leave the walls hidden.
				RoomView3D.sp_aux_bDisplayWalls = false;
				Bitmap bmpFloorOnly = oView.Frame();
				RoomView3D.sp_aux_bDisplayWalls = true;
				Assert.Equal(Color.FromArgb(0, 0, 0), bmpFloorOnly.GetPixel(100, 75));
				Assert.Equal(Color.FromArgb(0, 255, 0), bmpFloorOnly.GetPixel(100, 125));
			}
		}
	}
}
