/*
 * A Windows Forms control that browses one folder at a time inside a fixed base folder, listing
 * its subfolders and its object files and letting the user open, add, remove and rename them. A
 * folder request passes through SetObjectFolder, which checks it against the base folder, then
 * through ReloadObjects into SetObjectFolder_Internal, which fills the list view and stores each
 * item's full path in its Tag. Selection, double-click and key presses read that Tag back to
 * decide whether an item is a folder or an object. Every file operation reloads the list
 * afterwards, and adding or removing an object also copies or deletes the companion files found by
 * parsing its ini references. Host code supplies a name-prompt callback through p_delNewItem and
 * can subscribe to the selection and reload events.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MelmeNia.Core;
using MelmeNia.Resources;

namespace MelmeNia.Controls
{
	/// <summary>
	/// 
	/// </summary>
	public class ObjectBrowser : System.Windows.Forms.UserControl
	{
		#region Private Types

		/// <summary>
		/// List vs. detailed view mode
		/// </summary>
		public enum EViewMode : int
		{
			/// <summary>
			/// Shown as ListView LargeIcon with the 48-pixel images.
			/// </summary>
			eList   = 0,
			/// <summary>
			/// Shown as ListView Details with the 16-pixel images and the Name column.
			/// </summary>
			eDetails = 1
		}

		#endregion // Private Types ==========================================

		#region Public Types

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sObjectPath"></param>
		/// <param name="i_bIsObject"></param>
		public delegate void DSelectedItemChanged(string i_sObjectPath, bool i_bIsObject);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_bReloaded"></param>
		public delegate void DLibraryReloaded(bool i_bReloaded);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sTitle"></param>
		/// <param name="i_sDescription"></param>
		public delegate DialogResult DNewItem(string i_sTitle, string i_sDescription, ref string io_sNewItemName);

		#endregion // Public Types ===========================================

		#region FieldsF-I

		/// <summary>
		/// Owns both image lists, which Dispose releases through it.
		/// </summary>
		private System.ComponentModel.IContainer components;
        
		/// <summary>
		/// Each item's Tag holds the full path of a folder or object file, and its image index is 0
		/// for a folder and 1 for an object.
		/// </summary>
		private System.Windows.Forms.ListView m_lvObjects;

		/// <summary>
		/// 48x48 images, with the folder at index 0 and the object at index 1, in the order
		/// InitObjectBrowser adds them.
		/// </summary>
		private System.Windows.Forms.ImageList m_lvLargeIcons;

		/// <summary>
		/// 16x16 images in the same index order as the large list.
		/// </summary>
		private System.Windows.Forms.ImageList m_lvSmallIcons;

		/// <summary>
		/// Multi-select file dialog used by BrowseAddObject_Internal; its title and filter are set
		/// in InitObjectBrowser.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog m_dlgOpenFile;

		#endregion
        
		#region Fields M

		/// <summary>
		/// 
		/// </summary>
		private static readonly char[] ms_aeCharSpace = new char[] { ' ' };

		#endregion Fields M

		#region Fields P

		/// <summary>
		/// 
		/// </summary>
		private EViewMode m_eViewMode = EViewMode.eList;

		/// <summary>
		/// 
		/// </summary>
		private string m_sObjectFolder		  = @"";

		/// <summary>
		/// 
		/// </summary>
		private string m_sObjectFolder_Base   = @"";

		/// <summary>
		/// 
		/// </summary>
		private bool   m_bLibraryReloaded	  = false;

		#endregion Fields P

		#region Fields R

		/// <summary>
		/// 
		/// </summary>
		private DNewItem m_delNewItem         = null;

		/// <summary>
		/// 
		/// </summary>
		private bool     m_bReadOnly          = false;

		#endregion Fields R

		#region Fields S

		/// <summary>
		/// 
		/// </summary>
		private DSelectedItemChanged m_delOnSelectedItemChanged = null;

		/// <summary>
		/// 
		/// </summary>
		private DLibraryReloaded m_delOnLibraryReloaded         = null;

		#endregion Fields S
        
		#region Fields T

		/// <summary>
		/// 
		/// </summary>
		private static Bitmap s_bmpObjectFolderIcon = CoreUtils.CenterBitmap(ResourceManagerEx.GetBitmap(@"Controls.ObjectBrowser.FolderClose.bmp"), 48);

		/// <summary>
		/// 
		/// </summary>
		private static Bitmap s_bmpObjectFolderIcon_Small = CoreUtils.CenterBitmap(ResourceManagerEx.GetBitmap(@"Controls.ObjectBrowser.FolderClose_s.bmp"),16);

		/// <summary>
		/// 
		/// </summary>
		private static Bitmap s_bmpObjectIcon = CoreUtils.CenterBitmap(ResourceManagerEx.GetBitmap(@"Controls.ObjectBrowser.Object.bmp"), 48);

		/// <summary>
		/// 
		/// </summary>
		private static Bitmap s_bmpObjectIcon_Small = CoreUtils.CenterBitmap(ResourceManagerEx.GetBitmap(@"Controls.ObjectBrowser.Object_s.bmp"), 16);

		#endregion Fields T

		#region Ctors/Dtor

		/// <summary>
		/// default ctor
		/// </summary>
		public ObjectBrowser()
		{
			// InitializeComponent must run first because InitObjectBrowser configures the list
			// view, image lists and dialog that it creates.
			InitializeComponent();
			InitObjectBrowser();
		}

		#endregion Ctors/Dtor

		#region Properties

		/// <summary>
		/// 
		/// </summary>
		[Browsable(false)]
		[DefaultValue(@"c:\")]
		public string p_sObjectFolder
		{
			// Once a folder is accepted, this holds the validated path with a trailing backslash;
			// before that it is empty.
			get { return m_sObjectFolder; }
			set 
			{
				// Invalid requests (empty, already loaded, missing, or outside the base folder)
				// are ignored without any error or event.
				SetObjectFolder(value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		[Browsable(false)]
		[DefaultValue(@"c:\")]
		public string p_sObjectFolder_Base
		{
			get { return m_sObjectFolder_Base; }
			set 
			{
				// A null or empty value is stored as an empty base.
				if(CoreUtils.IsEmptyString(value))
					m_sObjectFolder_Base = @"";
				else
					m_sObjectFolder_Base = value;
				// The trailing backslash makes the later prefix test in SetObjectFolder match
				// whole folder names, so a base of C:\Lib\ does not admit C:\Library\.
				m_sObjectFolder_Base = CoreUtils.EnsureTrailingBackslash(m_sObjectFolder_Base);
				// Setting the base also navigates to it through the validating setter.
				p_sObjectFolder = m_sObjectFolder_Base;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		[DefaultValue(EViewMode.eList)]
		[Browsable(false)]
		public EViewMode p_eViewMode
		{
			get
			{
				return m_eViewMode;
			}
			set
			{
				m_eViewMode = value;
				// eList selects LargeIcon; any other value selects Details.
				m_lvObjects.View = (m_eViewMode == EViewMode.eList) ? View.LargeIcon : View.Details;
				// A full reload follows, and it raises p_evOnLibraryReloaded again.
				ReloadObjects(m_sObjectFolder);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public event DSelectedItemChanged p_evOnSelectedItemChanged
		{
			// Adds the handler without a lock: it combines it with the current list and publishes
			// the result only if the field still holds what was read, otherwise it retries with
			// the newer value.
			add
			{
				DSelectedItemChanged delOld;
				DSelectedItemChanged delCur = m_delOnSelectedItemChanged;
				do
				{
					delOld = delCur;
					DSelectedItemChanged delNew = (DSelectedItemChanged)
						System.Delegate.Combine(delOld, value);
					delCur = System.Threading.Interlocked.CompareExchange<DSelectedItemChanged>(
						ref m_delOnSelectedItemChanged, delNew, delOld);
				} while((object)delCur != (object)delOld);
			}
			// Removal uses the same compare-and-retry loop; removing the last handler leaves the
			// field null, which every raise site checks.
			remove
			{
				DSelectedItemChanged delOld;
				DSelectedItemChanged delCur = m_delOnSelectedItemChanged;
				do
				{
					delOld = delCur;
					DSelectedItemChanged delNew = (DSelectedItemChanged)
						System.Delegate.Remove(delOld, value);
					delCur = System.Threading.Interlocked.CompareExchange<DSelectedItemChanged>(
						ref m_delOnSelectedItemChanged, delNew, delOld);
				} while((object)delCur != (object)delOld);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public event DLibraryReloaded p_evOnLibraryReloaded
		{
			// Same lock-free combine-and-retry pattern as the selection event.
			add
			{
				DLibraryReloaded delOld;
				DLibraryReloaded delCur = m_delOnLibraryReloaded;
				do
				{
					delOld = delCur;
					DLibraryReloaded delNew = (DLibraryReloaded)
						System.Delegate.Combine(delOld, value);
					delCur = System.Threading.Interlocked.CompareExchange<DLibraryReloaded>(
						ref m_delOnLibraryReloaded, delNew, delOld);
				} while((object)delCur != (object)delOld);
			}
			// Same lock-free remove-and-retry pattern; the field returns to null when the last
			// handler is removed.
			remove
			{
				DLibraryReloaded delOld;
				DLibraryReloaded delCur = m_delOnLibraryReloaded;
				do
				{
					delOld = delCur;
					DLibraryReloaded delNew = (DLibraryReloaded)
						System.Delegate.Remove(delOld, value);
					delCur = System.Threading.Interlocked.CompareExchange<DLibraryReloaded>(
						ref m_delOnLibraryReloaded, delNew, delOld);
				} while((object)delCur != (object)delOld);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public DNewItem p_delNewItem
		{
			// Name-prompt callback; while it is null, BrowseCreateFolder and RenameSelectedItem
			// return false.
			get { return m_delNewItem; }
			set { m_delNewItem = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public bool p_bReadOnly
		{
			// Only the KeyDown handler reads this flag, so the public methods still change files
			// in read-only mode.
			get { return m_bReadOnly; }
			set { m_bReadOnly = value; }
		}
        
		#endregion Properties

		#region Interface

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sObjectFolder"></param>
		public void ReloadObjects(string i_sObjectFolder)
		{
			// Unlike the p_sObjectFolder setter, this skips the base-folder and already-loaded
			// checks and always clears and refills the list.
			SetObjectFolder_Internal(i_sObjectFolder);
		}

		/// <summary>
		/// 
		/// </summary>
		public void GoToParentFolder()
		{
			GoToParentFolder_Internal();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetSelectedObjectPath()
		{
			// Returns the selected item's full path from its Tag, or null when nothing is
			// selected.
			return GetSelectedObjectPath_Internal();
		}

		/// <summary>
		/// 
		/// </summary>
		public bool BrowseCreateFolder()
		{
			return BrowseCreateFolder_Internal();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sFolderName"></param>
		/// <returns></returns>
		public bool CreateFolder(string i_sFolderName)
		{
			// The name is created as a subfolder of the current folder, not of the base folder.
			return CreateFolder_Internal(i_sFolderName);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sFolderPath"></param>
		/// <returns></returns>
		public bool RemoveFolder(string i_sFolderPath)
		{
			return RemoveFolder_Internal(i_sFolderPath);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool BrowseAddObject()
		{
			return BrowseAddObject_Internal();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sSourceObjectPath"></param>
		/// <param name="i_sTargetObjectName"></param>
		/// <param name="i_bReloadObjects"></param>
		/// <returns></returns>
		public bool AddObject(string i_sSourceObjectPath, string i_sTargetObjectName, bool i_bReloadObjects)
		{
			// A null or empty target name keeps the source file name.
			return AddObject_Internal(i_sSourceObjectPath, i_sTargetObjectName, i_bReloadObjects);
		}
        
		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sObjectPath"></param>
		/// <returns></returns>
		public bool RemoveObject(string i_sObjectPath)
		{
			return RemoveObject_Internal(i_sObjectPath);
		}
        
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool RemoveSelectedItem()
		{
			return RemoveSelectedItem_Internal();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sItemName"></param>
		public void SelectObjectItem(string i_sItemName)
		{
			SelectObjectItem_Internal(i_sItemName);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool RenameSelectedItem()
		{
			return RenameSelectedItem_Internal();
		}

		#endregion Interface
		
		#region Implementation

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the component container is disposed here; the list view is a child control,
			// which the base class disposes.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Implementation Details

		/// <summary>
		/// 
		/// </summary>
		private void InitObjectBrowser()
		{
			// list control
			m_eViewMode = EViewMode.eList;
			// Matches the eList mode set on the previous line.
			m_lvObjects.View = System.Windows.Forms.View.LargeIcon;
			m_lvObjects.Sorting = System.Windows.Forms.SortOrder.Ascending;
            
			// With Sorting set to Ascending, this comparer places folders before objects and
			// orders each group by text.
			m_lvObjects.ListViewItemSorter = new DirFirst();
            
			// Keeps the selection highlighted when the control loses focus.
			m_lvObjects.HideSelection = false;
			m_lvObjects.FullRowSelect = true;
            
			// images
			m_lvLargeIcons.ImageSize = new Size(48, 48);
			// These sizes repeat the values from InitializeComponent.
			m_lvSmallIcons.ImageSize = new Size(16, 16);

			// object folder
			m_lvLargeIcons.Images.Add(s_bmpObjectFolderIcon, Color.Magenta);

			// object
			m_lvLargeIcons.Images.Add(s_bmpObjectIcon, Color.Magenta);

			// object folder
			m_lvSmallIcons.Images.Add(s_bmpObjectFolderIcon_Small, Color.Magenta);

			// object
			m_lvSmallIcons.Images.Add(s_bmpObjectIcon_Small, Color.Magenta);

			// Both lists now have the folder at index 0 and the object at index 1, which the item
			// creation in SetObjectFolder_Internal relies on.
			m_lvObjects.LargeImageList = m_lvLargeIcons;
			m_lvObjects.SmallImageList = m_lvSmallIcons;

			// Name column
			ColumnHeader colName = new ColumnHeader();
			// The Name column is visible only in Details view.
			colName.Text = ResourceManagerEx.GetString(@"Controls.ObjectBrowser.ColumnName",
				new object[]{});
			// Width in pixels of the single Name column.
			colName.Width = 200;

			m_lvObjects.Columns.Add(colName);

			// file dialog
			m_dlgOpenFile.Title = ResourceManagerEx.GetString(@"Controls.ObjectBrowser.FileDlgTitle",
				new object[]{});
			// Lets BrowseAddObject_Internal copy several files from one dialog.
			m_dlgOpenFile.Multiselect = true;
			m_dlgOpenFile.Filter = ResourceManagerEx.GetString(@"Controls.ObjectBrowser.FileDlgFilter",
				new object[]{});
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sObjectFolder"></param>
		private void SetObjectFolder(string i_sObjectFolder)
		{	
			// object file check
			if (CoreUtils.IsEmptyString(i_sObjectFolder))
				return;
			// Skips a reload of the folder already shown. The check compares the raw argument, so
			// "C:\Lib\" matches a stored "C:\Lib\" but "C:\Lib" does not, and that request
			// reloads.
			if (m_bLibraryReloaded && (i_sObjectFolder == m_sObjectFolder))
				return;

			// ensure folder name with backslash at the end
			string sObjectFolder = CoreUtils.EnsureTrailingBackslash(i_sObjectFolder);

			// A missing folder is ignored without raising p_evOnLibraryReloaded.
			if (!System.IO.Directory.Exists(sObjectFolder))
				return;

			// outside of the base path: ignore request
			if (!sObjectFolder.StartsWith(m_sObjectFolder_Base))
				return;

			// set object folder
			m_sObjectFolder = sObjectFolder;

			// auto reload
			ReloadObjects(m_sObjectFolder);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sObjectFolder"></param>
		private void SetObjectFolder_Internal(string i_sObjectFolder)
		{
			// clear items
			m_lvObjects.Items.Clear();

			// object file check
			if (CoreUtils.IsEmptyString(i_sObjectFolder))
			{
				// An empty request leaves the list cleared and reports false to subscribers.
				if (m_delOnLibraryReloaded != null)
					m_delOnLibraryReloaded(false);
				return;
			}

			// A folder that does not exist also leaves the list empty and reports false.
			if (!System.IO.Directory.Exists(i_sObjectFolder))
			{
				if (m_delOnLibraryReloaded != null)
					m_delOnLibraryReloaded(false);
				return;
			}

			// The wait cursor stays up until the list is filled and sorted.
			Cursor.Current = Cursors.WaitCursor;
			// Suppresses repainting while items are added; EndUpdate below redraws once.
			m_lvObjects.BeginUpdate();
            
			// iterate on all directories
			foreach (string sSubPathName in System.IO.Directory.GetDirectories(m_sObjectFolder))
			{
				// Folders show their last path segment and use image 0.
				string       sSubPathNameShort = System.IO.Path.GetFileName(sSubPathName);
				ListViewItem li                = m_lvObjects.Items.Add(sSubPathNameShort, 0);
				li.Tag                         = sSubPathName;
			}

			// iterate on all files
			foreach (string sFileName in GetFilesInDirectory(m_sObjectFolder))
			{
				// Objects show their name without extension, and SelectObjectItem matches against
				// this text.
				string       sSubPathNameShort = System.IO.Path.GetFileNameWithoutExtension(sFileName);
				string       sFileNameFull     = System.IO.Path.GetFileName(sFileName);
				// Objects use image 1, and the Tag keeps the full path that IsObjectPath later
				// tests.
				ListViewItem li                = m_lvObjects.Items.Add(sSubPathNameShort, 1);
				li.Tag                         = sFileName;
			}
            
			// finish: sorting
			m_lvObjects.Sort();
			// Ends the update started before the loops, so the sorted list is drawn once.
			m_lvObjects.EndUpdate();
			Cursor.Current = Cursors.Default;

			// Once set, this flag lets SetObjectFolder skip requests for the folder already shown.
			m_bLibraryReloaded = true;
			if (m_delOnLibraryReloaded != null)
				m_delOnLibraryReloaded(true);
		}

		/// <summary>
		/// 
		/// </summary>
		private void GoToParentFolder_Internal()
		{
			// Parent is null at a drive root, in which case nothing changes.
			DirectoryInfo di = new DirectoryInfo(m_sObjectFolder);
			DirectoryInfo dp = di.Parent;
			if (dp == null)
				return;

			// Going through the property keeps navigation inside the base folder. For example,
			// with base C:\Lib\ and current folder C:\Lib\, the parent C:\ fails the prefix test
			// and is ignored.
			p_sObjectFolder = dp.FullName;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private string GetSelectedObjectPath_Internal()
		{
			// MultiSelect is off, so at most one item is selected and index 0 is that item.
			if (m_lvObjects.SelectedItems.Count == 0)
				return null;
            
			return m_lvObjects.SelectedItems[0].Tag as string;
		}
                
		#region Folder creation
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool BrowseCreateFolder_Internal()
		{
			// Without a prompt callback, no folder can be created this way.
			if (m_delNewItem != null)
			{
				// create item
				string sNewItemName = string.Empty;
				// The prompt starts with an empty name; Cancel or an empty result aborts.
				if ((DialogResult.Cancel == m_delNewItem(ResourceManagerEx.GetString("Controls.ObjectBrowser.NewFolder.Title"), ResourceManagerEx.GetString("Controls.ObjectBrowser.NewFolder.Message"), ref sNewItemName)) || (sNewItemName == string.Empty))
					return false;
				// CreateFolder reloads the list, so the new folder item exists before the
				// selection below.
				bool bRes = CreateFolder(sNewItemName);
				// Folder items show their plain name, so the entered name selects the new folder;
				// the result of the creation is still what is returned.
				SelectObjectItem(sNewItemName);
				return bRes;
			}
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sFolderName"></param>
		/// <returns></returns>
		private bool CreateFolder_Internal(string i_sFolderName)
		{
			try
			{
				// create new folder
				DirectoryInfo di = new DirectoryInfo(m_sObjectFolder);
				// A name containing path parts is passed as-is, relative to the current folder.
				di.CreateSubdirectory(i_sFolderName);
                    
				// reload folder contents
				ReloadObjects(m_sObjectFolder);
                    
				// okay
				return true;
			}
			catch(Exception e)
			{
				// Any failure is logged and reported as false, and the list is not reloaded.
				LogEx.Log(e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Remove a folder and alle the contents
		/// </summary>
		/// <param name="i_sFolderPath"></param>
		/// <returns></returns>
		private bool RemoveFolder_Internal(string i_sFolderPath)
		{
			// Only an existing directory proceeds to the confirmation.
			if (!System.IO.Directory.Exists(i_sFolderPath))
				return false;

			// check with user
			if (MessageBox.Show(ResourceManagerEx.GetString("Controls.ObjectBrowser.RemoveFolder.Message"), ResourceManagerEx.GetString("Controls.ObjectBrowser.RemoveFolder.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				return false;

			try
			{
				// delete whole subtree
				DirectoryInfo di = new DirectoryInfo(i_sFolderPath);
				// Recursive delete removes every file and subfolder beneath it.
				di.Delete(true);

				// reload folder contents
				ReloadObjects(m_sObjectFolder);
                    
				// okay
				return true;
			}
			catch(Exception e)
			{
				// A partly completed delete can leave some content removed, and the list is not
				// reloaded in that case.
				LogEx.Log(e.ToString());
				return false;
			}
		}
		#endregion Folder creation
        
		#region Object Add/Remove/Select/Rename
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool BrowseAddObject_Internal()
		{
			// show file dialog
			if ((m_dlgOpenFile.ShowDialog() != DialogResult.OK) || (m_dlgOpenFile.FileNames.Length == 0))
				return false;

			// add objects to folder
			foreach (string s in m_dlgOpenFile.FileNames)
				AddObject(s, null, false);

			// refresh
			ReloadObjects(m_sObjectFolder);

			// select
			string sLast = System.IO.Path.GetFileNameWithoutExtension(m_dlgOpenFile.FileNames[0]);
			// Selects the first chosen file by its name without extension, which matches the item
			// text because AddObject keeps source names when the target is null.
			SelectObjectItem(sLast);

			// Returns true even if some of the individual AddObject calls failed.
			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sSourceObjectPath"></param>
		/// <param name="i_sTargetObjectName"></param>
		/// <returns></returns>
		private bool AddObject_Internal(string i_sSourceObjectPath, string i_sTargetObjectName, bool i_bReloadObjects)
		{
			// source file checking
			if (!System.IO.File.Exists(i_sSourceObjectPath))
				return false;
            
			// create filename
			string sTargetObjectPath;
			try
			{
                
				// With no target name, the copy keeps the source file name.
				if (CoreUtils.IsEmptyString(i_sTargetObjectName))
				{
					string sSrcFileName = System.IO.Path.GetFileName(i_sSourceObjectPath);
					sTargetObjectPath = System.IO.Path.Combine(m_sObjectFolder, sSrcFileName);
				}
				else
				{
					string sSrcExtension = System.IO.Path.GetExtension(i_sSourceObjectPath);
					string sTgtFilename  = System.IO.Path.GetFileNameWithoutExtension(i_sTargetObjectName);
					// Only the base name of the target is used, with the source extension, so
					// source D:\x\pump.ext with target valve.txt becomes valve.ext in the current
					// folder.
					sTargetObjectPath    = System.IO.Path.Combine(m_sObjectFolder, sTgtFilename + sSrcExtension);
				}

				// copy file
				FileInfo fi = new FileInfo(i_sSourceObjectPath);
				// Overwrites an existing object of the same name.
				fi.CopyTo(sTargetObjectPath, true);

				// copy extra/config/ini files
				Dictionary<string, string> dictExtraFiles = CollectExtraFiles(i_sSourceObjectPath);
				foreach (KeyValuePair<string, string> kvp in dictExtraFiles)
				{
					string sTgtFilename = kvp.Key;
					string sSrcPathName = kvp.Value;
					if (!System.IO.File.Exists(sSrcPathName))
						continue;

					string sTgtPathName = System.IO.Path.Combine(m_sObjectFolder, sTgtFilename);
					FileInfo fei = new FileInfo(sSrcPathName);
					fei.CopyTo(sTgtPathName, true);
				}

				// BrowseAddObject passes false and reloads once after the whole batch.
				if (i_bReloadObjects)
					ReloadObjects(m_sObjectFolder);

				// okay
				return true;
			}
			catch(Exception e)
			{
				// An exception after the main copy leaves that copy in place while reporting
				// false.
				LogEx.Log(e.ToString());
				return false;
			}
		}
        
		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sObjectPath"></param>
		/// <returns></returns>
		private bool RemoveObject_Internal(string i_sObjectPath)
		{
			// source file checking
			if (!System.IO.File.Exists(i_sObjectPath))
				return false;

			// Removal needs a Yes from the user.
			if (MessageBox.Show(ResourceManagerEx.GetString("Controls.ObjectBrowser.RemoveObject.Message"), ResourceManagerEx.GetString("Controls.ObjectBrowser.RemoveFolder.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				return false;

			try
			{
				// delete extra/config/ini files
				Dictionary<string, string> dictExtraFiles = CollectExtraFiles(i_sObjectPath);
				foreach (string sFile in dictExtraFiles.Values)
				{
					if (!System.IO.File.Exists(sFile))
						continue;

					// delete file
					FileInfo fi = new FileInfo(sFile);
					fi.Delete();
				}

				// delete file
				FileInfo fo = new FileInfo(i_sObjectPath);
				// The object file itself is deleted last, after its companions.
				fo.Delete();

				// reload folder contents
				ReloadObjects(m_sObjectFolder);
                    
				// okay
				return true;
			}
			catch(Exception e)
			{
				// An exception part-way through can leave some files deleted, and the list is not
				// reloaded.
				LogEx.Log(e.ToString());
				return false;
			}
		}
        
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool RemoveSelectedItem_Internal()
		{
			// get selected items
			string sSelectedPath = GetSelectedObjectPath();
			// Returns false when nothing is selected.
			if (sSelectedPath == null)
				return false;

			// remove selected item
			if (IsObjectPath(sSelectedPath))
				return RemoveObject(sSelectedPath);
			else
				return RemoveFolder(sSelectedPath);
		}
        
		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sItemName"></param>
		private void SelectObjectItem_Internal(string i_sItemName)
		{
			// gleich mal vorab den gesuchten Index holen
			int x = 0;
			// x counts the item position so EnsureVisible can scroll to the first item whose text
			// matches; if no item matches, nothing changes.
			foreach(ListViewItem li in m_lvObjects.Items)
			{
				// bei Objekt: prüfe Objektname
				if (li.Text == i_sItemName)
				{
					// Only the first match is selected, so a folder and an object with the same
					// displayed name resolve to whichever sorts first, which is the folder.
					li.Selected = true;
					m_lvObjects.EnsureVisible(x);
					return;
				}
				x ++;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool RenameSelectedItem_Internal()
		{
			// get selected items
			string sSelectedPath = GetSelectedObjectPath();
			if (sSelectedPath == null)
				return false;
            
			// Renaming requires the prompt callback.
			if (m_delNewItem == null)
				return false;
            
			// Decided by file extension, which picks between file and directory handling below.
			bool bIsObjPath = IsObjectPath(sSelectedPath);

			string sTitle;
			string sMessage;
			if (bIsObjPath)
			{
				sTitle   = ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameObject.Title");
				sMessage = ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameObject.Message");
			}
			else
			{
				sTitle   = ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameObject.Title");
				sMessage = ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameFolder.Message");
			}

			// create item
			string sOldName    = System.IO.Path.GetFileNameWithoutExtension(sSelectedPath);
			string sNewItemName = sOldName;
			// The prompt starts with the old name; Cancel, an empty name or an unchanged name
			// returns false.
			if (m_delNewItem(sTitle, sMessage, ref sNewItemName) == DialogResult.Cancel || sNewItemName == string.Empty || sNewItemName == sOldName)
				return false;
			
			// create new path name
			string sOldFolder = System.IO.Path.GetDirectoryName(sSelectedPath);
			string sNewPath   = System.IO.Path.Combine(sOldFolder, sNewItemName);
			// The old extension is reattached. For example, C:\Lib\a.ext renamed to b becomes
			// C:\Lib\b.ext, and a folder named set.v2 shows as "set" in the prompt and becomes
			// x.v2 when renamed to x.
			sNewPath += System.IO.Path.GetExtension(sSelectedPath);

			if (bIsObjPath)
			{
				// file name already exists?
				if (System.IO.File.Exists(sNewPath))
				{
					// A name collision is reported to the user and nothing is moved.
					MessageBox.Show(ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameObject.ExistsMessage"), ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameFolder.ExistsTitle"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}

				// rename file
				try
				{
					// Only the object file is moved; its companion files keep their names.
					System.IO.File.Move(sSelectedPath, sNewPath);
				}
				catch(Exception e)
				{
					LogEx.Log(e.ToString());
					return false;
				}
			}
			else
			{
				// folder name already exists?
				if (System.IO.Directory.Exists(sNewPath))
				{
					MessageBox.Show(ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameFolder.ExistsMessage"), ResourceManagerEx.GetString(@"Controls.ObjectBrowser.RenameFolder.ExistsTitle"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}

				// rename folder
				try
				{
					// Directory.Move renames the folder together with its contents.
					System.IO.Directory.Move(sSelectedPath, sNewPath);
				}
				catch(Exception e)
				{
					LogEx.Log(e.ToString());
					return false;
				}
			}

			// reload folder contents
			ReloadObjects(m_sObjectFolder);
            
			// Selects the renamed item by its display text, without the extension.
			string sNewItem = System.IO.Path.GetFileNameWithoutExtension(sNewPath);
			SelectObjectItem(sNewItem);
                    
			// okay
			return true;
		}
        
		#endregion Object Add/Remove/Select/Rename

		#region Events

		/// <summary>
		/// 
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		private void _OnObjectListDblClick(object o, EventArgs e)
		{
			// get selected object
			string sSelectedPath = GetSelectedObjectPath();
			// Nothing happens when no item is selected.
			if (sSelectedPath == null)
				return;

			// is a folder?
			if (!IsObjectPath(sSelectedPath))
				p_sObjectFolder = sSelectedPath;
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		private void _OnObjectListSelectedIndexChanged(object o, EventArgs e)
		{
			// notify anyone
			if (m_delOnSelectedItemChanged != null)
			{
				// Without a selection, subscribers receive a null path and false.
				bool   bIsObject        = false;
				string sSelectedPath    = GetSelectedObjectPath();
				if (sSelectedPath != null)
				{
					bIsObject = IsObjectPath(sSelectedPath);
				}
				// This handler also runs when the selection is cleared, for example during a
				// reload.
				m_delOnSelectedItemChanged(sSelectedPath, bIsObject);
			}
		}


		#endregion ewvents

		#region Object Fileing

		/// <summary>
		/// get all workshop files in the given directory
		/// </summary>
		/// <param name="i_sDirectory">directory to search in</param>
		/// <returns>workshop filenames</returns>
		private string[] GetFilesInDirectory(string i_sDirectory)
		{
			// Collects files matching the object file filter from the current folder.
			List<string> list = new List<string>(256);

			foreach (string sObjectFilePattern in new string[] { Defs.FileDefs.def_sExtensionFilter_ObjectFile_OBJ })
			{
				// Searches m_sObjectFolder with the object file filter pattern.
				string[] asFiles = System.IO.Directory.GetFiles(m_sObjectFolder, sObjectFilePattern);
				foreach (string s in asFiles)
					list.Add(s);
			}

			return list.ToArray();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sFilePath"></param>
		/// <returns></returns>
		internal static bool IsObjectPath(string i_sFilePath)
		{
			// get file extension
			string sExtension = System.IO.Path.GetExtension(i_sFilePath);

			// only fel wkshop
			if (string.Compare(Defs.FileDefs.def_sExtension_ObjectFile_OBJ, sExtension, true) == 0)
				return true;
			
			// Folders and files with any other extension count as non-objects; the extension check
			// ignores case.
			return false;
		}
        
		/// <summary>
		/// determine all additional files for a workshop: those are <name>.ini in a workshop <name>.fwv
		/// </summary>
		/// <param name="i_sWorkshopFile">path to file</param>
		/// <returns>file names mapped to their full paths</returns>
		private Dictionary<string, string> CollectExtraFiles(string i_sWorkshopFile)
		{
			// Maps each companion file name to its full path beside the object file; the
			// dictionary is empty when the object file is missing.
			Dictionary<string, string> dictFileListFull = new Dictionary<string, string>(16);

			// no file: return empty list
			if (!System.IO.File.Exists(i_sWorkshopFile))
				return dictFileListFull;
            
			try
			{
				string sPath = System.IO.Path.GetDirectoryName(i_sWorkshopFile);

				// step 1: basic level: .ini files
				HashSet<string> set = new HashSet<string>();
				// Level one: file names listed under includes_ini in the object file itself.
				GetWkShFilesFromSection(i_sWorkshopFile, "includes_ini", ref set);
				foreach (string s in set)
				{
					string sIniPathName            = System.IO.Path.Combine(sPath, s);
					// The ini file itself is a companion file.
					dictFileListFull[s]            = sIniPathName;

					// go through all files referenced by the .ini file
					HashSet<string> setNextStep = new HashSet<string>();
					// Level two: file names listed in each ini under the three processing-list
					// keys. Files referenced by these are not followed further.
					GetWkShFilesFromSection(sIniPathName, "linear_pre_proc_list",  ref setNextStep);
					GetWkShFilesFromSection(sIniPathName, "linear_post_proc_list", ref setNextStep);
					GetWkShFilesFromSection(sIniPathName, "nonlin_pre_proc_list",  ref setNextStep);
				    
					foreach (string t in setNextStep)
					{
						string sNextStepPathName = System.IO.Path.Combine(sPath, t);
						// A name found under several keys or ini files is stored once, with the
						// same path beside the object file.
						dictFileListFull[t] = sNextStepPathName;
					}
				}

			}
			catch(Exception e)
			{
				// On error, the entries gathered so far are returned.
				LogEx.Log(e.ToString());
			}

			return dictFileListFull;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sIniFile"></param>
		/// <param name="i_sSection"></param>
		/// <param name="o_hashFiles"></param>
		private void GetWkShFilesFromSection(string i_sIniFile, string i_sSection, ref HashSet<string> o_hashFiles)
		{
			try
			{
				// A missing or unreadable file throws here and is logged below, leaving the set
				// unchanged.
				using (StreamReader ts = new StreamReader(i_sIniFile))
				{
					string line;
					while ((line = ts.ReadLine()) != null)
					{
						// Remove leading/trailing whitespaces and check for emptiness
						line = line.Trim();
						// After trimming and space collapsing, a line such as "includes_ini
						// sub\a.ini" splits at its first space into key and value.
						line = CoreUtils.TrimDoubleSpaces(line);
						if (line.Length == 0)
							continue;
						// comment line?
						if (line.StartsWith("#"))
							continue;

						// find any line which begins with the given value
						// each entry should be in a single line of the form we want to parse, since we don't
						// evaluate the value-name at all, just the existence.
                
						// split string at first space
						int ix = line.IndexOf(' ');
						// Lines with no space carry no key and value pair and are skipped.
						if (ix == -1)
							continue;
                
						// get value name
						string sValueName = line.Substring(0, ix);
						// The key is compared in lower case, so the section names passed in must
						// be lower case.
						if (sValueName.ToLower() != i_sSection)
							continue;
                
						// get value
						string sValue = GetValuePartFromLine(line);
						if (sValue == null)
							continue;
                    
						// new file found
						string sFileName = System.IO.Path.GetFileName(sValue);
						// Only the file name is kept, so sub\a.ini becomes a.ini and is later
						// resolved beside the object file.
						o_hashFiles.Add(sFileName);
					}
				}
			}
			catch(Exception e)
			{
				// Read errors are logged, and names added before the error remain in the set.
				LogEx.Log(e.ToString());
			}

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="i_sLine"></param>
		/// <returns></returns>
		private string GetValuePartFromLine(string i_sLine)
		{
			// Callers pass lines already known to contain a space, so the throw is reached only on
			// direct misuse.
			int ix = i_sLine.IndexOf(' ');
			// no delimiter
			if (ix == -1)
				throw new System.ArgumentException(string.Format("Invalid input string: {0}", i_sLine));
            
			// Everything after the first space, trimmed, is the value; a value with internal
			// spaces stays whole.
			return i_sLine.Substring(ix).Trim();
		}
		#endregion //Object Fileing
        
		/// <summary>
		/// Creates the controls and wires their events. The key handler does nothing in read-only
		/// mode. Otherwise F5 reloads, Backspace goes to the parent, Enter opens a selected folder,
		/// Insert adds objects, Shift+Insert creates a folder, Delete removes the selection and F9
		/// toggles between list and details view.
		/// </summary>
		private void InitializeComponent() 
		{
			components                      = new System.ComponentModel.Container();
			this.m_lvObjects                = new System.Windows.Forms.ListView();
			this.m_lvLargeIcons             = new System.Windows.Forms.ImageList(components);
			this.m_lvSmallIcons             = new System.Windows.Forms.ImageList(components);
			this.m_dlgOpenFile              = new System.Windows.Forms.OpenFileDialog();
            
			this.SuspendLayout();
			// object list view
			this.m_lvObjects.Dock           = System.Windows.Forms.DockStyle.Fill;
			this.m_lvObjects.LargeImageList = this.m_lvLargeIcons;
			this.m_lvObjects.Location       = new System.Drawing.Point(0, 0);
			this.m_lvObjects.MultiSelect    = false;
			this.m_lvObjects.Name           = "listView1";
			this.m_lvObjects.Size           = new System.Drawing.Size(150, 150);
			this.m_lvObjects.TabIndex       = 0;
			this.m_lvObjects.KeyDown       += new System.Windows.Forms.KeyEventHandler(
												  (object o, KeyEventArgs e) =>
												  {
													   if (m_bReadOnly)
													  		return; // disable all key commands in readonly mode
													  
												  		switch (e.KeyCode)
												  		{
												  			case Keys.F5:     // reload
														  		ReloadObjects(m_sObjectFolder);
												  				return;
														    case Keys.Back:  // go to parent folder
														    	GoToParentFolder();
														    	return;
														    case Keys.Return: // go into folder
														    	_OnObjectListDblClick(o, e);
														    	return;
														    case Keys.Insert:
														    	if (e.Shift)
														  			BrowseCreateFolder();
														  		else
																   	BrowseAddObject();
														    	return;
														    case Keys.Delete:
														    	RemoveSelectedItem();
														    	return;
														    case Keys.F9:   // toggle list/details view
														    	p_eViewMode = (m_eViewMode == EViewMode.eDetails) ? EViewMode.eList : EViewMode.eDetails;
														    	return;
												  			default:
												  				return;
												  		}
													}
												 );
			this.m_lvObjects.DoubleClick    += new System.EventHandler(_OnObjectListDblClick);
			this.m_lvObjects.SelectedIndexChanged += new System.EventHandler(_OnObjectListSelectedIndexChanged);
			this.m_lvLargeIcons.ColorDepth                   = ColorDepth.Depth32Bit;
			this.m_lvLargeIcons.ImageSize                    = new Size(48, 48);
			this.m_lvLargeIcons.TransparentColor             = Color.Transparent;
			this.m_lvSmallIcons.ColorDepth                   = ColorDepth.Depth32Bit;
			this.m_lvSmallIcons.ImageSize                    = new Size(16, 16);
			this.m_lvSmallIcons.TransparentColor             = Color.Transparent;

			// file selection
			this.m_dlgOpenFile.Multiselect = true;
			// 
			// ObjectBrowser
			// 
			this.Controls.Add(this.m_lvObjects);
			this.Name = "FeldFileBrowser";
			this.ResumeLayout(false);
		}
		#endregion

		#region Nested Types

		/// <summary>
		/// sort by directory first
		/// </summary>
		private sealed class DirFirst : System.Collections.IComparer
		{
			#region IComparer Members

			/// <summary>
			/// Orders list items so that folders come before objects, and items of the same kind by
			/// text.
			/// </summary>
			public int Compare(object o1, object o2)
			{
				ListViewItem left   = o1 as ListViewItem;
				ListViewItem right  = o2 as ListViewItem;
				// Tags hold full paths; if either tag is missing, only the texts are compared.
				string       sLeft  = left.Tag as string;
				string       sRight = right.Tag as string;

				// invalid
				if (sLeft == null || sRight == null)
					return string.Compare(left.Text, right.Text);

				// sort by type
				if (false == IsObjectPath(sLeft) && IsObjectPath(sRight))
					return -1;

				// A non-object path on the left and an object on the right sort as -1, and the
				// reverse sorts as 1.
				if (IsObjectPath(sLeft) && false == IsObjectPath(sRight))
					return 1;

				// Items of the same kind are ordered by display text with a culture-sensitive,
				// case-sensitive comparison.
				return string.Compare(left.Text, right.Text);
			}

			#endregion
		}
		#endregion Nested Types
	}
}
