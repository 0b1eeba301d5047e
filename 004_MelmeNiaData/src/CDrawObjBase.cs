/*
 * Base class for a drawable polygon: it keeps unrotated vertex points and a rotation angle, builds
 * a GDI+ outline path from them, and draws, hit-tests, moves, resizes, clones and snapshots that
 * shape. Geometry flows from InitBaseCoords into DoRotationByOrigin, which rebuilds m_pathOutline
 * from the base points, rotates it about an origin, refreshes the segment vectors and marks the
 * cached bounds and position stale. Drawing, hit tests, bounds and position are all read from that
 * path. Pens and brushes are derived from the colour, width and transparency fields, so the
 * setters recreate them whenever one of those changes. Static members hold settings shared by
 * every instance: the zoom level, the dotted selection pen and the auxiliary debug-drawing
 * switches and colours. Serialization writes a versioned binary buffer, and OnDeserialization must
 * run afterwards to rebuild the path, pen and brush, because they are not stored.
 */
#pragma warning disable 618

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

using MelmeNia.Components;
using MelmeNia.Core;

namespace MelmeNia.Data {
	[Serializable]
	public class CDrawObjBase : IDeserializationCallback, ISerializable {
		#region Members

		// Internal Zoom Level that derivates must use to draw objects by default
		public const float def_fBaseZoomLevel_Internal = 0.30f;
		public const int def_nBaseZoomLevel_Percentage = 100;
		protected const float def_fSelectedOutlineSize = 7.0f;

		// Use these features to see how it works on Debug-mode only! (Be careful of performance)
		protected const float def_aux_fLineWidth = 0.0f;
		protected const float def_aux_fPointSize = 2.0f;
		protected const float def_aux_fMedianPointSize = 1.0f;
		protected const float def_aux_fOriginPointSize = 3.0f;


		//#######################################
		//########   PUBLIC COMMON USE   ########
		//#######################################

		// Constructors & Destructor

		//** Constructors by BOUNDING-BOX **//
		public CDrawObjBase ( PointF i_ptPos, SizeF i_szSize, float i_fRotAngle ) {
			// Turns the box into four corner points and goes through the same validation and path
			// building as the point-based constructor.
			InitCoords(i_ptPos, i_szSize, i_fRotAngle);
			InitOutlineStyle();
		}

		//** Constructors by POINTS **//
		public CDrawObjBase ( PointF[] i_arrPoints, float i_fRotAngle ) {
			// Path, size and median point must exist before InitOutlineStyle runs, because later
			// hit tests and drawing read m_pathOutline.
			InitBaseCoords(i_arrPoints, i_fRotAngle);
			InitOutlineStyle();
		}


		// Public Serialization methods / constructor

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData ( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext ) {
			// The guid of the object type is not saved, we create a specific guid per object type!

			FastSerializationWriter oSerializationWriter = FastSerializationWriter.GetWriter();

			// Write CDrawObjBase versioning settings: ensuring object version compatibility

			oSerializationWriter.Write((int)1);


			// Write CDrawObjBase serializable data

			oSerializationWriter.Write(m_arrPoints_Base);
			// The field order here is the wire format: the deserialization constructor reads the
			// fields back in exactly this sequence, so both must change together.
			oSerializationWriter.Write(m_ptMedianPoint_Base);
			oSerializationWriter.Write(m_szSize_Base);
			oSerializationWriter.Write(m_fRotAngle);
			oSerializationWriter.Write(m_bSelectable);
			oSerializationWriter.Write(m_diDrawModes);
			oSerializationWriter.Write(m_sTag);
			oSerializationWriter.Write(m_nTransparencyLevel);
			oSerializationWriter.Write(m_colOutline);
			oSerializationWriter.Write(m_colFillOutline);
			oSerializationWriter.Write(m_fOutlineSize);
			oSerializationWriter.Write(m_bOutlineVisible);
			oSerializationWriter.Write(m_bFillOutlineVisible);

			// The whole object is stored as one binary blob under the "Buffer" key, which the
			// deserialization constructor looks up by the same name.
			oSerializationWriter.AddBufferToSerializationInfo(i_oSerializationInfo, "Buffer");
		}

		/// <summary>
		/// Restores only the fields that GetObjectData wrote; path, pen and brush stay null until
		/// OnDeserialization rebuilds them.
		/// </summary>
		protected CDrawObjBase ( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext ) {
			FastSerializationReader oSerializationReader = FastSerializationReader.GetReader(i_oSerializationInfo, "Buffer");

			// A version of 1 reads every field; a version of 0 or below reads nothing and leaves
			// the fields at their defaults; a higher version is rejected.
			int nObjVersion = oSerializationReader.ReadInt32();

			if (nObjVersion == 1) {
				m_arrPoints_Base = oSerializationReader.ReadPointFArray();
				m_ptMedianPoint_Base = oSerializationReader.ReadPointF();
				m_szSize_Base = oSerializationReader.ReadSizeF();

				m_fRotAngle = oSerializationReader.ReadSingle();
				m_bSelectable = oSerializationReader.ReadBoolean();
				m_diDrawModes = oSerializationReader.ReadDictionary<EDrawMode, bool>();
				m_sTag = oSerializationReader.ReadString();
				m_nTransparencyLevel = oSerializationReader.ReadInt32();

				m_colOutline = oSerializationReader.ReadColor();
				m_colFillOutline = oSerializationReader.ReadColor();
				m_fOutlineSize = oSerializationReader.ReadSingle();
				m_bOutlineVisible = oSerializationReader.ReadBoolean();
				m_bFillOutlineVisible = oSerializationReader.ReadBoolean();
			} else if (nObjVersion > 1) {
				// Rejects buffers written by a newer format instead of misreading fields it does
				// not know.
				throw new CRoomDocumentNewerVersionException("Trying to open a newer version of \"CDrawObjBase\" object in an old version of MelmeNia.");
			}
		}

