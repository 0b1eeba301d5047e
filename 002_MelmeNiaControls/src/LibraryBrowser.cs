#region IMPORTS

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Data;

using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Resources;
using MelmeNia.Logic;

#endregion

namespace MelmeNia.Controls
{
/// <summary>
/// Contains the UI controls and manages all code related with the library.
/// </summary>
public class LibraryBrowser : UserControl
{
	#region CONSTRUCTORS

	/// <summary>
	/// Initializes a LibraryBrowser.
	/// </summary>
	public LibraryBrowser ( )
	{
		InitializeComponent ( );
		InitializeConfig ( );
	}

	static LibraryBrowser ( )
	{
		m_htLibraryBrowser_ThumbnailCache_WithoutNonTransparentColor = new Dictionary<string, Dictionary<int, Bitmap>> ( 1024 );
		
		m_bmpDefault_16 = ResourceManagerEx.GetBitmap ( @"Images.image_16.png" );
		m_bmpDefault_32 = ResourceManagerEx.GetBitmap ( @"Images.image_32.png" );
		m_bmpDefault_List_48 = CoreUtils.CenterBitmap ( m_bmpDefault_16, 48 );
		m_bmpDefault_List_64 = CoreUtils.CenterBitmap ( m_bmpDefault_16, 64 );
		m_bmpDefault_List_128 = CoreUtils.CenterBitmap ( m_bmpDefault_16, 128 );
		m_bmpDefault_Details_16 = CoreUtils.CenterBitmap ( m_bmpDefault_32, 16 );
	}

	#endregion

	#region FIELDS & PROPERTIES & EVENTS

	#region Fields

	private System.ComponentModel.IContainer components;

	private ListView livList;
	private ImageList lilLibraryImages_List;
	private ImageList lilLibraryImages_Details;
	private OpenFileDialog ofdAddImage;

	private string m_sLibraryFolder = string.Empty;
	private string m_sLibraryFolder_Base = string.Empty;

	private EViewMode m_eViewMode = EViewMode.eList;
	
	private bool m_bFilterItems_ShowWall = true;
	private bool m_bFilterItems_ShowFloor = true;
	private float m_fFilterItems_Width = 0f;
	private float m_fFilterItems_Height = 0f;

	private static Bitmap m_bmpDefault_16;
	private static Bitmap m_bmpDefault_32;
	private static Bitmap m_bmpDefault_List_48;
	private static Bitmap m_bmpDefault_List_64;
	private static Bitmap m_bmpDefault_List_128;
	private static Bitmap m_bmpDefault_Details_16;
	private static Dictionary<string,Dictionary<int,Bitmap>> m_htLibraryBrowser_ThumbnailCache_WithoutNonTransparentColor;

	private bool m_bLoaded = false;

	private List<CLibraryItem> m_arrCurrentFolderLibraryItems = new List<CLibraryItem> ( );

	private DEditProperties m_delEditProperties = null;
	private DNewItem m_delNewItem = null;

	private CLibraryItem.EItemType m_eLibraryType = CLibraryItem.EItemType.eTile;
	private bool m_bReadOnly = false;

	#endregion

	#region Control Properties

	/// <summary>
	/// Gets/sets the Tag of the internal ListView.
	/// </summary>
	public new object Tag
	{
		get
		{
			return livList.Tag;
		}
		set
		{
			livList.Tag = value;
		}
	}

	#endregion

	#region LibraryBrowser Properties

	#region Library Folder Properties

	/// <summary>
	/// Gets/sets the current library folder.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( @"c:\" )]
	public string p_sLibraryFolder
	{
		get
		{
			return m_sLibraryFolder;
		}
		set
		{
			SetLibraryFolder ( value );
		}
	}

	/// <summary>
	/// Gets/sets the base library folder.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( @"c:\" )]
	public string p_sLibraryFolder_Base
	{
		get
		{
			return m_sLibraryFolder_Base;
		}
		set
		{
			if ( CoreUtils.IsEmptyString ( value ) )
				m_sLibraryFolder_Base = string.Empty;
			else
				m_sLibraryFolder_Base = value;

			m_sLibraryFolder_Base = CoreUtils.EnsureTrailingBackslash ( m_sLibraryFolder_Base );

			p_sLibraryFolder = m_sLibraryFolder_Base;
		}
	}
	
	#endregion

	#region View Properties

	/// <summary>
	/// Gets/sets the view mode used in the library browser.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( EViewMode.eList )]
	public EViewMode p_eViewMode
	{
		get
		{
			return m_eViewMode;
		}
		set
		{
			m_eViewMode = value;
			livList.View = ( EViewMode.eList == m_eViewMode ) ? View.LargeIcon : View.Details;

			ReloadLibrary ( m_sLibraryFolder );
		}
	}

	/// <summary>
	/// Gets/sets the name column width in the Details View.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( 135 )]
	public int p_nColSize_Name
	{
		get
		{
			if ( livList.Columns.Count >= 1 )
				return livList.Columns [ 0 ].Width;

			return 135;
		}
		set
		{
			if ( livList.Columns.Count >= 1 )
				livList.Columns [ 0 ].Width = value;
		}
	}

	/// <summary>
	/// Gets/sets the width column width in the Details View.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( 40 )]
	public int p_nColSize_Width
	{
		get
		{
			if ( livList.Columns.Count >= 2 )
				return livList.Columns [ 1 ].Width;

			return 40;
		}
		set
		{
			if ( livList.Columns.Count >= 2 )
				livList.Columns [ 1 ].Width = value;
		}
	}

	/// <summary>
	/// Gets/sets the length column width in the Details View.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( 40 )]
	public int p_nColSize_Length
	{
		get
		{
			if ( livList.Columns.Count >= 3 )
				return livList.Columns [ 2 ].Width;

			return 40;
		}
		set
		{
			if ( livList.Columns.Count >= 3 )
				livList.Columns [ 2 ].Width = value;
		}
	}
	
