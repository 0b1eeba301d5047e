/*
 * Keeps a textured inner polygon (the face) and a border band in step with the outline held by the
 * base classes. The constructors give the base the face widened by the border size, or shrink a
 * given outline by a negative size, and InitImage then lays the image rectangle over the face's
 * bounding box. Every change of shape (rotation, move, resize, border size) updates the base
 * outline and this class's face points, drawn face path and texture placement together.
 * Serialization writes a version-1 buffer after the base's data, and the reading constructor reads
 * it back in the same order and rebuilds the face path.
 */
#pragma warning disable 618

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

using MelmeNia.Components;
using MelmeNia.Core;

namespace MelmeNia.Data {
	/// <summary>
	/// A snap shape showing an image: the inner polygon (the face) is textured with the image file,
	/// and the band between it and the outer polygon of CDrawObjBase (the face widened by the border
	/// size: the joint) is filled with the border colour. The image is placed on the face by its own
	/// rectangle (binding point and size), rotated about its median point, so pieces cut from a
	/// shape keep the original's texture placement.
	/// </summary>
	[Serializable]
	public class CDrawObjImage : CDrawObjSnap {
		#region Members

		// Constructors

		//** Constructors by BOUNDING-BOX (position and size of the face) **//
		public CDrawObjImage ( PointF i_ptPos, SizeF i_szSize, float i_fRotAngle, string i_sImageFileName, float i_fBorderSize, Color i_colBorder )
			: base(MathUtils.WidenPathPoints(GetRectanglePoints(i_ptPos, i_szSize), i_fBorderSize), i_fRotAngle) {
			// InitImage runs after the base constructor, so it reads the median point and rotation
			// that the base has already set from the widened outline.
			InitImage(GetRectanglePoints(i_ptPos, i_szSize), i_sImageFileName, i_fBorderSize, i_colBorder);
		}

		//** Constructors by POINTS (of the face, or of the outline with the border) **//
		public CDrawObjImage ( bool i_bPointsWithoutBorder, PointF[] i_arrPoints, float i_fRotAngle, string i_sImageFileName, float i_fBorderSize, Color i_colBorder )
			: base(i_bPointsWithoutBorder ? MathUtils.WidenPathPoints(i_arrPoints, i_fBorderSize) : i_arrPoints, i_fRotAngle) {
			// When the outline is given, the face is recovered by widening it with the negated
			// border size.
			InitImage(i_bPointsWithoutBorder ? i_arrPoints : MathUtils.WidenPathPoints(i_arrPoints, -i_fBorderSize),
			          i_sImageFileName, i_fBorderSize, i_colBorder);
		}

		// For clones: the outline only, the image data is copied by CloneObj
		protected CDrawObjImage ( PointF[] i_arrPoints, float i_fRotAngle )
			: base(i_arrPoints, i_fRotAngle) {
		}


		// Public Serialization methods / constructor

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData ( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext ) {
			// The base writes its own entries first, so this buffer goes under a separate key.
			base.GetObjectData(i_oSerializationInfo, i_oStreamingContext);

			FastSerializationWriter oSerializationWriter = FastSerializationWriter.GetWriter();

			// Version tag: the reader accepts 1, throws on a higher value, and reads nothing
			// further for a lower one.
			oSerializationWriter.Write((int)1);

			// The deserialization constructor reads these back in the same order
			oSerializationWriter.Write(m_sImageFileName);
			oSerializationWriter.Write(m_fBorderSize);
			oSerializationWriter.Write(m_colBorderColor);
			oSerializationWriter.Write(m_bBorderVisible);
			oSerializationWriter.Write(m_bImageTransparentColorEnabled);
			oSerializationWriter.Write(m_colImageTransparentColor);
			oSerializationWriter.Write(m_arrImagePoints_Base);
			oSerializationWriter.Write(m_ptImageMedianPoint);
			oSerializationWriter.Write(m_ptImageBinding);
			oSerializationWriter.Write(m_szImageSize);
			oSerializationWriter.Write(m_fImageRotAngle);

			oSerializationWriter.AddBufferToSerializationInfo(i_oSerializationInfo, def_sSerializationKey);
		}

