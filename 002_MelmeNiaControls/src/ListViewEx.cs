using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MelmeNia.Controls
{
	/// <summary>
	/// ListView that keeps controls over sub-items: each embedded control follows its sub-item's
	/// bounds as the list scrolls, resizes or changes column widths, and goes with its row.
	/// </summary>
	public class ListViewEx : ListView
	{
		#region Private Types

		private sealed class EmbeddedControl
		{
			public Control m_oControl;
			public ListViewItem m_oItem;
			public int m_nColumn;
		}

		#endregion

		#region Private Variables

		private List<EmbeddedControl> m_liEmbeddedControls = new List<EmbeddedControl>();

		#endregion

		#region Public Methods

		/// <summary>
		/// Puts i_oControl over the sub-item of column i_nColumn in the row at i_nRow, which must
		/// exist.
		/// </summary>
		public void AddEmbeddedControl(Control i_oControl, int i_nColumn, int i_nRow)
		{
			EmbeddedControl oEmbedded = new EmbeddedControl();
			oEmbedded.m_oControl = i_oControl;
			oEmbedded.m_oItem = this.Items[i_nRow];
			oEmbedded.m_nColumn = i_nColumn;
			m_liEmbeddedControls.Add(oEmbedded);

			this.Controls.Add(i_oControl);
			PlaceEmbeddedControls();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Scrolling, resizing and column changes are all followed when the application goes
		/// idle: Mono scrolls a ListView without sending it any message.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			Application.Idle += OnApplicationIdle;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			Application.Idle -= OnApplicationIdle;
			base.OnHandleDestroyed(e);
		}

		private void OnApplicationIdle(object sender, EventArgs e)
		{
			PlaceEmbeddedControls();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Moves each control over its sub-item, and drops the controls whose row is gone.
		/// </summary>
		private void PlaceEmbeddedControls()
		{
			for (int i = m_liEmbeddedControls.Count - 1; i >= 0; i--)
			{
				EmbeddedControl oEmbedded = m_liEmbeddedControls[i];

				if (oEmbedded.m_oItem.ListView != this || oEmbedded.m_nColumn >= this.Columns.Count)
				{
					this.Controls.Remove(oEmbedded.m_oControl);
					oEmbedded.m_oControl.Dispose();
					m_liEmbeddedControls.RemoveAt(i);
					continue;
				}

				Rectangle rectRow = oEmbedded.m_oItem.Bounds;
				int nLeft = rectRow.Left;
				for (int c = 0; c < oEmbedded.m_nColumn; c++)
					nLeft += this.Columns[c].Width;

				oEmbedded.m_oControl.Bounds = new Rectangle(nLeft, rectRow.Top, this.Columns[oEmbedded.m_nColumn].Width, rectRow.Height);
			}
		}

		#endregion
	}
}