	/// <summary>
	/// Gets/sets the image size for the List View.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( 48 )]
	public int p_nImageSize_List
	{
		get
		{
			return lilLibraryImages_List.ImageSize.Width;
		}
		set
		{
			if ( lilLibraryImages_List.ImageSize.Width != value )
			{
				lilLibraryImages_List.ImageSize = new Size ( value, value );
				ReloadLibrary ( m_sLibraryFolder );
			}
		}
	}

	/// <summary>
	/// Gets the image size for the Details View.
	/// </summary>
	[System.ComponentModel.Browsable ( false )]
	[System.ComponentModel.DefaultValue ( 16 )]
	public int p_nImageSize_Details
	{
		get
		{
			return 16;
		}
	}

	#endregion

	#region Item Filter Properties

	/// <summary>
	/// Gets/set whether to display wall blocks.
	/// </summary>
	public bool p_bFilterItems_ShowWall
	{
		get
		{
			return m_bFilterItems_ShowWall;
		}
		set
		{
			if ( m_bFilterItems_ShowWall != value )
			{
				m_bFilterItems_ShowWall = value;
				ReloadLibrary ( m_sLibraryFolder );
			}
		}
	}

	/// <summary>
	/// Gets/set whether to display floor blocks.
	/// </summary>
	public bool p_bFilterItems_ShowFloor
	{
		get
		{
			return m_bFilterItems_ShowFloor;
		}
		set
		{
			if ( m_bFilterItems_ShowFloor != value )
			{
				m_bFilterItems_ShowFloor = value;
				ReloadLibrary ( m_sLibraryFolder );
			}
		}
	}

	/// <summary>
	/// Gets/set the width filter.
	/// </summary>
	public float p_fFilterItems_Width
	{
		get
		{
			return m_fFilterItems_Width;
		}
		set
		{
			float fNewValue = (float)Math.Round ( value, 0 );
			if ( m_fFilterItems_Width != fNewValue )
			{
				m_fFilterItems_Width = fNewValue;
				ReloadLibrary ( m_sLibraryFolder );
			}
		}
	}

	/// <summary>
	/// Gets/set the Height filter.
	/// </summary>
	public float p_fFilterItems_Height
	{
		get
		{
			return m_fFilterItems_Height;
		}
		set
		{
			float fNewValue = (float)Math.Round ( value, 0 );
			if ( m_fFilterItems_Height != fNewValue )
			{
				m_fFilterItems_Height = fNewValue;
				ReloadLibrary ( m_sLibraryFolder );
			}
		}
	}

	#endregion

	#region Events

	/// <summary>
	/// This delegate is called when the selected library item changes.
	/// </summary>
	/// <param name="i_oSelectedLibraryItem">
	/// The new selected library item. It may be a folder (p_bIsFile = false) or a library item (p_bIsFile = true).
	/// </param>
	public delegate void DSelectedItemChanged ( CLibraryItem i_oSelectedLibraryItem );
	/// <summary>
	/// Invoked when the selected library item changes. After each update, the new library item that is selected can be queried using GetSelectedLibraryItem.
	/// </summary>
	public event DSelectedItemChanged p_evOnSelectedItemChanged;

	/// <summary>
	/// This delegate is called when the library item is chosen by double clicking on it or by pressing the Enter key.
	/// </summary>
	/// <param name="i_oSelectedLibraryItem">
	/// The chosen library item. It may never be a folder (p_bIsFile must be true).
	/// </param>
	public delegate void DItemChosen ( CLibraryItem i_oSelectedLibraryItem );
	/// <summary>
	/// Invoked when the library item is chosen by double clicking on it or by pressing the Enter key.
	/// </summary>
	public event DItemChosen p_evOnItemChosen;

	/// <summary>
	/// This delegate is called after the library folder was successfully loaded.
	/// </summary>
	/// <param name="i_bReloaded">
	/// Specifies whether the given folder wasn't/was loaded.
	/// Reasons why the folder may not be loaded: empty path, not existing folder.
	/// </param>
	public delegate void DLibraryReloaded ( bool i_bReloaded );
	/// <summary>
	/// Invoked after a library folder was successfully reloaded.
	/// </summary>
	public event DLibraryReloaded p_evOnLibraryReloaded;
	
	/// <summary>
	/// This delegate is called when drag and drop is started on an item in the library.
	/// </summary>
	/// <param name="i_oLibraryItem">
	/// The data to drag. Only library items will be dragged.
	/// </param>
	public delegate void DStartDragDropItem ( CLibraryItem i_oLibraryItem );
	/// <summary>
	/// Invoked when drag and drop is started on an item.
	/// </summary>
	public event DStartDragDropItem p_evOnStartDragDropItem;

	#endregion

	#region Edit Properties

	/// <summary>
	/// Gets/sets the delegate for editing the properties of a library item.
	/// When null, no properties are edited.
	/// </summary>
	public DEditProperties p_delEditProperties
	{
		get
		{
			return m_delEditProperties;
		}
		set
		{
			m_delEditProperties = value;
		}
	}

	/// <summary>
	/// Gets/sets the delegate for creating a new item (library item or folder).
	/// When null, no item can be created or renamed.
	/// </summary>
	public DNewItem p_delNewItem
	{
		get
		{
			return m_delNewItem;
		}
		set
		{
			m_delNewItem = value;
		}
	}
	
	#endregion

	/// <summary>
	/// Gets/sets the type of library that will be browsed.
	/// </summary>
	public CLibraryItem.EItemType p_eLibraryType
	{
		get
		{
			return m_eLibraryType;
		}
		set
		{
			m_eLibraryType = value;
		}
	}

	/// <summary>
	/// Gets/sets whether the folders and files are read only.
	/// </summary>
	public bool p_bReadOnly
	{
		get
		{
			return m_bReadOnly;
		}
		set
		{
			m_bReadOnly = value;
		}
	}

	#endregion

	#endregion

	#region METHODS

	#region Public

	/// <summary>
	/// Loads the given library folder into the library browser.
	/// </summary>
	/// <param name="i_sLibraryFolder">
	/// The fully-qualified location of the library folder.
	/// </param>
	public void ReloadLibrary ( string i_sLibraryFolder )
	{
		LoadLibraryFolder ( i_sLibraryFolder );
	}