		protected CDrawObjImage ( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
			: base(i_oSerializationInfo, i_oStreamingContext) {
			// The buffer is looked up by the same key GetObjectData used.
			FastSerializationReader oSerializationReader = FastSerializationReader.GetReader(i_oSerializationInfo, def_sSerializationKey);

			int nObjVersion = oSerializationReader.ReadInt32();
			if (nObjVersion == 1) {
				m_sImageFileName = oSerializationReader.ReadString();
				m_fBorderSize = oSerializationReader.ReadSingle();
				m_colBorderColor = oSerializationReader.ReadColor();
				m_bBorderVisible = oSerializationReader.ReadBoolean();
				m_bImageTransparentColorEnabled = oSerializationReader.ReadBoolean();
				m_colImageTransparentColor = oSerializationReader.ReadColor();
				m_arrImagePoints_Base = oSerializationReader.ReadPointFArray();
				m_ptImageMedianPoint = oSerializationReader.ReadPointF();
				m_ptImageBinding = oSerializationReader.ReadPointF();
				m_szImageSize = oSerializationReader.ReadSizeF();
				m_fImageRotAngle = oSerializationReader.ReadSingle();

				// The base has read the rotation, which is made about the median point on load
				GenerateImagePath(m_fRotAngle, m_ptMedianPoint_Base);
			} else if (nObjVersion > 1) {
				throw new CRoomDocumentNewerVersionException("Trying to open a newer version of \"CDrawObjImage\" object in an old version of MelmeNia.");
			}
		}


		// Public properties

		public string p_sImageFileName {
			get {
				return m_sImageFileName;
			}
		}

		public float p_fBorderSize {
			get {
				return m_fBorderSize;
			}
			set {
				// The face stays, the outline is widened again by the new border
				m_fBorderSize = value;
				// Only the outline is rebuilt here; the image binding point and size are
				// unchanged, so the texture does not move when the border grows or shrinks.
				InitCoords(MathUtils.WidenPathPoints(m_arrImagePoints_Base, m_fBorderSize), m_fRotAngle);
				// Runs after InitCoords so the face is rotated about the median point of the new
				// outline.
				GenerateImagePath(m_fRotAngle, m_ptMedianPoint_Base);
			}
		}

		public Color p_colBorderColor {
			get {
				return m_colBorderColor;
			}
			set {
				m_colBorderColor = value;
			}
		}

		public bool p_bBorderVisible {
			get {
				return m_bBorderVisible;
			}
			set {
				m_bBorderVisible = value;
			}
		}

		public bool p_bImageTransparentColorEnabled {
			get {
				return m_bImageTransparentColorEnabled;
			}
			set {
				m_bImageTransparentColorEnabled = value;
			}
		}

		public Color p_colImageTransparentColor {
			get {
				return m_colImageTransparentColor;
			}
			set {
				m_colImageTransparentColor = value;
			}
		}

		public PointF p_ptImageMedianPoint {
			get {
				return m_ptImageMedianPoint;
			}
		}

		public PointF p_ptImageBinding {
			get {
				return m_ptImageBinding;
			}
		}

		public SizeF p_szImageSize {
			get {
				return m_szImageSize;
			}
		}

		public float p_fImageRotAngle {
			get {
				return m_fImageRotAngle;
			}
		}

		// The face points, before rotation
		public PointF[] p_arrImagePoints_Base {
			get {
				return m_arrImagePoints_Base;
			}
		}

		// The face, as drawn
		public GraphicsPath p_pathImageOutline {
			get {
				return m_pathImageOutline;
			}
		}

		/// <summary>
		/// A single static switch for all image shapes; Draw also needs sp_aux_bDrawObjects to be
		/// set before the dots are drawn.
		/// </summary>
		public static bool sp_aux_bDrawObjects_ImagePoints {
			get {
				return bDrawObjects_ImagePoints;
			}
			set {
				bDrawObjects_ImagePoints = value;
			}
		}


		// Public methods

		/// <summary>
		/// Places the image as on the shape this one was cut from.
		/// </summary>
		public void SetInheritedImageParams ( PointF i_ptImageMedianPoint, PointF i_ptImageBinding, SizeF i_szImageSize, float i_fImageRotAngle ) {
			// Only the texture placement is set; the face and outline keep what the constructor
			// gave them, so this must follow construction to override InitImage's defaults.
			m_ptImageMedianPoint = i_ptImageMedianPoint;
			m_ptImageBinding = i_ptImageBinding;
			m_szImageSize = i_szImageSize;
			m_fImageRotAngle = i_fImageRotAngle;
		}

		public override void Draw ( Graphics i_oGraphics, EDrawMode i_eDrawMode ) {
			// A deleted shape draws nothing, not even the base class's overlays.
			if (m_bDeleted) return;
			// Draw modes are filtered only when the shape has a draw-mode table.
			if ((m_diDrawModes != null) && !GetDrawMode(i_eDrawMode)) return;

			// The joint: the band between the outline and the face
			if (m_bBorderVisible) {
				// Subtracting the face from the outline leaves only the band; a border size of 0
				// leaves it empty.
				using (Region oBorderRegion = new Region(m_pathOutline))
				using (SolidBrush oBorderBrush = new SolidBrush(GetTransparentColor(m_colBorderColor, m_nTransparencyLevel))) {
					oBorderRegion.Exclude(m_pathImageOutline);
					i_oGraphics.FillRegion(oBorderBrush, oBorderRegion);
				}
			}

			// The face
			if (!string.IsNullOrEmpty(m_sImageFileName) && (m_szImageSize.Width > 0) && (m_szImageSize.Height > 0)) {
				CImageManager oImageManager = CImageManager.GetInstance();

				if (i_eDrawMode == EDrawMode.eViewFast) {
					// Fast view: one solid colour, the average of the image
					i_oGraphics.FillPath(oImageManager.GetBitmapSolidBrush(m_sImageFileName, m_nTransparencyLevel), m_pathImageOutline);
				} else {
					// The bitmap's pixel size is needed both for the brush and for the scale that
					// maps pixels to the image rectangle.
					Bitmap oBitmap = oImageManager.GetOriginalSizeBitmap(m_sImageFileName);
					// When the key colour is disabled, Color.Transparent is passed instead.
					Color colTransparent = m_bImageTransparentColorEnabled ? m_colImageTransparentColor : Color.Transparent;
					TextureBrush oBrush = oImageManager.GetTextureBrush(m_sImageFileName, oBitmap.Width, oBitmap.Height, colTransparent, m_nTransparencyLevel);

					// Bitmap pixels -> image rectangle -> rotated about the image median point
					Matrix oMatrix = MathUtils.GetRotationMatrix(m_fImageRotAngle, m_ptImageMedianPoint);
					oMatrix.Translate(m_ptImageBinding.X, m_ptImageBinding.Y);
					// Translate and Scale prepend, so a pixel is scaled, then shifted, then
					// rotated. With a 200x100 bitmap, size 400x200 and binding (10,20), pixel
					// (200,100) goes to (400,200), then to (410,220), then is turned about the
					// image median point.
					oMatrix.Scale(m_szImageSize.Width / oBitmap.Width, m_szImageSize.Height / oBitmap.Height);
					oBrush.Transform = oMatrix;

					i_oGraphics.FillPath(oBrush, m_pathImageOutline);
				}
			}

			// The base draws after the image, so its overlays lie on top of the texture.
			base.Draw(i_oGraphics, i_eDrawMode);

			if (bDrawObjects_ImagePoints && sp_aux_bDrawObjects) {
				// Dividing by the zoom keeps the dots the same size on screen.
				float fSize = def_aux_fPointSize / sm_fZoomLevel_Internal;
				foreach (PointF ptImage in m_pathImageOutline.PathPoints) {
					i_oGraphics.FillEllipse(Brushes.Green, ptImage.X - fSize, ptImage.Y - fSize, fSize * 2.0f, fSize * 2.0f);
				}
			}
		}

		public override void Rotate ( float i_fRotAngle ) {
			Rotate(i_fRotAngle, m_ptMedianPoint_Base);
		}

		public override void Rotate ( float i_fRotAngle, PointF i_ptRotOrigin ) {
			// The angle is saved because the base may change m_fRotAngle; only the difference is
			// applied to the image.
			float fOldRotAngle = m_fRotAngle;
			base.Rotate(i_fRotAngle, i_ptRotOrigin);
			// The face path is rebuilt from the unrotated face points with the shape's total angle
			// about the same origin.
			GenerateImagePath(m_fRotAngle, i_ptRotOrigin);

			// The image turns with the shape: its median point about the same origin
			float fDelta = m_fRotAngle - fOldRotAngle;
			PointF[] arrMedian = { m_ptImageMedianPoint };
			// Only the median point is rotated; the binding point is shifted by the same amount,
			// and the rectangle's turn is carried by m_fImageRotAngle.
			MathUtils.GetRotationMatrix(fDelta, i_ptRotOrigin).TransformPoints(arrMedian);
			m_ptImageBinding = new PointF(m_ptImageBinding.X + arrMedian[0].X - m_ptImageMedianPoint.X, m_ptImageBinding.Y + arrMedian[0].Y - m_ptImageMedianPoint.Y);
			m_ptImageMedianPoint = arrMedian[0];
			// The modulo keeps the angle below 360 in size: 350 plus 20 gives 10.
			m_fImageRotAngle = (m_fImageRotAngle + fDelta) % 360.0f;
		}

		public override void MoveTo ( PointF i_ptPos ) {
			PointF ptOldMedian = m_ptMedianPoint_Base;
			base.MoveTo(i_ptPos);
			// The image follows the change of the outline's median point: from (50,50) to (80,40)
			// it moves by (30,-10).
			MoveImageBy(new PointF(m_ptMedianPoint_Base.X - ptOldMedian.X, m_ptMedianPoint_Base.Y - ptOldMedian.Y));
		}

		public override void MoveByOffset ( PointF i_vtOffset ) {
			base.MoveByOffset(i_vtOffset);
			MoveImageBy(i_vtOffset);
		}

		public override CDrawObjBase CloneObj ( CDrawObjBase io_oCloneObjToInit ) {
			// A target that is not an image shape gives null here, so a new image shape is built
			// and the caller's object is ignored.
			CDrawObjImage oCloneObj = (io_oCloneObjToInit as CDrawObjImage);
			if (oCloneObj == null) {
				oCloneObj = new CDrawObjImage(m_arrPoints_Base, m_fRotAngle);
			}

			// Image data is copied before base.CloneObj fills in the rest of the clone.
			oCloneObj.CopyImageData(this);
			return base.CloneObj(oCloneObj);
		}

		public override void RestoreFromMementoObj ( CDrawObjBase i_oMementoObj ) {
			base.RestoreFromMementoObj(i_oMementoObj);
			// The memento must be an image shape, or the cast throws.
			CopyImageData((CDrawObjImage)i_oMementoObj);
		}
		#endregion


		#region Not_Public_Stuff
		protected string m_sImageFileName;
		protected float m_fBorderSize;
		protected Color m_colBorderColor;
		protected bool m_bBorderVisible = true;
		protected bool m_bImageTransparentColorEnabled;
		/// <summary>
		/// The key colour only applies when p_bImageTransparentColorEnabled is set.
		/// </summary>
		protected Color m_colImageTransparentColor = Color.White;

		/// <summary>
		/// Face corners before rotation; the outline is always rebuilt from these widened by
		/// m_fBorderSize.
		/// </summary>
		protected PointF[] m_arrImagePoints_Base;
		protected GraphicsPath m_pathImageOutline;

		/// <summary>
		/// Texture placement is kept apart from the face, so a shape with a different face can
		/// carry the same placement.
		/// </summary>
		protected PointF m_ptImageMedianPoint;
		protected PointF m_ptImageBinding;
		protected SizeF m_szImageSize;
		protected float m_fImageRotAngle;

		/// <summary>
		/// Differs from the subclass key, so both buffers can sit in one SerializationInfo.
		/// </summary>
		private const string def_sSerializationKey = "ImageBuffer";
		private static bool bDrawObjects_ImagePoints = false;

		// The size of a shape is the size of its face
		protected override SizeF GetSize () {
			// The border is left out of the size.
			return MathUtils.GetSize(m_arrImagePoints_Base);
		}

		protected override void SetSize ( SizeF i_szSize ) {
			SizeF szOld = GetSize();
			// Factors relative to the face: from 100x50 to 200x50 they are 2 and 1.
			float fScaleFactorHoriz = i_szSize.Width / szOld.Width;
			float fScaleFactorVert = i_szSize.Height / szOld.Height;
			PointF ptOrigin = MathUtils.GetMedianPoint_BoundingBox(m_arrImagePoints_Base);

			// The face and the image are stretched alike about the face's centre
			m_arrImagePoints_Base = MathUtils.Scale(m_arrImagePoints_Base, ptOrigin, fScaleFactorHoriz, fScaleFactorVert);
			// Binding point, median point and image size are scaled about the same origin as the
			// face, so the texture stretches with it.
			m_ptImageBinding = MathUtils.Scale(m_ptImageBinding, ptOrigin, fScaleFactorHoriz, fScaleFactorVert);
			m_ptImageMedianPoint = MathUtils.Scale(m_ptImageMedianPoint, ptOrigin, fScaleFactorHoriz, fScaleFactorVert);
			m_szImageSize = new SizeF(m_szImageSize.Width * fScaleFactorHoriz, m_szImageSize.Height * fScaleFactorVert);

			// The outline is rebuilt from the scaled face and the unchanged border size.
			InitCoords(MathUtils.WidenPathPoints(m_arrImagePoints_Base, m_fBorderSize), m_fRotAngle);
			GenerateImagePath(m_fRotAngle, m_ptMedianPoint_Base);
		}

		private void InitImage ( PointF[] i_arrImagePoints, string i_sImageFileName, float i_fBorderSize, Color i_colBorder ) {
			m_arrImagePoints_Base = MathUtils.GetValidPointsArray(i_arrImagePoints);
			m_sImageFileName = i_sImageFileName;
			m_fBorderSize = i_fBorderSize;
			m_colBorderColor = i_colBorder;

			// The image covers the face's bounding box and turns with the shape
			RectangleF rcImage = MathUtils.GetBoundingBox(m_arrImagePoints_Base);
			// The image starts as the face's unrotated bounding box, turned about the outline's
			// median point by the shape's angle.
			m_ptImageBinding = rcImage.Location;
			m_szImageSize = rcImage.Size;
			m_ptImageMedianPoint = m_ptMedianPoint_Base;
			m_fImageRotAngle = m_fRotAngle;

			GenerateImagePath(m_fRotAngle, m_ptMedianPoint_Base);
		}

		private void GenerateImagePath ( float i_fRotAngle, PointF i_ptRotOrigin ) {
			m_pathImageOutline = new GraphicsPath();
			m_pathImageOutline.AddPolygon(m_arrImagePoints_Base);
			// At angle 0 the path is left untransformed.
			if (i_fRotAngle != 0.0f) m_pathImageOutline.Transform(MathUtils.GetRotationMatrix(i_fRotAngle, i_ptRotOrigin));
		}

		private void MoveImageBy ( PointF i_vtOffset ) {
			// All four move by the same offset; the drawn path is shifted directly because it is
			// already rotated.
			MathUtils.MoveByOffset(ref m_arrImagePoints_Base, i_vtOffset);
			MathUtils.MoveByOffset(ref m_pathImageOutline, i_vtOffset);
			MathUtils.MoveByOffset(ref m_ptImageMedianPoint, i_vtOffset);
			MathUtils.MoveByOffset(ref m_ptImageBinding, i_vtOffset);
		}

		private void CopyImageData ( CDrawObjImage i_oSource ) {
			m_sImageFileName = CoreUtils.CloneString(i_oSource.m_sImageFileName);
			m_fBorderSize = i_oSource.m_fBorderSize;
			m_colBorderColor = i_oSource.m_colBorderColor;
			m_bBorderVisible = i_oSource.m_bBorderVisible;
			m_bImageTransparentColorEnabled = i_oSource.m_bImageTransparentColorEnabled;
			m_colImageTransparentColor = i_oSource.m_colImageTransparentColor;

			// The array is cloned so moving either shape leaves the other's face alone.
			m_arrImagePoints_Base = (PointF[])i_oSource.m_arrImagePoints_Base.Clone();
			m_pathImageOutline = new GraphicsPath();
			// The source path is already rotated, so its points are copied without another
			// rotation.
			m_pathImageOutline.AddPolygon(i_oSource.m_pathImageOutline.PathPoints);

			m_ptImageMedianPoint = i_oSource.m_ptImageMedianPoint;
			m_ptImageBinding = i_oSource.m_ptImageBinding;
			m_szImageSize = i_oSource.m_szImageSize;
			m_fImageRotAngle = i_oSource.m_fImageRotAngle;
		}

		private static PointF[] GetRectanglePoints ( PointF i_ptPos, SizeF i_szSize ) {
			// From the top-left corner round the rectangle: position (10,20) and size (30,40) give
			// (10,20), (40,20), (40,60), (10,60).
			return new PointF[] {
				new PointF(i_ptPos.X, i_ptPos.Y),
				new PointF(i_ptPos.X + i_szSize.Width, i_ptPos.Y),
				new PointF(i_ptPos.X + i_szSize.Width, i_ptPos.Y + i_szSize.Height),
				new PointF(i_ptPos.X, i_ptPos.Y + i_szSize.Height)
			};
		}
		#endregion
	}
}
