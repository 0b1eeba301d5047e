/*
 * Lets the user export, as an image file, the drawing that was selected when the dialog was built.
 * On load, the quality and background choices are restored from the GUI settings, keyed by the
 * form's Name, and a demo licence is forced to 512. The Save handler renders the drawing and
 * writes the file. Only after a successful write does it store the choices back and close with OK;
 * Cancel closes without saving.
 */
namespace MelmeNia
{
   namespace Forms
   {
      public partial class SaveImageForm : MelmeNia.Forms.BaseForm
      {
         private System.ComponentModel.Container components = null;

         private System.Windows.Forms.Button m_oBtnSave;
         private System.Windows.Forms.Button m_oBtnCancel;
         private System.Windows.Forms.Button m_oBtnHelp;
         /// <summary>
         /// Holds the four quality buttons, so checking one of them unchecks the others.
         /// </summary>
         private System.Windows.Forms.Panel m_oPnlQuality;
         private System.Windows.Forms.RadioButton m_oRb512;
         private System.Windows.Forms.RadioButton m_oRb1024;
         private System.Windows.Forms.RadioButton m_oRb2048;
         private System.Windows.Forms.RadioButton m_oRb4096;
         private System.Windows.Forms.SaveFileDialog m_oSaveFileDialog;
         /// <summary>
         /// Groups the two background buttons the same way, keeping them apart from the quality
         /// buttons.
         /// </summary>
         private System.Windows.Forms.Panel m_oPnlMode;
         private System.Windows.Forms.RadioButton m_oRbBlank;
         private System.Windows.Forms.RadioButton m_oRbEditMode;
         private MelmeNia.Controls.HeaderLine m_oHeaderQuality;
         private MelmeNia.Controls.HeaderLine m_oHeaderMode;
         private MelmeNia.Data.CRoomDocument m_oRoomDocument = null;
         /// <summary>
         /// Null when the document had no selected drawing; Load then disables Save.
         /// </summary>
         private MelmeNia.Data.CDrawingSet m_oDrawing = null;
         /// <summary>
         /// Replaced by the constructor; it only takes effect when the edit view button is checked
         /// at save time.
         /// </summary>
         private MelmeNia.Data.EDrawMode m_eDrawMode = MelmeNia.Data.EDrawMode.eView;

         /// <summary>
         /// Takes the drawing selected at construction time; selecting another drawing later does
         /// not change what this dialog saves. The room document must not be null.
         /// </summary>
         public SaveImageForm(MelmeNia.Data.CRoomDocument i_oRoomDocument, MelmeNia.Data.EDrawMode i_eDrawMode)
         :
         this()
         {
            this.m_oRoomDocument = i_oRoomDocument;
            this.m_oDrawing = this.m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
            this.m_eDrawMode = i_eDrawMode;
         }

         protected override string GetHelpPage()
         {
            return "GUI/Image_Save.htm";
         }

         protected override void Dispose(bool disposing)
         {
            if(disposing)
            {
               if(this.components != null)
                  this.components.Dispose();
            }
            base.Dispose(disposing);
         }

         private void SaveImageForm_Load(object sender, System.EventArgs e)
         {
            // Without a selected drawing, saving is blocked because the save handler renders
            // m_oDrawing directly.
            if(null == this.m_oDrawing)
               this.m_oBtnSave.Enabled = false;

            this.m_oSaveFileDialog.Title = MelmeNia.Resources.ResourceManagerEx.GetString("Resources_Image_Save_Title");
            // The save handler picks the image format from the chosen file's extension, not from
            // the filter entry selected.
            this.m_oSaveFileDialog.Filter = MelmeNia.Resources.ResourceManagerEx.GetString("Resources_Image_Save_Filter");

            // Any stored value other than 512, 1024, 2048 or 4096 leaves every quality button
            // unchecked; the save handler then falls back to 512.
            int iResDPI = 
               ((MelmeNia.Core.CConfigSettings)MelmeNia.Forms.BaseForm.sm_oGUISettings).ReadInt(this.Name, "Quality", 512);

            if(iResDPI == 512)
               this.m_oRb512.Checked = true;
            else if(iResDPI == 1024)
               this.m_oRb1024.Checked = true;
            else if(iResDPI == 2048)
               this.m_oRb2048.Checked = true;
            else if(iResDPI == 4096)
               this.m_oRb4096.Checked = true;

            // Runs after the saved quality is applied, so a free licence always ends on 512 even
            // if a higher value was remembered.
            if(MelmeNia.Components.RegistrationManager.sp_eLicenseType ==
               MelmeNia.Components.RegistrationManager.ELicenseType.eDemo)
            {
               this.m_oRb512.Checked = true;
               this.m_oRb512.Enabled = true;
               this.m_oRb1024.Enabled = false;
               this.m_oRb2048.Enabled = false;
               this.m_oRb4096.Enabled = false;
            }

            // The name passed as the settings section must stay the same as the one the save
            // handler writes under, or the remembered choices are lost.
            int iEditMode = 
               ((MelmeNia.Core.CConfigSettings)MelmeNia.Forms.BaseForm.sm_oGUISettings).ReadInt(this.Name, "EditMode", 0);
           
            // Only a stored 1 selects the edit view; 0 or any other value selects the blank
            // background.
            if(iEditMode == 1)
               this.m_oRbEditMode.Checked = true;
            else
               this.m_oRbBlank.Checked = true;
         }

