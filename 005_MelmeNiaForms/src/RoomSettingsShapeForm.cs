/*
 * Hosts a dialog for editing a room's outline: the floor polygon, and the outline of any single
 * wall picked from it, drawn and edited in a RoomView control. The constructor clones the passed
 * room settings so every edit lands on the copy, and only On_Ok copies the copy's floor vertex
 * list back onto the original; Cancel or Escape leave it untouched. SetEditMode switches among
 * Floor, Wall and View modes, storing the view's vertices into the copy when leaving an edit mode
 * and loading the next plane into the view. In View mode a selection in the floor plan picks the
 * wall to edit, and the view calls back into CreateVertex and UpdateEdgesLabels to make vertices
 * of the right kind and to number edge labels. Display options are read from the GUI settings on
 * load and written back on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Components;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
    /// <summary>
    /// Summary description for RoomSettingsForm_Shape.
    /// </summary>
    public partial class RoomSettingsShapeForm : global::MelmeNia.Forms.BaseForm
    {
        /// <summary>
        /// Resource label used as the prefix of auto-numbered floor edge labels in
        /// UpdateEdgesLabels; filled by the static constructor.
        /// </summary>
        private static readonly string sm_sFloorLabel = string.Empty;
        /// <summary>
        /// Resource label passed to the view as the shape label whenever the floor plan is loaded.
        /// </summary>
        private static readonly string sm_sShapeLabel = string.Empty;

        /// <summary>
        /// Runs once per type before first use, so both labels are looked up a single time and
        /// shared by every instance of the dialog.
        /// </summary>
        static RoomSettingsShapeForm()
        {
            sm_sFloorLabel = ResourceManagerEx.GetString("L.Floor");
            sm_sShapeLabel = ResourceManagerEx.GetString("L.Color.WindowText");
        }


        /// <summary>
        /// Gives the base form the help page name for this dialog.
        /// </summary>
        protected override string GetHelpPage()
        {
            return "Creating_And_Editing_A_Room.html";
        }

        #region Fields

        private System.ComponentModel.IContainer components;
        private Button m_oButton_Ok;
        private Button m_oButton_Cancel;
        private Button m_oButton_Undo;
        private Button m_oButton_Help;
        private CheckBox    m_oCheckBox_Vertices;
        private CheckBox    m_oCheckBox_Labels;
        private CheckBox    m_oCheckBox_Dimensions;
        private Button      m_oButton_Down;
        private RoomView m_oRoomView;
        private Button      m_oButton_Left;
        private Button      m_oButton_Up;
        private Button      m_oButton_Right;
        private RadioButton m_oRadioButton_1mm;
        private RadioButton m_oRadioButton_10mm;
        private ImageList m_oImageList_Move;
        private CheckBox m_oCheckBox_SmallVertices;
        private CheckBox m_oCheckBox_Edit;
        private ImageList m_oImageList_Edit;
        private RadioButton m_oRadioButton_100percent;
        private RadioButton m_oRadioButton_50percent;
        private RadioButton m_oRadioButton_25percent;
        private Panel m_oPanel_ScaleButtons;
        private ImageList m_oImageList_Scale;
        private Panel m_oPanel_View;
        private CheckBox m_oCheckBox_DrawingBackground;
        private Button m_oCheckBox_LoadImage;
        private ImageList m_oImageList_Misc;
        private OpenFileDialog m_oOpenFileDialog;

        /// <summary>
        /// Room settings passed in by the caller; only its floor vertex list is replaced, and only
        /// in On_Ok.
        /// </summary>
        private CRoomSettings     m_oRoomSettings;
        /// <summary>
        /// Working copy that all edits go into; the view's vertices are stored here when leaving an
        /// edit mode, and Undo resets shapes here.
        /// </summary>
        private CRoomSettings     m_oRoomSettings_Source;
        /// <summary>
        /// Current mode; starts at Floor, matching the SetEditMode call in the constructor.
        /// </summary>
        private EMode             m_eMode    = EMode.Floor;
        /// <summary>
        /// Edit mode to return to when leaving View mode through the edit checkbox.
        /// </summary>
        private EMode             m_eModePrevious    = EMode.Floor;
        /// <summary>
        /// Scale multiplier applied to the view panel size by UpdateScale; the code only ever sets
        /// 1, 2 or 4.
        /// </summary>
        private int               m_iViewModeIndex = 1;
        /// <summary>
        /// Vertex that the move buttons and arrow keys nudge; null keeps the move buttons disabled.
        /// </summary>
        private IRoomVertex       m_oSelectedVertex = null;
        /// <summary>
        /// Floor vertex of the working copy whose wall outline is edited in Wall mode; set from a
        /// View-mode selection.
        /// </summary>
        private CFloorVertex      m_oSelectedWall = null;

        #endregion

        #region Class Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RoomSettingsShapeForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Routes the base form's Escape handling to On_Cancel, so Escape discards edits just
            // like the Cancel button.
            p_evOnEscapeHandler += new EventHandler(On_Cancel);

            // set open file dialog title and filter
            m_oOpenFileDialog.Title = ResourceManagerEx.GetString("Title.OpenBackgroundImage");
            m_oOpenFileDialog.Filter = ResourceManagerEx.GetString("OldPictureFiles");
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i_oRoomSettings"></param>
        public RoomSettingsShapeForm(CRoomSettings i_oRoomSettings)
            : this()
        {
            // Keeps the caller's object so On_Ok can hand back the edited floor vertices.
            m_oRoomSettings = i_oRoomSettings;
            // Editing works on a clone so that cancelling needs no rollback: the caller's settings
            // stay as they were unless On_Ok runs.
            m_oRoomSettings_Source = m_oRoomSettings.CloneRoomSettings();

            // The view asks the form to build new vertices, so it gets CFloorVertex objects in
            // Floor mode and CWallVertex objects in Wall mode.
            m_oRoomView.p_delCreateVertex = new RoomView.DCreateVertex(CreateVertex);
            m_oRoomView.p_delUpdateEdgesLabels = new RoomView.DUpdateEdgesLabels(UpdateEdgesLabels);

            // Starts in Floor edit mode, loading the clone's floor polygon into the view.
            SetEditMode(EMode.Floor);
        }

        #endregion

        /// <summary>
        /// dispose()
        /// 
        /// disposed uics und used resources
        ///
        /// PARAMETERS
        /// -bool
        ///		-disposing describes, wether managed resources should be disposed
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard dispose pattern: designer components are released only on explicit
            // disposal, not from a finalizer.
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Handles arrow keys and Delete here, before the focused control sees them, so arrows
        /// nudge the selected vertex instead of moving focus or changing a radio button. Returning
        /// true marks the key as consumed.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each arrow clicks the matching move button, reusing its handler and the step size
            // chosen by the radio buttons.
            if(keyData == Keys.Up)
            {
                m_oButton_Up.PerformClick();
                return true;
            }
            else if(keyData == Keys.Down)
            {
                m_oButton_Down.PerformClick();
                return true;
            }
            else if(keyData == Keys.Left)
            {
                m_oButton_Left.PerformClick();
                return true;
            }
            else if(keyData == Keys.Right)
            {
                m_oButton_Right.PerformClick();
                return true;
            }
            else if (keyData == Keys.Delete)
            {
                // Delete is passed to the view, which removes whatever vertex it has selected.
                m_oRoomView.RemoveSelectedVertex();
                return true;
            }

            // Any other key keeps the default processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }


        #region GUI Event Handlers


        /// <summary>
        /// member function On_Load(..)		
        /// </summary>
        private void On_Load(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            //
            // load settings
            //
            // floor/wall
            m_oCheckBox_Labels.Checked = ((CConfigSettings)
                sm_oGUISettings).ReadBool(this.Name, "CheckBox.Visible_Vertices", true);

            // Restores display options from the GUI settings with the defaults shown, then sets
            // the scale and hooks selection changes. Each setting is read under the same key that
            // BaseForm_Closed writes for that control, so the two methods must be changed
            // together.
            m_oCheckBox_Dimensions.Checked = ((CConfigSettings)
                sm_oGUISettings).ReadBool(this.Name, "CheckBox.Visible_Dimensions", true);

            m_oCheckBox_Vertices.Checked = ((CConfigSettings)
                sm_oGUISettings).ReadBool(this.Name, "CheckBox.Visible_Labels", true);

            // small vertices
            m_oCheckBox_SmallVertices.Checked = ((CConfigSettings)
                sm_oGUISettings).ReadBool(this.Name, "CheckBox.SmallVertices", false);

            // background image
            string sPath = ((CConfigSettings)
                sm_oGUISettings).ReadString(this.Name, "BackgroundImage", string.Empty);

            // The stored image path is used only if the view loads it; otherwise the background
            // checkbox keeps its unchecked state.
            if (m_oRoomView.SetBackgroundImage(sPath))
            {
                m_oCheckBox_DrawingBackground.Checked = ((CConfigSettings)
                    sm_oGUISettings).ReadBool(this.Name, "CheckBox.Visible_Image", false);
            }

            // 1mm/10mm move
            m_oRadioButton_1mm.Checked = ((CConfigSettings)
                sm_oGUISettings).ReadBool(this.Name, "RadioButton.Move_1mm", true);

            // The two step radio buttons have no handlers of their own, so the pair is set
            // explicitly; MoveVertex reads only the 1 mm button.
            m_oRadioButton_10mm.Checked = !m_oRadioButton_1mm.Checked;

            // scale mode
            int iMode = ((CConfigSettings)
                sm_oGUISettings).ReadInt(this.Name, "View.ModeIndex", 1);

            // Only 2 and 4 are taken as stored; any other value falls back to factor 1 with its
            // radio button checked.
            if (iMode == 2)
            {
                m_iViewModeIndex = 2;
                m_oRadioButton_50percent.Checked = true;
            }
            else if (iMode == 4)
            {
                m_iViewModeIndex = 4;
                m_oRadioButton_25percent.Checked = true;
            }
            else
            {
                m_iViewModeIndex = 1;
                m_oRadioButton_100percent.Checked = true;
            }

            // Resizes the view for the restored factor before the selection handler is attached.
            UpdateScale();

            //
            // Register events after variable inits

            // view
            m_oRoomView.p_evSelectionChanged += new RoomView.DSelectionChanged(On_SelectionChanged);

            // move
            m_oButton_Left.Enabled = false;
            // No vertex is selected yet, so all four move buttons start disabled until
            // On_SelectionChanged enables them.
            m_oButton_Right.Enabled = false;
            m_oButton_Up.Enabled = false;
            m_oButton_Down.Enabled = false;

            // Unchecked means an edit mode is active, matching the Floor mode set in the
            // constructor.
            m_oCheckBox_Edit.Checked = false;
            // only pro-version may edit
            if (RegistrationManager.sp_eLicenseType == RegistrationManager.ELicenseType.eStandard)
            {
                // With a standard licence the checkbox cannot be clicked, so the dialog stays in
                // Floor mode and no wall can be picked.
                m_oCheckBox_Edit.Enabled = false;
            }
        }


        /// <summary>
        /// member function On_Ok(..)
        /// handles the click event of the ok button
        ///		
        /// PARAMETERS
        ///		- Object
        ///						-The sender of the event-
        ///		- EventArgs
        ///						-The eventarguments. Usually only the empty EventArgs.Empty-
        /// </summary>
        private void On_Ok(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // check crossing edges
            if (m_oRoomView.p_bEdgesCrossing)
            {
                // A shape with crossing edges or edges that are too short is refused with a
                // warning, and the dialog stays open. The message text depends on whether a wall
                // or the floor is being edited; in View mode the floor text is used.
                string sMessage = string.Empty;
                if (m_eMode == EMode.Wall)
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Wall_EdgesCrossing");
                }
                else
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Floor_EdgesCrossing");
                }

                MessageBox.Show(sMessage,
                    ResourceManagerEx.GetString("Title.Warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // check edges to short
            if (m_oRoomView.p_bEdgesTooShort)
            {
                string sMessage = string.Empty;
                if (m_eMode == EMode.Wall)
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Wall_EdgesTooClose");
                }
                else
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Floor_EdgesTooClose");
                }

                MessageBox.Show(sMessage,
                    ResourceManagerEx.GetString("Title.Warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // take over the edited vertices
            if (m_eMode == EMode.Floor)
            {
                // In Floor mode the view's vertices become the clone's floor list; in View mode
                // nothing is copied here because SetEditMode already stored them when View was
                // entered.
                m_oRoomSettings_Source.p_liFloorVertices = m_oRoomView.p_liVertices.ConvertAll<CFloorVertex>(CFloorVertex.def_oRoomVertexToFloorVertex);
            }
            else if (m_eMode == EMode.Wall)
            {
                // Wall edits go into m_oSelectedWall, which is an element of the clone's floor
                // list, so they travel with that list in the next step.
                m_oSelectedWall.p_liWallVertices = m_oRoomView.p_liVertices.ConvertAll<CWallVertex>(CWallVertex.def_oRoomVertexToWallVertex);
            }

            // The clone's whole floor list replaces the caller's list; other room settings of the
            // caller are not touched here.
            m_oRoomSettings.p_liFloorVertices = m_oRoomSettings_Source.p_liFloorVertices;
            DialogResult = DialogResult.OK;
            Close();
        }


        /// <summary>
        /// member function On_Cancel(..)
        /// handles the click event of the cancel button
        ///		
        /// PARAMETERS
        ///		- Object
        ///						-The sender of the event-
        ///		- EventArgs
        ///						-The eventarguments. Usually only the empty EventArgs.Empty-
        /// </summary>
        private void On_Cancel(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // Nothing is copied back, so all edits on the clone are dropped.
            DialogResult = DialogResult.Cancel;
            Close();
        }


        /// <summary>
        /// member function On_Help(..)
        /// 
        /// calls the helpfile with a specific anchor
        ///		
        /// 
        /// PARAMETERS
        ///		- Object
        ///						-The sender of the event-
        ///		- EventArgs
        ///						-The eventarguments. Usually only the empty EventArgs.Empty-
        /// </summary>
        private void On_Help(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            ShowHelp();
        }


        /// <summary>
        /// member function On_Undo(..)
        /// 
        /// handle undo button press
        ///	
        /// 
        /// PARAMETERS
        ///		- Object
        ///						-The sender of the event-
        ///		- EventArgs
        ///						-The eventarguments. Usually only the empty EventArgs.Empty-
        /// </summary>
        private void On_Undo(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // Resets only the plane being edited to a rectangle in the clone and reloads it into
            // the view; in View mode the Undo button is disabled and this does nothing.
            if (m_eMode == EMode.Floor)
            {
                m_oRoomSettings_Source.ResetToRectangularFloor();

                m_oRoomView.SetPlaneParams(
                    m_oRoomSettings_Source.p_szRoomDocumentSize,
                    m_oRoomSettings_Source.p_liFloorVertices.ConvertAll<IRoomVertex>(CFloorVertex.def_oFloorVertexToRoomVertex));
            }
            else if (m_eMode == EMode.Wall)
            {
                m_oSelectedWall.ResetToRectangularWall();

                // A wall plane is sized by the wall's document width and height, while the floor
                // uses the room document size.
                m_oRoomView.SetPlaneParams(
                    new SizeF(m_oSelectedWall.p_fDocWallWidth, m_oSelectedWall.p_fDocWallHeight),
                    m_oSelectedWall.p_liWallVertices.ConvertAll<IRoomVertex>(CWallVertex.def_oWallVertexToRoomVertex));
            }
        }


        /// <summary>
        /// shows or hides the vertices
        /// </summary>
        private void CheckBoxOnCheckedChanged(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // Shows or hides vertex markers in the view.
            m_oRoomView.p_bVisible_Vertices = m_oCheckBox_Vertices.Checked;
        }


        /// <summary>
        /// shows or hides the labels
        /// </summary>
        private void On_CheckBoxLabelsChecked(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            m_oRoomView.p_bVisible_Labels = m_oCheckBox_Labels.Checked;
        }


        /// <summary>
        /// member function On_DrawingOptions(..)
        /// </summary>
        private void On_DrawingOptions(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            m_oRoomView.p_bVisible_Dimensions = m_oCheckBox_Dimensions.Checked;
        }


        /// <summary>
        /// 
        /// </summary>
        private void On_MoveRight(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            MoveVertex(1, 0);
        }


        /// <summary>
        /// 
        /// </summary>
        private void MoveVertex(float dx, float dy)
        {
            // Only the sign of dx and dy is used; the step size comes from the radio buttons. For
            // example MoveVertex(-1, 0) with the 10 mm button checked sends an offset of (-10, 0),
            // and with 1 mm checked (-1, 0). A positive dy moves down, as On_MoveDown passes 1.
            if (m_oSelectedVertex != null)
            {
                float fDistance = m_oRadioButton_1mm.Checked ? 1f : 10f;

                float fXDirection = 0f;
                if (dx > 0)
                    fXDirection = fDistance;
                else if (dx < 0)
                    fXDirection = fDistance * -1;

                float fYDirection = 0f;
                if (dy > 0)
                    fYDirection = fDistance;
                else if (dy < 0)
                    fYDirection = fDistance * -1;

                // The view applies the offset to the selected vertex; with nothing selected the
                // request is ignored above.
                m_oRoomView.MoveVertex(m_oSelectedVertex, new PointF(fXDirection, fYDirection));
            }
        }


        /// <summary>
        /// 
        /// </summary>
        private void On_EditChecked(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // only pro-version edits. this should not be necessary, checkbox is disabled
            if (RegistrationManager.sp_eLicenseType == RegistrationManager.ELicenseType.eStandard)
            {
                // The checkbox is disabled for standard licences, and this return also ignores any
                // click that still arrives.
                return;
            }

            // check crossing edges
            if (m_oRoomView.p_bEdgesCrossing)
            {
                // Same checks as On_Ok: leaving an edit mode stores the view's shape into the
                // clone, so an invalid shape blocks the mode switch.
                string sMessage = string.Empty;
                if (m_eMode == EMode.Wall)
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Wall_EdgesCrossing");
                }
                else
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Floor_EdgesCrossing");
                }

                MessageBox.Show(sMessage,
                    ResourceManagerEx.GetString("Title.Warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // check edges to short
            if (m_oRoomView.p_bEdgesTooShort)
            {
                string sMessage = string.Empty;
                if (m_eMode == EMode.Wall)
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Wall_EdgesTooClose");
                }
                else
                {
                    sMessage = ResourceManagerEx.GetString("M.RoomSettings.Floor_EdgesTooClose");
                }

                MessageBox.Show(sMessage,
                    ResourceManagerEx.GetString("Title.Warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The checkbox has AutoCheck off, so Checked still shows the state set by SetEditMode:
            // unchecked while editing, leading to View, and checked in View, leading back to the
            // last edit mode.
            EMode eMode = EMode.Floor;

            if (m_oCheckBox_Edit.Checked == false)
            {
                eMode = EMode.View;
            }
            else
            {
                eMode = m_eModePrevious;
            }

            SetEditMode(eMode);           
        }


        /// <summary>
        /// member function SetMode(..)
        /// </summary>
        private void SetEditMode(EMode i_eMode)
        {
            // Entering View first stores the view's vertices into the clone, as the floor list or
            // the selected wall's list, so edits survive the reload. Entering Floor or Wall only
            // loads the chosen plane.
            if (i_eMode == EMode.View)
            {
                if (m_eMode == EMode.Floor)
                {
                    m_oRoomSettings_Source.p_liFloorVertices = m_oRoomView.p_liVertices.ConvertAll<CFloorVertex>(CFloorVertex.def_oRoomVertexToFloorVertex);
                }
                else if (m_eMode == EMode.Wall)
                {
                    m_oSelectedWall.p_liWallVertices = m_oRoomView.p_liVertices.ConvertAll<CWallVertex>(CWallVertex.def_oRoomVertexToWallVertex);
                }

                // Remembers Floor or Wall so the edit checkbox can return to it.
                m_eModePrevious = m_eMode;
                m_eMode = EMode.View;

                // View mode shows the whole floor plan in browse mode, even when a wall was being
                // edited, so that another wall can be picked.
                m_oRoomView.p_eMode = RoomView.EMode.eBrowse;
                m_oRoomView.SetPlaneParams(m_oRoomSettings_Source.p_szRoomDocumentSize,
                    m_oRoomSettings_Source.p_liFloorVertices.ConvertAll<IRoomVertex>(CFloorVertex.def_oFloorVertexToRoomVertex),
                    m_oRoomSettings_Source.p_colWallColor,
                    m_oRoomSettings_Source.p_colFloorColor,
                    sm_sShapeLabel);

                // Checked marks View mode; the move and Undo buttons are disabled because nothing
                // can be edited here.
                m_oCheckBox_Edit.Checked = true;
                m_oButton_Undo.Enabled = false;

                m_oButton_Left.Enabled = false;
                m_oButton_Right.Enabled = false;
                m_oButton_Up.Enabled = false;
                m_oButton_Down.Enabled = false;
            }
            else
            {
                // For Floor and Wall the view switches to edit mode and gets the plane to edit.
                m_eMode = i_eMode;
                m_oRoomView.p_eMode = RoomView.EMode.eEdit;

                if (m_eMode == EMode.Floor)
                {
                    m_oRoomView.SetPlaneParams(m_oRoomSettings_Source.p_szRoomDocumentSize,
                        m_oRoomSettings_Source.p_liFloorVertices.ConvertAll<IRoomVertex>(CFloorVertex.def_oFloorVertexToRoomVertex),
                        m_oRoomSettings_Source.p_colWallColor,
                        m_oRoomSettings_Source.p_colFloorColor,
                        sm_sShapeLabel);
                }
                else if (m_eMode == EMode.Wall)
                {
                    // The wall is drawn with white edges and the room's wall colour as its plane
                    // colour, labelled with the wall's own label.
                    m_oRoomView.SetPlaneParams(new SizeF(m_oSelectedWall.p_fDocWallWidth, m_oSelectedWall.p_fDocWallHeight),
                        m_oSelectedWall.p_liWallVertices.ConvertAll<IRoomVertex>(CWallVertex.def_oWallVertexToRoomVertex),
                        Color.White,
                        m_oRoomSettings_Source.p_colWallColor,
                        m_oSelectedWall.p_sWallLabel);
                }

                // Unchecked marks an edit mode; the move buttons are left as the last selection
                // set them.
                m_oCheckBox_Edit.Checked = false;
                m_oButton_Undo.Enabled = true;
            }
        }


        /// <summary>
        /// Called by the view when its selection changes. In View mode a selection picks a wall and
        /// switches to Wall mode; in edit modes it just records the vertex to move.
        /// </summary>
        private void On_SelectionChanged(IRoomVertex i_oRoomVertex)
        {
            if (m_eMode == EMode.View)
            {
                m_oSelectedVertex = null;

                // Clicking empty space in the floor plan returns to Floor editing.
                if (i_oRoomVertex == null)
                {
                    SetEditMode(EMode.Floor);
                    return;
                }

                // The selected vertex is matched to the clone's floor list by wall id, so the wall
                // edited is the clone's own object rather than the vertex the view holds.
                CFloorVertex oFloorVertex = i_oRoomVertex as CFloorVertex;

                // get floor vertex
                m_oSelectedWall = null;
                foreach (CFloorVertex oFloorVertex1 in m_oRoomSettings_Source.p_liFloorVertices)
                {
                    if (oFloorVertex1.p_sWallId == oFloorVertex.p_sWallId)
                    {
                        m_oSelectedWall = oFloorVertex1;
                        break;
                    }
                }

                // Loads the wall outline of the matched floor vertex into the view for editing.
                SetEditMode(EMode.Wall);
            }
            else
            {
                // The move buttons are enabled only while a vertex is selected; a null selection
                // disables them.
                m_oSelectedVertex = i_oRoomVertex;

                // move
                bool bEnable = (m_oSelectedVertex != null);
                m_oButton_Left.Enabled = bEnable;
                m_oButton_Right.Enabled = bEnable;
                m_oButton_Up.Enabled = bEnable;
                m_oButton_Down.Enabled = bEnable;
            }
        }


        /// <summary>
        /// member function OnCreateVertex(..)
        /// </summary>
        private IRoomVertex CreateVertex(PointF i_poPosition, float i_fHeight)
        {
            // Callback for the view. Floor vertices get the clone's room document height; wall
            // vertices are made with the flag true. In View mode null is returned.
            IRoomVertex oRoomVertex = null;

            if (m_eMode == EMode.Floor)
            {
                oRoomVertex = new CFloorVertex(i_poPosition, i_fHeight, m_oRoomSettings_Source.p_fRoomDocumentHeight);
            }
            else if (m_eMode == EMode.Wall)
            {
                oRoomVertex = new CWallVertex(i_poPosition, i_fHeight, true);
            }

            return oRoomVertex;
        }


        /// <summary>
        /// 
        /// </summary>
        private void UpdateEdgesLabels(List<IRoomVertex> i_liVertices)
        {
            // Labels only floor edges; wall outlines keep their labels. Going through the list in
            // order, an empty label takes the wall's drawing label if there is one, otherwise the
            // next auto number; a label made of the floor prefix and a number is renumbered to the
            // running index; other labels are left alone. With prefix F, labels "F 1", "", "F 5",
            // "Door" become "F 1", "F 2", "F 3", "Door".
            if (m_eMode == EMode.Wall)
            {
                return;
            }

            int iIndex = 1;
            char[] chDelimeter ={ ' ' };
            foreach (IRoomVertex oRoomVertex in i_liVertices)
            {
                if (CoreUtils.IsEmptyString(oRoomVertex.p_sEdgeLabel))
                {
                    // new edge
                    CFloorVertex oFloorVertex = oRoomVertex as CFloorVertex;
                    if (oFloorVertex != null && oFloorVertex.p_oWall != null && !CoreUtils.IsEmptyString(oFloorVertex.p_oWall.p_sDrawingLabel))
                    {
                        oRoomVertex.p_sEdgeLabel = oFloorVertex.p_oWall.p_sDrawingLabel;
                    }
                    else
                    {
                        string sEdgeLabel = string.Format("{0} {1}", sm_sFloorLabel, iIndex);
                        oRoomVertex.p_sEdgeLabel = sEdgeLabel;
                        ++iIndex;
                    }
                }
                else
                {
                    // Splits on single spaces, so only labels of exactly two words are checked
                    // against the prefix.
                    string[] chEdgeLabel = oRoomVertex.p_sEdgeLabel.Split(chDelimeter);
                    if (chEdgeLabel.Length == 2 && chEdgeLabel[0] == sm_sFloorLabel)
                    {
                        try
                        {
                            // A second word that is not a number throws; the label is then kept
                            // and the running index is not advanced.
                            int iLabelIndex = int.Parse(chEdgeLabel[1]);
                            if (iLabelIndex != iIndex)
                            {
                                // underrun -> fix to autoindex
                                string sEdgeLabel = string.Format("{0} {1}", sm_sFloorLabel, iIndex);
                                oRoomVertex.p_sEdgeLabel = sEdgeLabel;
                            }
                            // Counts every numbered prefix label, whether it was already right or
                            // renumbered.
                            ++iIndex;
                        }
                        catch (System.Exception)
                        {
                            // ignore it, edgelabel is not numbered
                        }
                    }
                }
            }
        }


        #region View Mode-Buttons


        /// <summary>
        /// 
        /// </summary>
        private void OnClick_100percent(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // Factor 1 for this button; On_Load maps stored values to the same three factors.
            m_iViewModeIndex = 1;
            UpdateScale();
        }


        /// <summary>
        /// 
        /// </summary>
        private void OnClick_50percent(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            m_iViewModeIndex = 2;
            UpdateScale();
        }


        /// <summary>
        /// 
        /// </summary>
        private void OnClick_25percent(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            m_iViewModeIndex = 4;
            UpdateScale();
        }


        /// <summary>
        /// 
        /// </summary>
        private void UpdateScale()
        {
            // The view is sized as the visible panel times the factor; for a 400 by 300 panel and
            // factor 4 it becomes 1600 by 1200. Called on load, on each scale button and whenever
            // the form resizes, so the view follows the panel.
            Size oSize = m_oPanel_View.Size;
            m_oRoomView.Size = new Size(oSize.Width * m_iViewModeIndex, oSize.Height * m_iViewModeIndex);
        }


        #endregion


        /// <summary>
        /// 
        /// </summary>
        private void On_SmallVerticesChecked(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            try
            {
                // Image 1 of the edit image list marks the checked state, image 0 the unchecked
                // one; any exception is logged rather than shown.
                m_oCheckBox_SmallVertices.ImageIndex = m_oCheckBox_SmallVertices.Checked ? 1 : 0;
                m_oRoomView.p_bSmallVertices = m_oCheckBox_SmallVertices.Checked;
            }
            catch (System.Exception ex)
            {
                LogEx.Log(ex.ToString());
            }
        }


        private void On_MoveUp(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // Negative dy moves the vertex up.
            MoveVertex(0, -1);
        }


        private void On_MoveLeft(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            MoveVertex(-1, 0);
        }


        private void On_MoveDown(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            MoveVertex(0, 1);
        }


        #region DrawingBackground


        /// <summary>
        /// 
        /// </summary>
        private void On_DrawingBackgroundChecked(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // Runs when the user toggles the box and also when a loaded image checks it in
            // On_LoadDrawing.
            m_oRoomView.p_bVisible_BackgroundImage = m_oCheckBox_DrawingBackground.Checked;
        }



        private void On_LoadDrawing(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // show file dialog
            if (m_oOpenFileDialog.ShowDialog() != DialogResult.OK)
            {
                // A cancelled dialog or an empty selection leaves the current background as it
                // was.
                return;
            }

            // load image
            if (m_oOpenFileDialog.FileNames.Length == 0)
            {
                return;
            }

            // Only a successful load turns the background on; checking the box reaches the view
            // through On_DrawingBackgroundChecked.
            if (m_oRoomView.SetBackgroundImage(m_oOpenFileDialog.FileName))
            {
                m_oCheckBox_DrawingBackground.Checked = true;
            }
        }

        #endregion


        private void OnSizeChanged(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
          // Keeps the scaled view size in step with the panel after the form is resized.
          UpdateScale();
        }


        /// <summary>
        /// Writes the display options back under the keys On_Load reads, including the view's
        /// current background image path and the scale factor.
        /// </summary>
        private void BaseForm_Closed(object i_oObject_Sender, EventArgs i_oEventArgs_Event)
        {
            // floor/wall
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteBool(this.Name, "CheckBox.Visible_Vertices", m_oCheckBox_Labels.Checked);
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteBool(this.Name, "CheckBox.Visible_Dimensions", m_oCheckBox_Dimensions.Checked);
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteBool(this.Name, "CheckBox.Visible_Labels", m_oCheckBox_Vertices.Checked);

            // small vertices
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteBool(this.Name, "CheckBox.SmallVertices", m_oCheckBox_SmallVertices.Checked);

            // background image
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteString(this.Name, "BackgroundImage", m_oRoomView.p_sBackgroundImage);
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteBool(this.Name, "CheckBox.Visible_Image", m_oCheckBox_DrawingBackground.Checked);

            // move
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteBool(this.Name, "RadioButton.Move_1mm", m_oRadioButton_1mm.Checked);

            // scale mode
            ((CConfigSettings)BaseForm.sm_oGUISettings).WriteInt(this.Name, "View.ModeIndex", m_iViewModeIndex);
        }

        #endregion


        #region Designer generated fields


        /// <summary>
        /// Builds the controls from the form's resources and wires their events. The edit checkbox
        /// uses Click with AutoCheck off, so its state is set only in code; the scale radio buttons
        /// use Click; the two step radio buttons have no handlers and are read when a move happens.
        /// </summary>
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomSettingsShapeForm));
          this.m_oButton_Ok = new System.Windows.Forms.Button();
          this.m_oButton_Cancel = new System.Windows.Forms.Button();
          this.m_oButton_Undo = new System.Windows.Forms.Button();
          this.m_oCheckBox_Vertices = new System.Windows.Forms.CheckBox();
          this.m_oButton_Help = new System.Windows.Forms.Button();
          this.m_oCheckBox_Labels = new System.Windows.Forms.CheckBox();
          this.m_oCheckBox_Dimensions = new System.Windows.Forms.CheckBox();
          this.m_oButton_Up = new System.Windows.Forms.Button();
          this.m_oImageList_Move = new System.Windows.Forms.ImageList(this.components);
          this.m_oRadioButton_1mm = new System.Windows.Forms.RadioButton();
          this.m_oRadioButton_10mm = new System.Windows.Forms.RadioButton();
          this.m_oButton_Left = new System.Windows.Forms.Button();
          this.m_oButton_Down = new System.Windows.Forms.Button();
          this.m_oButton_Right = new System.Windows.Forms.Button();
          this.m_oCheckBox_Edit = new System.Windows.Forms.CheckBox();
          this.m_oCheckBox_SmallVertices = new System.Windows.Forms.CheckBox();
          this.m_oImageList_Edit = new System.Windows.Forms.ImageList(this.components);
          this.m_oRadioButton_100percent = new System.Windows.Forms.RadioButton();
          this.m_oImageList_Scale = new System.Windows.Forms.ImageList(this.components);
          this.m_oRadioButton_50percent = new System.Windows.Forms.RadioButton();
          this.m_oRadioButton_25percent = new System.Windows.Forms.RadioButton();
          this.m_oPanel_ScaleButtons = new System.Windows.Forms.Panel();
          this.m_oPanel_View = new System.Windows.Forms.Panel();
          this.m_oRoomView = new MelmeNia.Controls.RoomView();
          this.m_oCheckBox_DrawingBackground = new System.Windows.Forms.CheckBox();
          this.m_oCheckBox_LoadImage = new System.Windows.Forms.Button();
          this.m_oImageList_Misc = new System.Windows.Forms.ImageList(this.components);
          this.m_oOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
          this.m_oPanel_ScaleButtons.SuspendLayout();
          this.m_oPanel_View.SuspendLayout();
          this.SuspendLayout();
          // 
          // m_oButton_Ok
          // 
          resources.ApplyResources(this.m_oButton_Ok, "m_oButton_Ok");
          this.m_oButton_Ok.Name = "m_oButton_Ok";
          this.m_oButton_Ok.Click += new System.EventHandler(this.On_Ok);
          // 
          // m_oButton_Cancel
          // 
          resources.ApplyResources(this.m_oButton_Cancel, "m_oButton_Cancel");
          this.m_oButton_Cancel.Name = "m_oButton_Cancel";
          this.m_oButton_Cancel.Click += new System.EventHandler(this.On_Cancel);
          // 
          // m_oButton_Undo
          // 
          resources.ApplyResources(this.m_oButton_Undo, "m_oButton_Undo");
          this.m_oButton_Undo.Name = "m_oButton_Undo";
          this.m_oButton_Undo.Click += new System.EventHandler(this.On_Undo);
          // 
          // m_oCheckBox_Vertices
          // 
          resources.ApplyResources(this.m_oCheckBox_Vertices, "m_oCheckBox_Vertices");
          this.m_oCheckBox_Vertices.Checked = true;
          this.m_oCheckBox_Vertices.CheckState = System.Windows.Forms.CheckState.Checked;
          this.m_oCheckBox_Vertices.Name = "m_oCheckBox_Vertices";
          this.m_oCheckBox_Vertices.CheckedChanged += new System.EventHandler(this.CheckBoxOnCheckedChanged);
          // 
          // m_oButton_Help
          // 
          resources.ApplyResources(this.m_oButton_Help, "m_oButton_Help");
          this.m_oButton_Help.Name = "m_oButton_Help";
          this.m_oButton_Help.Click += new System.EventHandler(this.On_Help);
          // 
          // m_oCheckBox_Labels
          // 
          resources.ApplyResources(this.m_oCheckBox_Labels, "m_oCheckBox_Labels");
          this.m_oCheckBox_Labels.Checked = true;
          this.m_oCheckBox_Labels.CheckState = System.Windows.Forms.CheckState.Checked;
          this.m_oCheckBox_Labels.Name = "m_oCheckBox_Labels";
          this.m_oCheckBox_Labels.CheckedChanged += new System.EventHandler(this.On_CheckBoxLabelsChecked);
          // 
          // m_oCheckBox_Dimensions
          // 
          resources.ApplyResources(this.m_oCheckBox_Dimensions, "m_oCheckBox_Dimensions");
          this.m_oCheckBox_Dimensions.Checked = true;
          this.m_oCheckBox_Dimensions.CheckState = System.Windows.Forms.CheckState.Checked;
          this.m_oCheckBox_Dimensions.Name = "m_oCheckBox_Dimensions";
          this.m_oCheckBox_Dimensions.CheckedChanged += new System.EventHandler(this.On_DrawingOptions);
          // 
          // m_oButton_Up
          // 
          resources.ApplyResources(this.m_oButton_Up, "m_oButton_Up");
          this.m_oButton_Up.ImageList = this.m_oImageList_Move;
          this.m_oButton_Up.Name = "m_oButton_Up";
          this.m_oButton_Up.UseVisualStyleBackColor = true;
          this.m_oButton_Up.Click += new System.EventHandler(this.On_MoveUp);
          // 
          // m_oImageList_Move
          // 
          this.m_oImageList_Move.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImageList_Move.ImageStream")));
          this.m_oImageList_Move.TransparentColor = System.Drawing.Color.Fuchsia;
          this.m_oImageList_Move.Images.SetKeyName(0, "");
          this.m_oImageList_Move.Images.SetKeyName(1, "");
          this.m_oImageList_Move.Images.SetKeyName(2, "");
          this.m_oImageList_Move.Images.SetKeyName(3, "");
          // 
          // m_oRadioButton_1mm
          // 
          resources.ApplyResources(this.m_oRadioButton_1mm, "m_oRadioButton_1mm");
          this.m_oRadioButton_1mm.Name = "m_oRadioButton_1mm";
          this.m_oRadioButton_1mm.UseVisualStyleBackColor = true;
          // 
          // m_oRadioButton_10mm
          // 
          resources.ApplyResources(this.m_oRadioButton_10mm, "m_oRadioButton_10mm");
          this.m_oRadioButton_10mm.Name = "m_oRadioButton_10mm";
          this.m_oRadioButton_10mm.UseVisualStyleBackColor = true;
          // 
          // m_oButton_Left
          // 
          resources.ApplyResources(this.m_oButton_Left, "m_oButton_Left");
          this.m_oButton_Left.ImageList = this.m_oImageList_Move;
          this.m_oButton_Left.Name = "m_oButton_Left";
          this.m_oButton_Left.UseVisualStyleBackColor = true;
          this.m_oButton_Left.Click += new System.EventHandler(this.On_MoveLeft);
          // 
          // m_oButton_Down
          // 
          resources.ApplyResources(this.m_oButton_Down, "m_oButton_Down");
          this.m_oButton_Down.ImageList = this.m_oImageList_Move;
          this.m_oButton_Down.Name = "m_oButton_Down";
          this.m_oButton_Down.UseVisualStyleBackColor = true;
          this.m_oButton_Down.Click += new System.EventHandler(this.On_MoveDown);
          // 
          // m_oButton_Right
          // 
          resources.ApplyResources(this.m_oButton_Right, "m_oButton_Right");
          this.m_oButton_Right.ImageList = this.m_oImageList_Move;
          this.m_oButton_Right.Name = "m_oButton_Right";
          this.m_oButton_Right.UseVisualStyleBackColor = true;
          this.m_oButton_Right.Click += new System.EventHandler(this.On_MoveRight);
          // 
          // m_oCheckBox_Edit
          // 
          resources.ApplyResources(this.m_oCheckBox_Edit, "m_oCheckBox_Edit");
          this.m_oCheckBox_Edit.AutoCheck = false;
          this.m_oCheckBox_Edit.Name = "m_oCheckBox_Edit";
          this.m_oCheckBox_Edit.UseVisualStyleBackColor = true;
          this.m_oCheckBox_Edit.Click += new System.EventHandler(this.On_EditChecked);
          // 
          // m_oCheckBox_SmallVertices
          // 
          resources.ApplyResources(this.m_oCheckBox_SmallVertices, "m_oCheckBox_SmallVertices");
          this.m_oCheckBox_SmallVertices.ImageList = this.m_oImageList_Edit;
          this.m_oCheckBox_SmallVertices.Name = "m_oCheckBox_SmallVertices";
          this.m_oCheckBox_SmallVertices.UseVisualStyleBackColor = true;
          this.m_oCheckBox_SmallVertices.CheckedChanged += new System.EventHandler(this.On_SmallVerticesChecked);
          // 
          // m_oImageList_Edit
          // 
          this.m_oImageList_Edit.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImageList_Edit.ImageStream")));
          this.m_oImageList_Edit.TransparentColor = System.Drawing.Color.Magenta;
          this.m_oImageList_Edit.Images.SetKeyName(0, "");
          this.m_oImageList_Edit.Images.SetKeyName(1, "");
          // 
          // m_oRadioButton_100percent
          // 
          resources.ApplyResources(this.m_oRadioButton_100percent, "m_oRadioButton_100percent");
          this.m_oRadioButton_100percent.ImageList = this.m_oImageList_Scale;
          this.m_oRadioButton_100percent.Name = "m_oRadioButton_100percent";
          this.m_oRadioButton_100percent.TabStop = true;
          this.m_oRadioButton_100percent.UseVisualStyleBackColor = true;
          this.m_oRadioButton_100percent.Click += new System.EventHandler(this.OnClick_100percent);
          // 
          // m_oImageList_Scale
          // 
          this.m_oImageList_Scale.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImageList_Scale.ImageStream")));
          this.m_oImageList_Scale.TransparentColor = System.Drawing.Color.Fuchsia;
          this.m_oImageList_Scale.Images.SetKeyName(0, "");
          this.m_oImageList_Scale.Images.SetKeyName(1, "");
          this.m_oImageList_Scale.Images.SetKeyName(2, "");
          // 
          // m_oRadioButton_50percent
          // 
          resources.ApplyResources(this.m_oRadioButton_50percent, "m_oRadioButton_50percent");
          this.m_oRadioButton_50percent.ImageList = this.m_oImageList_Scale;
          this.m_oRadioButton_50percent.Name = "m_oRadioButton_50percent";
          this.m_oRadioButton_50percent.TabStop = true;
          this.m_oRadioButton_50percent.UseVisualStyleBackColor = true;
          this.m_oRadioButton_50percent.Click += new System.EventHandler(this.OnClick_50percent);
          // 
          // m_oRadioButton_25percent
          // 
          resources.ApplyResources(this.m_oRadioButton_25percent, "m_oRadioButton_25percent");
          this.m_oRadioButton_25percent.ImageList = this.m_oImageList_Scale;
          this.m_oRadioButton_25percent.Name = "m_oRadioButton_25percent";
          this.m_oRadioButton_25percent.TabStop = true;
          this.m_oRadioButton_25percent.UseVisualStyleBackColor = true;
          this.m_oRadioButton_25percent.Click += new System.EventHandler(this.OnClick_25percent);
          // 
          // m_oPanel_ScaleButtons
          // 
          resources.ApplyResources(this.m_oPanel_ScaleButtons, "m_oPanel_ScaleButtons");
          this.m_oPanel_ScaleButtons.Controls.Add(this.m_oRadioButton_100percent);
          this.m_oPanel_ScaleButtons.Controls.Add(this.m_oRadioButton_25percent);
          this.m_oPanel_ScaleButtons.Controls.Add(this.m_oRadioButton_50percent);
          this.m_oPanel_ScaleButtons.Name = "m_oPanel_ScaleButtons";
          // 
          // m_oPanel_View
          // 
          resources.ApplyResources(this.m_oPanel_View, "m_oPanel_View");
          this.m_oPanel_View.Controls.Add(this.m_oRoomView);
          this.m_oPanel_View.Name = "m_oPanel_View";
          // 
          // m_oRoomView
          // 
          resources.ApplyResources(this.m_oRoomView, "m_oRoomView");
          this.m_oRoomView.Name = "m_oRoomView";
          this.m_oRoomView.p_bSmallVertices = false;
          this.m_oRoomView.p_bVisible_BackgroundImage = false;
          this.m_oRoomView.p_bVisible_Dimensions = true;
          this.m_oRoomView.p_bVisible_Edges = true;
          this.m_oRoomView.p_bVisible_Labels = true;
          this.m_oRoomView.p_bVisible_Vertices = true;
          this.m_oRoomView.p_colEdges = System.Drawing.Color.White;
          this.m_oRoomView.p_colPlane = System.Drawing.Color.White;
          this.m_oRoomView.p_delCreateVertex = null;
          this.m_oRoomView.p_delUpdateEdgesLabels = null;
          this.m_oRoomView.p_eMode = MelmeNia.Controls.RoomView.EMode.eEdit;
          this.m_oRoomView.p_sShapeLabel = "";
          // 
          // m_oCheckBox_DrawingBackground
          // 
          resources.ApplyResources(this.m_oCheckBox_DrawingBackground, "m_oCheckBox_DrawingBackground");
          this.m_oCheckBox_DrawingBackground.Name = "m_oCheckBox_DrawingBackground";
          this.m_oCheckBox_DrawingBackground.CheckedChanged += new System.EventHandler(this.On_DrawingBackgroundChecked);
          // 
          // m_oCheckBox_LoadImage
          // 
          resources.ApplyResources(this.m_oCheckBox_LoadImage, "m_oCheckBox_LoadImage");
          this.m_oCheckBox_LoadImage.ImageList = this.m_oImageList_Misc;
          this.m_oCheckBox_LoadImage.Name = "m_oCheckBox_LoadImage";
          this.m_oCheckBox_LoadImage.UseVisualStyleBackColor = true;
          this.m_oCheckBox_LoadImage.Click += new System.EventHandler(this.On_LoadDrawing);
          // 
          // m_oImageList_Misc
          // 
          this.m_oImageList_Misc.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImageList_Misc.ImageStream")));
          this.m_oImageList_Misc.TransparentColor = System.Drawing.Color.Fuchsia;
          this.m_oImageList_Misc.Images.SetKeyName(0, "");
          // 
          // RoomSettingsShapeForm
          // 
          resources.ApplyResources(this, "$this");
          this.Controls.Add(this.m_oCheckBox_LoadImage);
          this.Controls.Add(this.m_oCheckBox_DrawingBackground);
          this.Controls.Add(this.m_oPanel_View);
          this.Controls.Add(this.m_oPanel_ScaleButtons);
          this.Controls.Add(this.m_oCheckBox_SmallVertices);
          this.Controls.Add(this.m_oCheckBox_Edit);
          this.Controls.Add(this.m_oButton_Right);
          this.Controls.Add(this.m_oButton_Down);
          this.Controls.Add(this.m_oButton_Left);
          this.Controls.Add(this.m_oRadioButton_10mm);
          this.Controls.Add(this.m_oRadioButton_1mm);
          this.Controls.Add(this.m_oButton_Up);
          this.Controls.Add(this.m_oCheckBox_Dimensions);
          this.Controls.Add(this.m_oCheckBox_Labels);
          this.Controls.Add(this.m_oCheckBox_Vertices);
          this.Controls.Add(this.m_oButton_Help);
          this.Controls.Add(this.m_oButton_Undo);
          this.Controls.Add(this.m_oButton_Cancel);
          this.Controls.Add(this.m_oButton_Ok);
          this.MinimizeBox = false;
          this.Name = "RoomSettingsShapeForm";
          this.ShowIcon = false;
          this.ShowInTaskbar = false;
          this.Load += new System.EventHandler(this.On_Load);
          this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
          this.Closed += new System.EventHandler(this.BaseForm_Closed);
          this.m_oPanel_ScaleButtons.ResumeLayout(false);
          this.m_oPanel_View.ResumeLayout(false);
          this.ResumeLayout(false);

        }


        #endregion
    }
}