		/// <summary>
		/// Rebuilds derived state after deserialization: the path, rotated about the stored median
		/// point, then the pen and brush.
		/// </summary>
		public void OnDeserialization ( object i_oSender ) {
			// Init draw object properties (why?: not all the unserializable data was saved)
			DoRotationByOrigin(m_fRotAngle, m_ptMedianPoint_Base);

			// Self-assignment runs the setters so the pen and brush are created from the restored
			// colours, outline size and transparency.
			p_colOutline = p_colOutline;
			p_colFillOutline = p_colFillOutline;
		}


		// Public properties

		public PointF[] p_arrPoints_Base {
			get {
				return m_arrPoints_Base;
			}
		}

		public PointF p_ptMedianPoint_Base {
			get {
				return m_ptMedianPoint_Base;
			}
		}

		// Only read
		public PointF p_ptPosition {
			get {
				return GetPosition();
			}
		}

		public SizeF p_szSize_Base {
			get {
				return m_szSize_Base;
			}
		}

		public SizeF p_szSize {
			get {
				return GetSize();
			}
			set {
				SetSize(value);
			}
		}

		// Read and write
		public float p_fRotAngle {
			get {
				return m_fRotAngle;
			}
			set {
				Rotate(value);
			}
		}

		public bool p_bSelectable {
			get {
				return m_bSelectable;
			}
			set {
				m_bSelectable = value;
			}
		}

		public string p_sTag {
			get {
				return m_sTag;
			}
			set {
				m_sTag = value;
			}
		}

		public int p_nTransparencyLevel {
			get {
				return m_nTransparencyLevel;
			}
			set {
				// Clamps the value to the 0–255 alpha range; for example, 300 becomes 255 and -5
				// becomes 0.
				int nNewTransparencyLevel = 0;
				if (value < 0) {
					nNewTransparencyLevel = 0;
				} else if (value > 255) {
					nNewTransparencyLevel = 255;
				} else {
					nNewTransparencyLevel = value;
				}

				// Colours are rebuilt only on a real change, so setting the current value again
				// does no work.
				if (m_nTransparencyLevel != nNewTransparencyLevel) {
					m_nTransparencyLevel = nNewTransparencyLevel;
					TransparencyLevelChanged(m_nTransparencyLevel);
				}
			}
		}

		// Only read
		public GraphicsPath p_pathOutline {
			get {
				return m_pathOutline;
			}
		}

		public Color p_colOutline {
			get {
				return m_colOutline;
			}
			set {
				// The alpha of the given colour is replaced by the current transparency level; a
				// new pen is built because its width and colour are fixed when it is created.
				m_colOutline = GetTransparentColor(value, m_nTransparencyLevel);
				m_penOutline = new Pen(m_colOutline, m_fOutlineSize);
			}
		}

		public Color p_colFillOutline {
			get {
				return m_colFillOutline;
			}
			set {
				// The brush is recreated for the same reason as the outline pen: a SolidBrush
				// keeps the colour it was built with.
				m_colFillOutline = GetTransparentColor(value, m_nTransparencyLevel);
				m_brushFillOutline = new SolidBrush(m_colFillOutline);
			}
		}

		public float p_fOutlineSize {
			get {
				return m_fOutlineSize;
			}
			set {
				// The width is stored first, so the pen that the colour setter rebuilds picks up
				// the new size.
				m_fOutlineSize = value;
				// We must init pen
				p_colOutline = m_colOutline;
			}
		}

		public bool p_bOutlineVisible {
			get {
				return m_bOutlineVisible;
			}
			set {
				m_bOutlineVisible = value;
			}
		}

		public bool p_bFillOutlineVisible {
			get {
				return m_bFillOutlineVisible;
			}
			set {
				m_bFillOutlineVisible = value;
			}
		}

		public static Color sp_colSelectedOutline {
			get {
				return colSelectedOutline;
			}
			set {
				// Any change to the colour or size replaces the single static pen that
				// DrawSelection uses for every object.
				colSelectedOutline = value;
				// A dotted line lets the shape stay partly visible beneath the selection outline
				// (libgdiplus draws nothing with a pen made of a hatch brush).
				penSelectedOutline = new Pen(colSelectedOutline, fSelectedOutlineSize) { DashStyle = DashStyle.Dot };
				// To draw (contained) outline
				penSelectedOutline.Alignment = PenAlignment.Inset;
			}
		}

