/*
 * Lets the user pick a color from anywhere on the primary screen by pressing this button and
 * dragging the pointer off it. Mouse-down freezes a bitmap of the primary screen and swaps in the
 * dropper cursor. Each move outside the button reads the pixel under the pointer from that bitmap
 * and passes it to the handler set with SetColorCaptureHandler. Mouse-up releases the bitmap and
 * restores the default cursor. The flag and bitmap fields carry this state across the three
 * handlers.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using MelmeNia.Resources;
using MelmeNia.Core;

namespace MelmeNia.Controls
{
	public class EyedropperButton : Button
	{
		#region Private Variables

		/// <summary>
		/// Loaded once when the type is first used and shared by every instance.
		/// </summary>
		private static System.Windows.Forms.Cursor m_curDropper = ResourceManagerEx.GetCursor(ResourceManagerEx.ECursorType.eEyedropper);

		private bool m_bCaptureScreenSnapshot;
		private Bitmap m_bmpScreenSnapshot;
		private Point m_ptMouseLocation;
		private DColorCaptureHandler m_delColorCaptureHandler;

		#endregion

		#region Delegates
				
		public delegate void DColorCaptureHandler (Color i_colColor);

		#endregion

		#region Public Setters

		public void SetColorCaptureHandler(DColorCaptureHandler i_delColorCaptureHandler)
		{
			this.m_delColorCaptureHandler = i_delColorCaptureHandler;
		}

		#endregion

		#region Event Handlers

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			this.m_bCaptureScreenSnapshot = true;
			this.Cursor = m_curDropper;
			// The snapshot is taken once per press, so colors sampled during the drag come from
			// the screen as it looked at mouse-down; if capture fails this is null and moves
			// sample nothing.
			this.m_bmpScreenSnapshot = this.CaptureScreenSnapshot();
			this.m_ptMouseLocation = GetCursorPosition();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (m_bCaptureScreenSnapshot && m_bmpScreenSnapshot != null)
			{
				this.m_ptMouseLocation = GetCursorPosition();

				// e.X and e.Y are relative to the button, so this only samples once the pointer is
				// off the control; the edges count as inside, e.g. on an 80-pixel-wide button e.X
				// of 80 is ignored and 81 samples.
				if (e.X < 0 || e.X > this.Size.Width
					|| e.Y < 0 || e.Y > this.Size.Height)
				{
					// The cursor position is in screen coordinates and is used directly as the
					// pixel index, because the snapshot was drawn at the bitmap's origin;
					// positions outside the bitmap are skipped so GetPixel is never asked for a
					// missing pixel.
					if (this.m_ptMouseLocation.X >= 0 && this.m_ptMouseLocation.X < m_bmpScreenSnapshot.Width
						&& this.m_ptMouseLocation.Y >= 0 && this.m_ptMouseLocation.Y < m_bmpScreenSnapshot.Height)
					{
						Color m_col = m_bmpScreenSnapshot.GetPixel(this.m_ptMouseLocation.X, this.m_ptMouseLocation.Y);

						if (this.m_delColorCaptureHandler != null)
							this.m_delColorCaptureHandler(m_col);
					}
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			m_bCaptureScreenSnapshot = false;

			if (m_bmpScreenSnapshot != null)
			{
				this.m_bmpScreenSnapshot.Dispose();
				this.m_bmpScreenSnapshot = null;
			}

			this.Cursor = Cursors.Default;
		}

		#endregion

		#region Private Methods

		private void InitializeControlRenderProperties()
		{
			this.Text = String.Empty;
			this.FlatStyle = FlatStyle.Standard;
		}

		private Bitmap CaptureScreenSnapshot()
		{
			Bitmap bmpSnapshot = null;

			try
			{
				//Take the Main Screen
				Rectangle rct = Screen.PrimaryScreen.Bounds;

				//Create a bitmap the size of the screen.
				bmpSnapshot = new Bitmap(rct.Width, rct.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				//Draw the snapshot from the Coordinates
				using (Graphics g = Graphics.FromImage(bmpSnapshot))
				{
					g.CopyFromScreen(Screen.PrimaryScreen.Bounds.X, Screen.PrimaryScreen.Bounds.Y, 0, 0, Screen.PrimaryScreen.Bounds.Size, CopyPixelOperation.SourceCopy);
				}

				return bmpSnapshot;
			}
			catch (Exception e)
			{
				LogEx.Log(e.ToString());
			}

			return null;
		}

		private static Point GetCursorPosition()
		{
			return Control.MousePosition;
		}

		#endregion
	}
}
