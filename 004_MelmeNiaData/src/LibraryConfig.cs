/*
 * Typed DataSet for a library file: the constructor creates the LibraryItem table with its columns
 * and a FileName primary key, and the table's row factory makes each row a LibraryItemRow. Every
 * row property reads through Get, which turns a DBNull cell into a fixed default, so a row read
 * from a file that has no value for a column still yields a usable value. Writing a property
 * stores the value straight into its column.
 */
using System;
using System.Data;

namespace MelmeNia.Data {
	/// <summary>
	/// The library file (MelmeNia.lib) of a library folder: one LibraryItem row per item file, keyed
	/// by FileName (case-insensitive). A column missing in an older file reads as CLibraryItem's
	/// default.
	/// </summary>
	public class LibraryConfig : DataSet {
		/// <summary>
		/// The only table; created once in the constructor and returned by LibraryItem.
		/// </summary>
		private LibraryItemDataTable m_tblLibraryItem;

		public LibraryConfig() {
			DataSetName = "LibraryConfig";
			m_tblLibraryItem = new LibraryItemDataTable();
			Tables.Add(m_tblLibraryItem);
		}

		public LibraryItemDataTable LibraryItem {
			get { return m_tblLibraryItem; }
		}

		public class LibraryItemDataTable : DataTable {
			public LibraryItemDataTable() : base("LibraryItem") {
				// Kept so that FileName can become the primary key at the end of the constructor;
				// with that key a second row of the same FileName cannot be added, and the table's
				// default case-insensitive comparison makes "A.png" and "a.png" collide.
				DataColumn colFileName = Columns.Add("FileName", typeof(string));
				// ItemType, RenderingMode and ImageObjectView hold CLibraryItem enum values as
				// plain ints, which is why their row defaults are cast with (int).
				Columns.Add("ItemType", typeof(int));
				Columns.Add("Width", typeof(float));
				Columns.Add("Length", typeof(float));
				Columns.Add("PerPacket", typeof(bool));
				Columns.Add("PacketArea", typeof(float));
				Columns.Add("Price", typeof(float));
				Columns.Add("Producer", typeof(string));
				Columns.Add("Collection", typeof(string));
				Columns.Add("Wall", typeof(bool));
				Columns.Add("Floor", typeof(bool));
				Columns.Add("TransparentColorEnabled", typeof(bool));
				// Colours are kept as text, as the "255,255,255" default of TransparentColor
				// shows.
				Columns.Add("TransparentColor", typeof(string));
				Columns.Add("TransparencyLevel", typeof(int));
				Columns.Add("Vertices", typeof(string));
				Columns.Add("ObjectPath", typeof(string));
				Columns.Add("RenderingMode", typeof(int));
				Columns.Add("ImageObjectView", typeof(int));
				Columns.Add("DepthHeight", typeof(float));
				Columns.Add("Distance", typeof(float));
				Columns.Add("RotationX", typeof(float));
				Columns.Add("RotationY", typeof(float));
				Columns.Add("RotationZ", typeof(float));
				Columns.Add("RotationOrder", typeof(string));
				Columns.Add("OrderCW", typeof(bool));
				Columns.Add("Visible3D", typeof(bool));
				Columns.Add("CheckTiles", typeof(bool));
				Columns.Add("Checksum", typeof(string));
				// Setting the primary key also makes the column unique and non-null, and lets
				// Rows.Find look a row up by its file name.
				PrimaryKey = new DataColumn[] { colFileName };
			}

			/// <summary>
			/// NewRow goes through NewRowFromBuilder, so the cast to LibraryItemRow always holds;
			/// the row stays detached until AddLibraryItemRow adds it.
			/// </summary>
			public LibraryItemRow NewLibraryItemRow() {
				return (LibraryItemRow)NewRow();
			}

			/// <summary>
			/// Rows.Add throws ConstraintException when a row with the same FileName is already in
			/// the table, and refuses a row whose FileName is null.
			/// </summary>
			public void AddLibraryItemRow(LibraryItemRow i_oRow) {
				Rows.Add(i_oRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder i_oBuilder) {
				return new LibraryItemRow(i_oBuilder);
			}

			protected override Type GetRowType() {
				return typeof(LibraryItemRow);
			}
		}