		public static float sp_fSelectedOutlineSize {
			get {
				return fSelectedOutlineSize;
			}
			set {
				// Reassigning the colour recreates the pen at the new width.
				fSelectedOutlineSize = value;
				// We must update colour to scale internally
				sp_colSelectedOutline = colSelectedOutline;
			}
		}

		public RectangleF p_rcBoundingBox {
			get {
				return GetBoundingBox();
			}
		}
		public RectangleF p_rcBoundingBoxExact {
			get {
				return GetBoundingBoxExact();
			}
		}

		public bool p_bRedrawRequired {
			get {
				return m_bRedrawRequired;
			}
			set {
				m_bRedrawRequired = value;
			}
		}

		public bool p_bDeleted {
			get {
				return m_bDeleted;
			}
			set {
				m_bDeleted = value;
			}
		}

		public CDrawObjBase p_oMementoOriginObj {
			get {
				return m_oMementoOriginObj;
			}
			set {
				m_oMementoOriginObj = value;
			}
		}

		public static float sp_fZoomLevel_Internal {
			get {
				return sm_fZoomLevel_Internal;
			}
			set {
				sm_fZoomLevel_Internal = value;
			}
		}

		public static Color sp_aux_colBoundingBox {
			get {
				return colBoundingBox;
			}
			set {
				colBoundingBox = value;
				// A width of zero is passed to the pen used for the debug bounding-box rectangles.
				penBoundingBox = new Pen(colBoundingBox, def_aux_fLineWidth);
			}
		}

		public static Color sp_aux_colPoints_Base {
			get {
				return colPoints_Base;
			}
			set {
				colPoints_Base = value;
				brushPoints_Base = new SolidBrush(colPoints_Base);
			}
		}

		public static Color sp_aux_colMedianPoint_Base {
			get {
				return colMedianPoint_Base;
			}
			set {
				colMedianPoint_Base = value;
				brushMedianPoint_Base = new SolidBrush(colMedianPoint_Base);
			}
		}

		public static Color sp_aux_colOriginPoint {
			get {
				return colOriginPoint;
			}
			set {
				colOriginPoint = value;
				brushOriginPoint = new SolidBrush(colOriginPoint);
			}
		}

		public static bool sp_aux_bDrawObjects {
			get {
				return bDrawObjects;
			}
			set {
				bDrawObjects = value;
			}
		}

		public static bool sp_aux_bDrawObjects_Points {
			get {
				return bDrawObjects_Points;
			}
			set {
				bDrawObjects_Points = value;
			}
		}

		public static bool sp_aux_bDrawObjects_BoundingBoxes {
			get {
				return bDrawObjects_BoundingBoxes;
			}
			set {
				bDrawObjects_BoundingBoxes = value;
			}
		}


		// Public methods

		public virtual void Draw ( Graphics i_oGraphics, EDrawMode i_eDrawMode ) {
			// Subclasses override Draw and can call this base version to get the outline, the fill
			// and the optional debug overlays.
			DrawObject(i_oGraphics, i_eDrawMode);
		}

		public virtual void DrawSelection ( Graphics i_oGraphics ) {
			// Deleted objects keep their data, which undo depends on, but are skipped in every
			// kind of drawing.
			if (m_bDeleted) return;

			// We must take into account zoom level to show selected outline line width always
			float fCorrectedSelectedOutlineSize = def_fSelectedOutlineSize / sm_fZoomLevel_Internal;

			// The pen width is divided by the shared zoom so the dotted outline keeps the same
			// on-screen thickness; at the default zoom of 0.30, 7.0 / 0.30 ≈ 23.33. The comparison
			// avoids rebuilding the pen on every call.
			if (sp_fSelectedOutlineSize != fCorrectedSelectedOutlineSize) {
				sp_fSelectedOutlineSize = fCorrectedSelectedOutlineSize;
			}

			// The selection outline traces the rotated path, not the axis-aligned bounding box.
			i_oGraphics.DrawPath(penSelectedOutline, m_pathOutline);
		}

		public virtual void Rotate ( float i_fRotAngle ) {
			// The angle is absolute: the path is rebuilt from the unrotated points, so Rotate(30)
			// followed by Rotate(45) leaves the shape at 45°, not 75°.
			DoRotationByOrigin(i_fRotAngle, m_ptMedianPoint_Base);
		}

		public virtual void Rotate ( float i_fRotAngle, PointF i_ptRotOrigin ) {
			DoRotationByOrigin(i_fRotAngle, i_ptRotOrigin);
		}

		public virtual void MoveTo ( PointF i_ptPos ) {
			// Subtracting the grab offset keeps the point that was pressed under the cursor. With
			// a press at (110,60) on median (100,50), the offset is (10,10); MoveTo(150,80) then
			// moves by (40,20), so the median ends at (140,70).
			float fHoriz = i_ptPos.X - m_ptMedianPoint_Base.X - ptLastMoveOffset.X;
			float fVert = i_ptPos.Y - m_ptMedianPoint_Base.Y - ptLastMoveOffset.Y;
			MoveBy(new PointF(fHoriz, fVert));
		}