	public void GoToParentFolder ( )
	{
		GoToParentFolder_Internal ( );
	}

	/// <summary>
	/// Get the selected item in the library. If no item is selected null is returned.
	/// </summary>
	/// <returns>
	/// The CLibraryItem that is selected or null if nothing is selected. When a folder is
	/// selected p_bIsFile is always false.
	/// </returns>
	public CLibraryItem GetSelectedLibraryItem ( )
	{
		return GetSelectedLibraryItem_Internal ( );
	}

	/// <summary>
	/// Tries to create a folder in the current folder. The delegate that ask for the folder name is invoked.
	/// </summary>
	/// <returns>
	/// Returns true when a new folder is created; otherwise, false.
	/// </returns>
	/// <devdoc>
	/// Uses method CreateFolder.
	/// </devdoc>
	public bool BrowseCreateFolder ( )
	{
		return BrowseCreateFolder_Internal ( );
	}

	/// <summary>
	/// Tries to create a folder in the current folder.
	/// </summary>
	/// <returns>
	/// Returns true when the folder is created; otherwise, false.
	/// </returns>
	public bool CreateFolder ( string i_sFolderName )
	{
		return CreateFolder_Internal ( i_sFolderName );
	}

	/// <summary>
	/// Tries to remove a folder, recursively.
	/// </summary>
	/// <returns>
	/// Returns true when the folder is removed; otherwise, false.
	/// </returns>
	public bool RemoveFolder ( string i_sFolderPath )
	{
		return RemoveFolder_Internal ( i_sFolderPath );
	}

	/// <summary>
	/// Tries to add images to the current folder. A file dialog asks for the image paths.
	/// </summary>
	/// <returns>
	/// Returns true when the image is added; otherwise, false.
	/// </returns>
	/// <devdoc>
	/// Uses method AddImage.
	/// </devdoc>
	public bool BrowseAddImage ( )
	{
		return BrowseAddImage_Internal ( );
	}

	/// <summary>
	/// Tries to add an image to the current folder.
	/// </summary>
	/// <param name="i_sSourceImagePath">
	/// Path to the source image.
	/// </param>
	/// <param name="i_sTargetImageName">
	/// Name of the target image with or without extension.
	/// If null, the name is the same as the source image.
	/// The extension of the source image is always used.
	/// </param>
	/// <param name="i_bReloadLibrary">
	/// Indicates whether reload the library.
	/// </param>
	/// <param name="i_bSelectLibraryItem">
	/// Indicates whether select the added image.
	/// This parameter can only be true if the
	/// library is reloaded.
	/// </param>
	/// <returns>
	/// Returns true when the image is added; otherwise, false.
	/// </returns>
	public bool AddImage ( string i_sSourceImagePath, string i_sTargetImageName, bool i_bReloadLibrary, bool i_bSelectLibraryItem )
	{
		return AddImage_Internal ( i_sSourceImagePath, i_sTargetImageName, i_bReloadLibrary, i_bSelectLibraryItem );
	}

	/// <summary>
	/// Tries to remove an image from the library.
	/// </summary>
	/// <returns>
	/// Returns true when the image is removed; otherwise, false.
	/// </returns>
	public bool RemoveImage ( string i_sImagePath )
	{
		return RemoveImage_Internal ( i_sImagePath );
	}

	/// <summary>
	/// Tries to remove the selected item (image or folder) from the library.
	/// </summary>
	/// <returns>
	/// Returns true when the item is removed; otherwise, false.
	/// </returns>
	public bool RemoveSelectedItem ( )
	{
		return RemoveSelectedItem_Internal ( );
	}

	/// <summary>
	/// Writes the library config content into a file.
	/// </summary>
	public void WriteLibraryConfig ( )
	{
		WriteLibraryConfig_Internal ( );
	}

	/// <summary>
	/// Edits the properties for the selected item. The delegate for editing the properties is invoked.
	/// </summary>
	public void EditProperties ( )
	{
		EditProperties_Internal ( );
	}

	/// <summary>
	/// Renames the selected item (image or folder).
	/// </summary>
	/// <returns>
	/// Returns true when the item is renamed; otherwise, false.
	/// </returns>
	public bool RenameSelectedItem ( )
	{
		return RenameSelectedItem_Internal ( );
	}

	/// <summary>
	/// Sets the filter parameters used by the library.
	/// </summary>
	/// <param name="i_bShowWall">Indicates whether to display wall blocks.</param>
	/// <param name="i_bShowFloor">Indicates whether to display floor blocks.</param>
	/// <param name="i_fWidth">Width used for filter</param>
	/// <param name="i_fHeight">Height Used for filter</param>
	public void SetFilter ( bool i_bShowWall, bool i_bShowFloor, float i_fWidth, float i_fHeight )
	{
		SetFilter_Internal (
			i_bShowWall, i_bShowFloor, i_fWidth, i_fHeight );
	}

	public void ClearThumbnailsCache ( )
	{
		m_htLibraryBrowser_ThumbnailCache_WithoutNonTransparentColor.Clear ( );
	}

	#endregion

	#region Protected

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose ( bool disposing )
	{
		if ( disposing )
		{
			if ( components != null )
				components.Dispose ( );
		}
		base.Dispose ( disposing );
	}

	#endregion

	#region Private