		public class LibraryItemRow : DataRow {
			internal LibraryItemRow(DataRowBuilder i_oBuilder) : base(i_oBuilder) {
			}

			/// <summary>
			/// An added row always has a FileName because it is the key column, so the empty
			/// default only shows on a detached row.
			/// </summary>
			public string FileName { get { return Get("FileName", string.Empty); } set { this["FileName"] = value; } }
			/// <summary>
			/// Example: a row whose Width, Length, PerPacket and PacketArea cells are DBNull reads
			/// as 250 by 250, sold per packet, with a packet area of 1.
			/// </summary>
			public int ItemType { get { return Get("ItemType", (int)CLibraryItem.EItemType.eTile); } set { this["ItemType"] = value; } }
			public float Width { get { return Get("Width", 250f); } set { this["Width"] = value; } }
			public float Length { get { return Get("Length", 250f); } set { this["Length"] = value; } }
			public bool PerPacket { get { return Get("PerPacket", true); } set { this["PerPacket"] = value; } }
			public float PacketArea { get { return Get("PacketArea", 1f); } set { this["PacketArea"] = value; } }
			public float Price { get { return Get("Price", 0f); } set { this["Price"] = value; } }
			public string Producer { get { return Get("Producer", string.Empty); } set { this["Producer"] = value; } }
			public string Collection { get { return Get("Collection", string.Empty); } set { this["Collection"] = value; } }
			public bool Wall { get { return Get("Wall", true); } set { this["Wall"] = value; } }
			public bool Floor { get { return Get("Floor", true); } set { this["Floor"] = value; } }
			public bool TransparentColorEnabled { get { return Get("TransparentColorEnabled", false); } set { this["TransparentColorEnabled"] = value; } }
			public string TransparentColor { get { return Get("TransparentColor", "255,255,255"); } set { this["TransparentColor"] = value; } }
			/// <summary>
			/// With TransparentColorEnabled defaulting to false, the white colour and the level of
			/// 255 only matter once a row enables transparency.
			/// </summary>
			public int TransparencyLevel { get { return Get("TransparencyLevel", 255); } set { this["TransparencyLevel"] = value; } }
			public string Vertices { get { return Get("Vertices", string.Empty); } set { this["Vertices"] = value; } }
			public string ObjectPath { get { return Get("ObjectPath", string.Empty); } set { this["ObjectPath"] = value; } }
			public int RenderingMode { get { return Get("RenderingMode", (int)CLibraryItem.ERenderingMode.eImage); } set { this["RenderingMode"] = value; } }
			public int ImageObjectView { get { return Get("ImageObjectView", (int)CLibraryItem.EImageObjectView.eFromFloor); } set { this["ImageObjectView"] = value; } }
			public float DepthHeight { get { return Get("DepthHeight", 500f); } set { this["DepthHeight"] = value; } }
			public float Distance { get { return Get("Distance", 0f); } set { this["Distance"] = value; } }
			public float RotationX { get { return Get("RotationX", 0f); } set { this["RotationX"] = value; } }
			public float RotationY { get { return Get("RotationY", 0f); } set { this["RotationY"] = value; } }
			public float RotationZ { get { return Get("RotationZ", 0f); } set { this["RotationZ"] = value; } }
			public string RotationOrder { get { return Get("RotationOrder", "XYZ"); } set { this["RotationOrder"] = value; } }
			public bool OrderCW { get { return Get("OrderCW", false); } set { this["OrderCW"] = value; } }
			public bool Visible3D { get { return Get("Visible3D", true); } set { this["Visible3D"] = value; } }
			public bool CheckTiles { get { return Get("CheckTiles", false); } set { this["CheckTiles"] = value; } }
			public string Checksum { get { return Get("Checksum", string.Empty); } set { this["Checksum"] = value; } }

			/// <summary>
			/// The cell is unboxed straight to T, so T must match the column's type exactly; this
			/// is why the defaults are written 250f and 0f for the float columns and not 250 or 0.
			/// An unknown column name throws ArgumentException from the row indexer.
			/// </summary>
			private T Get<T>(string i_sColumn, T i_oDefault) {
				object oValue = this[i_sColumn];
				// Only DBNull counts as missing: an empty string in a text column is returned as
				// it is, not replaced by the default.
				return (oValue == DBNull.Value) ? i_oDefault : (T)oValue;
			}
		}
	}
}