		public virtual void MoveByOffset ( PointF i_vtOffset ) {
			MoveBy(i_vtOffset);
		}

		public virtual bool IsVisible ( PointF i_ptPoint ) {
			return m_pathOutline.IsVisible(i_ptPoint);
		}

		public virtual bool IntersectsWith ( Graphics i_oGraphics, RectangleF i_rcRect ) {
			return IntersectsWithEx(i_oGraphics, i_rcRect);
		}

		public virtual void MouseDown ( PointF i_ptMousePos ) {
			// Stores where the press landed relative to the median point, for use by later MoveTo
			// calls during the drag.
			ptLastMoveOffset = new PointF(i_ptMousePos.X - m_ptMedianPoint_Base.X, i_ptMousePos.Y - m_ptMedianPoint_Base.Y);
		}

		/// <summary>
		/// After the reset, MoveTo places the median point exactly at the given position until the
		/// next MouseDown.
		/// </summary>
		public virtual void MouseUp ( PointF i_ptMousePos ) {
			// We always reset on touch UP
			ptLastMoveOffset.X = 0.0f;
			ptLastMoveOffset.Y = 0.0f;
		}

		public virtual CDrawObjBase CloneObj ( CDrawObjBase io_oCloneObjToInit ) {
			return CloneObjEx(io_oCloneObjToInit);
		}

		public virtual CDrawObjBase SaveToMementoObj ( CDrawObjBase io_oMementoObjToInit ) {
			return SaveToMementoObjEx(io_oMementoObjToInit);
		}

		public virtual void RestoreFromMementoObj ( CDrawObjBase i_oMementoObj ) {
			RestoreFromMementoObjEx(i_oMementoObj);
		}


		// Public methods

		public void SetDrawMode ( EDrawMode i_eDrawMode, bool i_bSet ) {
			// The dictionary is created lazily, so an object on which SetDrawMode was never called
			// has no filter at all.
			if (m_diDrawModes == null) {
				m_diDrawModes = new Dictionary<EDrawMode, bool>(3);
			}
			// Calling it again for the same mode overwrites the earlier value instead of adding an
			// entry.
			m_diDrawModes[i_eDrawMode] = i_bSet;
		}

		public bool GetDrawMode ( EDrawMode i_eDrawMode ) {
			// A missing dictionary or missing key reads as false; DrawObject, however, skips
			// filtering entirely when the dictionary is null.
			if (m_diDrawModes == null) return false;
			if (!m_diDrawModes.ContainsKey(i_eDrawMode)) return false;

			return m_diDrawModes[i_eDrawMode];
		}
		#endregion


		#region Not_Public_Stuff
		//#######################################
		//########    PROTECTED STUFF    ########
		//#######################################
		protected PointF[] m_arrPoints_Base;
		/// <summary>
		/// The default rotation origin and the reference point for MoveTo and MouseDown; it moves
		/// with the shape.
		/// </summary>
		protected PointF m_ptMedianPoint_Base;
		protected SizeF m_szSize_Base;
		/// <summary>
		/// Always kept in the open range (-360, 360) by the modulo in DoRotationByOrigin.
		/// </summary>
		protected float m_fRotAngle = 0.0f;

		// To filter draw...
		protected Dictionary<EDrawMode, bool> m_diDrawModes;
		// To control selectability
		protected bool m_bSelectable = true;
		// Gives option for identify
		protected string m_sTag = null;
		/// <summary>
		/// Used as the alpha value of the outline and fill colours: 0xFF draws fully opaque, 0
		/// draws invisible.
		/// </summary>
		protected int m_nTransparencyLevel = 0xFF;

		/// <summary>
		/// Holds the rotated outline, which is what gets drawn and hit-tested, while
		/// m_arrPoints_Base stays unrotated.
		/// </summary>
		protected GraphicsPath m_pathOutline;
		protected Color m_colOutline;
		protected Color m_colFillOutline;
		/// <summary>
		/// Derived from m_colOutline and m_fOutlineSize; it is replaced, not changed, whenever
		/// either of them changes.
		/// </summary>
		protected Pen m_penOutline;
		protected Brush m_brushFillOutline;

		protected float m_fOutlineSize;
		protected bool m_bOutlineVisible;
		protected bool m_bFillOutlineVisible;

		/// <summary>
		/// Cache for GetBoundingBox, valid only while m_bRecalcBoundingBox is false; MoveBy shifts
		/// it in place.
		/// </summary>
		protected RectangleF m_rcBoundingBox;
		/// <summary>
		/// Set by every rotation and cleared by GetBoundingBox once the bounds are recomputed.
		/// </summary>
		protected bool m_bRecalcBoundingBox = true;

		protected bool m_bRedrawRequired;
		protected bool m_bDeleted;

		/// <summary>
		/// Set on memento copies to point back at the live object they were taken from.
		/// </summary>
		protected CDrawObjBase m_oMementoOriginObj;

		// Stuff to operate for global things to use internally
		protected static float sm_fZoomLevel_Internal = def_fBaseZoomLevel_Internal;