	/// <summary>
	/// Method that initializes the controls of the library browser.
	/// </summary>
	private void InitializeConfig ()
	{
		//
		// Set controls.
		//

		// Set view mode.
		m_eViewMode = EViewMode.eList;
		livList.View = View.LargeIcon;

		// Set sorting.
		livList.Sorting = SortOrder.Ascending;
		livList.ListViewItemSorter = new ListViewItemSorter ( );

		// Set selection.
		livList.HideSelection = false;

		// Set FullRowSelection.
		livList.FullRowSelect = true;

		// List view shows the large ones by default.
		lilLibraryImages_List.ImageSize = new Size ( 48, 48 );

		// Details view shows the small ones.
		lilLibraryImages_Details.ImageSize = new Size ( 16, 16 );

		livList.LargeImageList = lilLibraryImages_List;
		livList.SmallImageList = lilLibraryImages_Details;

		//
		// Add columns to details control.
		//
		ColumnHeader oColumnHeader = new ColumnHeader ( );
		oColumnHeader.Text = ResourceManagerEx.GetString ( @"TextFmt_Item_Name" );
		oColumnHeader.Width = 135;
		livList.Columns.Add ( oColumnHeader );

		oColumnHeader = new ColumnHeader ( );
		oColumnHeader.Text = ResourceManagerEx.GetString ( @"TextFmt_Item_Width" );
		oColumnHeader.Width = 40;
		oColumnHeader.TextAlign = HorizontalAlignment.Center;
		livList.Columns.Add ( oColumnHeader );

		oColumnHeader = new ColumnHeader ( );
		oColumnHeader.Text = ResourceManagerEx.GetString ( @"TextFmt_Item_Height" );
		oColumnHeader.Width = 40;
		oColumnHeader.TextAlign = HorizontalAlignment.Center;
		livList.Columns.Add ( oColumnHeader );

		//
		// Add controls to dialogs.
		//

		// Add an image.
		ofdAddImage.Title = ResourceManagerEx.GetString ( @"TextFmt_Dialog_AddImage_Title" );
		ofdAddImage.Multiselect = true;
		ofdAddImage.Filter = ResourceManagerEx.GetString ( @"TextFmt_Dialog_AddImage_Filter" );
	}

	/// <summary>
	/// Stablish a new default library folder for library. If the library folder isn't
	/// the same that the last one, the library is updated.
	/// </summary>
	/// <param name="i_sLibraryFolder"></param>
	private void SetLibraryFolder ( string i_sLibraryFolder )
	{
		if ( CoreUtils.IsEmptyString ( i_sLibraryFolder ) )
			return;

		// Setting the same library folder does not reload the library except when
		// forced by LoadLibraryFolder.
		if ( m_bLoaded && i_sLibraryFolder == m_sLibraryFolder )
			return;

		string sLibraryFolder = CoreUtils.EnsureTrailingBackslash ( i_sLibraryFolder );

		if ( !Directory.Exists ( sLibraryFolder ) )
			return;

		// Library folder MUST start with base path.
		if ( !sLibraryFolder.StartsWith ( m_sLibraryFolder_Base ) )
			return;

		ReloadLibrary ( sLibraryFolder );
	}

	/// <summary>
	/// Loads the given library folder into the library browser.
	/// </summary>
	/// <param name="i_sLibraryFolder">
	/// The fully-qualified location of the library folder.
	/// </param>
	/// <devdoc>
	/// Reads the library folder config file.
	/// </devdoc>
	private void LoadLibraryFolder ( string i_sLibraryFolder )
	{
		livList.Items.Clear ( );
		lilLibraryImages_Details.Images.Clear ( );
		lilLibraryImages_List.Images.Clear ( );

		if ( CoreUtils.IsEmptyString ( i_sLibraryFolder ) )
		{
			if ( null != p_evOnLibraryReloaded )
				p_evOnLibraryReloaded ( false );

			return;
		}

		if ( !Directory.Exists ( i_sLibraryFolder ) )
		{
			if ( null != p_evOnLibraryReloaded )
				p_evOnLibraryReloaded ( false );

			return;
		}
		

		m_sLibraryFolder = CoreUtils.EnsureTrailingBackslash ( i_sLibraryFolder );

		Cursor.Current = Cursors.WaitCursor;
		livList.BeginUpdate ( );

		ImageList livImageList = ( EViewMode.eList == m_eViewMode ) ?
			lilLibraryImages_List :
			lilLibraryImages_Details;

		int nMaxSize = ( EViewMode.eList == p_eViewMode ) ?
			p_nImageSize_List :
			p_nImageSize_Details;

		switch ( nMaxSize )
		{
			case 16:
				livImageList.Images.Add ( m_bmpDefault_Details_16, Color.Magenta );
				break;
			case 48:
				livImageList.Images.Add ( m_bmpDefault_List_48, Color.Magenta );
				break;
			case 64:
				livImageList.Images.Add ( m_bmpDefault_List_64, Color.Magenta );
				break;
			case 128:
				livImageList.Images.Add ( m_bmpDefault_List_128, Color.Magenta );
				break;

			default:
				Bitmap bmp32 = CoreUtils.CenterBitmap ( ( ( EViewMode.eList == m_eViewMode ) ? m_bmpDefault_16 : m_bmpDefault_32 ), nMaxSize );
				livImageList.Images.Add ( bmp32, Color.Magenta );
				break;
		}

		// Load subfolders
		foreach ( string sLibraryFolder in Directory.GetDirectories ( m_sLibraryFolder ) )
		{
			string sName = Path.GetFileName ( sLibraryFolder );
			livList.Items.Add ( sName, 0 ).Tag = new CLibraryItem ( m_eLibraryType, false, sName, sLibraryFolder );
		}

		string [] arrImagePaths = GetImagePaths ( m_sLibraryFolder );
		LibraryConfig oConfig = CLibraryItemLoader.GetLibraryConfig ( m_sLibraryFolder );

		if ( null != m_arrCurrentFolderLibraryItems )
			m_arrCurrentFolderLibraryItems.Clear ( );

		m_arrCurrentFolderLibraryItems = new List<CLibraryItem> ( 256 );

		int nTab = 1;
		foreach ( string sImagePath in arrImagePaths )
		{
			try
			{
				string sName = Path.GetFileNameWithoutExtension ( sImagePath );
				string sFileName = Path.GetFileName ( sImagePath );

				CLibraryItem oLibraryItemTemp = new CLibraryItem ( m_eLibraryType, true, sFileName, sImagePath );
				if ( !oLibraryItemTemp.ReadLibraryConfigData ( oConfig ) )
					continue;

				m_arrCurrentFolderLibraryItems.Add ( oLibraryItemTemp );

				// Load wall item filter.
				// Item is wall and the library shows wall ones?
				if ( !( m_bFilterItems_ShowWall && oLibraryItemTemp.p_bWall ) )
				{
					// Item is floor and the library shows floor ones?
					if ( !( m_bFilterItems_ShowFloor && oLibraryItemTemp.p_bFloor ) )
						continue;
				}

				// Load width filter.
				float fWidth = (float)Math.Round ( oLibraryItemTemp.p_szSize.Width, 0 );
				if ( m_fFilterItems_Width != 0 && m_fFilterItems_Width != fWidth )
					continue;

				// Load height filter.
				float fHeight = (float)Math.Round ( oLibraryItemTemp.p_szSize.Height, 0 );
				if ( m_fFilterItems_Height != 0 && m_fFilterItems_Height != fHeight )
					continue;

				// If image wasn't loaded load it.
				if ( !m_htLibraryBrowser_ThumbnailCache_WithoutNonTransparentColor.ContainsKey ( sImagePath ) )
					m_htLibraryBrowser_ThumbnailCache_WithoutNonTransparentColor [ sImagePath ] = new Dictionary<int, Bitmap> ( 8 );

				Dictionary<int, Bitmap> htThumbnailsCacheByPercetages = m_htLibraryBrowser_ThumbnailCache_WithoutNonTransparentColor [ sImagePath ];

				Bitmap bmpFirst = null;
				if ( htThumbnailsCacheByPercetages.ContainsKey ( nMaxSize ) )
				{
					bmpFirst = htThumbnailsCacheByPercetages [ nMaxSize ];
				}
				else
				{
					Image bitmapTemp = Image.FromFile ( sImagePath.Replace ( '\\', Path.DirectorySeparatorChar ) );
					bool bEncurtainBackground = !oLibraryItemTemp.p_bTransparentColorEnabled;
					bool bSwapZeroColor = m_eLibraryType == CLibraryItem.EItemType.eTile;

					bmpFirst = CoreUtils.ScaleBitmapToCenteredSquare ( bitmapTemp, nMaxSize, bEncurtainBackground, bSwapZeroColor );

					htThumbnailsCacheByPercetages [ nMaxSize ] = bmpFirst;

					bitmapTemp.Dispose ( );
				}

				if ( oLibraryItemTemp.p_bTransparentColorEnabled )
					livImageList.Images.Add ( bmpFirst, oLibraryItemTemp.p_colTransparentColor );
				else
					livImageList.Images.Add ( bmpFirst );

				// Store the image in the ListView
				ListViewItem li = livList.Items.Add ( sName, nTab++ );
				li.Tag = oLibraryItemTemp;
				li.SubItems.Add ( ( oLibraryItemTemp.p_szSize.Width / 10F ).ToString ( System.Globalization.CultureInfo.CurrentCulture ) );
				li.SubItems.Add ( ( oLibraryItemTemp.p_szSize.Height / 10F ).ToString ( System.Globalization.CultureInfo.CurrentCulture ) );
			}
			catch ( Exception e )
			{
				LogEx.Log ( e.ToString ( ) );
			}
		}

		livList.Sort();
		this.livList.EndUpdate();

		Cursor.Current = Cursors.Default;

		m_bLoaded = true;

		if ( null != p_evOnLibraryReloaded )
			p_evOnLibraryReloaded ( true );
	}

