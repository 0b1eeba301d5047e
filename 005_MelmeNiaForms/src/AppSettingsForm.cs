/*
 * Shows a modal settings dialog that copies values from the shared BaseForm.sm_oAppSettings into
 * its controls on Load and writes them back only in OnOK, so Cancel, Escape or closing the window
 * leaves the stored settings unchanged. Rendering choices are limited by what BaseGLControl
 * reports about the graphics hardware: texture quality levels are disabled and clamped by maximum
 * texture size, and multisampling factors by availability. The directories tab picks library
 * folders, opens them in the file manager, and copies all four into one new backup folder on the
 * background worker inherited from BackgroundWorkerForm. While that copy runs, the tabs, OK and
 * Help are disabled and Cancel stops the copy instead of closing. A separate command rebuilds item
 * outlines for the room document given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.OpenGL;
using MelmeNia.Resources;


namespace MelmeNia.Forms {
    public class AppSettingsForm : BackgroundWorkerForm {
        /// <summary>
        /// Pairs one folder to copy with the folder it is copied into. OnBackupFiles builds a list
        /// of four of these and BackgroundWork_DoBackup walks that list in order.
        /// </summary>
        private sealed class CBackupInfo {
            public string sSourceFolder;
            public string sDestinationFolder;

            public CBackupInfo(string i_sSourceFolder, string i_sDestinationFolder) {
                sSourceFolder = i_sSourceFolder;
                sDestinationFolder = i_sDestinationFolder;
            }
        }

        private IContainer components;
        private TabControl tcMenu;
        private TabPage tpLocalization;
        private TabPage tpGeneral;
        private TabPage tpDirectories;
        private Button bOK;
        private Button bCancel;
        private Button bHelp;
        private HeaderLine hlGeneral;
        private Panel pnTexturesQuality;
        private RadioButton rbTexturesQuality_00;
        private RadioButton rbTexturesQuality_01;
        private Label lFolder_LibraryTiles;
        private TextBox tbFolder_LibraryTiles;
        private Label lFolder_LibraryJoints;
        private TextBox tbFolder_LibraryJoints;
        private Button bBrowse_LibraryTiles;
        private Button bBrowse_LibraryJoints;
        private FolderBrowserDialog dlgFolderBrowser;
        private HeaderLine hlDirectories;
        private Button bBrowse_LibraryObjects;
        private Label lFolder_LibraryObjects;
        private TextBox tbFolder_LibraryObjects;
        private Button bBrowse_LibraryObjects3D;
        private Label lFolder_LibraryObjects3D;
        private TextBox tbFolder_LibraryObjects3D;
        private RadioButton rbTexturesQuality_02;
        private RadioButton rbTexturesQuality_03;
        private HeaderLine hlLocalization;
        private CheckBox cbShowWelcomeScreen;
        private TabPage tpUserInterface;
        private CheckBox cbUserInterface_ShowSnaps;
        private HeaderLine hlUserInterface;
        private CheckBox cbUserInterface_DrawingOrder;
        private Button bDefault_ColorScheme;
        private Label lColor_Background;
        private ColorPickerEx cpBackground;
        private ColorPicker cpRed1;
        private ColorPicker cpRed2;
        private ColorPicker cpRed3;
        private Label lColor_SelectedObjects;
        private ColorPickerEx cpSelectedObjects;
        private ColorPicker cpGreen1;
        private ColorPicker cpGreen2;
        private Label lColorScheme;
        private HeaderLine hlColorScheme;
        private ComboBox cbLanguage;
        private HeaderLine hlUI_Language;
        private ColorPickerEx cpObjectsIntersections;
        private ColorPicker cpBlue1;
        private ColorPicker cpBlue2;
        private ColorPicker cpBlue3;
        private Label lColor_ObjectsIntersections;
        private ImageList imageList;
        private Button bOpen_LibraryTiles;
        private Button bOpen_LibraryJoints;
        private Button bOpen_LibraryObjects3D;
        private Button bOpen_LibraryObjects;
        private Button bSpecialFunctions_Outlines;
        private Button bBackupFiles;
        private Button bOpen_ConfigurationFilesFolder;
        private HeaderLine hlSaveImage;
        private Panel pnSaveImageMode;
        private RadioButton rbSaveImageMode_VisibleArea;
        private RadioButton rbSaveImageMode_AllObjects;
        private HeaderLine hlOpenGL;
        private Panel pnMultisampling;
        private RadioButton rbMultisampling0;
        private RadioButton rbMultisampling2;
        private RadioButton rbMultisampling4;
        private RadioButton rbMultisampling6;
        private RadioButton rbMultisampling8;
        private RadioButton rbMultisampling16;
        private TabPage tpSpecialFunctions;
        private Label lRegistrationInfo;
        private Label lRegistration;
        private Button bRegistrationReset;
        private Button bDemoMode;
        /// <summary>
        /// Room document whose outlines OnSpecialFunctions_Outlines rebuilds. It stays null when
        /// the parameterless constructor is used, and that command then does nothing.
        /// </summary>
        private CRoomDocument m_oRoomDocument;
        private CheckBox cbCheckForUpdates;
        private HeaderLine hlUpdates;

        /// <summary>
        /// Language read in LoadUserSettings. SaveUserSettings compares against it to decide
        /// whether to show the language-change message, and falls back to it when no combo entry is
        /// selected.
        /// </summary>
        private string m_sOldLanguage = string.Empty;
        /// <summary>
        /// Full path of the backup folder chosen in OnBackupFiles. It is kept in a field so that
        /// BackgroundWorkCompleted, which runs after the copy, can put the path into its message.
        /// </summary>
        private string m_sBackupFolder = string.Empty;


        /// <summary>
        /// Builds the dialog without a room document or progress sink, so the outline command
        /// returns early.
        /// </summary>
        public AppSettingsForm() {
            InitializeForm();
        }

        /// <summary>
        /// The progress sink goes to the base class, which uses it for the background backup. The
        /// document is stored before InitializeForm so it is set before any handler can run.
        /// </summary>
        public AppSettingsForm(CRoomDocument i_oRoomDocument, IProgressSink i_oProgressSink) : base(i_oProgressSink)
        {
            m_oRoomDocument = i_oRoomDocument;

            InitializeForm();
        }

        /// <summary>
        /// Besides building the controls, routes the base class's Escape handling to OnCancel, so
        /// Escape follows the same rule as the Cancel button: it cancels a running backup first and
        /// closes only when nothing is running.
        /// </summary>
        private void InitializeForm() {
            InitializeComponent();

            p_evOnEscapeHandler += new EventHandler(OnCancel);
        }

        /// <summary>
        /// Page name the base class's ShowHelp opens when Help is pressed.
        /// </summary>
        protected override string GetHelpPage() {
            return "AppSettingsForm.html";
        }
        
        #region protected

        /// <summary>
        /// Runs on the worker thread. The parameter is the list built in OnBackupFiles; the "as"
        /// cast gives null for anything else.
        /// </summary>
        protected override void BackgroundWork(BackgroundWorker i_oBackgroundWorker, object i_oParam) {
            base.BackgroundWork(i_oBackgroundWorker, i_oParam);

            List<CBackupInfo> liBackupInfos = i_oParam as List<CBackupInfo>;

            BackgroundWork_DoBackup(i_oBackgroundWorker, liBackupInfos);
        }

        /// <summary>
        /// Re-enables exactly the controls OnBackupFiles disabled, then reports the outcome. The
        /// base class's cancel flag chooses between the two message texts, and both are formatted
        /// with m_sBackupFolder as placeholder {0}.
        /// </summary>
        protected override void BackgroundWorkCompleted() {
            tcMenu.Enabled = true;
            bOK.Enabled = true;
            bHelp.Enabled = true;

            string sMsg = string.Empty;
            if (false == p_bBackroundWorkCancelled) {
                sMsg = ResourceManagerEx.GetString("msg_119");
            }
            else {
                sMsg = ResourceManagerEx.GetString("msg_120");
            }

            sMsg = string.Format(sMsg, m_sBackupFolder);
            System.Windows.Forms.MessageBox.Show(sMsg, ResourceManagerEx.GetString("err_001"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The components container owns the ColorPicker combos and the image list, which
        /// InitializeComponent created with it as their container, so disposing it releases them.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion


        /// <summary>
        /// Wired to Closed, so a backup still copying when the window goes away is asked to stop
        /// rather than left running against a closed form.
        /// </summary>
        private void OnBackgroundWork_CloseEventHandler(object sender, EventArgs e) {
            if (IsBackgroundWorkRunning()) {
                CancelBackgroundWork();
            }
        }

        /// <summary>
        /// Settings are written only here. DialogResult is set before Close so the caller sees OK.
        /// </summary>
        private void OnOK(object sender, EventArgs e) {
            SaveUserSettings();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// While a backup runs, the first press only cancels the work and the dialog stays open, so
        /// the completion message can still appear. A later press, with no work running, closes
        /// with DialogResult.Cancel.
        /// </summary>
        private void OnCancel(object sender, EventArgs e) {
            if (IsBackgroundWorkRunning()) {
                CancelBackgroundWork();
                return;
            }

            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnHelp(object sender, EventArgs e) {
            ShowHelp();
        }

        /// <summary>
        /// The language header and combo are hidden unless the SHOW_LANGUAGE_SELECTION environment
        /// variable parses as the integer 1 (for example "1" or "01"). A non-numeric value is
        /// logged and treated as not set, and the outer catch keeps any other failure from stopping
        /// the dialog from loading.
        /// </summary>
        private void OnLoad(object sender, EventArgs e) {
            LoadUserSettings();

            try {
                bool bShowLanguage = false;
                string sValue = Environment.GetEnvironmentVariable("SHOW_LANGUAGE_SELECTION");
                if (false == CoreUtils.IsEmptyString(sValue)) {
                    try {
                        bShowLanguage = int.Parse(sValue) == 1;
                    }
                    catch (Exception ex) {
                        LogEx.Log(ex.ToString());
                    }
                }

                if (false == bShowLanguage) {
                    hlUI_Language.Visible = false;
                    cbLanguage.Visible = false;
                }
            }
            catch (Exception ex) {
                LogEx.Log(ex.ToString());
            }
        }
        
        /// <summary>
        /// Fills every control from BaseForm.sm_oAppSettings. It runs from OnLoad, after
        /// InitializeComponent has created the controls.
        /// </summary>
        private void LoadUserSettings() {
            cbUserInterface_ShowSnaps.Checked = BaseForm.sm_oAppSettings.p_bRoomView_ShowDimensions;
            cbUserInterface_DrawingOrder.Checked = BaseForm.sm_oAppSettings.p_bRoomView_ShowLabels;
            cbShowWelcomeScreen.Checked = BaseForm.sm_oAppSettings.p_bShowWelcomeScreen;
            cbCheckForUpdates.Checked = BaseForm.sm_oAppSettings.p_bCheckForUpdates;

            //localization                        
            m_sOldLanguage = BaseForm.sm_oAppSettings.p_sLanguage;
            // Case-insensitive match to combo index 0 or 1, which are the two entries
            // InitializeComponent adds. Any other stored language shows as index 0.
            if (string.Compare(m_sOldLanguage, CAppSettings.def_sLanguage_PL, true) == 0) {
                cbLanguage.SelectedIndex = 0;
            }
            else if (string.Compare(m_sOldLanguage, CAppSettings.def_sLanguage_EN, true) == 0) {
                cbLanguage.SelectedIndex = 1;
            }
            else {
                cbLanguage.SelectedIndex = 0;
            }

            //color scheme                                    
            cpBackground.p_colColor = BaseForm.sm_oAppSettings.p_colBackground;
            cpSelectedObjects.p_colColor = BaseForm.sm_oAppSettings.p_colSelectedObjects;
            cpObjectsIntersections.p_colColor = BaseForm.sm_oAppSettings.p_colObjectsIntersections;

            //OpenGL
            int nTexturesQuality = BaseForm.sm_oAppSettings.p_nTexturesQuality;
            // Each check both disables a quality button and lowers the stored level to the highest
            // level still allowed. Example: a maximum texture size of 1000 with stored level 3
            // disables 03 and drops the level to 2, then disables 02 and drops it to 1, then
            // passes the 512 check, so 01 is checked.
            if (BaseGLControl.sp_nMaxTextureSize < 2048) {
                rbTexturesQuality_03.Enabled = false;
                if (nTexturesQuality >= 3) {
                    nTexturesQuality = 2;
                }
            }
            if (BaseGLControl.sp_nMaxTextureSize < 1024) {
                rbTexturesQuality_02.Enabled = false;
                if (nTexturesQuality >= 2) {
                    nTexturesQuality = 1;
                }
            }
            if (BaseGLControl.sp_nMaxTextureSize < 512) {
                rbTexturesQuality_01.Enabled = false;
                if (nTexturesQuality >= 1) {
                    nTexturesQuality = 0;
                }
            }

            if (nTexturesQuality == 0) {
                rbTexturesQuality_00.Checked = true;
            }
            else if (nTexturesQuality == 1) {
                rbTexturesQuality_01.Checked = true;
            }
            else if (nTexturesQuality == 2) {
                rbTexturesQuality_02.Checked = true;
            }
            else if (nTexturesQuality == 3) {
                rbTexturesQuality_03.Checked = true;
            }


            // When multisampling is unavailable the whole panel is disabled and 0 is forced.
            // Otherwise, a stored factor that is 0 or that the hardware does not offer selects 0,
            // and each button from 2 to 16 is enabled only if its factor is available.
            if (BaseGLControl.sp_bMultisamplingAvailable) {
                pnMultisampling.Enabled = true;

                int nMultisamplingFactor = BaseForm.sm_oAppSettings.p_nMultisamplingFactor;
                bool bMultisamplingFactorAvailable = BaseGLControl.IsMultisamplingFactorAvailable(nMultisamplingFactor);

                if (nMultisamplingFactor == 0 || false == bMultisamplingFactorAvailable) {
                    rbMultisampling0.Checked = true;
                }
                else if (nMultisamplingFactor == 2) {
                    rbMultisampling2.Checked = true;
                }
                else if (nMultisamplingFactor == 4) {
                    rbMultisampling4.Checked = true;
                }
                else if (nMultisamplingFactor == 6) {
                    rbMultisampling6.Checked = true;
                }
                else if (nMultisamplingFactor == 8) {
                    rbMultisampling8.Checked = true;
                }
                else if (nMultisamplingFactor == 16) {
                    rbMultisampling16.Checked = true;
                }

                rbMultisampling2.Enabled = BaseGLControl.IsMultisamplingFactorAvailable(2);
                rbMultisampling4.Enabled = BaseGLControl.IsMultisamplingFactorAvailable(4);
                rbMultisampling6.Enabled = BaseGLControl.IsMultisamplingFactorAvailable(6);
                rbMultisampling8.Enabled = BaseGLControl.IsMultisamplingFactorAvailable(8);
                rbMultisampling16.Enabled = BaseGLControl.IsMultisamplingFactorAvailable(16);
            }
            else {
                pnMultisampling.Enabled = false;
                rbMultisampling0.Checked = true;
            }


            //save image
            int nSaveImageMode = BaseForm.sm_oAppSettings.p_nSaveImageMode;
            if (nSaveImageMode == 0) {
                rbSaveImageMode_VisibleArea.Checked = true;
            }
            else if (nSaveImageMode == 1) {
                rbSaveImageMode_AllObjects.Checked = true;
            }

            //directories            
            tbFolder_LibraryTiles.Text = BaseForm.sm_oAppSettings.p_sFolder_LibraryTiles;
            tbFolder_LibraryObjects.Text = BaseForm.sm_oAppSettings.p_sFolder_LibraryObjects;
            tbFolder_LibraryObjects3D.Text = BaseForm.sm_oAppSettings.p_sFolder_LibraryObjects3D;
            tbFolder_LibraryJoints.Text = BaseForm.sm_oAppSettings.p_sFolder_LibraryJoints;


            //registration info
            lRegistrationInfo.Text = RegistrationManager.GetRegistrationInfo();
        }

        /// <summary>
        /// Reverses LoadUserSettings, reading each control back into BaseForm.sm_oAppSettings. It
        /// is called only from OnOK.
        /// </summary>
        private void SaveUserSettings() {
            BaseForm.sm_oAppSettings.p_bRoomView_ShowDimensions = cbUserInterface_ShowSnaps.Checked;
            BaseForm.sm_oAppSettings.p_bRoomView_ShowLabels = cbUserInterface_DrawingOrder.Checked;
            BaseForm.sm_oAppSettings.p_bShowWelcomeScreen = cbShowWelcomeScreen.Checked;
            BaseForm.sm_oAppSettings.p_bCheckForUpdates = cbCheckForUpdates.Checked;

            //localization            
            string sNewLanguage = m_sOldLanguage;
            // With no combo entry selected (index -1), sNewLanguage stays equal to m_sOldLanguage,
            // so the stored language is not touched and no message appears.
            if (cbLanguage.SelectedIndex == 0) {
                sNewLanguage = CAppSettings.def_sLanguage_PL;
                BaseForm.sm_oAppSettings.p_sLanguage = sNewLanguage;
            }
            else if (cbLanguage.SelectedIndex == 1) {
                sNewLanguage = CAppSettings.def_sLanguage_EN;
                BaseForm.sm_oAppSettings.p_sLanguage = sNewLanguage;
            }
            
            // The comparison ignores case. The message appears only when a different language was
            // actually picked, and the new value is already stored by this point.
            if (string.Compare(m_sOldLanguage, sNewLanguage, true) != 0) {
                System.Windows.Forms.MessageBox.Show(ResourceManagerEx.GetString("msg_129"), ResourceManagerEx.GetString("err_001"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            //color scheme               
            BaseForm.sm_oAppSettings.p_colBackground = cpBackground.p_colColor;
            BaseForm.sm_oAppSettings.p_colSelectedObjects = cpSelectedObjects.p_colColor;
            BaseForm.sm_oAppSettings.p_colObjectsIntersections = cpObjectsIntersections.p_colColor;

            //OpenGL
            int nTexturesQuality = 0;
            // The radio buttons share one panel, so at most one is checked; if none is, level 0 is
            // saved.
            if (rbTexturesQuality_00.Checked) {
                nTexturesQuality = 0;
            }
            else if (rbTexturesQuality_01.Checked) {
                nTexturesQuality = 1;
            }
            else if (rbTexturesQuality_02.Checked) {
                nTexturesQuality = 2;
            }
            else if (rbTexturesQuality_03.Checked) {
                nTexturesQuality = 3;
            }
            BaseForm.sm_oAppSettings.p_nTexturesQuality = nTexturesQuality;
                        
            int nMultisamplingFactor = 0;
            if (rbMultisampling0.Checked) {
                nMultisamplingFactor = 0;
            }
            else if (rbMultisampling2.Checked) {
                nMultisamplingFactor = 2;
            }
            else if (rbMultisampling4.Checked) {
                nMultisamplingFactor = 4;
            }
            else if (rbMultisampling6.Checked) {
                nMultisamplingFactor = 6;
            }
            else if (rbMultisampling8.Checked) {
                nMultisamplingFactor = 8;
            }
            else if (rbMultisampling16.Checked) {
                nMultisamplingFactor = 16;
            }
            // The factor is stored and also passed straight to BaseGLControl, so it takes effect
            // from OK rather than waiting for the settings to be read again.
            BaseForm.sm_oAppSettings.p_nMultisamplingFactor = nMultisamplingFactor;
            BaseGLControl.SetMultisamplingFactor(nMultisamplingFactor);
            

            //save image
            int nSaveImageMode = 0;
            if (rbSaveImageMode_VisibleArea.Checked) {
                nSaveImageMode = 0;
            }
            else if (rbSaveImageMode_AllObjects.Checked) {
                nSaveImageMode = 1;
            }
            BaseForm.sm_oAppSettings.p_nSaveImageMode = nSaveImageMode;

            //directories            
            BaseForm.sm_oAppSettings.p_sFolder_LibraryTiles = tbFolder_LibraryTiles.Text;
            BaseForm.sm_oAppSettings.p_sFolder_LibraryObjects = tbFolder_LibraryObjects.Text;
            BaseForm.sm_oAppSettings.p_sFolder_LibraryObjects3D = tbFolder_LibraryObjects3D.Text;
            BaseForm.sm_oAppSettings.p_sFolder_LibraryJoints = tbFolder_LibraryJoints.Text;
        }
        

        /// <summary>
        /// Resets only the three pickers to the CAppSettings defaults. Nothing is stored until OK,
        /// so Cancel discards the reset.
        /// </summary>
        private void OnDefaultColorScheme(object sender, EventArgs e) {
            cpBackground.p_colColor = CAppSettings.def_colBackground;
            cpSelectedObjects.p_colColor = CAppSettings.def_colSelectedObjects;
            cpObjectsIntersections.p_colColor = CAppSettings.def_colObjectsIntersections;
        }

        /// <summary>
        /// The dialog opens at the current folder. Cancelling it, or confirming with an empty path,
        /// leaves the text box unchanged. Because the boxes are read-only, this is the only way to
        /// edit the folder. The three other browse handlers follow the same pattern.
        /// </summary>
        private void OnBrowseFolder_LibraryTiles(object sender, EventArgs e) {
            dlgFolderBrowser.Description = ResourceManagerEx.GetString("msg_117");            
            dlgFolderBrowser.SelectedPath = tbFolder_LibraryTiles.Text;

            if (dlgFolderBrowser.ShowDialog() != DialogResult.OK) {
                return;
            }

            if (dlgFolderBrowser.SelectedPath.Length != 0) {
                tbFolder_LibraryTiles.Text = dlgFolderBrowser.SelectedPath;
            }
        }

        private void OnBrowseFolder_LibraryJoints(object sender, EventArgs e) {
            dlgFolderBrowser.Description = ResourceManagerEx.GetString("msg_117");
            dlgFolderBrowser.SelectedPath = tbFolder_LibraryJoints.Text;

            if (dlgFolderBrowser.ShowDialog() != DialogResult.OK) {
                return;
            }

            if (dlgFolderBrowser.SelectedPath.Length != 0) {
                tbFolder_LibraryJoints.Text = dlgFolderBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// The shell opens a folder on Windows; elsewhere xdg-open does, with the folder setting's
        /// '\\' turned into the platform's separator.
        /// </summary>
        private static void OpenFolder(string i_sFolder) {
            // The xdg-open argument is wrapped in quotes so a path containing spaces reaches it as
            // a single argument.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start(i_sFolder);
            else
                Process.Start("xdg-open", "\"" + i_sFolder.Replace('\\', System.IO.Path.DirectorySeparatorChar) + "\"");
        }

        private void OnOpenFolder_LibraryObjects(object sender, EventArgs e) {
            try {
                // The shell opens the folder in the file manager (explorer on Windows, xdg-open
                // under Mono). Failures are only logged.
                OpenFolder(tbFolder_LibraryObjects.Text);
            }
            catch (System.Exception ex) {
                LogEx.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Same handling as the other open-folder buttons: errors from OpenFolder are logged and
        /// not shown.
        /// </summary>
        private void OnOpenFolder_LibraryObjects3D(object sender, EventArgs e) {
            try {
                OpenFolder(tbFolder_LibraryObjects3D.Text);
            }
            catch (System.Exception ex) {
                LogEx.Log(ex.ToString());
            }
        }

        private void OnOpenFolder_LibraryTiles(object sender, EventArgs e) {
            try {
                OpenFolder(tbFolder_LibraryTiles.Text);
            }
            catch (Exception ex) {
                LogEx.Log(ex.ToString());
            }
        }

        private void OnOpenFolder_LibraryJoints(object sender, EventArgs e) {
            try {
                OpenFolder(tbFolder_LibraryJoints.Text);
            }
            catch (Exception ex) {
                LogEx.Log(ex.ToString());
            }
        }

        /// <summary>
        /// The browser starts in the user's personal folder. The backup goes into a new subfolder
        /// named from the product name and CoreUtils.GetBackupTime() joined by "_", with one
        /// resource-named subfolder for each library. Cancel is left enabled while the other
        /// controls are disabled, so it can stop the copy.
        /// </summary>
        private void OnBackupFiles(object sender, EventArgs e) {
            dlgFolderBrowser.Description = ResourceManagerEx.GetString("msg_145");
            string sRecomendedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dlgFolderBrowser.SelectedPath = sRecomendedPath;
            if (dlgFolderBrowser.ShowDialog() != DialogResult.OK) {
                return;
            }
            if (dlgFolderBrowser.SelectedPath.Length == 0) {
                return;
            }

            // m_sBackupFolder is set before the work starts because BackgroundWorkCompleted reads
            // it for the final message.
            string sBackupDirName = string.Format("{0}_{1}", Defs.ProductDefs.def_sProductName, CoreUtils.GetBackupTime());
            m_sBackupFolder = System.IO.Path.Combine(dlgFolderBrowser.SelectedPath, sBackupDirName);

            string sLibraryTilesFolder = System.IO.Path.Combine(m_sBackupFolder, ResourceManagerEx.GetString("directory_dir_name_jobs"));
            string sLibraryObjectsFolder = System.IO.Path.Combine(m_sBackupFolder, ResourceManagerEx.GetString("directory_dir_name_library_objects"));
            string sLibraryObjects3DFolder = System.IO.Path.Combine(m_sBackupFolder, ResourceManagerEx.GetString("directory_dir_name_library_objects3d"));
            string sLibraryJointsFolder = System.IO.Path.Combine(m_sBackupFolder, ResourceManagerEx.GetString("directory_dir_name_configuration_files"));

            // Entries are copied in this order: joints, tiles, objects, 3D objects. Each
            // destination is a subfolder of m_sBackupFolder.
            List<CBackupInfo> liBackupInfos = new List<CBackupInfo>(4);            
            liBackupInfos.Add(new CBackupInfo(tbFolder_LibraryJoints.Text, sLibraryJointsFolder));
            liBackupInfos.Add(new CBackupInfo(tbFolder_LibraryTiles.Text, sLibraryTilesFolder));
            liBackupInfos.Add(new CBackupInfo(tbFolder_LibraryObjects.Text, sLibraryObjectsFolder));
            liBackupInfos.Add(new CBackupInfo(tbFolder_LibraryObjects3D.Text, sLibraryObjects3DFolder));

            tcMenu.Enabled = false;
            bOK.Enabled = false;
            bHelp.Enabled = false;

            RunBackgroundWork(liBackupInfos);
        }

        /// <summary>
        /// Reports eStart with the number of entries, then one eStep after each folder, then eStop.
        /// A cancel seen after a folder returns before eStop, and folders not yet copied are
        /// skipped. Any exception is logged and shown as an error message, which ends the copy.
        /// </summary>
        private void BackgroundWork_DoBackup(BackgroundWorker i_oBackgroundWorker, List<CBackupInfo> i_liBackupInfos) {
            try {
                i_oBackgroundWorker.ReportProgress(i_liBackupInfos.Count, Defs.EBackgroundWorkerState.eStart);       
                
                foreach (CBackupInfo oBackupInfo in i_liBackupInfos) {
                    //copy data to backup location                    
                    CoreUtils.CopyFolder(oBackupInfo.sSourceFolder, oBackupInfo.sDestinationFolder, true, () => {
                        return p_bBackroundWorkCancelled;
                    });                    

                    //check for cancel                
                    i_oBackgroundWorker.ReportProgress(0, Defs.EBackgroundWorkerState.eStep);
                    if (i_oBackgroundWorker.CancellationPending) {
                        return;
                    }
                }

                i_oBackgroundWorker.ReportProgress(0, Defs.EBackgroundWorkerState.eStop);
            }
            catch (Exception ex) {
                LogEx.Log(ex.ToString());
                System.Windows.Forms.MessageBox.Show(ResourceManagerEx.GetString("msg_121"), ResourceManagerEx.GetString("err_006"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the application data folder from CoreUtils rather than a path from a text box.
        /// Failures are only logged.
        /// </summary>
        private void OnOpenFolder_ConfigurationFilesFolder(object sender, EventArgs e) {
            try {
                OpenFolder(CoreUtils.GetApplicationDataFolder());
            }
            catch (Exception ex) {
                LogEx.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Demo mode shows a limitation message and stops; a missing document returns silently. The
        /// cursor reset at the end sits after the try/catch, so it happens on success and on
        /// failure.
        /// </summary>
        private void OnSpecialFunctions_Outlines(object sender, EventArgs e) {
            if (RegistrationManager.sp_bDemoMode) {
                System.Windows.Forms.MessageBox.Show(ResourceManagerEx.GetString("DemoMode_Message_Limitation"), ResourceManagerEx.GetString("err_001"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (null == m_oRoomDocument) {
                return;
            }
            
            Cursor.Current = Cursors.WaitCursor;

            try {
                //get rid of the current cache
                CImageManager.ClearBitmapsCache();
                                
                //delete the temporary files
                string sMask = "itemimage-*.tmp";
                string sTempPath = System.IO.Path.GetTempPath();
                string[] arFilenames = System.IO.Directory.GetFiles(sTempPath, sMask);
                // Any file that cannot be deleted throws, which skips the outline rebuild and
                // leads to the error message.
                for (int i = 0; i < arFilenames.Length; ++i) {
                    System.IO.File.Delete(arFilenames[i]);
                }

                //recreate outlines
                foreach (CDrawingSet oDrawingSet in m_oRoomDocument.p_oDrawingDoc.p_liDrawings) {
                    CDrawingLayer oTilesLayer = m_oRoomDocument.GetTilesLayer(oDrawingSet);
                    CDrawingLayer oObjectsLayer = m_oRoomDocument.GetObjectsLayer(oDrawingSet);

                    if (null != oTilesLayer) {
                        foreach (CDrawObjBase oBase in oTilesLayer.p_liObjects) {
                            CDrawObjLibraryItem oItem = oBase as CDrawObjLibraryItem;

                            // Skips objects that are not library items, are deleted, carry a tag,
                            // or have no library item. Only the remaining items get new outlines.
                            // The objects layer below uses the same filter.
                            if ((null == oItem) || oItem.p_bDeleted || (null != oItem.p_sTag) || (null == oItem.p_oLibraryItem)) {
                                continue;
                            }

                            oItem.p_oLibraryItem.PrepareOutlineItem(false);
                        }
                    }

                    if (null != oObjectsLayer) {
                        foreach (CDrawObjBase oBase in oObjectsLayer.p_liObjects) {
                            CDrawObjLibraryItem oItem = oBase as CDrawObjLibraryItem;

                            if ((null == oItem) || oItem.p_bDeleted || (null != oItem.p_sTag) || (null == oItem.p_oLibraryItem)) {
                                continue;
                            }

                            oItem.p_oLibraryItem.PrepareOutlineItem(false);
                        }
                    }
                }
                
                System.Windows.Forms.MessageBox.Show(ResourceManagerEx.GetString("msg_163"), ResourceManagerEx.GetString("err_001"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex) {
                LogEx.Log(ex.ToString());
                System.Windows.Forms.MessageBox.Show(ResourceManagerEx.GetString("msg_162"), ResourceManagerEx.GetString("err_006"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Cursor.Current = Cursors.Default;
        }

        private void OnBrowseFolder_LibraryObjectsList(object sender, EventArgs e) {
            dlgFolderBrowser.Description = ResourceManagerEx.GetString("msg_117");
            dlgFolderBrowser.SelectedPath = tbFolder_LibraryObjects.Text;

            if (dlgFolderBrowser.ShowDialog() != DialogResult.OK) {
                return;
            }

            if (dlgFolderBrowser.SelectedPath.Length != 0) {
                tbFolder_LibraryObjects.Text = dlgFolderBrowser.SelectedPath;
            }
        }

        private void OnBrowseFolder_LibraryObjects3D(object sender, EventArgs e) {
            dlgFolderBrowser.Description = ResourceManagerEx.GetString("msg_117");
            dlgFolderBrowser.SelectedPath = tbFolder_LibraryObjects3D.Text;

            if (dlgFolderBrowser.ShowDialog() != DialogResult.OK) {
                return;
            }

            if (dlgFolderBrowser.SelectedPath.Length != 0) {
                tbFolder_LibraryObjects3D.Text = dlgFolderBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// Hands the reset to the MainForm instance; this dialog does not refresh lRegistrationInfo
        /// afterwards.
        /// </summary>
        private void OnRegistrationReset(object sender, EventArgs e) {
            MainForm.GetInstance().DoRegistrationReset();            
        }

        /// <summary>
        /// Also delegated to the MainForm instance.
        /// </summary>
        private void OnDemoMode(object sender, EventArgs e) {            
            MainForm.GetInstance().DoDemoMode();            
        }

        /// <summary>
        /// Creates the controls, applies their text and layout from the form's resources, and
        /// connects the button, Load and Closed handlers. The language combo gets exactly two
        /// items, which must stay in the order LoadUserSettings and SaveUserSettings assume for
        /// indexes 0 and 1. The folder boxes are made read-only here.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppSettingsForm));
            this.bHelp = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.tcMenu = new System.Windows.Forms.TabControl();
            this.tpLocalization = new System.Windows.Forms.TabPage();
            this.cbCheckForUpdates = new System.Windows.Forms.CheckBox();
            this.hlUpdates = new MelmeNia.Controls.HeaderLine();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.hlUI_Language = new MelmeNia.Controls.HeaderLine();
            this.cbUserInterface_DrawingOrder = new System.Windows.Forms.CheckBox();
            this.cbUserInterface_ShowSnaps = new System.Windows.Forms.CheckBox();
            this.hlUserInterface = new MelmeNia.Controls.HeaderLine();
            this.cbShowWelcomeScreen = new System.Windows.Forms.CheckBox();
            this.hlLocalization = new MelmeNia.Controls.HeaderLine();
            this.tpUserInterface = new System.Windows.Forms.TabPage();
            this.cpObjectsIntersections = new MelmeNia.Controls.ColorPickerEx();
            this.cpBlue1 = new MelmeNia.Controls.ColorPicker(this.components);
            this.cpBlue2 = new MelmeNia.Controls.ColorPicker(this.components);
            this.cpBlue3 = new MelmeNia.Controls.ColorPicker(this.components);
            this.lColor_ObjectsIntersections = new System.Windows.Forms.Label();
            this.bDefault_ColorScheme = new System.Windows.Forms.Button();
            this.lColor_Background = new System.Windows.Forms.Label();
            this.lColor_SelectedObjects = new System.Windows.Forms.Label();
            this.lColorScheme = new System.Windows.Forms.Label();
            this.cpBackground = new MelmeNia.Controls.ColorPickerEx();
            this.cpRed1 = new MelmeNia.Controls.ColorPicker(this.components);
            this.cpRed2 = new MelmeNia.Controls.ColorPicker(this.components);
            this.cpRed3 = new MelmeNia.Controls.ColorPicker(this.components);
            this.cpSelectedObjects = new MelmeNia.Controls.ColorPickerEx();
            this.cpGreen1 = new MelmeNia.Controls.ColorPicker(this.components);
            this.cpGreen2 = new MelmeNia.Controls.ColorPicker(this.components);
            this.hlColorScheme = new MelmeNia.Controls.HeaderLine();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.pnMultisampling = new System.Windows.Forms.Panel();
            this.rbMultisampling16 = new System.Windows.Forms.RadioButton();
            this.rbMultisampling8 = new System.Windows.Forms.RadioButton();
            this.rbMultisampling6 = new System.Windows.Forms.RadioButton();
            this.rbMultisampling0 = new System.Windows.Forms.RadioButton();
            this.rbMultisampling2 = new System.Windows.Forms.RadioButton();
            this.rbMultisampling4 = new System.Windows.Forms.RadioButton();
            this.hlOpenGL = new MelmeNia.Controls.HeaderLine();
            this.pnSaveImageMode = new System.Windows.Forms.Panel();
            this.rbSaveImageMode_VisibleArea = new System.Windows.Forms.RadioButton();
            this.rbSaveImageMode_AllObjects = new System.Windows.Forms.RadioButton();
            this.hlSaveImage = new MelmeNia.Controls.HeaderLine();
            this.pnTexturesQuality = new System.Windows.Forms.Panel();
            this.rbTexturesQuality_03 = new System.Windows.Forms.RadioButton();
            this.rbTexturesQuality_00 = new System.Windows.Forms.RadioButton();
            this.rbTexturesQuality_01 = new System.Windows.Forms.RadioButton();
            this.rbTexturesQuality_02 = new System.Windows.Forms.RadioButton();
            this.hlGeneral = new MelmeNia.Controls.HeaderLine();
            this.tpDirectories = new System.Windows.Forms.TabPage();
            this.bOpen_ConfigurationFilesFolder = new System.Windows.Forms.Button();
            this.bSpecialFunctions_Outlines = new System.Windows.Forms.Button();
            this.bBackupFiles = new System.Windows.Forms.Button();
            this.bOpen_LibraryJoints = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.bOpen_LibraryObjects3D = new System.Windows.Forms.Button();
            this.bOpen_LibraryObjects = new System.Windows.Forms.Button();
            this.bOpen_LibraryTiles = new System.Windows.Forms.Button();
            this.bBrowse_LibraryObjects3D = new System.Windows.Forms.Button();
            this.lFolder_LibraryObjects3D = new System.Windows.Forms.Label();
            this.tbFolder_LibraryObjects3D = new System.Windows.Forms.TextBox();
            this.bBrowse_LibraryObjects = new System.Windows.Forms.Button();
            this.lFolder_LibraryObjects = new System.Windows.Forms.Label();
            this.tbFolder_LibraryObjects = new System.Windows.Forms.TextBox();
            this.bBrowse_LibraryJoints = new System.Windows.Forms.Button();
            this.bBrowse_LibraryTiles = new System.Windows.Forms.Button();
            this.lFolder_LibraryJoints = new System.Windows.Forms.Label();
            this.tbFolder_LibraryJoints = new System.Windows.Forms.TextBox();
            this.hlDirectories = new MelmeNia.Controls.HeaderLine();
            this.lFolder_LibraryTiles = new System.Windows.Forms.Label();
            this.tbFolder_LibraryTiles = new System.Windows.Forms.TextBox();
            this.tpSpecialFunctions = new System.Windows.Forms.TabPage();
            this.bRegistrationReset = new System.Windows.Forms.Button();
            this.bDemoMode = new System.Windows.Forms.Button();
            this.lRegistrationInfo = new System.Windows.Forms.Label();
            this.lRegistration = new System.Windows.Forms.Label();
            this.dlgFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.tcMenu.SuspendLayout();
            this.tpLocalization.SuspendLayout();
            this.tpUserInterface.SuspendLayout();
            this.cpObjectsIntersections.SuspendLayout();
            this.cpBackground.SuspendLayout();
            this.cpSelectedObjects.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.pnMultisampling.SuspendLayout();
            this.pnSaveImageMode.SuspendLayout();
            this.pnTexturesQuality.SuspendLayout();
            this.tpDirectories.SuspendLayout();
            this.tpSpecialFunctions.SuspendLayout();
            this.SuspendLayout();
            // 
            // bHelp
            // 
            resources.ApplyResources(this.bHelp, "bHelp");
            this.bHelp.Name = "bHelp";
            this.bHelp.Click += new System.EventHandler(this.OnHelp);
            // 
            // bCancel
            // 
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.Name = "bCancel";
            this.bCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // bOK
            // 
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.Name = "bOK";
            this.bOK.Click += new System.EventHandler(this.OnOK);
            // 
            // tcMenu
            // 
            resources.ApplyResources(this.tcMenu, "tcMenu");
            this.tcMenu.Controls.Add(this.tpLocalization);
            this.tcMenu.Controls.Add(this.tpUserInterface);
            this.tcMenu.Controls.Add(this.tpGeneral);
            this.tcMenu.Controls.Add(this.tpDirectories);
            this.tcMenu.Controls.Add(this.tpSpecialFunctions);
            this.tcMenu.Name = "tcMenu";
            this.tcMenu.SelectedIndex = 0;
            // 
            // tpLocalization
            // 
            resources.ApplyResources(this.tpLocalization, "tpLocalization");
            this.tpLocalization.Controls.Add(this.cbCheckForUpdates);
            this.tpLocalization.Controls.Add(this.hlUpdates);
            this.tpLocalization.Controls.Add(this.cbLanguage);
            this.tpLocalization.Controls.Add(this.hlUI_Language);
            this.tpLocalization.Controls.Add(this.cbUserInterface_DrawingOrder);
            this.tpLocalization.Controls.Add(this.cbUserInterface_ShowSnaps);
            this.tpLocalization.Controls.Add(this.hlUserInterface);
            this.tpLocalization.Controls.Add(this.cbShowWelcomeScreen);
            this.tpLocalization.Controls.Add(this.hlLocalization);
            this.tpLocalization.Name = "tpLocalization";
            this.tpLocalization.UseVisualStyleBackColor = true;
            // 
            // cbCheckForUpdates
            // 
            resources.ApplyResources(this.cbCheckForUpdates, "cbCheckForUpdates");
            this.cbCheckForUpdates.Name = "cbCheckForUpdates";
            this.cbCheckForUpdates.UseVisualStyleBackColor = true;
            // 
            // hlUpdates
            // 
            resources.ApplyResources(this.hlUpdates, "hlUpdates");
            this.hlUpdates.Name = "hlUpdates";
            this.hlUpdates.TabStop = false;
            // 
            // cbLanguage
            // 
            resources.ApplyResources(this.cbLanguage, "cbLanguage");
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.Items.AddRange(new object[] {
            resources.GetString("cbLanguage.Items"),
            resources.GetString("cbLanguage.Items1")});
            this.cbLanguage.Name = "cbLanguage";
            // 
            // hlUI_Language
            // 
            resources.ApplyResources(this.hlUI_Language, "hlUI_Language");
            this.hlUI_Language.Name = "hlUI_Language";
            this.hlUI_Language.TabStop = false;
            // 
            // cbUserInterface_DrawingOrder
            // 
            resources.ApplyResources(this.cbUserInterface_DrawingOrder, "cbUserInterface_DrawingOrder");
            this.cbUserInterface_DrawingOrder.Name = "cbUserInterface_DrawingOrder";
            this.cbUserInterface_DrawingOrder.UseVisualStyleBackColor = true;
            // 
            // cbUserInterface_ShowSnaps
            // 
            resources.ApplyResources(this.cbUserInterface_ShowSnaps, "cbUserInterface_ShowSnaps");
            this.cbUserInterface_ShowSnaps.Name = "cbUserInterface_ShowSnaps";
            this.cbUserInterface_ShowSnaps.UseVisualStyleBackColor = true;
            // 
            // hlUserInterface
            // 
            resources.ApplyResources(this.hlUserInterface, "hlUserInterface");
            this.hlUserInterface.Name = "hlUserInterface";
            this.hlUserInterface.TabStop = false;
            // 
            // cbShowWelcomeScreen
            // 
            resources.ApplyResources(this.cbShowWelcomeScreen, "cbShowWelcomeScreen");
            this.cbShowWelcomeScreen.Name = "cbShowWelcomeScreen";
            this.cbShowWelcomeScreen.UseVisualStyleBackColor = true;
            // 
            // hlLocalization
            // 
            resources.ApplyResources(this.hlLocalization, "hlLocalization");
            this.hlLocalization.Name = "hlLocalization";
            this.hlLocalization.TabStop = false;
            // 
            // tpUserInterface
            // 
            resources.ApplyResources(this.tpUserInterface, "tpUserInterface");
            this.tpUserInterface.Controls.Add(this.cpObjectsIntersections);
            this.tpUserInterface.Controls.Add(this.lColor_ObjectsIntersections);
            this.tpUserInterface.Controls.Add(this.bDefault_ColorScheme);
            this.tpUserInterface.Controls.Add(this.lColor_Background);
            this.tpUserInterface.Controls.Add(this.lColor_SelectedObjects);
            this.tpUserInterface.Controls.Add(this.lColorScheme);
            this.tpUserInterface.Controls.Add(this.cpBackground);
            this.tpUserInterface.Controls.Add(this.cpSelectedObjects);
            this.tpUserInterface.Controls.Add(this.hlColorScheme);
            this.tpUserInterface.Name = "tpUserInterface";
            this.tpUserInterface.UseVisualStyleBackColor = true;
            // 
            // cpObjectsIntersections
            // 
            resources.ApplyResources(this.cpObjectsIntersections, "cpObjectsIntersections");
            this.cpObjectsIntersections.Controls.Add(this.cpBlue1);
            this.cpObjectsIntersections.Controls.Add(this.cpBlue2);
            this.cpObjectsIntersections.Controls.Add(this.cpBlue3);
            this.cpObjectsIntersections.Name = "cpObjectsIntersections";
            this.cpObjectsIntersections.p_bColorChanged = false;
            this.cpObjectsIntersections.p_colColor = System.Drawing.Color.White;
            // 
            // cpBlue1
            // 
            resources.ApplyResources(this.cpBlue1, "cpBlue1");
            this.cpBlue1.Color = System.Drawing.Color.White;
            this.cpBlue1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpBlue1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpBlue1.Items.AddRange(new object[] {
            resources.GetString("cpBlue1.Items")});
            this.cpBlue1.Name = "cpBlue1";
            this.cpBlue1.p_bColorChanged = false;
            // 
            // cpBlue2
            // 
            resources.ApplyResources(this.cpBlue2, "cpBlue2");
            this.cpBlue2.Color = System.Drawing.Color.White;
            this.cpBlue2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpBlue2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpBlue2.Items.AddRange(new object[] {
            resources.GetString("cpBlue2.Items")});
            this.cpBlue2.Name = "cpBlue2";
            this.cpBlue2.p_bColorChanged = false;
            // 
            // cpBlue3
            // 
            resources.ApplyResources(this.cpBlue3, "cpBlue3");
            this.cpBlue3.Color = System.Drawing.Color.White;
            this.cpBlue3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpBlue3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpBlue3.Items.AddRange(new object[] {
            resources.GetString("cpBlue3.Items")});
            this.cpBlue3.Name = "cpBlue3";
            this.cpBlue3.p_bColorChanged = false;
            // 
            // lColor_ObjectsIntersections
            // 
            resources.ApplyResources(this.lColor_ObjectsIntersections, "lColor_ObjectsIntersections");
            this.lColor_ObjectsIntersections.Name = "lColor_ObjectsIntersections";
            // 
            // bDefault_ColorScheme
            // 
            resources.ApplyResources(this.bDefault_ColorScheme, "bDefault_ColorScheme");
            this.bDefault_ColorScheme.Name = "bDefault_ColorScheme";
            this.bDefault_ColorScheme.Click += new System.EventHandler(this.OnDefaultColorScheme);
            // 
            // lColor_Background
            // 
            resources.ApplyResources(this.lColor_Background, "lColor_Background");
            this.lColor_Background.Name = "lColor_Background";
            // 
            // lColor_SelectedObjects
            // 
            resources.ApplyResources(this.lColor_SelectedObjects, "lColor_SelectedObjects");
            this.lColor_SelectedObjects.Name = "lColor_SelectedObjects";
            // 
            // lColorScheme
            // 
            resources.ApplyResources(this.lColorScheme, "lColorScheme");
            this.lColorScheme.Name = "lColorScheme";
            // 
            // cpBackground
            // 
            resources.ApplyResources(this.cpBackground, "cpBackground");
            this.cpBackground.Controls.Add(this.cpRed1);
            this.cpBackground.Controls.Add(this.cpRed2);
            this.cpBackground.Controls.Add(this.cpRed3);
            this.cpBackground.Name = "cpBackground";
            this.cpBackground.p_bColorChanged = false;
            this.cpBackground.p_colColor = System.Drawing.Color.White;
            // 
            // cpRed1
            // 
            resources.ApplyResources(this.cpRed1, "cpRed1");
            this.cpRed1.Color = System.Drawing.Color.White;
            this.cpRed1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpRed1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpRed1.Items.AddRange(new object[] {
            resources.GetString("cpRed1.Items")});
            this.cpRed1.Name = "cpRed1";
            this.cpRed1.p_bColorChanged = false;
            // 
            // cpRed2
            // 
            resources.ApplyResources(this.cpRed2, "cpRed2");
            this.cpRed2.Color = System.Drawing.Color.White;
            this.cpRed2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpRed2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpRed2.Items.AddRange(new object[] {
            resources.GetString("cpRed2.Items")});
            this.cpRed2.Name = "cpRed2";
            this.cpRed2.p_bColorChanged = false;
            // 
            // cpRed3
            // 
            resources.ApplyResources(this.cpRed3, "cpRed3");
            this.cpRed3.Color = System.Drawing.Color.White;
            this.cpRed3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpRed3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpRed3.Items.AddRange(new object[] {
            resources.GetString("cpRed3.Items")});
            this.cpRed3.Name = "cpRed3";
            this.cpRed3.p_bColorChanged = false;
            // 
            // cpSelectedObjects
            // 
            resources.ApplyResources(this.cpSelectedObjects, "cpSelectedObjects");
            this.cpSelectedObjects.Controls.Add(this.cpGreen1);
            this.cpSelectedObjects.Controls.Add(this.cpGreen2);
            this.cpSelectedObjects.Name = "cpSelectedObjects";
            this.cpSelectedObjects.p_bColorChanged = false;
            this.cpSelectedObjects.p_colColor = System.Drawing.Color.White;
            // 
            // cpGreen1
            // 
            resources.ApplyResources(this.cpGreen1, "cpGreen1");
            this.cpGreen1.Color = System.Drawing.Color.White;
            this.cpGreen1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpGreen1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpGreen1.Items.AddRange(new object[] {
            resources.GetString("cpGreen1.Items")});
            this.cpGreen1.Name = "cpGreen1";
            this.cpGreen1.p_bColorChanged = false;
            // 
            // cpGreen2
            // 
            resources.ApplyResources(this.cpGreen2, "cpGreen2");
            this.cpGreen2.Color = System.Drawing.Color.White;
            this.cpGreen2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cpGreen2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cpGreen2.Items.AddRange(new object[] {
            resources.GetString("cpGreen2.Items")});
            this.cpGreen2.Name = "cpGreen2";
            this.cpGreen2.p_bColorChanged = false;
            // 
            // hlColorScheme
            // 
            resources.ApplyResources(this.hlColorScheme, "hlColorScheme");
            this.hlColorScheme.Name = "hlColorScheme";
            this.hlColorScheme.TabStop = false;
            // 
            // tpGeneral
            // 
            resources.ApplyResources(this.tpGeneral, "tpGeneral");
            this.tpGeneral.Controls.Add(this.pnMultisampling);
            this.tpGeneral.Controls.Add(this.hlOpenGL);
            this.tpGeneral.Controls.Add(this.pnSaveImageMode);
            this.tpGeneral.Controls.Add(this.hlSaveImage);
            this.tpGeneral.Controls.Add(this.pnTexturesQuality);
            this.tpGeneral.Controls.Add(this.hlGeneral);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // pnMultisampling
            // 
            resources.ApplyResources(this.pnMultisampling, "pnMultisampling");
            this.pnMultisampling.Controls.Add(this.rbMultisampling16);
            this.pnMultisampling.Controls.Add(this.rbMultisampling8);
            this.pnMultisampling.Controls.Add(this.rbMultisampling6);
            this.pnMultisampling.Controls.Add(this.rbMultisampling0);
            this.pnMultisampling.Controls.Add(this.rbMultisampling2);
            this.pnMultisampling.Controls.Add(this.rbMultisampling4);
            this.pnMultisampling.Name = "pnMultisampling";
            // 
            // rbMultisampling16
            // 
            resources.ApplyResources(this.rbMultisampling16, "rbMultisampling16");
            this.rbMultisampling16.Name = "rbMultisampling16";
            this.rbMultisampling16.UseVisualStyleBackColor = true;
            // 
            // rbMultisampling8
            // 
            resources.ApplyResources(this.rbMultisampling8, "rbMultisampling8");
            this.rbMultisampling8.Name = "rbMultisampling8";
            this.rbMultisampling8.UseVisualStyleBackColor = true;
            // 
            // rbMultisampling6
            // 
            resources.ApplyResources(this.rbMultisampling6, "rbMultisampling6");
            this.rbMultisampling6.Name = "rbMultisampling6";
            this.rbMultisampling6.UseVisualStyleBackColor = true;
            // 
            // rbMultisampling0
            // 
            resources.ApplyResources(this.rbMultisampling0, "rbMultisampling0");
            this.rbMultisampling0.Name = "rbMultisampling0";
            this.rbMultisampling0.UseVisualStyleBackColor = true;
            // 
            // rbMultisampling2
            // 
            resources.ApplyResources(this.rbMultisampling2, "rbMultisampling2");
            this.rbMultisampling2.Name = "rbMultisampling2";
            this.rbMultisampling2.UseVisualStyleBackColor = true;
            // 
            // rbMultisampling4
            // 
            resources.ApplyResources(this.rbMultisampling4, "rbMultisampling4");
            this.rbMultisampling4.Name = "rbMultisampling4";
            this.rbMultisampling4.UseVisualStyleBackColor = true;
            // 
            // hlOpenGL
            // 
            resources.ApplyResources(this.hlOpenGL, "hlOpenGL");
            this.hlOpenGL.Name = "hlOpenGL";
            this.hlOpenGL.TabStop = false;
            // 
            // pnSaveImageMode
            // 
            resources.ApplyResources(this.pnSaveImageMode, "pnSaveImageMode");
            this.pnSaveImageMode.Controls.Add(this.rbSaveImageMode_VisibleArea);
            this.pnSaveImageMode.Controls.Add(this.rbSaveImageMode_AllObjects);
            this.pnSaveImageMode.Name = "pnSaveImageMode";
            // 
            // rbSaveImageMode_VisibleArea
            // 
            resources.ApplyResources(this.rbSaveImageMode_VisibleArea, "rbSaveImageMode_VisibleArea");
            this.rbSaveImageMode_VisibleArea.Name = "rbSaveImageMode_VisibleArea";
            this.rbSaveImageMode_VisibleArea.UseVisualStyleBackColor = true;
            // 
            // rbSaveImageMode_AllObjects
            // 
            resources.ApplyResources(this.rbSaveImageMode_AllObjects, "rbSaveImageMode_AllObjects");
            this.rbSaveImageMode_AllObjects.Name = "rbSaveImageMode_AllObjects";
            this.rbSaveImageMode_AllObjects.UseVisualStyleBackColor = true;
            // 
            // hlSaveImage
            // 
            resources.ApplyResources(this.hlSaveImage, "hlSaveImage");
            this.hlSaveImage.Name = "hlSaveImage";
            this.hlSaveImage.TabStop = false;
            // 
            // pnTexturesQuality
            // 
            resources.ApplyResources(this.pnTexturesQuality, "pnTexturesQuality");
            this.pnTexturesQuality.Controls.Add(this.rbTexturesQuality_03);
            this.pnTexturesQuality.Controls.Add(this.rbTexturesQuality_00);
            this.pnTexturesQuality.Controls.Add(this.rbTexturesQuality_01);
            this.pnTexturesQuality.Controls.Add(this.rbTexturesQuality_02);
            this.pnTexturesQuality.Name = "pnTexturesQuality";
            // 
            // rbTexturesQuality_03
            // 
            resources.ApplyResources(this.rbTexturesQuality_03, "rbTexturesQuality_03");
            this.rbTexturesQuality_03.Name = "rbTexturesQuality_03";
            this.rbTexturesQuality_03.UseVisualStyleBackColor = true;
            // 
            // rbTexturesQuality_00
            // 
            resources.ApplyResources(this.rbTexturesQuality_00, "rbTexturesQuality_00");
            this.rbTexturesQuality_00.Name = "rbTexturesQuality_00";
            this.rbTexturesQuality_00.UseVisualStyleBackColor = true;
            // 
            // rbTexturesQuality_01
            // 
            resources.ApplyResources(this.rbTexturesQuality_01, "rbTexturesQuality_01");
            this.rbTexturesQuality_01.Name = "rbTexturesQuality_01";
            this.rbTexturesQuality_01.UseVisualStyleBackColor = true;
            // 
            // rbTexturesQuality_02
            // 
            resources.ApplyResources(this.rbTexturesQuality_02, "rbTexturesQuality_02");
            this.rbTexturesQuality_02.Name = "rbTexturesQuality_02";
            this.rbTexturesQuality_02.UseVisualStyleBackColor = true;
            // 
            // hlGeneral
            // 
            resources.ApplyResources(this.hlGeneral, "hlGeneral");
            this.hlGeneral.Name = "hlGeneral";
            this.hlGeneral.TabStop = false;
            // 
            // tpDirectories
            // 
            resources.ApplyResources(this.tpDirectories, "tpDirectories");
            this.tpDirectories.Controls.Add(this.bOpen_ConfigurationFilesFolder);
            this.tpDirectories.Controls.Add(this.bSpecialFunctions_Outlines);
            this.tpDirectories.Controls.Add(this.bBackupFiles);
            this.tpDirectories.Controls.Add(this.bOpen_LibraryJoints);
            this.tpDirectories.Controls.Add(this.bOpen_LibraryObjects3D);
            this.tpDirectories.Controls.Add(this.bOpen_LibraryObjects);
            this.tpDirectories.Controls.Add(this.bOpen_LibraryTiles);
            this.tpDirectories.Controls.Add(this.bBrowse_LibraryObjects3D);
            this.tpDirectories.Controls.Add(this.lFolder_LibraryObjects3D);
            this.tpDirectories.Controls.Add(this.tbFolder_LibraryObjects3D);
            this.tpDirectories.Controls.Add(this.bBrowse_LibraryObjects);
            this.tpDirectories.Controls.Add(this.lFolder_LibraryObjects);
            this.tpDirectories.Controls.Add(this.tbFolder_LibraryObjects);
            this.tpDirectories.Controls.Add(this.bBrowse_LibraryJoints);
            this.tpDirectories.Controls.Add(this.bBrowse_LibraryTiles);
            this.tpDirectories.Controls.Add(this.lFolder_LibraryJoints);
            this.tpDirectories.Controls.Add(this.tbFolder_LibraryJoints);
            this.tpDirectories.Controls.Add(this.hlDirectories);
            this.tpDirectories.Controls.Add(this.lFolder_LibraryTiles);
            this.tpDirectories.Controls.Add(this.tbFolder_LibraryTiles);
            this.tpDirectories.Name = "tpDirectories";
            this.tpDirectories.UseVisualStyleBackColor = true;
            // 
            // bOpen_ConfigurationFilesFolder
            // 
            resources.ApplyResources(this.bOpen_ConfigurationFilesFolder, "bOpen_ConfigurationFilesFolder");
            this.bOpen_ConfigurationFilesFolder.Name = "bOpen_ConfigurationFilesFolder";
            this.bOpen_ConfigurationFilesFolder.UseVisualStyleBackColor = true;
            this.bOpen_ConfigurationFilesFolder.Click += new System.EventHandler(this.OnOpenFolder_ConfigurationFilesFolder);
            // 
            // bSpecialFunctions_Outlines
            // 
            resources.ApplyResources(this.bSpecialFunctions_Outlines, "bSpecialFunctions_Outlines");
            this.bSpecialFunctions_Outlines.Name = "bSpecialFunctions_Outlines";
            this.bSpecialFunctions_Outlines.UseVisualStyleBackColor = true;
            this.bSpecialFunctions_Outlines.Click += new System.EventHandler(this.OnSpecialFunctions_Outlines);
            // 
            // bBackupFiles
            // 
            resources.ApplyResources(this.bBackupFiles, "bBackupFiles");
            this.bBackupFiles.Name = "bBackupFiles";
            this.bBackupFiles.UseVisualStyleBackColor = true;
            this.bBackupFiles.Click += new System.EventHandler(this.OnBackupFiles);
            // 
            // bOpen_LibraryJoints
            // 
            resources.ApplyResources(this.bOpen_LibraryJoints, "bOpen_LibraryJoints");
            this.bOpen_LibraryJoints.ImageList = this.imageList;
            this.bOpen_LibraryJoints.Name = "bOpen_LibraryJoints";
            this.bOpen_LibraryJoints.UseVisualStyleBackColor = true;
            this.bOpen_LibraryJoints.Click += new System.EventHandler(this.OnOpenFolder_LibraryJoints);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList.Images.SetKeyName(0, "open.bmp");
            // 
            // bOpen_LibraryObjects3D
            // 
            resources.ApplyResources(this.bOpen_LibraryObjects3D, "bOpen_LibraryObjects3D");
            this.bOpen_LibraryObjects3D.ImageList = this.imageList;
            this.bOpen_LibraryObjects3D.Name = "bOpen_LibraryObjects3D";
            this.bOpen_LibraryObjects3D.UseVisualStyleBackColor = true;
            this.bOpen_LibraryObjects3D.Click += new System.EventHandler(this.OnOpenFolder_LibraryObjects3D);
            // 
            // bOpen_LibraryObjects
            // 
            resources.ApplyResources(this.bOpen_LibraryObjects, "bOpen_LibraryObjects");
            this.bOpen_LibraryObjects.ImageList = this.imageList;
            this.bOpen_LibraryObjects.Name = "bOpen_LibraryObjects";
            this.bOpen_LibraryObjects.UseVisualStyleBackColor = true;
            this.bOpen_LibraryObjects.Click += new System.EventHandler(this.OnOpenFolder_LibraryObjects);
            // 
            // bOpen_LibraryTiles
            // 
            resources.ApplyResources(this.bOpen_LibraryTiles, "bOpen_LibraryTiles");
            this.bOpen_LibraryTiles.ImageList = this.imageList;
            this.bOpen_LibraryTiles.Name = "bOpen_LibraryTiles";
            this.bOpen_LibraryTiles.UseVisualStyleBackColor = true;
            this.bOpen_LibraryTiles.Click += new System.EventHandler(this.OnOpenFolder_LibraryTiles);
            // 
            // bBrowse_LibraryObjects3D
            // 
            resources.ApplyResources(this.bBrowse_LibraryObjects3D, "bBrowse_LibraryObjects3D");
            this.bBrowse_LibraryObjects3D.Name = "bBrowse_LibraryObjects3D";
            this.bBrowse_LibraryObjects3D.UseVisualStyleBackColor = true;
            this.bBrowse_LibraryObjects3D.Click += new System.EventHandler(this.OnBrowseFolder_LibraryObjects3D);
            // 
            // lFolder_LibraryObjects3D
            // 
            resources.ApplyResources(this.lFolder_LibraryObjects3D, "lFolder_LibraryObjects3D");
            this.lFolder_LibraryObjects3D.Name = "lFolder_LibraryObjects3D";
            // 
            // tbFolder_LibraryObjects3D
            // 
            resources.ApplyResources(this.tbFolder_LibraryObjects3D, "tbFolder_LibraryObjects3D");
            this.tbFolder_LibraryObjects3D.Name = "tbFolder_LibraryObjects3D";
            this.tbFolder_LibraryObjects3D.ReadOnly = true;
            // 
            // bBrowse_LibraryObjects
            // 
            resources.ApplyResources(this.bBrowse_LibraryObjects, "bBrowse_LibraryObjects");
            this.bBrowse_LibraryObjects.Name = "bBrowse_LibraryObjects";
            this.bBrowse_LibraryObjects.UseVisualStyleBackColor = true;
            this.bBrowse_LibraryObjects.Click += new System.EventHandler(this.OnBrowseFolder_LibraryObjectsList);
            // 
            // lFolder_LibraryObjects
            // 
            resources.ApplyResources(this.lFolder_LibraryObjects, "lFolder_LibraryObjects");
            this.lFolder_LibraryObjects.Name = "lFolder_LibraryObjects";
            // 
            // tbFolder_LibraryObjects
            // 
            resources.ApplyResources(this.tbFolder_LibraryObjects, "tbFolder_LibraryObjects");
            this.tbFolder_LibraryObjects.Name = "tbFolder_LibraryObjects";
            this.tbFolder_LibraryObjects.ReadOnly = true;
            // 
            // bBrowse_LibraryJoints
            // 
            resources.ApplyResources(this.bBrowse_LibraryJoints, "bBrowse_LibraryJoints");
            this.bBrowse_LibraryJoints.Name = "bBrowse_LibraryJoints";
            this.bBrowse_LibraryJoints.UseVisualStyleBackColor = true;
            this.bBrowse_LibraryJoints.Click += new System.EventHandler(this.OnBrowseFolder_LibraryJoints);
            // 
            // bBrowse_LibraryTiles
            // 
            resources.ApplyResources(this.bBrowse_LibraryTiles, "bBrowse_LibraryTiles");
            this.bBrowse_LibraryTiles.Name = "bBrowse_LibraryTiles";
            this.bBrowse_LibraryTiles.UseVisualStyleBackColor = true;
            this.bBrowse_LibraryTiles.Click += new System.EventHandler(this.OnBrowseFolder_LibraryTiles);
            // 
            // lFolder_LibraryJoints
            // 
            resources.ApplyResources(this.lFolder_LibraryJoints, "lFolder_LibraryJoints");
            this.lFolder_LibraryJoints.Name = "lFolder_LibraryJoints";
            // 
            // tbFolder_LibraryJoints
            // 
            resources.ApplyResources(this.tbFolder_LibraryJoints, "tbFolder_LibraryJoints");
            this.tbFolder_LibraryJoints.Name = "tbFolder_LibraryJoints";
            this.tbFolder_LibraryJoints.ReadOnly = true;
            // 
            // hlDirectories
            // 
            resources.ApplyResources(this.hlDirectories, "hlDirectories");
            this.hlDirectories.Name = "hlDirectories";
            this.hlDirectories.TabStop = false;
            // 
            // lFolder_LibraryTiles
            // 
            resources.ApplyResources(this.lFolder_LibraryTiles, "lFolder_LibraryTiles");
            this.lFolder_LibraryTiles.Name = "lFolder_LibraryTiles";
            // 
            // tbFolder_LibraryTiles
            // 
            resources.ApplyResources(this.tbFolder_LibraryTiles, "tbFolder_LibraryTiles");
            this.tbFolder_LibraryTiles.Name = "tbFolder_LibraryTiles";
            this.tbFolder_LibraryTiles.ReadOnly = true;
            // 
            // tpSpecialFunctions
            // 
            resources.ApplyResources(this.tpSpecialFunctions, "tpSpecialFunctions");
            this.tpSpecialFunctions.Controls.Add(this.bRegistrationReset);
            this.tpSpecialFunctions.Controls.Add(this.bDemoMode);
            this.tpSpecialFunctions.Controls.Add(this.lRegistrationInfo);
            this.tpSpecialFunctions.Controls.Add(this.lRegistration);
            this.tpSpecialFunctions.Name = "tpSpecialFunctions";
            this.tpSpecialFunctions.UseVisualStyleBackColor = true;
            // 
            // bRegistrationReset
            // 
            resources.ApplyResources(this.bRegistrationReset, "bRegistrationReset");
            this.bRegistrationReset.Name = "bRegistrationReset";
            this.bRegistrationReset.UseVisualStyleBackColor = true;
            this.bRegistrationReset.Click += new System.EventHandler(this.OnRegistrationReset);
            // 
            // bDemoMode
            // 
            resources.ApplyResources(this.bDemoMode, "bDemoMode");
            this.bDemoMode.Name = "bDemoMode";
            this.bDemoMode.UseVisualStyleBackColor = true;
            this.bDemoMode.Click += new System.EventHandler(this.OnDemoMode);
            // 
            // lRegistrationInfo
            // 
            resources.ApplyResources(this.lRegistrationInfo, "lRegistrationInfo");
            this.lRegistrationInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lRegistrationInfo.Name = "lRegistrationInfo";
            // 
            // lRegistration
            // 
            resources.ApplyResources(this.lRegistration, "lRegistration");
            this.lRegistration.Name = "lRegistration";
            // 
            // dlgFolderBrowser
            // 
            resources.ApplyResources(this.dlgFolderBrowser, "dlgFolderBrowser");
            // 
            // AppSettingsForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tcMenu);
            this.Controls.Add(this.bHelp);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AppSettingsForm";
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.OnBackgroundWork_CloseEventHandler);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tcMenu.ResumeLayout(false);
            this.tpLocalization.ResumeLayout(false);
            this.tpLocalization.PerformLayout();
            this.tpUserInterface.ResumeLayout(false);
            this.cpObjectsIntersections.ResumeLayout(false);
            this.cpBackground.ResumeLayout(false);
            this.cpSelectedObjects.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.pnMultisampling.ResumeLayout(false);
            this.pnSaveImageMode.ResumeLayout(false);
            this.pnTexturesQuality.ResumeLayout(false);
            this.tpDirectories.ResumeLayout(false);
            this.tpDirectories.PerformLayout();
            this.tpSpecialFunctions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