		// Stuff to operate for orientative things to use internally
		private static readonly Font fontAuxPointLabels = new Font("FontFamilyName", 1.0f, FontStyle.Bold);
		private static Color colBoundingBox;
		private static Pen penBoundingBox;
		private static Color colPoints_Base;
		private static Brush brushPoints_Base;
		private static Color colMedianPoint_Base;
		private static Brush brushMedianPoint_Base;
		private static Color colOriginPoint;
		private static Brush brushOriginPoint;

		/// <summary>
		/// Master switch for the debug overlays in DrawObject; while it is off, only the outline
		/// and fill are drawn.
		/// </summary>
		private static bool bDrawObjects = false;
		private static bool bDrawObjects_Points = true;
		private static bool bDrawObjects_BoundingBoxes = true;
		/// <summary>
		/// While set, only CDrawObjImage instances get the debug overlays.
		/// </summary>
		private static bool bDrawImage_Overrite = true;

		// Static functions
		static CDrawObjBase () {
			// Static field initializers run before this body, so fSelectedOutlineSize already
			// holds 7.0 when the setter builds the dotted pen.
			sp_colSelectedOutline = Color.LightGray;

			sp_aux_colBoundingBox = GetTransparentColor(Color.Red, 128);
			sp_aux_colPoints_Base = GetTransparentColor(Color.LightSteelBlue, 128);
			sp_aux_colMedianPoint_Base = GetTransparentColor(Color.LightSalmon, 192);
			sp_aux_colOriginPoint = GetTransparentColor(Color.Orange, 128);
		}


		// Internal methods

		private void InitCoords ( PointF i_ptPos, SizeF i_szSize, float i_fRotAngle ) {
			// Converting to Points and save them in class-scope variables
			PointF[] arrPointsTemp = {
				new PointF(i_ptPos.X             , i_ptPos.Y                    ),
				new PointF(i_ptPos.X + i_szSize.Width, i_ptPos.Y                    ),
				new PointF(i_ptPos.X + i_szSize.Width, i_ptPos.Y + i_szSize.Height),
				new PointF(i_ptPos.X             , i_ptPos.Y + i_szSize.Height)
			};

			// Corners go top-left, top-right, bottom-right, bottom-left; position (10,20) with
			// size (30,40) gives (10,20), (40,20), (40,60), (10,60).
			InitBaseCoords(arrPointsTemp, i_fRotAngle);
		}

		protected void InitCoords ( PointF[] i_arrPoints, float i_fRotAngle ) {
			InitBaseCoords(i_arrPoints, i_fRotAngle);
		}

		/// <summary>
		/// Shared setup for every constructor and for SetSize; it replaces the points, size, median
		/// point and path in one pass.
		/// </summary>
		protected void InitBaseCoords ( PointF[] i_arrPoints, float i_fRotAngle ) {
			if ((i_arrPoints == null) || (i_arrPoints.Length == 0))
				throw new Exception("Cannot initialize object without a single point!");

			// Points are stored after passing through MathUtils.GetValidPointsArray, so the vertex
			// count checked below can be smaller than the input length.
			m_arrPoints_Base = MathUtils.GetValidPointsArray(i_arrPoints);

			// A polygon needs at least three vertices; anything fewer throws.
			if (m_arrPoints_Base.Length < 3)
				throw new Exception("Cannot initialize object with not enough vertices!");

			m_szSize_Base = MathUtils.GetSize(m_arrPoints_Base);
			// Computed from the unrotated points; it becomes the rotation origin for the path.
			m_ptMedianPoint_Base = MathUtils.GetMedianPoint_BoundingBox(m_arrPoints_Base);

			// Rotating, because of inner and outline path generating
			DoRotationByOrigin(i_fRotAngle, m_ptMedianPoint_Base);
		}

		protected virtual void InitOutlineStyle () {
			// The width is set before the colour so the pen the colour setter builds uses it.
			m_fOutlineSize = 0.0f;
			p_colOutline = Color.Transparent;
			p_colFillOutline = Color.White;
		}