	private void GoToParentFolder_Internal ( )
	{
		DirectoryInfo oLibraryFolder= new DirectoryInfo ( m_sLibraryFolder );
		DirectoryInfo oParentLibraryFolder = oLibraryFolder.Parent;

		if ( null == oParentLibraryFolder )
			return;

		p_sLibraryFolder = oParentLibraryFolder.FullName;
	}

	private CLibraryItem GetSelectedLibraryItem_Internal ( )
	{
		if ( livList.SelectedItems.Count == 0 )
			return null;

		return livList.SelectedItems [ 0 ].Tag as CLibraryItem;
	}

	private bool BrowseCreateFolder_Internal ( )
	{
		if ( null != m_delNewItem )
		{
			string sNewItemName = string.Empty;
			if ( System.Windows.Forms.DialogResult.Cancel == m_delNewItem ( ResourceManagerEx.GetString ( @"TextFmt_Dialog_Nf_Title" ), ResourceManagerEx.GetString ( @"TextFmt_Dialog_Nf_Description" ), ref sNewItemName ) )
				return false;

			if ( string.Empty == sNewItemName )
				return false;

			bool bCreated = CreateFolder ( sNewItemName );

			SelectLibraryItem ( sNewItemName );

			return bCreated;
		}

		return false;
	}

	private bool CreateFolder_Internal ( string i_sFolderName )
	{
		try
		{
			DirectoryInfo oLibraryFolder = new DirectoryInfo ( m_sLibraryFolder );
			oLibraryFolder.CreateSubdirectory ( i_sFolderName );
			
			ReloadLibrary ( m_sLibraryFolder );

			return true;
		}
		catch ( Exception e )
		{
			LogEx.Log ( e.ToString ( ) );
			return false;
		}
	}

	private bool RemoveFolder_Internal ( string i_sFolderPath )
	{
		if ( !Directory.Exists ( i_sFolderPath ) )
			return false;

		if ( System.Windows.Forms.DialogResult.No == MessageBox.Show ( ResourceManagerEx.GetString ( @"TextFmt_MsgBox_Dg_Text" ), ResourceManagerEx.GetString ( @"TextFmt_MsgBox_Title" ), MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) )
			return false;

		try
		{
			DirectoryInfo oLibraryFolder = new DirectoryInfo ( i_sFolderPath );
			oLibraryFolder.Delete ( true );

			ReloadLibrary ( m_sLibraryFolder );

			return true;
		}
		catch ( Exception e )
		{
			LogEx.Log ( e.ToString ( ) );
			return false;
		}
	}

	private bool BrowseAddImage_Internal ( )
	{
		if ( DialogResult.OK != ofdAddImage.ShowDialog ( ) || ofdAddImage.FileNames.Length == 0 )
			return false;

		foreach ( string sSourceImagePath in ofdAddImage.FileNames )
		{
			AddImage ( sSourceImagePath, null, false, false );
		}

		ClearThumbnailsCache ( );

		// Reload library and select the first file.
		ReloadLibrary ( m_sLibraryFolder );

		string sLastCopied = Path.GetFileName ( ofdAddImage.FileNames [ 0 ] );
		SelectLibraryItem ( sLastCopied );

		return true;
	}

