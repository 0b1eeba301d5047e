/*
 * Shows modeless message windows owned by a parent form, with at most one visible window for each
 * distinct message text. ShowMessage looks up the shared static dictionary by message, and a
 * visible match is brought to the front instead of opening a duplicate. Each window removes its
 * own entry when it closes, and closing the parent clears every entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
    public partial class MessageBoxForm : Form
    {
        public MessageBoxForm(string i_sTitle, string i_sMessage)
            : this()
        {
            m_sTitle = i_sTitle;
            m_sMessage = i_sMessage;
            Text = m_sTitle;
            m_oLabel.Text = m_sMessage;
        }

        private static Dictionary<string, MessageBoxForm> m_dictLastForms
            = new Dictionary<string, MessageBoxForm>(64);

        public static void ShowMessage(Form i_oParentForm,
            string i_sTitle, string i_sMessage)
        {
            // The lookup uses only the message text, so the same message under a different title
            // still reuses the open window. A window that is no longer visible falls through, and
            // its entry gets replaced.
            if (m_dictLastForms.ContainsKey(i_sMessage))
            {
                MessageBoxForm oPrevForm = m_dictLastForms[i_sMessage];
                if (oPrevForm != null)
                {
                    if (oPrevForm.Visible)
                    {
                        oPrevForm.Activate();
                        return;
                    }
                }
            }

            MessageBoxForm oForm = new MessageBoxForm(i_sTitle, i_sMessage);
            oForm.Show(i_oParentForm);

            m_dictLastForms[i_sMessage] = oForm;
            i_oParentForm.FormClosed += OnFormClosed;
        }

        private static void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            m_dictLastForms.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            
            base.Dispose(disposing);
        }

        private IContainer components;
        private Label m_oLabel;
        private Button m_oOkButton;
        private string m_sTitle;
        private string m_sMessage;

        private void InitializeComponent()
        {
            ComponentResourceManager resources
                = new ComponentResourceManager(typeof(MessageBoxForm));
            this.m_oOkButton = new Button();
            this.m_oLabel = new Label();
            this.SuspendLayout();

            // OkButton
            this.m_oOkButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.m_oOkButton, p.cb(-167896976));
            this.m_oOkButton.Name = p.cb(-167896976);
            this.m_oOkButton.Click += OnClickOk;
            
            // Label
            resources.ApplyResources(this.m_oLabel, p.cb(-167881589));
            this.m_oLabel.Name = p.cb(-167881589);
                        
            // MessageBoxForm
            resources.ApplyResources(this, p.cb(-167896586));
            this.CancelButton = m_oOkButton;
            this.Controls.Add(this.m_oLabel);
            this.Controls.Add(this.m_oOkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = p.cb(-167881576);
            this.ShowInTaskbar = false;

            this.FormClosed += delegate(object sender, FormClosedEventArgs e)
            {
                if (m_dictLastForms.ContainsKey(m_sMessage))
                    m_dictLastForms.Remove(m_sMessage);
            };

            this.ResumeLayout(false);
        }

        private void OnClickOk(object sender, EventArgs e)
        {
            // Escape also reaches this button through CancelButton, so both paths close with
            // Cancel.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
