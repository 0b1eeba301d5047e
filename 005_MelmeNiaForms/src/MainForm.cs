/*
 * Runs the main window around one room document at a time. Most menu commands go through
 * RunOnPlane or RunOnDocument, which apply a command to the selected plane or to the whole
 * document and then call OnDocumentChanged to set the modified flag, redraw the plan view and
 * refresh the layer counts. SetDocument swaps a document in by binding the plan view and the layer
 * strips and clearing the modified flag, while static document events feed back into the title and
 * the strips. Files are written and read with binary serialization and kept in a recent-files list
 * stored in the GUI settings; reports are built on a background worker that drives the progress
 * bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Logic;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
	/// <summary>
	/// The program's main window: it holds one room document, shows the selected plane in the plan
	/// view beside the tiles and objects libraries, and joins every command to the document, the
	/// controls and the dialogs. At start it runs the licence check, which leaves the program in
	/// demo mode.
	/// </summary>
	public class MainForm : Form, IProgressSink, IStatusTextProvider
	{
		#region private members
		/// <summary>
		/// Prefix of the GUI settings keys of the recent files: MRUItem0, MRUItem1 and so on up to
		/// p_nMRUItems − 1, all stored under the form's Name.
		/// </summary>
		private const string def_sMRUKey = "MRUItem";

		/// <summary>
		/// The single window; GetInstance builds a new one when there is none yet or the previous
		/// one was disposed.
		/// </summary>
		private static MainForm sp_oInstance = null;
		private static CAppSettings sm_oAppSettings = CAppSettings.GetInstance();
		private static CGUISettings sm_oGUISettings = CGUISettings.GetInstance();

		/// <summary>
		/// Assigned only in SetDocument, which also binds the plan view to it.
		/// </summary>
		private CRoomDocument m_oRoomDocument;
		/// <summary>
		/// Null while the document has never been saved or opened; the title then reads Untitled
		/// and Save asks for a file name.
		/// </summary>
		private string m_sFilePath = null;
		private CMRUManager m_oMRUManager;

		private MenuStrip m_mnuMain;
		private ToolStripMenuItem m_mnuRecentFiles;
		private ToolStripMenuItem m_mnuFastDrawing;
		private StatusStrip m_stsMain;
		private ToolStripStatusLabel m_lblStatus;
		private ToolStripStatusLabel m_lblLayerInfo;
		private ToolStripStatusLabel m_lblZoom;
		private ToolStripStatusLabel m_lblPosition;
		private ToolStripStatusLabel m_lblMode;
		private ToolStripProgressBar m_pbProgress;
		private SplitContainer m_splMain;
		private DrawingView m_oDrawingView;
		private LayerToolStrip m_tsTilesLayer;
		private LayerToolStrip m_tsObjectsLayer;
		private TabControl m_tcLibraries;
		private LibraryBrowser m_oTilesBrowser;
		private LibraryBrowser m_oObjectsBrowser;
		#endregion

		#region construction
		/// <summary>
		/// A disposed window is rebuilt, so its constructor runs the licence check and the update
		/// check again.
		/// </summary>
		public static MainForm GetInstance()
		{
			if (sp_oInstance == null || sp_oInstance.IsDisposed)
				sp_oInstance = new MainForm();
			return sp_oInstance;
		}

		/// <summary>
		/// Order matters: the controls must exist before the handlers, the recent files and the
		/// settings touch them, and SetDocument runs last so that the plan view and the strips bind
		/// to a fully built window.
		/// </summary>
		private MainForm()
		{
			InitializeComponent();
			// The licence check runs before SetDocument, whose UpdateTitle reads the demo-mode
			// flag that this check leaves.
			RegistrationManager.InitLicense(CoreUtils.GetApplicationDataFolder());

			// These are static events; Dispose unhooks them again, so a disposed window stops
			// receiving them.
			CDrawingDoc.sp_evModifiedFlagChanged += OnModifiedFlagChanged;
			CDrawingDoc.sp_evSelectedDrawingChanged += OnSelectedDrawingChanged;
			CDrawingLayer.sp_evSelectedObjectsMoved += OnSelectedObjectsMoved;

			m_oMRUManager = new CMRUManager(sm_oAppSettings.p_nMRUItems);
			// Hooked before SetItems, so any change SetItems reports reaches OnMRUItemsChanged and
			// fills the Recent files menu.
			m_oMRUManager.p_evItemsChanged += OnMRUItemsChanged;
			MRUMenuItem.sp_evOnClick += OnMRUItemClick;
			m_oMRUManager.SetItems(LoadMRUItems());

			ApplySettings();
			// Starts on a new document of the demo room's size with no file path, so the title
			// reads Untitled.
			SetDocument(CreateNewDocument(), null);
			CheckForUpdatesAtStart();
		}

		/// <summary>
		/// Builds every control by hand. Each edit command passes true to RunOnPlane or
		/// RunOnDocument so it sets the modified flag, while Copy and the wall and floor selections
		/// pass false. The Tiles commands create a Graphics from the plan view and dispose it as
		/// soon as the document call returns.
		/// </summary>
		private void InitializeComponent()
		{
			m_mnuMain = new MenuStrip();
			m_stsMain = new StatusStrip();
			m_lblStatus = new ToolStripStatusLabel();
			m_lblLayerInfo = new ToolStripStatusLabel();
			m_lblZoom = new ToolStripStatusLabel();
			m_lblPosition = new ToolStripStatusLabel();
			m_lblMode = new ToolStripStatusLabel();
			m_pbProgress = new ToolStripProgressBar();
			m_splMain = new SplitContainer();
			m_oDrawingView = new DrawingView();
			m_tsTilesLayer = new LayerToolStrip();
			m_tsObjectsLayer = new LayerToolStrip();
			m_tcLibraries = new TabControl();
			m_oTilesBrowser = new LibraryBrowser();
			m_oObjectsBrowser = new LibraryBrowser();
			SuspendLayout();

			// Menus
			m_mnuRecentFiles = new ToolStripMenuItem("&Recent files");
			m_mnuFastDrawing = new ToolStripMenuItem("&Fast drawing", null, OnFastDrawing);
			m_mnuMain.Items.AddRange(new ToolStripItem[]
			{
				Menu("&File",
					Item("&New...", OnNew, Keys.Control | Keys.N),
					Item("&Open...", OnOpen, Keys.Control | Keys.O),
					Item("&Save", OnSave, Keys.Control | Keys.S),
					Item("Save &as...", OnSaveAs, Keys.None),
					new ToolStripSeparator(),
					Item("Save &image...", OnSaveImage, Keys.None),
					new ToolStripSeparator(),
					m_mnuRecentFiles,
					new ToolStripSeparator(),
					Item("E&xit", delegate { Close(); }, Keys.None)),
				Menu("&Edit",
					Item("&Undo", OnUndo, Keys.Control | Keys.Z),
					Item("&Redo", OnRedo, Keys.Control | Keys.Y),
					new ToolStripSeparator(),
					Item("Cu&t", delegate { RunOnPlane(p => p.CutSelectedObjects(), true); }, Keys.Control | Keys.X),
					Item("&Copy", delegate { RunOnPlane(p => p.CopySelectedObjects(), false); }, Keys.Control | Keys.C),
					Item("&Paste", delegate { RunOnPlane(p => p.PasteSelectedObjects(), true); }, Keys.Control | Keys.V),
					Item("&Delete", delegate { RunOnPlane(p => p.RemoveSelectedObjects(), true); }, Keys.None),
					new ToolStripSeparator(),
					Item("Bring to &front", delegate { RunOnPlane(p => p.BringToFrontSelectedObjects(), true); }, Keys.None),
					Item("Send to &back", delegate { RunOnPlane(p => p.SendToBackSelectedObjects(), true); }, Keys.None),
					Item("Centre &horizontally", delegate { RunOnPlane(p => p.CenterSelectedObjects(ECenterMode.eHorizontally), true); }, Keys.None),
					Item("Centre &vertically", delegate { RunOnPlane(p => p.CenterSelectedObjects(ECenterMode.eVertically), true); }, Keys.None),
					Item("Centre &both", delegate { RunOnPlane(p => p.CenterSelectedObjects(ECenterMode.eBoth), true); }, Keys.None),
					new ToolStripSeparator(),
					Item("P&roperties...", delegate { EditDrawingProperties(m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing); }, Keys.Alt | Keys.Enter),
					Item("&Select by criteria...", OnSelectByCriteria, Keys.None)),
				Menu("&Tiles",
					Item("Clip to &frame", delegate { RunOnDocument(d => { using (Graphics g = m_oDrawingView.CreateGraphics()) d.ClipObjectsToFrame(g); }, true); }, Keys.None),
					Item("Clip &along frame", delegate { RunOnDocument(d => { using (Graphics g = m_oDrawingView.CreateGraphics()) d.ClipObjectsAlongFrame(g); }, true); }, Keys.None),
					Item("Make &hole", delegate { RunOnDocument(d => { using (Graphics g = m_oDrawingView.CreateGraphics()) d.MakeHoleInTiles(g); }, true); }, Keys.None),
					Item("Make &contour", delegate { RunOnDocument(d => { using (Graphics g = m_oDrawingView.CreateGraphics()) d.MakeContourInTiles(g); }, true); }, Keys.None),
					Item("&Trim...", OnTrim, Keys.None)),
				Menu("&View",
					Item("Zoom &in", delegate { m_oDrawingView.ZoomIn(); }, Keys.Control | Keys.Add),
					Item("Zoom &out", delegate { m_oDrawingView.ZoomOut(); }, Keys.Control | Keys.Subtract),
					Item("&Centre the view", delegate { m_oDrawingView.CenterView(); }, Keys.None),
					m_mnuFastDrawing),
				Menu("&Room",
					Item("Room &settings...", OnRoomSettings, Keys.None),
					new ToolStripSeparator(),
					Item("&Next wall", delegate { RunOnDocument(d => d.SelectNextWall(), false); }, Keys.Control | Keys.PageDown),
					Item("&Previous wall", delegate { RunOnDocument(d => d.SelectPrevWall(), false); }, Keys.Control | Keys.PageUp),
					Item("&Floor", delegate { RunOnDocument(d => d.SelectFloor(), false); }, Keys.Control | Keys.Home),
					new ToolStripSeparator(),
					Item("&Joint colour...", OnJointColor, Keys.None),
					Item("&3D view...", delegate { new RoomView3DForm(m_oRoomDocument).ShowDialog(this); }, Keys.F6)),
				Menu("&Library",
					Item("&Edit the selected item...", delegate { ActiveBrowser().EditProperties(); }, Keys.None),
					Item("&Rename the selected item...", delegate { ActiveBrowser().RenameSelectedItem(); }, Keys.None),
					Item("&Filter...", OnLibraryFilter, Keys.None),
					Item("&Paste an image from the clipboard...", OnPasteLibraryImage, Keys.None),
					Item("&3D objects...", delegate { new ObjectBrowserForm().ShowDialog(this); }, Keys.None)),
				Menu("Re&ports",
					Item("&Tiles...", delegate { RunReport("Tiles", w => new CReportTiles(m_oRoomDocument, w).GetHtmlReport(ReportGraphics())); }, Keys.None),
					Item("&Planes...", delegate { RunReport("Planes", w => new CReportPlanes(m_oRoomDocument, w).GetHtmlReport(ReportGraphics())); }, Keys.None),
					Item("&Joints...", delegate { RunReport("Joints", w => new CReportJoints(m_oRoomDocument, w).GetHtmlReport(ReportGraphics())); }, Keys.None)),
				Menu("T&ools",
					Item("&Options...", OnOptions, Keys.None)),
				Menu("&Help",
					Item("&Help...", delegate { new HelpForm("Help", "Creating_And_Editing_A_Room.html", false, true).ShowDialog(this); }, Keys.F1)),
			});

			// Status strip
			m_lblStatus.Spring = true;
			m_lblStatus.TextAlign = ContentAlignment.MiddleLeft;
			m_pbProgress.Visible = false;
			m_stsMain.Items.AddRange(new ToolStripItem[] { m_lblStatus, m_lblLayerInfo, m_lblZoom, m_lblPosition, m_pbProgress, m_lblMode });

			// Layer strips above the plan view
			InitLayerStrip(m_tsTilesLayer, LayerToolStrip.ELayerType.eTiles, "Tiles");
			InitLayerStrip(m_tsObjectsLayer, LayerToolStrip.ELayerType.eObjects, "Objects");

			m_oDrawingView.Dock = DockStyle.Fill;
			m_oDrawingView.p_delEditProperties = EditDrawingProperties;
			m_oDrawingView.p_evZoomLevelChanged += delegate (int i_nZoom) { m_lblZoom.Text = i_nZoom + " %"; };
			m_oDrawingView.p_evMousePositionChanged += delegate (PointF i_ptPos, PointF i_vtOffset)
			{
				m_lblPosition.Text = string.Format("{0:0} x {1:0} mm", i_ptPos.X, i_ptPos.Y);
			};
			m_oDrawingView.MouseUp += delegate { UpdateLayerInfo(); };
			m_oDrawingView.DragDrop += delegate { OnDocumentChanged(true); };
			// The plan view deletes on its own Delete key and the libraries delete their items on
			// theirs, so Edit > Delete does not take the key.
			m_oDrawingView.KeyDown += delegate (object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Delete) OnDocumentChanged(true); };

			// Libraries
			InitBrowser(m_oTilesBrowser, CLibraryItem.EItemType.eTile);
			InitBrowser(m_oObjectsBrowser, CLibraryItem.EItemType.eObject);
			TabPage tpTiles = new TabPage("Tiles");
			TabPage tpObjects = new TabPage("Objects");
			tpTiles.Controls.Add(m_oTilesBrowser);
			tpObjects.Controls.Add(m_oObjectsBrowser);
			m_tcLibraries.TabPages.AddRange(new TabPage[] { tpTiles, tpObjects });
			m_tcLibraries.Dock = DockStyle.Fill;

			m_splMain.Dock = DockStyle.Fill;
			m_splMain.Panel1.Controls.Add(m_oDrawingView);
			m_splMain.Panel1.Controls.Add(m_tsObjectsLayer);
			m_splMain.Panel1.Controls.Add(m_tsTilesLayer);
			m_splMain.Panel2.Controls.Add(m_tcLibraries);

			Controls.Add(m_splMain);
			Controls.Add(m_stsMain);
			Controls.Add(m_mnuMain);
			MainMenuStrip = m_mnuMain;
			ClientSize = new Size(1100, 720);
			m_splMain.SplitterDistance = 760;
			StartPosition = FormStartPosition.CenterScreen;
			Name = "MainForm";
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// The params array lets the menu table list each menu's items inline.
		/// </summary>
		private static ToolStripMenuItem Menu(string i_sText, params ToolStripItem[] i_arrItems)
		{
			ToolStripMenuItem oMenu = new ToolStripMenuItem(i_sText);
			oMenu.DropDownItems.AddRange(i_arrItems);
			return oMenu;
		}

		/// <summary>
		/// Keys.None leaves the item with no shortcut.
		/// </summary>
		private static ToolStripMenuItem Item(string i_sText, EventHandler i_delClick, Keys i_eKeys)
		{
			ToolStripMenuItem oItem = new ToolStripMenuItem(i_sText, null, i_delClick);
			oItem.ShortcutKeys = i_eKeys;
			return oItem;
		}

		private void InitLayerStrip(LayerToolStrip i_tsLayer, LayerToolStrip.ELayerType i_eLayerType, string i_sName)
		{
			// The strip selects its layer on clicks past its first 28 pixels: the visibility box fits in them.
			CheckBox chkVisible = new CheckBox { Checked = true, AutoSize = true, BackColor = Color.Transparent };
			chkVisible.CheckedChanged += delegate { i_tsLayer.SetLayerVisibility(chkVisible.Checked); };
			i_tsLayer.Items.Add(new ToolStripControlHost(chkVisible) { ToolTipText = "Visible" });
			i_tsLayer.Items.Add(new ToolStripLabel(i_sName + " layer"));
			i_tsLayer.Dock = DockStyle.Top;
			i_tsLayer.GripStyle = ToolStripGripStyle.Hidden;
			// Tells the strip which layer it stands for; both strips share the handlers hooked
			// below, which tell them apart by this type.
			i_tsLayer.SetLayerType(i_eLayerType);
			i_tsLayer.p_evLayerSelectionChanged += OnLayerSelectionChanged;
			i_tsLayer.p_evLayerVisibilityChanged += OnLayerVisibilityChanged;
		}

		/// <summary>
		/// Both browsers get the same callbacks; EditLibraryItem picks the browser again from the
		/// item's type.
		/// </summary>
		private void InitBrowser(LibraryBrowser i_oBrowser, CLibraryItem.EItemType i_eItemType)
		{
			i_oBrowser.Dock = DockStyle.Fill;
			i_oBrowser.p_eLibraryType = i_eItemType;
			i_oBrowser.p_delEditProperties = EditLibraryItem;
			i_oBrowser.p_delNewItem = NewLibraryItem;
		}
		#endregion

		#region document
		/// <summary>
		/// A new room of the size that File > New offers (the demo room's size).
		/// </summary>
		private static CRoomDocument CreateNewDocument()
		{
			// The room size is set on a clone of the settings and applied with ApplyRoomSettings,
			// the same path that New and Room settings use.
			CRoomDocument oRoomDocument = new CRoomDocument();
			CRoomSettings oRoomSettings = oRoomDocument.p_oRoomSettings.CloneRoomSettings();
			oRoomSettings.SetRoomSize(DemoDefs.def_fDemoRoomDocumentWidth, DemoDefs.def_fDemoRoomDocumentLength, DemoDefs.def_fDemoRoomDocumentHeight);
			oRoomDocument.ApplyRoomSettings(oRoomSettings);
			return oRoomDocument;
		}

		/// <summary>
		/// Replaces the shown document: binds the plan view to its drawing document, clears the
		/// modified flag so a new or freshly opened document shows no '*', makes the plane's
		/// selected layer one the strips offer, then centres and redraws the view. A null
		/// i_sFilePath marks a document that has never been saved.
		/// </summary>
		private void SetDocument(CRoomDocument i_oRoomDocument, string i_sFilePath)
		{
			m_oRoomDocument = i_oRoomDocument;
			m_sFilePath = i_sFilePath;
			m_oDrawingView.p_oDrawingDoc = m_oRoomDocument.p_oDrawingDoc;
			m_oRoomDocument.p_oDrawingDoc.p_bModified = false;
			UpdateLayerStrips();
			UpdateTitle();
			m_oDrawingView.CenterView();
			m_oDrawingView.Invalidate();
		}

		/// <summary>
		/// Asks whether to save a modified document; false when the user cancels.
		/// </summary>
		private bool AskToSaveModified()
		{
			// A null or unmodified document needs no question, so the caller may go on.
			if (m_oRoomDocument == null || !m_oRoomDocument.p_oDrawingDoc.p_bModified)
				return true;
			DialogResult eResult = MessageBox.Show(this, "The room document has changed. Save it?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (eResult == DialogResult.Cancel)
				return false;
			// Yes saves under the current path, or asks for one when there is none; a cancelled or
			// failed save returns false, which stops New, Open, opening a recent file and closing
			// the window.
			return eResult == DialogResult.No || SaveDocument(false);
		}

		/// <summary>
		/// Writes the room document to a .fel file; returns false when nothing was written.
		/// </summary>
		public bool SaveDocument(string i_sFilePath)
		{
			// FileMode.Create truncates an existing file of that name or creates a new one.
			try
			{
				using (FileStream oStream = new FileStream(i_sFilePath, FileMode.Create))
				{
					new BinaryFormatter().Serialize(oStream, m_oRoomDocument);
				}
			}
			catch (Exception ex)
			{
				// On any failure the error is logged with its stack trace and shown, and the path,
				// the flag and the recent files stay as they were.
				LogEx.Log(ex.ToString());
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// Only after a successful write: the path is remembered, the '*' is cleared and the
			// file is recorded in the recent-files list.
			m_sFilePath = i_sFilePath;
			m_oRoomDocument.p_oDrawingDoc.p_bModified = false;
			m_oMRUManager.ActivateItem(i_sFilePath);
			UpdateTitle();
			return true;
		}

		/// <summary>
		/// i_bAskForName true is Save as; false is Save, which still asks for a name when the
		/// document has no path yet.
		/// </summary>
		private bool SaveDocument(bool i_bAskForName)
		{
			string sFilePath = m_sFilePath;
			if (i_bAskForName || sFilePath == null)
			{
				using (SaveFileDialog dlgSave = new SaveFileDialog())
				{
					dlgSave.Filter = RoomDocumentFilter();
					dlgSave.DefaultExt = Defs.FileDefs.def_sExtension_RoomDocumentFile_FEL;
					if (dlgSave.ShowDialog(this) != DialogResult.OK)
						return false;
					sFilePath = dlgSave.FileName;
				}
			}
			return SaveDocument(sFilePath);
		}

		/// <summary>
		/// Reads a room document from a .fel file and shows it; a document written by a newer
		/// version is refused with its message.
		/// </summary>
		public bool OpenDocument(string i_sFilePath)
		{
			// The current document stays untouched until the whole file has been read.
			CRoomDocument oRoomDocument;
			try
			{
				using (FileStream oStream = new FileStream(i_sFilePath, FileMode.Open, FileAccess.Read))
				{
					oRoomDocument = (CRoomDocument)new BinaryFormatter().Deserialize(oStream);
				}
			}
			catch (Exception ex)
			{
				LogEx.Log(ex.ToString());
				// Walks the inner-exception chain because the newer-version exception can arrive
				// wrapped by the deserializer; its message is looked up through ResourceManagerEx,
				// and the raw message is used when the lookup gives null.
				Exception oInner = ex;
				while (oInner != null && !(oInner is CRoomDocumentNewerVersionException))
					oInner = oInner.InnerException;
				string sMessage = oInner != null ? (ResourceManagerEx.GetString(oInner.Message) ?? oInner.Message) : ex.Message;
				// A file that no longer exists, or whose folder is gone, is dropped from the
				// recent files without a message box; other errors are shown. Both cases end with
				// the message in the status strip and a false result.
				if (!(ex is FileNotFoundException || ex is DirectoryNotFoundException))
					MessageBox.Show(this, sMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					m_oMRUManager.RemoveItem(i_sFilePath);
				SetStatusText(sMessage);
				return false;
			}
			SetDocument(oRoomDocument, i_sFilePath);
			m_oMRUManager.ActivateItem(i_sFilePath);
			return true;
		}

		private static string RoomDocumentFilter()
		{
			return "Room documents|*" + Defs.FileDefs.def_sExtension_RoomDocumentFile_FEL;
		}
		#endregion

		#region title and status
		/// <summary>
		/// The product's name and version, the document's name, '*' while it is modified, and demo
		/// mode while no valid licence is loaded.
		/// </summary>
		private void UpdateTitle()
		{
			// Example: a modified Bath.fel in demo mode gives "Bath* - " followed by the product
			// name and version, then " - Demo mode".
			string sName = m_sFilePath == null ? "Untitled" : Path.GetFileNameWithoutExtension(m_sFilePath);
			if (m_oRoomDocument != null && m_oRoomDocument.p_oDrawingDoc.p_bModified)
				sName += "*";
			string sTitle = sName + " - " + Defs.ProductDefs.def_sProductName + " " + Defs.ProductDefs.def_sProductVersion;
			if (RegistrationManager.sp_bDemoMode)
				sTitle += " - Demo mode";
			Text = sTitle;
			m_lblMode.Text = RegistrationManager.sp_bDemoMode ? "Demo mode" : string.Empty;
		}

		public void SetStatusText(string i_sText)
		{
			m_lblStatus.Text = i_sText;
		}

		/// <summary>
		/// The selected layer's used area and tile counts.
		/// </summary>
		private void UpdateLayerInfo()
		{
			// Example: for a plane labelled Bath, a used area of 2 500 000 mm² with 40 tiles of
			// which 6 are cut reads "Bath: 2.50 m², 40 pcs, 6 cut", since the area is divided by 1
			// 000 000 to turn mm² into m².
			CDrawingSet oPlane = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
			CDrawingLayer oLayer = oPlane == null ? null : oPlane.p_oSelectedLayer;
			// The label is emptied when no plane or no layer is selected.
			if (oLayer == null)
			{
				m_lblLayerInfo.Text = string.Empty;
				return;
			}
			m_lblLayerInfo.Text = string.Format("{0}{1:0.00} m², {2} pcs, {3} cut",
				string.IsNullOrEmpty(oPlane.p_sDrawingLabel) ? string.Empty : oPlane.p_sDrawingLabel + ": ",
				m_oRoomDocument.GetUsedArea(oLayer) / 1000000f,
				m_oRoomDocument.GetObjectsCount(oLayer),
				m_oRoomDocument.GetClippedObjectsCount(oLayer));
		}

		public void ProgressBegin(int i_nStepsCount)
		{
			// The maximum is at least 1, so ProgressBegin(0) still gives the bar a non-empty
			// range.
			m_pbProgress.Maximum = Math.Max(1, i_nStepsCount);
			m_pbProgress.Value = 0;
			m_pbProgress.Visible = true;
		}

		public void ProgressStep()
		{
			// Steps past the count are ignored, because setting Value above Maximum throws
			// ArgumentOutOfRangeException.
			if (m_pbProgress.Value < m_pbProgress.Maximum)
				m_pbProgress.Value++;
		}

		public void ProgressEnd()
		{
			m_pbProgress.Visible = false;
		}
		#endregion

		#region plane and layers
		/// <summary>
		/// Does nothing when no plane is selected, so the commands need no null check of their own.
		/// </summary>
		private void RunOnPlane(Action<CDrawingSet> i_delCommand, bool i_bModifies)
		{
			CDrawingSet oPlane = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
			if (oPlane == null)
				return;
			i_delCommand(oPlane);
			OnDocumentChanged(i_bModifies);
		}

		/// <summary>
		/// Unlike RunOnPlane, this runs the command even when no plane is selected.
		/// </summary>
		private void RunOnDocument(Action<CRoomDocument> i_delCommand, bool i_bModifies)
		{
			i_delCommand(m_oRoomDocument);
			OnDocumentChanged(i_bModifies);
		}

		/// <summary>
		/// Redraws the plan and the layer's counts after a command; an edit marks the document
		/// modified, which puts the '*' in the title.
		/// </summary>
		private void OnDocumentChanged(bool i_bModified)
		{
			// Only ever sets the flag; it is cleared in SetDocument and after a successful save.
			if (i_bModified)
				m_oRoomDocument.p_oDrawingDoc.p_bModified = true;
			m_oDrawingView.Invalidate();
			UpdateLayerInfo();
		}

		private void UpdateLayerStrips()
		{
			CDrawingSet oPlane = m_oRoomDocument == null ? null : m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
			if (oPlane == null)
				return;
			CDrawingLayer oTilesLayer = m_oRoomDocument.GetTilesLayer(oPlane);
			CDrawingLayer oObjectsLayer = m_oRoomDocument.GetObjectsLayer(oPlane);
			// A plane read from a file has its first layer selected; the strips offer only the
			// tiles and objects layers, and a new plane starts on the tiles layer.
			if (oPlane.p_oSelectedLayer != oTilesLayer && oPlane.p_oSelectedLayer != oObjectsLayer)
				oPlane.SelectLayer(oTilesLayer);
			// Each strip shows as selected only when its layer is the plane's selected one; a
			// plane without that layer leaves the strip unselected.
			m_tsTilesLayer.SetLayerSelection(oTilesLayer != null && oPlane.p_oSelectedLayer == oTilesLayer);
			m_tsObjectsLayer.SetLayerSelection(oObjectsLayer != null && oPlane.p_oSelectedLayer == oObjectsLayer);
			UpdateLayerInfo();
		}

		/// <summary>
		/// Only a selection is acted on, not a deselection: picking one layer deselects the other
		/// strip and switches the library tab to match, tab 0 for tiles and tab 1 for objects.
		/// </summary>
		private void OnLayerSelectionChanged(LayerToolStrip.ELayerType i_eLayerType, bool i_bSelected, CDrawingSet i_oDrawing)
		{
			CDrawingSet oPlane = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
			if (oPlane == null || !i_bSelected)
				return;
			bool bTiles = i_eLayerType == LayerToolStrip.ELayerType.eTiles;
			oPlane.SelectLayer(bTiles ? m_oRoomDocument.GetTilesLayer(oPlane) : m_oRoomDocument.GetObjectsLayer(oPlane));
			(bTiles ? m_tsObjectsLayer : m_tsTilesLayer).SetLayerSelection(false);
			m_tcLibraries.SelectedIndex = bTiles ? 0 : 1;
			m_oDrawingView.Invalidate();
			UpdateLayerInfo();
		}

		/// <summary>
		/// Shows or hides the tiles or objects layer of the selected plane and redraws; the
		/// modified flag is left unchanged.
		/// </summary>
		private void OnLayerVisibilityChanged(LayerToolStrip.ELayerType i_eLayerType, bool i_bVisible, CDrawingSet i_oDrawing)
		{
			CDrawingSet oPlane = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
			if (oPlane == null)
				return;
			CDrawingLayer oLayer = i_eLayerType == LayerToolStrip.ELayerType.eTiles ? m_oRoomDocument.GetTilesLayer(oPlane) : m_oRoomDocument.GetObjectsLayer(oPlane);
			oPlane.SetLayerVisibility(oLayer, i_bVisible);
			m_oDrawingView.Invalidate();
		}

		/// <summary>
		/// The plan view also calls this through p_delEditProperties. The dialog opens only when
		/// the selected layer has selected objects, and OK marks the document modified while any
		/// other result only redraws.
		/// </summary>
		private DialogResult EditDrawingProperties(CDrawingSet i_oDrawing)
		{
			if (i_oDrawing == null || i_oDrawing.p_oSelectedLayer == null || i_oDrawing.p_oSelectedLayer.p_liSelectedObjects.Count <= 0)
				return DialogResult.Cancel;
			DialogResult eResult = new DrawObjPropertiesForm(i_oDrawing).ShowDialog(this);
			OnDocumentChanged(eResult == DialogResult.OK);
			return eResult;
		}

		private void OnTrim(object sender, EventArgs e)
		{
			CDrawingSet oPlane = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
			if (oPlane == null || oPlane.p_oSelectedLayer == null)
				return;
			// The returned size caps the trim, and a width or height of zero or less is taken to
			// mean no tiles are selected.
			SizeF szMax = m_oRoomDocument.GetMinSelectedObjectsSize(oPlane.p_oSelectedLayer);
			if (szMax.Width <= 0 || szMax.Height <= 0)
			{
				SetStatusText("Select the tiles to trim first.");
				return;
			}

			using (Form frmTrim = new Form())
			{
				ComboBox cbSide = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true, Location = new Point(110, 12), Width = 140 };
				NumericUpDown numSize = new NumericUpDown { Location = new Point(110, 42), Width = 140, DecimalPlaces = 1 };
				cbSide.Items.AddRange(new object[] { MathUtils.ETrimmingSide.eTop, MathUtils.ETrimmingSide.eRight, MathUtils.ETrimmingSide.eBottom, MathUtils.ETrimmingSide.eLeft });
				// Shows the enum names without their first letter, so eTop is listed as Top.
				cbSide.Format += delegate (object s, ListControlConvertEventArgs e) { e.Value = e.Value.ToString().Substring(1); };
				// Each change of side resets the limit: the height for Top and Bottom, the width
				// for Left and Right. Example: a 300 × 200 size allows up to 200 mm on Top and up
				// to 300 mm on Left.
				cbSide.SelectedIndexChanged += delegate
				{
					MathUtils.ETrimmingSide eSide = (MathUtils.ETrimmingSide)cbSide.SelectedItem;
					bool bVertical = eSide == MathUtils.ETrimmingSide.eTop || eSide == MathUtils.ETrimmingSide.eBottom;
					numSize.Maximum = (decimal)(bVertical ? szMax.Height : szMax.Width);
				};
				// Set after the handler is hooked, so the first limit is applied before the dialog
				// is shown.
				cbSide.SelectedIndex = 0;
				// Cancel, or a size of 0, leaves the tiles untouched.
				if (ShowSmallDialog(frmTrim, "Trim", 80,
					new Label { Text = "Side", Location = new Point(12, 15), AutoSize = true }, cbSide,
					new Label { Text = "Size (mm)", Location = new Point(12, 45), AutoSize = true }, numSize) != DialogResult.OK || numSize.Value <= 0)
					return;
				// Copied into locals that the command lambda captures.
				MathUtils.ETrimmingSide eTrimSide = (MathUtils.ETrimmingSide)cbSide.SelectedItem;
				float fSize = (float)numSize.Value;
				RunOnDocument(d => d.TrimObjects(eTrimSide, fSize, true), true);
			}
		}

		/// <summary>
		/// Shows i_frmDialog as a small fixed dialog of the given controls with OK and Cancel at
		/// i_nButtonsTop.
		/// </summary>
		private DialogResult ShowSmallDialog(Form i_frmDialog, string i_sTitle, int i_nButtonsTop, params Control[] i_arrControls)
		{
			// The buttons' DialogResult values close the modal dialog and become its result, and
			// AcceptButton and CancelButton tie Enter and Esc to them. The client height is
			// i_nButtonsTop plus 35 pixels, so 80 gives 115.
			Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(94, i_nButtonsTop) };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(175, i_nButtonsTop) };
			i_frmDialog.Controls.AddRange(i_arrControls);
			i_frmDialog.Controls.AddRange(new Control[] { btnOK, btnCancel });
			i_frmDialog.Text = i_sTitle;
			i_frmDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			i_frmDialog.StartPosition = FormStartPosition.CenterParent;
			i_frmDialog.ClientSize = new Size(262, i_nButtonsTop + 35);
			i_frmDialog.AcceptButton = btnOK;
			i_frmDialog.CancelButton = btnCancel;
			return i_frmDialog.ShowDialog(this);
		}
		#endregion

		#region menu handlers
		/// <summary>
		/// The new document is built first so that the room settings dialog edits its settings;
		/// cancelling the dialog discards it and keeps the current document, even if it was already
		/// saved or discarded by the question above.
		/// </summary>
		private void OnNew(object sender, EventArgs e)
		{
			if (!AskToSaveModified())
				return;
			CRoomDocument oRoomDocument = new CRoomDocument();
			RoomSettingsForm frmRoomSettings = new RoomSettingsForm(true, oRoomDocument);
			if (frmRoomSettings.ShowDialog(this) != DialogResult.OK)
				return;
			oRoomDocument.ApplyRoomSettings(frmRoomSettings.p_oRoomSettings);
			SetDocument(oRoomDocument, null);
		}

		private void OnOpen(object sender, EventArgs e)
		{
			if (!AskToSaveModified())
				return;
			using (OpenFileDialog dlgOpen = new OpenFileDialog())
			{
				dlgOpen.Filter = RoomDocumentFilter();
				if (dlgOpen.ShowDialog(this) == DialogResult.OK)
					OpenDocument(dlgOpen.FileName);
			}
		}

		private void OnSave(object sender, EventArgs e)
		{
			SaveDocument(false);
		}

		private void OnSaveAs(object sender, EventArgs e)
		{
			SaveDocument(true);
		}

		private void OnSaveImage(object sender, EventArgs e)
		{
			new SaveImageForm(m_oRoomDocument, m_oDrawingView.p_eDrawMode).ShowDialog(this);
		}

		/// <summary>
		/// A successful undo changes the document, so it sets the modified flag; with nothing to
		/// undo, only the status text changes and the view is redrawn.
		/// </summary>
		private void OnUndo(object sender, EventArgs e)
		{
			bool bDone = m_oRoomDocument.p_oDrawingDoc.p_oUndoManager.Undo();
			if (!bDone)
				SetStatusText("Nothing to undo.");
			OnDocumentChanged(bDone);
		}

		private void OnRedo(object sender, EventArgs e)
		{
			bool bDone = m_oRoomDocument.p_oDrawingDoc.p_oUndoManager.Redo();
			if (!bDone)
				SetStatusText("Nothing to redo.");
			OnDocumentChanged(bDone);
		}

		/// <summary>
		/// The dialog changes the selection, so the plan and the layer counts are refreshed
		/// afterwards whatever the dialog returns.
		/// </summary>
		private void OnSelectByCriteria(object sender, EventArgs e)
		{
			new SelectByCriteriasForm(m_oRoomDocument, this).ShowDialog(this);
			m_oDrawingView.Invalidate();
			UpdateLayerInfo();
		}

		/// <summary>
		/// Toggles the check mark and switches the plan view between its fast and normal view
		/// modes.
		/// </summary>
		private void OnFastDrawing(object sender, EventArgs e)
		{
			m_mnuFastDrawing.Checked = !m_mnuFastDrawing.Checked;
			m_oDrawingView.p_eDrawMode = m_mnuFastDrawing.Checked ? EDrawMode.eViewFast : EDrawMode.eView;
		}

		private void OnRoomSettings(object sender, EventArgs e)
		{
			RoomSettingsForm frmRoomSettings = new RoomSettingsForm(false, m_oRoomDocument);
			if (frmRoomSettings.ShowDialog(this) != DialogResult.OK)
				return;
			// After the settings are applied, the plan view is bound to the drawing document again
			// and the layer strips are refreshed.
			m_oRoomDocument.ApplyRoomSettings(frmRoomSettings.p_oRoomSettings);
			m_oDrawingView.p_oDrawingDoc = m_oRoomDocument.p_oDrawingDoc;
			UpdateLayerStrips();
			OnDocumentChanged(true);
		}

		/// <summary>
		/// Picks the joint colour of the selected plane from the joints catalogue and applies it
		/// through the room settings (walls share one joint colour, the floor has its own).
		/// </summary>
		private void OnJointColor(object sender, EventArgs e)
		{
			// A clone of the room settings is edited and applied only on OK, so cancelling changes
			// nothing.
			CDrawingSet oPlane = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing;
			if (oPlane == null)
				return;
			bool bFloor = m_oRoomDocument.IsFloor(oPlane);
			CRoomSettings oRoomSettings = m_oRoomDocument.p_oRoomSettings.CloneRoomSettings();
			JointColorForm frmJointColor = new JointColorForm(sm_oAppSettings.p_sFolder_LibraryJoints);
			frmJointColor.p_colColor = bFloor ? oRoomSettings.p_colFloorJointColor : oRoomSettings.p_colWallJointColor;
			if (frmJointColor.ShowDialog(this) != DialogResult.OK)
				return;
			if (bFloor)
				oRoomSettings.p_colFloorJointColor = frmJointColor.p_colColor;
			else
				oRoomSettings.p_colWallJointColor = frmJointColor.p_colColor;
			m_oRoomDocument.ApplyRoomSettings(oRoomSettings);
			OnDocumentChanged(true);
		}

		/// <summary>
		/// Tab index 1 is the objects library; any other index, including −1 when no tab is
		/// selected, gives the tiles library.
		/// </summary>
		private LibraryBrowser ActiveBrowser()
		{
			return m_tcLibraries.SelectedIndex == 1 ? m_oObjectsBrowser : m_oTilesBrowser;
		}

		/// <summary>
		/// Entries that are not files are not edited; the item's type picks the browser whose base
		/// folder the form receives.
		/// </summary>
		private DialogResult EditLibraryItem(CLibraryItem i_oLibraryItem)
		{
			if (!i_oLibraryItem.p_bIsFile)
				return DialogResult.Cancel;
			LibraryBrowser oBrowser = i_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eObject ? m_oObjectsBrowser : m_oTilesBrowser;
			return new LibraryItemForm(i_oLibraryItem, oBrowser.p_sLibraryFolder_Base).ShowDialog(this);
		}

		/// <summary>
		/// The name goes back through the ref parameter only on OK; otherwise the caller's name
		/// stays as it was.
		/// </summary>
		private DialogResult NewLibraryItem(string i_sTitle, string i_sDescription, ref string io_sNewItemName)
		{
			NewItemForm frmNewItem = new NewItemForm(i_sTitle, i_sDescription, io_sNewItemName);
			DialogResult eResult = frmNewItem.ShowDialog(this);
			if (eResult == DialogResult.OK)
				io_sNewItemName = frmNewItem.p_sValue;
			return eResult;
		}

		/// <summary>
		/// Shows the active library's wall or floor items only, of a width and height in mm (0 for any).
		/// </summary>
		private void OnLibraryFilter(object sender, EventArgs e)
		{
			// The dialog starts from the active browser's current filter and applies all four
			// values together, only on OK.
			LibraryBrowser oBrowser = ActiveBrowser();
			using (Form frmFilter = new Form())
			{
				CheckBox chkWall = new CheckBox { Text = "Walls", Checked = oBrowser.p_bFilterItems_ShowWall, Location = new Point(12, 12), AutoSize = true };
				CheckBox chkFloor = new CheckBox { Text = "Floors", Checked = oBrowser.p_bFilterItems_ShowFloor, Location = new Point(110, 12), AutoSize = true };
				NumericUpDown numWidth = new NumericUpDown { Location = new Point(110, 42), Width = 140, Maximum = 100000, Value = (decimal)oBrowser.p_fFilterItems_Width };
				NumericUpDown numHeight = new NumericUpDown { Location = new Point(110, 72), Width = 140, Maximum = 100000, Value = (decimal)oBrowser.p_fFilterItems_Height };
				if (ShowSmallDialog(frmFilter, "Filter", 110, chkWall, chkFloor,
					new Label { Text = "Width (mm)", Location = new Point(12, 45), AutoSize = true }, numWidth,
					new Label { Text = "Height (mm)", Location = new Point(12, 75), AutoSize = true }, numHeight) == DialogResult.OK)
					oBrowser.SetFilter(chkWall.Checked, chkFloor.Checked, (float)numWidth.Value, (float)numHeight.Value);
			}
		}

		private void OnPasteLibraryImage(object sender, EventArgs e)
		{
			LibraryItemClipboardForm frmClipboard = new LibraryItemClipboardForm();
			if (frmClipboard.ShowDialog(this) != DialogResult.OK)
				return;
			ActiveBrowser().AddImage(frmClipboard.GetClipbardFile(), frmClipboard.GetFileName(), true, true);
		}

		/// <summary>
		/// The settings are applied again only when the options dialog closes with OK.
		/// </summary>
		private void OnOptions(object sender, EventArgs e)
		{
			AppSettingsForm frmAppSettings = new AppSettingsForm(m_oRoomDocument, this);
			if (frmAppSettings.ShowDialog(this) == DialogResult.OK)
				ApplySettings();
		}

		/// <summary>
		/// Applies the settings that the options dialog may change: library folders, background,
		/// selection and intersection colours.
		/// </summary>
		private void ApplySettings()
		{
			// The selection and intersection colours are static members of the drawing classes, so
			// they hold for every layer and object. Each browser's base folder and current folder
			// are both set to the configured root, which returns the browser to its root folder.
			m_oDrawingView.BackColor = sm_oAppSettings.p_colBackground;
			CDrawObjBase.sp_colSelectedOutline = sm_oAppSettings.p_colSelectedObjects;
			CDrawingLayer.sp_colObjectsIntersections = sm_oAppSettings.p_colObjectsIntersections;
			m_oTilesBrowser.p_sLibraryFolder_Base = sm_oAppSettings.p_sFolder_LibraryTiles;
			m_oTilesBrowser.p_sLibraryFolder = sm_oAppSettings.p_sFolder_LibraryTiles;
			m_oObjectsBrowser.p_sLibraryFolder_Base = sm_oAppSettings.p_sFolder_LibraryObjects;
			m_oObjectsBrowser.p_sLibraryFolder = sm_oAppSettings.p_sFolder_LibraryObjects;
			m_oDrawingView.Invalidate();
		}
		#endregion

		#region reports
		/// <summary>
		/// Gives the report builders a Graphics that is not tied to any window.
		/// </summary>
		private static Graphics ReportGraphics()
		{
			return Graphics.FromImage(new Bitmap(1, 1));
		}

		/// <summary>
		/// Asks for the file, then builds the report on a background worker with the progress bar
		/// and writes its HTML to the file.
		/// </summary>
		private void RunReport(string i_sName, Func<BackgroundWorker, string> i_delReport)
		{
			// The suggested file name is the report's name plus .html, for example Tiles.html;
			// cancelling the dialog builds no report.
			string sFilePath;
			using (SaveFileDialog dlgSave = new SaveFileDialog())
			{
				dlgSave.Filter = "HTML files|*.html";
				dlgSave.DefaultExt = ".html";
				dlgSave.FileName = i_sName + ".html";
				if (dlgSave.ShowDialog(this) != DialogResult.OK)
					return;
				sFilePath = dlgSave.FileName;
			}
			RunReport(i_delReport, sFilePath, null);
		}

		/// <summary>
		/// Builds a report on a background worker with the progress bar and writes its HTML to the
		/// file; i_delDone runs on completion with the error, if any.
		/// </summary>
		public void RunReport(Func<BackgroundWorker, string> i_delReport, string i_sFilePath, Action<Exception> i_delDone)
		{
			// The builder receives the worker so it can report progress. When RunWorkerAsync is
			// called from the UI thread, ProgressChanged and RunWorkerCompleted are raised back on
			// that thread, so their handlers may use the progress bar and the status strip.
			BackgroundWorker oWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
			oWorker.DoWork += delegate (object s, DoWorkEventArgs e) { e.Result = i_delReport(oWorker); };
			oWorker.ProgressChanged += delegate (object s, ProgressChangedEventArgs e)
			{
				// The builder passes its state in UserState: eStart carries the step count in
				// ProgressPercentage, eStep advances the bar by one, and any other state hides it.
				Defs.EBackgroundWorkerState eState = (Defs.EBackgroundWorkerState)e.UserState;
				if (eState == Defs.EBackgroundWorkerState.eStart)
					ProgressBegin(e.ProgressPercentage);
				else if (eState == Defs.EBackgroundWorkerState.eStep)
					ProgressStep();
				else
					ProgressEnd();
			};
			oWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs e)
			{
				// Hidden here as well, so the bar also disappears when the builder stopped before
				// reporting its end.
				ProgressEnd();
				Exception oError = e.Error;
				// A file is written only when the builder succeeded and returned text; a write
				// error is then handled like a build error.
				if (oError == null && e.Result != null)
				{
					try { File.WriteAllText(i_sFilePath, (string)e.Result); }
					catch (Exception ex) { oError = ex; }
				}
				if (oError != null)
					LogEx.Log(oError.ToString());
				SetStatusText(oError == null ? "Report written to " + i_sFilePath : oError.Message);
				// The callback receives null on success, otherwise the error.
				i_delDone?.Invoke(oError);
			};
			oWorker.RunWorkerAsync();
		}
		#endregion

		#region recent files
		/// <summary>
		/// Empty slots are skipped, so gaps close up: with four slots holding "a", "", "b", "" the
		/// list is a, b.
		/// </summary>
		private List<string> LoadMRUItems()
		{
			List<string> liItems = new List<string>();
			for (int i = 0; i < sm_oAppSettings.p_nMRUItems; i++)
			{
				string sItem = sm_oGUISettings.ReadString(Name, def_sMRUKey + i, string.Empty);
				if (sItem.Length > 0)
					liItems.Add(sItem);
			}
			return liItems;
		}

		/// <summary>
		/// Every slot is rewritten, and those past the end of the list are blanked so that removed
		/// files do not come back on the next start; each menu item keeps its slot index, and the
		/// menu is disabled when it has no items.
		/// </summary>
		private void OnMRUItemsChanged(List<string> i_liItems)
		{
			m_mnuRecentFiles.DropDownItems.Clear();
			for (int i = 0; i < sm_oAppSettings.p_nMRUItems; i++)
			{
				string sItem = i < i_liItems.Count ? i_liItems[i] : string.Empty;
				sm_oGUISettings.WriteString(Name, def_sMRUKey + i, sItem);
				if (sItem.Length > 0)
					m_mnuRecentFiles.DropDownItems.Add(new MRUMenuItem(i, sItem));
			}
			m_mnuRecentFiles.Enabled = m_mnuRecentFiles.DropDownItems.Count > 0;
		}
		#endregion

		#region licence and updates
		/// <summary>
		/// Removes the licence file and runs the licence check again.
		/// </summary>
		public void DoRegistrationReset()
		{
			// The licence file is deleted before the check runs again, so the check finds no
			// licence file; the title then shows the mode it leaves.
			string sFolder = CoreUtils.GetApplicationDataFolder();
			string sLicenseFile = Path.Combine(sFolder, Defs.ProductDefs.def_sProductLicenseFileName);
			if (File.Exists(sLicenseFile))
				File.Delete(sLicenseFile);
			RegistrationManager.InitLicense(sFolder);
			UpdateTitle();
		}

		/// <summary>
		/// Runs the licence check again and shows the mode it leaves.
		/// </summary>
		public void DoDemoMode()
		{
			// The title and the mode label follow whatever mode the new check leaves.
			RegistrationManager.InitLicense(CoreUtils.GetApplicationDataFolder());
			UpdateTitle();
		}

		/// <summary>
		/// Asks the update server, when the settings say so, for a newer version; any failure is
		/// logged and changes nothing.
		/// </summary>
		private void CheckForUpdatesAtStart()
		{
			// Skipped entirely when update checks are turned off in the settings.
			if (!sm_oAppSettings.p_bCheckForUpdates)
				return;
			try
			{
				// Called from the constructor, so the request runs before the window is first
				// shown.
				Uri oUri = new Uri(CheckForUpdates.GetUrlCFU());
				using (WebClient oClient = new WebClient())
				{
					string sReply = oClient.DownloadString(oUri);
					string sValue;
					// Only a newer version leads to anything visible: its value is shown in the
					// status strip.
					if (CheckForUpdates.IsNewVersionAvailable(sReply, out sValue))
						SetStatusText("A new version is available: " + sValue);
				}
			}
			catch (Exception ex)
			{
				LogEx.Log("Check for updates failed: " + ex.Message);
			}
		}
		#endregion

		#region form events
		private void OnModifiedFlagChanged(bool i_bModified)
		{
			UpdateTitle();
		}

		private void OnSelectedDrawingChanged(CDrawingSet i_oDrawing)
		{
			UpdateLayerStrips();
		}

		/// <summary>
		/// Moving selected objects by dragging counts as an edit, so the '*' appears in the title.
		/// </summary>
		private void OnSelectedObjectsMoved(CDrawingLayer i_oLayer, List<CDrawObjBase> i_liObjects)
		{
			m_oRoomDocument.p_oDrawingDoc.p_bModified = true;
		}

		/// <summary>
		/// The recent file is opened only after the current document has been saved or discarded.
		/// </summary>
		private void OnMRUItemClick(MRUMenuItem i_oItem)
		{
			if (AskToSaveModified())
				OpenDocument(i_oItem.p_sFilePath);
		}

		/// <summary>
		/// The static events keep a reference to this window until they are unhooked here, before
		/// the base class disposes the controls.
		/// </summary>
		protected override void Dispose(bool i_bDisposing)
		{
			CDrawingDoc.sp_evModifiedFlagChanged -= OnModifiedFlagChanged;
			CDrawingDoc.sp_evSelectedDrawingChanged -= OnSelectedDrawingChanged;
			CDrawingLayer.sp_evSelectedObjectsMoved -= OnSelectedObjectsMoved;
			MRUMenuItem.sp_evOnClick -= OnMRUItemClick;
			base.Dispose(i_bDisposing);
		}

		/// <summary>
		/// Centres again once the window is on screen at its final size; the call made in
		/// SetDocument ran before the window was shown.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			m_oDrawingView.CenterView();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Cancelling the save question keeps the window open.
			if (!AskToSaveModified())
				e.Cancel = true;
			base.OnFormClosing(e);
		}
		#endregion
	}
}