	private bool AddImage_Internal ( string i_sSourceImagePath, string i_sTargetImageName, bool i_bReloadLibrary, bool i_bSelectLibraryItem )
	{
		if ( !File.Exists ( i_sSourceImagePath ) )
			return false;

		try
		{
			string sTargetFilePath = null;

			if ( CoreUtils.IsEmptyString ( i_sTargetImageName ) )
			{
				string sFileName = Path.GetFileName ( i_sSourceImagePath );
				sTargetFilePath = Path.Combine ( m_sLibraryFolder, sFileName );
			}
			else
			{
				string sExt = Path.GetExtension ( i_sSourceImagePath );
				string sTargetFileName = Path.GetFileNameWithoutExtension ( i_sTargetImageName );
				sTargetFilePath = Path.Combine ( m_sLibraryFolder, sTargetFileName + sExt );
			}

			FileInfo oSourceFile = new FileInfo ( i_sSourceImagePath );
			oSourceFile.CopyTo ( sTargetFilePath, true );

			if ( i_bReloadLibrary )
				ReloadLibrary ( m_sLibraryFolder );

			if ( i_bSelectLibraryItem )
				SelectLibraryItem ( Path.GetFileName ( sTargetFilePath ) );

			return true;
		}
		catch ( Exception e )
		{
			LogEx.Log ( e.ToString ( ) );
			return false;
		}
	}

	private bool RemoveImage_Internal ( string i_sImagePath )
	{
		if ( !File.Exists ( i_sImagePath ) )
			return false;

		if ( System.Windows.Forms.DialogResult.No == MessageBox.Show ( ResourceManagerEx.GetString ( @"TextFmt_MsgBox_Deletefile_Text" ), ResourceManagerEx.GetString ( @"TextFmt_MsgBox_Title" ), MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) )
			return false;

		try
		{
			FileInfo oFileInfo = new FileInfo ( i_sImagePath );
			oFileInfo.Delete ( );

			ReloadLibrary ( m_sLibraryFolder );

			return true;
		}
		catch ( Exception e )
		{
			LogEx.Log ( e.ToString ( ) );
			return false;
		}
	}

	private bool RemoveSelectedItem_Internal ( )
	{
		CLibraryItem oCurrentLibraryItem = GetSelectedLibraryItem ( );
		if ( null == oCurrentLibraryItem )
			return false;

		if ( oCurrentLibraryItem.p_bIsFile )
			return RemoveImage ( oCurrentLibraryItem.p_sItemPath );
		else
			return RemoveFolder ( oCurrentLibraryItem.p_sItemPath );
	}

	private void WriteLibraryConfig_Internal ( )
	{
		LibraryConfig oLibraryConfig = new LibraryConfig ( );

		CLibraryItem oLibraryItem;
		foreach ( CLibraryItem oLibraryItemTemp in m_arrCurrentFolderLibraryItems )
		{
			oLibraryItem = oLibraryItemTemp;
			if ( !oLibraryItem.p_bIsFile )
				continue;

			oLibraryItem.AddLibraryItemConfigRow ( oLibraryConfig );
		}

		string sFilePath = CLibraryItemLoader.GetLibraryConfigFile ( m_sLibraryFolder );
		try
		{
			oLibraryConfig.WriteXml ( sFilePath );
		}
		catch ( Exception e )
		{
			LogEx.Log ( e.ToString ( ) );
		}
	}

	private void SelectLibraryItem ( string i_sItemName )
	{
		int nItemIndex = 0;
		foreach ( ListViewItem oItem in livList.Items )
		{
			if ( ( oItem.Tag as CLibraryItem ).p_sItemName == i_sItemName )
			{
				oItem.Selected = true;
				livList.EnsureVisible ( nItemIndex );
				break;
			}
			nItemIndex++;
		}
	}

	private void EditProperties_Internal ( )
	{
		if ( null != m_delEditProperties )
		{
			CLibraryItem oLibraryItem = GetSelectedLibraryItem ( );
			if ( null == oLibraryItem )
				return;

			if ( System.Windows.Forms.DialogResult.Cancel == m_delEditProperties ( oLibraryItem ) )
				return;

			WriteLibraryConfig ( );

			if ( m_eViewMode == EViewMode.eDetails ) // Update subitems?
			{
				if ( livList.SelectedItems.Count == 1 )
				{
					ListViewItem oSelectedItem = livList.SelectedItems [ 0 ];
					oSelectedItem.SubItems [ 1 ].Text = ( oLibraryItem.p_szSize.Width / 10F ).ToString ( System.Globalization.CultureInfo.CurrentCulture );
					oSelectedItem.SubItems [ 2 ].Text = ( oLibraryItem.p_szSize.Height / 10F ).ToString ( System.Globalization.CultureInfo.CurrentCulture );
				}
			}
		}
	}

