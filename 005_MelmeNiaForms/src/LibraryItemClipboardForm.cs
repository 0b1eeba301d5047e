/*
 * Saves the clipboard image to a uniquely named temporary PNG, previews it, and asks for a file
 * name before the dialog closes with OK. The form owns only one temporary file at a time. When a
 * new image replaces the old one, the old file is deleted, and Dispose deletes whatever file is
 * left. The caller must therefore read the path from GetClipbardFile and use the file before
 * disposing the form. OK stays enabled only while a captured file exists and the trimmed name is a
 * valid file name.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
	/// <summary>
	/// Dialog that reads the clipboard whenever it is activated, previews each copied image and
	/// asks for a file name before import.
	/// </summary>
	public class LibraryItemClipboardForm: BaseForm
	{
		System.ComponentModel.IContainer components = null;
		
		private Button HelpButton;
		private Button CancelButton;
		private Button OKButton;
		private OutlineView OutlineViewOutline;
		private Label FileNameLabel;
		private TextBox TextBoxFileName;
		private Label PreviewLabel;

        string m_sClipboardFileName = string.Empty;
		
		public LibraryItemClipboardForm()
		{
			InitializeComponent();
			
			p_evOnEscapeHandler += new EventHandler(CancelButton_Click);

            // The clipboard is read each time the dialog comes to the front (as when it opens, or
            // after the user has copied a picture in another program).
            Activated += delegate { Refresh_Preview(); };
		}
		
		/// <summary>
		/// Empty until an image has been captured. The path stays valid only until the next capture
		/// or until the form is disposed.
		/// </summary>
		public string GetClipbardFile()
		{
			return m_sClipboardFileName;
		}
		
		public string GetFileName()
		{
			return TextBoxFileName.Text.Trim();
		}
		
        private void Refresh_Preview()
        {
			string sClipboardFile = String.Empty;
			
			try
			{
                if (Clipboard.ContainsImage())
                {
                    Image oImage = Clipboard.GetImage();

                    // A new GUID per capture keeps the new file from clashing with the previous
                    // one, which is still on disk at this point.
                    sClipboardFile = Path.Combine(Path.GetTempPath(), "ClipboardImage_" + System.Guid.NewGuid().ToString() + ".png");

                    oImage.Save(sClipboardFile, ImageFormat.Png);

                    OutlineViewOutline.SetText(String.Empty);

                    OutlineViewOutline.SetOutlineParams(SizeF.Empty, sClipboardFile, null, false, Color.White, 255, true);

                    // Delete_Clipboard_File removes the old file and clears the field. The new
                    // path must be stored after that call, or it would be wiped too.
                    Delete_Clipboard_File();

                    m_sClipboardFileName = sClipboardFile;
                }
                else
                {
                    // With no image on the clipboard, an earlier capture keeps showing. The hint
                    // text appears only when nothing has been captured yet.
                    if (m_sClipboardFileName == string.Empty)
                    {
                        OutlineViewOutline.SetText(ResourceManagerEx.GetString("200045", new object[] {}));
                    }
                }
			}
			catch (System.Exception ex)
			{
				LogEx.Log(ex.ToString());
			}
			
			// Runs even after a logged failure, so the OK state always matches the current file
			// and name.
			Refresh_Settings();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
			DialogResult = DialogResult.Cancel;
			
            Close();
        }
        
        protected override string GetHelpPage()
        {
            return "ClipboardImport";
        }

        private void Delete_Clipboard_File()
        {
			try
			{
				// If the delete throws, the field keeps the old path, because the exception skips
				// the reset below.
				if (m_sClipboardFileName != string.Empty)
				{
					if (File.Exists(m_sClipboardFileName))
					{
						File.Delete(m_sClipboardFileName);
					}
					
					m_sClipboardFileName = string.Empty;
				}
			}
			catch (System.Exception ex)
			{
				LogEx.Log(ex.ToString());
			}
        }

        private void Refresh_Settings()
        {
            bool bValidFileName = CoreUtils.IsValidFileName(GetFileName());
            bool bHasClipboardFile = m_sClipboardFileName != string.Empty;
            // Both conditions must hold. For example, a valid name with no captured image leaves
            // OK disabled.
            OKButton.Enabled = bValidFileName & bHasClipboardFile;
        }

        protected override void Dispose(bool disposing)
        {
            // Runs on both dispose paths, so the temporary file is deleted even without explicit
            // disposal.
            Delete_Clipboard_File();
           
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
           
            base.Dispose(disposing);
        }
        
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryItemClipboardForm));
			this.PreviewLabel = new System.Windows.Forms.Label();
			this.FileNameLabel = new System.Windows.Forms.Label();
			this.TextBoxFileName = new System.Windows.Forms.TextBox();
			this.HelpButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.OKButton = new System.Windows.Forms.Button();
			this.OutlineViewOutline = new MelmeNia.Controls.OutlineView();
			this.SuspendLayout();
			// 
			// PreviewLabel
			// 
			resources.ApplyResources(this.PreviewLabel, "PreviewLabel");
			this.PreviewLabel.Name = "PreviewLabel";
			// 
			// FileNameLabel
			// 
			resources.ApplyResources(this.FileNameLabel, "FileNameLabel");
			this.FileNameLabel.Name = "FileNameLabel";
			// 
			// TextBoxFileName
			// 
			resources.ApplyResources(this.TextBoxFileName, "TextBoxFileName");
			this.TextBoxFileName.Name = "TextBoxFileName";
			this.TextBoxFileName.TextChanged += new System.EventHandler(delegate { Refresh_Settings(); });
			// 
			// HelpButton
			// 
			resources.ApplyResources(this.HelpButton, "HelpButton");
			this.HelpButton.Name = "HelpButton";
			this.HelpButton.Click += new System.EventHandler(delegate { ShowHelp(); });
			// 
			// CancelButton
			// 
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.CancelButton, "CancelButton");
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// OKButton
			// 
			resources.ApplyResources(this.OKButton, "OKButton");
			this.OKButton.Name = "OKButton";
			this.OKButton.Click += new System.EventHandler(delegate { DialogResult = DialogResult.OK; Close(); });
			// 
			// OutlineViewOutline
			// 
			resources.ApplyResources(this.OutlineViewOutline, "OutlineViewOutline");
			this.OutlineViewOutline.Name = "OutlineViewOutline";
			this.OutlineViewOutline.p_bReadOnly = true;
			this.OutlineViewOutline.p_bTransparentColorEnabled = false;
			this.OutlineViewOutline.p_bVisible_Edges = true;
			this.OutlineViewOutline.p_bVisible_Vertices = true;
			this.OutlineViewOutline.p_colTransparentColor = System.Drawing.Color.Transparent;
			this.OutlineViewOutline.p_nTransparencyLevel = 255;
			// 
			// LibraryItemClipboardForm
			// 
			this.AcceptButton = this.OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.CancelButton;
			this.Controls.Add(this.PreviewLabel);
			this.Controls.Add(this.FileNameLabel);
			this.Controls.Add(this.TextBoxFileName);
			this.Controls.Add(this.HelpButton);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.OutlineViewOutline);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LibraryItemClipboardForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(delegate { TextBoxFileName.Text = ResourceManagerEx.GetString("FilesDialog_DefaultFilename", new object[] {}); TextBoxFileName.SelectAll(); });
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
