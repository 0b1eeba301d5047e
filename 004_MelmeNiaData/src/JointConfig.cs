/*
 * Typed DataSet for a joints catalogue: the constructor creates the single JointItem table and
 * registers it in Tables, and the table's two string columns back the typed Name and Color
 * properties of JointItemRow. The table's row-factory overrides make the rows it creates
 * JointItemRow instances.
 */
using System;
using System.Data;

namespace MelmeNia.Data {
	/// <summary>
	/// A joints catalogue file: JointItem rows of a Name and a Color ("R,G,B").
	/// </summary>
	public class JointConfig : DataSet {
		private JointItemDataTable m_tblJointItem;

		public JointConfig() {
			DataSetName = "JointConfig";
			m_tblJointItem = new JointItemDataTable();
			Tables.Add(m_tblJointItem);
		}

		public JointItemDataTable JointItem {
			get { return m_tblJointItem; }
		}

		public class JointItemDataTable : DataTable {
			public JointItemDataTable() : base("JointItem") {
				Columns.Add("Name", typeof(string));
				Columns.Add("Color", typeof(string));
			}

			/// <summary>
			/// Overriding both the row factory and GetRowType lets callers cast any row of this
			/// table to JointItemRow.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder i_oBuilder) {
				return new JointItemRow(i_oBuilder);
			}

			protected override Type GetRowType() {
				return typeof(JointItemRow);
			}
		}

		public class JointItemRow : DataRow {
			internal JointItemRow(DataRowBuilder i_oBuilder) : base(i_oBuilder) {
			}

			/// <summary>
			/// The getters cast the cell to string, so a DBNull cell throws InvalidCastException;
			/// check IsNameNull or IsColorNull first.
			/// </summary>
			public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
			public string Color { get { return (string)this["Color"]; } set { this["Color"] = value; } }

			public bool IsNameNull() { return IsNull("Name"); }
			public bool IsColorNull() { return IsNull("Color"); }
		}
	}
}
