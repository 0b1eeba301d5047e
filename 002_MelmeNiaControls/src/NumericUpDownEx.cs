/*
 * Extends the numeric spinner so its raw text can be read and written and is fully selected on
 * entry. On leaving, points and commas become the culture's decimal separator, and a non-blank
 * value is pushed back through clamping into Minimum..Maximum. The float setter and the leave
 * handler share that clamping routine.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using MelmeNia.Core;

namespace MelmeNia.Controls
{
    public class NumericUpDownEx : NumericUpDown
    {
        public NumericUpDownEx()
        {
            // Keeps the first TextBox child; p_sValue, p_bIsEmpty and OnLeave all read it.
            foreach (Control l_oControl in Controls)
            {
                if (l_oControl is TextBox)
                {
                    m_oTextBox = l_oControl as TextBox;
                    break;
                }
            } 
        }

        public float p_fValue
        {
            get { return (float)this.Value; }
            set
            {
                DoValueChange(value);
            }
        }

        public string p_sValue
        {
            // Reads the editor text rather than Value, so it shows unparsed typing; p_bIsEmpty
            // relies on this to detect a blank box.
            get { return m_oTextBox.Text.Trim(); }
            set
            {
                try { m_oTextBox.Text = value; }
                catch (Exception err) { LogEx.Log(err.ToString()); }
            }
        }

        public bool p_bIsEmpty
        {
            get { return p_sValue.Length == 0; }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Selecting all text lets typing replace the old number.
            this.Select(0, this.Text.Length);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Both '.' and ',' become the current culture's number decimal separator before base
            // leave handling, so "1.5" and "1,5" read alike.
            m_oTextBox.Text = m_oTextBox.Text.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            m_oTextBox.Text = m_oTextBox.Text.Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            base.OnLeave(e);
            try
            {
                // A blank box is left blank instead of being forced to a number.
                if (!p_bIsEmpty)
                {
                    float l_fValue = (float)this.Value;
                    DoValueChange(l_fValue);
                }
            }
            catch (Exception err)
            {
                // Any failure falls back to 0, which is itself clamped, e.g. to 5 when Minimum is
                // 5.
                DoValueChange(0);
                LogEx.Log(err.ToString());
            }
        }

        private void DoValueChange(float i_fNewValue)
        {
            // clamp value
            decimal l_nNewValue = (decimal)i_fNewValue;

            // With Minimum 0 and Maximum 100, input 150.5 stores 100, while 42.5 passes both
            // checks unchanged.
            if (l_nNewValue < this.Minimum)
            {
                this.Value = this.Minimum;
                return;
            }
            if (l_nNewValue > this.Maximum)
            {
                this.Value = this.Maximum;
                return;
            }
            this.Value = l_nNewValue;
        }

        private TextBox m_oTextBox;
    }
}