		private void DrawObject ( Graphics io_oGraphics, EDrawMode i_eDrawMode ) {
			if (m_bDeleted) return;

			// When a filter dictionary exists, the object draws only in modes explicitly set to
			// true.
			if ((m_diDrawModes != null) && !GetDrawMode(i_eDrawMode)) return;

			// Draw outline edge...
			if (m_bOutlineVisible) io_oGraphics.DrawPath(m_penOutline, m_pathOutline);
			// ... and outline filling with single colour
			if (m_bFillOutlineVisible) io_oGraphics.FillPath(m_brushFillOutline, m_pathOutline);


			///////////////////////
			// Auxiliar drawings //
			///////////////////////


			// Options to general configuration
			if (!bDrawObjects) return;

			// Options to special configuration
			if (bDrawImage_Overrite && !(this is CDrawObjImage)) return;


			// AUXILIAR POINTS
			if (bDrawObjects_BoundingBoxes) {
				// Draw bounding boxes
				RectangleF rcBoundingBox = p_rcBoundingBox;
				// Both the cached bounds and freshly computed exact bounds are drawn, so a stale
				// cache shows up as two differing rectangles.
				io_oGraphics.DrawRectangle(penBoundingBox, rcBoundingBox.Left, rcBoundingBox.Top, rcBoundingBox.Width, rcBoundingBox.Height);
				io_oGraphics.DrawRectangle(penBoundingBox, p_rcBoundingBoxExact.Left, p_rcBoundingBoxExact.Top, p_rcBoundingBoxExact.Width, p_rcBoundingBoxExact.Height);
			}


			// Bounding boxes can be drawn without the point markers, but not the other way round.
			if (!bDrawObjects_Points) return;


			// Draw auxiliar position point
			PointF ptPosition = p_ptPosition;
			// Marks the left-bottom point returned by GetPosition, used as the object's position.
			io_oGraphics.FillRectangle(brushOriginPoint, ptPosition.X - def_aux_fOriginPointSize, ptPosition.Y - def_aux_fOriginPointSize, def_aux_fOriginPointSize * 2.0f, def_aux_fOriginPointSize * 2.0f);

			// Draw points
			foreach (PointF ptSelf in m_arrPoints_Base) {
				io_oGraphics.FillEllipse(brushPoints_Base, ptSelf.X - def_aux_fPointSize, ptSelf.Y - def_aux_fPointSize, def_aux_fPointSize * 2.0f, def_aux_fPointSize * 2.0f);
			}

			// Draw median point
			io_oGraphics.FillRectangle(brushMedianPoint_Base, m_ptMedianPoint_Base.X - def_aux_fMedianPointSize, m_ptMedianPoint_Base.Y - def_aux_fMedianPointSize, def_aux_fMedianPointSize * 2.0f, def_aux_fMedianPointSize * 2.0f);

			// Draw index and coordinates of path points
			PointF[] arrPathPoints = m_pathOutline.PathPoints;
			// Labels each vertex of the rotated path with its index and coordinates, e.g. "p0(10,
			// 20)".
			for (int i = 0; i < arrPathPoints.Length; i++) {
				PointF fontPoint = arrPathPoints[i];
				string fontMsg = string.Format("p{0}({1}, {2})", i, fontPoint.X, fontPoint.Y);
				io_oGraphics.DrawString(fontMsg, fontAuxPointLabels, Brushes.Black, fontPoint);
			}
		}


		// An alignment rotation (always back to 0º if it is -360 or 360, but never beyond those values)
		private void DoRotationByOrigin ( float i_fRotAngle, PointF i_ptRotOrigin ) {
			// To rotate just something
			m_fRotAngle = i_fRotAngle % 360.0f;
			// The angle has already been reduced with the modulo: 450 becomes 90 and -450 becomes
			// -90, since the C# remainder keeps the sign. The path is then rebuilt from the
			// unrotated points, which is why rotations never accumulate.
			GeneratePath();

			// At exactly 0° no matrix is built and the path keeps the base points unchanged.
			if (m_fRotAngle != 0.0f) {
				Matrix oRotMatrix = MathUtils.GetRotationMatrix(m_fRotAngle, i_ptRotOrigin);
				DoMatrixOperation(oRotMatrix);
			}
			// Segment vectors must be recomputed after the transform, because they are taken from
			// the rotated path points.
			GenerateTransformFactor();

			// Both caches are invalidated so bounds and position are recomputed from the new path
			// on their next read.
			m_bRecalcBoundingBox = true;
			bRecalcTransformPoint = true;
		}


		// To move path
		private void MoveBy ( PointF i_ptOffset ) {
			// Translates every stored geometric value by the same offset, cached bounds and
			// position included, so nothing needs recomputing; the angle and segment vectors stay
			// valid because a translation does not change them.
			MathUtils.MoveByOffset(ref m_arrPoints_Base, i_ptOffset);
			MathUtils.MoveByOffset(ref m_ptMedianPoint_Base, i_ptOffset);
			MathUtils.MoveByOffset(ref m_pathOutline, i_ptOffset);
			MathUtils.MoveByOffset(ref m_rcBoundingBox, i_ptOffset);
			MathUtils.MoveByOffset(ref ptTransformPoint, i_ptOffset);
		}

		// To Scaling and/or Skewing
		private void DoMatrixOperation ( Matrix io_oMatrix ) {
			// Only the path is transformed; base points stay unrotated so later rotations can
			// start from them.
			m_pathOutline.Transform(io_oMatrix);
		}

		// Will be overridden by each class derived
		protected virtual SizeF GetSize () {
			return m_szSize_Base;
		}
		/// <summary>
		/// Scales about the median point using the ratio of new to old size; resizing 100×50 to
		/// 200×50 gives factors 2 and 1. A zero base width or height makes the matching factor
		/// infinite or NaN.
		/// </summary>
		protected virtual void SetSize ( SizeF i_szSize ) {
			float fScaleFactorHoriz = i_szSize.Width / m_szSize_Base.Width;
			float fScaleFactorVert = i_szSize.Height / m_szSize_Base.Height;

			m_arrPoints_Base = MathUtils.Scale(m_arrPoints_Base, m_ptMedianPoint_Base, fScaleFactorHoriz, fScaleFactorVert);
			// Rebuilding through InitBaseCoords recomputes size, median point and path, then
			// reapplies the current rotation.
			InitBaseCoords(m_arrPoints_Base, m_fRotAngle);
		}

