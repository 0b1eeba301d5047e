/*
 * Shows a CDrawingDoc on a canvas that can be zoomed and scrolled. Painting scales and offsets the
 * Graphics by the zoom factor and the scroll position, and each mouse, wheel, key and drop event
 * is converted from control pixels to document coordinates with ControlToDoc before it is passed
 * to the document. The zoom factor is static, so all views share it, and it is copied into
 * CDrawObjBase.sp_fZoomLevel_Internal. A zoom change updates the scroll extent, then the scroll
 * position, then repaints and raises p_evZoomLevelChanged. The mouse handlers share button,
 * modifier and position fields: MouseDown chooses between moving objects and net selection,
 * MouseMove draws the selection rectangle or moves objects, and MouseUp finishes the selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;
using MelmeNia.Components;
using MelmeNia.Data;

namespace MelmeNia.Controls
{
	public class DrawingView : System.Windows.Forms.UserControl
	{
		public delegate void DZoomLevelChanged(int i_nZoomLevel_Percentage);
		public delegate DialogResult DEditProperties(CDrawingSet i_oDrawing);

		public delegate void DMousePositionChanged(PointF i_ptMouseDocPosFromOrigin, PointF i_vtMouseRefOffset);

		/// <summary>
		/// Zoom steps for Control+wheel. Each entry pairs with the percentage at the same index in
		/// the next array, with 0.3 as 100%, so 1.5 maps to 100 * 1.5 / 0.3 = 500. GetNextZoomLevel
		/// needs this array in ascending order.
		/// </summary>
		private static readonly float[]	s_arrZoomLevels		= { 0.03f, 0.075f, 0.15f, 0.225f, 0.3f, 0.45f, 0.6f, 1.5f, 3.0f, 4.5f, 6.0f, 15.0f };
		/// <summary>
		/// Steps for ZoomIn and ZoomOut. They must stay ascending for GetNextZoomLevel_Percentage,
		/// and the first and last entries bound every percentage set through
		/// p_nZoomLevel_Percentage.
		/// </summary>
		private static readonly int[]		s_arrZoomLevels_Percentage	= { 10, 25, 50, 75, 100, 150, 200, 500, 1000, 1500, 2000, 5000 };
		private static readonly float		s_fMinZoomLevel		= s_arrZoomLevels[0];
		private static readonly float		s_fMaxZoomLevel		= s_arrZoomLevels[s_arrZoomLevels.Length - 1];
		private static readonly int			s_nMinZoomLevel_Percentage	= s_arrZoomLevels_Percentage[0];
		private static readonly int			s_nMaxZoomLevel_Percentage		= s_arrZoomLevels_Percentage[s_arrZoomLevels_Percentage.Length - 1];

		private System.ComponentModel.Container	components	= null;

		private CDrawingDoc			m_oDrawingDoc			= null;
		private Size						m_szDrawingSize = new Size(0, 0);

		/// <summary>
		/// Scale from document units to control pixels. It is static, so every DrawingView shares
		/// one zoom, and 0.3 shows as 100%.
		/// </summary>
		private static   float	s_fZoomLevel		= 0.3f;
		/// <summary>
		/// SetZoomLevel recomputes this from s_fZoomLevel after each change, so the two stay in
		/// step.
		/// </summary>
		private static   int		s_nZoomLevel_Percentage	= 100;
		private          bool		m_bSmoothingEnabled			= true;

		private          EDrawMode		m_eDrawMode		= EDrawMode.eView;

		/// <summary>
		/// Set when the left button goes down without hitting an object. It is cleared after
		/// NetSelect on MouseUp and by ResetState.
		/// </summary>
		private          bool		m_bNetSelecting	= false;
		/// <summary>
		/// True once a rectangle has been drawn at the stored coordinates. The next MouseMove then
		/// draws it again at those coordinates before it draws the new one.
		/// </summary>
		private          bool		m_bSelectionRectDrawn	= false;

		/// <summary>
		/// MouseDown sets at most one of these three flags, because it ignores a button while
		/// another one is flagged.
		/// </summary>
		private          bool		m_bLeftButtonDown		= false;
		private          bool		m_bRightButtonDown		= false;
		private          bool		m_bMiddleButtonDown		= false;

		/// <summary>
		/// Updated only from KeyDown and KeyUp on this control; the MouseHover focus grab lets
		/// those events arrive. A held Control key turns the wheel into zoom.
		/// </summary>
		private          bool		m_bShiftDown		= false;
		private          bool		m_bControlDown		= false;
		private          bool		m_bAltDown		= false;

		/// <summary>
		/// Press position in document units; it gives one corner of the rectangle passed to
		/// NetSelect.
		/// </summary>
		private          PointF	m_ptMouseDownPosInDoc		= new PointF();
		private CSelectionRect	m_oSelectionRect		= new CSelectionRect();
		private          PointF	m_ptMousePosInDoc		= new PointF();
		/// <summary>
		/// Origin of the second coordinate pair sent with p_evMousePositionChanged. It is the
		/// selected drawing's origin when a document is assigned, and the press position after an
		/// Alt+left click.
		/// </summary>
		private          PointF	m_ptRefPointInDoc		= new PointF();
		/// <summary>
		/// Press position in control pixels; it anchors the on-screen selection rectangle.
		/// </summary>
		private             Point									m_ptMouseDownPos		= new Point();
		private             Point									m_ptMousePos		= new Point();

		/// <summary>
		/// Document point that UpdateAutoScrollPosition keeps under m_ptZoomCenter after a zoom.
		/// MouseMove sets it to the cursor, and SetZoomLevel_Percentage sets it to the client
		/// centre.
		/// </summary>
		private          PointF	m_ptZoomCenterInDoc	= new PointF();
		private             Point									m_ptZoomCenter		= new Point();

		private   DEditProperties                   m_delEditProperties        = null;

		private   static CAppSettings               s_oAppSettings  = CAppSettings.GetInstance();

		public event DZoomLevelChanged              p_evZoomLevelChanged      = null;
		public event DMousePositionChanged          p_evMousePositionChanged      = null;

		///////////////////////////////////////////////////////////////////////////////

		public DrawingView()
		{
			InitializeComponent();
			// With AllPaintingInWmPaint and DoubleBuffer, painting goes to an off-screen buffer
			// with no separate background erase, which avoids flicker on the frequent Invalidate
			// calls.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		///////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Specifies drawing document object.
		/// </summary>
		public CDrawingDoc p_oDrawingDoc
		{
			get { return m_oDrawingDoc; }
			set
			{
				m_oDrawingDoc = value;
				// The order matters: the scroll extent is computed from the drawing size, and
				// centring uses the scroll extent. With no document, the previous drawing size is
				// kept.
				UpdateDrawingSize();
				UpdateAutoScrollMinSize();
				CenterView();
				Invalidate();

				if (m_oDrawingDoc != null)
				{
					if (m_oDrawingDoc.p_oSelectedDrawing != null)
					{
						// The reference point resets to the drawing origin, so the offset pair
						// reported on mouse moves starts out equal to the origin-relative pair.
						m_ptRefPointInDoc = m_oDrawingDoc.p_oSelectedDrawing.p_ptOrigin;
					}
				}
			}
		}

		/// <summary>
		/// Get actual zoom level of drawing view.
		/// </summary>
		public int p_nZoomLevel_Percentage
		{
			get
			{
				return s_nZoomLevel_Percentage;
			}
			set
			{
				SetZoomLevel_Percentage(value);
			}
		}

		/// <summary>
		/// Enable or disable smoothing when drawing objects.
		/// </summary>
		public bool p_bSmoothingEnabled
		{
			get { return m_bSmoothingEnabled; }
			set
			{
				if (m_bSmoothingEnabled != value)
				{
					m_bSmoothingEnabled = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Specifies mouse mode.
		/// </summary>
		public EDrawMode p_eDrawMode
		{
			get { return m_eDrawMode; }
			set
			{
				if (m_eDrawMode != value)
				{
					m_eDrawMode = value;
					Invalidate();
				}
			}
		}

		public DrawingView.DEditProperties p_delEditProperties
		{
			get
			{
				return m_delEditProperties;
			}
			set
			{
				m_delEditProperties = value;
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		public void RedrawInvalidatedObjects(bool i_bOnlySelectedLayer)
		{
			if (m_oDrawingDoc == null)
			{
				return;
			}

			// The region is in document units. The matrix maps a point p to p * zoom +
			// AutoScrollPosition, because Translate and then Scale both prepend, so the scale is
			// applied first, the same mapping as DocToControl.
			Region oInvalidateRegion = m_oDrawingDoc.GetInvalidateRegion(i_bOnlySelectedLayer);

			if (oInvalidateRegion != null)
			{
				System.Drawing.Drawing2D.Matrix	oMatrix = new System.Drawing.Drawing2D.Matrix();
				oMatrix.Translate(AutoScrollPosition.X, AutoScrollPosition.Y);
				oMatrix.Scale(s_fZoomLevel, s_fZoomLevel);

				oInvalidateRegion.Transform(oMatrix);

				Invalidate(oInvalidateRegion);
			}
		}

		public void CenterView()
		{
			CenterViewInternal();
		}

		public void ZoomIn()
		{
			// Picks the first table percentage strictly above the current one, so 120 goes to 150,
			// and 5000 stays 5000.
			int nNewZoomLevel_Percentage = GetNextZoomLevel_Percentage(s_nZoomLevel_Percentage, true);

			p_nZoomLevel_Percentage = nNewZoomLevel_Percentage;
		}

		public void ZoomOut()
		{
			int nNewZoomLevel_Percentage = GetNextZoomLevel_Percentage(s_nZoomLevel_Percentage, false);

			p_nZoomLevel_Percentage = nNewZoomLevel_Percentage;
		}

		public void ResetState()
		{
			// Clears button and modifier flags, so the next mouse or wheel event treats no button
			// or key as held.
			m_bNetSelecting = false;
			m_bLeftButtonDown = false;
			m_bRightButtonDown = false;
			m_bMiddleButtonDown = false;

			m_bShiftDown = false;
			m_bControlDown = false;
			m_bAltDown = false;

			if (m_oDrawingDoc != null)
			{
				m_oDrawingDoc.ResetState();
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// uvolnit vsechny pouzivane prostredky
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// The document receives the wheel event first, with the delta reduced to +1 or -1; the
			// view then zooms or scrolls.
			DrawingView_MouseWheel(this, e);

			// Zooms one float-table step around m_ptZoomCenterInDoc, which MouseMove keeps at the
			// last cursor position, so the point under the cursor stays in place.
			if (m_bControlDown)
			{
				bool bZoomIn = (e.Delta > 0);

				ZoomStep(bZoomIn);
			}
			else if (!m_bNetSelecting)
			{
				// Wheel scrolling is skipped during net selection, whose rectangle is tracked in
				// control pixels. Each notch moves 10 scroll steps, horizontally with Shift and
				// vertically otherwise.
				if (m_bShiftDown)
				{
					ScrollHorizontal( ( e.Delta > 0 ), 10);
				}
				else
				{
					ScrollVertical( ( e.Delta > 0 ), 10);
				}
			}
		}

		private void DrawingView_Paint( object o, PaintEventArgs e)
		{
			if (m_oDrawingDoc == null)
			{
				return;
			}

			// Translate, then scale: document point p is drawn at p * zoom + AutoScrollPosition,
			// the inverse of ControlToDoc.
			e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y );
			e.Graphics.ScaleTransform(s_fZoomLevel, s_fZoomLevel);

			if (m_bSmoothingEnabled)
			{
				e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			}

			m_oDrawingDoc.Draw(e.Graphics, m_eDrawMode);
		}

		private void DrawingView_MouseUp(object o, MouseEventArgs e)
		{
			if (m_oDrawingDoc == null)
			{
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				m_bLeftButtonDown = false;
			}
			if (e.Button == MouseButtons.Right)
			{
				m_bRightButtonDown = false;
			}
			if (e.Button == MouseButtons.Middle)
			{
				m_bMiddleButtonDown = false;
			}

			// Draws the last rectangle once more at its stored pixel coordinates, matching the
			// extra draw that MouseMove makes before each new rectangle, then selects in document
			// units.
			if (m_bNetSelecting)
			{
				Graphics graphics = CreateGraphics();
				m_oSelectionRect.DrawSelectionRect(this, m_ptMouseDownPos.X, m_ptMouseDownPos.Y, m_ptMousePos.X, m_ptMousePos.Y);

				// Builds the rectangle from the minimum corner plus absolute width and height,
				// despite the names fRight and fBottom. A press at (50,80) and a release at
				// (20,100) give (20,80,30,20).
				float fLeft    = System.Math.Min(m_ptMouseDownPosInDoc.X, m_ptMousePosInDoc.X);
				float fTop     = System.Math.Min(m_ptMouseDownPosInDoc.Y, m_ptMousePosInDoc.Y);
				float fRight   = System.Math.Abs(m_ptMousePosInDoc.X - m_ptMouseDownPosInDoc.X);
				float fBottom  = System.Math.Abs(m_ptMousePosInDoc.Y - m_ptMouseDownPosInDoc.Y);

				RectangleF oRectP = new RectangleF(fLeft, fTop, fRight, fBottom);
				m_oDrawingDoc.NetSelect(graphics, oRectP);

				m_bNetSelecting = false;
				m_bSelectionRectDrawn = false;

				graphics.Dispose();
			}

			// The document sees the release after any net selection has finished. Only the
			// selected layer's invalidated region is repainted.
			PointF ptMousePositionInDoc = ControlToDoc(e.X, e.Y);
			m_oDrawingDoc.OnMouseUp(ptMousePositionInDoc, e.Button);
			RedrawInvalidatedObjects(true);

			Cursor = CDrawingSet.GetCursorShape();
		}

		private void DrawingView_MouseWheel(object o, MouseEventArgs e)
		{
			if (m_oDrawingDoc == null)
			{
				return;
			}

			int nDelta = (e.Delta > 0) ? 1 : -1;
			PointF oOffsetedMousePositionInDoc = ControlToDoc(e.X, e.Y);

			m_oDrawingDoc.OnMouseWheel(oOffsetedMousePositionInDoc, nDelta);
		}

		private void DrawingView_KeyUp(object o, KeyEventArgs e)
		{
			// Modifiers are refreshed before the null check, so they stay current even with no
			// document.
			m_bShiftDown = e.Shift;
			m_bControlDown = e.Control;
			m_bAltDown = e.Alt;

			if (m_oDrawingDoc == null)
			{
				return;
			}

			m_oDrawingDoc.OnKeyUp(e);

			Cursor = CDrawingSet.GetCursorShape();
		}

		private void DrawingView_Load(object o, EventArgs e)
		{
			CenterView();
		}

		private void DrawingView_DragDrop(object o, DragEventArgs e)
		{
			if (m_oDrawingDoc == null)
			{
				return;
			}

			if (e.Data.GetDataPresent(typeof(CLibraryItem)))
			{
				CLibraryItem oLibraryItem = e.Data.GetData(typeof(CLibraryItem)) as CLibraryItem;

				// e.X and e.Y are screen coordinates, and PointToClient turns them into control
				// pixels before the conversion to document units.
				System.Drawing.Point ptItemPos_Screen = PointToClient(new Point(e.X, e.Y));
				PointF ptItemPos_Doc = ControlToDoc(ptItemPos_Screen.X, ptItemPos_Screen.Y);

				// A drop with no selected drawing or no selected layer is ignored.
				if (m_oDrawingDoc.p_oSelectedDrawing != null)
				{
					if (m_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer != null)
					{
						CDrawObjLibraryItem oDrawObjLibraryItem;
						// An item with vertices is built from its document vertices and then moved
						// to the drop point; otherwise the object is placed directly at the drop
						// point.
						if (oLibraryItem.p_arrVertices != null && oLibraryItem.p_arrVertices.Length != 0)
						{
							PointF[] arrVertices = oLibraryItem.GetDocVertices();

							oLibraryItem.PrepareOutlineItem(false);

							oDrawObjLibraryItem = m_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer.
								AddDrawObj_LibraryItem(oLibraryItem, arrVertices, m_oDrawingDoc.p_fDefaultBorderSize, m_oDrawingDoc.p_colDefaultBorderColor);

							oDrawObjLibraryItem.MoveTo(ptItemPos_Doc);
						}
						else
						{
							oDrawObjLibraryItem = m_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer.AddDrawObj_LibraryItem(oLibraryItem, ptItemPos_Doc, m_oDrawingDoc.p_fDefaultBorderSize, m_oDrawingDoc.p_colDefaultBorderColor);
						}

						oDrawObjLibraryItem.p_bImageTransparentColorEnabled = oLibraryItem.p_bTransparentColorEnabled;
						oDrawObjLibraryItem.p_colImageTransparentColor      = oLibraryItem.p_colTransparentColor;
						oDrawObjLibraryItem.p_nTransparencyLevel            = oLibraryItem.p_nTransparencyLevel;

						// Only tile items keep a visible border.
						if (oLibraryItem.p_eItemType == CLibraryItem.EItemType.eTile)
						{
							oDrawObjLibraryItem.p_bBorderVisible = true;
						}
						else
						{
							oDrawObjLibraryItem.p_bBorderVisible = false;
						}

						Invalidate();
					}
				}
			}
		}

		private void DrawingView_DoubleClick(object sender, System.EventArgs e)
		{
			if (m_oDrawingDoc == null)
			{
				return;
			}

			if (m_delEditProperties == null)
			{
				return;
			}

			// A selected drawing and layer are needed to edit properties.
			if (m_oDrawingDoc.p_oSelectedDrawing == null || m_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer == null)
			{
				return;
			}

			// The properties delegate runs only when at least one object is selected. The view
			// repaints only when the delegate returns OK.
			if (m_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer.p_liSelectedObjects.Count <= 0)
			{
				return;
			}

			if (m_delEditProperties(m_oDrawingDoc.p_oSelectedDrawing) == System.Windows.Forms.DialogResult.OK)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Tranforms control point position to Document space.
		/// </summary>
		/// <param name="i_nX">Control point position X.</param>
		/// <param name="i_nY">Control point position Y</param>
		/// <returns>Point in Document space.</returns>
		private PointF ControlToDoc(int i_nX, int i_nY)
		{
			// AutoScrollPosition is negative once scrolled. With a position of (-400, 0), zoom 0.6
			// and x = 200, the result is (200 + 400) / 0.6 = 1000.
			int X = i_nX - AutoScrollPosition.X;
			int Y = i_nY - AutoScrollPosition.Y;

			float fX = X / s_fZoomLevel;
			float fY = Y / s_fZoomLevel;

			return new PointF(fX, fY);
		}

		/// <summary>
		/// Transforms Rectangle in Document Space to Rectangle in control space.
		/// This does not include document offset "from origin".
		/// </summary>
		private Rectangle DocToControl( RectangleF i_rectD )
		{
			// Inverse of ControlToDoc. Each value is scaled and then truncated to int, so
			// fractional pixels are dropped.
			int X = (int)(i_rectD.Left * s_fZoomLevel) + AutoScrollPosition.X;
			int Y = (int)(i_rectD.Top * s_fZoomLevel) + AutoScrollPosition.Y;

			int nWidth  = (int)(i_rectD.Width * s_fZoomLevel);
			int nHeight = (int)(i_rectD.Height * s_fZoomLevel);

			return new Rectangle(X, Y, nWidth, nHeight);
		}

		private void UpdateDrawingSize()
		{
			if (m_oDrawingDoc == null || m_oDrawingDoc.p_oSelectedDrawing == null)
			{
				return;
			}

			// Keeps the previous size when there is no document or no selected drawing.
			m_szDrawingSize = m_oDrawingDoc.p_oSelectedDrawing.p_szMaxDrawingSize.ToSize();
		}

		private void UpdateAutoScrollMinSize()
		{
			// Scroll extent in pixels: a drawing 4000 units wide at zoom 0.6 gives 2400.
			int nWidth  = (int)(m_szDrawingSize.Width  * s_fZoomLevel);
			int nHeight = (int)(m_szDrawingSize.Height * s_fZoomLevel);

			AutoScrollMinSize = new Size(nWidth, nHeight);
		}

		private void UpdateAutoScrollPosition()
		{
			// This reduces to docX * zoom - centerX, the positive offset the setter expects.
			// Document x 1000 at zoom 0.6 under cursor x 200 gives 600 - 200 = 400, and
			// ControlToDoc then maps 200 back to 1000.
			int			nX = (int)((m_ptZoomCenterInDoc.X - m_ptZoomCenter.X / s_fZoomLevel) * s_fZoomLevel);
			int			nY = (int)((m_ptZoomCenterInDoc.Y - m_ptZoomCenter.Y / s_fZoomLevel) * s_fZoomLevel);

			this.AutoScrollPosition = new System.Drawing.Point(nX, nY);
		}

		private void CenterViewInternal()
		{
			// Scrolls so the middle of the scroll extent lines up with the middle of the client
			// area.
			int X = (AutoScrollMinSize.Width - ClientSize.Width) / 2;
			int Y = (AutoScrollMinSize.Height - ClientSize.Height) / 2;

			this.AutoScrollPosition = new System.Drawing.Point(X, Y);
		}

		private void SetZoomLevel_Percentage(int i_nZoomLevel_Percentage)
		{
			int nNewZoomLevel_Percentage = ClampZoomLevel_Percentage(i_nZoomLevel_Percentage);

			// Values off the table are accepted after clamping, so 120 becomes 0.3 * 120 / 100 =
			// 0.36. The zoom centre becomes the client centre only when the percentage changes.
			if (s_nZoomLevel_Percentage != nNewZoomLevel_Percentage)
			{
				m_ptZoomCenterInDoc = ControlToDoc(ClientSize.Width / 2, ClientSize.Height / 2);
				m_ptZoomCenter = new Point(ClientSize.Width / 2, ClientSize.Height / 2);

				float fNewZoomLevel = PercentageToZoomLevel(nNewZoomLevel_Percentage);

				SetZoomLevel( fNewZoomLevel );
			}
		}

		private void SetZoomLevel(float i_fNewZoomLevel)
		{
			float fNewZoomLevel = ClampZoomLevel(i_fNewZoomLevel);

			// An unchanged zoom returns before any scroll update, repaint or event.
			if (s_fZoomLevel == fNewZoomLevel)
			{
				return;
			}

			s_fZoomLevel = fNewZoomLevel;
			// The drawing objects get the new factor before the view repaints.
			CDrawObjBase.sp_fZoomLevel_Internal = fNewZoomLevel;

			UpdateAutoScrollMinSize();
			// The extent must come first, since the new scroll position may lie beyond the old
			// extent.
			UpdateAutoScrollPosition();

			Invalidate();

			// The percentage is derived back from the float, so a wheel step to 4.5 reports 1500.
			s_nZoomLevel_Percentage = ZoomLevelToPercentage(fNewZoomLevel);

			if (p_evZoomLevelChanged != null)
			{
				p_evZoomLevelChanged(s_nZoomLevel_Percentage);
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		private static float ClampZoomLevel( float i_fZoomLevel )
		{
			float fRetLevel = i_fZoomLevel;

			if (fRetLevel < s_fMinZoomLevel)
			{
				fRetLevel = s_fMinZoomLevel;
			}
			else if (fRetLevel > s_fMaxZoomLevel)
			{
				fRetLevel = s_fMaxZoomLevel;
			}

			return fRetLevel;
		}

		private static int ClampZoomLevel_Percentage( int i_nZoomLevel_Percentage )
		{
			int nRetLevel = i_nZoomLevel_Percentage;

			if (nRetLevel < s_nMinZoomLevel_Percentage)
			{
				nRetLevel = s_nMinZoomLevel_Percentage;
			}
			else if (nRetLevel > s_nMaxZoomLevel_Percentage)
			{
				nRetLevel = s_nMaxZoomLevel_Percentage;
			}

			return nRetLevel;
		}

		private static int ZoomLevelToPercentage( float i_fZoomLevel )
		{
			float fZoomLevel         = ClampZoomLevel(i_fZoomLevel);
			// Rounds the inverse of PercentageToZoomLevel, so 0.225 gives 75 and off-table 0.36
			// gives 120.
			int           nZoomLevel_Percentage = (int)Math.Round(100.0f * fZoomLevel / 0.3f);

			return nZoomLevel_Percentage;
		}

		private static float PercentageToZoomLevel( int i_nZoomLevel_Percentage )
		{
			int nZoomLevel_Percentage = ClampZoomLevel_Percentage(i_nZoomLevel_Percentage);
			float fZoomLevel              = 0.3f * nZoomLevel_Percentage / 100.0f;

			return fZoomLevel;
		}

		private static float GetNextZoomLevel( float i_fZoomLevel, bool i_bZoomUp )
		{
			if (i_bZoomUp)
			{
				// Returns the first table level strictly above the input, or the maximum if none
				// is above it. Off-table 0.36 goes to 0.45.
				float fRetLevel = s_fMaxZoomLevel;

				for (int t = 0; t < s_arrZoomLevels.Length; ++t)
				{
					float fLevel = s_arrZoomLevels[t];

					if (fLevel > i_fZoomLevel)
					{
						fRetLevel =	fLevel;
						break;
					}
				}

				return fRetLevel;
			}

			{
				// Scanning from the top, this returns the first level strictly below the input, or
				// the minimum if none is below it.
				float fRetLevel = s_fMinZoomLevel;

				for (int t = s_arrZoomLevels.Length - 1; t >= 0; --t)
				{
					float fLevel = s_arrZoomLevels[t];

					if (fLevel < i_fZoomLevel)
					{
						fRetLevel =	fLevel;
						break;
					}
				}

				return fRetLevel;
			}
		}

		private static int GetNextZoomLevel_Percentage( int i_nZoomLevel_Percentage, bool i_bZoomUp )
		{
			if (i_bZoomUp)
			{
				int nRetLevel_Percentage = s_nMaxZoomLevel_Percentage;

				for (int t = 0; t < s_arrZoomLevels_Percentage.Length; ++t)
				{
					int nLevel_Percentage = s_arrZoomLevels_Percentage[t];

					if (nLevel_Percentage > i_nZoomLevel_Percentage)
					{
						nRetLevel_Percentage =	nLevel_Percentage;
						break;
					}
				}

				return nRetLevel_Percentage;
			}

			{
				int nRetLevel_Percentage = s_nMinZoomLevel_Percentage;

				for (int t = s_arrZoomLevels_Percentage.Length - 1; t >= 0; --t)
				{
					int nLevel_Percentage = s_arrZoomLevels_Percentage[t];

					if (nLevel_Percentage < i_nZoomLevel_Percentage)
					{
						nRetLevel_Percentage =	nLevel_Percentage;
						break;
					}
				}

				return nRetLevel_Percentage;
			}
		}

		private void ZoomStep( bool i_bZoomIn )
		{
			float fNewZoomLevel = GetNextZoomLevel(s_fZoomLevel, i_bZoomIn);

			SetZoomLevel(fNewZoomLevel);
		}

		/// <summary>
		/// Moves the view i_nLines scroll steps up or left, or down or right, so the distance
		/// depends on the control's scroll step.
		/// </summary>
		private void ScrollVertical( bool i_bScrollUp, int i_nLines )
		{
			// The AutoScrollPosition getter returns negative values and the setter takes positive
			// ones, hence the negations. The distance is i_nLines times SmallChange, and up or
			// left subtracts.
			int nStep = (i_bScrollUp ? -i_nLines : i_nLines) * VerticalScroll.SmallChange;
			this.AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y + nStep);
		}

		private void ScrollHorizontal( bool i_bScrollLeft, int i_nLines )
		{
			int nStep = (i_bScrollLeft ? -i_nLines : i_nLines) * HorizontalScroll.SmallChange;
			this.AutoScrollPosition = new Point(-AutoScrollPosition.X + nStep, -AutoScrollPosition.Y);
		}

		private void NotifyMousePositionChanged()
		{
			if (p_evMousePositionChanged == null)
			{
				return;
			}

			if (m_oDrawingDoc == null)
			{
				return;
			}

			if (m_oDrawingDoc.p_oSelectedDrawing == null)
			{
				return;
			}

			PointF pt0 = m_oDrawingDoc.p_oSelectedDrawing.p_ptOrigin;

			// Both pairs flip Y so that up is positive. With origin (100,200) and the mouse at
			// (130,150), the first pair is (30,50).
			PointF yt0 = new PointF(m_ptMousePosInDoc.X - pt0.X, pt0.Y - m_ptMousePosInDoc.Y);
			PointF vt0 = new PointF( m_ptMousePosInDoc.X - m_ptRefPointInDoc.X, m_ptRefPointInDoc.Y - m_ptMousePosInDoc.Y);

			p_evMousePositionChanged(yt0, vt0);
		}

		///////////////////////////////////////////////////////////////////////////////

		private void InitializeComponent()
		{
			AllowDrop = true;
			AutoScroll = true;
			BackColor = System.Drawing.SystemColors.Control;
			this.Name = "DrawingView";
			this.Load += new System.EventHandler(this.DrawingView_Load);
			this.DragEnter += new System.Windows.Forms.DragEventHandler((object sender, System.Windows.Forms.DragEventArgs e) =>
			{
				if (e.Data.GetDataPresent(typeof(CLibraryItem)))
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			});
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DrawingView_MouseUp);
			this.MouseHover += new System.EventHandler((object sender, System.EventArgs e) =>
			{
				if (!Focused)
				{
					base.Select();
					this.Focus();
				}
			});
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawingView_Paint);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DrawingView_KeyUp);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DrawingView_DragDrop);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler((object sender, System.Windows.Forms.KeyEventArgs e) =>
			{
				m_bShiftDown = e.Shift;
				m_bControlDown  = e.Control;
				m_bAltDown   = e.Alt;

				if (m_oDrawingDoc == null)
				{
					return;
				}

				if (e.KeyCode == System.Windows.Forms.Keys.Delete)
				{
					m_oDrawingDoc.RemoveSelectedObjects();
					Invalidate();
				}

				if (s_oAppSettings.p_bDebugMode)
				{
					bool bInvalidateView = false;

					switch (e.KeyCode)
					{
						case System.Windows.Forms.Keys.D1:
							CDrawObjBase.sp_aux_bDrawObjects = !CDrawObjBase.sp_aux_bDrawObjects;
							bInvalidateView = true;
							break;
						case System.Windows.Forms.Keys.D2:
							CDrawObjBase.sp_aux_bDrawObjects_Points = !CDrawObjBase.sp_aux_bDrawObjects_Points;
							bInvalidateView = true;
							break;
						case System.Windows.Forms.Keys.D3:
							CDrawObjBase.sp_aux_bDrawObjects_BoundingBoxes = !CDrawObjBase.sp_aux_bDrawObjects_BoundingBoxes;
							bInvalidateView = true;
							break;
						case System.Windows.Forms.Keys.D4:
							CDrawObjSnap.sp_aux_bDrawObjects_SnapEdges = !CDrawObjSnap.sp_aux_bDrawObjects_SnapEdges;
							bInvalidateView = true;
							break;
						case System.Windows.Forms.Keys.D5:
							CDrawObjSnap.sp_aux_bDrawObjects_SnapCorners = !CDrawObjSnap.sp_aux_bDrawObjects_SnapCorners;
							bInvalidateView = true;
							break;
						case System.Windows.Forms.Keys.D6:
							CDrawObjImage.sp_aux_bDrawObjects_ImagePoints = !CDrawObjImage.sp_aux_bDrawObjects_ImagePoints;
							bInvalidateView = true;
							break;
					}

					if (bInvalidateView)
					{
						Invalidate();
					}
				}

				m_oDrawingDoc.OnKeyDown(e);

				Cursor = CDrawingSet.GetCursorShape();
			});
			this.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler((object sender, System.Windows.Forms.QueryContinueDragEventArgs e) =>
			{
				if (e.EscapePressed)
				{
					e.Action = DragAction.Cancel;
				}
				else
				{
					e.Action = DragAction.Continue;
				}
			});
			this.DoubleClick += new System.EventHandler(this.DrawingView_DoubleClick);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler((object sender, System.Windows.Forms.MouseEventArgs e) =>
			{
				if (m_oDrawingDoc == null)
				{
					return;
				}

				PointF ptOffsetedMousePositionInDoc = ControlToDoc(e.X, e.Y);

				if (m_bLeftButtonDown)
				{
					Graphics graphics = CreateGraphics();

					if (m_bNetSelecting)
					{
						if (m_bSelectionRectDrawn)
						{
							m_oSelectionRect.DrawSelectionRect(this, m_ptMouseDownPos.X, m_ptMouseDownPos.Y, m_ptMousePos.X, m_ptMousePos.Y);
						}
						m_oSelectionRect.DrawSelectionRect(this, m_ptMouseDownPos.X, m_ptMouseDownPos.Y, e.X, e.Y);
						m_bSelectionRectDrawn = true;
					}
					else
					{
						RectangleF rectRedrawArea = new RectangleF(0, 0, 0, 0);
						m_oDrawingDoc.MoveSelectedObjects(graphics, ptOffsetedMousePositionInDoc, ref rectRedrawArea);

						if (!rectRedrawArea.IsEmpty)
						{
							Rectangle rectInvalidate = DocToControl(rectRedrawArea);

							Invalidate(rectInvalidate);
						}
					}

					graphics.Dispose();
				}
				else if (m_bMiddleButtonDown)
				{
					int nDiffX    = e.X - m_ptMousePos.X;
					int nDiffY    = e.Y - m_ptMousePos.Y;

					int nUnitsX   = Math.Abs(nDiffX);
					int nUnitsY   = Math.Abs(nDiffY);

					if (nDiffX != 0)
					{
						ScrollHorizontal(nDiffX < 0, nUnitsX);
					}
					if (nDiffY != 0)
					{
						ScrollVertical(nDiffY < 0, nUnitsY);
					}
				}

				m_ptMousePos = new Point(e.X, e.Y);
				m_ptMousePosInDoc = ptOffsetedMousePositionInDoc;

				NotifyMousePositionChanged();

				m_ptZoomCenterInDoc = m_ptMousePosInDoc;
				m_ptZoomCenter = m_ptMousePos;

				m_oDrawingDoc.OnMouseMove(m_ptMousePosInDoc, e.Button);

				if (!m_bNetSelecting)
				{
					Cursor = CDrawingSet.GetCursorShape();
				}
			});
			this.MouseDown += new System.Windows.Forms.MouseEventHandler((object sender, System.Windows.Forms.MouseEventArgs e) =>
			{
				if (m_oDrawingDoc == null)
				{
					return;
				}

				if (m_bRightButtonDown == false && m_bMiddleButtonDown == false && e.Button == MouseButtons.Left)
				{
					m_bLeftButtonDown = true;
				}
				if (m_bLeftButtonDown == false && m_bMiddleButtonDown == false && e.Button == MouseButtons.Right)
				{
					m_bRightButtonDown = true;
				}
				if (m_bLeftButtonDown == false && m_bRightButtonDown == false && e.Button == MouseButtons.Middle)
				{
					m_bMiddleButtonDown = true;
				}

				m_ptMouseDownPos = new Point(e.X, e.Y);
				m_ptMouseDownPosInDoc = ControlToDoc(e.X, e.Y);

				if (e.Button == MouseButtons.Left && m_bAltDown)
				{
					m_ptRefPointInDoc = m_ptMouseDownPosInDoc;
					NotifyMousePositionChanged();
				}

				bool bObjectHit = m_oDrawingDoc.OnMouseDown(m_ptMouseDownPosInDoc, e.Button);

				RedrawInvalidatedObjects(true);

				if (m_bLeftButtonDown)
				{
					if (bObjectHit)
					{
						m_bNetSelecting = false;
					}
					else
					{
						m_bNetSelecting = true;
					}
					m_bSelectionRectDrawn = false;
				}

				Cursor = CDrawingSet.GetCursorShape();
			});
		}
	}
}
