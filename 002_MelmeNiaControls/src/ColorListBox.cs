/*
 * Shows named colours in a list. Each line is drawn by hand as a colour swatch followed by its
 * name, and p_colSelectedColor gives back the colour of the selected line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelmeNia.Controls
{
	/// <summary>
	/// Owner-drawn list of named colours, each line a swatch and its name.
	/// </summary>
	public class ColorListBox : ListBox
	{
		#region Private Types

		private sealed class ColorItem
		{
			public string m_sName;
			public Color m_colColor;

			/// <summary>
			/// The ListBox takes an item's text from ToString, so the name also serves as the
			/// item's text.
			/// </summary>
			public override string ToString()
			{
				return m_sName;
			}
		}

		#endregion

		#region Constructors

		public ColorListBox()
		{
			// With variable draw mode, OnMeasureItem is called for each item, and OnDrawItem draws
			// every line.
			this.DrawMode = DrawMode.OwnerDrawVariable;
		}

		#endregion

		#region Public Setters & Getters

		/// <summary>
		/// Color.Empty while nothing is selected.
		/// </summary>
		public Color p_colSelectedColor
		{
			get
			{
				ColorItem oItem = this.SelectedItem as ColorItem;
				return (oItem == null) ? Color.Empty : oItem.m_colColor;
			}
		}

		#endregion

		#region Public Methods

		public void AddColor(string i_sName, Color i_colColor)
		{
			ColorItem oItem = new ColorItem();
			oItem.m_sName = i_sName;
			oItem.m_colColor = i_colColor;
			this.Items.Add(oItem);
		}

		#endregion

		#region Event Handlers

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			// The height is at least 16 plus 4 pixels, so a 13-pixel font gives 16 + 4 = 20.
			e.ItemHeight = Math.Max(this.Font.Height, 16) + 4;
			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// An index outside the items, such as the -1 an empty list can pass, draws nothing.
			if (e.Index < 0 || e.Index >= Items.Count)
				return;

			ColorItem oItem = (ColorItem)Items[e.Index];
			e.DrawBackground();

			// The swatch is twice as wide as the line is tall, so a 20-pixel line gives a 40×15
			// swatch set 2 pixels in.
			Rectangle rectSwatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 2 * e.Bounds.Height, e.Bounds.Height - 5);
			using (SolidBrush oBrush = new SolidBrush(oItem.m_colColor))
				e.Graphics.FillRectangle(oBrush, rectSwatch);
			e.Graphics.DrawRectangle(Pens.Black, rectSwatch);

			using (SolidBrush oBrush = new SolidBrush(e.ForeColor))
				e.Graphics.DrawString(oItem.m_sName, e.Font, oBrush, rectSwatch.Right + 4, e.Bounds.Y + 2);

			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}

		#endregion
	}
}
