/*
 * Holds the catalogue data for one library tile or 3D object: its size, packet pricing, wall and
 * floor placement, transparency, an optional outline polygon, and 3D placement and rotation. The
 * same fields move three ways: through a versioned binary stream written by GetObjectData and read
 * back by the protected constructor, through a LibraryConfig row keyed by the item name, and
 * through CloneLibraryItem. Rows carry an MD5 checksum built by CreateChecksum, which is stamped
 * when a row is written and compared when one is read. When vertices are present,
 * PrepareOutlineItem crops the source image to the vertices' bounding box and saves it to a temp
 * file named from the vertices and item name. Deserialization rebuilds that path and reuses any
 * existing file.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Security.Permissions;
using System.Runtime.Serialization;

using MelmeNia.Core;
using MelmeNia.Components;
using MelmeNia.Resources;

namespace MelmeNia.Data {

	[Serializable]
	public partial class CLibraryItem : IDeserializationCallback, ISerializable {

#region Constants & Variables & Properties

		/// <summary>
		/// Stored as an int in the stream and in rows, so member order fixes the saved values (tile
		/// 0, object 1); CreateOutlineItem uses it to choose which library folder replaces the
		/// outline prefix.
		/// </summary>
		public enum EItemType {
			eTile,
			eObject
		}

		/// <summary>
		/// Saved as an int in the stream, the config row and the checksum, so reordering members
		/// changes how existing data is read.
		/// </summary>
		public enum EImageObjectView {
			eFromWall,
			eFromFloor
		}

		public enum ERenderingMode {
			eImage,
			eObject3D
		}

		/// <summary>
		/// Token inside m_sItemPath that CreateOutlineItem swaps for the tiles or objects library
		/// folder to find the source image on disk.
		/// </summary>
		public const string def_sOutlineItemPrefix = "$outline$";

		private static readonly Color def_colDefTransColor = Color.White;
		/// <summary>
		/// Separator used by p_arrRotationOrder to split the rotation order string.
		/// </summary>
		private static readonly char[] def_cTrim = { ',' };

		/// <summary>
		/// One settings instance shared by every item; only its library folder paths are read here.
		/// </summary>
		private static CAppSettings ms_oAppSettings = CAppSettings.GetInstance();
		/// <summary>
		/// Static, so it applies to every item; when true, ReadLibraryConfigData fails on a
		/// checksum mismatch.
		/// </summary>
		private static bool ms_bCheckChecksum = true;


		private EItemType		m_eItemType = EItemType.eTile;
		private bool			m_bIsFile = false;
		private string			m_sItemName = null;
		private string			m_sItemPath = null;
		/// <summary>
		/// Temp-file path of the cropped outline image set by PrepareOutlineItem; when null or
		/// empty, p_sOutlineItemPath falls back to m_sItemPath.
		/// </summary>
		private string			m_sOutlineItemPath = null;
		/// <summary>
		/// Width and height that GetAreaMM2 multiplies as millimetres and GetDocVertices scales the
		/// vertices to; default 250 by 250.
		/// </summary>
		private SizeF			m_szSize = new SizeF(250, 250);
		private bool			m_bPerPacket = true;
		private float			m_fPacketArea = 1;
		private float			m_fPrice = 0;
		private string			m_sProducer = string.Empty;
		private string			m_sCollection = string.Empty;
		private bool			m_bWall = true;
		private bool			m_bFloor = true;
		private bool			m_bTransparentColorEnabled = false;
		private Color			m_colTransparentColor = def_colDefTransColor;
		private int				m_nTransparencyLevel = 255;
		/// <summary>
		/// Outline polygon in source-image pixel coordinates, since CreateOutlineItem crops with
		/// GraphicsUnit.Pixel; null or empty means the item has no outline.
		/// </summary>
		private PointF[]		m_arrVertices = null;
		private string			m_sObjectPath = string.Empty;
		private ERenderingMode	m_eRenderingMode = ERenderingMode.eImage;
		private EImageObjectView m_eImageObjectView = EImageObjectView.eFromFloor;
		private float			m_fDepthHeight = 500;
		private float			m_fDistance = 0;
		private float			m_fRotationX = 0;
		private float			m_fRotationY = 0;
		private float			m_fRotationZ = 0;
		/// <summary>
		/// Default "XYZ"; p_arrRotationOrder splits it on commas.
		/// </summary>
		private string			m_sRotationOrder = "XYZ";
		private bool			m_bOrderCW = false;
		private bool			m_bVisible3D = true;
		private bool			m_bCheckTiles = false;
		/// <summary>
		/// Not part of the binary stream; it is set only from a config row, the property or a
		/// clone.
		/// </summary>
		private string			m_sChecksum = string.Empty;

#endregion

#region Constructors

		/// <summary>
		/// Clones the name and path strings through CoreUtils.CloneString; every other field keeps
		/// its declared default.
		/// </summary>
		public CLibraryItem(EItemType i_eItemType, bool i_bIsFile, string i_sItemName, string i_sItemPath) {
			m_eItemType = i_eItemType;
			m_bIsFile = i_bIsFile;
			m_sItemName = CoreUtils.CloneString(i_sItemName);
			m_sItemPath = CoreUtils.CloneString(i_sItemPath);
		}

		/// <summary>
		/// Reads the buffer stored under SerializationKey in exactly the order GetObjectData writes
		/// it. Version 1 fills every field; a version above 1 throws
		/// CRoomDocumentNewerVersionException; a version of 0 or below leaves all defaults.
		/// m_sChecksum is never read, so it stays empty after deserialization.
		/// </summary>
		protected CLibraryItem(SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext) {

			FastSerializationReader oFSReader = FastSerializationReader.GetReader(i_oSerializationInfo, CLibraryItem.SerializationKey);

			int nVersion = oFSReader.ReadInt32();
			if (nVersion == 1) {

				m_eItemType = (EItemType)oFSReader.ReadInt32();
				m_bIsFile = oFSReader.ReadBoolean();
				m_sItemName = oFSReader.ReadString();
				m_sItemPath = oFSReader.ReadString();
				m_sOutlineItemPath = oFSReader.ReadString();
				m_szSize = oFSReader.ReadSizeF();
				m_bPerPacket = oFSReader.ReadBoolean();
				m_fPacketArea = oFSReader.ReadSingle();
				m_fPrice = oFSReader.ReadSingle();
				m_sProducer = oFSReader.ReadString();
				m_sCollection = oFSReader.ReadString();
				m_bWall = oFSReader.ReadBoolean();
				m_bFloor = oFSReader.ReadBoolean();
				m_bTransparentColorEnabled = oFSReader.ReadBoolean();
				m_colTransparentColor = oFSReader.ReadColor();
				m_nTransparencyLevel = oFSReader.ReadInt32();
				m_arrVertices = oFSReader.ReadPointFArray();
				m_sObjectPath = oFSReader.ReadString();
				m_eRenderingMode = (ERenderingMode)oFSReader.ReadInt32();
				m_eImageObjectView = (EImageObjectView)oFSReader.ReadInt32();
				m_fDepthHeight = oFSReader.ReadSingle();
				m_fDistance = oFSReader.ReadSingle();
				m_fRotationX = oFSReader.ReadSingle();
				m_fRotationY = oFSReader.ReadSingle();
				m_fRotationZ = oFSReader.ReadSingle();
				m_sRotationOrder = oFSReader.ReadString();
				m_bOrderCW = oFSReader.ReadBoolean();
				m_bVisible3D = oFSReader.ReadBoolean();
				m_bCheckTiles = oFSReader.ReadBoolean();
			
			}
			else if (nVersion > 1) { throw new CRoomDocumentNewerVersionException(CLibraryItem.SerializationKey); }
			
		}
#endregion

#region ISerializable Methods

		/// <summary>
		/// Writes version 1, then every field except m_sChecksum. The order must match the version
		/// 1 branch of the deserialization constructor field by field, because the reader has no
		/// field names to go by.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext) {

			FastSerializationWriter oFSWriter = FastSerializationWriter.GetWriter();

			// Write the serialization class version
			oFSWriter.Write((int)1);

			oFSWriter.Write((int)m_eItemType);
			oFSWriter.Write(m_bIsFile);
			oFSWriter.Write(m_sItemName);
			oFSWriter.Write(m_sItemPath);
			oFSWriter.Write(m_sOutlineItemPath);
			oFSWriter.Write(m_szSize);
			oFSWriter.Write(m_bPerPacket);
			oFSWriter.Write((float)m_fPacketArea);
			oFSWriter.Write((float)m_fPrice);
			oFSWriter.Write(m_sProducer);
			oFSWriter.Write(m_sCollection);
			oFSWriter.Write(m_bWall);
			oFSWriter.Write(m_bFloor);
			oFSWriter.Write((bool)m_bTransparentColorEnabled);
			oFSWriter.Write((Color)m_colTransparentColor);
			oFSWriter.Write((int)m_nTransparencyLevel);
			oFSWriter.Write(m_arrVertices);
			oFSWriter.Write(m_sObjectPath);
			oFSWriter.Write((int)m_eRenderingMode);
			oFSWriter.Write((int)m_eImageObjectView);
			oFSWriter.Write(m_fDepthHeight);
			oFSWriter.Write(m_fDistance);
			oFSWriter.Write(m_fRotationX);
			oFSWriter.Write(m_fRotationY);
			oFSWriter.Write(m_fRotationZ);
			oFSWriter.Write(m_sRotationOrder);
			oFSWriter.Write(m_bOrderCW);
			oFSWriter.Write(m_bVisible3D);
			oFSWriter.Write(m_bCheckTiles);

			// Stores the whole buffer as one entry under SerializationKey, which is the key the
			// reader asks for.
			oFSWriter.AddBufferToSerializationInfo(i_oSerializationInfo, CLibraryItem.SerializationKey);

		}

		/// <summary>
		/// Runs after the object graph is deserialized. Passing false reuses an outline file
		/// already in the temp folder and only recreates a missing one. It recomputes
		/// m_sOutlineItemPath for items with vertices; items without vertices keep the stored
		/// value. The result is ignored.
		/// </summary>
		public void OnDeserialization(object i_oSender) {

			bool bUnused = this.PrepareOutlineItem(false);

		}

#endregion

#region Interface

		public EItemType p_eItemType {
			get { return m_eItemType; }
		}

		public bool p_bIsFile {
			get { return m_bIsFile; }
		}

		public string p_sItemName {
			get { return m_sItemName; }
			set { m_sItemName = value; }
		}

		public string p_sItemPath {
			get { return m_sItemPath; }
			set { m_sItemPath = value; }
		}

		/// <summary>
		/// Returns the cropped outline image when one is set, otherwise the item's own image, so
		/// callers get an image path either way.
		/// </summary>
		public string p_sOutlineItemPath {
			get {
				if (m_sOutlineItemPath != null && m_sOutlineItemPath.Length > 0) { return m_sOutlineItemPath; }
				else { return m_sItemPath; }
			}
		}

		public SizeF p_szSize {
			get { return m_szSize; }
			set { m_szSize = value; }
		}

		public bool p_bPerPacket {
			get { return m_bPerPacket; }
			set { m_bPerPacket = value; }
		}

		public float p_fPacketArea {
			get { return m_fPacketArea; }
			set { m_fPacketArea = value; }
		}

		public float p_fPrice {
			get { return m_fPrice; }
			set { m_fPrice = value; }
		}

		public string p_sProducer {
			get { return m_sProducer; }
			set { m_sProducer = value; }
		}

		public string p_sCollection {
			get { return m_sCollection; }
			set { m_sCollection = value; }
		}

		public bool p_bWall {
			get { return m_bWall; }
			set { m_bWall = value; }
		}

		public bool p_bFloor {
			get { return m_bFloor; }
			set { m_bFloor = value; }
		}

		public bool p_bTransparentColorEnabled {
			get { return m_bTransparentColorEnabled; }
			set { m_bTransparentColorEnabled = value; }
		}

		public Color p_colTransparentColor {
			get { return m_colTransparentColor; }
			set { m_colTransparentColor = value; }
		}

		public int p_nTransparencyLevel {
			get { return m_nTransparencyLevel; }
			set { m_nTransparencyLevel = value; }
		}

		public PointF[] p_arrVertices {
			get { return m_arrVertices; }
			set { m_arrVertices = value; }
		}

		public string p_sObjectPath {
			get { return m_sObjectPath; }
			set { m_sObjectPath = value; }
		}

		public ERenderingMode p_eRenderingMode {
			get { return m_eRenderingMode; }
			set { m_eRenderingMode = value; }
		}

		public EImageObjectView p_eImageObjectView {
			get { return m_eImageObjectView; }
			set { m_eImageObjectView = value; }
		}

		public float p_fDepthHeight {
			get { return m_fDepthHeight; }
			set { m_fDepthHeight = value; }
		}

		public float p_fDistance {
			get { return m_fDistance; }
			set { m_fDistance = value; }
		}

		public float p_fRotationX {
			get { return m_fRotationX; }
			set { m_fRotationX = value; }
		}

		public float p_fRotationY {
			get { return m_fRotationY; }
			set { m_fRotationY = value; }
		}

		public float p_fRotationZ {
			get { return m_fRotationZ; }
			set { m_fRotationZ = value; }
		}

		public string p_sRotationOrder {
			get { return m_sRotationOrder; }
			set { m_sRotationOrder = value; }
		}

		public bool p_bOrderCW {
			get { return m_bOrderCW; }
			set { m_bOrderCW = value; }
		}

		/// <summary>
		/// Strips every "{}" and then splits on commas. The default "XYZ" gives one element, "XYZ";
		/// "X,Y,Z" gives three.
		/// </summary>
		public string[] p_arrRotationOrder {
			get { return m_sRotationOrder.Replace("{}", string.Empty).Split(CLibraryItem.def_cTrim); }
		}

		public bool p_bVisible3D {
			get { return m_bVisible3D; }
			set { m_bVisible3D = value; }
		}

		public bool p_bCheckTiles {
			get { return m_bCheckTiles; }
			set { m_bCheckTiles = value; }
		}

		public string p_sChecksum {
			get { return m_sChecksum; }
			set { m_sChecksum = value; }
		}

		/// <summary>
		/// Finds the row by item name. A null config returns false; a missing row leaves the fields
		/// untouched and returns true. Fields are overwritten before the checksum is compared, so
		/// on a mismatch the item keeps the row's values but returns false and m_sChecksum is not
		/// updated. Any exception during the cast or parse is logged and returns false, leaving the
		/// fields partly assigned.
		/// </summary>
		public bool ReadLibraryConfigData(LibraryConfig i_oLibraryConfig) {
			if (i_oLibraryConfig == null) { return false; }

			LibraryConfig.LibraryItemRow oLIR = GetLibraryItemRow(i_oLibraryConfig);
			if (oLIR != null) {

				try {

					m_eItemType = (CLibraryItem.EItemType)oLIR.ItemType;
					// The row's Length column maps to the size's Height.
					m_szSize.Width = oLIR.Width;
					m_szSize.Height = oLIR.Length;
					m_bPerPacket = oLIR.PerPacket;
					m_fPacketArea = oLIR.PacketArea;
					m_fPrice = oLIR.Price;
					m_sProducer = oLIR.Producer;
					m_sCollection = oLIR.Collection;
					m_bWall = oLIR.Wall;
					m_bFloor = oLIR.Floor;
					m_bTransparentColorEnabled = oLIR.TransparentColorEnabled;
					m_colTransparentColor = CoreUtils.StringToColor(oLIR.TransparentColor);
					m_nTransparencyLevel = oLIR.TransparencyLevel;
					m_arrVertices = PointFStringToPointFArray(oLIR.Vertices);
					m_sObjectPath = oLIR.ObjectPath;
					m_eRenderingMode = (CLibraryItem.ERenderingMode)oLIR.RenderingMode;
					m_eImageObjectView = (CLibraryItem.EImageObjectView)oLIR.ImageObjectView;
					m_fDepthHeight = oLIR.DepthHeight;
					m_fDistance = oLIR.Distance;
					m_fRotationX = oLIR.RotationX;
					m_fRotationY = oLIR.RotationY;
					m_fRotationZ = oLIR.RotationZ;
					m_sRotationOrder = oLIR.RotationOrder;
					m_bOrderCW = oLIR.OrderCW;
					m_bVisible3D = oLIR.Visible3D;
					m_bCheckTiles = oLIR.CheckTiles;

					// The checksum is recomputed from the fields just loaded plus this item's own
					// name, and compared case-insensitively with the stored value.
					string sChecksum = oLIR.Checksum;
					string sCheckChecksum = CreateChecksum();
					if (ms_bCheckChecksum && string.Compare(sChecksum, sCheckChecksum, true) != 0) {
						LogEx.Log("Checksum check failed for " + m_sItemName);
						return false;
					}
					m_sChecksum = sChecksum;

				}
				catch (Exception e) {
					LogEx.Log(e.ToString());
					return false;
				}

			}

			return true;
		}

		/// <summary>
		/// Finds or creates the row for this item name, then overwrites every column and stamps a
		/// fresh checksum, so an immediate ReadLibraryConfigData of the same row validates. A null
		/// config returns null.
		/// </summary>
		public LibraryConfig.LibraryItemRow AddLibraryItemConfigRow(LibraryConfig i_oLibraryConfig) {
			if (i_oLibraryConfig == null) { return null; }

			LibraryConfig.LibraryItemRow oLIR = GetLibraryItemRow(i_oLibraryConfig);
			if (oLIR == null) {
				oLIR = i_oLibraryConfig.LibraryItem.NewLibraryItemRow();
				// FileName is set only on a new row because it is the key GetLibraryItemRow looks
				// up.
				oLIR.FileName = m_sItemName;
				i_oLibraryConfig.LibraryItem.AddLibraryItemRow(oLIR);
			}

			oLIR.ItemType = (int)m_eItemType;
			oLIR.Width = m_szSize.Width;
			oLIR.Length = m_szSize.Height;
			oLIR.PerPacket = m_bPerPacket;
			oLIR.PacketArea = m_fPacketArea;
			oLIR.Price = m_fPrice;
			oLIR.Producer = m_sProducer;
			oLIR.Collection = m_sCollection;
			oLIR.Floor = m_bFloor;
			oLIR.Wall = m_bWall;
			oLIR.TransparentColorEnabled = m_bTransparentColorEnabled;
			oLIR.TransparentColor = CoreUtils.ColorToString(m_colTransparentColor);
			oLIR.TransparencyLevel = m_nTransparencyLevel;
			oLIR.Vertices = PointFArrayToPointFString(m_arrVertices);
			oLIR.ObjectPath = m_sObjectPath;
			oLIR.RenderingMode = (int)m_eRenderingMode;
			oLIR.ImageObjectView = (int)m_eImageObjectView;
			oLIR.DepthHeight = m_fDepthHeight;
			oLIR.Distance = m_fDistance;
			oLIR.RotationX = m_fRotationX;
			oLIR.RotationY = m_fRotationY;
			oLIR.RotationZ = m_fRotationZ;
			oLIR.RotationOrder = m_sRotationOrder;
			oLIR.OrderCW = m_bOrderCW;
			oLIR.Visible3D = m_bVisible3D;
			oLIR.CheckTiles = m_bCheckTiles;
			oLIR.Checksum = CreateChecksum();

			return oLIR;
		}

		/// <summary>
		/// Copies every field. The vertex array is cloned, and because PointF is a struct the copy
		/// holds separate values, so editing one item's points leaves the other's unchanged.
		/// Strings are shared, and the outline path is set on the field directly because its
		/// property has no setter.
		/// </summary>
		public CLibraryItem CloneLibraryItem() {
			CLibraryItem oNewItem = new CLibraryItem(m_eItemType, m_bIsFile, m_sItemName, m_sItemPath);
			oNewItem.m_sOutlineItemPath = CoreUtils.CloneString(m_sOutlineItemPath);
			oNewItem.p_szSize = m_szSize;
			oNewItem.p_bPerPacket = m_bPerPacket;
			oNewItem.p_fPacketArea = m_fPacketArea;
			oNewItem.p_fPrice = m_fPrice;
			oNewItem.p_sProducer = m_sProducer;
			oNewItem.p_sCollection = m_sCollection;
			oNewItem.p_bWall = m_bWall;
			oNewItem.p_bFloor = m_bFloor;
			oNewItem.p_bTransparentColorEnabled = m_bTransparentColorEnabled;
			oNewItem.p_colTransparentColor = m_colTransparentColor;
			oNewItem.p_nTransparencyLevel = m_nTransparencyLevel;
			if (m_arrVertices != null) { oNewItem.p_arrVertices = (PointF[])m_arrVertices.Clone(); }
			oNewItem.p_sObjectPath = m_sObjectPath;
			oNewItem.p_eRenderingMode = m_eRenderingMode;
			oNewItem.p_eImageObjectView = m_eImageObjectView;
			oNewItem.p_fDepthHeight = m_fDepthHeight;
			oNewItem.p_fDistance = m_fDistance;
			oNewItem.p_fRotationX = m_fRotationX;
			oNewItem.p_fRotationY = m_fRotationY;
			oNewItem.p_fRotationZ = m_fRotationZ;
			oNewItem.p_sRotationOrder = m_sRotationOrder;
			oNewItem.p_bOrderCW = m_bOrderCW;
			oNewItem.p_bVisible3D = m_bVisible3D;
			oNewItem.p_bCheckTiles = m_bCheckTiles;
			oNewItem.p_sChecksum = m_sChecksum;
			return oNewItem;
		}

		/// <summary>
		/// Returns false without vertices. The computed temp path is stored whether or not the file
		/// exists. An existing file returns true unless removal is requested; in that case a failed
		/// delete is only logged before the image is recreated. The result is CreateOutlineItem's.
		/// </summary>
		public bool PrepareOutlineItem(bool i_bRemoveExistingOutline) {
			if (m_arrVertices == null || m_arrVertices.Length == 0) { return false; }

			// Check if outline item exists
			string sOutlineItemPath = string.Empty;
			bool bExists = CheckOutlineItemPath(out sOutlineItemPath);

			m_sOutlineItemPath = sOutlineItemPath;
			if (bExists) {
				if (!i_bRemoveExistingOutline) { return true; }

				// Delete file
				try { File.Delete(m_sOutlineItemPath); } 
				catch (Exception e) { LogEx.Log(e.ToString()); }
			}

			// Print the outline to file
			return CreateOutlineItem(sOutlineItemPath);
		}

		/// <summary>
		/// Maps the vertices onto the item's size: it subtracts the bounding box's minimum, then
		/// scales so the box spans Width by Height. Example: (10,20), (110,20), (110,70) with size
		/// 250×250 give a 100×50 box, scale factors 0.4 and 0.2, and doc points (0,0), (250,0),
		/// (250,250). Returns null without vertices.
		/// </summary>
		public PointF[] GetDocVertices() {
			if (m_arrVertices == null || m_arrVertices.Length == 0) { return null; }

			// Find a bounding box that suits the tile vertices
			float fMinX = float.MaxValue, fMinY = float.MaxValue;
			float fMaxX = float.MinValue, fMaxY = float.MinValue;
			foreach (PointF oPtf in m_arrVertices) {
				fMinX = Math.Min(fMinX, oPtf.X);
				fMinY = Math.Min(fMinY, oPtf.Y);
				fMaxX = Math.Max(fMaxX, oPtf.X);
				fMaxY = Math.Max(fMaxY, oPtf.Y);
			}

			// Create the doc vertices
			PointF[] arrDocVertices = new PointF[m_arrVertices.Length];
			for (int nIndex = 0; nIndex < m_arrVertices.Length; nIndex++) {
				PointF oPtf = m_arrVertices[nIndex];
				float fTileX = oPtf.X - fMinX;
				float fTileY = oPtf.Y - fMinY;
				float fBoxWidth = (fMaxX - fMinX) / m_szSize.Width;
				float fBoxHeight = (fMaxY - fMinY) / m_szSize.Height;
				float fDocX = fTileX / fBoxWidth;
				float fDocY = fTileY / fBoxHeight;
				arrDocVertices[nIndex] = new PointF(fDocX, fDocY);
			}

			return arrDocVertices;
		}

		/// <summary>
		/// Uses the polygon area of the doc vertices when there are at least three, otherwise Width
		/// times Height. Example: 250×250 with no vertices gives 62500.
		/// </summary>
		public float GetAreaMM2() {
			float fArea = 0;

			// Take the inner bounding rectangle size if there are no vertices
			PointF[] arrDocVertices = this.GetDocVertices();
			if (arrDocVertices != null &&  arrDocVertices.Length >= 3) {
				fArea = MathUtils.GetPolygonArea(arrDocVertices, true);
			}
			else { fArea = m_szSize.Width * m_szSize.Height; }

			return fArea;
		}

		/// <summary>
		/// Divides by 1,000,000, the number of square millimetres in a square metre; 62500 becomes
		/// 0.0625.
		/// </summary>
		public float GetAreaM2() { return GetAreaMM2() / 1000000; }

		/// <summary>
		/// Both roots get a trailing backslash for the item path, so "C:\Lib" only matches as a
		/// whole folder "C:\Lib\". String.Replace swaps every occurrence, not just a leading one.
		/// The outline path is rewritten with the arguments as given.
		/// </summary>
		public void ChangeRootPath_Image(string i_sOldRootPath, string i_sNewRootPath) {
			string sOldRootPath = CoreUtils.EnsureTrailingBackslash(i_sOldRootPath);
			string sNewRootPath = CoreUtils.EnsureTrailingBackslash(i_sNewRootPath);
			m_sItemPath = m_sItemPath.Replace(sOldRootPath, sNewRootPath);
			if (m_sOutlineItemPath != null) { m_sOutlineItemPath = m_sOutlineItemPath.Replace(i_sOldRootPath, i_sNewRootPath); }
		}

		/// <summary>
		/// Same rewrite as the image variant, applied only to the 3D object path.
		/// </summary>
		public void ChangeRootPath_Object(string i_sOldRootPath, string i_sNewRootPath) {
			string sOldRootPath = CoreUtils.EnsureTrailingBackslash(i_sOldRootPath);
			string sNewRootPath = CoreUtils.EnsureTrailingBackslash(i_sNewRootPath);
			m_sObjectPath = m_sObjectPath.Replace(sOldRootPath, sNewRootPath);
		}

		/// <summary>
		/// Case-insensitive comparison against a freshly built checksum; unlike
		/// ReadLibraryConfigData, it ignores ms_bCheckChecksum.
		/// </summary>
		public bool ValidateChecksum(string i_sChecksumToValidate) {
			// Create checksum
			string sChecksum = CreateChecksum();
			bool bValid = string.Compare(i_sChecksumToValidate, sChecksum, true) == 0;
			return bValid;
		}

#endregion

#region Private Methods

		/// <summary>
		/// Looks up by the table's primary key with the item name; DataRowCollection.Find returns
		/// null when no row matches.
		/// </summary>
		private LibraryConfig.LibraryItemRow GetLibraryItemRow(LibraryConfig i_oLibraryConfig) {
			return i_oLibraryConfig.LibraryItem.Rows.Find(m_sItemName) as LibraryConfig.LibraryItemRow;
		}

		/// <summary>
		/// Produces "x;y" pairs joined by '|' with CoreUtils.FloatToString for each number. Null or
		/// empty input gives an empty string, which PointFStringToPointFArray turns back into null.
		/// </summary>
		private string PointFArrayToPointFString(PointF[] i_arrPointF) {
			if (i_arrPointF == null || i_arrPointF.Length == 0) { return string.Empty; }

			StringBuilder sbResult = new StringBuilder(512);
			for (int nIndex = 0; nIndex < i_arrPointF.Length; nIndex++) {
				PointF oPtf = i_arrPointF[nIndex];
				sbResult.AppendFormat("{0};{1}", CoreUtils.FloatToString(oPtf.X), CoreUtils.FloatToString(oPtf.Y));
				if (nIndex + 1 < i_arrPointF.Length) { sbResult.Append('|'); }
			}
			return sbResult.ToString();
		}

		/// <summary>
		/// Inverse of PointFArrayToPointFString. If any pair lacks exactly two ';'-separated parts
		/// or fails to parse, the whole result is null, so one bad pair drops the entire outline.
		/// </summary>
		private PointF[] PointFStringToPointFArray(string i_sPointFString) {
			if (CoreUtils.IsEmptyString(i_sPointFString)) { return null; }

			char[] arrSepChar = { '|' };
			string[] arrPointFString = i_sPointFString.Split(arrSepChar);
			if (arrPointFString.Length == 0) { return null; }

			PointF[] arrPointF = new PointF[arrPointFString.Length];
			int nIndex = 0;
			char[] arrSepChar2 = { ';' };
			foreach (string sPointFString in arrPointFString) {
				string[] arrPointStringComps = sPointFString.Split(arrSepChar2);
				if (arrPointStringComps.Length != 2) { return null; }
				try {
					arrPointF[nIndex].X = CoreUtils.StringToFloat(arrPointStringComps[0]);
					arrPointF[nIndex].Y = CoreUtils.StringToFloat(arrPointStringComps[1]);
				}
				catch (Exception e) { 
					LogEx.Log(e.ToString());
					return null;
				}
				nIndex++;
			}

			return arrPointF;
		}

		/// <summary>
		/// Builds the file name from the vertex count, then the sum of all X and Y rounded to 6
		/// decimals, multiplied by 1,000,000 and truncated to a long, then the item name. Example:
		/// 3 vertices summing to 12.5 with name "a.png" give "312500000a.png" in the temp folder.
		/// Path.GetFileName keeps only the text after the last separator, and the name's extension
		/// later picks the save format.
		/// </summary>
		private bool CheckOutlineItemPath(out string i_sOutlineItemPath) {
			// Create the file name
			int nLengthSum = m_arrVertices.Length;
			float fXYSum = 0;
			foreach (PointF oPtf in m_arrVertices) {
				fXYSum += oPtf.X;
				fXYSum += oPtf.Y;
			}

			// Round the coordinates to 6 decimals to minimize scaling issues
			fXYSum = (float)Math.Round(fXYSum, 6);
			fXYSum *= 1000000;

			long nRoundedXYSum = (long)fXYSum;
			string sOutlineFileName = Path.GetFileName(string.Format("{0}{1}{2}", nLengthSum, nRoundedXYSum, m_sItemName));

			// Create the new path
			string sOutlineItemPath = Path.GetTempPath();
			sOutlineItemPath = Path.Combine(sOutlineItemPath, sOutlineFileName);
			bool bExists = File.Exists(sOutlineItemPath);

			i_sOutlineItemPath = sOutlineItemPath;
			return bExists;
		}

		/// <summary>
		/// The crop rectangle is the vertices' bounding box truncated to whole pixels. The source
		/// path is m_sItemPath with the outline prefix replaced by the folder for this item type. A
		/// missing source file returns false before any image is opened.
		/// </summary>
		private bool CreateOutlineItem(string i_sOutlineItemPath) {
			// Find a bounding box that suits the tile vertices 
			float fMinX = float.MaxValue, fMinY = float.MaxValue;
			float fMaxX = float.MinValue, fMaxY = float.MinValue;
			foreach (PointF oPtf in m_arrVertices) {
				fMinX = Math.Min(fMinX, oPtf.X);
				fMinY = Math.Min(fMinY, oPtf.Y);
				fMaxX = Math.Max(fMaxX, oPtf.X);
				fMaxY = Math.Max(fMaxY, oPtf.Y);
			}
			int nCrSrcX = (int)fMinX;
			int nCrSrcY = (int)fMinY;
			int nCrWidth = (int)(fMaxX - fMinX);
			int nCrHeight = (int)(fMaxY - fMinY);

			// Get the path of the source image
			string sSrcImagePath = m_sItemPath;
			if (m_eItemType == EItemType.eTile) { sSrcImagePath = m_sItemPath.Replace(CLibraryItem.def_sOutlineItemPrefix, ms_oAppSettings.p_sFolder_LibraryTiles); }
			else if (m_eItemType == EItemType.eObject) { sSrcImagePath = m_sItemPath.Replace(CLibraryItem.def_sOutlineItemPrefix, ms_oAppSettings.p_sFolder_LibraryObjects); }
			if (!File.Exists(sSrcImagePath)) { return false; }
			try {
				// Crop the image
				Image oSrcImg = Image.FromFile(sSrcImagePath);
				// A zero width or height, as when all vertices share an X or a Y, makes the Bitmap
				// constructor throw; the catch below then returns false.
				Bitmap oCrImage = new Bitmap(nCrWidth, nCrHeight);
				Graphics oGraph = Graphics.FromImage(oCrImage);
				// Destination and source rectangles have the same size, so pixels are copied one
				// to one without resampling.
				oGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				oGraph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
				oGraph.DrawImage(oSrcImg, new Rectangle(0, 0, nCrWidth, nCrHeight), nCrSrcX, nCrSrcY, nCrWidth, nCrHeight, GraphicsUnit.Pixel);
				oGraph.Dispose();
				oSrcImg.Dispose();

				// Save the image
				string sFileExtension = Path.GetExtension(i_sOutlineItemPath).ToLower();
				ImageFormat iFormat = ImageFormat.Jpeg;
				if (sFileExtension == ".bmp") { iFormat = ImageFormat.Bmp; }
				else if (sFileExtension == ".png") { iFormat = ImageFormat.Png; }
				oCrImage.Save(i_sOutlineItemPath, iFormat);
				oCrImage.Dispose();
			}
			catch (Exception e) { 
				LogEx.Log(e.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Appends the fields in a fixed order with no separators: null strings as empty, booleans
		/// as 1 or 0, the color as its ARGB int, floats through CoreUtils.FloatToString. The item
		/// and outline paths, the file flag and the checksum itself are excluded. The text is
		/// lowercased before hashing, so changing only letter case in a string field keeps the same
		/// checksum. Reordering or adding appended fields changes every checksum, so stored rows
		/// then fail validation.
		/// </summary>
		private string CreateChecksum() {
			StringBuilder sbBuf = new StringBuilder(8192);
			sbBuf.Append((m_sItemName != null ? m_sItemName : string.Empty));
			sbBuf.Append((int)m_eItemType);
			sbBuf.Append(CoreUtils.FloatToString(m_szSize.Width));
			sbBuf.Append(CoreUtils.FloatToString(m_szSize.Height));
			sbBuf.Append((m_bPerPacket ? 1 : 0));
			sbBuf.Append(CoreUtils.FloatToString(m_fPacketArea));
			sbBuf.Append(CoreUtils.FloatToString(m_fPrice));
			sbBuf.Append((m_sProducer != null ? m_sProducer : string.Empty));
			sbBuf.Append((m_sCollection != null ? m_sCollection : string.Empty));
			sbBuf.Append((m_bWall ? 1 : 0));
			sbBuf.Append((m_bFloor ? 1 : 0));
			sbBuf.Append((m_bTransparentColorEnabled ? 1 : 0));
			sbBuf.Append(m_colTransparentColor.ToArgb());
			sbBuf.Append(m_nTransparencyLevel);
			if (m_arrVertices != null) {
				foreach (PointF oPtf in m_arrVertices) {
					sbBuf.Append(CoreUtils.FloatToString(oPtf.X));
					sbBuf.Append(CoreUtils.FloatToString(oPtf.Y));
				}
			}
			sbBuf.Append((m_sObjectPath != null ? m_sObjectPath : string.Empty));
			sbBuf.Append((int)m_eRenderingMode);
			sbBuf.Append((int)m_eImageObjectView);
			sbBuf.Append(CoreUtils.FloatToString(m_fDepthHeight));
			sbBuf.Append(CoreUtils.FloatToString(m_fDistance));
			sbBuf.Append(CoreUtils.FloatToString(m_fRotationX));
			sbBuf.Append(CoreUtils.FloatToString(m_fRotationY));
			sbBuf.Append(CoreUtils.FloatToString(m_fRotationZ));
			sbBuf.Append((m_sRotationOrder != null ? m_sRotationOrder : string.Empty));
			sbBuf.Append(m_bOrderCW ? 1 : 0);
			sbBuf.Append(m_bVisible3D ? 1 : 0);
			sbBuf.Append(m_bCheckTiles ? 1 : 0);

			string sChecksum = SecurityEx.GetMD5Hash(sbBuf.ToString().ToLower());
			return sChecksum;
		}

#endregion
	}
}
