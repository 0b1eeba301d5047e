/*
 * A dialog that pairs a browser over the 3D object library folders with a 3D preview pane and two
 * toolbars. When the browser reports a new selection, the form loads that file with its object
 * loader, scales it and hands it to the view, then updates which edit commands are enabled. The
 * constructor picks one of two modes: plain browsing with editing, or a read-only choose dialog
 * where Accept closes with OK and the caller reads p_sSelectedObjectPath. Load restores the
 * folder, lighting, background, splitter and view mode from GUI settings, and Closed writes them
 * back. Camera shortcuts are handled in ProcessCmdKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.OpenGL;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
    /// <summary>
    /// Class that represents a form for browsing the application 3D objects library.
    /// </summary>
    public class ObjectBrowserForm : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private ObjectView3D m_obj3DView;
        private ObjectBrowser m_objObjectBrowser;
        private Button button_Cancel;
        private Button button_Help;
        private Button button_Accept;
        private CustomToolStrip customToolStrip_Browser;
        private ToolStripButton toolStripButton_NewItem;
        private ToolStripButton toolStripButton_Delete;
        private ToolStripButton toolStripButton_NewFolder;
        private ToolStripButton toolStripButton_Reload;
        private ToolStripButton toolStripButton_GoBack;
        private ToolStripButton toolStripButton_GoHome;
        private ToolStripDropDownButton toolStripDropDown_Options;
        private ToolStripMenuItem toolStripMenu_TreeView;
        private SplitContainer splitContainer_Main;
        private ContextMenuStrip contextMenuStrip_Browser;
        private ToolStripMenuItem contextMenu_NewObject;
        private ToolStripMenuItem contextMenu_Delete;
        private ToolStripMenuItem contextMenu_NewFolder;
        private CustomToolStrip customToolStrip_View3D;
        private ToolStripButton toolStripButton_Reset;
        private ToolStripSeparator toolStripSeparator_4;
        private ToolStripButton toolStripButton_Screenshot;
        private ToolStripButton toolStripButton_Lighting;
        private ToolStripButton toolStripButton_BackgroundColor;
        private ToolStripButton toolStripButton_ZoomIn;
        private ToolStripButton toolStripButton_ZoomOut;
        private ToolStripButton toolStripButton_RotateLeft;
        private ToolStripButton toolStripButton_RotateRight;
        private ToolStripButton toolStripButton_RotateUp;
        private ToolStripButton toolStripButton_RotateDown;
        private ToolStripSeparator toolStripSeparator_1;
        private ToolStripSeparator toolStripSeparator_3;
        private ToolStripMenuItem contextMenu_ListView;
        private ToolStripSeparator toolStripSeparator_2;
        private StatusStrip statusStrip_Browser;
        private ToolStripStatusLabel toolStripStatusLabel_Folder;
        private ToolStripMenuItem contextMenu_Rename;

        /// <summary>
        /// Set only by the two-argument constructor; it stays false with the parameterless one,
        /// which gives browsing mode. OnLoad, the button updater and the reload handler all branch
        /// on it.
        /// </summary>
        private bool m_bChooseDialogMode;
        /// <summary>
        /// Null unless given to the constructor. When it is non-empty, OnLoad opens its directory
        /// and selects the item whose name matches its file name without extension.
        /// </summary>
        private string m_sInitialObjectPath;

        /// <summary>
        /// A single loader instance, reused for every selection change.
        /// </summary>
        CWavefrontObjLoader m_objObjectLoader = new CWavefrontObjLoader();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ObjectBrowserForm()
        {
            InitializeComponent();

            // Escape goes through the same handler as the Cancel button, so both close with
            // DialogResult.Cancel.
            p_evOnEscapeHandler += new EventHandler(OnEscapePressed);

            // The browser calls this delegate when it needs a name for a new item. The designer
            // sets it to null, so it must be assigned after InitializeComponent.
            m_objObjectBrowser.p_delNewItem =
                new ObjectBrowser.DNewItem(OnControlElementRequested_NewItem);
            // The two handlers run in order on each selection change: first the preview and Accept
            // state, then the edit buttons.
            m_objObjectBrowser.p_evOnSelectedItemChanged +=
                new ObjectBrowser.DSelectedItemChanged((e, m) =>
                {
                    OnSelectedItemChanged(e, m);
                    OnSelectedItemChanged_UpdateButtons(e, m);
                });
            m_objObjectBrowser.p_evOnLibraryReloaded +=
                new ObjectBrowser.DLibraryReloaded((e) =>
                {
                    OnLibraryReloaded(e);
                });
        }

        /// <summary>
        /// Constructor for choose dialog mode.
        /// </summary>
        /// <param name="i_bChooseDialog"> indicates if form is in 'choose dialog' mode
        /// </param>
        /// <param name="i_sObjectPath"> initially selected object </param>
        public ObjectBrowserForm(bool i_bChooseDialog, string i_sObjectPath)
            : this()
        {
            // this() has already built the controls and hooked the events. These fields are set
            // before Load fires, which is where OnLoad reads them.
            m_bChooseDialogMode = i_bChooseDialog;
            m_sInitialObjectPath = i_sObjectPath;

            if (m_bChooseDialogMode)
            {
                // Disable some controls (object changing is no allowed in this mode)
                m_objObjectBrowser.p_bReadOnly = true;
                // Removing the context menu makes New, Delete and Rename unreachable by
                // right-click. The matching toolbar buttons are disabled next.
                m_objObjectBrowser.ContextMenuStrip = null;
                toolStripButton_NewItem.Enabled = false;
                toolStripButton_Delete.Enabled = false;
                toolStripButton_NewFolder.Enabled = false;
            }
            else
            {
                // Set explicitly for browsing mode, even though the designer also sets false.
                m_objObjectBrowser.p_bReadOnly = false;
            }
        }


        #region Properties

        /// <summary>
        /// Gets the path of the selected object.
        /// </summary>
        public string p_sSelectedObjectPath
        {
            // Asks the browser each time; nothing is cached, so the value reflects the selection
            // at the moment of reading.
            get { return m_objObjectBrowser.GetSelectedObjectPath(); }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Gets the current help-page identifier
        /// </summary>
        protected override string GetHelpPage()
        {
            return "MELMENIA|OBJECTBROWSERFORM";
        }

        /// <summary>
        /// Closes all resources used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Processes commands key.
        /// Allows to handle specific pressed keys combinations.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey runs before the focused control handles the key, so these keys move
            // the camera even while the browser has focus. keyData includes modifiers, so for
            // example Shift+Up does not match and falls through. Returning true marks the key as
            // consumed.
            if (keyData == Keys.Up)
            {
                m_obj3DView.RotateUp();
                return true;
            }
            else if (keyData == Keys.Down)
            {
                m_obj3DView.RotateDown();
                return true;
            }
            else if (keyData == Keys.Left)
            {
                m_obj3DView.RotateLeft();
                return true;
            }
            else if (keyData == Keys.Right)
            {
                m_obj3DView.RotateRight();
                return true;
            }
            else if (keyData == Keys.Home)
            {
                m_obj3DView.ResetCamera();
                return true;
            }
            else if (keyData == Keys.PageUp)
            {
                m_obj3DView.ZoomIn();
                return true;
            }
            else if (keyData == Keys.PageDown)
            {
                m_obj3DView.ZoomOut();
                return true;
            }
            else if (keyData == Keys.A)
            {
                // Toggle alpha blending
                BaseView3D.sp_aux_bUseAlpha = !BaseView3D.sp_aux_bUseAlpha;
                // Plain A flips a static flag shared by every BaseView3D instance; this branch
                // requests no redraw.
                return true;
            }
            else if (sm_oAppSettings.p_bDebugMode)
            {
                // These extra toggles are reachable only while the application debug-mode setting
                // is on.
                bool bRedraw = false;
                if (keyData == Keys.D1)
                {
                    // Toggle wireframe mode
                    BaseView3D.sp_aux_bWireframeMode = !BaseView3D.sp_aux_bWireframeMode;
                    bRedraw = true;
                    return true;
                }
                else if (keyData == Keys.D2)
                {
                    // Toogle normal vectors display
                    ObjectView3D.sp_aux_bDisplayNormalVectors =
                        !ObjectView3D.sp_aux_bDisplayNormalVectors;
                    return true;
                }
                if (bRedraw)
                {
                    m_obj3DView.Invalidate();
                }
            }
            // Any other key or key combination goes to the standard processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }


        #region EventHandling

        /// <summary>
        /// Called when the form is loaded to the memory.
        /// </summary>
        private void OnLoad(object i_oSender, EventArgs i_oArgs)
        {
            // Update text depending on the access mode
            if (m_bChooseDialogMode)
            {
                // In choose mode Accept is shown with its resource text and Cancel keeps the
                // cancel meaning. In browsing mode Accept is hidden and Cancel becomes Close.
                button_Accept.Visible = true;
                button_Accept.Text = ResourceManagerEx.GetString("G_MnuSave");
                button_Cancel.Text = ResourceManagerEx.GetString("G_MnuCancel");
            }
            else
            {
                button_Accept.Visible = false;
                button_Cancel.Text = ResourceManagerEx.GetString("G_MnuClose");
            }

            // The library root from application settings becomes the browser's base folder. It is
            // set before the current folder because GoBack and GoHome compare against it.
            string sCurrentObjectFolder = sm_oAppSettings.p_sFolder_LibraryObjects3D;
            // Initialize browser folders
            m_objObjectBrowser.p_sObjectFolder_Base = sCurrentObjectFolder;
            string sObjectFolder = string.Empty;
            // With no initial object, the last folder saved under this form's name is reopened,
            // falling back to the library root. Otherwise the object's directory is used: for
            // "...\Chairs\chair1.obj" the folder is "...\Chairs", and later "chair1" is selected.
            if (CoreUtils.IsEmptyString(m_sInitialObjectPath))
            {
                sObjectFolder = sm_oGUISettings.ReadString(Name,
                    DefGUI.def_sPrefsKeyObject3DFolder, sCurrentObjectFolder);
            }
            else
            {
                sObjectFolder = Path.GetDirectoryName(m_sInitialObjectPath);
            }
            m_objObjectBrowser.p_sObjectFolder = sObjectFolder;

            // Initialize view3d settings
            toolStripButton_Lighting.Checked = sm_oGUISettings.ReadBool(Name,
                DefGUI.def_sPrefsKeyObject3DLighting, true);
            // Lighting defaults to on and the background button defaults to unchecked (black).
            toolStripButton_BackgroundColor.Checked = sm_oGUISettings.ReadBool(Name,
                DefGUI.def_sPrefsKeyObject3DBackgroundColor, false);

            // Setting Checked in code does not raise Click, so the handlers are called directly to
            // push the restored states into the view.
            OnView3D_LightingChanged(i_oSender, i_oArgs);
            OnView3D_BackgroundColorChanged(i_oSender, i_oArgs);

            // Initialize positions
            int nSplitterPosX = sm_oGUISettings.ReadInt(Name,
                DefGUI.def_sPrefsKeyObject3DSplitterPos, -1);
            // -1 means no saved position, and the layout from the resources is kept.
            if (nSplitterPosX != -1)
            {
                splitContainer_Main.SplitterDistance = nSplitterPosX;
            }

            // The view mode is stored as an int and cast back. Details view is the default when
            // nothing is saved.
            m_objObjectBrowser.p_eViewMode = (ObjectBrowser.EViewMode)sm_oGUISettings.ReadInt(Name,
                DefGUI.def_sPrefsKeyObject3DViewMode, (int)ObjectBrowser.EViewMode.eDetails);


            // Select object if provided
            if (!CoreUtils.IsEmptyString(m_sInitialObjectPath))
            {
                // This must follow setting p_sObjectFolder, because the item is looked up by its
                // name without extension in the folder just opened.
                m_objObjectBrowser.SelectObjectItem(Path.GetFileNameWithoutExtension(
                    m_sInitialObjectPath));
            }

            // Apply save-image mode from settings
            if (sm_oAppSettings.p_nSaveImageMode == 0)
            {
                // A setting of 0 sends screenshots to a file; any other value sends them to the
                // clipboard.
                m_obj3DView.p_eSaveImageMode = BaseView3D.ESaveImageMode.FILE;
            }
            else
            {
                m_obj3DView.p_eSaveImageMode = BaseView3D.ESaveImageMode.CLIPBOARD;
            }
        }

        /// <summary>
        /// Called when the form is unloaded from the memory.
        /// </summary>
        private void OnClosed(object i_oSender, EventArgs i_oArgs)
        {
            // Release resources
            m_obj3DView.Dispose();

            // Save form preferences
            sm_oGUISettings.WriteString(Name,
                DefGUI.def_sPrefsKeyObject3DFolder, m_objObjectBrowser.p_sObjectFolder);
            // These writes mirror the keys read in OnLoad, so the next opening restores the same
            // state. After the view is disposed, only toolbar and browser properties are read.
            sm_oGUISettings.WriteBool(Name, DefGUI.def_sPrefsKeyObject3DLighting,
                toolStripButton_Lighting.Checked);
            sm_oGUISettings.WriteBool(Name, DefGUI.def_sPrefsKeyObject3DBackgroundColor,
                toolStripButton_BackgroundColor.Checked);

            // Save control positions
            sm_oGUISettings.WriteInt(Name, DefGUI.def_sPrefsKeyObject3DSplitterPos,
                splitContainer_Main.SplitterDistance);

            // Stored as an int to match the cast in OnLoad.
            sm_oGUISettings.WriteInt(Name, DefGUI.def_sPrefsKeyObject3DViewMode,
                (int)m_objObjectBrowser.p_eViewMode);
        }

        private void OnClick_Accept(object i_oSender, EventArgs i_oArgs)
        {
            // Accept is visible only in choose mode. After the OK result, the caller reads
            // p_sSelectedObjectPath.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnEscapePressed(object i_oSender, EventArgs i_oArgs)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }


        /// <summary>
        /// The current name is pre-filled into the dialog. io_sNewItemName is overwritten with the
        /// dialog's value whatever the result, so the caller must check the returned DialogResult.
        /// </summary>
        private DialogResult OnControlElementRequested_NewItem(string i_sRequestString,
            string i_sSuggestedItemName, ref string io_sNewItemName)
        {
            NewItemForm objForm = new NewItemForm(i_sRequestString,
                 i_sSuggestedItemName, io_sNewItemName);
            DialogResult eResult = objForm.ShowDialog();
            io_sNewItemName = objForm.p_sValue;
            return eResult;
        }

        private void OnSelectedItemChanged(string i_sTargetPath, bool i_bTargetIsFile)
        {
            // A null path (no selection) or a folder selection clears the preview and disables
            // Accept, so OK can only follow a file selection.
            if (i_sTargetPath == null || !i_bTargetIsFile)
            {
                m_obj3DView.SetObjects(null);
                button_Accept.Enabled = false;
                return;
            }

            button_Accept.Enabled = true;

            // Load single object
            Cursor.Current = Cursors.WaitCursor;
            // The load runs synchronously under a wait cursor, and a null result clears the
            // preview.
            CObject3D obj3D = m_objObjectLoader.Load(i_sTargetPath, false);
            if (obj3D == null)
            {
                m_obj3DView.SetObjects(null);
            }
            else
            {
                // The loaded object is scaled with the fixed argument 4 before display, then
                // passed to the view as a one-element list.
                obj3D.ScaleToUnit(4f, false);

                List<CObject3D> lstObjects = new List<CObject3D>();
                lstObjects.Add(obj3D);
                m_obj3DView.SetObjects(lstObjects);
            }
            Cursor.Current = Cursors.Default;
        }

        private void OnSelectedItemChanged_UpdateButtons(string i_sTargetPath,
            bool i_bTargetIsFile)
        {
            // In choose mode the edit controls keep the disabled state set in the constructor.
            if (m_bChooseDialogMode) return;

            // Only the path is checked, so selecting a folder also enables Delete and Rename.
            if (i_sTargetPath == null)
            {
                contextMenu_Delete.Enabled = false;
                toolStripButton_Delete.Enabled = false;
                contextMenu_Rename.Enabled = false;
                return;
            }

            contextMenu_Delete.Enabled = true;
            toolStripButton_Delete.Enabled = true;
            contextMenu_Rename.Enabled = true;
        }

        private void OnLibraryReloaded(bool i_bEditmode)
        {
            // The folder shown is relative to the library root. With root "C:\Lib" and folder
            // "C:\Lib\Chairs\", Replace leaves "\Chairs\", and then trailing characters from
            // Defs.def_arrBackslashChar are trimmed. Replace removes every occurrence of the root
            // text, not only the prefix.
            string sLibraryFolder = m_objObjectBrowser.p_sObjectFolder.Replace(
                sm_oAppSettings.p_sFolder_LibraryObjects3D, string.Empty);
            sLibraryFolder = sLibraryFolder.TrimEnd(Defs.def_arrBackslashChar);
            toolStripStatusLabel_Folder.Text = sLibraryFolder;

            // The status label updates in both modes, and the buttons only in browsing mode.
            if (m_bChooseDialogMode) return;

            if (i_bEditmode)
            {
                contextMenu_NewObject.Enabled = true;
                contextMenu_Delete.Enabled = true;
                contextMenu_NewFolder.Enabled = true;
                toolStripButton_NewItem.Enabled = true;
                toolStripButton_Delete.Enabled = true;
                toolStripButton_NewFolder.Enabled = true;
                toolStripButton_Reload.Enabled = true;
                toolStripButton_GoBack.Enabled = true;
                toolStripButton_GoHome.Enabled = true;

                // Everything is enabled first, then the selection-dependent items are reset as if
                // nothing were selected, which turns Delete back off until a selection arrives.
                OnSelectedItemChanged_UpdateButtons(null, false);
                // Back and Home are enabled only when the current folder differs from the library
                // root.
                toolStripButton_GoBack.Enabled =
                    m_objObjectBrowser.p_sObjectFolder != m_objObjectBrowser.p_sObjectFolder_Base;
                toolStripButton_GoHome.Enabled = toolStripButton_GoBack.Enabled;
            }
            else
            {
                contextMenu_NewObject.Enabled = false;
                contextMenu_Delete.Enabled = false;
                contextMenu_NewFolder.Enabled = false;
                toolStripButton_NewItem.Enabled = false;
                toolStripButton_Delete.Enabled = false;
                toolStripButton_NewFolder.Enabled = false;
                toolStripButton_Reload.Enabled = false;
                toolStripButton_GoBack.Enabled = false;
                toolStripButton_GoHome.Enabled = false;
            }
        }

        private void OnClick_NewObject(object i_oSender, EventArgs i_oArgs)
        {
            // This handler is shared by the toolbar button and the context menu item.
            bool bSomethingDone = m_objObjectBrowser.BrowseAddObject();
        }

        private void OnClick_RemoveObject(object i_oSender, EventArgs i_oArgs)
        {
            bool bSomethingDone = m_objObjectBrowser.RemoveSelectedItem();
        }

        private void OnClick_NewFolder(object i_oSender, EventArgs i_oArgs)
        {
            bool bSomethingDone = m_objObjectBrowser.BrowseCreateFolder();
        }

        private void OnClick_ReloadLibrary(object i_oSender, EventArgs i_oArgs)
        {
            m_objObjectBrowser.ReloadObjects(m_objObjectBrowser.p_sObjectFolder);
        }

        private void OnClick_GoToOneFolderBack(object i_oSender, EventArgs i_oArgs)
        {
            m_objObjectBrowser.GoToParentFolder();
        }

        private void OnClick_GoToBaseFolder(object i_oSender, EventArgs i_oArgs)
        {
            // Assigning the base folder to p_sObjectFolder is how the browser is sent back to the
            // library root.
            m_objObjectBrowser.p_sObjectFolder = m_objObjectBrowser.p_sObjectFolder_Base;
        }

        private void OnClick_RenameObject(object i_oSender, EventArgs i_oArgs)
        {
            bool bSomethingDone = m_objObjectBrowser.RenameSelectedItem();
        }

        private void OnClick_ObjectBrowserOptions_Opening(object i_oSender, EventArgs i_oArgs)
        {
            // When the drop-down opens, the check marks are synced with the browser's current
            // mode. The "tree view" item corresponds to eDetails.
            bool bListView = m_objObjectBrowser.p_eViewMode ==
                ObjectBrowser.EViewMode.eList;
            bool bTreeView = m_objObjectBrowser.p_eViewMode ==
                ObjectBrowser.EViewMode.eDetails;

            contextMenu_ListView.Checked = bListView;
            toolStripMenu_TreeView.Checked = bTreeView;
        }

        private void OnClick_Menu_ListView(object i_oSender, EventArgs i_oArgs)
        {
            // The mode is assigned only when it differs, so choosing the current mode again leaves
            // the browser untouched.
            if (m_objObjectBrowser.p_eViewMode != ObjectBrowser.EViewMode.eList)
            {
                m_objObjectBrowser.p_eViewMode = ObjectBrowser.EViewMode.eList;
            }
        }

        private void OnClick_Menu_TreeView(object i_oSender, EventArgs i_oArgs)
        {
            if (m_objObjectBrowser.p_eViewMode != ObjectBrowser.EViewMode.eDetails)
            {
                m_objObjectBrowser.p_eViewMode = ObjectBrowser.EViewMode.eDetails;
            }
        }

        private void OnView3D_LightingChanged(object i_oSender, EventArgs i_oArgs)
        {
            // CheckOnClick toggles Checked before Click is raised, so Checked already holds the
            // new state here.
            m_obj3DView.SetLightning(toolStripButton_Lighting.Checked);
        }

        private void OnView3D_BackgroundColorChanged(object i_oSender, EventArgs i_oArgs)
        {
            // Checked gives a white background and unchecked gives black.
            if (toolStripButton_BackgroundColor.Checked)
            {
                m_obj3DView.SetBackgroundColor(System.Drawing.Color.White);
            }
            else
            {
                m_obj3DView.SetBackgroundColor(System.Drawing.Color.Black);
            }
        }

        private void OnView3D_Reset(object i_oSender, EventArgs i_oArgs)
        {
            m_obj3DView.ResetCamera();
        }

        private void OnView3D_ZoomIn(object i_oSender, EventArgs i_oArgs)
        {
            m_obj3DView.ZoomIn();
        }

        private void OnView3D_SaveScreenshot(object i_oSender, EventArgs i_oArgs)
        {
            // The screenshot goes to the file or clipboard destination chosen in OnLoad through
            // p_eSaveImageMode.
            m_obj3DView.SaveScreenshot(null);
        }

        #endregion // EventHandling

        #endregion // Methods


        #region Windows Form Designer generated code

        /// <summary>
        /// Builds every control, applies layout and text from the form's resources, and wires all
        /// Click handlers, some as inline lambdas straight to the view. The constructor must call
        /// this before touching any control field.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(ObjectBrowserForm));
            splitContainer_Main = new SplitContainer();
            m_objObjectBrowser = new ObjectBrowser();
            contextMenuStrip_Browser = new ContextMenuStrip(components);
            contextMenu_NewObject = new ToolStripMenuItem();
            contextMenu_Delete = new ToolStripMenuItem();
            contextMenu_NewFolder = new ToolStripMenuItem();
            contextMenu_Rename = new ToolStripMenuItem();
            statusStrip_Browser = new StatusStrip();
            toolStripStatusLabel_Folder = new ToolStripStatusLabel();
            customToolStrip_Browser = new CustomToolStrip();
            toolStripButton_NewItem = new ToolStripButton();
            toolStripButton_Delete = new ToolStripButton();
            toolStripButton_NewFolder = new ToolStripButton();
            toolStripButton_Reload = new ToolStripButton();
            toolStripButton_GoHome = new ToolStripButton();
            toolStripButton_GoBack = new ToolStripButton();
            toolStripDropDown_Options = new ToolStripDropDownButton();
            contextMenu_ListView = new ToolStripMenuItem();
            toolStripMenu_TreeView = new ToolStripMenuItem();
            m_obj3DView = new ObjectView3D();
            customToolStrip_View3D = new CustomToolStrip();
            toolStripButton_Lighting = new ToolStripButton();
            toolStripButton_BackgroundColor = new ToolStripButton();
            toolStripSeparator_1 = new ToolStripSeparator();
            toolStripButton_Reset = new ToolStripButton();
            toolStripSeparator_2 = new ToolStripSeparator();
            toolStripButton_ZoomIn = new ToolStripButton();
            toolStripButton_ZoomOut = new ToolStripButton();
            toolStripSeparator_3 = new ToolStripSeparator();
            toolStripButton_RotateLeft = new ToolStripButton();
            toolStripButton_RotateRight = new ToolStripButton();
            toolStripButton_RotateUp = new ToolStripButton();
            toolStripButton_RotateDown = new ToolStripButton();
            toolStripSeparator_4 = new ToolStripSeparator();
            toolStripButton_Screenshot = new ToolStripButton();
            button_Help = new Button();
            button_Cancel = new Button();
            button_Accept = new Button();
            splitContainer_Main.Panel1.SuspendLayout();
            splitContainer_Main.Panel2.SuspendLayout();
            splitContainer_Main.SuspendLayout();
            contextMenuStrip_Browser.SuspendLayout();
            statusStrip_Browser.SuspendLayout();
            customToolStrip_Browser.SuspendLayout();
            customToolStrip_View3D.SuspendLayout();
            SuspendLayout();
            //
            // splitContainer_Main
            //
            resources.ApplyResources(splitContainer_Main, "splitContainer_Main");
            splitContainer_Main.FixedPanel = FixedPanel.Panel1;
            splitContainer_Main.Name = "splitContainer_Main";
            //
            // splitContainer_Main.Panel1
            //
            resources.ApplyResources(splitContainer_Main.Panel1, "splitContainer_Main.Panel1");
            splitContainer_Main.Panel1.Controls.Add(m_objObjectBrowser);
            splitContainer_Main.Panel1.Controls.Add(statusStrip_Browser);
            splitContainer_Main.Panel1.Controls.Add(customToolStrip_Browser);
            //
            // splitContainer_Main.Panel2
            //
            resources.ApplyResources(splitContainer_Main.Panel2, "splitContainer_Main.Panel2");
            splitContainer_Main.Panel2.Controls.Add(m_obj3DView);
            splitContainer_Main.Panel2.Controls.Add(customToolStrip_View3D);
            //
            // m_objObjectBrowser
            //
            resources.ApplyResources(m_objObjectBrowser, "m_objObjectBrowser");
            m_objObjectBrowser.ContextMenuStrip = contextMenuStrip_Browser;
            m_objObjectBrowser.Name = "m_objObjectBrowser";
            m_objObjectBrowser.p_bReadOnly = false;
            m_objObjectBrowser.p_delNewItem = null;
            //
            // contextMenuStrip_Browser
            //
            resources.ApplyResources(contextMenuStrip_Browser, "contextMenuStrip_Browser");
            contextMenuStrip_Browser.Items.AddRange(new ToolStripItem[] {
                contextMenu_NewObject,
                contextMenu_Delete,
                contextMenu_NewFolder,
                contextMenu_Rename});
            contextMenuStrip_Browser.Name = "contextMenuStrip_Browser";
            //
            // contextMenu_NewObject
            //
            resources.ApplyResources(contextMenu_NewObject, "contextMenu_NewObject");
            contextMenu_NewObject.Name = "contextMenu_NewObject";
            contextMenu_NewObject.Click += new EventHandler(OnClick_NewObject);
            //
            // contextMenu_Delete
            //
            resources.ApplyResources(contextMenu_Delete, "contextMenu_Delete");
            contextMenu_Delete.Name = "contextMenu_Delete";
            contextMenu_Delete.Click += new EventHandler(OnClick_RemoveObject);
            //
            // contextMenu_NewFolder
            //
            resources.ApplyResources(contextMenu_NewFolder, "contextMenu_NewFolder");
            contextMenu_NewFolder.Name = "contextMenu_NewFolder";
            contextMenu_NewFolder.Click += new EventHandler(OnClick_NewFolder);
            //
            // contextMenu_Rename
            //
            resources.ApplyResources(contextMenu_Rename, "contextMenu_Rename");
            contextMenu_Rename.Name = "contextMenu_Rename";
            contextMenu_Rename.Click += new EventHandler(OnClick_RenameObject);
            //
            // statusStrip_Browser
            //
            resources.ApplyResources(statusStrip_Browser, "statusStrip_Browser");
            statusStrip_Browser.Items.AddRange(new ToolStripItem[] {
                toolStripStatusLabel_Folder});
            statusStrip_Browser.Name = "statusStrip_Browser";
            statusStrip_Browser.RenderMode = ToolStripRenderMode.Professional;
            statusStrip_Browser.SizingGrip = false;
            //
            // toolStripStatusLabel_Folder
            //
            resources.ApplyResources(toolStripStatusLabel_Folder, "toolStripStatusLabel_Folder");
            toolStripStatusLabel_Folder.Name = "toolStripStatusLabel_Folder";
            //
            // customToolStrip_Browser
            //
            resources.ApplyResources(customToolStrip_Browser, "customToolStrip_Browser");
            customToolStrip_Browser.GripStyle = ToolStripGripStyle.Hidden;
            customToolStrip_Browser.Items.AddRange(new ToolStripItem[] {
                toolStripButton_NewItem,
                toolStripButton_Delete,
                toolStripButton_NewFolder,
                toolStripButton_Reload,
                toolStripButton_GoHome,
                toolStripButton_GoBack,
                toolStripDropDown_Options});
            customToolStrip_Browser.Name = "customToolStrip_Browser";
            //
            // toolStripButton_NewItem
            //
            resources.ApplyResources(toolStripButton_NewItem, "toolStripButton_NewItem");
            toolStripButton_NewItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_NewItem.Name = "toolStripButton_NewItem";
            toolStripButton_NewItem.Click += new EventHandler(OnClick_NewObject);
            //
            // toolStripButton_Delete
            //
            resources.ApplyResources(toolStripButton_Delete, "toolStripButton_Delete");
            toolStripButton_Delete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_Delete.Name = "toolStripButton_Delete";
            toolStripButton_Delete.Click += new EventHandler(OnClick_RemoveObject);
            //
            // toolStripButton_NewFolder
            //
            resources.ApplyResources(toolStripButton_NewFolder, "toolStripButton_NewFolder");
            toolStripButton_NewFolder.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_NewFolder.Name = "toolStripButton_NewFolder";
            toolStripButton_NewFolder.Click += new EventHandler(OnClick_NewFolder);
            //
            // toolStripButton_Reload
            //
            resources.ApplyResources(toolStripButton_Reload, "toolStripButton_Reload");
            toolStripButton_Reload.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_Reload.Name = "toolStripButton_Reload";
            toolStripButton_Reload.Click += new EventHandler(OnClick_ReloadLibrary);
            //
            // toolStripButton_GoHome
            //
            resources.ApplyResources(toolStripButton_GoHome, "toolStripButton_GoHome");
            toolStripButton_GoHome.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_GoHome.Name = "toolStripButton_GoHome";
            toolStripButton_GoHome.Click += new EventHandler(OnClick_GoToBaseFolder);
            //
            // toolStripButton_GoBack
            //
            resources.ApplyResources(toolStripButton_GoBack, "toolStripButton_GoBack");
            toolStripButton_GoBack.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_GoBack.Name = "toolStripButton_GoBack";
            toolStripButton_GoBack.Click += new EventHandler(OnClick_GoToOneFolderBack);
            //
            // toolStripDropDown_Options
            //
            toolStripDropDown_Options.Alignment = ToolStripItemAlignment.Right;
            resources.ApplyResources(toolStripDropDown_Options, "toolStripDropDown_Options");
            toolStripDropDown_Options.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripDropDown_Options.DropDownItems.AddRange(new ToolStripItem[] {
                contextMenu_ListView,
                toolStripMenu_TreeView});
            toolStripDropDown_Options.Name = "toolStripDropDown_Options";
            toolStripDropDown_Options.DropDownOpening +=
                new EventHandler(OnClick_ObjectBrowserOptions_Opening);
            //
            // contextMenu_ListView
            //
            resources.ApplyResources(contextMenu_ListView, "contextMenu_ListView");
            contextMenu_ListView.Name = "contextMenu_ListView";
            contextMenu_ListView.Click += new EventHandler(OnClick_Menu_ListView);
            //
            // toolStripMenu_TreeView
            //
            resources.ApplyResources(toolStripMenu_TreeView, "toolStripMenu_TreeView");
            toolStripMenu_TreeView.Name = "toolStripMenu_TreeView";
            toolStripMenu_TreeView.Click += new EventHandler(OnClick_Menu_TreeView);
            //
            // m_obj3DView
            //
            resources.ApplyResources(m_obj3DView, "m_obj3DView");
            m_obj3DView.Name = "m_obj3DView";
            //
            // customToolStrip_View3D
            //
            resources.ApplyResources(customToolStrip_View3D, "customToolStrip_View3D");
            customToolStrip_View3D.GripStyle = ToolStripGripStyle.Hidden;
            customToolStrip_View3D.Items.AddRange(new ToolStripItem[] {
                toolStripButton_Lighting,
                toolStripButton_BackgroundColor,
                toolStripSeparator_1,
                toolStripButton_Reset,
                toolStripSeparator_2,
                toolStripButton_ZoomIn,
                toolStripButton_ZoomOut,
                toolStripSeparator_3,
                toolStripButton_RotateLeft,
                toolStripButton_RotateRight,
                toolStripButton_RotateUp,
                toolStripButton_RotateDown,
                toolStripSeparator_4,
                toolStripButton_Screenshot});
            customToolStrip_View3D.Name = "customToolStrip_View3D";
            //
            // toolStripButton_Lighting
            //
            resources.ApplyResources(toolStripButton_Lighting, "toolStripButton_Lighting");
            toolStripButton_Lighting.CheckOnClick = true;
            toolStripButton_Lighting.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_Lighting.Name = "toolStripButton_Lighting";
            toolStripButton_Lighting.Click += new EventHandler(OnView3D_LightingChanged);
            //
            // toolStripButton_BackgroundColor
            //
            resources.ApplyResources(toolStripButton_BackgroundColor, "toolStripButton_BackgroundColor");
            toolStripButton_BackgroundColor.CheckOnClick = true;
            toolStripButton_BackgroundColor.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_BackgroundColor.Name = "toolStripButton_BackgroundColor";
            toolStripButton_BackgroundColor.Click += new EventHandler(OnView3D_BackgroundColorChanged);
            //
            // toolStripSeparator_1
            //
            resources.ApplyResources(toolStripSeparator_1, "toolStripSeparator_1");
            toolStripSeparator_1.Name = "toolStripSeparator_1";
            //
            // toolStripButton_Reset
            //
            resources.ApplyResources(toolStripButton_Reset, "toolStripButton_Reset");
            toolStripButton_Reset.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_Reset.Name = "toolStripButton_Reset";
            toolStripButton_Reset.Click += new EventHandler(OnView3D_Reset);
            //
            // toolStripSeparator_2
            //
            resources.ApplyResources(toolStripSeparator_2, "toolStripSeparator_2");
            toolStripSeparator_2.Name = "toolStripSeparator_2";
            //
            // toolStripButton_ZoomIn
            //
            resources.ApplyResources(toolStripButton_ZoomIn, "toolStripButton_ZoomIn");
            toolStripButton_ZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_ZoomIn.Name = "toolStripButton_ZoomIn";
            toolStripButton_ZoomIn.Click += new EventHandler(OnView3D_ZoomIn);
            //
            // toolStripButton_ZoomOut
            //
            resources.ApplyResources(toolStripButton_ZoomOut, "toolStripButton_ZoomOut");
            toolStripButton_ZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_ZoomOut.Name = "toolStripButton_ZoomOut";
            toolStripButton_ZoomOut.Click += new EventHandler((s, e) => m_obj3DView.ZoomOut());
            //
            // toolStripSeparator_3
            //
            resources.ApplyResources(toolStripSeparator_3, "toolStripSeparator_3");
            toolStripSeparator_3.Name = "toolStripSeparator_3";
            //
            // toolStripButton_RotateLeft
            //
            resources.ApplyResources(toolStripButton_RotateLeft, "toolStripButton_RotateLeft");
            toolStripButton_RotateLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_RotateLeft.Name = "toolStripButton_RotateLeft";
            toolStripButton_RotateLeft.Click += new EventHandler((s, e) => m_obj3DView.RotateLeft());
            //
            // toolStripButton_RotateRight
            //
            resources.ApplyResources(toolStripButton_RotateRight, "toolStripButton_RotateRight");
            toolStripButton_RotateRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_RotateRight.Name = "toolStripButton_RotateRight";
            toolStripButton_RotateRight.Click += new EventHandler((s, e) => m_obj3DView.RotateRight());
            //
            // toolStripButton_RotateUp
            //
            resources.ApplyResources(toolStripButton_RotateUp, "toolStripButton_RotateUp");
            toolStripButton_RotateUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_RotateUp.Name = "toolStripButton_RotateUp";
            toolStripButton_RotateUp.Click += new EventHandler((s, e) => m_obj3DView.RotateUp());
            //
            // toolStripButton_RotateDown
            //
            resources.ApplyResources(toolStripButton_RotateDown, "toolStripButton_RotateDown");
            toolStripButton_RotateDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_RotateDown.Name = "toolStripButton_RotateDown";
            toolStripButton_RotateDown.Click += new EventHandler((s, e) => m_obj3DView.RotateDown());
            //
            // toolStripSeparator_4
            //
            resources.ApplyResources(toolStripSeparator_4, "toolStripSeparator_4");
            toolStripSeparator_4.Name = "toolStripSeparator_4";
            //
            // toolStripButton_Screenshot
            //
            resources.ApplyResources(toolStripButton_Screenshot, "toolStripButton_Screenshot");
            toolStripButton_Screenshot.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton_Screenshot.Name = "toolStripButton_Screenshot";
            toolStripButton_Screenshot.Click += new EventHandler(OnView3D_SaveScreenshot);
            //
            // button_Help
            //
            resources.ApplyResources(button_Help, "button_Help");
            button_Help.DialogResult = DialogResult.None;
            button_Help.Name = "button_Help";
            button_Help.Click += new EventHandler((s, e) => ShowHelp());
            //
            // button_Cancel
            //
            resources.ApplyResources(button_Cancel, "button_Cancel");
            button_Cancel.Name = "button_Cancel";
            button_Cancel.Click += new EventHandler(OnEscapePressed);
            //
            // button_Accept
            //
            resources.ApplyResources(button_Accept, "button_Accept");
            button_Accept.Name = "button_Accept";
            button_Accept.Click += new EventHandler(OnClick_Accept);
            //
            // ObjectBrowserForm
            //
            resources.ApplyResources(this, "$this");
            Controls.Add(splitContainer_Main);
            Controls.Add(button_Accept);
            Controls.Add(button_Cancel);
            Controls.Add(button_Help);
            Icon = null;
            MinimizeBox = false;
            Name = "ObjectBrowserForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += new EventHandler(OnLoad);
            Closed += new EventHandler(OnClosed);
            splitContainer_Main.Panel1.ResumeLayout(false);
            splitContainer_Main.Panel1.PerformLayout();
            splitContainer_Main.Panel2.ResumeLayout(false);
            splitContainer_Main.Panel2.PerformLayout();
            splitContainer_Main.ResumeLayout(false);
            contextMenuStrip_Browser.ResumeLayout(false);
            statusStrip_Browser.ResumeLayout(false);
            statusStrip_Browser.PerformLayout();
            customToolStrip_Browser.ResumeLayout(false);
            customToolStrip_Browser.PerformLayout();
            customToolStrip_View3D.ResumeLayout(false);
            customToolStrip_View3D.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

    }

}
