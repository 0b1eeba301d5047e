/*
 * Shows a modal dialog for picking one tile item from a read-only library browser. It can start in
 * a given subfolder and can be filtered by a reference item's size and its wall and floor flags.
 * The browser is set up in the Load handler, so the constructor's values only take effect when the
 * form is shown. Browser events then keep the Up Folder button, the title and the Choose button in
 * step with the current folder and selection. After the dialog closes with OK, the caller reads
 * the chosen item from p_oSelectedLibraryItem.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Logic;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
	public class LibraryItemBrowserForm : BaseForm
	{
		System.ComponentModel.IContainer components;
		
		private Button CloseButton;
		private Button ChooseButton;
		private Button HelpButton;
		private LibraryBrowser Browser;
		private HeaderLine HeaderBrowser;
		private Label SizeLabel;
		private Label FilterSizeLabel;
		private Label FilterTypeLabel;
		private Label FilterTypeValueLabel;
		private Button UpFolderButton;
		private ImageList UpFolderImages;
		private HeaderLine HeaderFilter;

		CLibraryItem m_oLibraryItemFilter = null;
		string m_sLibraryFolder = String.Empty;
		string m_sCurrentFolder = String.Empty;
		
		public LibraryItemBrowserForm()
		{
			InitializeComponent();
			
			p_evOnEscapeHandler += new EventHandler(ButtonCancel_Click_1);
		}
		
		public LibraryItemBrowserForm(string i_sLibraryFolder, string i_sCurrentFolder, CLibraryItem i_oLibraryItemFilter): this()
		{
			m_sLibraryFolder = i_sLibraryFolder;
			
			// A null or empty start folder falls back to the library root, so the browser never
			// opens without a folder.
			m_sCurrentFolder = ((i_sCurrentFolder != null) && (i_sCurrentFolder.Length > 0)) ? i_sCurrentFolder : m_sLibraryFolder;
			
			m_oLibraryItemFilter = i_oLibraryItemFilter;
		}
		
		/// <summary>
		/// Reads the selection live from the browser rather than a stored copy. Choose is enabled
		/// only for a file, so after OK this is a file item.
		/// </summary>
		public CLibraryItem p_oSelectedLibraryItem
		{
			get
			{
				return Browser.GetSelectedLibraryItem();
			}
		}
		
		protected override string GetHelpPage()
		{
			return "CategoryBrowser";
		}
		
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
		
		private void LibraryItemBrowserForm_Load(object sender, EventArgs e)
		{
			Browser.p_eLibraryType = CLibraryItem.EItemType.eTile;
			Browser.p_sLibraryFolder_Base = m_sLibraryFolder;
			Browser.p_sLibraryFolder = m_sCurrentFolder;
			// Overrides the designer's editable setting, so items cannot be changed from this
			// dialog.
			Browser.p_bReadOnly = true;
			
			Browser.p_evOnItemChosen += new LibraryBrowser.DItemChosen(LibraryBrowser_ItemChosen);
			// After each reload, Up Folder is disabled only at the root. Passing null then
			// disables Choose until an item is selected in the new listing.
			Browser.p_evOnLibraryReloaded += delegate (bool add) { UpFolderButton.Enabled = Browser.p_sLibraryFolder != Browser.p_sLibraryFolder_Base; Text = CActionResourceManager.GetLibraryItemBrowserTitle(Browser); LibraryBrowser_SelectedItemChanged(null); };
			Browser.p_evOnSelectedItemChanged += new LibraryBrowser.DSelectedItemChanged(LibraryBrowser_SelectedItemChanged);
			
			p_evOnEscapeHandler += new EventHandler(ButtonCancel_Click_1);

			// Without a reference item, the designer defaults stay: width and height 0, with both
			// wall and floor items shown.
			if (m_oLibraryItemFilter != null)
			{
				Browser.p_fFilterItems_Width = m_oLibraryItemFilter.p_szSize.Width;
				Browser.p_fFilterItems_Height = m_oLibraryItemFilter.p_szSize.Height;
				Browser.p_bFilterItems_ShowWall = m_oLibraryItemFilter.p_bWall;
				Browser.p_bFilterItems_ShowFloor = m_oLibraryItemFilter.p_bFloor;
			}
			
			// Size
			
			FilterSizeLabel.Text = String.Format(StringResources.Dimensions, (Browser.p_fFilterItems_Width / 10), (Browser.p_fFilterItems_Height / 10));
			
			// Filter
			
			string sWall = ResourceManagerEx.GetString("ItemType_Wall", new object[] {});
			
			string sFloor = ResourceManagerEx.GetString("ItemType_Floor", new object[] {});
			
			string sFilter = String.Empty;
			
			// If both kinds are shown, the label joins both names. If only one is shown, it names
			// that one. If neither is shown, the label stays empty.
			if (Browser.p_bFilterItems_ShowWall && Browser.p_bFilterItems_ShowFloor)
			{
				sFilter = String.Format(StringResources.FilterItems, sWall, sFloor);
			}
			else if (Browser.p_bFilterItems_ShowWall && (!Browser.p_bFilterItems_ShowFloor))
			{
				sFilter = sWall;
			}
			else if ((!Browser.p_bFilterItems_ShowWall) && Browser.p_bFilterItems_ShowFloor)
			{
				sFilter = sFloor;
			}
			
			FilterTypeValueLabel.Text = sFilter;
		}
		
		private void ButtonChoose_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			
			Close();
		}
		
		private void ButtonCancel_Click_1(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			
			Close();
		}
		
		private void HelpButton_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}

		/// <summary>
		/// Choosing an item directly in the browser closes the dialog with OK, just as the Choose
		/// button does.
		/// </summary>
		private void LibraryBrowser_ItemChosen(CLibraryItem p_oItem)
		{
			ButtonChoose_Click(this, null);
		}
		
		void LibraryBrowser_SelectedItemChanged(CLibraryItem p_oItem)
		{
			// Folders and an empty selection keep Choose disabled, so OK can only return a file.
			ChooseButton.Enabled = (p_oItem != null) && (p_oItem.p_bIsFile);
		}

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryItemBrowserForm));
			this.CloseButton = new System.Windows.Forms.Button();
			this.ChooseButton = new System.Windows.Forms.Button();
			this.HelpButton = new System.Windows.Forms.Button();
			this.Browser = new MelmeNia.Controls.LibraryBrowser();
			this.HeaderBrowser = new MelmeNia.Controls.HeaderLine();
			this.SizeLabel = new System.Windows.Forms.Label();
			this.FilterSizeLabel = new System.Windows.Forms.Label();
			this.FilterTypeLabel = new System.Windows.Forms.Label();
			this.FilterTypeValueLabel = new System.Windows.Forms.Label();
			this.HeaderFilter = new MelmeNia.Controls.HeaderLine();
			this.UpFolderButton = new System.Windows.Forms.Button();
			this.UpFolderImages = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			resources.ApplyResources(this.CloseButton, "CancelButton");
			this.CloseButton.Name = "CancelButton";
			this.CloseButton.Click += new System.EventHandler(this.ButtonCancel_Click_1);
			resources.ApplyResources(this.ChooseButton, "ChooseButton");
			this.ChooseButton.Name = "ChooseButton";
			this.ChooseButton.Click += new System.EventHandler(this.ButtonChoose_Click);
			resources.ApplyResources(this.HelpButton, "HelpButton");
			this.HelpButton.Name = "HelpButton";
			this.HelpButton.Click += new System.EventHandler(this.HelpButton_Click);
			resources.ApplyResources(this.Browser, "Browser");
			this.Browser.Name = "Browser";
			this.Browser.p_bFilterItems_ShowFloor = true;
			this.Browser.p_bFilterItems_ShowWall = true;
			this.Browser.p_bReadOnly = false;
			this.Browser.p_delEditProperties = null;
			this.Browser.p_delNewItem = null;
			this.Browser.p_eLibraryType = MelmeNia.Data.CLibraryItem.EItemType.eTile;
			this.Browser.p_fFilterItems_Height = 0F;
			this.Browser.p_fFilterItems_Width = 0F;
			resources.ApplyResources(this.HeaderBrowser, "HeaderBrowser");
			this.HeaderBrowser.Name = "HeaderBrowser";
			this.HeaderBrowser.TabStop = false;
			resources.ApplyResources(this.SizeLabel, "SizeLabel");
			this.SizeLabel.Name = "SizeLabel";
			resources.ApplyResources(this.FilterSizeLabel, "FilterSizeLabel");
			this.FilterSizeLabel.Name = "FilterSizeLabel";
			resources.ApplyResources(this.FilterTypeLabel, "FilterTypeLabel");
			this.FilterTypeLabel.Name = "FilterTypeLabel";
			resources.ApplyResources(this.FilterTypeValueLabel, "FilterTypeValueLabel");
			this.FilterTypeValueLabel.Name = "FilterTypeValueLabel";
			resources.ApplyResources(this.HeaderFilter, "HeaderFilter");
			this.HeaderFilter.Name = "HeaderFilter";
			this.HeaderFilter.TabStop = false;
			resources.ApplyResources(this.UpFolderButton, "UpFolderButton");
			this.UpFolderButton.ImageList = this.UpFolderImages;
			this.UpFolderButton.Name = "UpFolderButton";
			this.UpFolderButton.UseVisualStyleBackColor = true;
			this.UpFolderButton.Click += new System.EventHandler(delegate { Browser.GoToParentFolder(); });
			this.UpFolderImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("UpFolderImages.ImageStream")));
			this.UpFolderImages.TransparentColor = System.Drawing.Color.Fuchsia;
			this.UpFolderImages.Images.SetKeyName(0, "FileBrowser_upfolder.png");
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.UpFolderButton);
			this.Controls.Add(this.HeaderFilter);
			this.Controls.Add(this.FilterTypeValueLabel);
			this.Controls.Add(this.FilterTypeLabel);
			this.Controls.Add(this.HeaderBrowser);
			this.Controls.Add(this.SizeLabel);
			this.Controls.Add(this.FilterSizeLabel);
			this.Controls.Add(this.Browser);
			this.Controls.Add(this.HelpButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.ChooseButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LibraryItemBrowserForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.LibraryItemBrowserForm_Load);
			this.ResumeLayout(false);
		}
	}
}