         private void CancelButton_Click(object sender, System.EventArgs e)
         {
            // Closes with Cancel so the caller can tell that nothing was saved.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
         }

         private void HelpButton_Click(object sender, System.EventArgs e)
         {
            ShowHelp();
         }

         /// <summary>
         /// The Save handler is attached here as an anonymous delegate. A demo licence always
         /// renders at 512; otherwise the checked quality button decides, and 512 is used when none
         /// is checked. Cancelling the file dialog, or an empty file name, leaves this dialog open.
         /// The edit view renders with the mode passed to the constructor, the blank option with
         /// eImage. The extension is compared ignoring case, so "PLAN.JPEG" is saved as JPEG, while
         /// an unknown one such as ".tif" still gets PNG data. If rendering or writing throws, the
         /// exception is logged, nothing is stored and the dialog stays open.
         /// </summary>
         private void InitializeComponent()
         {
            System.ComponentModel.ComponentResourceManager resources = 
                                    new System.ComponentModel.ComponentResourceManager(typeof(SaveImageForm));
            this.m_oBtnHelp = new System.Windows.Forms.Button();
            this.m_oBtnCancel = new System.Windows.Forms.Button();
            this.m_oBtnSave = new System.Windows.Forms.Button();
            this.m_oPnlQuality = new System.Windows.Forms.Panel();
            this.m_oRb512 = new System.Windows.Forms.RadioButton();
            this.m_oRb1024 = new System.Windows.Forms.RadioButton();
            this.m_oRb2048 = new System.Windows.Forms.RadioButton();
            this.m_oRb4096 = new System.Windows.Forms.RadioButton();
            this.m_oSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_oPnlMode = new System.Windows.Forms.Panel();
            this.m_oRbBlank = new System.Windows.Forms.RadioButton();
            this.m_oRbEditMode = new System.Windows.Forms.RadioButton();
            this.m_oHeaderQuality = new MelmeNia.Controls.HeaderLine();
            this.m_oHeaderMode = new MelmeNia.Controls.HeaderLine();
            this.m_oPnlQuality.SuspendLayout();
            this.m_oPnlMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oBtnHelp
            // 
            resources.ApplyResources(this.m_oBtnHelp, "ayb");
            this.m_oBtnHelp.Name = "ayb";
            this.m_oBtnHelp.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // m_oBtnCancel
            // 
            resources.ApplyResources(this.m_oBtnCancel, "aya");
            this.m_oBtnCancel.Name = "aya";
            this.m_oBtnCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // m_oBtnSave
            // 
            resources.ApplyResources(this.m_oBtnSave, "axz");
            this.m_oBtnSave.Name = "axz";
            this.m_oBtnSave.Click += new System.EventHandler(delegate(object sender, System.EventArgs e)
            {
               int iResDPI = 512;

               if(MelmeNia.Components.RegistrationManager.sp_eLicenseType ==
                                            MelmeNia.Components.RegistrationManager.ELicenseType.eDemo)
               {
                  iResDPI = 512;
               }
               else if(this.m_oRb512.Checked)
                  iResDPI = 512;
               else if(this.m_oRb1024.Checked)
                  iResDPI = 1024;
               else if(this.m_oRb2048.Checked)
                  iResDPI = 2048;
               else if(this.m_oRb4096.Checked)
                  iResDPI = 4096;

               if(System.Windows.Forms.DialogResult.Cancel == this.m_oSaveFileDialog.ShowDialog() || 0 == this.m_oSaveFileDialog.FileName.Length)
                  return;

               try
               {
                  System.Drawing.Size oELSize;
                  MelmeNia.Data.EDrawMode eDrawMode = this.m_oRbEditMode.Checked ? this.m_eDrawMode : MelmeNia.Data.EDrawMode.eImage;
                  System.Drawing.Bitmap oRenderedBitmap =
                      this.m_oDrawing.RenderToBitmap(iResDPI,
                                              false, 
                                              System.Drawing.Brushes.White,
                                              eDrawMode,
                                              out oELSize);

                  string sExt = System.IO.Path.GetExtension(this.m_oSaveFileDialog.FileName);

                  if(0 == string.Compare(sExt, ".bmp", true))
                     oRenderedBitmap.Save(this.m_oSaveFileDialog.FileName, 
                                          System.Drawing.Imaging.ImageFormat.Bmp);
                  else if(0 == string.Compare(sExt, ".png", true))
                     oRenderedBitmap.Save(this.m_oSaveFileDialog.FileName,
                                          System.Drawing.Imaging.ImageFormat.Png);
                  else if(0 == string.Compare(sExt, ".jpg", true) || 
                          0 == string.Compare(sExt, ".jpeg", true))
                     oRenderedBitmap.Save(this.m_oSaveFileDialog.FileName, 
                                          System.Drawing.Imaging.ImageFormat.Jpeg);
                  else
                     oRenderedBitmap.Save(this.m_oSaveFileDialog.FileName,
                                          System.Drawing.Imaging.ImageFormat.Png);

                  oRenderedBitmap.Dispose();
               }
               catch(System.Exception ex)
               {
                  MelmeNia.Core.LogEx.Log(ex.ToString());
                  return;
               }

               ((MelmeNia.Core.CConfigSettings)MelmeNia.Forms.BaseForm.sm_oGUISettings).WriteInt(this.Name, "Quality",
                                                                                              iResDPI);
               int iEditMode = this.m_oRbEditMode.Checked ? 1 : 0;
               ((MelmeNia.Core.CConfigSettings)MelmeNia.Forms.BaseForm.sm_oGUISettings).WriteInt(this.Name, "EditMode",
                                                                                              iEditMode);
               DialogResult = System.Windows.Forms.DialogResult.OK;
               Close();
            });
            // 
            // m_oPnlQuality
            // 
            this.m_oPnlQuality.Controls.Add(this.m_oRb512);
            this.m_oPnlQuality.Controls.Add(this.m_oRb1024);
            this.m_oPnlQuality.Controls.Add(this.m_oRb2048);
            this.m_oPnlQuality.Controls.Add(this.m_oRb4096);
            resources.ApplyResources(this.m_oPnlQuality, "ayc");
            this.m_oPnlQuality.Name = "ayc";
            // 
            // m_oRb512
            // 
            resources.ApplyResources(this.m_oRb512, "ayd");
            this.m_oRb512.Name = "ayd";
            // 
            // m_oRb1024
            // 
            resources.ApplyResources(this.m_oRb1024, "aye");
            this.m_oRb1024.Name = "aye";
            // 
            // m_oRb2048
            // 
            resources.ApplyResources(this.m_oRb2048, "ayf");
            this.m_oRb2048.Name = "ayf";
            // 
            // m_oRb4096
            // 
            resources.ApplyResources(this.m_oRb4096, "ayg");
            this.m_oRb4096.Name = "ayg";
            // 
            // m_oPnlMode
            // 
            this.m_oPnlMode.Controls.Add(this.m_oRbBlank);
            this.m_oPnlMode.Controls.Add(this.m_oRbEditMode);
            resources.ApplyResources(this.m_oPnlMode, "ayi");
            this.m_oPnlMode.Name = "ayi";
            // 
            // m_oRbBlank
            // 
            resources.ApplyResources(this.m_oRbBlank, "ayj");
            this.m_oRbBlank.Name = "ayj";
            // 
            // m_oRbEditMode
            // 
            resources.ApplyResources(this.m_oRbEditMode, "ayk");
            this.m_oRbEditMode.Name = "ayk";
            // 
            // m_oHeaderQuality
            // 
            resources.ApplyResources(this.m_oHeaderQuality, "ayl");
            this.m_oHeaderQuality.Name = "ayl";
            this.m_oHeaderQuality.TabStop = false;
            // 
            // m_oHeaderMode
            // 
            resources.ApplyResources(this.m_oHeaderMode, "aym");
            this.m_oHeaderMode.Name = "aym";
            this.m_oHeaderMode.TabStop = false;
            // 
            // SaveImageForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_oHeaderMode);
            this.Controls.Add(this.m_oHeaderQuality);
            this.Controls.Add(this.m_oPnlMode);
            this.Controls.Add(this.m_oPnlQuality);
            this.Controls.Add(this.m_oBtnHelp);
            this.Controls.Add(this.m_oBtnCancel);
            this.Controls.Add(this.m_oBtnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveImageForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SaveImageForm_Load);
            this.m_oPnlQuality.ResumeLayout(false);
            this.m_oPnlMode.ResumeLayout(false);
            this.ResumeLayout(false);

         }
      }
   }
}
