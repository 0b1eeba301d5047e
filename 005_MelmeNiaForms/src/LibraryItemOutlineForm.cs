/*
 * A dialog for editing an outline (a list of vertices) in an OutlineView control, drawn over an
 * image at a given logical size. Callers pass the parameters through the constructor or through
 * SetOutlineParams, and can read the edited vertices back with GetVertices. The checkboxes switch
 * the view's display flags. Their states are read from sm_oGUISettings on Load and written back on
 * Closed, both times keyed by the form's Name. OK keeps the dialog open while the view reports
 * crossing edges.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MelmeNia.Controls;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
    public class LibraryItemOutlineForm : BaseForm
    {
        public LibraryItemOutlineForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so m_otlMain exists before the parameters
        /// are forwarded to it.
        /// </summary>
        public LibraryItemOutlineForm(SizeF i_szLogicalSize, string i_sOutlineImage, PointF[] i_arrVertices, bool i_bTransparentColorEnabled, Color i_colTransparentColor, int i_nTransparencyLevel, bool i_bReadOnly)
            : this()
        {
            SetOutlineParams(i_szLogicalSize, i_sOutlineImage, i_arrVertices, i_bTransparentColorEnabled, i_colTransparentColor, i_nTransparencyLevel, i_bReadOnly);
        }

        /// <summary>
        /// Passes every value unchanged to the view. This works at any time after construction,
        /// because InitializeComponent has already created the view.
        /// </summary>
        public void SetOutlineParams(SizeF i_szLogicalSize, string i_sOutlineImage, PointF[] i_arrVertices, bool i_bTransparentColorEnabled, Color i_colTransparentColor, int i_nTransparencyLevel, bool i_bReadOnly)
        {
            m_otlMain.SetOutlineParams(i_szLogicalSize, i_sOutlineImage, i_arrVertices, i_bTransparentColorEnabled, i_colTransparentColor, i_nTransparencyLevel, i_bReadOnly);
        }

        /// <summary>
        /// Returns whatever the view currently holds, so it includes any edits made in the dialog.
        /// </summary>
        public PointF[] GetVertices()
        {
            return m_otlMain.GetVertices();
        }

        protected override string GetHelpPage()
        {
            return p.cb(-167887176);
        }

        /// <summary>
        /// Clean up any resources being used.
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryItemOutlineForm));

            this.m_btnHelp = new System.Windows.Forms.Button();
            this.m_chkSmallVertices = new System.Windows.Forms.CheckBox();
            this.m_chkVisibleOutline = new System.Windows.Forms.CheckBox();
            this.m_btnDeleteOutline = new System.Windows.Forms.Button();
            this.m_btnDefaultOutline = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_otlMain = new MelmeNia.Controls.OutlineView();
            this.m_chkSmallElements = new System.Windows.Forms.CheckBox();
            this.m_imgCheckBoxes = new System.Windows.Forms.ImageList(this.components);
            this.m_chkVisibleOutlineSize = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_btnHelp
            // 
            resources.ApplyResources(this.m_btnHelp, p.cb(-167895115));
            this.m_btnHelp.Name = p.cb(-167895115);
            this.m_btnHelp.Click += (object e, EventArgs m) =>
            {
                ShowHelp();
            };
            // 
            // m_chkSmallVertices
            // 
            resources.ApplyResources(this.m_chkSmallVertices, p.cb(-167887349));
            this.m_chkSmallVertices.Checked = true;
            this.m_chkSmallVertices.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkSmallVertices.Name = p.cb(-167887349);
            this.m_chkSmallVertices.CheckedChanged += (object e, EventArgs m) =>
            {
                this.m_otlMain.p_bVisible_Vertices = this.m_chkSmallVertices.Checked;
            };
            // 
            // m_chkVisibleOutline
            // 
            resources.ApplyResources(this.m_chkVisibleOutline, p.cb(-167886877));
            this.m_chkVisibleOutline.Checked = true;
            this.m_chkVisibleOutline.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkVisibleOutline.Name = p.cb(-167886877);
            this.m_chkVisibleOutline.CheckedChanged += new System.EventHandler(this.OnVisibleOutlineChecked);
            // 
            // m_btnDeleteOutline
            // 
            resources.ApplyResources(this.m_btnDeleteOutline, p.cb(-167886858));
            this.m_btnDeleteOutline.Name = p.cb(-167886858);
            this.m_btnDeleteOutline.Click += new System.EventHandler(this.OnDeleteOutlineClick);
            // 
            // m_btnDefaultOutline
            // 
            resources.ApplyResources(this.m_btnDefaultOutline, p.cb(-167886908));
            this.m_btnDefaultOutline.Name = p.cb(-167886908);
            this.m_btnDefaultOutline.Click += new System.EventHandler(this.OnDefaultOutlineClick);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, p.cb(-167895163));
            this.m_btnCancel.Name = p.cb(-167895163);
            this.m_btnCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, p.cb(-167895141));
            this.m_btnOK.Name = p.cb(-167895141);
            this.m_btnOK.Click += new System.EventHandler(this.OnOKClick);
            // 
            // m_otlMain
            // 
            resources.ApplyResources(this.m_otlMain, p.cb(-167901943));
            this.m_otlMain.Name = p.cb(-167901943);
            this.m_otlMain.p_bReadOnly = false;
            this.m_otlMain.p_bSmallVertices = false;
            this.m_otlMain.p_bTransparentColorEnabled = false;
            this.m_otlMain.p_bVisible_Dimensions = true;
            this.m_otlMain.p_bVisible_Edges = true;
            this.m_otlMain.p_bVisible_Vertices = true;
            this.m_otlMain.p_colTransparentColor = System.Drawing.Color.Transparent;
            this.m_otlMain.p_nTransparencyLevel = 255;
            this.m_otlMain.TabStop = false;
            // 
            // m_chkSmallElements
            // 
            resources.ApplyResources(this.m_chkSmallElements, p.cb(-167886891));
            this.m_chkSmallElements.ImageList = this.m_imgCheckBoxes;
            this.m_chkSmallElements.Name = p.cb(-167886891);
            this.m_chkSmallElements.UseVisualStyleBackColor = true;
            this.m_chkSmallElements.CheckedChanged += new System.EventHandler(this.OnSmallElementsChecked);
            // 
            // m_imgCheckBoxes
            // 
            this.m_imgCheckBoxes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(p.cb(-167897444))));
            this.m_imgCheckBoxes.TransparentColor = System.Drawing.Color.Magenta;
            this.m_imgCheckBoxes.Images.SetKeyName(0, p.cb(-167886932));
            this.m_imgCheckBoxes.Images.SetKeyName(1, p.cb(-167886965));
            // 
            // m_chkVisibleOutlineSize
            // 
            resources.ApplyResources(this.m_chkVisibleOutlineSize, p.cb(-167887008));
            this.m_chkVisibleOutlineSize.Checked = true;
            this.m_chkVisibleOutlineSize.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkVisibleOutlineSize.Name = p.cb(-167887008);
            this.m_chkVisibleOutlineSize.CheckedChanged += (object e, EventArgs m) =>
            {
                this.m_otlMain.p_bVisible_Dimensions = this.m_chkVisibleOutlineSize.Checked;
            };
            // 
            // LibraryItemOutlineForm
            // 
            resources.ApplyResources(this, p.cb(-167896586));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_chkVisibleOutlineSize);
            this.Controls.Add(this.m_chkSmallElements);
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.m_chkSmallVertices);
            this.Controls.Add(this.m_chkVisibleOutline);
            this.Controls.Add(this.m_btnDeleteOutline);
            this.Controls.Add(this.m_btnDefaultOutline);
            this.Controls.Add(this.m_otlMain);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.MinimizeBox = false;
            this.Name = p.cb(-167886978);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.OnFormClosed);
            this.Load += (object e, EventArgs m) =>
            {
                this.m_chkVisibleOutline.Checked = sm_oGUISettings.ReadBool(this.Name, p.cb(-167887202), true);
                this.m_chkVisibleOutlineSize.Checked = sm_oGUISettings.ReadBool(this.Name, p.cb(-167887250), true);
                this.m_chkSmallVertices.Checked = sm_oGUISettings.ReadBool(this.Name, p.cb(-167887295), true);
                this.m_chkSmallElements.Checked = sm_oGUISettings.ReadBool(this.Name, p.cb(-167887274), false);
            };
            this.ResumeLayout(false);

        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Saves the four checkbox states under the same section and keys that the Load handler
        /// reads, so the next dialog opens the same way. The Load defaults are true for the first
        /// three and false for small elements.
        /// </summary>
        private void OnFormClosed(object e, EventArgs m)
        {
            sm_oGUISettings.WriteBool(this.Name, p.cb(-167887202), this.m_chkVisibleOutline.Checked);
            sm_oGUISettings.WriteBool(this.Name, p.cb(-167887250), m_chkVisibleOutlineSize.Checked);
            sm_oGUISettings.WriteBool(this.Name, p.cb(-167887295), m_chkSmallVertices.Checked);
            sm_oGUISettings.WriteBool(this.Name, p.cb(-167887274), m_chkSmallElements.Checked);
        }

        /// <summary>
        /// While edges cross, shows an error box and returns without setting DialogResult or
        /// closing, so the user can keep editing.
        /// </summary>
        private void OnOKClick(object e, EventArgs m)
        {
            if (m_otlMain.p_bEdgesCrossing)
            {
                MessageBox.Show(ResourceManagerEx.GetString(p.cb(-167887318)), ResourceManagerEx.GetString(p.cb(-167895094)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnCancelClick(object e, EventArgs m)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OnVisibleOutlineChecked(object e, EventArgs m)
        {
            m_otlMain.p_bVisible_Edges = this.m_chkVisibleOutline.Checked;
        }

        /// <summary>
        /// Sets the checkbox image to entry 1 of the image list when checked and entry 0 when not,
        /// then passes the state to the view. Any exception is logged and not rethrown.
        /// </summary>
        private void OnSmallElementsChecked(object e, EventArgs m)
        {
            try
            {
                m_chkSmallElements.ImageIndex = m_chkSmallElements.Checked ? 1 : 0;
                m_otlMain.p_bSmallVertices = m_chkSmallElements.Checked;
            }
            catch (Exception ex)
            {
                Core.LogEx.Log(ex.ToString());
            }
        }

        private void OnDefaultOutlineClick(object e, EventArgs m)
        {
            m_otlMain.SetDefaultOutline();
        }

        private void OnDeleteOutlineClick(object e, EventArgs m)
        {
            m_otlMain.DeleteOutline();
        }

        #endregion

        #region Private variables

        private IContainer components;
        private Button m_btnHelp;
        private Button m_btnCancel;
        private Button m_btnOK;
        /// <summary>
        /// This box drives the view's p_bVisible_Vertices, while m_chkSmallElements drives
        /// p_bSmallVertices.
        /// </summary>
        private CheckBox m_chkSmallVertices;
        private CheckBox m_chkVisibleOutline;
        private CheckBox m_chkVisibleOutlineSize;
        private Button m_btnDeleteOutline;
        private Button m_btnDefaultOutline;
        private CheckBox m_chkSmallElements;
        private ImageList m_imgCheckBoxes;

        /// <summary>
        /// Holds the outline state; every button and checkbox on the form reads it or changes it.
        /// </summary>
        private OutlineView m_otlMain;

        #endregion


    }
}
