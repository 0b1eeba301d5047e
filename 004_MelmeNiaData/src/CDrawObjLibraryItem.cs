#pragma warning disable 618

using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

using MelmeNia.Components;

namespace MelmeNia.Data {
	/// <summary>
	/// A tile or object of the library placed on a plane: an image shape that keeps its library item.
	/// </summary>
	[Serializable]
	public class CDrawObjLibraryItem : CDrawObjImage {
		#region Members

		// Constructors

		// A rectangle of the item's size, its face's top-left corner at i_ptPos
		public CDrawObjLibraryItem ( CLibraryItem i_oLibraryItem, PointF i_ptPos, float i_fBorderSize, Color i_colBorder )
			: base(i_ptPos, i_oLibraryItem.p_szSize, 0.0f, i_oLibraryItem.p_sItemPath, i_fBorderSize, i_colBorder) {
			m_oLibraryItem = i_oLibraryItem;
		}

		// A polygonal item: the face is given by its document vertices (GetDocVertices) and shows
		// the item's outline picture
		public CDrawObjLibraryItem ( CLibraryItem i_oLibraryItem, PointF[] i_arrDocVertices, float i_fBorderSize, Color i_colBorder )
			: base(true, i_arrDocVertices, 0.0f, i_oLibraryItem.p_sOutlineItemPath, i_fBorderSize, i_colBorder) {
			m_oLibraryItem = i_oLibraryItem;
		}

		// A piece cut from a placed item
		public CDrawObjLibraryItem ( CLibraryItem i_oLibraryItem, bool i_bPointsWithoutBorder, PointF[] i_arrPoints, float i_fRotAngle, string i_sImageFileName, float i_fBorderSize, Color i_colBorder )
			: base(i_bPointsWithoutBorder, i_arrPoints, i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder) {
			m_oLibraryItem = i_oLibraryItem;
		}

		// For clones: the outline only, the rest is copied by CloneObj
		protected CDrawObjLibraryItem ( CLibraryItem i_oLibraryItem, PointF[] i_arrPoints, float i_fRotAngle )
			: base(i_arrPoints, i_fRotAngle) {
			m_oLibraryItem = i_oLibraryItem;
		}


		// Public Serialization methods / constructor

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData ( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext ) {
			base.GetObjectData(i_oSerializationInfo, i_oStreamingContext);

			FastSerializationWriter oSerializationWriter = FastSerializationWriter.GetWriter();
			oSerializationWriter.Write((int)1);
			oSerializationWriter.WriteObject(m_oLibraryItem);
			oSerializationWriter.AddBufferToSerializationInfo(i_oSerializationInfo, def_sSerializationKey);
		}

		protected CDrawObjLibraryItem ( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
			: base(i_oSerializationInfo, i_oStreamingContext) {
			FastSerializationReader oSerializationReader = FastSerializationReader.GetReader(i_oSerializationInfo, def_sSerializationKey);

			int nObjVersion = oSerializationReader.ReadInt32();
			if (nObjVersion == 1) {
				m_oLibraryItem = oSerializationReader.ReadObject() as CLibraryItem;
			} else if (nObjVersion > 1) {
				throw new CRoomDocumentNewerVersionException("Trying to open a newer version of \"CDrawObjLibraryItem\" object in an old version of MelmeNia.");
			}
		}


		// Public properties

		public CLibraryItem p_oLibraryItem {
			get {
				return m_oLibraryItem;
			}
		}


		// Public methods

		public override CDrawObjBase CloneObj ( CDrawObjBase io_oCloneObjToInit ) {
			CDrawObjBase oCloneObj = io_oCloneObjToInit;
			if (oCloneObj == null) {
				oCloneObj = new CDrawObjLibraryItem(m_oLibraryItem.CloneLibraryItem(), m_arrPoints_Base, m_fRotAngle);
			}
			return base.CloneObj(oCloneObj);
		}

		public override void RestoreFromMementoObj ( CDrawObjBase i_oMementoObj ) {
			base.RestoreFromMementoObj(i_oMementoObj);
			m_oLibraryItem = ((CDrawObjLibraryItem)i_oMementoObj).m_oLibraryItem;
		}
		#endregion


		#region Not_Public_Stuff
		protected CLibraryItem m_oLibraryItem;

		private const string def_sSerializationKey = "LibraryItemBuffer";
		#endregion
	}
}
