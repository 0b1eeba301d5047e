/*
 * Displays an image scaled to fit inside the control with a 15-pixel margin over a checkerboard
 * background, and lets the user edit a closed polygon drawn on top of it. Vertices are stored in
 * outline coordinates, which are displayed pixels measured from the image's top-left corner. A
 * window position adds the image offset, and a bitmap pixel position multiplies by m_fImageScale.
 * The public SetOutlineParams loads and fits the image before converting and clamping the
 * vertices, because both steps depend on the scale and displayed size. Mouse handlers drag, insert
 * and delete vertices; moves and deletions rerun the edge-crossing check that sets the pens and
 * p_bEdgesCrossing, and a resize refits the image and rescales the stored vertices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using MelmeNia.Core;
using MelmeNia.Resources;

namespace MelmeNia.Controls
{
	public class OutlineView : UserControl
	{
		/// <summary>
		/// OnMouseMove picks the cursor: the move cursor over or while dragging a vertex, the
		/// insert cursor over an edge where a left click adds a vertex, and the default cursor
		/// elsewhere.
		/// </summary>
		static readonly Cursor s_DefaultCursor = Cursors.Default;
		static readonly Cursor s_InsertCursor = MelmeNia.Resources.ResourceManagerEx.GetCursor(MelmeNia.Resources.ResourceManagerEx.ECursorType.eArrowClone);
		static readonly Cursor s_MoveCursor = MelmeNia.Resources.ResourceManagerEx.GetCursor(MelmeNia.Resources.ResourceManagerEx.ECursorType.eArrowMove);
		
		/// <summary>
		/// Polygon in drawing order: each vertex joins the next, and the last joins the first.
		/// Points are in outline coordinates.
		/// </summary>
		List<VertexView> m_Polygon = new List<VertexView>();

		/// <summary>
		/// A class rather than a bare PointF, so the handlers can hold one vertex in m_MovingVertex
		/// or m_InsertedVertex and find it again by reference after inserts or removals.
		/// </summary>
		private sealed class VertexView
		{
			public PointF p_Point;

			public VertexView(PointF i_Point)
			{
				this.p_Point = i_Point;
			}
		}

		string m_sImagePath = string.Empty;

		/// <summary>
		/// m_fImageScale is bitmap pixels per displayed pixel, the offsets give the image's
		/// top-left corner in the control, and nImageWidth and nImageHeight are the displayed image
		/// size. AdjustWindow sets all of them, but only once a bitmap is loaded.
		/// </summary>
		float 
			m_fImageScale = 1.0F,
			m_fImageOffsetX = 15.0F,
			m_fImageOffsetY = 15.0F,
			nImageWidth,
			nImageHeight;

		bool
			m_bVisible_Vertices = true,
			m_bVisible_Edges = true, 
			m_bVisible_Dimensions = true, 
			m_bTransparentColorEnabled, 
			m_bReadOnly,
			m_bSmallVertices,
			m_bEdgesCrossing;

		/// <summary>
		/// Hit sizes in control pixels; p_bSmallVertices switches between two sets.
		/// </summary>
		int m_nVertexRadius = 4,
			m_nEdgeHitWidth = 8,
			m_nVertexHitRange = 10,
			m_nTransparencyLevel = 255;

		Color m_colTransparentColor = Color.Transparent;

		/// <summary>
		/// m_bmpImageTransparent is a copy of m_bmpImage with the transparent color made
		/// see-through; OnPaint picks one of them by m_bTransparentColorEnabled.
		/// </summary>
		Bitmap m_bmpImage, m_bmpImageTransparent;

		/// <summary>
		/// When edges cross, DetectEdgesCrossings switches to the pair whose outline pen is red;
		/// otherwise the outline pen is black. Each fill pen is a wider white pen drawn first,
		/// which leaves a white border around the thinner line.
		/// </summary>
		static readonly Pen RedEdgeOutlinePen = new Pen(Color.Black, 2);
		static readonly Pen RedEdgeFillPen = new Pen(Color.White, 3);
		static readonly Pen GreenEdgeOutlinePen = new Pen(Color.Red, 2);
		static readonly Pen GreenEdgeFillPen = new Pen(Color.White, 3);
		static readonly Brush BackBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.LightGray, Color.White);
		static readonly Brush DimBrush = Brushes.Black;
		static readonly Brush BorderBrush = Brushes.White;
		static readonly Font Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
		static readonly PointF TextOffset = new PointF(0f, 20f);
		static readonly StringFormat StringFormat = new StringFormat();
		static readonly Font InfoTextFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Italic);

		Pen m_EdgeOutlinePen = RedEdgeOutlinePen;
		Pen m_EdgeFillPen = RedEdgeFillPen;

		string m_sText = string.Empty;

		/// <summary>
		/// m_MovingVertex is the vertex dragged between left mouse-down and mouse-up.
		/// m_InsertedVertex is the start vertex of the edge under the pointer, after which a left
		/// click inserts a new vertex.
		/// </summary>
		VertexView 
			m_MovingVertex,
			m_InsertedVertex;

		SizeF 
			m_LogicalSize = SizeF.Empty;

		/// <summary>
		/// Logical units per bitmap pixel, used only to size the edge-length labels; 1 when no
		/// image is loaded.
		/// </summary>
		float 
			m_fImageToLogicalSizeRatioX = 1,
			m_fImageToLogicalSizeRatioY = 1;

		public OutlineView()
		{
			m_InitializeComponent();
			// Double buffering with all painting done in OnPaint keeps the repaint after every
			// mouse move from flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Centred alignment, shared by the edge labels and the info text.
		/// </summary>
		static OutlineView()
		{
			StringFormat.Alignment = StringAlignment.Center;
			StringFormat.LineAlignment = StringAlignment.Center;
		}

		public bool p_bVisible_Vertices
		{
			get { return m_bVisible_Vertices; }
			set 
			{ 
				m_bVisible_Vertices = value; 
				Invalidate();
			}
		}

		/// <summary>
		/// Switches the vertex radius and both hit ranges together, then repaints.
		/// </summary>
		public bool p_bSmallVertices
		{
			get { return m_bSmallVertices; }
			set 
			{ 
				m_bSmallVertices = value; 
				if (m_bSmallVertices)
				{
					m_nVertexRadius = 2;
					m_nEdgeHitWidth = 3;
					m_nVertexHitRange = 3;
				}
				else
				{
					m_nVertexRadius = 4;
					m_nEdgeHitWidth = 8;
					m_nVertexHitRange = 10;
				}
				Invalidate();
			}
		}

		public bool p_bVisible_Edges
		{
			get { return m_bVisible_Edges; }
			set 
			{ 
				m_bVisible_Edges = value; 
				Invalidate();
			}
		}

		public bool p_bVisible_Dimensions
		{
			get { return m_bVisible_Dimensions; }
			set 
			{ 
				m_bVisible_Dimensions = value; 
				Invalidate();
			}
		}

		/// <summary>
		/// Takes effect only at run time and once an image path is set; otherwise the value is
		/// dropped. It goes through SetOutlineParams so that the transparent bitmap is rebuilt.
		/// </summary>
		public bool p_bTransparentColorEnabled
		{
			get { return m_bTransparentColorEnabled; }
			set 
			{ 
				if (!DesignMode)
				{
					if (m_sImagePath != string.Empty)
					{
						SetOutlineParams(m_sImagePath, value, m_colTransparentColor, 
							m_nTransparencyLevel);
						Invalidate();
					}
				} 
			}
		}

		/// <summary>
		/// Same rules as p_bTransparentColorEnabled: ignored at design time or before an image path
		/// is set.
		/// </summary>
		public Color p_colTransparentColor
		{
			get { return m_colTransparentColor; }
			set 
			{ 
				if (!DesignMode)
				{
					if (m_sImagePath != string.Empty)
					{
						SetOutlineParams(m_sImagePath, m_bTransparentColorEnabled, value, 
							m_nTransparencyLevel);
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Range 0 to 255, mapped to image opacity in OnPaint, where 255 draws the image fully
		/// opaque.
		/// </summary>
		public int p_nTransparencyLevel
		{
			get { return m_nTransparencyLevel; }
			set 
			{
				m_nTransparencyLevel = value; 
				Invalidate();
			}
		}

		/// <summary>
		/// Blocks only the mouse editing handlers; the public methods can still change the polygon.
		/// </summary>
		public bool p_bReadOnly
		{
			get { return m_bReadOnly; }
			set 
			{ 
				m_bReadOnly = value; 
			}
		}

		/// <summary>
		/// Result of the last DetectEdgesCrossings run.
		/// </summary>
		public bool p_bEdgesCrossing
		{
			get { return m_bEdgesCrossing; }
		}

		/// <summary>
		/// Identity color matrix shared by all instances; OnPaint writes the alpha factor into
		/// Matrix33 before each image draw.
		/// </summary>
		static ColorMatrix m_oColorMatrix = new ColorMatrix(new float[][] { new float [] {1, 0, 0, 0, 0}, 
																		   new float [] {0, 1, 0, 0, 0}, 
																		   new float [] {0, 0, 1, 0, 0},
																		   new float [] {0, 0, 0, 1, 0},
																		   new float [] {0, 0, 0, 0, 1} }
																		   );

		/// <summary>
		/// Order matters: the image is loaded and fitted before SetVertices, which divides by
		/// m_fImageScale and clamps to the displayed size. The ratio uses bitmap pixel sizes: a
		/// 500-pixel-wide bitmap with a logical width of 1000 gives an X ratio of 2, and with no
		/// bitmap the ratio is 1.
		/// </summary>
		public void SetOutlineParams(SizeF i_szLogicalSize, string i_sOutlineImage, 
			PointF[] i_arrVertices, bool i_bTransparentColorEnabled, Color i_colTransparentColor, 
			int i_nTransparencyLevel, bool i_bReadOnly)
		{
			SetOutlineParams(i_sOutlineImage, i_bTransparentColorEnabled, i_colTransparentColor, 
				i_nTransparencyLevel);
			SetVertices(i_arrVertices);
			m_bReadOnly = i_bReadOnly;
			m_LogicalSize = i_szLogicalSize;
			// These locals hide the fields of the same name and hold bitmap pixel sizes, not
			// displayed sizes.
			int nImageWidth = p_nImageWidth;
			int nImageHeight = p_nImageHeight;
			m_fImageToLogicalSizeRatioX = nImageWidth != 0 ? m_LogicalSize.Width / nImageWidth : 1;
			m_fImageToLogicalSizeRatioY = nImageHeight != 0 ? m_LogicalSize.Height / nImageHeight : 1;
		}

		/// <summary>
		/// Replaces the polygon with the four corners of the displayed image. Before any image is
		/// fitted the displayed size is zero, so all four points coincide at the origin.
		/// </summary>
		public void SetDefaultOutline()
		{
			m_Polygon = new List<VertexView>(4);

			m_Polygon.Add(new VertexView(new PointF(0, 0)));
			m_Polygon.Add(new VertexView(new PointF(nImageWidth, 0)));
			m_Polygon.Add(new VertexView(new PointF(nImageWidth, nImageHeight)));
			m_Polygon.Add(new VertexView(new PointF(0, nImageHeight)));

			DetectEdgesCrossings();
			Invalidate();
		}

		/// <summary>
		/// With no vertices the crossing check returns false, which restores the normal pens.
		/// </summary>
		public void DeleteOutline()
		{
			m_Polygon = new List<VertexView>();
			DetectEdgesCrossings();
			Invalidate();
		}

		/// <summary>
		/// Input is in bitmap pixels. Each point is divided by m_fImageScale and then clamped to
		/// the displayed image, so at scale 2 the point (600, 50) becomes (300, 25). Null clears
		/// the polygon.
		/// </summary>
		public void SetVertices(PointF[] i_arrRawVertices)
		{
			if (i_arrRawVertices == null)
			{
				if (m_Polygon.Count > 0)
				{
					m_Polygon = new List<VertexView>();
					Invalidate();
				}
				return;
			}

			m_Polygon = new List<VertexView>(i_arrRawVertices.Length);
			foreach (PointF pnt in i_arrRawVertices)
			{
				PointF pntLogical = ConvertDoubleImgToDoubleOutline(pnt);

				PointF pntOutline = OutlineToOutline(pntLogical);

				m_Polygon.Add(new VertexView(pntOutline));
			}
			DetectEdgesCrossings();
			Invalidate();
		}

		/// <summary>
		/// Inverse of SetVertices: multiplies each outline point by m_fImageScale to give bitmap
		/// pixels, so (300, 25) at scale 2 returns (600, 50). An empty polygon returns an empty
		/// array.
		/// </summary>
		public PointF[] GetVertices()
		{
			PointF[] arrResultVertices = new PointF[m_Polygon.Count];
			for (int i = 0; i < m_Polygon.Count; i++)
			{
				VertexView vertexView = m_Polygon[i];
				arrResultVertices[i] = ConvertDoubleOutlineToDoubleImg(vertexView.p_Point);
			}
			return arrResultVertices;
		}

		/// <summary>
		/// The message is drawn centred over the whole control at the next repaint; an empty string
		/// hides it.
		/// </summary>
		public void SetText(string i_sText)
		{
			m_sText = i_sText;
		}

		/// <summary>
		/// Draws in layers, each over the last: background and border, the image, the edges, the
		/// vertex circles, the length labels, then the info text.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			e.Graphics.FillRectangle(BackBrush, 0, 0, Width - 1, Height - 1);
			e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);

			Bitmap bmpDrawnImage = m_bTransparentColorEnabled ? m_bmpImageTransparent : m_bmpImage;
			if (bmpDrawnImage != null)
			{
				ImageAttributes oImageAttributes = new ImageAttributes();
				// Alpha factor from the level: 255 gives 1.0, 128 gives about 0.5, and 0 or less
				// gives 0, which hides the image.
				m_oColorMatrix.Matrix33 = m_nTransparencyLevel > 0 ? ((float)m_nTransparencyLevel) / 255.0f : 0.0f;
				oImageAttributes.SetColorMatrix(m_oColorMatrix, 
					ColorMatrixFlag.Default, 
					ColorAdjustType.Bitmap);

				PixelOffsetMode oldMode = e.Graphics.PixelOffsetMode;
				e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
				// The bitmap is stretched into the displayed rectangle computed by AdjustWindow.
				e.Graphics.DrawImage(bmpDrawnImage, 
					new Rectangle((int)m_fImageOffsetX, (int)m_fImageOffsetY, (int)nImageWidth, (int)nImageHeight),  // destination rectangle 
					0.0F,		// source x
					0.0F,		// source y
					(float)bmpDrawnImage.Width,        // source width
					(float)bmpDrawnImage.Height,       // source height
					GraphicsUnit.Pixel,
					oImageAttributes);
				e.Graphics.PixelOffsetMode = oldMode;
			}

			// Window positions are computed once here and reused for the edges, the circles and
			// the label positions.
			PointF[] arrVisualVertices = new PointF[m_Polygon.Count];
			int i = 0;
			foreach (VertexView ft in m_Polygon)
			{
				PointF realPnt = OutlineToWindow(ft.p_Point);
				arrVisualVertices[i++] = realPnt;
			}

			if (m_bVisible_Edges && arrVisualVertices.Length > 0)
			{
				e.Graphics.DrawPolygon(m_EdgeFillPen, arrVisualVertices);
				e.Graphics.DrawPolygon(m_EdgeOutlinePen, arrVisualVertices);
			}

			if (m_bVisible_Vertices)
			{
				foreach (PointF vertex in arrVisualVertices)
				{
					e.Graphics.DrawEllipse(m_EdgeFillPen, vertex.X - m_nVertexRadius, vertex.Y - m_nVertexRadius, 2 * m_nVertexRadius, 2 * m_nVertexRadius);
					e.Graphics.DrawEllipse(m_EdgeOutlinePen, vertex.X - m_nVertexRadius, vertex.Y - m_nVertexRadius, 2 * m_nVertexRadius, 2 * m_nVertexRadius);
				}
			}

			if (m_bVisible_Dimensions)
			{
				// Each edge runs from vertex i to the next and wraps from the last to the first.
				// The label is the edge length in bitmap pixels, scaled by the logical ratios,
				// divided by 10 and rounded to one decimal: a 200-pixel horizontal edge with an X
				// ratio of 2 reads 40.
				for (int index1 = 0; index1 < m_Polygon.Count; index1++)
				{
					int index2 = index1;
					int index3 = (index1 + 1) % m_Polygon.Count;

					VertexView vertexView1 = m_Polygon[index2];
					VertexView vertexView2 = m_Polygon[index3];

					PointF pntOutline1 = ConvertDoubleOutlineToDoubleImg(vertexView1.p_Point);
					PointF pntOutline2 = ConvertDoubleOutlineToDoubleImg(vertexView2.p_Point);

					float fOutlineDeltaX = Math.Abs(pntOutline2.X - pntOutline1.X) * m_fImageToLogicalSizeRatioX;
					float fOutlineDeltaY = Math.Abs(pntOutline2.Y - pntOutline1.Y) * m_fImageToLogicalSizeRatioY;

					float fOutlineLength = (float)Math.Round(Math.Sqrt(fOutlineDeltaX * fOutlineDeltaX + fOutlineDeltaY * fOutlineDeltaY) / 10, 1);
					string sOutlineLength = fOutlineLength.ToString();

					PointF pntWindow1 = arrVisualVertices[index2];
					PointF pntWindow2 = arrVisualVertices[index3];

					float fWindowX = pntWindow1.X + (pntWindow2.X - pntWindow1.X) / 2;
					float fWindowY = pntWindow1.Y + (pntWindow2.Y - pntWindow1.Y) / 2;

					// Four white copies offset by one pixel, with a black copy on top, keep the
					// label readable over any image.
					e.Graphics.DrawString(sOutlineLength, Font, BorderBrush, fWindowX - 1, fWindowY, StringFormat);
					e.Graphics.DrawString(sOutlineLength, Font, BorderBrush, fWindowX + 1, fWindowY, StringFormat);
					e.Graphics.DrawString(sOutlineLength, Font, BorderBrush, fWindowX, fWindowY - 1, StringFormat);
					e.Graphics.DrawString(sOutlineLength, Font, BorderBrush, fWindowX, fWindowY + 1, StringFormat);
					e.Graphics.DrawString(sOutlineLength, Font, DimBrush, fWindowX, fWindowY, StringFormat);
				}
			}

			if (m_sText != string.Empty)
			{
				e.Graphics.DrawString(m_sText, InfoTextFont, Brushes.Black,
					new RectangleF(0, 0, Width - 1, Height - 1), StringFormat);
			}
		}

		/// <summary>
		/// Only the first vertex whose square of ±m_nVertexHitRange pixels holds the pointer is
		/// handled. A left click starts a drag; a right click deletes the vertex, which is refused
		/// below four vertices so at least three remain.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			if (m_bReadOnly) return;

			PointF mouse = new Point(e.X, e.Y);
			foreach (VertexView vertexView in m_Polygon)
			{
				PointF vertex = OutlineToWindow(vertexView.p_Point);
				if ((mouse.X >= vertex.X - m_nVertexHitRange) && (mouse.X <= vertex.X + m_nVertexHitRange) && 
					(mouse.Y >= vertex.Y - m_nVertexHitRange) && (mouse.Y <= vertex.Y + m_nVertexHitRange))
				{
					if (e.Button == MouseButtons.Left)
					{
						m_MovingVertex = vertexView;
						m_InsertedVertex = null;
					}
					else if (e.Button == MouseButtons.Right)
					{
						if (m_Polygon.Count >= 4)
						{
							m_Polygon.Remove(vertexView);
							DetectEdgesCrossings();
							Invalidate();
						}
						else
						{
							MessageBox.Show(ResourceManagerEx.GetString("OutlineView_InsufficientVertices"),
								ResourceManagerEx.GetString("OutlineView_CannotDeleteVertex"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
					break;
				}
			}

			// OnMouseMove set m_InsertedVertex while the pointer was over an edge; a vertex hit
			// above has already cleared it. The new vertex goes after that edge's start vertex, at
			// the pointer, and becomes the dragged vertex so the same press can drag it.
			if (m_InsertedVertex != null && (e.Button == MouseButtons.Left))
			{
				for (int index1 = 0; index1 < m_Polygon.Count; index1++)
				{
					if (m_Polygon[index1] == m_InsertedVertex)
					{
						VertexView newVertexView = new VertexView(WindowToOutline(mouse));
						m_Polygon.Insert(index1 + 1, newVertexView);
						m_MovingVertex = newVertexView;
						m_InsertedVertex = null;
						Invalidate();
						break;
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			if (m_bReadOnly) return;

			// In drag mode the vertex follows the pointer; otherwise the pointer is hit-tested
			// against vertices and then edges to pick the cursor and any pending insert.
			PointF mouse = new Point(e.X, e.Y);
			if (m_MovingVertex != null)
			{
				Cursor = s_MoveCursor;
				// The target is clamped to the displayed image before any checks.
				PointF movePlace = WindowToOutline(mouse);

				PointF pntLogical = OutlineToOutline(movePlace);
				// The move is skipped while the target lies within m_nVertexHitRange of another
				// vertex, so a drag does not stack two vertices. The dragged vertex stays put
				// until the pointer leaves that square.
				bool bAlreadyExists = false;
				foreach (VertexView vertexView in m_Polygon)
				{
					if (vertexView == m_MovingVertex)
						continue;
					if (pntLogical.X >= vertexView.p_Point.X - m_nVertexHitRange && 
						pntLogical.X <= vertexView.p_Point.X + m_nVertexHitRange && 
						pntLogical.Y >= vertexView.p_Point.Y - m_nVertexHitRange && 
						pntLogical.Y <= vertexView.p_Point.Y + m_nVertexHitRange)
					{
						bAlreadyExists = true;
						break;
					}
				}

				if (!bAlreadyExists)
				{
					for(int index1 = 0; index1 < m_Polygon.Count; index1++)
					{
						if (m_Polygon[index1] == m_MovingVertex)
						{
							// Neighbours before and after the dragged vertex, wrapping around the
							// list.
							int index2 = (index1 - 1 + m_Polygon.Count) % m_Polygon.Count;
							int index3 = (index1 + 1) % m_Polygon.Count;
							VertexView vertexView2 = m_Polygon[index2];
							VertexView vertexView3 = m_Polygon[index3];

							float deltaX1 = Math.Abs(pntLogical.X - vertexView2.p_Point.X);
							float deltaY1 = Math.Abs(pntLogical.Y - vertexView2.p_Point.Y);
							float deltaX2 = Math.Abs(pntLogical.X - vertexView3.p_Point.X);
							float deltaY2 = Math.Abs(pntLogical.Y - vertexView3.p_Point.Y);

							float deltaXmin = Math.Min(deltaX1, deltaX2);
							float deltaYmin = Math.Min(deltaY1, deltaY2);
							// Snap: if X is within 2.5 pixels of either neighbour, it takes the X
							// of the closer one, giving an exact vertical edge; Y works the same
							// way for horizontal edges. A neighbour at x = 100 and a target at x =
							// 102 give x = 100. On a tie the next vertex wins.
							if (deltaXmin <= 2.5f)
							{
								VertexView vertexView = (deltaX1 < deltaX2) ? vertexView2 : vertexView3;
								pntLogical.X = vertexView.p_Point.X;
							}
							if (deltaYmin <= 2.5f)
							{
								VertexView vertexView = (deltaY1 < deltaY2) ? vertexView2 : vertexView3;
								pntLogical.Y = vertexView.p_Point.Y;
							}
							break;
						}
					}
					m_MovingVertex.p_Point = pntLogical;
					DetectEdgesCrossings();
					Invalidate();
					return;
				}
			}
			else
			{
				bool bVertexUnderCursor = false;
				foreach (VertexView vertexView in m_Polygon)
				{
					PointF vertex = OutlineToWindow(vertexView.p_Point);
					if ((mouse.X >= vertex.X - m_nVertexHitRange) && (mouse.X <= vertex.X + m_nVertexHitRange) && 
						(mouse.Y >= vertex.Y - m_nVertexHitRange) && (mouse.Y <= vertex.Y + m_nVertexHitRange))
					{
						bVertexUnderCursor = true;
						break;
					}
				}
				Cursor = bVertexUnderCursor ? s_MoveCursor : s_DefaultCursor;

				// Over no vertex, the first edge within m_nEdgeHitWidth of the pointer has its
				// start vertex remembered for an insert on the next left click.
				if (!bVertexUnderCursor)
				{
					m_InsertedVertex = null;
					for (int index1 = 0; index1 < m_Polygon.Count; index1++)
					{
						int index2 = index1;
						int index3 = (index1 + 1) % m_Polygon.Count;
						VertexView vertexView1 = m_Polygon[index2];
						VertexView vertexView2 = m_Polygon[index3];

						PointF p1 = OutlineToWindow(vertexView1.p_Point);
						PointF p2 = OutlineToWindow(vertexView2.p_Point);

						if (p1 != p2)
						{
							// The hit area is the segment drawn with a pen of the hit width.
							// Zero-length edges are skipped.
							Pen edgeSearcher = new Pen(Color.Black, m_nEdgeHitWidth);
							GraphicsPath edgePath = new GraphicsPath();

							edgePath.AddLine(p1, p2);
							bool bOnEdge = edgePath.IsOutlineVisible(mouse, edgeSearcher);

							edgeSearcher.Dispose();
							if (bOnEdge)
							{
								Cursor = s_InsertCursor;
								m_InsertedVertex = vertexView1;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Ends any drag; OnMouseMove has already stored the moved point.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			if (m_bReadOnly) return;

			m_MovingVertex = null;
		}

		/// <summary>
		/// Takes keyboard focus when the pointer rests over an editable control.
		/// </summary>
		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);

			if (m_bReadOnly) return;

			if (!Focused)
			{
				Select();
				Focus();
			}
		}

		/// <summary>
		/// Clears the pending insert so that no insert is pending while the pointer is outside the
		/// control.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);

			m_InsertedVertex = null;
		}

		/// <summary>
		/// Refits the image to the new size and rescales the vertices before repainting.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			AdjustLogical();
			Invalidate();
		}


		/// <summary>
		/// Reloads the bitmaps only when the path changes. The file is read into a temporary Bitmap
		/// and copied twice, then the temporary is disposed, so the control keeps its own copies.
		/// If loading fails, the error is logged and the method returns with the new path stored,
		/// no bitmap, and the transparency settings and layout unchanged.
		/// </summary>
		private void SetOutlineParams(string i_sOutlineImage, bool i_bTransparentColorEnabled, 
			Color i_colTransparentColor, int i_nTransparencyLevel)
		{
			bool bImagePathChanged = false;
			if (m_sImagePath != i_sOutlineImage)
			{
				bImagePathChanged = true;
				m_sImagePath = i_sOutlineImage;
				if (m_bmpImage != null) 
				{ 
					m_bmpImage.Dispose(); 
					m_bmpImage = null;
				}
				if (m_bmpImageTransparent != null) 
				{ 
					m_bmpImageTransparent.Dispose(); 
					m_bmpImageTransparent = null;
				}
				try
				{
					// Backslashes are swapped for the platform's directory separator.
					using (Bitmap bmp = new Bitmap(i_sOutlineImage.Replace('\\', System.IO.Path.DirectorySeparatorChar)))
					{
						m_bmpImage = new Bitmap(bmp);
						m_bmpImageTransparent = new Bitmap(bmp);
					}
				}
				catch (Exception ex)
				{
					LogEx.Log(ex.ToString());
					return;
				}
			}

			m_nTransparencyLevel = i_nTransparencyLevel;

			//! The user wants to use the transparent color - redraw the transparent image
			bool bWasTransparentColorEnabled = m_bTransparentColorEnabled;
			m_bTransparentColorEnabled = i_bTransparentColorEnabled;
			// While the option is disabled, only the color is stored; enabling it later rebuilds
			// the bitmap because the flag was off.
			if (m_bTransparentColorEnabled)
			{
				if (bImagePathChanged || !bWasTransparentColorEnabled || m_colTransparentColor != i_colTransparentColor)
				{
					m_colTransparentColor = i_colTransparentColor;
					if (m_bmpImageTransparent != null)
					{
						m_bmpImageTransparent.Dispose();
						m_bmpImageTransparent = null;
					}
					// The transparent bitmap is rebuilt when the image or the color changes, or
					// when the flag becomes enabled.
					if (m_bmpImage != null)
					{
						m_bmpImageTransparent = m_bmpImage.Clone(new Rectangle(0, 0, m_bmpImage.Width, m_bmpImage.Height),
							m_bmpImage.PixelFormat);
						m_bmpImageTransparent.MakeTransparent(m_colTransparentColor);
					}
				}
			}
			else
				m_colTransparentColor = i_colTransparentColor;
			// Refits on every call, even when only the transparency changed.
			AdjustWindow();
			Invalidate();
		}

		/// <summary>
		/// Fits the bitmap inside the control with 15 pixels on each side, keeping its aspect
		/// ratio, and centres it along the other axis. With a 330 × 230 control and a 600 × 300
		/// bitmap, the width-fit height of 150 is under 200, so the image is 300 × 150 at (15, 40)
		/// and m_fImageScale is 2.
		/// </summary>
		private void AdjustWindow()
		{
			if (m_bmpImage != null)
			{
				float nWidth = Width - 30;
				float nHeight = nWidth * m_bmpImage.Height / m_bmpImage.Width;
				if (nHeight < Height - 30)
				{
					nImageWidth = nWidth;
					nImageHeight = nHeight;
					m_fImageOffsetX = 15;
					m_fImageOffsetY = (Height - nImageHeight) / 2;
				}
				else
				{
					nImageHeight = Height - 30;
					nImageWidth = nImageHeight * m_bmpImage.Width / m_bmpImage.Height;
					m_fImageOffsetY = 15;
					m_fImageOffsetX = (Width - nImageWidth) / 2;
				}
				m_fImageScale = m_bmpImage.Width / nImageWidth;
			}
		}

		/// <summary>
		/// Refits the image after a resize and multiplies each vertex by the change in displayed
		/// size, so vertices stay on the same spot of the image. Growing from 300 to 450 pixels
		/// wide moves x = 100 to x = 150. A previous size of zero uses a factor of 1.
		/// </summary>
		private void AdjustLogical()
		{
			float fOldImageWidth = nImageWidth;
			float fOldImageHeight = nImageHeight;

			AdjustWindow();

			float scaleWidth = fOldImageWidth != 0 ? nImageWidth / fOldImageWidth : 1;
			float scaleHeight = fOldImageHeight != 0 ? nImageHeight / fOldImageHeight : 1;
			foreach (VertexView vertexView in m_Polygon)
			{
				// p_Point is a field, so its X and Y can be assigned in place.
				vertexView.p_Point.X = vertexView.p_Point.X * scaleWidth;
				vertexView.p_Point.Y = vertexView.p_Point.Y * scaleHeight;
			}
		}

		/// <summary>
		/// Tests every edge against each later edge through MathUtils.LinesIntersection and stops
		/// at the first hit, so the cost grows with the square of the vertex count. The result sets
		/// p_bEdgesCrossing and the pen pair.
		/// </summary>
		private bool DetectEdgesCrossings()
		{
			bool bNecessaryToChangeColor = false;
			for (int i1 = 0; i1 < m_Polygon.Count && !bNecessaryToChangeColor; i1++)
			{
				int iEdge11 = i1;
				int iEdge12 = ((i1 + 1) % m_Polygon.Count);

				VertexView vertexViewEdge11 = m_Polygon[iEdge11];
				VertexView vertexViewEdge12 = m_Polygon[iEdge12];

				for (int i2 = i1 + 1; i2 < m_Polygon.Count; i2++)
				{
					int iEdge21 = i2;
					int iEdge22 = ((i2 + 1) % m_Polygon.Count);

					VertexView vertexViewEdge21 = m_Polygon[iEdge21];
					VertexView vertexViewEdge22 = m_Polygon[iEdge22];

					PointF pntIntersection;
					bNecessaryToChangeColor = MathUtils.LinesIntersection(
						vertexViewEdge11.p_Point, vertexViewEdge12.p_Point, 
						vertexViewEdge21.p_Point, vertexViewEdge22.p_Point, true, out pntIntersection);
					if (bNecessaryToChangeColor)
						break;
				}
			}
			m_bEdgesCrossing = bNecessaryToChangeColor;

			m_EdgeOutlinePen = bNecessaryToChangeColor ? GreenEdgeOutlinePen : RedEdgeOutlinePen;
			m_EdgeFillPen = bNecessaryToChangeColor ? GreenEdgeFillPen : RedEdgeFillPen;
			return bNecessaryToChangeColor;
		}

		/// <summary>
		/// Outline and window coordinates differ only by the image offset; there is no scaling
		/// between them.
		/// </summary>
		private PointF OutlineToWindow(PointF i_pntOutlineCoordinates)
		{
			float nWindowX = m_fImageOffsetX + i_pntOutlineCoordinates.X;
			float nWindowY = m_fImageOffsetY + i_pntOutlineCoordinates.Y;
			return new PointF(nWindowX, nWindowY);
		}

		private PointF WindowToOutline(PointF i_pntWindowCoordinates)
		{
			float nOutlineX = i_pntWindowCoordinates.X - m_fImageOffsetX;
			float nOutlineY = i_pntWindowCoordinates.Y - m_fImageOffsetY;
			return new PointF(nOutlineX, nOutlineY);
		}

		/// <summary>
		/// Clamps a point into the displayed image rectangle, 0 to nImageWidth by 0 to
		/// nImageHeight. With no image fitted, both axes are clamped to 0.
		/// </summary>
		private PointF OutlineToOutline(PointF i_pntOutlineCoordinates)
		{
			PointF pntOutline = i_pntOutlineCoordinates;
			if (pntOutline.X < 0)
				pntOutline.X = 0;
			else if (pntOutline.X >= nImageWidth)
				pntOutline.X = nImageWidth > 0 ? nImageWidth : 0;

			if (pntOutline.Y < 0)
				pntOutline.Y = 0;
			else if (pntOutline.Y >= nImageHeight)
				pntOutline.Y = nImageWidth > 0 ? nImageHeight : 0;

			return new PointF(pntOutline.X, pntOutline.Y);
		}

		/// <summary>
		/// Bitmap pixels to outline coordinates by dividing by m_fImageScale, which stays 1 until a
		/// bitmap is fitted.
		/// </summary>
		private PointF ConvertDoubleImgToDoubleOutline(PointF i_pntImageCoordinates)
		{
			float nX = i_pntImageCoordinates.X / m_fImageScale;
			float nY = i_pntImageCoordinates.Y / m_fImageScale;
			return new PointF(nX, nY);
		}

		/// <summary>
		/// Outline coordinates to bitmap pixels by multiplying by m_fImageScale.
		/// </summary>
		private PointF ConvertDoubleOutlineToDoubleImg(PointF i_pntOutline)
		{
			float nX = i_pntOutline.X * m_fImageScale;
			float nY = i_pntOutline.Y * m_fImageScale;
			return new PointF(nX, nY);
		}

		/// <summary>
		/// Sets the control's name and a default size of 192 × 192.
		/// </summary>
		private void m_InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "OutlineView";
			this.Size = new System.Drawing.Size(192, 192);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Size of the loaded bitmap in its own pixels, or 0 with no image; this differs from the
		/// displayed size in nImageWidth.
		/// </summary>
		public int p_nImageWidth
		{
			get
			{
				return m_bmpImage == null ? 0 : m_bmpImage.Width;
			}
		}

		public int p_nImageHeight
		{
			get
			{
				return m_bmpImage == null ? 0 : m_bmpImage.Height;
			}
		}
	}
}
