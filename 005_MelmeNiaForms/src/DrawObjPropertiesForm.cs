/*
 * Edits the shared properties of one or more selected library-item drawing objects at once:
 * position, size, rotation, transparency, border and 3D options. On load it reads every selected
 * object and shows a value only where all of them agree. Where they differ, the control is left
 * blank or indeterminate. On OK, each control that holds a definite value becomes a target value,
 * with float.MinValue or null meaning "leave as is". That target is applied to every object whose
 * current value differs, each changed object is snapshotted once into a single undo step, and the
 * step is pushed only if something changed. The drawing origin and a factor of ten convert between
 * stored coordinates and the numbers shown.
 */
namespace MelmeNia.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Core;
    using Controls;
    using Data;
    using Resources;

    /// <summary>
    /// Summary description for DrawObjPropertiesForm.
    /// </summary>
    public class DrawObjPropertiesForm : BaseForm
    {
        #region Members

        //
        // Required designer variable.
        //
        private System.ComponentModel.IContainer components = null;

        private NumericUpDownEx m_nudObjSizeHeight;
        private Label m_lblObjSize1;
        private Label m_lblObjSize2;
        private NumericUpDownEx m_nudObjSizeWidth;
        private Button m_btnHelp;
        private Button m_btnCancel;
        private Button m_btnOK;
        private Label m_lblObjCoordsY;
        private Label m_lblObjCoordsX;
        /// <summary>
        /// Holds the rotation angle. The eight angle radio buttons write preset values into it
        /// through OnAngleRadioChanged, and it is editable only while m_rdbObjAngle0 is checked.
        /// </summary>
        private NumericUpDownEx m_nudObjAngle;
        private NumericUpDownEx m_nudObjPosY;
        private NumericUpDownEx m_nudObjPosX;
        private Label label5;
        /// <summary>
        /// Despite its name, this box holds the objects' p_fBorderSize, read and written without
        /// the factor of ten used for positions and sizes.
        /// </summary>
        private NumericUpDownEx m_nudObjSegmentLength;
        private CheckBox m_chbBorderVisible;
        private TabControl m_tcTabMain;
        private TabPage m_tpageGeometry;
        private HeaderLine heaUnitsCoords;
        private HeaderLine heaTransparency;
        private HeaderLine heaUnitsSize;
        private HeaderLine heaPosition;
        /// <summary>
        /// m_rdbObjAngle0 selects a free angle and the others are presets; the code maps names with
        /// an underscore to negative angles, for example m_rdbObjAngle_45 to -45. All eight sit on
        /// the same tab page, so only one can be checked at a time.
        /// </summary>
        private RadioButton m_rdbObjAngle0;
        private RadioButton m_rdbObjAngle45;
        private RadioButton m_rdbObjAngle90;
        private RadioButton m_rdbObjAngle135;
        private RadioButton m_rdbObjAngle180;
        private RadioButton m_rdbObjAngle_45;
        private RadioButton m_rdbObjAngle_90;
        private RadioButton m_rdbObjAngle_135;
        private Label m_lblObjRotation;
        private ColorPickerEx m_cpBorderColor;
        private TabPage m_tpageAppearance;
        private HeaderLine heaAppearance;
        private TextBox m_txbGraphicsFile;
        private ColorPickerEx m_cpObjColor;
        private ColorPicker m_cbObjColor;
        private HeaderLine heaAdvanced;
        private HeaderLine heaGraphicsFile;
        private CheckBox m_chbTransparentColorEnabled;
        /// <summary>
        /// Not a numeric level: checked maps to transparency level 128 and unchecked to 255 in both
        /// OnLoadHandler and OnOKHandler.
        /// </summary>
        private CheckBox m_chbTransparentLevel;
        private TabPage m_tpageOptions;
        private TabPage m_tpageTurtle;
        private TabPage m_tpage3DObject;
        private Panel m_pnlObjList3D;
        private CheckBox m_chbVisible3D;
        private HeaderLine heaVisible3D;
        private Panel m_pnlCheckTiles;
        private CheckBox m_chbCheckTiles;
        private HeaderLine heaCheckTiles;
        private Panel m_pnlTurtleAdvanced;
        private NumericUpDownEx m_nudObjHeight;
        private Label m_lblObjHeight;
        private NumericUpDownEx m_nudObjDistance;
        private Label m_lblObjDistance;
        private Panel m_pnlTurtleFile;
        private TextBox m_txbObjPath;
        private HeaderLine heaObjPath;
        private HeaderLine heaTurtleOptions;
        /// <summary>
        /// Neither rendering mode radio is checked when the selected objects' modes differ, and
        /// OnOKHandler reads that as "leave the mode unchanged".
        /// </summary>
        private RadioButton m_rdbRenderModeSimple;
        private RadioButton m_rdbRenderModeComplex;
        private HeaderLine heaRenderingMode;
        private Button m_btnAdvanced;

        /// <summary>
        /// The selected layer of this drawing supplies the objects, and its document owns the undo
        /// manager used on OK.
        /// </summary>
        private CDrawingSet m_oDrawing;
        /// <summary>
        /// OnLoadHandler and m_btnAdvanced_Click read element 0, so the list must hold at least one
        /// object. Every element is treated as a CDrawObjLibraryItem.
        /// </summary>
        private List<CDrawObjBase> m_liObjects;
        /// <summary>
        /// Shown X is (stored X - origin X) / 10 and shown Y is (origin Y - stored Y) / 10, so the
        /// Y axis is flipped between storage and display.
        /// </summary>
        private PointF m_ptOrigin = new PointF(0, 0);
        /// <summary>
        /// Stays null until Advanced is first clicked. Null means the advanced rotation parameters
        /// are never compared or written on OK.
        /// </summary>
        private CLibraryItem m_refLibraryItem;
        /// <summary>
        /// Overwritten in OnLoadHandler with the first object's item type, and later read by
        /// GetHelpPage.
        /// </summary>
        private CLibraryItem.EItemType m_eItemType = CLibraryItem.EItemType.eObject;

        #endregion
        #region Construction

        /// <summary>
        /// Escape is routed to the same handler as Cancel, so Esc closes with DialogResult.Cancel.
        /// Both color pickers start white, which is what they show when the objects' colors differ.
        /// </summary>
        public DrawObjPropertiesForm()
        {
            InitializeComponent();

            this.p_evOnEscapeHandler += this.OnCloseEventHandler;
            m_cpBorderColor.p_colColor = Color.White;
            m_cpObjColor.p_colColor = Color.White;
        }

        /// <summary>
        /// The dialog needs this constructor for real use: without it m_liObjects stays null and
        /// OnLoadHandler fails at m_liObjects[0].
        /// </summary>
        public DrawObjPropertiesForm(CDrawingSet i_oSelectedDrawing)
            : this()
        {
            m_oDrawing = i_oSelectedDrawing;
            // The selection is taken from the layer's selected-objects property at construction
            // time, so later changes to the property's value are not seen.
            m_liObjects = m_oDrawing.p_oSelectedLayer.p_liSelectedObjects;
            // PointF is a struct, so the origin is copied here and later origin changes do not
            // affect the conversions in this dialog.
            m_ptOrigin = m_oDrawing.p_ptOrigin;
        }

        #endregion
        #region Help methods

        /// <summary>
        /// OnLoadHandler appends " - name" to the caption, and this method strips it again; for
        /// example, a caption of "Props - Chair" gives "Props". A caption without " - " is returned
        /// whole.
        /// </summary>
        protected override string GetHelpTitle()
        {
            int iIndex = this.Text.IndexOf(" - ");

            if (iIndex != -1)
                return this.Text.Substring(0, iIndex);
            else
                return this.Text;
        }

        /// <summary>
        /// The page depends on the type captured in OnLoadHandler; any item type other than tile or
        /// object yields an empty string.
        /// </summary>
        protected override string GetHelpPage()
        {
            if (m_eItemType == CLibraryItem.EItemType.eTile)
                return "DrawObjProperties.html";

            if (m_eItemType == CLibraryItem.EItemType.eObject)
                return "DrawObjProperties_ImageObject.html";

            return string.Empty;
        }

        #endregion
        #region Clean up

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on explicit disposal; base.Dispose runs in
            // both cases.
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DrawObjPropertiesForm));
            this.m_nudObjSizeHeight = new NumericUpDownEx();
            this.m_lblObjSize1 = new Label();
            this.m_lblObjSize2 = new Label();
            this.m_nudObjSizeWidth = new NumericUpDownEx();
            this.m_btnHelp = new Button();
            this.m_btnCancel = new Button();
            this.m_btnOK = new Button();
            this.m_nudObjAngle = new NumericUpDownEx();
            this.m_nudObjPosY = new NumericUpDownEx();
            this.m_lblObjCoordsY = new Label();
            this.m_lblObjCoordsX = new Label();
            this.m_nudObjPosX = new NumericUpDownEx();
            this.m_chbBorderVisible = new CheckBox();
            this.label5 = new Label();
            this.m_nudObjSegmentLength = new NumericUpDownEx();
            this.m_tcTabMain = new TabControl();
            this.m_tpageGeometry = new TabPage();
            this.m_lblObjRotation = new Label();
            this.m_rdbObjAngle45 = new RadioButton();
            this.m_rdbObjAngle0 = new RadioButton();
            this.heaPosition = new HeaderLine();
            this.heaTransparency = new HeaderLine();
            this.heaUnitsCoords = new HeaderLine();
            this.m_rdbObjAngle90 = new RadioButton();
            this.m_rdbObjAngle180 = new RadioButton();
            this.m_rdbObjAngle135 = new RadioButton();
            this.m_tpageAppearance = new TabPage();
            this.m_cpObjColor = new ColorPickerEx();
            this.m_cbObjColor = new ColorPicker(this.components);
            this.heaAppearance = new HeaderLine();
            this.m_chbTransparentLevel = new CheckBox();
            this.m_chbTransparentColorEnabled = new CheckBox();
            this.heaGraphicsFile = new HeaderLine();
            this.m_txbGraphicsFile = new TextBox();
            this.m_tpageOptions = new TabPage();
            this.m_cpBorderColor = new ColorPickerEx();
            this.heaUnitsSize = new HeaderLine();
            this.m_tpage3DObject = new TabPage();
            this.m_pnlTurtleAdvanced = new Panel();
            this.heaAdvanced = new HeaderLine();
            this.m_btnAdvanced = new Button();
            this.heaRenderingMode = new HeaderLine();
            this.m_rdbRenderModeSimple = new RadioButton();
            this.m_rdbRenderModeComplex = new RadioButton();
            this.heaTurtleOptions = new HeaderLine();
            this.m_nudObjDistance = new NumericUpDownEx();
            this.m_lblObjDistance = new Label();
            this.m_nudObjHeight = new NumericUpDownEx();
            this.m_lblObjHeight = new Label();
            this.m_pnlTurtleFile = new Panel();
            this.m_txbObjPath = new TextBox();
            this.heaObjPath = new HeaderLine();
            this.m_tpageTurtle = new TabPage();
            this.m_pnlCheckTiles = new Panel();
            this.m_chbCheckTiles = new CheckBox();
            this.heaCheckTiles = new HeaderLine();
            this.m_pnlObjList3D = new Panel();
            this.m_chbVisible3D = new CheckBox();
            this.heaVisible3D = new HeaderLine();
            this.m_rdbObjAngle_45 = new RadioButton();
            this.m_rdbObjAngle_90 = new RadioButton();
            this.m_rdbObjAngle_135 = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjSizeHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjSizeWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjPosY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjPosX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjSegmentLength)).BeginInit();
            this.m_tcTabMain.SuspendLayout();
            this.m_tpageGeometry.SuspendLayout();
            this.m_tpageAppearance.SuspendLayout();
            this.m_cpObjColor.SuspendLayout();
            this.m_tpageOptions.SuspendLayout();
            this.m_tpage3DObject.SuspendLayout();
            this.m_pnlTurtleAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjHeight)).BeginInit();
            this.m_pnlTurtleFile.SuspendLayout();
            this.m_tpageTurtle.SuspendLayout();
            this.m_pnlCheckTiles.SuspendLayout();
            this.m_pnlObjList3D.SuspendLayout();
            this.SuspendLayout();
            //
            // m_nudObjSizeHeight
            //
            this.m_nudObjSizeHeight.DecimalPlaces = 1;
            this.m_nudObjSizeHeight.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_nudObjSizeHeight, "m_nudObjSizeHeight");
            this.m_nudObjSizeHeight.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_nudObjSizeHeight.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_nudObjSizeHeight.Name = "m_nudObjSizeHeight";
            this.m_nudObjSizeHeight.p_fValue = 0.1f;
            this.m_nudObjSizeHeight.p_sValue = "0.1";
            this.m_nudObjSizeHeight.Value = new decimal(new int[] { 1, 0, 0, 65536 });
            //
            // m_lblObjSize1
            //
            resources.ApplyResources(this.m_lblObjSize1, "m_lblObjSize1");
            this.m_lblObjSize1.Name = "m_lblObjSize1";
            //
            // m_lblObjSize2
            //
            resources.ApplyResources(this.m_lblObjSize2, "m_lblObjSize2");
            this.m_lblObjSize2.Name = "m_lblObjSize2";
            //
            // m_nudObjSizeWidth
            //
            this.m_nudObjSizeWidth.DecimalPlaces = 1;
            this.m_nudObjSizeWidth.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_nudObjSizeWidth, "m_nudObjSizeWidth");
            this.m_nudObjSizeWidth.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_nudObjSizeWidth.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_nudObjSizeWidth.Name = "m_nudObjSizeWidth";
            this.m_nudObjSizeWidth.p_fValue = 0.1f;
            this.m_nudObjSizeWidth.p_sValue = "0.1";
            this.m_nudObjSizeWidth.Value = new decimal(new int[] { 1, 0, 0, 65536 });
            //
            // m_btnHelp
            //
            resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
            this.m_btnHelp.Name = "m_btnHelp";
            this.m_btnHelp.Click += new System.EventHandler(this.OnHelpHandler);
            //
            // m_btnCancel
            //
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Click += new System.EventHandler(this.OnCloseEventHandler);
            //
            // m_btnOK
            //
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Click += new System.EventHandler(this.OnOKHandler);
            //
            // m_nudObjAngle
            //
            this.m_nudObjAngle.DecimalPlaces = 1;
            resources.ApplyResources(this.m_nudObjAngle, "m_nudObjAngle");
            this.m_nudObjAngle.Maximum = new decimal(new int[] { 35999, 0, 0, 131072 });
            this.m_nudObjAngle.Minimum = new decimal(new int[] { 35999, 0, 0, -2147352576 });
            this.m_nudObjAngle.Name = "m_nudObjAngle";
            this.m_nudObjAngle.p_fValue = 0f;
            this.m_nudObjAngle.p_sValue = "0.0";
            //
            // m_nudObjPosY
            //
            this.m_nudObjPosY.DecimalPlaces = 2;
            this.m_nudObjPosY.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_nudObjPosY, "m_nudObjPosY");
            this.m_nudObjPosY.Maximum = new decimal(new int[] { 2500, 0, 0, 0 });
            this.m_nudObjPosY.Minimum = new decimal(new int[] { 500, 0, 0, -2147483648 });
            this.m_nudObjPosY.Name = "m_nudObjPosY";
            this.m_nudObjPosY.p_fValue = 0f;
            this.m_nudObjPosY.p_sValue = "0.00";
            //
            // m_lblObjCoordsY
            //
            resources.ApplyResources(this.m_lblObjCoordsY, "m_lblObjCoordsY");
            this.m_lblObjCoordsY.Name = "m_lblObjCoordsY";
            //
            // m_lblObjCoordsX
            //
            resources.ApplyResources(this.m_lblObjCoordsX, "m_lblObjCoordsX");
            this.m_lblObjCoordsX.Name = "m_lblObjCoordsX";
            //
            // m_nudObjPosX
            //
            this.m_nudObjPosX.DecimalPlaces = 2;
            this.m_nudObjPosX.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_nudObjPosX, "m_nudObjPosX");
            this.m_nudObjPosX.Maximum = new decimal(new int[] { 2500, 0, 0, 0 });
            this.m_nudObjPosX.Minimum = new decimal(new int[] { 500, 0, 0, -2147483648 });
            this.m_nudObjPosX.Name = "m_nudObjPosX";
            this.m_nudObjPosX.p_fValue = 0f;
            this.m_nudObjPosX.p_sValue = "0.00";
            //
            // m_chbBorderVisible
            //
            resources.ApplyResources(this.m_chbBorderVisible, "m_chbBorderVisible");
            this.m_chbBorderVisible.Name = "m_chbBorderVisible";
            this.m_chbBorderVisible.UseVisualStyleBackColor = true;
            this.m_chbBorderVisible.CheckStateChanged += new System.EventHandler(this.OnBorderColorCheckChanged);
            //
            // label5
            //
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            //
            // m_nudObjSegmentLength
            //
            this.m_nudObjSegmentLength.DecimalPlaces = 1;
            this.m_nudObjSegmentLength.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            resources.ApplyResources(this.m_nudObjSegmentLength, "m_nudObjSegmentLength");
            this.m_nudObjSegmentLength.Name = "m_nudObjSegmentLength";
            this.m_nudObjSegmentLength.p_fValue = 0f;
            this.m_nudObjSegmentLength.p_sValue = "0.0";
            //
            // m_tcTabMain
            //
            this.m_tcTabMain.Controls.Add(this.m_tpageGeometry);
            this.m_tcTabMain.Controls.Add(this.m_tpageAppearance);
            this.m_tcTabMain.Controls.Add(this.m_tpageOptions);
            this.m_tcTabMain.Controls.Add(this.m_tpage3DObject);
            this.m_tcTabMain.Controls.Add(this.m_tpageTurtle);
            resources.ApplyResources(this.m_tcTabMain, "m_tcTabMain");
            this.m_tcTabMain.Name = "m_tcTabMain";
            this.m_tcTabMain.SelectedIndex = 0;
            //
            // m_tpageGeometry
            //
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle_45);
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle_90);
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle_135);
            this.m_tpageGeometry.Controls.Add(this.m_lblObjRotation);
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle45);
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle0);
            this.m_tpageGeometry.Controls.Add(this.heaPosition);
            this.m_tpageGeometry.Controls.Add(this.heaTransparency);
            this.m_tpageGeometry.Controls.Add(this.heaUnitsCoords);
            this.m_tpageGeometry.Controls.Add(this.m_lblObjCoordsX);
            this.m_tpageGeometry.Controls.Add(this.m_nudObjPosX);
            this.m_tpageGeometry.Controls.Add(this.m_nudObjPosY);
            this.m_tpageGeometry.Controls.Add(this.m_lblObjCoordsY);
            this.m_tpageGeometry.Controls.Add(this.m_nudObjSizeHeight);
            this.m_tpageGeometry.Controls.Add(this.m_lblObjSize1);
            this.m_tpageGeometry.Controls.Add(this.m_lblObjSize2);
            this.m_tpageGeometry.Controls.Add(this.m_nudObjSizeWidth);
            this.m_tpageGeometry.Controls.Add(this.m_nudObjAngle);
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle90);
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle180);
            this.m_tpageGeometry.Controls.Add(this.m_rdbObjAngle135);
            resources.ApplyResources(this.m_tpageGeometry, "m_tpageGeometry");
            this.m_tpageGeometry.Name = "m_tpageGeometry";
            this.m_tpageGeometry.UseVisualStyleBackColor = true;
            //
            // m_lblObjRotation
            //
            resources.ApplyResources(this.m_lblObjRotation, "m_lblObjRotation");
            this.m_lblObjRotation.Name = "m_lblObjRotation";
            //
            // m_rdbObjAngle45
            //
            resources.ApplyResources(this.m_rdbObjAngle45, "m_rdbObjAngle45");
            this.m_rdbObjAngle45.Name = "m_rdbObjAngle45";
            this.m_rdbObjAngle45.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // m_rdbObjAngle0
            //
            resources.ApplyResources(this.m_rdbObjAngle0, "m_rdbObjAngle0");
            this.m_rdbObjAngle0.Name = "m_rdbObjAngle0";
            this.m_rdbObjAngle0.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // heaPosition
            //
            resources.ApplyResources(this.heaPosition, "heaPosition");
            this.heaPosition.Name = "heaPosition";
            this.heaPosition.TabStop = false;
            //
            // heaTransparency
            //
            resources.ApplyResources(this.heaTransparency, "heaTransparency");
            this.heaTransparency.Name = "heaTransparency";
            this.heaTransparency.TabStop = false;
            //
            // heaUnitsCoords
            //
            resources.ApplyResources(this.heaUnitsCoords, "heaUnitsCoords");
            this.heaUnitsCoords.Name = "heaUnitsCoords";
            this.heaUnitsCoords.TabStop = false;
            //
            // m_rdbObjAngle90
            //
            resources.ApplyResources(this.m_rdbObjAngle90, "m_rdbObjAngle90");
            this.m_rdbObjAngle90.Name = "m_rdbObjAngle90";
            this.m_rdbObjAngle90.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // m_rdbObjAngle180
            //
            resources.ApplyResources(this.m_rdbObjAngle180, "m_rdbObjAngle180");
            this.m_rdbObjAngle180.Name = "m_rdbObjAngle180";
            this.m_rdbObjAngle180.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // m_rdbObjAngle135
            //
            resources.ApplyResources(this.m_rdbObjAngle135, "m_rdbObjAngle135");
            this.m_rdbObjAngle135.Name = "m_rdbObjAngle135";
            this.m_rdbObjAngle135.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // m_tpageAppearance
            //
            this.m_tpageAppearance.Controls.Add(this.m_cpObjColor);
            this.m_tpageAppearance.Controls.Add(this.heaAppearance);
            this.m_tpageAppearance.Controls.Add(this.m_chbTransparentLevel);
            this.m_tpageAppearance.Controls.Add(this.m_chbTransparentColorEnabled);
            this.m_tpageAppearance.Controls.Add(this.heaGraphicsFile);
            this.m_tpageAppearance.Controls.Add(this.m_txbGraphicsFile);
            resources.ApplyResources(this.m_tpageAppearance, "m_tpageAppearance");
            this.m_tpageAppearance.Name = "m_tpageAppearance";
            this.m_tpageAppearance.UseVisualStyleBackColor = true;
            //
            // m_cpObjColor
            //
            this.m_cpObjColor.Controls.Add(this.m_cbObjColor);
            resources.ApplyResources(this.m_cpObjColor, "m_cpObjColor");
            this.m_cpObjColor.Name = "m_cpObjColor";
            this.m_cpObjColor.p_bColorChanged = false;
            this.m_cpObjColor.p_colColor = Color.White;
            //
            // m_cbObjColor
            //
            this.m_cbObjColor.Color = Color.White;
            resources.ApplyResources(this.m_cbObjColor, "m_cbObjColor");
            this.m_cbObjColor.DrawMode = DrawMode.OwnerDrawFixed;
            this.m_cbObjColor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbObjColor.Items.AddRange(new object[] {
                resources.GetString("m_cbObjColor.Items")});
            this.m_cbObjColor.Name = "m_cbObjColor";
            this.m_cbObjColor.p_bColorChanged = false;
            //
            // heaAppearance
            //
            resources.ApplyResources(this.heaAppearance, "heaAppearance");
            this.heaAppearance.Name = "heaAppearance";
            this.heaAppearance.TabStop = false;
            //
            // m_chbTransparentLevel
            //
            resources.ApplyResources(this.m_chbTransparentLevel, "m_chbTransparentLevel");
            this.m_chbTransparentLevel.Name = "m_chbTransparentLevel";
            this.m_chbTransparentLevel.UseVisualStyleBackColor = true;
            //
            // m_chbTransparentColorEnabled
            //
            resources.ApplyResources(this.m_chbTransparentColorEnabled, "m_chbTransparentColorEnabled");
            this.m_chbTransparentColorEnabled.Name = "m_chbTransparentColorEnabled";
            this.m_chbTransparentColorEnabled.UseVisualStyleBackColor = true;
            this.m_chbTransparentColorEnabled.CheckedChanged += new System.EventHandler(this.OnTransparentColorCheckChanged);
            //
            // heaGraphicsFile
            //
            resources.ApplyResources(this.heaGraphicsFile, "heaGraphicsFile");
            this.heaGraphicsFile.Name = "heaGraphicsFile";
            this.heaGraphicsFile.TabStop = false;
            //
            // m_txbGraphicsFile
            //
            resources.ApplyResources(this.m_txbGraphicsFile, "m_txbGraphicsFile");
            this.m_txbGraphicsFile.Name = "m_txbGraphicsFile";
            this.m_txbGraphicsFile.ReadOnly = true;
            //
            // m_tpageOptions
            //
            this.m_tpageOptions.Controls.Add(this.m_cpBorderColor);
            this.m_tpageOptions.Controls.Add(this.heaUnitsSize);
            this.m_tpageOptions.Controls.Add(this.m_chbBorderVisible);
            this.m_tpageOptions.Controls.Add(this.label5);
            this.m_tpageOptions.Controls.Add(this.m_nudObjSegmentLength);
            resources.ApplyResources(this.m_tpageOptions, "m_tpageOptions");
            this.m_tpageOptions.Name = "m_tpageOptions";
            this.m_tpageOptions.UseVisualStyleBackColor = true;
            //
            // m_cpBorderColor
            //
            resources.ApplyResources(this.m_cpBorderColor, "m_cpBorderColor");
            this.m_cpBorderColor.Name = "m_cpBorderColor";
            this.m_cpBorderColor.p_bColorChanged = false;
            this.m_cpBorderColor.p_colColor = Color.White;
            //
            // heaUnitsSize
            //
            resources.ApplyResources(this.heaUnitsSize, "heaUnitsSize");
            this.heaUnitsSize.Name = "heaUnitsSize";
            this.heaUnitsSize.TabStop = false;
            //
            // m_tpage3DObject
            //
            this.m_tpage3DObject.Controls.Add(this.m_pnlTurtleAdvanced);
            this.m_tpage3DObject.Controls.Add(this.m_pnlTurtleFile);
            resources.ApplyResources(this.m_tpage3DObject, "m_tpage3DObject");
            this.m_tpage3DObject.Name = "m_tpage3DObject";
            this.m_tpage3DObject.UseVisualStyleBackColor = true;
            //
            // m_pnlTurtleAdvanced
            //
            this.m_pnlTurtleAdvanced.Controls.Add(this.heaAdvanced);
            this.m_pnlTurtleAdvanced.Controls.Add(this.m_btnAdvanced);
            this.m_pnlTurtleAdvanced.Controls.Add(this.heaRenderingMode);
            this.m_pnlTurtleAdvanced.Controls.Add(this.m_rdbRenderModeSimple);
            this.m_pnlTurtleAdvanced.Controls.Add(this.m_rdbRenderModeComplex);
            this.m_pnlTurtleAdvanced.Controls.Add(this.heaTurtleOptions);
            this.m_pnlTurtleAdvanced.Controls.Add(this.m_nudObjDistance);
            this.m_pnlTurtleAdvanced.Controls.Add(this.m_lblObjDistance);
            this.m_pnlTurtleAdvanced.Controls.Add(this.m_nudObjHeight);
            this.m_pnlTurtleAdvanced.Controls.Add(this.m_lblObjHeight);
            resources.ApplyResources(this.m_pnlTurtleAdvanced, "m_pnlTurtleAdvanced");
            this.m_pnlTurtleAdvanced.Name = "m_pnlTurtleAdvanced";
            //
            // heaAdvanced
            //
            resources.ApplyResources(this.heaAdvanced, "heaAdvanced");
            this.heaAdvanced.Name = "heaAdvanced";
            this.heaAdvanced.TabStop = false;
            //
            // m_btnAdvanced
            //
            resources.ApplyResources(this.m_btnAdvanced, "m_btnAdvanced");
            this.m_btnAdvanced.Name = "m_btnAdvanced";
            this.m_btnAdvanced.Click += new System.EventHandler(this.m_btnAdvanced_Click);
            //
            // heaRenderingMode
            //
            resources.ApplyResources(this.heaRenderingMode, "heaRenderingMode");
            this.heaRenderingMode.Name = "heaRenderingMode";
            this.heaRenderingMode.TabStop = false;
            //
            // m_rdbRenderModeSimple
            //
            resources.ApplyResources(this.m_rdbRenderModeSimple, "m_rdbRenderModeSimple");
            this.m_rdbRenderModeSimple.Name = "m_rdbRenderModeSimple";
            this.m_rdbRenderModeSimple.UseVisualStyleBackColor = true;
            //
            // m_rdbRenderModeComplex
            //
            resources.ApplyResources(this.m_rdbRenderModeComplex, "m_rdbRenderModeComplex");
            this.m_rdbRenderModeComplex.Name = "m_rdbRenderModeComplex";
            this.m_rdbRenderModeComplex.UseVisualStyleBackColor = true;
            //
            // heaTurtleOptions
            //
            resources.ApplyResources(this.heaTurtleOptions, "heaTurtleOptions");
            this.heaTurtleOptions.Name = "heaTurtleOptions";
            this.heaTurtleOptions.TabStop = false;
            //
            // m_nudObjDistance
            //
            this.m_nudObjDistance.DecimalPlaces = 1;
            resources.ApplyResources(this.m_nudObjDistance, "m_nudObjDistance");
            this.m_nudObjDistance.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_nudObjDistance.Name = "m_nudObjDistance";
            this.m_nudObjDistance.p_fValue = 0f;
            this.m_nudObjDistance.p_sValue = "0.0";
            //
            // m_lblObjDistance
            //
            resources.ApplyResources(this.m_lblObjDistance, "m_lblObjDistance");
            this.m_lblObjDistance.Name = "m_lblObjDistance";
            //
            // m_nudObjHeight
            //
            this.m_nudObjHeight.DecimalPlaces = 1;
            resources.ApplyResources(this.m_nudObjHeight, "m_nudObjHeight");
            this.m_nudObjHeight.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_nudObjHeight.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_nudObjHeight.Name = "m_nudObjHeight";
            this.m_nudObjHeight.p_fValue = 1f;
            this.m_nudObjHeight.p_sValue = "1.0";
            this.m_nudObjHeight.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // m_lblObjHeight
            //
            resources.ApplyResources(this.m_lblObjHeight, "m_lblObjHeight");
            this.m_lblObjHeight.Name = "m_lblObjHeight";
            //
            // m_pnlTurtleFile
            //
            this.m_pnlTurtleFile.Controls.Add(this.m_txbObjPath);
            this.m_pnlTurtleFile.Controls.Add(this.heaObjPath);
            resources.ApplyResources(this.m_pnlTurtleFile, "m_pnlTurtleFile");
            this.m_pnlTurtleFile.Name = "m_pnlTurtleFile";
            //
            // m_txbObjPath
            //
            resources.ApplyResources(this.m_txbObjPath, "m_txbObjPath");
            this.m_txbObjPath.Name = "m_txbObjPath";
            this.m_txbObjPath.ReadOnly = true;
            //
            // heaObjPath
            //
            resources.ApplyResources(this.heaObjPath, "heaObjPath");
            this.heaObjPath.Name = "heaObjPath";
            this.heaObjPath.TabStop = false;
            //
            // m_tpageTurtle
            //
            this.m_tpageTurtle.Controls.Add(this.m_pnlCheckTiles);
            this.m_tpageTurtle.Controls.Add(this.m_pnlObjList3D);
            resources.ApplyResources(this.m_tpageTurtle, "m_tpageTurtle");
            this.m_tpageTurtle.Name = "m_tpageTurtle";
            this.m_tpageTurtle.UseVisualStyleBackColor = true;
            //
            // m_pnlCheckTiles
            //
            this.m_pnlCheckTiles.Controls.Add(this.m_chbCheckTiles);
            this.m_pnlCheckTiles.Controls.Add(this.heaCheckTiles);
            resources.ApplyResources(this.m_pnlCheckTiles, "m_pnlCheckTiles");
            this.m_pnlCheckTiles.Name = "m_pnlCheckTiles";
            //
            // m_chbCheckTiles
            //
            resources.ApplyResources(this.m_chbCheckTiles, "m_chbCheckTiles");
            this.m_chbCheckTiles.Name = "m_chbCheckTiles";
            this.m_chbCheckTiles.UseVisualStyleBackColor = true;
            //
            // heaCheckTiles
            //
            resources.ApplyResources(this.heaCheckTiles, "heaCheckTiles");
            this.heaCheckTiles.Name = "heaCheckTiles";
            this.heaCheckTiles.TabStop = false;
            //
            // m_pnlObjList3D
            //
            this.m_pnlObjList3D.Controls.Add(this.m_chbVisible3D);
            this.m_pnlObjList3D.Controls.Add(this.heaVisible3D);
            resources.ApplyResources(this.m_pnlObjList3D, "m_pnlObjList3D");
            this.m_pnlObjList3D.Name = "m_pnlObjList3D";
            //
            // m_chbVisible3D
            //
            resources.ApplyResources(this.m_chbVisible3D, "m_chbVisible3D");
            this.m_chbVisible3D.Name = "m_chbVisible3D";
            this.m_chbVisible3D.UseVisualStyleBackColor = true;
            //
            // heaVisible3D
            //
            resources.ApplyResources(this.heaVisible3D, "heaVisible3D");
            this.heaVisible3D.Name = "heaVisible3D";
            this.heaVisible3D.TabStop = false;
            //
            // m_rdbObjAngle_45
            //
            resources.ApplyResources(this.m_rdbObjAngle_45, "m_rdbObjAngle_45");
            this.m_rdbObjAngle_45.Name = "m_rdbObjAngle_45";
            this.m_rdbObjAngle_45.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // m_rdbObjAngle_90
            //
            resources.ApplyResources(this.m_rdbObjAngle_90, "m_rdbObjAngle_90");
            this.m_rdbObjAngle_90.Name = "m_rdbObjAngle_90";
            this.m_rdbObjAngle_90.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // m_rdbObjAngle_135
            //
            resources.ApplyResources(this.m_rdbObjAngle_135, "m_rdbObjAngle_135");
            this.m_rdbObjAngle_135.Name = "m_rdbObjAngle_135";
            this.m_rdbObjAngle_135.CheckedChanged += new System.EventHandler(this.OnAngleRadioChanged);
            //
            // DrawObjPropertiesForm
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_tcTabMain);
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DrawObjPropertiesForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OnLoadHandler);
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjSizeHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjSizeWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjPosY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjPosX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjSegmentLength)).EndInit();
            this.m_tcTabMain.ResumeLayout(false);
            this.m_tpageGeometry.ResumeLayout(false);
            this.m_tpageAppearance.ResumeLayout(false);
            this.m_tpageAppearance.PerformLayout();
            this.m_cpObjColor.ResumeLayout(false);
            this.m_tpageOptions.ResumeLayout(false);
            this.m_tpage3DObject.ResumeLayout(false);
            this.m_pnlTurtleAdvanced.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudObjHeight)).EndInit();
            this.m_pnlTurtleFile.ResumeLayout(false);
            this.m_pnlTurtleFile.PerformLayout();
            this.m_tpageTurtle.ResumeLayout(false);
            this.m_pnlCheckTiles.ResumeLayout(false);
            this.m_pnlObjList3D.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        #region Form handling

        /// <summary>
        /// Fills every control from the selection, showing a shared value only when all objects
        /// agree and a blank or indeterminate state otherwise. It also adapts tabs, labels and
        /// caption to the first object's item type.
        /// </summary>
        private void OnLoadHandler(object sender, EventArgs e)
        {
            // The first object is the reference for every comparison. An empty selection throws
            // here, and a first element that is not a CDrawObjLibraryItem leaves oObject null.
            CDrawObjLibraryItem oObject = m_liObjects[0] as CDrawObjLibraryItem;

            // common values initialization
            bool bPathEqual = true;
            // Every flag starts true and can only turn false, so after the loop it means "all
            // objects share the first object's value".
            bool bTypeEqual = true;
            bool bPosXEqual = true;
            bool bPosYEqual = true;
            bool bSizeWidthEqual = true;
            bool bSizeHeightEqual = true;
            bool bAngleRotationEqual = true;
            bool bImageTransparentEnabledEqual = true;
            bool bImageTransparentColorEqual = true;
            bool bTransparencyLevelEqual = true;
            bool bBorderSizeEqual = true;
            bool bBorderVisibleEqual = true;
            bool bBorderColorEqual = true;
            bool bObjectPathEqual = true;
            bool bRenderingModeEqual = true;
            bool bHeightEqual = true;
            bool bDistanceEqual = true;
            bool bVisible3D = true;
            bool bCheckTiles = true;

            // common values acquisition
            string liStorage = oObject.p_oLibraryItem.p_sItemPath;
            CLibraryItem.EItemType liType = oObject.p_oLibraryItem.p_eItemType;
            // The type is stored so that the help page later matches the kind of item being
            // edited.
            m_eItemType = liType;
            float doPosX = oObject.p_ptPosition.X;
            float doPosY = oObject.p_ptPosition.Y;
            float doSizeWidth = oObject.p_szSize.Width;
            float doSizeHeight = oObject.p_szSize.Height;
            float rotAngle = oObject.p_fRotAngle;
            bool isImageTransparentColor = oObject.p_bImageTransparentColorEnabled;
            Color colorImageTransparentColor = oObject.p_colImageTransparentColor;
            // Any level other than 255 counts as "transparency on", so 128 and every other non-255
            // level look the same in the dialog.
            bool isTransparencyLevel = !(oObject.p_nTransparencyLevel == 255);
            float doBorderSize = oObject.p_fBorderSize;
            bool isBorderVisible = oObject.p_bBorderVisible;
            // The alpha is forced to 255, so border colors that differ only in alpha count as
            // equal.
            Color colorBorderColor = Color.FromArgb(255, oObject.p_colBorderColor);
            string objPath = oObject.p_oLibraryItem.p_sObjectPath;
            CLibraryItem.ERenderingMode renderMode = oObject.p_oLibraryItem.p_eRenderingMode;
            float objHeight = oObject.p_oLibraryItem.p_fDepthHeight;
            float objDistance = oObject.p_oLibraryItem.p_fDistance;
            bool bVisible3DOrig = oObject.p_oLibraryItem.p_bVisible3D;
            bool bCheckTilesOrig = oObject.p_oLibraryItem.p_bCheckTiles;

            // loop through all objects and compare the common values
            foreach (CDrawObjLibraryItem drawObjLibrary in m_liObjects)
            {
                // The first object is compared with itself, so a single selection keeps every flag
                // true. The foreach casts each element, so a selected object of another type
                // throws InvalidCastException.
                if (bPathEqual && liStorage != drawObjLibrary.p_oLibraryItem.p_sItemPath)
                    bPathEqual = false;

                if (bTypeEqual && liType != drawObjLibrary.p_oLibraryItem.p_eItemType)
                    bTypeEqual = false;

                if (bPosXEqual)
                {
                    // Position and size are compared through MathUtils.AreValuesEqual. The angle,
                    // border size, height and distance below use exact float comparison.
                    if (!MathUtils.AreValuesEqual(doPosX, drawObjLibrary.p_ptPosition.X))
                        bPosXEqual = false;
                }

                if (bPosYEqual)
                {
                    if (!MathUtils.AreValuesEqual(doPosY, drawObjLibrary.p_ptPosition.Y))
                        bPosYEqual = false;
                }

                if (bSizeWidthEqual)
                {
                    if (!MathUtils.AreValuesEqual(doSizeWidth, drawObjLibrary.p_szSize.Width))
                        bSizeWidthEqual = false;
                }

                if (bSizeHeightEqual)
                {
                    if (!MathUtils.AreValuesEqual(doSizeHeight, drawObjLibrary.p_szSize.Height))
                        bSizeHeightEqual = false;
                }

                if (bAngleRotationEqual)
                {
                    if (rotAngle != drawObjLibrary.p_fRotAngle)
                        bAngleRotationEqual = false;
                }

                if (bImageTransparentEnabledEqual)
                {
                    if (isImageTransparentColor != drawObjLibrary.p_bImageTransparentColorEnabled)
                        bImageTransparentEnabledEqual = false;
                }

                if (bImageTransparentColorEqual)
                {
                    // Colors are compared by ToArgb, so a named color and an unnamed one with the
                    // same components count as equal, which Color's own equality would not do.
                    if (colorImageTransparentColor.ToArgb() != drawObjLibrary.p_colImageTransparentColor.ToArgb())
                        bImageTransparentColorEqual = false;
                }

                // Applies the same 255-versus-other mapping as isTransparencyLevel to each object.
                bool bTr = !(drawObjLibrary.p_nTransparencyLevel == 255);
                if (bTransparencyLevelEqual && isTransparencyLevel != bTr)
                    bTransparencyLevelEqual = false;

                if (bBorderSizeEqual && doBorderSize != drawObjLibrary.p_fBorderSize)
                    bBorderSizeEqual = false;

                if (bBorderVisibleEqual && isBorderVisible != drawObjLibrary.p_bBorderVisible)
                    bBorderVisibleEqual = false;

                Color drawObjBorderColor = Color.FromArgb(255, drawObjLibrary.p_colBorderColor);
                if (bBorderColorEqual && colorBorderColor.ToArgb() != drawObjBorderColor.ToArgb())
                    bBorderColorEqual = false;

                if (bObjectPathEqual && objPath != drawObjLibrary.p_oLibraryItem.p_sObjectPath)
                    bObjectPathEqual = false;

                if (bRenderingModeEqual && renderMode != drawObjLibrary.p_oLibraryItem.p_eRenderingMode)
                    bRenderingModeEqual = false;

                if (bHeightEqual && objHeight != drawObjLibrary.p_oLibraryItem.p_fDepthHeight)
                    bHeightEqual = false;

                if (bDistanceEqual && objDistance != drawObjLibrary.p_oLibraryItem.p_fDistance)
                    bDistanceEqual = false;

                if (bVisible3D && bVisible3DOrig != drawObjLibrary.p_oLibraryItem.p_bVisible3D)
                    bVisible3D = false;

                if (bCheckTiles && bCheckTilesOrig != drawObjLibrary.p_oLibraryItem.p_bCheckTiles)
                    bCheckTiles = false;
            }

            // update of the UI according to object type etc.
            if (liType == CLibraryItem.EItemType.eTile)
            {
                // For tiles the size cannot be edited, the 3D tab is removed and the check-tiles
                // panel is hidden; OnOKHandler then finds the size unchanged unless it differs
                // from the stored value.
                m_nudObjSizeWidth.Enabled = false;
                m_nudObjSizeHeight.Enabled = false;
                m_tcTabMain.TabPages.Remove(m_tpage3DObject);

                m_pnlCheckTiles.Visible = false;
                this.Text = ResourceManagerEx.GetString("DlgDrawObjPropertiesTitle");
                m_tpageOptions.Text = ResourceManagerEx.GetString("TextUnknownObject");
                // Produces a header such as " Name (mm)", using the localized object-kind text.
                heaUnitsSize.p_sHeaderText = string.Format(" {0} (mm)", ResourceManagerEx.GetString("TextUnknownObject"));
            }
            else
            {
                if (liType == CLibraryItem.EItemType.eObject)
                {
                    // The advanced 3D panel, and with it the Advanced button, is disabled when the
                    // objects' 3D paths differ or when the shared path is empty.
                    if (!bObjectPathEqual || (bObjectPathEqual && objPath == string.Empty))
                        m_pnlTurtleAdvanced.Enabled = false;

                    // update of the UI according to image object view
                    if (oObject.p_oLibraryItem.p_eImageObjectView == CLibraryItem.EImageObjectView.eFromWall)
                    {
                        // The labels follow only the first object's image object view, even when
                        // the selection mixes views.
                        m_lblObjHeight.Text = ResourceManagerEx.GetString("TextObjectHeightWidth") + ":";
                        m_lblObjDistance.Text = ResourceManagerEx.GetString("TextObjectDistanceLength") + ":";
                    }
                    else
                    {
                        m_lblObjHeight.Text = ResourceManagerEx.GetString("TextObjectHeightLength") + ":";
                        m_lblObjDistance.Text = ResourceManagerEx.GetString("TextObjectDistanceWidth") + ":";
                    }

                    this.Text = ResourceManagerEx.GetString("DlgDrawObjPropertiesTitleImage");
                    m_tpageOptions.Text = ResourceManagerEx.GetString("TextImageObject");
                    heaUnitsSize.p_sHeaderText = string.Format(" {0} (mm)", ResourceManagerEx.GetString("TextImageObject"));
                }
            }

            // Always opens on the geometry tab, whichever tabs were removed above.
            m_tcTabMain.SelectedTab = m_tpageGeometry;

            // show the values if all are equal, otherwise leave empty
            if (bPathEqual)
                this.Text = this.Text + " - " + Path.GetFileNameWithoutExtension(oObject.p_oLibraryItem.p_sItemName);
            else
                this.Text = this.Text + " - " + ResourceManagerEx.GetString("TextMany");

            // For example, stored X 250 with origin X 50 shows (250 - 50) / 10 = 20. An empty
            // p_sValue leaves the box blank, and OnOKHandler reads a blank box as "keep each
            // object's own value".
            if (bPosXEqual)
                m_nudObjPosX.p_fValue = (doPosX - m_ptOrigin.X) / 10;
            else
                m_nudObjPosX.p_sValue = string.Empty;

            // Y is flipped: origin Y 300 and stored Y 100 show (300 - 100) / 10 = 20.
            if (bPosYEqual)
                m_nudObjPosY.p_fValue = (m_ptOrigin.Y - doPosY) / 10;
            else
                m_nudObjPosY.p_sValue = string.Empty;

            // Sizes are shown divided by ten without an origin shift; for example, a stored width
            // of 150 shows 15.
            if (bSizeWidthEqual)
                m_nudObjSizeWidth.p_fValue = doSizeWidth / 10;
            else
                m_nudObjSizeWidth.p_sValue = string.Empty;

            if (bSizeHeightEqual)
                m_nudObjSizeHeight.p_fValue = doSizeHeight / 10;
            else
                m_nudObjSizeHeight.p_sValue = string.Empty;

            // Cleared first, so when the angles differ no radio is checked and the numeric box is
            // blank.
            m_rdbObjAngle0.Checked = false;

            if (bAngleRotationEqual)
            {
                // update of the UI according to angle of rotation
                m_rdbObjAngle45.Checked = (rotAngle == 45) ? true : false;
                m_rdbObjAngle90.Checked = (rotAngle == 90) ? true : false;
                m_rdbObjAngle135.Checked = (rotAngle == 135) ? true : false;
                m_rdbObjAngle180.Checked = (rotAngle == 180) ? true : false;
                m_rdbObjAngle_45.Checked = (rotAngle == -45) ? true : false;
                m_rdbObjAngle_90.Checked = (rotAngle == -90) ? true : false;
                m_rdbObjAngle_135.Checked = (rotAngle == -135) ? true : false;

                // No preset matched, so the free-angle radio is checked. Setting Checked raises
                // OnAngleRadioChanged, which resets the box to 0 and enables it.
                if (!(m_rdbObjAngle45.Checked || m_rdbObjAngle90.Checked || m_rdbObjAngle135.Checked || m_rdbObjAngle180.Checked || m_rdbObjAngle_45.Checked || m_rdbObjAngle_90.Checked || m_rdbObjAngle_135.Checked))
                {
                    m_rdbObjAngle0.Checked = true;
                }

                // This must come after the radios are set, to restore the real angle. For example,
                // with an angle of 30 the free radio is checked, the handler sets 0, and this line
                // puts back 30. For a preset it rewrites the same value the handler already set.
                m_nudObjAngle.p_fValue = rotAngle;
                // The box can be edited only for a free angle; a preset keeps it disabled.
                m_nudObjAngle.Enabled = m_rdbObjAngle0.Checked;
            }
            else
                m_nudObjAngle.p_sValue = string.Empty;

            // The friendly path needs both the path and the type to agree, because the type picks
            // which settings helper formats it. A type other than tile or object leaves the text
            // box as designed.
            if (bPathEqual && bTypeEqual)
            {
                // update of the UI according to storage
                if (liType == CLibraryItem.EItemType.eTile)
                    m_txbGraphicsFile.Text = BaseForm.sm_oAppSettings.GetFriendlyPath_Tiles(liStorage);
                else if (liType == CLibraryItem.EItemType.eObject)
                    m_txbGraphicsFile.Text = BaseForm.sm_oAppSettings.GetFriendlyPath_Objects(liStorage);
            }
            else
                m_txbGraphicsFile.Text = ResourceManagerEx.GetString("TextMany");

            // The box starts indeterminate and is overwritten only when all objects agree;
            // OnOKHandler treats indeterminate as "no change".
            m_chbTransparentColorEnabled.CheckState = CheckState.Indeterminate;
            if (bImageTransparentEnabledEqual)
                m_chbTransparentColorEnabled.CheckState = (isImageTransparentColor == true) ? CheckState.Checked : CheckState.Unchecked;

            // When the colors differ, the picker keeps the white set in the constructor.
            if (bImageTransparentColorEqual)
                m_cpObjColor.p_colColor = colorImageTransparentColor;
            // The transparent-color picker is usable only in the Checked state; indeterminate
            // disables it as well.
            m_cpObjColor.Enabled = m_chbTransparentColorEnabled.CheckState == CheckState.Checked;

            // update of the UI according to transparency
            m_chbTransparentLevel.CheckState = CheckState.Indeterminate;
            if (bTransparencyLevelEqual)
                m_chbTransparentLevel.CheckState = (isTransparencyLevel == true) ? CheckState.Checked : CheckState.Unchecked;

            // The border size is shown as stored, without dividing by ten.
            if (bBorderSizeEqual)
                m_nudObjSegmentLength.p_fValue = doBorderSize;
            else
                m_nudObjSegmentLength.p_sValue = string.Empty;

            // Changing CheckState raises CheckStateChanged, and OnBorderColorCheckChanged then
            // enables the border color picker only when the final state is Checked.
            m_chbBorderVisible.CheckState = CheckState.Indeterminate;
            if (bBorderVisibleEqual)
                m_chbBorderVisible.CheckState = (isBorderVisible == true) ? CheckState.Checked : CheckState.Unchecked;

            if (bBorderColorEqual)
                m_cpBorderColor.p_colColor = colorBorderColor;

            // When the 3D paths differ, the read-only box shows the localized "many" text.
            if (bObjectPathEqual)
                m_txbObjPath.Text = BaseForm.sm_oAppSettings.GetFriendlyPath_Objects3D(objPath);
            else
                m_txbObjPath.Text = ResourceManagerEx.GetString("TextMany");

            // If the modes differ, or the mode is neither eImage nor eObject3D, no radio is
            // checked and OnOKHandler leaves the mode alone.
            if (bRenderingModeEqual)
            {
                if (renderMode == CLibraryItem.ERenderingMode.eImage)
                    m_rdbRenderModeSimple.Checked = true;
                else if (renderMode == CLibraryItem.ERenderingMode.eObject3D)
                    m_rdbRenderModeComplex.Checked = true;
            }

            // Height and distance use the same divide-by-ten display as sizes.
            if (bHeightEqual)
                m_nudObjHeight.p_fValue = objHeight / 10;
            else
                m_nudObjHeight.p_sValue = string.Empty;

            if (bDistanceEqual)
                m_nudObjDistance.p_fValue = objDistance / 10;
            else
                m_nudObjDistance.p_sValue = string.Empty;

            // Both 3D option boxes follow the same pattern: indeterminate unless every object
            // agrees.
            m_chbVisible3D.CheckState = CheckState.Indeterminate;
            if (bVisible3D)
                m_chbVisible3D.CheckState = (bVisible3DOrig == true) ? CheckState.Checked : CheckState.Unchecked;

            m_chbCheckTiles.CheckState = CheckState.Indeterminate;
            if (bCheckTiles)
                m_chbCheckTiles.CheckState = (bCheckTilesOrig == true) ? CheckState.Checked : CheckState.Unchecked;
        }

        /// <summary>
        /// Turns each control into a target value or a "no change" marker, then walks all selected
        /// objects and writes only the values that differ. Each changed object is saved once into a
        /// shared undo step before its first change.
        /// </summary>
        private void OnOKHandler(object sender, EventArgs e)
        {
            // This reverses the load conversion: a shown 20 with origin X 50 gives 50 + 200 = 250.
            // A blank box gives float.MinValue, which every later check treats as "keep the
            // object's own value".
            float doObjPosX = (m_nudObjPosX.p_bIsEmpty == false) ? m_ptOrigin.X + m_nudObjPosX.p_fValue * 10 : float.MinValue;
            // Y is flipped back: a shown 20 with origin Y 300 gives 300 - 200 = 100.
            float doObjPosY = (m_nudObjPosY.p_bIsEmpty == false) ? m_ptOrigin.Y - m_nudObjPosY.p_fValue * 10 : float.MinValue;
            float doObjSizeWidth = (m_nudObjSizeWidth.p_bIsEmpty == false) ? m_nudObjSizeWidth.p_fValue * 10 : float.MinValue;
            float doObjSizeHeight = (m_nudObjSizeHeight.p_bIsEmpty == false) ? m_nudObjSizeHeight.p_fValue * 10 : float.MinValue;

            // The angle is taken as shown, in the same units as p_fRotAngle, with no scaling.
            float doRot = (m_nudObjAngle.p_bIsEmpty == false) ? m_nudObjAngle.p_fValue : float.MinValue;

            // A boxed bool where null means the box is indeterminate and the property is left
            // alone.
            object boChecked = null;
            if (m_chbTransparentColorEnabled.CheckState != CheckState.Indeterminate)
                boChecked = (m_chbTransparentColorEnabled.CheckState == CheckState.Checked) ? true : false;

            // Color.Transparent marks "no color change". A color is taken only when the box is
            // checked and the picker reports that the user changed it, so merely opening the
            // picker writes nothing.
            Color colObjTranspColor = Color.Transparent;
            if (boChecked != null)
            {
                if ((bool)boChecked == true && m_cpObjColor.p_bColorChanged)
                    colObjTranspColor = m_cpObjColor.p_colColor;
            }

            // Null again means indeterminate. Checked and unchecked later map to levels 128 and
            // 255.
            object boChecked1 = null;
            if (m_chbTransparentLevel.CheckState != CheckState.Indeterminate)
                boChecked1 = (m_chbTransparentLevel.CheckState == CheckState.Checked) ? true : false;

            // The border size is not scaled, matching the load side.
            float doObjBorderSize = (m_nudObjSegmentLength.p_bIsEmpty == false) ? m_nudObjSegmentLength.p_fValue : float.MinValue;

            object boChecked2 = null;
            if (m_chbBorderVisible.CheckState != CheckState.Indeterminate)
                boChecked2 = (m_chbBorderVisible.CheckState == CheckState.Checked) ? true : false;

            // The border color counts only when the border is set visible and the picker was
            // changed.
            Color colObjBorderColor = Color.Transparent;
            if (boChecked2 != null && (bool)boChecked2)
            {
                if (m_cpBorderColor.p_bColorChanged)
                    colObjBorderColor = m_cpBorderColor.p_colColor;
            }

            // Null when neither radio is checked, for example when the objects' modes differed at
            // load.
            object renMode = null;
            if (m_rdbRenderModeSimple.Checked)
                renMode = CLibraryItem.ERenderingMode.eImage;
            else if (m_rdbRenderModeComplex.Checked)
                renMode = CLibraryItem.ERenderingMode.eObject3D;

            // Height and distance are multiplied back by ten, with float.MinValue when blank.
            float doObjHeight = (m_nudObjHeight.p_bIsEmpty == false) ? m_nudObjHeight.p_fValue * 10 : float.MinValue;
            float doObjDistance = (m_nudObjDistance.p_bIsEmpty == false) ? m_nudObjDistance.p_fValue * 10 : float.MinValue;

            object boChecked3 = null;
            if (m_chbVisible3D.CheckState != CheckState.Indeterminate)
                boChecked3 = (m_chbVisible3D.CheckState == CheckState.Checked) ? true : false;

            object boChecked4 = null;
            if (m_chbCheckTiles.CheckState != CheckState.Indeterminate)
                boChecked4 = (m_chbCheckTiles.CheckState == CheckState.Checked) ? true : false;

            // record undo step
            CUndoStep oUndoStep = m_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(m_oDrawing.p_oSelectedLayer);

            // One undo step covers the whole edit. bApplied records whether any object actually
            // changed.
            bool bApplied = false;
            foreach (CDrawObjLibraryItem drawObjOther in m_liObjects)
            {
                // Every property block below checks this flag, so each object is saved at most
                // once, before its first modification, and the memento holds its state from before
                // the edit.
                bool bBackupMade = false;

                float doOtherPosX = drawObjOther.p_ptPosition.X;
                float doOtherPosY = drawObjOther.p_ptPosition.Y;
                // && binds tighter than ||, so the object moves when either axis has a definite
                // target that differs from its current coordinate.
                if (doObjPosX != float.MinValue && doObjPosX != doOtherPosX || doObjPosY != float.MinValue && doObjPosY != doOtherPosY)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    // The offset is computed per axis, with 0 for a blank or equal axis. For
                    // example, target X 300 and current X 250 with a blank Y give offset (50, 0).
                    // The object is moved with MoveByOffset rather than given a new position.
                    float x = (doObjPosX != float.MinValue && doObjPosX != doOtherPosX) ? doObjPosX - doOtherPosX : 0;
                    float y = (doObjPosY != float.MinValue && doObjPosY != doOtherPosY) ? doObjPosY - doOtherPosY : 0;

                    PointF ptOffset = new PointF(x, y);
                    drawObjOther.MoveByOffset(ptOffset);
                }

                float doOtherSizeWidth = drawObjOther.p_szSize.Width;
                float doOtherSizeHeight = drawObjOther.p_szSize.Height;
                if (doObjSizeWidth != float.MinValue && doObjSizeWidth != doOtherSizeWidth || doObjSizeHeight != float.MinValue && doObjSizeHeight != doOtherSizeHeight)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    // A blank or equal dimension keeps the object's current value, so width and
                    // height can be changed independently.
                    drawObjOther.p_szSize = new SizeF(
                        (doObjSizeWidth != float.MinValue && doObjSizeWidth != doOtherSizeWidth) ? doObjSizeWidth : doOtherSizeWidth,
                        (doObjSizeHeight != float.MinValue && doObjSizeHeight != doOtherSizeHeight) ? doObjSizeHeight : doOtherSizeHeight);
                }

                float doOtherRotAngle = drawObjOther.p_fRotAngle;
                if (doRot != float.MinValue && doRot != doOtherRotAngle)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    // The same angle is written to every object whose angle differs.
                    drawObjOther.p_fRotAngle = doRot;
                }

                bool bOtherImageTransparentEnabled = drawObjOther.p_bImageTransparentColorEnabled;
                if (boChecked != null && (bool)boChecked != bOtherImageTransparentEnabled)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_bImageTransparentColorEnabled = (bool)boChecked;
                }

                Color drawObjOtherImageTransparentColor = drawObjOther.p_colImageTransparentColor;
                // The sentinel is compared by ARGB value, so only a color actually picked (and not
                // equal to the object's) is written.
                if (colObjTranspColor.ToArgb() != Color.Transparent.ToArgb() && colObjTranspColor.ToArgb() != drawObjOtherImageTransparentColor.ToArgb())
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_colImageTransparentColor = colObjTranspColor;
                }

                // Checked forces level 128 and unchecked forces 255, so any other stored level is
                // overwritten whenever the box has a definite state.
                if (boChecked1 != null)
                {
                    int iOtherTransparencyLevel = drawObjOther.p_nTransparencyLevel;
                    if ((bool)boChecked1)
                    {
                        if (iOtherTransparencyLevel != 128)
                        {
                            if (bBackupMade == false)
                            {
                                bBackupMade = true;
                                // make undo backup
                                CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                                oUndoStep.AddMementoObject(obj);
                            }

                            drawObjOther.p_nTransparencyLevel = 128;
                        }
                    }
                    else if (iOtherTransparencyLevel != 255)
                    {
                        if (bBackupMade == false)
                        {
                            bBackupMade = true;
                            // make undo backup
                            CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                            oUndoStep.AddMementoObject(obj);
                        }

                        drawObjOther.p_nTransparencyLevel = 255;
                    }
                }

                // The border size is written only when the box holds a value that differs from the
                // object's.
                float doOtherBorderSize = drawObjOther.p_fBorderSize;
                if (doObjBorderSize != float.MinValue && doObjBorderSize != doOtherBorderSize)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_fBorderSize = doObjBorderSize;
                }

                bool bOtherBorderVisible = drawObjOther.p_bBorderVisible;
                if (boChecked2 != null && (bool)boChecked2 != bOtherBorderVisible)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_bBorderVisible = (bool)boChecked2;
                }

                Color drawObjOtherBorderColor = drawObjOther.p_colBorderColor;
                // This uses the same sentinel rule as the transparent color: nothing is written
                // unless a border color was picked.
                if (colObjBorderColor.ToArgb() != Color.Transparent.ToArgb() && colObjBorderColor.ToArgb() != drawObjOtherBorderColor.ToArgb())
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_colBorderColor = colObjBorderColor;
                }

                CLibraryItem.ERenderingMode otherRenderingMode = drawObjOther.p_oLibraryItem.p_eRenderingMode;
                // renMode is unboxed only after the null check, so an unset mode never reaches the
                // cast.
                if (renMode != null && (CLibraryItem.ERenderingMode)renMode != otherRenderingMode)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_oLibraryItem.p_eRenderingMode = (CLibraryItem.ERenderingMode)renMode;
                }

                float doOtherObjHeight = drawObjOther.p_oLibraryItem.p_fDepthHeight;
                // The height is compared in stored units, after the ×10 conversion above.
                if (doObjHeight != float.MinValue && doObjHeight != doOtherObjHeight)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_oLibraryItem.p_fDepthHeight = doObjHeight;
                }

                float doOtherObjDistance = drawObjOther.p_oLibraryItem.p_fDistance;
                if (doObjDistance != float.MinValue && doObjDistance != doOtherObjDistance)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_oLibraryItem.p_fDistance = doObjDistance;
                }

                // replacement of advanced parameters
                if (m_refLibraryItem != null)
                {
                    // if some advanced parameter has been changed
                    float rotXOrig = drawObjOther.p_oLibraryItem.p_fRotationX;
                    float rotYOrig = drawObjOther.p_oLibraryItem.p_fRotationY;
                    float rotZOrig = drawObjOther.p_oLibraryItem.p_fRotationZ;
                    string orderOrig = drawObjOther.p_oLibraryItem.p_sRotationOrder;
                    bool bOrderCW_Orig = drawObjOther.p_oLibraryItem.p_bOrderCW;

                    // These are the values left in the clone by the advanced dialog.
                    float rotXNew = m_refLibraryItem.p_fRotationX;
                    float rotYNew = m_refLibraryItem.p_fRotationY;
                    float rotZNew = m_refLibraryItem.p_fRotationZ;
                    string orderNew = m_refLibraryItem.p_sRotationOrder;
                    bool bOrderCW_New = m_refLibraryItem.p_bOrderCW;

                    // If any of the five rotation parameters differs, all five are copied, so the
                    // object ends up with the clone's complete set.
                    if (rotXNew != rotXOrig || rotYNew != rotYOrig || rotZNew != rotZOrig ||
                        orderNew != orderOrig || bOrderCW_New != bOrderCW_Orig)
                    {
                        if (bBackupMade == false)
                        {
                            bBackupMade = true;
                            // make undo backup
                            CDrawObjBase pObj = drawObjOther.SaveToMementoObj(null);
                            oUndoStep.AddMementoObject(pObj);
                        }

                        drawObjOther.p_oLibraryItem.p_fRotationX = rotXNew;
                        drawObjOther.p_oLibraryItem.p_fRotationY = rotYNew;
                        drawObjOther.p_oLibraryItem.p_fRotationZ = rotZNew;
                        drawObjOther.p_oLibraryItem.p_sRotationOrder = orderNew;
                        drawObjOther.p_oLibraryItem.p_bOrderCW = bOrderCW_New;
                    }
                }

                bool bOtherVisible3D = drawObjOther.p_oLibraryItem.p_bVisible3D;
                // The 3D visibility and check-tiles flags follow the same null-means-unchanged
                // rule.
                if (boChecked3 != null && (bool)boChecked3 != bOtherVisible3D)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_oLibraryItem.p_bVisible3D = (bool)boChecked3;
                }

                bool bOtherCheckTiles = drawObjOther.p_oLibraryItem.p_bCheckTiles;
                if (boChecked4 != null && (bool)boChecked4 != bOtherCheckTiles)
                {
                    if (bBackupMade == false)
                    {
                        bBackupMade = true;
                        // make undo backup
                        CDrawObjBase obj = drawObjOther.SaveToMementoObj(null);
                        oUndoStep.AddMementoObject(obj);
                    }

                    drawObjOther.p_oLibraryItem.p_bCheckTiles = (bool)boChecked4;
                }

                // bApplied becomes true if at least one object was snapshotted, and therefore
                // changed.
                if (bBackupMade)
                {
                    bApplied = true;
                }
            }

            // if any change made push undo step
            if (bApplied == true)
            {
                // The undo step is pushed only when an object changed; otherwise it is discarded.
                m_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep(oUndoStep);
            }

            // OK is returned even when nothing changed.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Used for Cancel and Escape. Nothing has been written to the objects, since all writes
        /// happen in OnOKHandler, and any advanced clone is dropped with the form.
        /// </summary>
        private void OnCloseEventHandler(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnHelpHandler(object sender, EventArgs e)
        {
            ShowHelp();
        }

        #endregion
        #region UI event handling

        private void OnBorderColorCheckChanged(object sender, EventArgs e)
        {
            // The border color picker is enabled only in the Checked state; unchecked and
            // indeterminate both disable it.
            m_cpBorderColor.Enabled = m_chbBorderVisible.CheckState == CheckState.Checked;
        }

        private void OnTransparentColorCheckChanged(object sender, EventArgs e)
        {
            // This mirrors OnBorderColorCheckChanged for the transparent-color picker.
            m_cpObjColor.Enabled = m_chbTransparentColorEnabled.CheckState == CheckState.Checked;
        }

        /// <summary>
        /// Wired to CheckedChanged on all eight angle radios, so it runs for both the radio losing
        /// the check and the one gaining it. The outcome depends only on which radio is checked
        /// now.
        /// </summary>
        private void OnAngleRadioChanged(object sender, EventArgs e)
        {
            if (m_rdbObjAngle0.Checked == true)
            {
                m_nudObjAngle.p_fValue = 0;
                m_nudObjAngle.Enabled = true;

                return;
            }

            // If no radio is checked, for example mid-switch, the box is disabled and keeps its
            // value.
            m_nudObjAngle.Enabled = false;

            // Since only one radio in the group can be checked, at most one of the preset branches
            // below sets a value. The negative presets are tested after the positive chain and
            // each returns.
            if (m_rdbObjAngle45.Checked == true)
                m_nudObjAngle.p_fValue = 45;
            else if (m_rdbObjAngle90.Checked == true)
                m_nudObjAngle.p_fValue = 90;
            else if (m_rdbObjAngle135.Checked == true)
                m_nudObjAngle.p_fValue = 135;
            else if (m_rdbObjAngle180.Checked == true)
                m_nudObjAngle.p_fValue = 180;

            if (m_rdbObjAngle_45.Checked == true)
            {
                m_nudObjAngle.p_fValue = -45;
                return;
            }

            if (m_rdbObjAngle_90.Checked == true)
            {
                m_nudObjAngle.p_fValue = -90;
                return;
            }

            if (m_rdbObjAngle_135.Checked == true)
            {
                m_nudObjAngle.p_fValue = -135;
                return;
            }
        }

        private void m_btnAdvanced_Click(object sender, EventArgs e)
        {
            // The clone is made once from the first selected object and reused on later clicks, so
            // advanced edits accumulate until OK.
            if (m_refLibraryItem == null)
            {
                // make a clone
                CDrawObjLibraryItem refDrawObject = m_liObjects[0] as CDrawObjLibraryItem;
                m_refLibraryItem = refDrawObject.p_oLibraryItem.CloneLibraryItem();
            }

            // The dialog edits the clone directly. Its return value is not read, and whatever the
            // clone holds is compared with each object on OK.
            LibraryItemAdvancedObjForm dlgLibraryItemAdvancedObj = new LibraryItemAdvancedObjForm(m_refLibraryItem);
            dlgLibraryItemAdvancedObj.ShowDialog();
        }

        #endregion
    }
}