	private bool RenameSelectedItem_Internal ( )
	{
		CLibraryItem oCurrentLibraryItem = GetSelectedLibraryItem ( );
		if ( null == oCurrentLibraryItem )
			return false;
		
		if ( null == m_delNewItem )
			return false;

		string sTitle, sDescription;
		if ( oCurrentLibraryItem.p_bIsFile )
		{
			sTitle = ResourceManagerEx.GetString ( @"TextFmt_Dialog_Nf_Title_Rename_Image" );
			sDescription = ResourceManagerEx.GetString ( @"TextFmt_Dialog_Nf_Description_Rename_Image" );
		}
		else
		{
			sTitle = ResourceManagerEx.GetString ( @"TextFmt_Dialog_Nf_Title_Rename_Image" );
			sDescription = ResourceManagerEx.GetString ( @"TextFmt_Dialog_Nf_Description_Rename_Folder" );
		}

		string sCurrentName = Path.GetFileNameWithoutExtension ( oCurrentLibraryItem.p_sItemPath );
		
		string sNewItemName = sCurrentName;
		if ( System.Windows.Forms.DialogResult.Cancel == m_delNewItem ( sTitle, sDescription, ref sNewItemName ) || sNewItemName == string.Empty || sNewItemName == sCurrentName )
			return false;

		string sSourcePath = Path.GetDirectoryName ( oCurrentLibraryItem.p_sItemPath );
		sSourcePath = Path.Combine ( sSourcePath, sNewItemName );
		sSourcePath += Path.GetExtension ( oCurrentLibraryItem.p_sItemPath );
		
		if ( oCurrentLibraryItem.p_bIsFile )
		{
			// Check for same file.
			if ( File.Exists ( sSourcePath ) )
			{
				MessageBox.Show ( ResourceManagerEx.GetString ( @"TextFmt_MsgBox_FileAlreadyExists" ), ResourceManagerEx.GetString ( @"TextFmt_MsgBox_AttentionNeeded" ), MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false;
			}

			try
			{
				File.Move ( oCurrentLibraryItem.p_sItemPath, sSourcePath );
			}
			catch ( System.Exception oMoveException )
			{
				LogEx.Log ( oMoveException.ToString ( ) );
				return false;
			}

			oCurrentLibraryItem.p_sItemName = oCurrentLibraryItem.p_sItemName.Replace ( sCurrentName, sNewItemName );
			oCurrentLibraryItem.p_sItemPath = oCurrentLibraryItem.p_sItemPath.Replace ( sCurrentName, sNewItemName );

			WriteLibraryConfig ( );
		}
		else
		{
			// Check for same folder.
			if ( Directory.Exists ( sSourcePath ) )
			{
				MessageBox.Show ( ResourceManagerEx.GetString ( @"TextFmt_MsgBox_FolderAlreadyExists" ), ResourceManagerEx.GetString ( @"TextFmt_MsgBox_AttentionNeeded" ), MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false;
			}

			try
			{
				Directory.Move ( oCurrentLibraryItem.p_sItemPath, sSourcePath );
			}
			catch ( System.Exception oMoveException )
			{
				LogEx.Log ( oMoveException.ToString ( ) );
				return false;
			}
		}

		// Reload
		ReloadLibrary ( m_sLibraryFolder );

		// Reselect
		string sNewPath = Path.GetFileName ( sSourcePath );
		SelectLibraryItem ( sNewPath );

		return true;
	}

	private void SetFilter_Internal ( bool i_bShowWall, bool i_bShowFloor, float i_fWidth, float i_fHeight )
	{
		bool bChanged = false;

		i_fWidth = (float)Math.Round ( i_fWidth, 0 );
		i_fHeight = (float)Math.Round ( i_fHeight, 0 );

		if ( m_bFilterItems_ShowWall != i_bShowWall )
		{
			bChanged = true;
			m_bFilterItems_ShowWall = i_bShowWall;
		}

		if ( m_bFilterItems_ShowFloor != i_bShowFloor )
		{
			bChanged = true;
			m_bFilterItems_ShowFloor = i_bShowFloor;
		}

		if ( m_fFilterItems_Width != i_fWidth )
		{
			bChanged = true;
			m_fFilterItems_Width = i_fWidth;
		}
		if ( m_fFilterItems_Height != i_fHeight )
		{
			bChanged = true;
			m_fFilterItems_Height = i_fHeight;
		}

		if ( bChanged )
			ReloadLibrary ( m_sLibraryFolder );
	}

	/// <summary>
	/// Defines the default event behavior when user double-clicked the item (Open).
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void On_Item_DoubleClick ( object sender, EventArgs e )
	{
		CLibraryItem oCurrentLibraryItem = GetSelectedLibraryItem ( );
		if ( null == oCurrentLibraryItem )
			return;

		if ( !oCurrentLibraryItem.p_bIsFile )
		{
			p_sLibraryFolder = oCurrentLibraryItem.p_sItemPath;
		}
		else // Not a folder
		{
			if ( null != p_evOnItemChosen )
				p_evOnItemChosen ( oCurrentLibraryItem );

			// Do not edit properties of read only items.
			if ( m_bReadOnly )
				return;

			EditProperties ( );
		}
	}

	/// <summary>
	/// Gets the paths of the images in the current library folder.
	/// </summary>
	/// <devdoc>
	/// Fix the overload of Directory.GetFiles for multiple filter. Manual implementation is faster:
	/// - Do not generate mixed array.
	/// - Do not regenerate array each time.
	/// </devdoc>
	private string [] GetImagePaths ( string i_sLibraryFolder )
	{
		List<string> arrResult = new List<string> ( 256 );

		foreach ( string sFilter in new string [ ] { @"*.bmp", @"*.jpg", @"*.jpeg", @"*.png" } )
		{
			foreach ( string sPath in Directory.GetFiles ( m_sLibraryFolder, sFilter ) )
				arrResult.Add ( sPath );
		}

		return arrResult.ToArray ( );
	}
	#endregion

	#region Designer

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.livList = new System.Windows.Forms.ListView();
		this.lilLibraryImages_List = new System.Windows.Forms.ImageList(this.components);
		this.lilLibraryImages_Details = new System.Windows.Forms.ImageList(this.components);
		this.ofdAddImage = new System.Windows.Forms.OpenFileDialog();
		this.SuspendLayout();
		// 
		// livList
		// 
		this.livList.Dock = System.Windows.Forms.DockStyle.Fill;
		this.livList.LargeImageList = this.lilLibraryImages_List;
		this.livList.Location = new System.Drawing.Point(0, 0);
		this.livList.MultiSelect = false;
		this.livList.Name = "livList";
		this.livList.Size = new System.Drawing.Size(150, 150);
		this.livList.TabIndex = 0;
		this.livList.KeyDown += delegate(object iSender, KeyEventArgs iArgs)
		{
			if ( m_bReadOnly )
				return;

			switch ( iArgs.KeyCode )
			{
				case Keys.Back:
					GoToParentFolder ( );
					break;
				
				case Keys.Insert:
					if ( !iArgs.Shift )
					{
						BrowseAddImage ( );
					}
					else
					{
						BrowseCreateFolder ( );
					}
					break;

				case Keys.Return:
					On_Item_DoubleClick ( iSender, iArgs );
					break;

				case Keys.F5:
					ReloadLibrary ( m_sLibraryFolder );
					break;

				case Keys.F9:
					p_eViewMode = ( this.p_eViewMode == EViewMode.eList ) ? EViewMode.eDetails : EViewMode.eList;
					break;

				case Keys.F10:
					if ( this.p_eViewMode == EViewMode.eList )
					{
						if ( p_nImageSize_List == 48 )
							p_nImageSize_List = 64;
						else if ( p_nImageSize_List == 64 )
							p_nImageSize_List = 128;
						else if ( p_nImageSize_List == 128 )
							p_nImageSize_List = 48;
					}
					break;

				case Keys.Delete:
					RemoveSelectedItem ( );
					break;
			}
		};
		this.livList.DoubleClick += new EventHandler(this.On_Item_DoubleClick);
		this.livList.ItemDrag += delegate(object sender, ItemDragEventArgs e)
		{
			if ( m_bReadOnly )
				return;

			// Store the ListViewItem
			ListViewItem li = e.Item as ListViewItem;
			if ( null == li )
				return;

			CLibraryItem oLibraryItemTemp = li.Tag as CLibraryItem;
			if ( null == oLibraryItemTemp || !oLibraryItemTemp.p_bIsFile )
				return;

			CLibraryItem oLibraryItemClone = oLibraryItemTemp.CloneLibraryItem ( );

			if ( oLibraryItemClone.p_eItemType == CLibraryItem.EItemType.eTile )
			{
				oLibraryItemClone.ChangeRootPath_Image ( p_sLibraryFolder_Base, ResourceManagerEx.GetString ( @"TextFmt_Dir_Block" ) );
			}
			else if ( oLibraryItemClone.p_eItemType == CLibraryItem.EItemType.eObject )
			{
				oLibraryItemClone.ChangeRootPath_Image ( p_sLibraryFolder_Base, ResourceManagerEx.GetString ( @"TextFmt_Dir_Material" ) );
			}

			if ( null != p_evOnStartDragDropItem )
				p_evOnStartDragDropItem ( oLibraryItemClone );

			// Start the DragDrop operation
			livList.DoDragDrop ( oLibraryItemClone, DragDropEffects.Copy );
		};
		this.livList.SelectedIndexChanged += delegate ( object iSender, EventArgs iArgs )
		{
			if (null != p_evOnSelectedItemChanged)
			{
				CLibraryItem oNewSelectedItem = GetSelectedLibraryItem ( );
				p_evOnSelectedItemChanged ( oNewSelectedItem );
			}
		};
		// 
		// lilLibraryImages_List
		// 
		this.lilLibraryImages_List.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
		this.lilLibraryImages_List.ImageSize = new System.Drawing.Size(16, 16);
		this.lilLibraryImages_List.TransparentColor = System.Drawing.Color.Transparent;
		// 
		// lilLibraryImages_Details
		// 
		this.lilLibraryImages_Details.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
		this.lilLibraryImages_Details.ImageSize = new System.Drawing.Size(16, 16);
		this.lilLibraryImages_Details.TransparentColor = System.Drawing.Color.Transparent;
		// 
		// ofdAddImage
		// 
		this.ofdAddImage.Multiselect = true;
		// 
		// LibraryBrowser
		// 
		this.Controls.Add(this.livList);
		this.Name = "LibraryBrowser";
		this.ResumeLayout(false);

	}
	#endregion

	#endregion

	#endregion

	#region CLASSES

	#region ListViewItemComparer

    private sealed class ListViewItemSorter : IComparer
    {
        public int Compare( object i_oListViewItem_Left, object i_oListViewItem_Right)
        {
            ListViewItem oLeft = i_oListViewItem_Left as ListViewItem;
            ListViewItem oRight = i_oListViewItem_Right as ListViewItem;

			CLibraryItem oLibraryItem_Left = oLeft.Tag as CLibraryItem;
			CLibraryItem oLibraryItem_Right = oRight.Tag as CLibraryItem;

			if ( null == oLibraryItem_Left || null == oLibraryItem_Right )
				return string.Compare ( oLeft.Text, oRight.Text );

			if ( !oLibraryItem_Left.p_bIsFile && oLibraryItem_Right.p_bIsFile )
				return -1;

			if ( oLibraryItem_Left.p_bIsFile && !oLibraryItem_Right.p_bIsFile )
				return 1;

			return string.Compare ( oLibraryItem_Left.p_sItemName, oLibraryItem_Right.p_sItemName );
        }
    }

	#endregion

	#region Enumerations

	/// <summary>
	/// The mode in which the folders are displayed.
	/// </summary>
	public enum EViewMode : int
	{
		/// <summary>
		/// Show named thumbnails in a list form.
		/// </summary>
		eList = 0,

		/// <summary>
		/// Show details with smaller icons.
		/// </summary>
		eDetails = 1,
	}

	#endregion

	#region DELEGATES

	/// <summary>
	/// This delegate allows to edit the properties of a library item.
	/// </summary>
	/// <param name="i_oLibraryItem">
	/// The library item whose properties will be edited.
	/// </param>
	/// <returns>
	/// Returns a value that indicates whether the properties of the item were edited or abrupted.
	/// </returns>
	public delegate DialogResult DEditProperties ( CLibraryItem i_oLibraryItem );

	/// <summary>
	/// This delegate allows to obtain a name from an user.
	/// </summary>
	/// <param name="i_sTitle">
	/// The title of the input dialog.
	/// </param>
	/// <param name="i_sDescription">
	/// The description of the input dialog.
	/// </param>
	/// <param name="io_sNewItemName">
	/// Gets the name of the new library item.
	/// </param>
	/// <returns>
	/// Returns a value that indicates whether the name was obtained of aborted.
	/// </returns>
	public delegate DialogResult DNewItem ( string i_sTitle, string i_sDescription, ref string io_sNewItemName );

	#endregion

	#endregion
}
}
