using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

using MelmeNia.Components;
using MelmeNia.Core;

namespace MelmeNia.Data
{
	/// <summary>
	/// The room of a room document: the floor corners (clockwise, each carrying the wall that follows
	/// it), the room height, and the colours and joint sizes of walls and floor. Sizes are in mm.
	/// </summary>
	[Serializable]
	public class CRoomSettings : ISerializable
	{
		#region Members

		private const int C_ROOMSETTINGS_SERIALIZATION_FORMAT = 1;
		private const string C_ROOMSETTINGS_SERIALIZATION_NAME = "CRoomSettings";

		private List<CFloorVertex> m_liFloorVertices = new List<CFloorVertex>();
		private float m_fRoomDocumentHeight = 0;
		private float m_fWallJointSize = CDrawingDoc.def_fDefaultBorderSize;
		private float m_fFloorJointSize = CDrawingDoc.def_fDefaultBorderSize;
		private Color m_colWallColor = Color.White;
		private Color m_colFloorColor = Color.White;
		private Color m_colWallJointColor = CDrawingDoc.def_colDefaultBorderColor;
		private Color m_colFloorJointColor = CDrawingDoc.def_colDefaultBorderColor;

		#endregion Members

		#region Constructors

		// A room without floor corners: the first applied settings build every plane
		public CRoomSettings()
		{
		}

		protected CRoomSettings(SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext)
		{
			FastSerializationReader oReader = FastSerializationReader.GetReader(i_oSerializationInfo, C_ROOMSETTINGS_SERIALIZATION_NAME);
			int nVersion = oReader.ReadInt32();
			if (nVersion == C_ROOMSETTINGS_SERIALIZATION_FORMAT)
			{
				m_liFloorVertices = oReader.ReadList<CFloorVertex>();
				m_fRoomDocumentHeight = oReader.ReadSingle();
				m_fWallJointSize = oReader.ReadSingle();
				m_fFloorJointSize = oReader.ReadSingle();
				m_colWallColor = oReader.ReadColor();
				m_colFloorColor = oReader.ReadColor();
				m_colWallJointColor = oReader.ReadColor();
				m_colFloorJointColor = oReader.ReadColor();
			}
			else if (nVersion > C_ROOMSETTINGS_SERIALIZATION_FORMAT)
			{
				throw new CRoomDocumentNewerVersionException("The room settings within this room document were created by a newer version of MelmeNia.  This version cannot read them.");
			}
		}

		#endregion Constructors

		#region ISerializable

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext)
		{
			FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();
			oWriter.Write(C_ROOMSETTINGS_SERIALIZATION_FORMAT);
			oWriter.Write<CFloorVertex>(m_liFloorVertices);
			oWriter.Write(m_fRoomDocumentHeight);
			oWriter.Write(m_fWallJointSize);
			oWriter.Write(m_fFloorJointSize);
			oWriter.Write(m_colWallColor);
			oWriter.Write(m_colFloorColor);
			oWriter.Write(m_colWallJointColor);
			oWriter.Write(m_colFloorJointColor);
			oWriter.AddBufferToSerializationInfo(i_oSerializationInfo, C_ROOMSETTINGS_SERIALIZATION_NAME);
		}

		#endregion ISerializable

		#region Properties

		public List<CFloorVertex> p_liFloorVertices
		{
			get { return m_liFloorVertices; }
			set { m_liFloorVertices = value; }
		}

		/// <summary>
		/// A new copy of the floor corners' positions on each call.
		/// </summary>
		public PointF[] p_arrFloorVertices
		{
			get { return m_liFloorVertices.ConvertAll<PointF>(oVertex => oVertex.p_ptDocPos).ToArray(); }
		}

		/// <summary>
		/// Width (X) and length (Y) of the floor's bounding box.
		/// </summary>
		public SizeF p_szRoomDocumentSize
		{
			get { return (m_liFloorVertices.Count == 0) ? SizeF.Empty : MathUtils.GetSize(p_arrFloorVertices); }
		}

		public float p_fRoomDocumentWidth
		{
			get { return p_szRoomDocumentSize.Width; }
		}

		public float p_fRoomDocumentLength
		{
			get { return p_szRoomDocumentSize.Height; }
		}

		public float p_fRoomDocumentHeight
		{
			get { return m_fRoomDocumentHeight; }
		}

		public float p_fWallJointSize
		{
			get { return m_fWallJointSize; }
			set { m_fWallJointSize = value; }
		}

		public float p_fFloorJointSize
		{
			get { return m_fFloorJointSize; }
			set { m_fFloorJointSize = value; }
		}

		public Color p_colWallColor
		{
			get { return m_colWallColor; }
			set { m_colWallColor = value; }
		}

		public Color p_colFloorColor
		{
			get { return m_colFloorColor; }
			set { m_colFloorColor = value; }
		}

		public Color p_colWallJointColor
		{
			get { return m_colWallJointColor; }
			set { m_colWallJointColor = value; }
		}

