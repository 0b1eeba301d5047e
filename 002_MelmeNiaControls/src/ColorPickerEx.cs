/*
 * Puts a ColorPicker and an eyedropper button together in one control. A colour captured by the
 * eyedropper is passed to the picker's SetUserColor, so it behaves just like a colour picked in
 * the dialog. The colour and the changed flag are both read through the picker.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MelmeNia.Controls
{
	/// <summary>
	/// Colour picker with an eyedropper beside it: the box picks from a colour dialog, the
	/// eyedropper from the screen.
	/// </summary>
	public class ColorPickerEx : UserControl
	{
		#region Private Variables

		private ColorPicker m_cbxColorPicker;
		private EyedropperButton m_btnEyedropper;

		#endregion

		#region Constructors

		public ColorPickerEx()
		{
			m_cbxColorPicker = new ColorPicker();
			m_btnEyedropper = new EyedropperButton();

			this.SuspendLayout();
			m_cbxColorPicker.Dock = DockStyle.Fill;
			m_btnEyedropper.Dock = DockStyle.Right;
			// A width equal to the box's height makes the button square.
			m_btnEyedropper.Width = m_cbxColorPicker.Height;
			// Through SetUserColor, an eyedropper colour also sets p_bColorChanged and raises
			// p_evColorChanged.
			m_btnEyedropper.SetColorCaptureHandler(new EyedropperButton.DColorCaptureHandler(m_cbxColorPicker.SetUserColor));
			this.Controls.Add(m_cbxColorPicker);
			this.Controls.Add(m_btnEyedropper);
			this.Height = m_cbxColorPicker.Height;
			this.ResumeLayout(false);
		}

		#endregion

		#region Public Setters & Getters

		public ColorPicker p_cbxColorPicker
		{
			get { return m_cbxColorPicker; }
		}

		public Color p_colColor
		{
			get { return m_cbxColorPicker.Color; }
			set { m_cbxColorPicker.Color = value; }
		}

		/// <summary>
		/// The flag is stored in the picker itself, so the owner clears it here after reading it.
		/// </summary>
		public bool p_bColorChanged
		{
			get { return m_cbxColorPicker.p_bColorChanged; }
			set { m_cbxColorPicker.p_bColorChanged = value; }
		}

		#endregion
	}
}