		// Will be overridden by each class derived
		protected virtual RectangleF GetBoundingBox () {
			// Returns the cached rectangle until a rotation marks it stale; moves keep it current
			// by shifting it.
			if (!m_bRecalcBoundingBox)
				return m_rcBoundingBox;

			m_rcBoundingBox = m_pathOutline.GetBounds();
			m_bRecalcBoundingBox = false;
			return m_rcBoundingBox;
		}

		protected virtual void TransparencyLevelChanged ( int i_nNewTransparencyLevel ) {
			// Reassigning the stored colours reapplies the new alpha through GetTransparentColor
			// and rebuilds the pen and brush.
			p_colOutline = p_colOutline;
			p_colFillOutline = p_colFillOutline;
		}

		// Protected metdhods

		protected static Color GetTransparentColor ( Color i_colBaseColor, int i_nTransparencyLevel ) {
			// Keeps the RGB and replaces the alpha; Color.Red with 128 gives ARGB (128,255,0,0).
			// Color.FromArgb throws for an alpha outside 0–255.
			return Color.FromArgb(i_nTransparencyLevel, i_colBaseColor);
		}
		#endregion


		#region Private_Stuff
		//#####################################
		//########    PRIVATE STUFF    ########
		//#####################################
		private static Color colSelectedOutline;
		private static Pen penSelectedOutline;
		/// <summary>
		/// Shared by all instances; DrawSelection resets it from the current zoom before each
		/// selection draw.
		/// </summary>
		private static float fSelectedOutlineSize = def_fSelectedOutlineSize;

		// For translate object.
		// Type of data is PointF because maybe an object where is not position one point
		private PointF ptLastMoveOffset;
		/// <summary>
		/// One vector per path point, running from point i to point i+1 and wrapping from the last
		/// point to the first.
		/// </summary>
		private PointF[] arrSegmentVectors;
		/// <summary>
		/// Cached left-bottom corner of the path bounds, returned by GetPosition while
		/// bRecalcTransformPoint is false.
		/// </summary>
		private PointF ptTransformPoint;
		private bool bRecalcTransformPoint = true;


		// For path
		private void GeneratePath () {
			// A new path is created each time, so nothing from an earlier rotation carries over.
			m_pathOutline = new GraphicsPath();
			m_pathOutline.AddPolygon(m_arrPoints_Base);
		}


		private void GenerateTransformFactor () {
			// Getting points from path
			// Why path? -> If you scale or skew an object the points will not be modified
			PointF[] arrPoints = m_pathOutline.PathPoints;
			// For a square (0,0), (10,0), (10,10), (0,10) this gives the vectors (10,0), (0,10),
			// (-10,0), (0,-10).
			int nPointsLen = arrPoints.Length;
			arrSegmentVectors = new PointF[nPointsLen];

			for (int i = 0; i < nPointsLen; i++) {
				// From point start to point end
				int nPointStart = i;
				// The modulo closes the polygon: the last index pairs with index 0.
				int nPointEnd = (i + 1) % nPointsLen;

				arrSegmentVectors[i] = new PointF(arrPoints[nPointEnd].X - arrPoints[nPointStart].X, arrPoints[nPointEnd].Y - arrPoints[nPointStart].Y);
			}
		}

		internal PointF GetSegmentVector ( int i_nVectorNum ) {
			// An index outside 0..point count−1 throws IndexOutOfRangeException.
			return arrSegmentVectors[i_nVectorNum];
		}


		// Auxiliar operators / methods

		private bool IntersectsWithEx ( Graphics i_oGraphics, RectangleF i_rcRect ) {
			// The cheap rectangle test rejects most objects before the more costly region test is
			// run.
			if (!p_rcBoundingBox.IntersectsWith(i_rcRect))
				return false;

			// The region follows the exact rotated outline, so a rectangle that only touches an
			// empty corner of the bounds does not count as a hit.
			Region rRegion = new Region(m_pathOutline);
			rRegion.Intersect(i_rcRect);

			bool bRetVal = !rRegion.IsEmpty(i_oGraphics);
			// The region is disposed by hand because it wraps an unmanaged GDI+ handle.
			rRegion.Dispose();

			return bRetVal;
		}


		#region Clonation/Serialization Objects

