/*
 * Lets the user edit one label per wall of a room's settings in a grid, one row per floor vertex,
 * numbered from 1. The constructor fills the grid from the vertices in order. OK commits pending
 * edits and writes each row's label back to the vertex at the same index, while Cancel closes
 * without touching the settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MelmeNia.Data;

namespace MelmeNia.Forms
{
	/// <summary>
	/// Edits the label of each wall of a room's settings: one row per floor corner, whose wall
	/// starts there. OK writes the labels back into the settings.
	/// </summary>
	public class RoomSettingsWallLabelsForm : BaseForm
	{
		#region private members
		private CRoomSettings m_oRoomSettings;
		private DataGridView m_dgvLabels;
		private Button m_btnOK;
		private Button m_btnCancel;
		#endregion

		#region construction
		public RoomSettingsWallLabelsForm(CRoomSettings i_oRoomSettings)
		{
			m_oRoomSettings = i_oRoomSettings;
			InitializeComponent();
			for (int i = 0; i < m_oRoomSettings.p_liFloorVertices.Count; i++)
			{
				m_dgvLabels.Rows.Add((i + 1).ToString(), m_oRoomSettings.p_liFloorVertices[i].p_sWallLabel);
			}
			// Routes the base form's escape event to the same handler as the Cancel button.
			p_evOnEscapeHandler += new EventHandler(OnCancel);
		}

		private void InitializeComponent()
		{
			m_dgvLabels = new DataGridView();
			m_btnOK = new Button();
			m_btnCancel = new Button();
			SuspendLayout();

			m_dgvLabels.AllowUserToAddRows = false;
			m_dgvLabels.AllowUserToDeleteRows = false;
			m_dgvLabels.RowHeadersVisible = false;
			m_dgvLabels.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_dgvLabels.Location = new Point(12, 12);
			m_dgvLabels.Size = new Size(320, 220);
			m_dgvLabels.Columns.Add("Wall", "Wall");
			m_dgvLabels.Columns.Add("Label", "Label");
			m_dgvLabels.Columns[0].ReadOnly = true;
			m_dgvLabels.Columns[0].Width = 60;
			m_dgvLabels.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			m_btnOK.Text = "OK";
			m_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnOK.Location = new Point(176, 242);
			m_btnOK.Size = new Size(75, 25);
			m_btnOK.Click += new EventHandler(OnOK);

			m_btnCancel.Text = "Cancel";
			m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnCancel.Location = new Point(257, 242);
			m_btnCancel.Size = new Size(75, 25);
			m_btnCancel.Click += new EventHandler(OnCancel);

			AcceptButton = m_btnOK;
			CancelButton = m_btnCancel;
			ClientSize = new Size(344, 279);
			Controls.Add(m_dgvLabels);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);
			MinimizeBox = false;
			Name = "RoomSettingsWallLabelsForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Wall labels";
			ResumeLayout(false);
		}
		#endregion

		#region event handlers
		private void OnOK(object sender, EventArgs e)
		{
			// Commits the cell still being edited, so a label typed but not yet confirmed is not
			// lost.
			m_dgvLabels.EndEdit();
			for (int i = 0; i < m_dgvLabels.Rows.Count; i++)
			{
				// Row i matches vertex i because the grid allows no added or deleted rows; an
				// empty cell is stored as an empty string.
				m_oRoomSettings.p_liFloorVertices[i].p_sWallLabel = Convert.ToString(m_dgvLabels.Rows[i].Cells[1].Value) ?? string.Empty;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion
	}
}
