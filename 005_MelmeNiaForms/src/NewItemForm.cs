/*
 * Prompts for a single text value and allows OK only when the trimmed text passes
 * CoreUtils.IsValidFileName. Each text change and the Load event rerun that check to enable or
 * disable the OK button, and the caller reads the result from p_sValue.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MelmeNia.Core;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
    public class NewItemForm : BaseForm
    {
        public NewItemForm()
        {
            InitializeComponent();
        }

        public NewItemForm(string i_sTitle, string i_sDescription, string i_sValue)
            : this()
        {
            Text = i_sTitle;
            m_oLabel.Text = i_sDescription;
            m_oTextBox.Text = i_sValue;
        }

        /// <summary>
        /// Trimmed text, which is also what the validity check sees: for example, "  a.txt " yields
        /// "a.txt".
        /// </summary>
        public string p_sValue
        {
            get { return m_oTextBox.Text.Trim(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        private IContainer components;
        private Button m_oOkButton;
        private Button m_oCancelButton;
        private TextBox m_oTextBox;
        private Label m_oLabel;

        private void InitializeComponent()
        {
            ComponentResourceManager resources
                = new ComponentResourceManager(typeof(NewItemForm));
            this.m_oOkButton = new Button();
            this.m_oCancelButton = new Button();
            this.m_oTextBox = new TextBox();
            this.m_oLabel = new Label();

            this.SuspendLayout();

            // OkButton
            resources.ApplyResources(this.m_oOkButton, p.cb(-167895141));
            this.m_oOkButton.Name = p.cb(-167895141);
            this.m_oOkButton.Click += OnClickOk;
            
            // CancelButton
            this.m_oCancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.m_oCancelButton, p.cb(-167895163));
            this.m_oCancelButton.Name = p.cb(-167895163);
            this.m_oCancelButton.Click += OnClickCancel;

            // TextBox
            resources.ApplyResources(this.m_oTextBox, p.cb(-167881613));
            this.m_oTextBox.Name = p.cb(-167881613);
            this.m_oTextBox.TextChanged += OnValueChanged;

            // Label
            resources.ApplyResources(this.m_oLabel, p.cb(-167888273));
            this.m_oLabel.Name = p.cb(-167888273);
                        
            // NewItemForm
            this.AcceptButton = m_oOkButton;
            resources.ApplyResources(this, p.cb(-167896586));
            this.CancelButton = m_oCancelButton;
            this.Controls.Add(this.m_oLabel);
            this.Controls.Add(this.m_oTextBox);
            this.Controls.Add(this.m_oCancelButton);
            this.Controls.Add(this.m_oOkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = p.cb(-167881662);
            this.ShowInTaskbar = false;
            
            this.Activated += delegate(object sender, EventArgs e)
            {
                m_oTextBox.Focus();
                m_oTextBox.SelectAll();
            };
            
            this.Load += OnLoad;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // Covers cases where TextChanged never fires, such as the parameterless constructor or
            // an empty initial value, so OK starts disabled whenever the starting text is invalid.
            OnValueChanged();
        }

        private void OnClickOk(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnClickCancel(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        private void OnValueChanged()
        {
            m_oOkButton.Enabled = CoreUtils.IsValidFileName(p_sValue);
        }
    }
}
