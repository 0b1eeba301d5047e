#pragma warning disable 618

using System;
using System.Drawing;
using System.Runtime.Serialization;

using MelmeNia.Core;

namespace MelmeNia.Data {
	/// <summary>
	/// A shape that snaps to other snap shapes while it is dragged: a corner to a corner, or else a
	/// corner to an edge, when they are closer than a few screen pixels.
	/// </summary>
	[Serializable]
	public class CDrawObjSnap : CDrawObjBase {
		#region Members

		// Snap distance in screen pixels; divided by the zoom level to get document units
		public const float def_fSnapDistance = 10.0f;


		// Constructors

		//** Constructors by BOUNDING-BOX **//
		public CDrawObjSnap ( PointF i_ptPos, SizeF i_szSize, float i_fRotAngle )
			: base(i_ptPos, i_szSize, i_fRotAngle) {
		}

		//** Constructors by POINTS **//
		public CDrawObjSnap ( PointF[] i_arrPoints, float i_fRotAngle )
			: base(i_arrPoints, i_fRotAngle) {
		}

		// A snap shape adds no stored data: CDrawObjBase writes and reads everything.
		protected CDrawObjSnap ( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
			: base(i_oSerializationInfo, i_oStreamingContext) {
		}


		// Public properties

		public static bool sp_aux_bDrawObjects_SnapEdges {
			get {
				return bDrawObjects_SnapEdges;
			}
			set {
				bDrawObjects_SnapEdges = value;
			}
		}

		public static bool sp_aux_bDrawObjects_SnapCorners {
			get {
				return bDrawObjects_SnapCorners;
			}
			set {
				bDrawObjects_SnapCorners = value;
			}
		}


		// Public methods

		public override void Draw ( Graphics i_oGraphics, EDrawMode i_eDrawMode ) {
			base.Draw(i_oGraphics, i_eDrawMode);

			if (m_bDeleted || !sp_aux_bDrawObjects) return;

			// Auxiliar drawings: the edges and corners this shape snaps with
			if (bDrawObjects_SnapEdges) i_oGraphics.DrawPath(Pens.Blue, m_pathOutline);
			if (bDrawObjects_SnapCorners) {
				float fSize = def_aux_fPointSize / sm_fZoomLevel_Internal;
				foreach (PointF ptCorner in m_pathOutline.PathPoints) {
					i_oGraphics.FillRectangle(Brushes.Blue, ptCorner.X - fSize, ptCorner.Y - fSize, fSize * 2.0f, fSize * 2.0f);
				}
			}
		}

		/// <summary>
		/// Snaps this (already moved) shape to i_oSnapObj. io_vtOffset holds the snap shift already
		/// applied to this shape during the current move (0,0 for none): the new shift is measured
		/// from the position before it. When a corner lies within the snap distance of a corner of
		/// the other shape (or else of one of its edges, or one of its corners of an edge of this
		/// shape), this shape is moved so they touch, io_vtOffset gets the whole shift and true is
		/// returned. Otherwise nothing changes.
		/// </summary>
		public bool Snap ( Graphics i_oGraphics, CDrawObjSnap i_oSnapObj, ref PointF io_vtOffset ) {
			if ((i_oSnapObj == null) || object.ReferenceEquals(i_oSnapObj, this)) return false;

			float fSnapDistance = def_fSnapDistance / sm_fZoomLevel_Internal;

			// Corners as they were before any snap shift
			PointF[] arrPoints = MathUtils.MoveByOffset_New(m_pathOutline.PathPoints, new PointF(-io_vtOffset.X, -io_vtOffset.Y));
			PointF[] arrOtherPoints = i_oSnapObj.m_pathOutline.PathPoints;

			RectangleF rcBounds = MathUtils.GetBoundingBox(arrPoints);
			rcBounds.Inflate(fSnapDistance, fSnapDistance);
			if (!rcBounds.IntersectsWith(i_oSnapObj.p_rcBoundingBoxExact)) return false;

			bool bFound = false;
			float fBestDistance = fSnapDistance;
			PointF vtBest = PointF.Empty;

			// Corner to corner
			foreach (PointF ptOwn in arrPoints) {
				foreach (PointF ptOther in arrOtherPoints) {
					CheckSnapCandidate(ptOwn, ptOther, ref fBestDistance, ref vtBest, ref bFound);
				}
			}

			// Corner to edge, both ways
			if (!bFound) {
				for (int i = 0; i < arrOtherPoints.Length; i++) {
					PointF ptB1 = arrOtherPoints[i], ptB2 = arrOtherPoints[(i + 1) % arrOtherPoints.Length];
					foreach (PointF ptOwn in arrPoints) {
						CheckSnapCandidate(ptOwn, GetNearestPointOnSegment(ptB1, ptB2, ptOwn), ref fBestDistance, ref vtBest, ref bFound);
					}
				}
				for (int i = 0; i < arrPoints.Length; i++) {
					PointF ptA1 = arrPoints[i], ptA2 = arrPoints[(i + 1) % arrPoints.Length];
					foreach (PointF ptOther in arrOtherPoints) {
						CheckSnapCandidate(GetNearestPointOnSegment(ptA1, ptA2, ptOther), ptOther, ref fBestDistance, ref vtBest, ref bFound);
					}
				}
			}

			if (!bFound) return false;

			MoveByOffset(new PointF(vtBest.X - io_vtOffset.X, vtBest.Y - io_vtOffset.Y));
			io_vtOffset = vtBest;
			return true;
		}

		public override CDrawObjBase CloneObj ( CDrawObjBase io_oCloneObjToInit ) {
			CDrawObjBase oCloneObj = io_oCloneObjToInit;
			if (oCloneObj == null) {
				oCloneObj = new CDrawObjSnap(m_arrPoints_Base, m_fRotAngle);
			}
			return base.CloneObj(oCloneObj);
		}
		#endregion


		#region Private_Stuff
		private static bool bDrawObjects_SnapEdges = false;
		private static bool bDrawObjects_SnapCorners = false;

		private static void CheckSnapCandidate ( PointF i_ptFrom, PointF i_ptTo, ref float io_fBestDistance, ref PointF io_vtBest, ref bool io_bFound ) {
			float fDistance = MathUtils.GetSegmentLength(i_ptFrom, i_ptTo, false);
			if (fDistance <= io_fBestDistance) {
				io_fBestDistance = fDistance;
				io_vtBest = new PointF(i_ptTo.X - i_ptFrom.X, i_ptTo.Y - i_ptFrom.Y);
				io_bFound = true;
			}
		}

		private static PointF GetNearestPointOnSegment ( PointF i_ptBegin, PointF i_ptEnd, PointF i_ptPoint ) {
			float fDX = i_ptEnd.X - i_ptBegin.X, fDY = i_ptEnd.Y - i_ptBegin.Y;
			float fLen2 = fDX * fDX + fDY * fDY;
			if (fLen2 == 0) return i_ptBegin;

			float fT = ((i_ptPoint.X - i_ptBegin.X) * fDX + (i_ptPoint.Y - i_ptBegin.Y) * fDY) / fLen2;
			fT = Math.Max(0.0f, Math.Min(1.0f, fT));
			return new PointF(i_ptBegin.X + fT * fDX, i_ptBegin.Y + fT * fDY);
		}
		#endregion
	}
}
