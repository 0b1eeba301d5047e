using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MelmeNia.Controls
{
	/// <summary>
	/// Owner-drawn colour box: every line shows a swatch of the current colour beside its item's
	/// text. Choosing an item, or opening a box that has none, lets the user pick any colour in
	/// a colour dialog.
	/// </summary>
	public class ColorPicker : ComboBox
	{
		#region Delegates

		public delegate void DColorChanged(Color i_colColor);

		#endregion

		#region Events

		/// <summary>
		/// Raised only when the user picks a colour, not when Color is set in code.
		/// </summary>
		public event DColorChanged p_evColorChanged;

		#endregion

		#region Private Variables

		private Color m_colColor = Color.White;
		private bool m_bColorChanged = false;

		#endregion

		#region Constructors

		public ColorPicker()
		{
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public ColorPicker(IContainer i_oContainer) : this()
		{
			i_oContainer.Add(this);
		}

		#endregion

		#region Public Setters & Getters

		public Color Color
		{
			get { return m_colColor; }
			set
			{
				m_colColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Set when the user picks a colour; the owner clears it.
		/// </summary>
		public bool p_bColorChanged
		{
			get { return m_bColorChanged; }
			set { m_bColorChanged = value; }
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Takes a colour the user picked, here or through the owner's eyedropper.
		/// </summary>
		internal void SetUserColor(Color i_colColor)
		{
			this.Color = i_colColor;
			m_bColorChanged = true;

			if (p_evColorChanged != null)
				p_evColorChanged(i_colColor);
		}

		#endregion

		#region Event Handlers

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();

			Rectangle rectSwatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 2 * e.Bounds.Height, e.Bounds.Height - 5);
			using (SolidBrush oBrush = new SolidBrush(m_colColor))
				e.Graphics.FillRectangle(oBrush, rectSwatch);
			e.Graphics.DrawRectangle(Pens.Black, rectSwatch);

			if (e.Index >= 0 && e.Index < Items.Count)
			{
				using (SolidBrush oBrush = new SolidBrush(e.ForeColor))
					e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, oBrush, rectSwatch.Right + 4, e.Bounds.Y + 1);
			}

			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}

		protected override void OnDropDown(EventArgs e)
		{
			base.OnDropDown(e);

			if (Items.Count == 0)
				BeginInvoke(new MethodInvoker(PickColor));
		}

		protected override void OnSelectionChangeCommitted(EventArgs e)
		{
			base.OnSelectionChangeCommitted(e);

			// The selection is cleared again, so the same item can be chosen next time.
			this.SelectedIndex = -1;
			BeginInvoke(new MethodInvoker(PickColor));
		}

		#endregion

		#region Private Methods

		private void PickColor()
		{
			this.DroppedDown = false;

			using (ColorDialog dlgColor = new ColorDialog())
			{
				dlgColor.Color = m_colColor;
				dlgColor.FullOpen = true;

				if (dlgColor.ShowDialog(this) == DialogResult.OK)
					SetUserColor(dlgColor.Color);
			}
		}

		#endregion
	}
}
