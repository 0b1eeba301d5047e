/*
 * Shows a room outline as a closed polygon of IRoomVertex objects, scaled from document units into
 * an aspect-preserving rectangle inside the panel, and draws fills, outlines, edge labels, rounded
 * lengths and an optional background image. Mouse handling depends on EMode: read-only ignores the
 * mouse, browse mode hovers and selects edges or the whole shape, and edit mode drags, snaps,
 * inserts and removes vertices or moves the whole shape. SetPlaneParams must run first, because it
 * sets the document size and plane rectangle before cloning the vertices in. Every geometry change
 * reruns the bounds, crossing and edge-length checks before the view is invalidated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Resources;

namespace MelmeNia.Controls
{
	/// <summary>
	/// Vertex positions are stored in document units; control pixels come from DocPosToScreenPos,
	/// and DocPosToDrawingScreenPos maps them back.
	/// </summary>
	public class RoomView : Panel
	{
		#region public delegates
		/// <summary>
		/// Called in edit mode when the user clicks a hovered edge, with the clamped document
		/// position and the length to the edge's next vertex; while it is unassigned, clicking an
		/// edge inserts nothing.
		/// </summary>
		public delegate IRoomVertex DCreateVertex(PointF i_ptDocPos, float i_fEdgeDocLen);
		/// <summary>
		/// Receives the whole vertex list after an import, an insert or a removal, so edge labels
		/// can be rebuilt.
		/// </summary>
		public delegate void DUpdateEdgesLabels(List<IRoomVertex> i_liVertices);
		/// <summary>
		/// In browse mode the argument is the first vertex of the chosen edge, or null when the
		/// whole shape is chosen; in edit mode it is the clicked vertex, or null if none was hit.
		/// </summary>
		public delegate void DSelectionChanged(IRoomVertex i_oSelectedVertex);
		#endregion

		#region public events
		[Browsable(false)]
		public event DSelectionChanged p_evSelectionChanged;
		#endregion

		#region public types
		/// <summary>
		/// Controls both painting and mouse handling; eReadOnly returns early from every mouse
		/// handler.
		/// </summary>
		public enum EMode
		{
			eReadOnly	= 0,
			eEdit		= 1,
			eBrowse		= 2
		}
		#endregion

		#region private static members
		/// <summary>
		/// Document size used until SetPlaneParams supplies one; the plane rectangle keeps this 3:4
		/// aspect ratio.
		/// </summary>
		private static readonly SizeF s_szDefaultDocSize = new SizeF(1500, 2000);
		private static readonly Cursor s_csDefaultCursor = Cursors.Default;
		private static readonly Cursor s_csLinkCursor = ResourceManagerEx.GetCursor(ResourceManagerEx.ECursorType.eSelectHand);
		private static readonly Cursor s_csLockCursor = ResourceManagerEx.GetCursor(ResourceManagerEx.ECursorType.eArrow);
		private static readonly Cursor s_csHandCursor = ResourceManagerEx.GetCursor(ResourceManagerEx.ECursorType.ePan);
		/// <summary>
		/// Default edge and plane colours are both white; the wide black border pen drawn
		/// underneath keeps white edges visible.
		/// </summary>
		private static readonly Color s_colDefaultEdges = Color.White;
		private static readonly Color s_colDefaultPlane = Color.White;
		private static readonly Color s_colChangingEdges = Color.LightGreen;
		private static readonly Pen s_penDefaultEdges = new Pen(s_colDefaultEdges, 2);
		private static readonly Pen s_penChangingEdges = new Pen(s_colChangingEdges, 2);
		private static readonly Pen s_penSelectionEdges = new Pen(Color.Black, 4);
		private static readonly Pen s_penCrossEdges = new Pen(Color.Red, 2);
		private static readonly Pen s_penSelectionEdgesBorder = new Pen(Color.White, 4);
		private static readonly Pen s_penCrossedEdges = new Pen(
			new HatchBrush(HatchStyle.DarkUpwardDiagonal, Color.Black, Color.White), 2);
		private static readonly Pen s_penSelectionSelectionEdgesBorder = new Pen(Color.White, 3);
		private static readonly Pen s_penChangingHatchEdges = new Pen(
			new HatchBrush(HatchStyle.DarkUpwardDiagonal, Color.Green, Color.LightGreen), 5);
		private static readonly Pen s_penChangingHatchEdgesBorder = new Pen(Color.Green, 6);
		/// <summary>
		/// Dashed pen for highlighted edges; p_colEdges picks this dark one or the light inverse
		/// according to the brightness of the edge colour.
		/// </summary>
		private static readonly Pen s_penDimension = new Pen(Color.FromArgb(128, Color.Black), 2);
		private static readonly Pen s_penDimensionInv = new Pen(Color.FromArgb(192, Color.White), 2);
		private static readonly Brush s_brPlane = new SolidBrush(s_colDefaultPlane);
		private static readonly HatchBrush s_hbDefaultPlane = new HatchBrush(HatchStyle.DarkUpwardDiagonal,
			Color.LightGray, Color.White);
		private static readonly HatchBrush s_hbChangingHatchPlane = new HatchBrush(HatchStyle.DarkUpwardDiagonal,
			Color.Green, Color.LightGreen);
		/// <summary>
		/// Checker fill for the plane area in edit mode, drawn under the optional background image.
		/// </summary>
		private static readonly HatchBrush s_hbBackgroundImagePlane = new HatchBrush(HatchStyle.Percent50,
			Color.LightGray, Color.Transparent);
		private static readonly Brush s_brVertex = Brushes.Blue;
		private static readonly Brush s_brLabel = Brushes.White;
		private static readonly Font s_fnLabels = new Font("Tahoma", 8, FontStyle.Bold);
		/// <summary>
		/// Alignment is set in the static constructor so every label and the no-image message are
		/// centred on their anchor point.
		/// </summary>
		private static readonly StringFormat s_spFormat = new StringFormat();
		/// <summary>
		/// Pushes the shape label 20 pixels down when the move handle is drawn at the shape centre.
		/// </summary>
		private static readonly PointF s_ptLabelOffset = new PointF(0, 20);
		private static readonly Font s_fnBackgroundImage = new Font("Tahoma", 28, FontStyle.Bold);
		/// <summary>
		/// Field initializers run before the static constructor body, so this empty string is
		/// replaced there by the resource text.
		/// </summary>
		private static readonly string s_sNoBackgroundImage = string.Empty;
		#endregion

		#region private static member functions
		/// <summary>
		/// Finishes the shared drawing objects: centred label format, 5-on/5-off dashes for both
		/// dimension pens, and the localized message shown when no background image is loaded.
		/// </summary>
		static RoomView()
		{
			s_spFormat.Alignment = StringAlignment.Center;
			s_spFormat.LineAlignment = StringAlignment.Center;
			s_penDimension.DashPattern = new float[] { 5, 5 };
			s_penDimensionInv.DashPattern = new float[] { 5, 5 };
			s_sNoBackgroundImage = ResourceManagerEx.GetString("BackgroundImageZoom_NoBackgroundImage");
		}
		#endregion

		#region private members
		/// <summary>
		/// Switches between the two radius sets below through p_bSmallVertices.
		/// </summary>
		private bool m_bSmallVertices = false;
		/// <summary>
		/// Document size that all coordinate conversions and clamping use.
		/// </summary>
		private SizeF m_szPlaneDocumentSize = s_szDefaultDocSize;
		private List<IRoomVertex> m_liVertices = new List<IRoomVertex>();
		/// <summary>
		/// Plane rectangle in control pixels, recomputed by UpdateDimensions; the conversions rely
		/// on Width - 2 * offset equalling the drawing width, which the centering there ensures.
		/// </summary>
		private float m_fPlaneDrawingOffsetX = 20;
		private float m_fPlaneDrawingOffsetY = 20;
		/// <summary>
		/// True when the whole shape, rather than one edge, is selected in browse mode; the polygon
		/// is then filled with the green hatch.
		/// </summary>
		private bool m_bUnderlineSelectedVertex;
		/// <summary>
		/// True when CheckForEdgesCrossing found two crossing edges; outlines are then drawn red
		/// and p_bEdgesCrossing reports it.
		/// </summary>
		private bool m_bLineSelection;
		/// <summary>
		/// True in browse mode while the mouse is inside the polygon but not on an edge.
		/// </summary>
		private bool m_bNoCornerSelection;
		/// <summary>
		/// Cleared on import when any vertex is a CWallVertex, which keeps the shape from ever
		/// becoming movable.
		/// </summary>
		private bool m_bMyFirstBoundsCheck;
		/// <summary>
		/// Set by ComputeBoundsCheck when the shape does not nearly fill the document, which shows
		/// the centre handle and allows dragging the whole shape.
		/// </summary>
		private bool m_bShapeMovable;
		/// <summary>
		/// True from a left click on the centre handle until mouse up; OnMouseMove then moves every
		/// vertex.
		/// </summary>
		private bool m_bDragScreen;
		private float m_fPlaneDrawingWidth;
		private float m_fPlaneDrawingHeight;
		/// <summary>
		/// Half-size of the drawn vertex circle in pixels.
		/// </summary>
		private int m_nVertexRadius = 4;
		/// <summary>
		/// Pen width for the edge hit test in CollideWithEdge.
		/// </summary>
		private int m_nVertexSelectionRadius = 8;
		/// <summary>
		/// Half-side of the square pixel box used for vertex hit tests and for keeping vertices
		/// apart while dragging.
		/// </summary>
		private int m_nVertexChangingRadius = 10;
		private bool m_bVisibleVertices = true;
		private bool m_bVisibleEdges = true;
		private bool m_bVisibleLabels = true;
		private bool m_bVisibleDimensions = true;
		private bool m_bVisible_BackgroundImage;
		private Color m_colEdgesPen = s_colDefaultEdges;
		private Color m_colPlaneBrush = s_colDefaultPlane;
		private Pen m_penEdges = s_penDefaultEdges;
		private Pen m_penEdgesBorders = s_penSelectionEdges;
		private Pen m_penEdgeHatch = s_penCrossedEdges;
		private Pen m_penDimContrast = s_penDimension;
		private Brush m_brPlaneBrush = s_brPlane;
		private Brush m_brBackgroundImagePlaneBrush = s_brPlane;
		private HatchBrush m_hbPlaneBrush = s_hbDefaultPlane;
		private Brush m_brEmptyBrush = Brushes.White;
		private EMode m_eMode;
		private string m_sShapeLabel = string.Empty;
		private string m_sBackgroundImage = string.Empty;
		/// <summary>
		/// Vertex selected in edit mode; drawn in light green and removed by RemoveSelectedVertex.
		/// It stays set after mouse up.
		/// </summary>
		private IRoomVertex m_ptChangingVertex;
		/// <summary>
		/// Non-null only while a vertex is being dragged with the left button; OnMouseUp clears it.
		/// </summary>
		private IRoomVertex m_ptOldChangingVertex;
		/// <summary>
		/// Endpoints of the edge selected in browse mode, drawn with the green hatch.
		/// </summary>
		private IRoomVertex m_ptSelectingVertex1;
		private IRoomVertex m_ptSelectingVertex2;
		/// <summary>
		/// Endpoints of the edge under the mouse, set by CollideWithEdge in both browse and edit
		/// mode; in edit mode a left click on it inserts a vertex.
		/// </summary>
		private IRoomVertex m_ptUnderliningVertex1;
		private IRoomVertex m_ptUnderliningVertex2;
		private DCreateVertex m_delCreateVertex;
		private DUpdateEdgesLabels m_delUpdateEdgesLabels;
		private Bitmap m_imgBackgroundImage;
		#endregion

		#region constructors
		/// <summary>
		/// Double buffering with user painting lets the whole control redraw on every Invalidate
		/// without flicker.
		/// </summary>
		public RoomView()
		{
			InitializeComponent();
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}//ctor RoomView
		#endregion

		#region public properties
		/// <summary>
		/// Must be set by the host for edge clicks in edit mode to add vertices.
		/// </summary>
		[Browsable(false)]
		public DCreateVertex p_delCreateVertex { get { return m_delCreateVertex; } set { m_delCreateVertex = value; } }
		[Browsable(false)]
		public DUpdateEdgesLabels p_delUpdateEdgesLabels { get { return m_delUpdateEdgesLabels; } set { m_delUpdateEdgesLabels = value; } }
		/// <summary>
		/// Choosing small vertices shrinks the drawn radius from 4 to 1, the edge hit width from 8
		/// to 3 and the vertex hit box from 10 to 3 pixels.
		/// </summary>
		[Browsable(false)]
		public bool p_bSmallVertices
		{
			get { return m_bSmallVertices; }
			set
			{
				m_bSmallVertices = value;
				if (m_bSmallVertices)
				{
					m_nVertexRadius = 1;
					m_nVertexSelectionRadius = 3;
					m_nVertexChangingRadius = 3;
				}
				else
				{
					m_nVertexRadius = 4;
					m_nVertexSelectionRadius = 8;
					m_nVertexChangingRadius = 10;
				}
				Invalidate();
			}
		}
		[Browsable(false)]
		public bool p_bVisible_Vertices { get { return m_bVisibleVertices; } set { m_bVisibleVertices = value; Invalidate(); } }
		[Browsable(false)]
		public bool p_bVisible_Edges { get { return m_bVisibleEdges; } set { m_bVisibleEdges = value; Invalidate(); } }
		[Browsable(false)]
		public bool p_bVisible_Labels { get { return m_bVisibleLabels; } set { m_bVisibleLabels = value; Invalidate(); } }
		[Browsable(false)]
		public bool p_bVisible_Dimensions { get { return m_bVisibleDimensions; } set { m_bVisibleDimensions = value; Invalidate(); } }
		[Browsable(false)]
		public bool p_bVisible_BackgroundImage { get { return m_bVisible_BackgroundImage; } set { m_bVisible_BackgroundImage = value; Invalidate(); } }
		/// <summary>
		/// Changing the mode drops the selection, the drag state and whole-shape selection, so no
		/// state from the previous mode carries over; the hovered edge is left as it is.
		/// </summary>
		[Browsable(false)]
		public EMode p_eMode
		{
			get { return m_eMode; }
			set
			{
				m_eMode = value;
				m_bUnderlineSelectedVertex = false;
				m_ptChangingVertex = null;
				m_ptOldChangingVertex = null;
				m_ptSelectingVertex1 = null;
				m_ptSelectingVertex2 = null;
				m_bDragScreen = false;
				Invalidate();
			}
		}
		[Browsable(false)]
		public bool p_bEdgesCrossing { get { return m_bLineSelection; } }
		/// <summary>
		/// Set by CheckForEdgesSizeTooShort when any edge is shorter than one document unit.
		/// </summary>
		[Browsable(false)]
		public bool p_bEdgesTooShort { get; private set; }
		[Browsable(false)]
		public SizeF p_szPlaneDocumentSize { get { return m_szPlaneDocumentSize; } }
		/// <summary>
		/// Returns the internal list itself, so changes made through it act on the view directly.
		/// </summary>
		[Browsable(false)]
		public List<IRoomVertex> p_liVertices { get { return m_liVertices; } }
		/// <summary>
		/// Rebuilds the edge pen and hover hatch pen in the new colour and picks a dimension pen
		/// that contrasts with it. The brightness is the mean of R, G and B: white gives 255 &gt;
		/// 160 and the dark dashed pen, while navy (0,0,128) gives 42 and the light one.
		/// </summary>
		[Browsable(false)]
		public Color p_colEdges
		{
			get { return m_colEdgesPen; }
			set
			{
				m_colEdgesPen = value;
				m_penEdges = new Pen(m_colEdgesPen, s_penDefaultEdges.Width);
				m_penEdgeHatch = new Pen(
					new HatchBrush(HatchStyle.DarkUpwardDiagonal, Color.Black, m_colEdgesPen), 
					s_penCrossedEdges.Width);

				int nBrightness = (m_colEdgesPen.R + m_colEdgesPen.G + m_colEdgesPen.B) / 3;
				if (nBrightness > 160)
				{
					m_penDimContrast = s_penDimension;
				}
				else
				{
					m_penDimContrast = s_penDimensionInv;
				}

				Invalidate();
			}
		}
		/// <summary>
		/// Builds three brushes from the colour: solid for a normal fill, half-transparent (alpha
		/// 128) so a background image shows through the polygon, and hatched for hovering inside
		/// the polygon in browse mode.
		/// </summary>
		[Browsable(false)]
		public Color p_colPlane
		{
			get { return m_colPlaneBrush; }
			set
			{
				m_colPlaneBrush = value;
				m_brPlaneBrush = new SolidBrush(m_colPlaneBrush);
				Color colBackgroundImagePlaneColor =
					Color.FromArgb(128, value.R, value.G, value.B);
				m_brBackgroundImagePlaneBrush = new SolidBrush(colBackgroundImagePlaneColor);
				m_hbPlaneBrush = new HatchBrush(s_hbDefaultPlane.HatchStyle, s_hbDefaultPlane.ForegroundColor,
					m_colPlaneBrush);
				Invalidate();
			}
		}
		[Browsable(false)]
		public string p_sShapeLabel { get { return m_sShapeLabel; } set { m_sShapeLabel = value; Invalidate(); } }
		[Browsable(false)]
		public string p_sBackgroundImage { get { return m_sBackgroundImage; } }
		#endregion

		#region public member functions
		/// <summary>
		/// Clears all selection and drag state, then sets the document size and plane rectangle
		/// before importing, because the import clamps to the document size and the bounds check
		/// converts through the plane rectangle.
		/// </summary>
		public void SetPlaneParams(SizeF i_szPlaneDocumentSize, List<IRoomVertex> i_liDocVertices)
		{
			m_bUnderlineSelectedVertex = false;
			m_ptChangingVertex = null;
			m_ptOldChangingVertex = null;
			m_ptSelectingVertex1 = null;
			m_ptSelectingVertex2 = null;
			m_bDragScreen = false;
			m_szPlaneDocumentSize = i_szPlaneDocumentSize;
			UpdateDimensions(i_szPlaneDocumentSize);
			ImportPlanePolygon(i_liDocVertices);
		}//func SetPlaneParams

		/// <summary>
		/// Goes through the colour and label properties so their pens and brushes are rebuilt, then
		/// runs the plain overload.
		/// </summary>
		public void SetPlaneParams(SizeF i_szPlaneDocumentSize, List<IRoomVertex> i_liDocVertices,
			Color i_colEdges, Color i_colPlane, string i_sShapeLabel)
		{
			p_colEdges = i_colEdges;
			p_colPlane = i_colPlane;
			p_sShapeLabel = i_sShapeLabel;

			SetPlaneParams(i_szPlaneDocumentSize, i_liDocVertices);
		}//func SetPlaneParams

		/// <summary>
		/// Looks for the vertex by id and selects the edge that starts at it, wrapping from the
		/// last vertex to the first. If no vertex matches, the whole shape is selected instead.
		/// </summary>
		public void SelectItem(string i_sVertexId)
		{
			for (int nQuadVertexIndex = 0; nQuadVertexIndex < m_liVertices.Count; nQuadVertexIndex++)
			{
				int nVertexIndex1 = nQuadVertexIndex;
				int nVertexIndex2 = (nQuadVertexIndex + 1) % m_liVertices.Count;

				IRoomVertex oVertex1 = m_liVertices[nVertexIndex1];
				IRoomVertex oVertex2 = m_liVertices[nVertexIndex2];

				if (oVertex1.p_sVertexId == i_sVertexId)
				{
					m_bUnderlineSelectedVertex = false;
					m_ptSelectingVertex1 = oVertex1;
					m_ptSelectingVertex2 = oVertex2;
					Invalidate();
					return;
				}
			}//for (vertexes)

			m_bUnderlineSelectedVertex = true;
			m_ptSelectingVertex1 = null;
			m_ptSelectingVertex2 = null;
			Invalidate();
		}//func SelectItem

		/// <summary>
		/// Moves a vertex by an offset in document units. The new position is converted to plane
		/// pixels and clamped to the plane, then tested against the pixel box around every other
		/// vertex; the move is skipped if it would land on one.
		/// </summary>
		public void MoveVertex(IRoomVertex i_oVertex, PointF i_vtOffset)
		{
			PointF ptOldVertexPlanePos = i_oVertex.p_ptVertexDocPos;
			PointF ptNewVertexPlanePos = new PointF(
				ptOldVertexPlanePos.X + i_vtOffset.X,
				ptOldVertexPlanePos.Y + i_vtOffset.Y);
			// Despite its name, ScreenPosToDocPos scales document units to plane-relative pixels
			// without adding the offset.
			PointF ptNewVertexScreenPos = ScreenPosToDocPos(ptNewVertexPlanePos);
			PointF ptNewVertexDrawingScreenPos = ComputeScreenPosFromMousePos(ptNewVertexScreenPos);

			// Square hit box of half-side m_nVertexChangingRadius, inclusive on all sides.
			Func<PointF, PointF, bool> CheckArea = (delegate(PointF i_ptScreenPos, PointF i_ptDocPos)
			{
				return (i_ptScreenPos.X >= i_ptDocPos.X - m_nVertexChangingRadius) &&
					(i_ptScreenPos.X <= i_ptDocPos.X + m_nVertexChangingRadius) &&
					(i_ptScreenPos.Y >= i_ptDocPos.Y - m_nVertexChangingRadius) &&
					(i_ptScreenPos.Y <= i_ptDocPos.Y + m_nVertexChangingRadius);
			});

			//Logic
			bool bCollidedWithVertex = false;
			foreach (IRoomVertex oOtherVertex in m_liVertices)
			{
				if (oOtherVertex == i_oVertex)
					continue;

				PointF ptVertexPos = ScreenPosToDocPos(oOtherVertex.p_ptVertexDocPos);

				if (CheckArea(ptNewVertexDrawingScreenPos, ptVertexPos))
				{
					bCollidedWithVertex = true;
					break;
				}
			}

			if (!bCollidedWithVertex)
			{
				// The stored position is clamped to the document rectangle, so a vertex can't
				// leave the document.
				i_oVertex.p_ptVertexDocPos = ComputeDocPosFromMousePos(ptNewVertexPlanePos);
				ComputeBoundsCheck();
				CheckForEdgesCrossing();
				CheckForEdgesSizeTooShort();
				Invalidate();
			}//if!(bCollidedWithVertex)
		}//func MoveVertex

		/// <summary>
		/// Works only in edit mode with a vertex selected; RemoveVertex refuses if fewer than three
		/// vertices would remain.
		/// </summary>
		public void RemoveSelectedVertex()
		{
			if ((m_eMode == EMode.eEdit) && (m_ptChangingVertex != null))
			{
				RemoveVertex(m_ptChangingVertex);
				Invalidate();
			}//if
		}//func RemoveSelectedVertex

		/// <summary>
		/// Returns false for a null or empty path, a missing file or a load error, which is logged;
		/// the image loaded before stays in place.
		/// </summary>
		public bool SetBackgroundImage(string i_sBackgroundImage)
		{
			try
			{
				if (!string.IsNullOrEmpty(i_sBackgroundImage) && File.Exists(i_sBackgroundImage))
				{
					// The loaded image is copied into a new Bitmap, which is what OnPaint draws.
					m_imgBackgroundImage = new Bitmap(Image.FromFile(i_sBackgroundImage));
					m_sBackgroundImage = i_sBackgroundImage;
					Invalidate();
					return true;
				}
			}
			catch (Exception Ex)
			{
				LogEx.Log(Ex.ToString());
			}
			return false;
		}//func SetBackgroundImage
		#endregion

		#region protected member functions
		/// <summary>
		/// Paints back to front: background, plane area and image, frame, polygon fill and outline,
		/// highlighted, selected and hovered edges, then vertices and the move handle, and finally
		/// the labels, so each layer sits on top of the one before.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			// Crossing edges turn every outline and vertex ring red, which is the visible sign of
			// p_bEdgesCrossing.
			Pen penEdges = m_bLineSelection ? s_penCrossEdges : m_penEdges;//default

			//Drawing empty planning area
			e.Graphics.FillRectangle(m_brEmptyBrush, 0, 0, Width - 1, Height - 1);

			// Only edit mode shows the plane rectangle and background image, so vertices can be
			// placed against it.
			if (m_eMode == EMode.eEdit)
			{
				e.Graphics.FillRectangle(s_hbBackgroundImagePlane, m_fPlaneDrawingOffsetX, 
					m_fPlaneDrawingOffsetY, m_fPlaneDrawingWidth, m_fPlaneDrawingHeight);

				if (m_bVisible_BackgroundImage)
				{
					if (m_imgBackgroundImage != null)
					{
						// The pixel offset mode is changed only for the image and restored, so
						// later drawing is unaffected.
						System.Drawing.Drawing2D.PixelOffsetMode oOldPixelMode = e.Graphics.PixelOffsetMode;
						e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
						e.Graphics.DrawImage(m_imgBackgroundImage, m_fPlaneDrawingOffsetX, m_fPlaneDrawingOffsetY,
							m_fPlaneDrawingWidth, m_fPlaneDrawingHeight);
						e.Graphics.PixelOffsetMode = oOldPixelMode;
					}
					else
					{
						// With the image turned on but none loaded, the localized message is
						// centred in the plane rectangle.
						e.Graphics.DrawString(s_sNoBackgroundImage, s_fnBackgroundImage,
							Brushes.Gray, new RectangleF(m_fPlaneDrawingOffsetX, m_fPlaneDrawingOffsetY,
							m_fPlaneDrawingWidth, m_fPlaneDrawingHeight), s_spFormat);
					}//if
				}//if
			}//if

			// Drawing rectangle area
			e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);

			// Drawing plan polygon
			PointF[] ptViewableVertices = ConvertVerticesFromScreenToViewable();

			// Hiding edges also hides the fill and all edge highlights.
			if (m_bVisibleEdges)
			{
				if (ptViewableVertices.Length > 0)
				{
					// In browse mode the fill shows the selection state: green hatch for
					// whole-shape selection, plane hatch while hovering inside, solid otherwise.
					if (m_eMode == EMode.eBrowse)
					{
						if (m_bUnderlineSelectedVertex)
						{
							e.Graphics.FillPolygon(s_hbChangingHatchPlane, ptViewableVertices);
						}
						else if (m_bNoCornerSelection)
						{
							e.Graphics.FillPolygon(m_hbPlaneBrush, ptViewableVertices);
						}
						else
						{
							e.Graphics.FillPolygon(m_brPlaneBrush, ptViewableVertices);
						}
					}
					else if ((m_eMode == EMode.eReadOnly) || (m_eMode == EMode.eEdit))
					{
						// With the background image shown, the half-transparent fill lets it show
						// through.
						if (m_bVisible_BackgroundImage)
						{
							e.Graphics.FillPolygon(m_brBackgroundImagePlaneBrush, ptViewableVertices);
						}
						else
						{
							e.Graphics.FillPolygon(m_brPlaneBrush, ptViewableVertices);
						}
					}
					// Drawing the wide border pen first and the edge pen over it gives each edge a
					// dark outline.
					e.Graphics.DrawPolygon(m_penEdgesBorders, ptViewableVertices);
					e.Graphics.DrawPolygon(penEdges, ptViewableVertices);

					// Each highlighted vertex marks the edge from it to the next vertex, wrapping
					// at the end, with the contrast dimension pen.
					for (int nVertexIndex = 0; nVertexIndex < m_liVertices.Count; nVertexIndex++)
					{
						if (m_liVertices[nVertexIndex].p_bHighlighted)
						{
							int nLineIndex1 = nVertexIndex;
							int nLineIndex2 = (nVertexIndex + 1) % m_liVertices.Count;
							IRoomVertex oVertex1 = m_liVertices[nLineIndex1];
							IRoomVertex oVertex2 = m_liVertices[nLineIndex2];

							PointF ptHighPoint1 = DocPosToScreenPos(oVertex1.p_ptVertexDocPos);
							PointF ptHighPoint2 = DocPosToScreenPos(oVertex2.p_ptVertexDocPos);
							e.Graphics.DrawLine(m_penDimContrast, ptHighPoint1, ptHighPoint2);
						}//if
					}//for

					// The selected edge is drawn as a wide green line with a hatched stroke over
					// it.
					if (m_eMode == EMode.eBrowse)
					{
						if ((m_ptSelectingVertex1 != null) && (m_ptSelectingVertex2 != null))
						{
							PointF ptLastPoint1 = DocPosToScreenPos(m_ptSelectingVertex1.p_ptVertexDocPos);
							PointF ptLastPoint2 = DocPosToScreenPos(m_ptSelectingVertex2.p_ptVertexDocPos);
							e.Graphics.DrawLine(s_penChangingHatchEdgesBorder, ptLastPoint1, ptLastPoint2);
							e.Graphics.DrawLine(s_penChangingHatchEdges, ptLastPoint1, ptLastPoint2);
						}//if

						// The hovered edge is drawn only when both of its ends differ from the
						// selected edge, so the selected edge keeps its green look.
						if ((m_ptUnderliningVertex1 != null) && (m_ptUnderliningVertex1 != m_ptSelectingVertex1) &&
							(m_ptUnderliningVertex2 != null) && (m_ptUnderliningVertex2 != m_ptSelectingVertex2))
						{
							PointF ptLastPoint1 = DocPosToScreenPos(m_ptUnderliningVertex1.p_ptVertexDocPos);
							PointF ptLastPoint2 = DocPosToScreenPos(m_ptUnderliningVertex2.p_ptVertexDocPos);
							e.Graphics.DrawLine(s_penSelectionSelectionEdgesBorder, ptLastPoint1, ptLastPoint2);
							e.Graphics.DrawLine(m_penEdgeHatch, ptLastPoint1, ptLastPoint2);
						}//if
					}//if
				}//if
			}//if

			// The bounding-box centre of the screen polygon is both the move handle position and
			// the shape label anchor; in the designer the origin is used.
			PointF ptBackgroundImageCenter = !DesignMode ? ComputeScreenCenter() : PointF.Empty;

			// Vertices are drawn only in edit mode, and only the editable ones.
			if ((m_eMode == EMode.eEdit) && m_bVisibleVertices)
			{
				PointF ptSelectingVertex = PointF.Empty;
				if (m_ptChangingVertex != null)
				{
					ptSelectingVertex = DocPosToScreenPos(m_ptChangingVertex.p_ptVertexDocPos);
				}

				foreach (IRoomVertex oVertex in m_liVertices)
				{
					if (oVertex.p_bEditable)
					{
						PointF ptLastPoint = DocPosToScreenPos(oVertex.p_ptVertexDocPos);
						e.Graphics.DrawEllipse(m_penEdgesBorders, ptLastPoint.X - m_nVertexRadius, 
							ptLastPoint.Y - m_nVertexRadius, 2 * m_nVertexRadius, 2 * m_nVertexRadius);

						// The vertex whose screen position equals the selected vertex's is drawn
						// in light green; any other vertex at the same pixel position matches too.
						bool bSelectedVertex = (m_ptChangingVertex != null) &&
							Object.Equals(ptLastPoint, ptSelectingVertex);
						e.Graphics.DrawEllipse(bSelectedVertex ? s_penChangingEdges : penEdges, 
							ptLastPoint.X - m_nVertexRadius, ptLastPoint.Y - m_nVertexRadius,
							2 * m_nVertexRadius, 2 * m_nVertexRadius);
					}
				}//for

				// The move handle is a square at the shape centre, shown only while the shape is
				// movable.
				if (m_bShapeMovable)
				{
					e.Graphics.DrawRectangle(m_penEdgesBorders, 
						ptBackgroundImageCenter.X - m_nVertexRadius, ptBackgroundImageCenter.Y - m_nVertexRadius,
						2*m_nVertexRadius, 2* m_nVertexRadius);
					e.Graphics.DrawRectangle(penEdges, 
						ptBackgroundImageCenter.X - m_nVertexRadius, ptBackgroundImageCenter.Y - m_nVertexRadius,
						2 * m_nVertexRadius, 2 * m_nVertexRadius);
				}//if
			}//if

			// Draws the text four times in white, shifted one pixel left, right, up and down, then
			// once in the given brush, which gives a white outline readable on any fill.
			Action<PointF, string, Brush> DrawString = (delegate(PointF i_ptDrawingPos, string i_sLabel, Brush i_brCrossBrush)
			{
				e.Graphics.DrawString(i_sLabel, s_fnLabels, s_brLabel, i_ptDrawingPos.X - 1, i_ptDrawingPos.Y, s_spFormat);
				e.Graphics.DrawString(i_sLabel, s_fnLabels, s_brLabel, i_ptDrawingPos.X + 1, i_ptDrawingPos.Y, s_spFormat);
				e.Graphics.DrawString(i_sLabel, s_fnLabels, s_brLabel, i_ptDrawingPos.X, i_ptDrawingPos.Y - 1, s_spFormat);
				e.Graphics.DrawString(i_sLabel, s_fnLabels, s_brLabel, i_ptDrawingPos.X, i_ptDrawingPos.Y + 1, s_spFormat);
				e.Graphics.DrawString(i_sLabel, s_fnLabels, i_brCrossBrush, i_ptDrawingPos.X, i_ptDrawingPos.Y, s_spFormat);
			});

			if (m_bVisibleLabels || m_bVisibleDimensions)
			{
				// The shape label moves 20 pixels down when the move handle is visible at the
				// centre, so the two don't overlap.
				if (m_bVisibleLabels && !CoreUtils.IsEmptyString(m_sShapeLabel))
				{
					PointF ptShapeTextPos = m_bShapeMovable && m_bVisibleVertices ?
						MathUtils.MoveByOffset_New(ptBackgroundImageCenter, s_ptLabelOffset) : ptBackgroundImageCenter;

					DrawString(ptShapeTextPos, m_sShapeLabel, s_brVertex);
				}//if m_sShapeLabel

				// Each edge label is centred on the midpoint of the edge from a vertex to the next
				// one, wrapping at the end.
				for (int nQuadVertexIndex = 0; nQuadVertexIndex < m_liVertices.Count; nQuadVertexIndex++)
				{
					int nVertexIndex1 = nQuadVertexIndex;
					int nVertexIndex2 = (nQuadVertexIndex + 1) % m_liVertices.Count;

					IRoomVertex oPlaneVertex1 = m_liVertices[nVertexIndex1];
					IRoomVertex oPlaneVertex2 = m_liVertices[nVertexIndex2];

					// Drawing labels
					PointF ptScreenPos1 = DocPosToScreenPos(oPlaneVertex1.p_ptVertexDocPos);
					PointF ptScreenPos2 = DocPosToScreenPos(oPlaneVertex2.p_ptVertexDocPos);

					float fAvgX = ptScreenPos1.X + (ptScreenPos2.X - ptScreenPos1.X) / 2.0f;
					float fAvgY = ptScreenPos1.Y + (ptScreenPos2.Y - ptScreenPos1.Y) / 2.0f;

					string sDrawingLabel = null;
					if (m_bVisibleLabels && !CoreUtils.IsEmptyString(oPlaneVertex1.p_sEdgeLabel))
					{
						sDrawingLabel = oPlaneVertex1.p_sEdgeLabel;
					}

					string sDrawingDim = null;
					if (m_bVisibleDimensions)
					{
						// The stored edge length is divided by 10 and rounded to one decimal: 1234
						// becomes 123.4.
						sDrawingDim = ((float)Math.Round(oPlaneVertex1.p_fEdgeDocLen / 10f, 1)).ToString();
					}

					// Label and length give "Kitchen(123.4)"; either one alone is shown by itself,
					// and with neither the empty string is drawn.
					string sCompositeDrawingLabel = string.Empty;
					if ((sDrawingLabel != null) && (sDrawingDim == null))
					{
						sCompositeDrawingLabel = sDrawingLabel;
					}
					else if ((sDrawingLabel == null) && (sDrawingDim != null))
					{
						sCompositeDrawingLabel = sDrawingDim;
					}
					else if ((sDrawingLabel != null) && (sDrawingDim != null))
					{
						sCompositeDrawingLabel = string.Format("{0}({1})", sDrawingLabel, sDrawingDim);
					}

					DrawString(new PointF(fAvgX, fAvgY), sCompositeDrawingLabel, s_brVertex);
				}//for
			}//if
		}//func OnPaint

		/// <summary>
		/// Browse mode selects the hovered edge or, inside the polygon, the whole shape. Edit mode
		/// hit-tests vertices, inserts a vertex on a hovered edge, and starts a shape drag from the
		/// centre handle.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Read-only mode ignores all clicks.
			if (m_eMode == EMode.eReadOnly)
				return;

			PointF ptViewPos = new Point(e.X, e.Y);
			if (m_eMode == EMode.eBrowse)
			{
				// The hovered edge comes from OnMouseMove, so a click selects what was last
				// hovered.
				if ((m_ptUnderliningVertex1 != null) && (m_ptUnderliningVertex2 != null))
				{
					m_ptSelectingVertex1 = m_ptUnderliningVertex1;
					m_ptSelectingVertex2 = m_ptUnderliningVertex2;
					m_bUnderlineSelectedVertex = false;
					Invalidate();
					if (p_evSelectionChanged != null)
					{
						p_evSelectionChanged(m_ptSelectingVertex1);
					}
				}
				else if (m_bNoCornerSelection)
				{
					// A click inside the polygon but off every edge selects the whole shape and
					// reports null.
					m_bUnderlineSelectedVertex = true;
					m_ptSelectingVertex1 = null;
					m_ptSelectingVertex2 = null;
					Invalidate();
					if (p_evSelectionChanged != null)
					{
						p_evSelectionChanged(null);
					}
				}
			}
			else if (m_eMode == EMode.eEdit)
			{
				// A left click drops the current selection first, so clicking empty space
				// deselects.
				if (e.Button == MouseButtons.Left)
				{
					m_ptChangingVertex = null;
					m_ptOldChangingVertex = null;
				}//if

				// The first editable vertex whose pixel box holds the click wins. A left click
				// starts dragging it and drops the hovered edge, so no vertex is inserted; a right
				// click removes it.
				foreach (IRoomVertex oVertex in m_liVertices)
				{
					if (oVertex.p_bEditable && (ClipViewVertex(ptViewPos, oVertex)))
					{
						if (e.Button == MouseButtons.Left)
						{
							m_ptChangingVertex = oVertex;
							m_ptOldChangingVertex = oVertex;
							m_ptUnderliningVertex1 = null;
							m_ptUnderliningVertex2 = null;
						}
						else if (e.Button == MouseButtons.Right)
						{
							RemoveVertex(oVertex);
						}//if
						break;
					}//if
				}//for

				// A hovered edge remains only when no vertex was hit, and then a left click
				// inserts a vertex there.
				if ((m_ptUnderliningVertex1 != null) && (e.Button == MouseButtons.Left))
				{
					for (int nQuadVertexIndex = 0; nQuadVertexIndex < m_liVertices.Count; nQuadVertexIndex++)
					{
						int nVertexIndex1 = nQuadVertexIndex;
						int nVertexIndex2 = (nQuadVertexIndex + 1) % m_liVertices.Count;

						IRoomVertex oVertex1 = m_liVertices[nVertexIndex1];
						IRoomVertex oVertex2 = m_liVertices[nVertexIndex2];

						// The new vertex goes after the edge's first vertex, at the clicked point
						// converted to document units and clamped to the document.
						if (oVertex1 == m_ptUnderliningVertex1)
						{
							PointF ptDrawingScreenPos = DocPosToDrawingScreenPos(ptViewPos);
							PointF ptScreenPos = ComputeDocPosFromMousePos(ptDrawingScreenPos);
							if (m_delCreateVertex == null)
								break;
							// The length runs from the new vertex to the edge's second vertex: new
							// at (300,400) and next at (300,1000) gives 600.
							float fDeltaX = Math.Abs(oVertex2.p_ptVertexDocPos.X - ptScreenPos.X);
							float fDeltaY = Math.Abs(oVertex2.p_ptVertexDocPos.Y - ptScreenPos.Y);
							float fEdgeLen = (float)Math.Sqrt(Math.Pow(fDeltaX, 2) + Math.Pow(fDeltaY, 2));
							IRoomVertex oNewVertex =  m_delCreateVertex(ptScreenPos, fEdgeLen);
							// After insertion the new vertex is selected and already in drag
							// state, so keeping the button down moves it straight away.
							m_liVertices.Insert(nVertexIndex1 + 1, oNewVertex);
							
							UpdateLabels();
							CheckForEdgesSizeTooShort();
							m_ptChangingVertex = oNewVertex;
							m_ptOldChangingVertex = oNewVertex;
							m_ptUnderliningVertex1 = null;
							m_ptUnderliningVertex2 = null;
							break;
						}//if
					}//for
				}//if

				// A shape drag starts only when no vertex was hit, the shape is movable and the
				// click is inside the centre handle box.
				m_bDragScreen = m_ptChangingVertex == null && m_bShapeMovable ? IsUnderPos(ptViewPos) : false;

				// Raised after every edit-mode click, with null when no vertex is selected.
				if (p_evSelectionChanged != null)
				{
					p_evSelectionChanged(m_ptChangingVertex);
				}
				Invalidate();
			}//if
		}//func OnMouseDown

		/// <summary>
		/// Browse mode updates hover state and the cursor. Edit mode either drags the selected
		/// vertex with snapping, drags the whole shape, or updates the hover cursor and the hovered
		/// edge.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (m_eMode == EMode.eReadOnly)
				return;

			PointF ptViewPos = new Point(e.X, e.Y);
			if (m_eMode == EMode.eBrowse)
			{
				// Only changes that affect the picture trigger a repaint, which limits repaints
				// during plain mouse movement.
				bool bRedraw = false;
				IRoomVertex oOldUnderliningVertex1 = m_ptUnderliningVertex1;
				IRoomVertex oOldUnderliningVertex2 = m_ptUnderliningVertex2;
				bool bHadUnderlinedVertices = (oOldUnderliningVertex1 != null) && (oOldUnderliningVertex2 != null);
				bool bOldUnderliningVertex = m_bNoCornerSelection;
				// CollideWithEdge writes the hovered edge fields directly, setting both to null
				// when no edge is hit.
				bool bCollidedWithEdge = CollideWithEdge(ptViewPos, out m_ptUnderliningVertex1, out m_ptUnderliningVertex2);
				if (bCollidedWithEdge)
				{
					// A new hovered edge triggers a repaint only when both of its ends differ from
					// the previous ones.
					if ((m_ptUnderliningVertex1 != oOldUnderliningVertex1) && (m_ptUnderliningVertex2 != oOldUnderliningVertex2))
					{
						bRedraw = true;
					}
					m_bNoCornerSelection = false;
				}
				else
				{
					m_bNoCornerSelection = CollideWithPolygon(ptViewPos);
				}
				
				Cursor = bCollidedWithEdge || m_bNoCornerSelection ? s_csHandCursor : s_csDefaultCursor;
				
				// Entering or leaving the polygon, or starting or stopping hovering an edge, also
				// needs a repaint.
				bRedraw |= (m_bNoCornerSelection != bOldUnderliningVertex) || (bCollidedWithEdge != bHadUnderlinedVertices);
				if (bRedraw)
				{
					Invalidate();
				}
			}//if
			else if (m_eMode == EMode.eEdit)
			{
				// A vertex drag is active between a left click on a vertex and mouse up.
				if (m_ptOldChangingVertex != null)
				{
					Cursor = s_csLockCursor;

					// The mouse is turned into plane-relative pixels and clamped to the plane
					// before being tested against the other vertices.
					PointF ptScreenPos = DrawingScreenPosToScreenPos(ptViewPos);
					PointF ptVertexScreenPos = ComputeScreenPosFromMousePos(ptScreenPos);
					bool bCollideWithVertex = false;
					// The vertex stays where it is whenever the pointer comes within
					// m_nVertexChangingRadius pixels of any other vertex on both axes.
					foreach (IRoomVertex oVertex in m_liVertices)
					{
						if (oVertex != m_ptOldChangingVertex)
						{
							PointF ptVertexDrawingScreenPos = ScreenPosToDocPos(oVertex.p_ptVertexDocPos);
							if (((ptVertexScreenPos.X >= ptVertexDrawingScreenPos.X - m_nVertexChangingRadius) &&
								(ptVertexScreenPos.X <= ptVertexDrawingScreenPos.X + m_nVertexChangingRadius) &&
								(ptVertexScreenPos.Y >= ptVertexDrawingScreenPos.Y - m_nVertexChangingRadius) &&
								(ptVertexScreenPos.Y <= ptVertexDrawingScreenPos.Y + m_nVertexChangingRadius)))
							{
								bCollideWithVertex = true;
								break;
							}//if
						}//if
					}//for

					if (!bCollideWithVertex)
					{
						// The target in document units is the mouse position converted back and
						// clamped to the document rectangle.
						PointF ptMouseDocPos = DocPosToDrawingScreenPos(ptViewPos);
						PointF ptOldVertexScreenPos = ComputeDocPosFromMousePos(ptMouseDocPos);
						for (int nQuadVertexIndex = 0; nQuadVertexIndex < m_liVertices.Count; nQuadVertexIndex++)
						{
							if (m_liVertices[nQuadVertexIndex] == m_ptOldChangingVertex)
							{
								// The previous and next vertices wrap around the list, so the
								// first and last vertex are neighbours.
								int nLastVertexIndex = (nQuadVertexIndex - 1 + m_liVertices.Count) % m_liVertices.Count;
								int nNextVertexIndex = (nQuadVertexIndex + 1) % m_liVertices.Count;
								IRoomVertex oLastVertex = m_liVertices[nLastVertexIndex];
								IRoomVertex oNextVertex = m_liVertices[nNextVertexIndex];

								PointF ptLastScreenPos = ScreenPosToDocPos(oLastVertex.p_ptVertexDocPos);
								PointF ptNextScreenPos = ScreenPosToDocPos(oNextVertex.p_ptVertexDocPos);

								float fLastDeltaX = Math.Abs(ptVertexScreenPos.X - ptLastScreenPos.X);
								float fLastDeltaY = Math.Abs(ptVertexScreenPos.Y - ptLastScreenPos.Y);
								float fNextDeltaX = Math.Abs(ptVertexScreenPos.X - ptNextScreenPos.X);
								float fNextDeltaY = Math.Abs(ptVertexScreenPos.Y - ptNextScreenPos.Y);

								// Snapping: if the pointer is within 2.5 pixels of a neighbour's
								// X, the vertex takes the nearer neighbour's exact X, and likewise
								// for Y. With the pointer at 100 px, the previous vertex at 101.5
								// and the next at 140, the vertex takes the previous vertex's X,
								// keeping walls exactly straight.
								if (Math.Min(fLastDeltaX, fNextDeltaX) <= 2.5f)
								{
									IRoomVertex ptNearerVertex = fLastDeltaX < fNextDeltaX ? oLastVertex : oNextVertex;
									ptOldVertexScreenPos.X = ptNearerVertex.p_ptVertexDocPos.X;
								}//if
								if (Math.Min(fLastDeltaY, fNextDeltaY) <= 2.5f)
								{
									IRoomVertex ptNearerVertex = fLastDeltaY < fNextDeltaY ? oLastVertex : oNextVertex;
									ptOldVertexScreenPos.Y = ptNearerVertex.p_ptVertexDocPos.Y;
								}//if
								break;
							}//if
						}//for

						// Any geometry change must rerun the checks so the movable flag, crossing
						// flag and stored edge lengths stay current.
						m_ptOldChangingVertex.p_ptVertexDocPos = ptOldVertexScreenPos;

						ComputeBoundsCheck();
						CheckForEdgesCrossing();
						CheckForEdgesSizeTooShort();
						Invalidate();
					}//if
				}//if
				else if (m_bDragScreen)
				{
					// The whole shape moves so that its centre follows the mouse, both measured in
					// document units.
					Cursor = s_csLockCursor;

					PointF ptMouseDrawingScreenPos = DocPosToDrawingScreenPos(ptViewPos);
					PointF ptMouseDocPos = ComputeDocPosFromMousePos(ptMouseDrawingScreenPos);
					PointF ptCenterScreenPosBeforeDrag = ComputeDrawingScreenCenter();

					// X and Y are tested separately, so a shape blocked on one axis still slides
					// along the other.
					PointF ptVectorX = new PointF(ptMouseDocPos.X - ptCenterScreenPosBeforeDrag.X, 0);
					bool bResultX = CheckDragging(ptVectorX);
					PointF ptVectorY = new PointF(0, ptMouseDocPos.Y - ptCenterScreenPosBeforeDrag.Y);
					bool bResultY = CheckDragging(ptVectorY);

					// If neither axis allows the move without a vertex leaving the document,
					// nothing moves.
					if (bResultX == false && bResultY == false)
						return;

					PointF ptMoveOffset;

					if (bResultX && bResultY)
						ptMoveOffset = new PointF(ptVectorX.X, ptVectorY.Y);
					else
						ptMoveOffset = bResultX ? ptVectorX : ptVectorY;

					// Every vertex gets the same offset, so the shape keeps its form.
					foreach (IRoomVertex oVertex in m_liVertices)
					{
						PointF ptVertexDocPosAfterDrag = MathUtils.MoveByOffset_New(oVertex.p_ptVertexDocPos, ptMoveOffset);
						oVertex.p_ptVertexDocPos = ptVertexDocPosAfterDrag;
					}//foreach

					Invalidate();
				}
				else
				{
					// Without a drag in progress, the lock cursor shows over an editable vertex or
					// the centre handle.
					bool bCollideWithVertex = false;
					foreach (IRoomVertex oVertex in m_liVertices)
					{
						if (oVertex.p_bEditable)
						{
							bCollideWithVertex = ClipViewVertex(ptViewPos, oVertex);
							if (bCollideWithVertex)
								break;
						}//if
					}//for
					if (!bCollideWithVertex && m_bShapeMovable)
					{
						bCollideWithVertex = IsUnderPos(ptViewPos);
					}
					Cursor = bCollideWithVertex ? s_csLockCursor : s_csDefaultCursor;

					// Away from vertices the hovered edge is updated for a later click-to-insert;
					// over a vertex it keeps its previous value.
					if (!bCollideWithVertex)
					{
						if (CollideWithEdge(ptViewPos, out m_ptUnderliningVertex1, out m_ptUnderliningVertex2))
						{
							Cursor = s_csLinkCursor;
							return;
						}//if
					}
				}//if
			}//if
		}//func OnMouseMove

		/// <summary>
		/// Ends any vertex or shape drag; the selected vertex stays selected.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			m_ptOldChangingVertex = null;
			m_bDragScreen = false;
		}//func OnMouseUp

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);
		}//func OnMouseHover

		/// <summary>
		/// Clears hover state so no edge or fill stays highlighted after the pointer leaves.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_ptUnderliningVertex1 = null;
			m_ptUnderliningVertex2 = null;
			m_bNoCornerSelection = false;
			Invalidate();
		}//func OnMouseLeave

		/// <summary>
		/// The background gradient runs corner to corner, so it is rebuilt at the new size, and the
		/// plane rectangle is refitted.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			m_brEmptyBrush = new LinearGradientBrush(new Point(0, 0),
				new Point(Width, Height), Color.White, Color.SkyBlue);
			UpdateDimensions(m_szPlaneDocumentSize);
			Invalidate();
		}//func OnSizeChanged
		#endregion

		#region private member functions

		/// <summary>
		/// A polygon needs at least three vertices, so removal is allowed only from four upward;
		/// otherwise an error box is shown and the list is unchanged.
		/// </summary>
		private void RemoveVertex(IRoomVertex i_oVertex)
		{
			if (m_liVertices.Count >= 4)
			{
				// Clears the selection if the removed vertex was selected, then reruns labels and
				// all checks.
				m_liVertices.Remove(i_oVertex);
				if (i_oVertex == m_ptChangingVertex)
				{
					m_ptChangingVertex = null;
					m_ptOldChangingVertex = null;
				}
				UpdateLabels();
				ComputeBoundsCheck();
				CheckForEdgesCrossing();
				CheckForEdgesSizeTooShort();
			}//if
			else
			{
				MessageBox.Show(ResourceManagerEx.GetString("RoomView_VertexRemovingError_Text"),
					ResourceManagerEx.GetString("Constant_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}//if
		}//func RemoveVertex

		/// <summary>
		/// A null list leaves the current polygon unchanged.
		/// </summary>
		private void ImportPlanePolygon(List<IRoomVertex> i_liDocVertices)
		{
			if (i_liDocVertices == null)
				return;

			// The view works on clones with positions clamped to the document, so it does not
			// change the vertices passed in.
			m_liVertices = new List<IRoomVertex>(i_liDocVertices.Count);
			// The shape may become movable unless any imported vertex is a CWallVertex.
			m_bMyFirstBoundsCheck = true;
			foreach (IRoomVertex oVertex in i_liDocVertices)
			{
				IRoomVertex oCloneVertex = oVertex.Clone();
				oCloneVertex.p_ptVertexDocPos = ComputeDocPosFromMousePos(oVertex.p_ptVertexDocPos);
				m_liVertices.Add(oCloneVertex);

				if (oVertex is CWallVertex)
					m_bMyFirstBoundsCheck = false;
			}//for
			UpdateLabels();
			ComputeBoundsCheck();
			CheckForEdgesCrossing();
			CheckForEdgesSizeTooShort();
			Invalidate();
		}//func ImportPlanePolygon

		/// <summary>
		/// Fits the document aspect ratio into the control with a margin nDim of 20 pixels. At
		/// 192x192 with a 1500x2000 document, full width would need 202.67 px of height but only
		/// 152 fit, so height is 152, width 114, and the plane is centred at offsets (39, 20).
		/// </summary>
		private void UpdateDimensions(SizeF i_szPlaneDocumentSize)
		{
			int nDim = m_eMode == EMode.eReadOnly || m_eMode == EMode.eBrowse ? 20 : 20;
			float fScreenAreaDim1 = Width - 2 * nDim;
			float fScreenAreaDim2 = fScreenAreaDim1 * 
				i_szPlaneDocumentSize.Height / i_szPlaneDocumentSize.Width;
			// If the width-limited height fits, the plane spans the width and is centred
			// vertically; otherwise it spans the height and is centred horizontally.
			if (fScreenAreaDim2 < Height - 2 * nDim)
			{
				m_fPlaneDrawingWidth = fScreenAreaDim1;
				m_fPlaneDrawingHeight = fScreenAreaDim2;
				m_fPlaneDrawingOffsetX = nDim;
				m_fPlaneDrawingOffsetY = (Height - m_fPlaneDrawingHeight) / 2;
			}
			else
			{
				m_fPlaneDrawingHeight = Height - 2 * nDim;
				m_fPlaneDrawingWidth = m_fPlaneDrawingHeight * 
					i_szPlaneDocumentSize.Width / i_szPlaneDocumentSize.Height;
				m_fPlaneDrawingOffsetY = nDim;
				m_fPlaneDrawingOffsetX = (Width - m_fPlaneDrawingWidth) / 2;
			}
		}//func UpdateDimensions

		/// <summary>
		/// Tests each edge against every later edge and stops at the first intersection; the result
		/// drives the red outline and p_bEdgesCrossing.
		/// </summary>
		private bool CheckForEdgesCrossing()
		{
			bool bQuadsCrossing = false;
			for (int nQuadEdgeIndex = 0; nQuadEdgeIndex < m_liVertices.Count && !bQuadsCrossing; nQuadEdgeIndex++)
			{
				int nVertexIndex1 = nQuadEdgeIndex;
				int nVertexIndex2 = (nQuadEdgeIndex + 1) % m_liVertices.Count;

				IRoomVertex oPlaneVertex1 = m_liVertices[nVertexIndex1];
				IRoomVertex oPlaneVertex2 = m_liVertices[nVertexIndex2];

				for (int nQuadLinesIndex = nQuadEdgeIndex + 1; nQuadLinesIndex < m_liVertices.Count; nQuadLinesIndex++)
				{
					int nLineVertexIndex1 = nQuadLinesIndex;
					int nLineVertexIndex2 = (nQuadLinesIndex + 1) % m_liVertices.Count;

					IRoomVertex oTestPlaneVertex1 = m_liVertices[nLineVertexIndex1];
					IRoomVertex oTestPlaneVertex2 = m_liVertices[nLineVertexIndex2];

					PointF ptCrossPoint;
					bQuadsCrossing = MathUtils.LinesIntersection(
						oPlaneVertex1.p_ptVertexDocPos, oPlaneVertex2.p_ptVertexDocPos, 
						oTestPlaneVertex1.p_ptVertexDocPos, oTestPlaneVertex2.p_ptVertexDocPos,
						true, out ptCrossPoint);

					if (bQuadsCrossing)
						break;
				}//for
			}//for
			// Cached for painting and for p_bEdgesCrossing.
			m_bLineSelection = bQuadsCrossing;
			return bQuadsCrossing;
		}//func CheckForEdgesCrossing

		/// <summary>
		/// Adds the plane offset to plane-relative pixels, which gives control pixels.
		/// </summary>
		private PointF ScreenPosToDrawingScreenPos(PointF i_ptScreenPos)
		{
			PointF ptResult = new PointF(
				m_fPlaneDrawingOffsetX + i_ptScreenPos.X, m_fPlaneDrawingOffsetY + i_ptScreenPos.Y);
			return ptResult;
		}//func ScreenPosToDrawingScreenPos

		/// <summary>
		/// Subtracts the plane offset, turning control pixels into plane-relative pixels.
		/// </summary>
		private PointF DrawingScreenPosToScreenPos(PointF i_ptDrawingPos)
		{
			PointF ptResult = new PointF(
				i_ptDrawingPos.X - m_fPlaneDrawingOffsetX, i_ptDrawingPos.Y - m_fPlaneDrawingOffsetY);
			return ptResult;
		}//func DrawingScreenPosToScreenPos

		/// <summary>
		/// Clamps plane-relative pixels into the plane rectangle, from 0 up to its width and
		/// height.
		/// </summary>
		private PointF ComputeScreenPosFromMousePos(PointF i_ptDocPos)
		{
			PointF ptResult = i_ptDocPos;

			float fScreenPos_X = ptResult.X;
			if (fScreenPos_X < 0)
				fScreenPos_X = 0;
			else if (fScreenPos_X >= m_fPlaneDrawingWidth)
				fScreenPos_X = (m_fPlaneDrawingWidth > 0 ? m_fPlaneDrawingWidth : 0);

			float fScreenPos_Y = ptResult.Y;
			if (fScreenPos_Y < 0)
				fScreenPos_Y = 0;
			else if (fScreenPos_Y >= m_fPlaneDrawingHeight)
				fScreenPos_Y = (m_fPlaneDrawingWidth > 0 ? m_fPlaneDrawingHeight : 0);

			ptResult = new PointF(fScreenPos_X, fScreenPos_Y);

			return ptResult;
		}//func ComputeScreenPosFromMousePos

		/// <summary>
		/// Maps document units to control pixels: offset plus position times drawing size over
		/// document size. With the 192x192 example, (750,1000) maps to (39+57, 20+76) = (96,96).
		/// </summary>
		private PointF DocPosToScreenPos(PointF i_ptDocPos)
		{
			PointF ptResult = new PointF(
				m_fPlaneDrawingOffsetX + i_ptDocPos.X * (Width - 2 * m_fPlaneDrawingOffsetX) / m_szPlaneDocumentSize.Width,
				m_fPlaneDrawingOffsetY + i_ptDocPos.Y * (Height - 2 * m_fPlaneDrawingOffsetY) / m_szPlaneDocumentSize.Height);
			return ptResult;
		}//func DocPosToScreenPos

		/// <summary>
		/// Inverse of DocPosToScreenPos, mapping control pixels to document units: (96,96) maps
		/// back to (750,1000) in the example.
		/// </summary>
		private PointF DocPosToDrawingScreenPos(PointF i_ptDocPos)
		{
			PointF ptResult = new PointF(
				(i_ptDocPos.X - m_fPlaneDrawingOffsetX) * m_szPlaneDocumentSize.Width / (Width - 2 * m_fPlaneDrawingOffsetX),
				(i_ptDocPos.Y - m_fPlaneDrawingOffsetY) * m_szPlaneDocumentSize.Height / (Height - 2 * m_fPlaneDrawingOffsetY));
			return ptResult;
		}//func DocPosToDrawingScreenPos

		/// <summary>
		/// Scales document units to plane-relative pixels, without the offset.
		/// </summary>
		private PointF ScreenPosToDocPos(PointF i_ptDrawingPos)
		{
			PointF ptResult = new PointF(
				i_ptDrawingPos.X * (Width - 2 * m_fPlaneDrawingOffsetX) / m_szPlaneDocumentSize.Width,
				i_ptDrawingPos.Y * (Height - 2 * m_fPlaneDrawingOffsetY) / m_szPlaneDocumentSize.Height);
			return ptResult;
		}//func ScreenPosToDocPos

		/// <summary>
		/// Scales plane-relative pixels to document units, without the offset.
		/// </summary>
		private PointF DrawingScreenPosToDocPos(PointF i_ptDrawingPos)
		{
			PointF ptResult = new PointF(
				i_ptDrawingPos.X * m_szPlaneDocumentSize.Width / (Width - 2 * m_fPlaneDrawingOffsetX),
				i_ptDrawingPos.Y * m_szPlaneDocumentSize.Height / (Height - 2 * m_fPlaneDrawingOffsetY));
			return ptResult;
		}//func DrawingScreenPosToDocPos

		/// <summary>
		/// Clamps a document position into the document rectangle, inclusive at both ends.
		/// </summary>
		private PointF ComputeDocPosFromMousePos(PointF i_ptDocPos)
		{
			PointF ptResult = i_ptDocPos;

			float fDocPos_X = ptResult.X;
			if (fDocPos_X < 0)
				fDocPos_X = 0;
			else if (fDocPos_X > m_szPlaneDocumentSize.Width)
				fDocPos_X = m_szPlaneDocumentSize.Width;

			float fDocPos_Y = ptResult.Y;
			if (fDocPos_Y < 0)
				fDocPos_Y = 0;
			else if (fDocPos_Y > m_szPlaneDocumentSize.Height)
				fDocPos_Y = m_szPlaneDocumentSize.Height;

			ptResult = new PointF(fDocPos_X, fDocPos_Y);

			return ptResult;
		}//func ComputeDocPosFromMousePos

		/// <summary>
		/// Returns true when the position lies inside the document rectangle, edges included, and
		/// false outside it.
		/// </summary>
		private bool CheckForDocPosCollision(PointF i_ptDocPos)
		{
			float fPlanePos_X = i_ptDocPos.X;
			if (fPlanePos_X < 0)
			{
				return false;
			}
			else if (fPlanePos_X > m_szPlaneDocumentSize.Width)
			{
				return false;
			}

			float fPlanePos_Y = i_ptDocPos.Y;
			if (fPlanePos_Y < 0)
			{
				return false;
			}
			else if (fPlanePos_Y > m_szPlaneDocumentSize.Height)
			{
				return false;
			}

			return true;
		}//func CheckForDocPosCollision

		/// <summary>
		/// Inclusive square test: with a radius of 10 around (96,96), X and Y must both lie in
		/// [86,106].
		/// </summary>
		private bool CheckForDrawingScreenPosCollisionWithVertex(PointF i_ptDrawingScreenPos, PointF i_ptDrawingCenterScreenPos)
		{
			if ((i_ptDrawingScreenPos.X >= i_ptDrawingCenterScreenPos.X - m_nVertexChangingRadius) &&
				(i_ptDrawingScreenPos.X <= i_ptDrawingCenterScreenPos.X + m_nVertexChangingRadius))
				if ((i_ptDrawingScreenPos.Y >= i_ptDrawingCenterScreenPos.Y - m_nVertexChangingRadius) &&
					(i_ptDrawingScreenPos.Y <= i_ptDrawingCenterScreenPos.Y + m_nVertexChangingRadius))
						return true;
			return false;
		}//func CheckForDrawingScreenPosCollisionWithVertex

		/// <summary>
		/// Converts the vertex to control pixels, then box-tests the mouse position against it.
		/// </summary>
		private bool ClipViewVertex(PointF i_ptDrawingScreenPos, IRoomVertex i_oVertex)
		{
			PointF ptDrawingCenterScreenPos = DocPosToScreenPos(i_oVertex.p_ptVertexDocPos);
			return CheckForDrawingScreenPosCollisionWithVertex(i_ptDrawingScreenPos, ptDrawingCenterScreenPos);
		}//func ClipViewVertex

		/// <summary>
		/// Tests the mouse against the centre handle box, which is the one drawn in OnPaint.
		/// </summary>
		private bool IsUnderPos(PointF i_ptDrawingScreenPos)
		{
			PointF ptDrawingCenterScreenPos = ComputeScreenCenter();
			return CheckForDrawingScreenPosCollisionWithVertex(i_ptDrawingScreenPos, ptDrawingCenterScreenPos);
		}

		/// <summary>
		/// Shape centre in control pixels, from the bounding box of the screen polygon.
		/// </summary>
		private PointF ComputeScreenCenter()
		{
			return MathUtils.GetMedianPoint_BoundingBox(ConvertVerticesFromScreenToViewable());
		}

		/// <summary>
		/// The shape centre in document units, which the shape drag compares with the mouse.
		/// </summary>
		private PointF ComputeDrawingScreenCenter()
		{
			PointF ptScreenPos = ComputeScreenCenter();
			return DocPosToDrawingScreenPos(ptScreenPos);
		}

		/// <summary>
		/// The shape is movable only when it was imported without wall vertices and its bounding
		/// box, in document units, does not nearly fill the document.
		/// </summary>
		private void ComputeBoundsCheck()
		{
			m_bShapeMovable = false;

			if (!m_bMyFirstBoundsCheck)
				return;

			// Starts from the bounding box in control pixels, and DocPosToDrawingScreenPos
			// converts its corners back to document units.
			RectangleF oBoundingRectangle = MathUtils.GetBoundingBox(ConvertVerticesFromScreenToViewable());

			//top-left
			PointF ptTopLeft = DocPosToDrawingScreenPos(new PointF(oBoundingRectangle.Left, oBoundingRectangle.Top));
			// A top-left corner more than 10 units from the origin on either axis means there is
			// room to move.
			if (ptTopLeft.X > 10 || ptTopLeft.Y > 10)
			{
				m_bShapeMovable = true;
			}//if

			if (!m_bShapeMovable)
			{
				//bottom-right
				PointF ptBottomRight = DocPosToDrawingScreenPos(new PointF(oBoundingRectangle.Right, oBoundingRectangle.Bottom));
				// Otherwise the bottom-right corner is checked: in a 1500x2000 document a box
				// ending at X = 1200 is below 1490, so the shape is movable.
				if (ptBottomRight.X < m_szPlaneDocumentSize.Width - 10 || ptBottomRight.Y < m_szPlaneDocumentSize.Height - 10)
				{
					m_bShapeMovable = true;
				}//if
			}//if
		}

		/// <summary>
		/// True only if every vertex moved by the vector stays inside the document rectangle.
		/// </summary>
		private bool CheckDragging(PointF i_ptVector)
		{
			foreach (IRoomVertex oVertex in m_liVertices)
			{
				PointF ptVertexDocPosAfterDrag = MathUtils.MoveByOffset_New(oVertex.p_ptVertexDocPos, i_ptVector);
				if (CheckForDocPosCollision(ptVertexDocPosAfterDrag) == false)
					return false;
			}//foreach
			return true;
		}

		/// <summary>
		/// Returns the first edge, in list order, whose line drawn with a pen of width
		/// m_nVertexSelectionRadius covers the point, so the hit band is about half that width on
		/// each side.
		/// </summary>
		private bool CollideWithEdge(PointF i_ptDrawingScreenPos, out IRoomVertex o_oVertex1, out IRoomVertex o_oVertex2)
		{
			o_oVertex1 = null;
			o_oVertex2 = null;
			for (int nQuadVertexIndex = 0; nQuadVertexIndex < m_liVertices.Count; nQuadVertexIndex++)
			{
				//get neighbours
				int nVertexIndex1 = nQuadVertexIndex;
				int nVertexIndex2 = (nQuadVertexIndex + 1) % m_liVertices.Count;

				IRoomVertex oVertex1 = m_liVertices[nVertexIndex1];
				IRoomVertex oVertex2 = m_liVertices[nVertexIndex2];

				//convert doc to screen
				PointF ptDrawingScreenPos1 = DocPosToScreenPos(oVertex1.p_ptVertexDocPos);
				PointF ptDrawingScreenPos2 = DocPosToScreenPos(oVertex2.p_ptVertexDocPos);

				// Edges whose ends share one pixel are skipped, since a path with a zero-length
				// line has no outline to test.
				if (ptDrawingScreenPos1 != ptDrawingScreenPos2)
				{
					Pen penLine = new Pen(Color.Black, m_nVertexSelectionRadius);
					GraphicsPath gpLine = new GraphicsPath();
					gpLine.AddLine(ptDrawingScreenPos1, ptDrawingScreenPos2);
					bool bOnEdge = gpLine.IsOutlineVisible(i_ptDrawingScreenPos, penLine);
					penLine.Dispose();
					if (bOnEdge)
					{
						o_oVertex1 = oVertex1;
						o_oVertex2 = oVertex2;
						return true;
					}//if
				}//if
			}//for
			return false;
		}//func CollideWithEdge

		/// <summary>
		/// Point-in-fill test on the screen polygon; an empty vertex list counts as no hit.
		/// </summary>
		private bool CollideWithPolygon(PointF i_ptDrawingScreenPos)
		{
			GraphicsPath gpPolygon = new GraphicsPath();
			PointF[] ptViewableVertices = ConvertVerticesFromScreenToViewable();
			// A polygon path needs points, so the empty case returns before AddPolygon.
			if (ptViewableVertices.Length == 0)
				return false;
			gpPolygon.AddPolygon(ptViewableVertices);
			return gpPolygon.IsVisible(i_ptDrawingScreenPos);
		}//func CollideWithPolygon

		/// <summary>
		/// Screen positions in list order, used for filling, outlining, bounding boxes and hit
		/// tests.
		/// </summary>
		private PointF[] ConvertVerticesFromScreenToViewable()
		{
			PointF[] ptViewableVertices = new PointF[m_liVertices.Count];
			int nViewableVertexIndex = 0;
			foreach (IRoomVertex oVertex in m_liVertices)
			{
				//vertex1 to view
				PointF ptPoint = DocPosToScreenPos(oVertex.p_ptVertexDocPos);
				ptViewableVertices[nViewableVertexIndex] = ptPoint;
				nViewableVertexIndex++;
			}//for
			return ptViewableVertices;
		}//func ConvertVerticesFromScreenToViewable

		/// <summary>
		/// Lets the host relabel edges after structural changes; nothing happens while no delegate
		/// is set.
		/// </summary>
		private void UpdateLabels()
		{
			if (m_delUpdateEdgesLabels != null)
			{
				m_delUpdateEdgesLabels(m_liVertices);
			}
		}//func UpdateLabels

		/// <summary>
		/// Stores each edge length, in document units, on the edge's first vertex; OnPaint shows
		/// that value as the dimension. From (0,0) to (300,400) the length is 500, shown as 50. Any
		/// edge under one unit sets p_bEdgesTooShort.
		/// </summary>
		private void CheckForEdgesSizeTooShort()
		{
			p_bEdgesTooShort = false;
			for (int nQuadLinesIndex = 0; nQuadLinesIndex < m_liVertices.Count; nQuadLinesIndex++)
			{
				int nLineVertexIndex1 = nQuadLinesIndex;
				int nLineVertexIndex2 = (nQuadLinesIndex + 1) % m_liVertices.Count;

				IRoomVertex oTestPlaneVertex1 = m_liVertices[nLineVertexIndex1];
				IRoomVertex oTestPlaneVertex2 = m_liVertices[nLineVertexIndex2];

				float fDeltaX = Math.Abs(oTestPlaneVertex2.p_ptVertexDocPos.X - oTestPlaneVertex1.p_ptVertexDocPos.X);
				float fDeltaY = Math.Abs(oTestPlaneVertex2.p_ptVertexDocPos.Y - oTestPlaneVertex1.p_ptVertexDocPos.Y);
				float fEdgeLen = (float)Math.Sqrt(Math.Pow(fDeltaX, 2) + Math.Pow(fDeltaY, 2));
				// This stored length is what the dimension label shows, so the check has to run
				// after every move.
				oTestPlaneVertex1.p_fEdgeDocLen = fEdgeLen;
				if (fEdgeLen < 1)
				{
					p_bEdgesTooShort = true;
				}
			}//for
		}//func CheckForEdgesSizeTooShort

		/// <summary>
		/// Sets the designer name and a default 192x192 size, which UpdateDimensions later fits the
		/// plane into.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "RoomView";
			this.Size = new System.Drawing.Size(192, 192);
		}//func InitializeComponent
		#endregion

	}//class RoomView
}//namespace MelmeNia.Controls