		public Color p_colFloorJointColor
		{
			get { return m_colFloorJointColor; }
			set { m_colFloorJointColor = value; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Deep copy of the corners and their wall outlines; each corner keeps its wall drawing.
		/// </summary>
		public CRoomSettings CloneRoomSettings()
		{
			CRoomSettings oClone = (CRoomSettings)MemberwiseClone();
			oClone.m_liFloorVertices = m_liFloorVertices.ConvertAll<CFloorVertex>(oVertex => oVertex.CloneFloorVertex());
			return oClone;
		}

		/// <summary>
		/// A new room: a rectangular floor of i_fWidth by i_fLength with walls i_fHeight high.
		/// </summary>
		public void SetRoomSize(float i_fWidth, float i_fLength, float i_fHeight)
		{
			m_fRoomDocumentHeight = i_fHeight;
			m_liFloorVertices = new List<CFloorVertex>(4);
			ResetToRectangularFloor(i_fWidth, i_fLength);
		}

		/// <summary>
		/// Scales the floor corners to the new width and length (a rectangle stays the full
		/// rectangle), then sets each corner's wall width to the length of its floor edge.
		/// </summary>
		public void ResizeFloor(float i_fWidth, float i_fLength)
		{
			SizeF szOld = p_szRoomDocumentSize;
			if (szOld.Width <= 0 || szOld.Height <= 0)
			{
				ResetToRectangularFloor(i_fWidth, i_fLength);
				return;
			}

			PointF[] arrFloor = p_arrFloorVertices;
			RectangleF rcOld = MathUtils.GetBoundingBox(arrFloor);
			float fScaleX = i_fWidth / szOld.Width;
			float fScaleY = i_fLength / szOld.Height;

			foreach (CFloorVertex oVertex in m_liFloorVertices)
			{
				oVertex.p_ptDocPos = new PointF(rcOld.X + (oVertex.p_ptDocPos.X - rcOld.X) * fScaleX,
				                                rcOld.Y + (oVertex.p_ptDocPos.Y - rcOld.Y) * fScaleY);
			}

			UpdateWallWidths();
		}

		/// <summary>
		/// Sets the room height and the height of every wall.
		/// </summary>
		public void ResizeWalls(float i_fHeight)
		{
			m_fRoomDocumentHeight = i_fHeight;

			foreach (CFloorVertex oVertex in m_liFloorVertices)
				oVertex.p_fDocWallHeight = i_fHeight;
		}

		/// <summary>
		/// Makes the floor the full rectangle of its current width and length, with rectangular walls.
		/// The first corners keep their walls.
		/// </summary>
		public void ResetToRectangularFloor()
		{
			SizeF szRoom = p_szRoomDocumentSize;
			ResetToRectangularFloor(szRoom.Width, szRoom.Height);
		}

		/// <summary>
		/// Links each floor corner to its wall drawing of the loaded document (the link is not
		/// stored), and gives the corners of older documents, stored without wall height and
		/// outline, rectangular walls of the room height.
		/// </summary>
		public void ConvertLegacyPlanesToWalls(CDrawingDoc i_oDrawingDoc)
		{
			foreach (CFloorVertex oVertex in m_liFloorVertices)
			{
				oVertex.p_oWall = i_oDrawingDoc.GetDrawing(oVertex.p_sWallId);

				if (oVertex.p_fDocWallHeight == 0 || oVertex.p_liWallVertices.Count == 0)
				{
					oVertex.p_fDocWallHeight = m_fRoomDocumentHeight;
					oVertex.ResetToRectangularWall();
				}
			}
		}

		#endregion Methods

		#region Private

		private void ResetToRectangularFloor(float i_fWidth, float i_fLength)
		{
			// Clockwise from the origin, as CFloorVertex.CornersList builds a wall
			PointF[] arrCorners = {
				new PointF(0, 0), new PointF(i_fWidth, 0), new PointF(i_fWidth, i_fLength), new PointF(0, i_fLength)
			};

			List<CFloorVertex> liFloorVertices = new List<CFloorVertex>(4);
			for (int nIndex = 0; nIndex < arrCorners.Length; nIndex++)
			{
				CFloorVertex oVertex;
				if (nIndex < m_liFloorVertices.Count)
				{
					oVertex = m_liFloorVertices[nIndex];
					oVertex.p_ptDocPos = arrCorners[nIndex];
				}
				else
				{
					oVertex = new CFloorVertex(arrCorners[nIndex], 0, m_fRoomDocumentHeight);
				}
				liFloorVertices.Add(oVertex);
			}
			m_liFloorVertices = liFloorVertices;

			UpdateWallWidths();
			foreach (CFloorVertex oVertex in m_liFloorVertices)
			{
				oVertex.p_fDocWallHeight = m_fRoomDocumentHeight;
				oVertex.ResetToRectangularWall();
			}
		}

		// Each wall is as wide as the floor edge from its corner to the next one
		private void UpdateWallWidths()
		{
			for (int nIndex = 0; nIndex < m_liFloorVertices.Count; nIndex++)
			{
				PointF ptNext = m_liFloorVertices[(nIndex + 1) % m_liFloorVertices.Count].p_ptDocPos;
				m_liFloorVertices[nIndex].p_fDocWallWidth = MathUtils.GetSegmentLength(m_liFloorVertices[nIndex].p_ptDocPos, ptNext, false);
			}
		}

		#endregion Private
	}
}
