/*
 * A modal dialog edits a clone of a room document's settings: room dimensions, wall and floor
 * colors, and joint thickness, shown beside a read-only room preview. The constructor clones the
 * settings, applies limits that depend on the license, and loads the values into the controls.
 * Only then does it set m_bInitialized, so the dimension handlers ignore events raised during
 * setup. Dimension and color edits go straight into the clone and refresh the preview, and the
 * shape and wall-label sub-dialogs receive the same clone. OK enforces the demo limits and asks
 * about tiles, then copies the joint and color values and closes with DialogResult.OK, and callers
 * read the result through p_oRoomSettings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using MelmeNia.Resources;
using MelmeNia.Data;
using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Forms;
using MelmeNia.Core;

namespace MelmeNia.Forms
{
	public class RoomSettingsForm : BaseForm
	{
		private const string cHelpName_RoomSettings = "RoomSettings.html";
		private System.ComponentModel.IContainer components;
		private Button m_btnOK;
		private Button m_btnCancel;
		private Button m_btnHelp;
		private TabControl m_tbcMain;
		private TabPage m_tbsRoomMain;
		private TabPage m_tbsWall;
		private TabPage m_tbsFloor;
		private HeaderLine m_hdrRoomDimensions;
		private Label m_lblRoomWidth;
		private Label m_lblRoomHeight;
		private Label m_lblRoomLength;
		private NumericUpDownEx m_nudRoomWidth;
		private NumericUpDownEx m_nudRoomLength;
		private NumericUpDownEx m_nudRoomHeight;
		private Label m_lblRoomUnit;
		private RoomView m_rvwRoomPreview;
		private Button m_btnRoomShape;
		private HeaderLine m_hdrWallColors;
		private HeaderLine m_hdrWallIcons;
		private Label m_lblWallColor;
		private ColorPickerEx m_cplWallColor;
		private Label m_lblWallJoints;
		private NumericUpDownEx m_nudWallJointThickness;
		private Label m_lblWallJointColor;
		private ColorPickerEx m_cplWallJointColor;
		private HeaderLine m_hdrFloorDimensions;
		private HeaderLine m_hdrFloorColors;
		private Label m_lblFloorColor;
		private ColorPickerEx m_cplFloorColor;
		private Label m_lblFloorJoints;
		private NumericUpDownEx m_nudFloorJointThickness;
		private Label m_lblFloorJointColor;
		private ColorPickerEx m_cplFloorJointColor;
		private Button m_btnWallLabels;
		private Label m_lblWall1Caption;
		private Label m_lblWall2Caption;
		/// <summary>
		/// Stays false until the constructor has loaded every control, because setting p_fValue
		/// there can raise ValueChanged, and without this guard those events would resize the
		/// settings.
		/// </summary>
		private bool m_bInitialized = false;
		/// <summary>
		/// When this is true, OK skips the check on whether changing the room shape would disturb
		/// existing tiles.
		/// </summary>
		private bool m_bNewProject = true;
		private CRoomDocument m_oRoomDocument;
		/// <summary>
		/// Working clone that all edits in this dialog go into; callers read it back through
		/// p_oRoomSettings.
		/// </summary>
		private CRoomSettings m_oRoomSettings;

		public RoomSettingsForm()
		{
			InitializeComponent();

			// Escape is routed to the same handler as the Cancel button, so both close with
			// DialogResult.Cancel.
			p_evOnEscapeHandler += new EventHandler(OnEscapeButtonClicked);
		}

		public RoomSettingsForm(bool i_bNewProject, CRoomDocument i_oRoomDocument) : this()
		{
			m_bNewProject = i_bNewProject;

			m_oRoomDocument = i_oRoomDocument;
			m_oRoomSettings = m_oRoomDocument.p_oRoomSettings.CloneRoomSettings();

			if(RegistrationManager.sp_bDemoMode)
			{
				if (i_bNewProject)
				{
					// Document units are ten times the control units, so 1400, 1800 and 2200 show
					// as 140, 180 and 220, which are exactly the limits OK enforces in demo mode.
					m_oRoomSettings.SetRoomSize(1400f, 1800f, 2200f);
				}
			}
			else if (RegistrationManager.sp_eLicenseType == RegistrationManager.ELicenseType.ltLimitedMicro)
			{
				// These maxima are in control units and replace the designer maxima of 500, 500
				// and 350.
				m_nudRoomWidth.Maximum = 400;
				m_nudRoomLength.Maximum = 400;
				m_nudRoomHeight.Maximum = 300;
			}
			else if (RegistrationManager.sp_eLicenseType == RegistrationManager.ELicenseType.ltLimitedTiny)
			{
				m_nudRoomWidth.Maximum = 2000;
				m_nudRoomLength.Maximum = 2000;
				m_nudRoomHeight.Maximum = 1000;
			}

			m_rvwRoomPreview.p_eMode = RoomView.EMode.eReadOnly;
			m_rvwRoomPreview.p_bVisible_Vertices = false;
			m_rvwRoomPreview.p_bVisible_Edges = true;
			m_rvwRoomPreview.p_bVisible_Labels = true;
			m_rvwRoomPreview.p_bVisible_Dimensions = true;

			// Controls show document values divided by 10, and the OnUpdate_ methods multiply them
			// back; for example, a width of 2000 shows as 200.0.
			m_nudRoomWidth.p_fValue = m_oRoomSettings.p_fRoomDocumentWidth / 10f;
			m_nudRoomLength.p_fValue = m_oRoomSettings.p_fRoomDocumentLength / 10f;
			m_nudRoomHeight.p_fValue = m_oRoomSettings.p_fRoomDocumentHeight / 10f;
			// Joint sizes are copied without scaling, unlike the room dimensions.
			m_nudWallJointThickness.p_fValue = m_oRoomSettings.p_fWallJointSize;
			m_cplWallColor.p_colColor = m_oRoomSettings.p_colWallColor;
			m_cplWallJointColor.p_colColor = m_oRoomSettings.p_colWallJointColor;
			m_nudFloorJointThickness.p_fValue = m_oRoomSettings.p_fFloorJointSize;
			m_cplFloorColor.p_colColor = m_oRoomSettings.p_colFloorColor;
			m_cplFloorJointColor.p_colColor = m_oRoomSettings.p_colFloorJointColor;

			m_rvwRoomPreview.p_colEdges = m_oRoomSettings.p_colWallColor;
			m_rvwRoomPreview.p_colPlane = m_oRoomSettings.p_colFloorColor;

			// Each color change is written into the clone and the preview at once; the wall uses a
			// named handler and the floor an inline one.
			m_cplWallColor.p_cbxColorPicker.p_evColorChanged += new ColorPicker.DColorChanged(OnWallColorChanged);
			m_cplFloorColor.p_cbxColorPicker.p_evColorChanged += new ColorPicker.DColorChanged(delegate(Color e)
				{
					m_oRoomSettings.p_colFloorColor = this.m_cplFloorColor.p_colColor;
					this.m_rvwRoomPreview.p_colPlane = m_cplFloorColor.p_colColor;
				}
			);

			m_bInitialized = true;
		}

		public CRoomSettings p_oRoomSettings
		{
			get
			{
				return m_oRoomSettings;
			}
		}

		#region Data interaction

		/// <summary>
		/// Converts the control value back to document units, for example 250.5 becomes 2505.
		/// </summary>
		private float OnUpdate_RoomWidth()
		{
			return m_nudRoomWidth.p_fValue * 10f;
		}

		private float OnUpdate_RoomLength()
		{
			return m_nudRoomLength.p_fValue * 10f;
		}

		private float OnUpdate_RoomHeight()
		{
			return m_nudRoomHeight.p_fValue * 10f;
		}

		#endregion

		protected override String GetHelpPage()
		{
			return cHelpName_RoomSettings;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void OnOKButtonClick(object sender, EventArgs e)
		{
			// Limits are in control units. If any value exceeds its limit, the message is shown,
			// every value over its limit is clamped, and the dialog stays open, so the user must
			// press OK again.
			if (RegistrationManager.sp_bDemoMode)
			{
				Single wmax = 140f;
				Single lmax = 180f;
				Single hmax = 220f;

				if (m_nudRoomWidth.p_fValue > wmax || m_nudRoomLength.p_fValue > lmax || m_nudRoomHeight.p_fValue > hmax)
				{
					String msg = String.Format(StringUtils.Prepare(ResourceManagerEx.GetString("Demo_FreeFeature1Msg")), wmax, lmax, hmax);
					MessageBoxForm.ShowMessage(this, StringUtils.Prepare(ResourceManagerEx.GetString("Demo_FreeFeature1Caption")), msg);

					if (m_nudRoomWidth.p_fValue > wmax) m_nudRoomWidth.p_fValue = wmax;
					if (m_nudRoomLength.p_fValue > lmax) m_nudRoomLength.p_fValue = lmax;
					if (m_nudRoomHeight.p_fValue > hmax) m_nudRoomHeight.p_fValue = hmax;

					return;
				}
			}

			// For an existing project, the user is asked only when tiles exist and the shape
			// differs from the document. Answering No leaves the dialog open with the edits still
			// in the clone.
			if (!m_bNewProject)
			{
				bool bRoomContainsTiles = m_oRoomDocument.CheckIfRoomContainsTiles();
				bool bRoomShapeChanged = m_oRoomDocument.CheckIfRoomShapeChanged(m_oRoomSettings);

				if (bRoomContainsTiles && bRoomShapeChanged && MessageBox.Show(ResourceManagerEx.GetString("RoomSettings_CheckIfTilesWillBeCorrupted"), ResourceManagerEx.GetString("RoomSettings_CaptionWarning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					return;
			}

			// Dimensions were already applied live by the change handlers; only the joint and
			// color values are copied here, and the wall and floor colors are written again.
			m_oRoomSettings.p_fWallJointSize = m_nudWallJointThickness.p_fValue;
			m_oRoomSettings.p_colWallColor = m_cplWallColor.p_colColor;
			m_oRoomSettings.p_colWallJointColor = m_cplWallJointColor.p_colColor;
			m_oRoomSettings.p_fFloorJointSize = m_nudFloorJointThickness.p_fValue;
			m_oRoomSettings.p_colFloorColor = m_cplFloorColor.p_colColor;
			m_oRoomSettings.p_colFloorJointColor = m_cplFloorJointColor.p_colColor;

			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnEscapeButtonClicked(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void OnHelpButtonClick(object sender, EventArgs e)
		{
			ShowHelp();
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// Gives the preview the room size and the floor outline converted to IRoomVertex; this
			// same call is repeated after each change that can alter the floor.
			m_rvwRoomPreview.SetPlaneParams(m_oRoomSettings.p_szRoomDocumentSize, m_oRoomSettings.p_liFloorVertices.ConvertAll<IRoomVertex>(CFloorVertex.def_oFloorVertexToRoomVertex));
		}

		private void OnRoom_DimensionChanged_WidthLength(object sender, EventArgs e)
		{
			if (!m_bInitialized)
				return;

			// Runs on both ValueChanged and Leave; if the converted values already match the
			// clone, it returns without resizing the floor or redrawing the preview.
			if (m_oRoomSettings.p_fRoomDocumentWidth == OnUpdate_RoomWidth() && m_oRoomSettings.p_fRoomDocumentLength == OnUpdate_RoomLength())
				return;

			m_oRoomSettings.ResizeFloor(OnUpdate_RoomWidth(), OnUpdate_RoomLength());
			m_rvwRoomPreview.SetPlaneParams(m_oRoomSettings.p_szRoomDocumentSize, m_oRoomSettings.p_liFloorVertices.ConvertAll<IRoomVertex>(CFloorVertex.def_oFloorVertexToRoomVertex));
		}

		private void OnRoom_DimensionChanged_Height(object sender, EventArgs e)
		{
			if (!m_bInitialized)
				return;

			if (m_oRoomSettings.p_fRoomDocumentHeight == OnUpdate_RoomHeight())
				return;

			// Height only resizes the walls, and the floor-plan preview is not redrawn.
			m_oRoomSettings.ResizeWalls(OnUpdate_RoomHeight());
		}

		private void OnRoomShapeClick(object sender, EventArgs e)
		{
			// The sub-dialog receives the working clone itself, and the preview is refreshed only
			// when it closes with OK.
			RoomSettingsShapeForm frmRoomShape = new RoomSettingsShapeForm(m_oRoomSettings);
			if (frmRoomShape.ShowDialog() == DialogResult.OK)
			{
				m_rvwRoomPreview.SetPlaneParams(m_oRoomSettings.p_szRoomDocumentSize, m_oRoomSettings.p_liFloorVertices.ConvertAll<IRoomVertex>(CFloorVertex.def_oFloorVertexToRoomVertex));
			}
		}

		/// <summary>
		/// The color argument is not used; the color is read back from the picker control.
		/// </summary>
		private void OnWallColorChanged(Color e)
		{
			m_oRoomSettings.p_colWallColor = m_cplWallColor.p_colColor;
			m_rvwRoomPreview.p_colEdges = m_cplWallColor.p_colColor;
		}

		private void OnWallLabelsClick(object sender, EventArgs e)
		{
			RoomSettingsWallLabelsForm frmRoomWallLabels = new RoomSettingsWallLabelsForm(m_oRoomSettings);
			if (frmRoomWallLabels.ShowDialog() == DialogResult.OK)
			{
				m_rvwRoomPreview.SetPlaneParams(m_oRoomSettings.p_szRoomDocumentSize, m_oRoomSettings.p_liFloorVertices.ConvertAll<IRoomVertex>(CFloorVertex.def_oFloorVertexToRoomVertex));
			}
		}

		/// <summary>
		/// Designer layout code: it builds the three tabs, sets width and length to 10–500 and
		/// height to 10–350 with one decimal place, and wires the click, ValueChanged, Leave and
		/// Load handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomSettingsForm));
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_tbcMain = new System.Windows.Forms.TabControl();
			this.m_tbsRoomMain = new System.Windows.Forms.TabPage();
			this.m_lblWall2Caption = new System.Windows.Forms.Label();
			this.m_btnRoomShape = new System.Windows.Forms.Button();
			this.m_nudRoomLength = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblRoomLength = new System.Windows.Forms.Label();
			this.m_nudRoomHeight = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblRoomHeight = new System.Windows.Forms.Label();
			this.m_nudRoomWidth = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblRoomWidth = new System.Windows.Forms.Label();
			this.m_hdrRoomDimensions = new MelmeNia.Controls.HeaderLine();
			this.m_tbsWall = new System.Windows.Forms.TabPage();
			this.m_lblWall1Caption = new System.Windows.Forms.Label();
			this.m_btnWallLabels = new System.Windows.Forms.Button();
			this.m_cplWallJointColor = new MelmeNia.Controls.ColorPickerEx();
			this.m_cplWallColor = new MelmeNia.Controls.ColorPickerEx();
			this.m_hdrWallIcons = new MelmeNia.Controls.HeaderLine();
			this.m_lblWallColor = new System.Windows.Forms.Label();
			this.m_lblWallJointColor = new System.Windows.Forms.Label();
			this.m_lblWallJoints = new System.Windows.Forms.Label();
			this.m_nudWallJointThickness = new MelmeNia.Controls.NumericUpDownEx();
			this.m_hdrWallColors = new MelmeNia.Controls.HeaderLine();
			this.m_tbsFloor = new System.Windows.Forms.TabPage();
			this.m_cplFloorJointColor = new MelmeNia.Controls.ColorPickerEx();
			this.m_cplFloorColor = new MelmeNia.Controls.ColorPickerEx();
			this.m_hdrFloorDimensions = new MelmeNia.Controls.HeaderLine();
			this.m_lblFloorColor = new System.Windows.Forms.Label();
			this.m_lblFloorJointColor = new System.Windows.Forms.Label();
			this.m_lblFloorJoints = new System.Windows.Forms.Label();
			this.m_nudFloorJointThickness = new MelmeNia.Controls.NumericUpDownEx();
			this.m_hdrFloorColors = new MelmeNia.Controls.HeaderLine();
			this.m_rvwRoomPreview = new MelmeNia.Controls.RoomView();
			this.m_lblRoomUnit = new System.Windows.Forms.Label();
			this.m_btnHelp = new System.Windows.Forms.Button();
			this.m_tbcMain.SuspendLayout();
			this.m_tbsRoomMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRoomLength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRoomHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRoomWidth)).BeginInit();
			this.m_tbsWall.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nudWallJointThickness)).BeginInit();
			this.m_tbsFloor.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nudFloorJointThickness)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnOK
			// 
			resources.ApplyResources(this.m_btnOK, "m_btnOK");
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Click += new System.EventHandler(this.OnOKButtonClick);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Click += new System.EventHandler(this.OnEscapeButtonClicked);
			// 
			// m_tbcMain
			// 
			this.m_tbcMain.Controls.Add(this.m_tbsRoomMain);
			this.m_tbcMain.Controls.Add(this.m_tbsWall);
			this.m_tbcMain.Controls.Add(this.m_tbsFloor);
			resources.ApplyResources(this.m_tbcMain, "m_tbcMain");
			this.m_tbcMain.Name = "m_tbcMain";
			this.m_tbcMain.SelectedIndex = 0;
			// 
			// m_tbsRoomMain
			// 
			this.m_tbsRoomMain.Controls.Add(this.m_lblWall2Caption);
			this.m_tbsRoomMain.Controls.Add(this.m_btnRoomShape);
			this.m_tbsRoomMain.Controls.Add(this.m_nudRoomLength);
			this.m_tbsRoomMain.Controls.Add(this.m_lblRoomLength);
			this.m_tbsRoomMain.Controls.Add(this.m_nudRoomHeight);
			this.m_tbsRoomMain.Controls.Add(this.m_lblRoomHeight);
			this.m_tbsRoomMain.Controls.Add(this.m_nudRoomWidth);
			this.m_tbsRoomMain.Controls.Add(this.m_lblRoomWidth);
			this.m_tbsRoomMain.Controls.Add(this.m_hdrRoomDimensions);
			resources.ApplyResources(this.m_tbsRoomMain, "m_tbsRoomMain");
			this.m_tbsRoomMain.Name = "m_tbsRoomMain";
			this.m_tbsRoomMain.UseVisualStyleBackColor = true;
			// 
			// m_lblWall2Caption
			// 
			resources.ApplyResources(this.m_lblWall2Caption, "m_lblWall2Caption");
			this.m_lblWall2Caption.Name = "m_lblWall2Caption";
			// 
			// m_btnRoomShape
			// 
			resources.ApplyResources(this.m_btnRoomShape, "m_btnRoomShape");
			this.m_btnRoomShape.Name = "m_btnRoomShape";
			this.m_btnRoomShape.Click += new System.EventHandler(this.OnRoomShapeClick);
			// 
			// m_nudRoomLength
			// 
			this.m_nudRoomLength.DecimalPlaces = 1;
			this.m_nudRoomLength.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.m_nudRoomLength, "m_nudRoomLength");
			this.m_nudRoomLength.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.m_nudRoomLength.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.m_nudRoomLength.Name = "m_nudRoomLength";
			this.m_nudRoomLength.p_fValue = 300F;
			this.m_nudRoomLength.p_sValue = "Door_Width";
			this.m_nudRoomLength.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.m_nudRoomLength.ValueChanged += new System.EventHandler(this.OnRoom_DimensionChanged_WidthLength);
			this.m_nudRoomLength.Leave += new System.EventHandler(this.OnRoom_DimensionChanged_WidthLength);
			// 
			// m_lblRoomLength
			// 
			resources.ApplyResources(this.m_lblRoomLength, "m_lblRoomLength");
			this.m_lblRoomLength.Name = "m_lblRoomLength";
			// 
			// m_nudRoomHeight
			// 
			this.m_nudRoomHeight.DecimalPlaces = 1;
			this.m_nudRoomHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.m_nudRoomHeight, "m_nudRoomHeight");
			this.m_nudRoomHeight.Maximum = new decimal(new int[] {
            350,
            0,
            0,
            0});
			this.m_nudRoomHeight.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.m_nudRoomHeight.Name = "m_nudRoomHeight";
			this.m_nudRoomHeight.p_fValue = 250F;
			this.m_nudRoomHeight.p_sValue = "Door_Height";
			this.m_nudRoomHeight.Value = new decimal(new int[] {
            250,
            0,
            0,
            0});
			this.m_nudRoomHeight.ValueChanged += new System.EventHandler(this.OnRoom_DimensionChanged_Height);
			this.m_nudRoomHeight.Leave += new System.EventHandler(this.OnRoom_DimensionChanged_Height);
			// 
			// m_lblRoomHeight
			// 
			resources.ApplyResources(this.m_lblRoomHeight, "m_lblRoomHeight");
			this.m_lblRoomHeight.Name = "m_lblRoomHeight";
			// 
			// m_nudRoomWidth
			// 
			this.m_nudRoomWidth.DecimalPlaces = 1;
			this.m_nudRoomWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.m_nudRoomWidth, "m_nudRoomWidth");
			this.m_nudRoomWidth.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.m_nudRoomWidth.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.m_nudRoomWidth.Name = "m_nudRoomWidth";
			this.m_nudRoomWidth.p_fValue = 200F;
			this.m_nudRoomWidth.p_sValue = "Door_Thickness";
			this.m_nudRoomWidth.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.m_nudRoomWidth.ValueChanged += new System.EventHandler(this.OnRoom_DimensionChanged_WidthLength);
			this.m_nudRoomWidth.Leave += new System.EventHandler(this.OnRoom_DimensionChanged_WidthLength);
			// 
			// m_lblRoomWidth
			// 
			resources.ApplyResources(this.m_lblRoomWidth, "m_lblRoomWidth");
			this.m_lblRoomWidth.Name = "m_lblRoomWidth";
			// 
			// m_hdrRoomDimensions
			// 
			resources.ApplyResources(this.m_hdrRoomDimensions, "m_hdrRoomDimensions");
			this.m_hdrRoomDimensions.Name = "m_hdrRoomDimensions";
			this.m_hdrRoomDimensions.TabStop = false;
			// 
			// m_tbsWall
			// 
			this.m_tbsWall.Controls.Add(this.m_lblWall1Caption);
			this.m_tbsWall.Controls.Add(this.m_btnWallLabels);
			this.m_tbsWall.Controls.Add(this.m_cplWallJointColor);
			this.m_tbsWall.Controls.Add(this.m_cplWallColor);
			this.m_tbsWall.Controls.Add(this.m_hdrWallIcons);
			this.m_tbsWall.Controls.Add(this.m_lblWallColor);
			this.m_tbsWall.Controls.Add(this.m_lblWallJointColor);
			this.m_tbsWall.Controls.Add(this.m_lblWallJoints);
			this.m_tbsWall.Controls.Add(this.m_nudWallJointThickness);
			this.m_tbsWall.Controls.Add(this.m_hdrWallColors);
			resources.ApplyResources(this.m_tbsWall, "m_tbsWall");
			this.m_tbsWall.Name = "m_tbsWall";
			this.m_tbsWall.UseVisualStyleBackColor = true;
			// 
			// m_lblWall1Caption
			// 
			resources.ApplyResources(this.m_lblWall1Caption, "m_lblWall1Caption");
			this.m_lblWall1Caption.Name = "m_lblWall1Caption";
			// 
			// m_btnWallLabels
			// 
			resources.ApplyResources(this.m_btnWallLabels, "m_btnWallLabels");
			this.m_btnWallLabels.Name = "m_btnWallLabels";
			this.m_btnWallLabels.Click += new System.EventHandler(this.OnWallLabelsClick);
			// 
			// m_cplWallJointColor
			// 
			this.m_cplWallJointColor.p_bColorChanged = false;
			this.m_cplWallJointColor.p_colColor = System.Drawing.Color.White;
			resources.ApplyResources(this.m_cplWallJointColor, "m_cplWallJointColor");
			this.m_cplWallJointColor.Name = "m_cplWallJointColor";
			// 
			// m_cplWallColor
			// 
			this.m_cplWallColor.p_bColorChanged = false;
			this.m_cplWallColor.p_colColor = System.Drawing.Color.White;
			resources.ApplyResources(this.m_cplWallColor, "m_cplWallColor");
			this.m_cplWallColor.Name = "m_cplWallColor";
			// 
			// m_hdrWallIcons
			// 
			resources.ApplyResources(this.m_hdrWallIcons, "m_hdrWallIcons");
			this.m_hdrWallIcons.Name = "m_hdrWallIcons";
			this.m_hdrWallIcons.TabStop = false;
			// 
			// m_lblWallColor
			// 
			resources.ApplyResources(this.m_lblWallColor, "m_lblWallColor");
			this.m_lblWallColor.Name = "m_lblWallColor";
			// 
			// m_lblWallJointColor
			// 
			resources.ApplyResources(this.m_lblWallJointColor, "m_lblWallJointColor");
			this.m_lblWallJointColor.Name = "m_lblWallJointColor";
			// 
			// m_lblWallJoints
			// 
			resources.ApplyResources(this.m_lblWallJoints, "m_lblWallJoints");
			this.m_lblWallJoints.Name = "m_lblWallJoints";
			// 
			// m_nudWallJointThickness
			// 
			this.m_nudWallJointThickness.DecimalPlaces = 1;
			this.m_nudWallJointThickness.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			resources.ApplyResources(this.m_nudWallJointThickness, "m_nudWallJointThickness");
			this.m_nudWallJointThickness.Name = "m_nudWallJointThickness";
			this.m_nudWallJointThickness.p_fValue = 3F;
			this.m_nudWallJointThickness.p_sValue = "Door_Height";
			this.m_nudWallJointThickness.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
			// 
			// m_hdrWallColors
			// 
			resources.ApplyResources(this.m_hdrWallColors, "m_hdrWallColors");
			this.m_hdrWallColors.Name = "m_hdrWallColors";
			this.m_hdrWallColors.TabStop = false;
			// 
			// m_tbsFloor
			// 
			this.m_tbsFloor.Controls.Add(this.m_cplFloorJointColor);
			this.m_tbsFloor.Controls.Add(this.m_cplFloorColor);
			this.m_tbsFloor.Controls.Add(this.m_hdrFloorDimensions);
			this.m_tbsFloor.Controls.Add(this.m_lblFloorColor);
			this.m_tbsFloor.Controls.Add(this.m_lblFloorJointColor);
			this.m_tbsFloor.Controls.Add(this.m_lblFloorJoints);
			this.m_tbsFloor.Controls.Add(this.m_nudFloorJointThickness);
			this.m_tbsFloor.Controls.Add(this.m_hdrFloorColors);
			resources.ApplyResources(this.m_tbsFloor, "m_tbsFloor");
			this.m_tbsFloor.Name = "m_tbsFloor";
			this.m_tbsFloor.UseVisualStyleBackColor = true;
			// 
			// m_cplFloorJointColor
			// 
			this.m_cplFloorJointColor.p_bColorChanged = false;
			this.m_cplFloorJointColor.p_colColor = System.Drawing.Color.White;
			resources.ApplyResources(this.m_cplFloorJointColor, "m_cplFloorJointColor");
			this.m_cplFloorJointColor.Name = "m_cplFloorJointColor";
			// 
			// m_cplFloorColor
			// 
			this.m_cplFloorColor.p_bColorChanged = false;
			this.m_cplFloorColor.p_colColor = System.Drawing.Color.White;
			resources.ApplyResources(this.m_cplFloorColor, "m_cplFloorColor");
			this.m_cplFloorColor.Name = "m_cplFloorColor";
			// 
			// m_hdrFloorDimensions
			// 
			resources.ApplyResources(this.m_hdrFloorDimensions, "m_hdrFloorDimensions");
			this.m_hdrFloorDimensions.Name = "m_hdrFloorDimensions";
			this.m_hdrFloorDimensions.TabStop = false;
			// 
			// m_lblFloorColor
			// 
			resources.ApplyResources(this.m_lblFloorColor, "m_lblFloorColor");
			this.m_lblFloorColor.Name = "m_lblFloorColor";
			// 
			// m_lblFloorJointColor
			// 
			resources.ApplyResources(this.m_lblFloorJointColor, "m_lblFloorJointColor");
			this.m_lblFloorJointColor.Name = "m_lblFloorJointColor";
			// 
			// m_lblFloorJoints
			// 
			resources.ApplyResources(this.m_lblFloorJoints, "m_lblFloorJoints");
			this.m_lblFloorJoints.Name = "m_lblFloorJoints";
			// 
			// m_nudFloorJointThickness
			// 
			this.m_nudFloorJointThickness.DecimalPlaces = 1;
			this.m_nudFloorJointThickness.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			resources.ApplyResources(this.m_nudFloorJointThickness, "m_nudFloorJointThickness");
			this.m_nudFloorJointThickness.Name = "m_nudFloorJointThickness";
			this.m_nudFloorJointThickness.p_fValue = 3F;
			this.m_nudFloorJointThickness.p_sValue = "Door_Height";
			this.m_nudFloorJointThickness.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
			// 
			// m_hdrFloorColors
			// 
			resources.ApplyResources(this.m_hdrFloorColors, "m_hdrFloorColors");
			this.m_hdrFloorColors.Name = "m_hdrFloorColors";
			this.m_hdrFloorColors.TabStop = false;
			// 
			// m_rvwRoomPreview
			// 
			this.m_rvwRoomPreview.p_bVisible_Dimensions = true;
			this.m_rvwRoomPreview.p_bVisible_Edges = true;
			this.m_rvwRoomPreview.p_bVisible_Labels = true;
			this.m_rvwRoomPreview.p_bVisible_Vertices = false;
			this.m_rvwRoomPreview.p_colPlane = System.Drawing.Color.White;
			this.m_rvwRoomPreview.p_colEdges = System.Drawing.Color.White;
			resources.ApplyResources(this.m_rvwRoomPreview, "m_rvwRoomPreview");
			this.m_rvwRoomPreview.p_eMode = MelmeNia.Controls.RoomView.EMode.eReadOnly;
			this.m_rvwRoomPreview.Name = "m_rvwRoomPreview";
			this.m_rvwRoomPreview.TabStop = false;
			// 
			// m_lblRoomUnit
			// 
			resources.ApplyResources(this.m_lblRoomUnit, "m_lblRoomUnit");
			this.m_lblRoomUnit.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_lblRoomUnit.Name = "m_lblRoomUnit";
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.Click += new System.EventHandler(this.OnHelpButtonClick);
			// 
			// RoomSettingsForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.m_tbcMain);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_rvwRoomPreview);
			this.Controls.Add(this.m_lblRoomUnit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RoomSettingsForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			this.m_tbcMain.ResumeLayout(false);
			this.m_tbsRoomMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_nudRoomLength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRoomHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRoomWidth)).EndInit();
			this.m_tbsWall.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_nudWallJointThickness)).EndInit();
			this.m_tbsFloor.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_nudFloorJointThickness)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