		/// <summary>
		/// Fills the given object, or when none is given builds a new base-class instance from the
		/// same points and angle; the caller owns the result.
		/// </summary>
		private CDrawObjBase CloneObjEx ( CDrawObjBase io_oCloneObjToInit ) {
			CDrawObjBase oCloneObj = io_oCloneObjToInit;

			// If we haven't given one destination, create it
			if (oCloneObj == null) {
				try {
					oCloneObj = new CDrawObjBase(m_arrPoints_Base, m_fRotAngle);
				} catch (Exception e) {
					// If building the new object fails, the error is logged and null is returned
					// instead of throwing.
					LogEx.Log(e.ToString());
					return null;
				}
			}


			// Copy object properties

			oCloneObj.m_bSelectable = m_bSelectable;
			// The clone refers to the same dictionary object, so SetDrawMode on either one changes
			// both.
			oCloneObj.m_diDrawModes = m_diDrawModes;

			oCloneObj.m_sTag = CoreUtils.CloneString(m_sTag);

			oCloneObj.m_bRedrawRequired = m_bRedrawRequired;

			// Transparency is copied before the colours so the colour setters rebuild the pen and
			// brush with the same alpha.
			oCloneObj.p_nTransparencyLevel = m_nTransparencyLevel;

			// The size is set on the field before p_colOutline so the pen built there gets the
			// source width.
			oCloneObj.m_fOutlineSize = m_fOutlineSize;
			oCloneObj.p_colOutline = m_colOutline;
			oCloneObj.p_colFillOutline = m_colFillOutline;
			oCloneObj.m_bOutlineVisible = m_bOutlineVisible;
			oCloneObj.m_bFillOutlineVisible = m_bFillOutlineVisible;

			oCloneObj.ptLastMoveOffset = ptLastMoveOffset;
			oCloneObj.m_rcBoundingBox = m_rcBoundingBox;
			oCloneObj.m_bRecalcBoundingBox = m_bRecalcBoundingBox;

			oCloneObj.ptTransformPoint = ptTransformPoint;
			oCloneObj.bRecalcTransformPoint = bRecalcTransformPoint;

			oCloneObj.m_bDeleted = m_bDeleted;

			return oCloneObj;
		}

		private CDrawObjBase SaveToMementoObjEx ( CDrawObjBase io_oMementoObjToInit ) {
			// Goes through the virtual CloneObj, so a subclass override copies its own fields too.
			CDrawObjBase oMementoObj = CloneObj(io_oMementoObjToInit);

			// Do a reference to origin object to do a safe query before to restore memento obj
			oMementoObj.m_oMementoOriginObj = this;

			return oMementoObj;
		}

		private void RestoreFromMementoObjEx ( CDrawObjBase i_oMementoObj ) {
			// Copies into the existing array, so both arrays must have the same length; Array.Copy
			// throws ArgumentException if the memento array is shorter.
			Array.Copy(i_oMementoObj.m_arrPoints_Base, 0, m_arrPoints_Base, 0, m_arrPoints_Base.Length);
			m_ptMedianPoint_Base = i_oMementoObj.m_ptMedianPoint_Base;
			m_szSize_Base = i_oMementoObj.m_szSize_Base;

			m_fRotAngle = i_oMementoObj.m_fRotAngle;
			m_bSelectable = i_oMementoObj.m_bSelectable;
			m_diDrawModes = i_oMementoObj.m_diDrawModes;
			m_sTag = i_oMementoObj.m_sTag;
			// The field is set directly so TransparencyLevelChanged does not run; the colour
			// setters below apply the alpha instead.
			m_nTransparencyLevel = i_oMementoObj.p_nTransparencyLevel;

			// The path is rebuilt from the memento's already rotated path points, so the rotation
			// is restored without running DoRotationByOrigin.
			m_pathOutline = new GraphicsPath();
			m_pathOutline.AddPolygon(i_oMementoObj.m_pathOutline.PathPoints);

			m_fOutlineSize = i_oMementoObj.m_fOutlineSize;
			m_bOutlineVisible = i_oMementoObj.m_bOutlineVisible;
			m_bFillOutlineVisible = i_oMementoObj.m_bFillOutlineVisible;
			p_colOutline = i_oMementoObj.p_colOutline;
			p_colFillOutline = i_oMementoObj.p_colFillOutline;

			m_rcBoundingBox = i_oMementoObj.m_rcBoundingBox;
			m_bRecalcBoundingBox = i_oMementoObj.m_bRecalcBoundingBox;
			ptTransformPoint = i_oMementoObj.ptTransformPoint;
			bRecalcTransformPoint = i_oMementoObj.bRecalcTransformPoint;
			m_bDeleted = i_oMementoObj.m_bDeleted;

			// Copied in place like the base points, which relies on equal lengths.
			Array.Copy(i_oMementoObj.arrSegmentVectors, 0, arrSegmentVectors, 0, arrSegmentVectors.Length);

			// Forces a repaint, since a restore changes the geometry without going through the
			// normal setters.
			m_bRedrawRequired = true; // ¡Ensure it!
		}
		#endregion


		private System.Drawing.PointF GetPosition () {
			// Recomputed only after a rotation; MoveBy shifts the cached point directly.
			if (!bRecalcTransformPoint) return ptTransformPoint;

			RectangleF rcTemp = m_pathOutline.GetBounds();

			// ¡VERY IMPORTANT TO CLASSES-DERIVED! We want left-bottom point to move objects (almost)
			ptTransformPoint.X = rcTemp.Left;
			// In GDI+ coordinates Y grows downward, so Bottom is the larger Y: bounds
			// (10,20,30,40) give the position (10,60).
			ptTransformPoint.Y = rcTemp.Bottom;

			bRecalcTransformPoint = false;
			return ptTransformPoint;
		}
		private System.Drawing.RectangleF GetBoundingBoxExact () {
			// Always computed fresh from the path, unlike GetBoundingBox, which can return a
			// cached rectangle.
			return m_pathOutline.GetBounds();
		}
		#endregion
	}
}
