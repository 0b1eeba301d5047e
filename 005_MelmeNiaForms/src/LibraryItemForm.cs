/*
 * Shows one library item, a tile or an object, in a modal dialog and writes its edited properties
 * back only when the user confirms. The constructor keeps the item and a clone of it. The Load
 * handler then adapts the tabs to the item type and fills the controls through a three-argument
 * OnLoad. Copy reuses that same overload to fill the controls from another item. While the dialog
 * is open, handlers keep dependent controls in step: the packet count, the outline preview, the 3D
 * labels and the wall/floor boxes. OnOK validates the input and copies every control, plus the
 * clone's rotation fields, into the item; Cancel changes nothing on it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Logic;
using MelmeNia.Resources;
using MelmeNia.UI;

namespace MelmeNia.Forms
{
	public partial class LibraryItemForm : BaseForm
	{
		#region Fields

		/// <summary>
		/// Owns the components created with it, such as the image list, and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnHelp;
		private System.Windows.Forms.Button m_btnCopy;
		private System.Windows.Forms.TabControl m_tabControl;
		private System.Windows.Forms.TabPage m_pageImage;
		private MelmeNia.Controls.HeaderLine m_hlPath;
		private System.Windows.Forms.TextBox m_tbPath;
		private MelmeNia.Controls.HeaderLine m_hlTransparency;
		private System.Windows.Forms.CheckBox m_chTransparency;
		private MelmeNia.Controls.ColorPickerEx m_colColor;
		/// <summary>
		/// Read-only preview whose vertices are the working outline: Edit replaces them, the packet
		/// area math reads them, and OnOK saves them.
		/// </summary>
		private MelmeNia.Controls.OutlineView m_oOutline;
		private System.Windows.Forms.Button m_btnEdit;
		private System.Windows.Forms.Label m_lblInfo;
		private MelmeNia.Controls.HeaderLine m_hlTransparent;
		private System.Windows.Forms.CheckBox m_chTransparent;
		private System.Windows.Forms.TabPage m_pageSettings;
		private System.Windows.Forms.TabPage m_pageProperties3D;
		private System.Windows.Forms.Panel m_pnSize;
		private MelmeNia.Controls.HeaderLine m_hlSize;
		private MelmeNia.Controls.NumericUpDownEx m_numWidth;
		private System.Windows.Forms.Label m_lblWidth;
		private MelmeNia.Controls.NumericUpDownEx m_numHeight;
		private System.Windows.Forms.Label m_lblHeight;
		private System.Windows.Forms.Panel m_pnTileInfo;
		private MelmeNia.Controls.HeaderLine m_hlPrice;
		private MelmeNia.Controls.NumericUpDownEx m_numArea;
		private System.Windows.Forms.Label m_lblArea;
		private System.Windows.Forms.Label m_lblCurrentArea;
		private MelmeNia.Controls.NumericUpDownEx m_numCurrentArea;
		private System.Windows.Forms.Panel m_pnWallFloor;
		private MelmeNia.Controls.HeaderLine m_hlImpact;
		private System.Windows.Forms.CheckBox m_chWalls;
		private System.Windows.Forms.CheckBox m_chFloors;
		private System.Windows.Forms.TabPage m_pageAdvanced;
		private System.Windows.Forms.Panel m_pnVisible3D;
		private System.Windows.Forms.CheckBox m_chVisible3D;
		private MelmeNia.Controls.HeaderLine m_hlVisible3D;
		private System.Windows.Forms.Panel m_pnAdvanced;
		private System.Windows.Forms.CheckBox m_chCheckTiles;
		private MelmeNia.Controls.HeaderLine m_hlCheckTiles;
		private MelmeNia.Controls.HeaderLine m_hlAdvanced;
		private System.Windows.Forms.Button m_btnAdvanced;
		private MelmeNia.Controls.HeaderLine m_hlDims;
		private MelmeNia.Controls.HeaderLine m_hlView;
		private MelmeNia.Controls.NumericUpDownEx m_numDistance;
		private System.Windows.Forms.Label m_lblOffset;
		private MelmeNia.Controls.NumericUpDownEx m_numBaseHeight;
		private System.Windows.Forms.Label m_lblDistance;
		private System.Windows.Forms.Panel m_pnSeparator;
		private System.Windows.Forms.RadioButton m_rdImageAsImage;
		private System.Windows.Forms.RadioButton m_rdImageAsObject;
		private System.Windows.Forms.Panel m_pnDims;
		private System.Windows.Forms.Panel m_pnObject;
		private System.Windows.Forms.Button m_btnReload;
		private System.Windows.Forms.Button m_btnLoadObject;
		/// <summary>
		/// Text holds the friendly path for display and Tag holds the full path; OnOK saves the
		/// Tag, while the emptiness of Text decides the rendering mode.
		/// </summary>
		private System.Windows.Forms.TextBox m_tbPathObject;
		private MelmeNia.Controls.HeaderLine m_hlObject;
		private MelmeNia.Controls.NumericUpDownEx m_numPrice;
		private System.Windows.Forms.Panel m_pnProducer;
		private MelmeNia.Controls.HeaderLine m_hlProducer;
		private System.Windows.Forms.TextBox m_tbProducer;
		private MelmeNia.Controls.HeaderLine m_hlCollection;
		private System.Windows.Forms.TextBox m_tbCollection;
		private System.Windows.Forms.ImageList m_imageList;
		private System.Windows.Forms.Panel m_pnImpact;
		private System.Windows.Forms.RadioButton m_rbPerM2;
		private System.Windows.Forms.RadioButton m_rbPerPacket;
		private MelmeNia.Controls.HeaderLine m_pnPacketArea;

		/// <summary>
		/// The item being edited; only OnOK writes to it, so closing any other way leaves it as it
		/// was.
		/// </summary>
		private CLibraryItem m_oLibraryItem;
		/// <summary>
		/// Clone that carries the rotation settings, which have no control on this form; Advanced
		/// and Copy change it, and OnOK copies its rotation fields to the item.
		/// </summary>
		private CLibraryItem m_oLibraryItemTemp;
		/// <summary>
		/// Root folder handed to the item browser in OnCopy.
		/// </summary>
		private string m_sLibraryFolder;

		#endregion

		#region Main

		/// <summary>
		/// The clone is taken at once, so later edits of the rotation fields stay off the real item
		/// until OK.
		/// </summary>
		public LibraryItemForm(CLibraryItem i_oLibraryItem, string i_sLibraryFolder) : this()
		{			
			m_oLibraryItem = i_oLibraryItem;
			m_sLibraryFolder = i_sLibraryFolder;

			m_oLibraryItemTemp = m_oLibraryItem.CloneLibraryItem();
		}

		protected override string GetHelpTitle()
		{
			// OnLoad builds Text as title, separator and file name; cutting at the first separator
			// leaves the bare title for help.
			int nIndex = Text.IndexOf(CommonTexts.GetText("_name_separator"));
			if(nIndex != -1)
			{
				return Text.Substring(0, nIndex);
			}
			else
			{
				return Text;
			}
		}

		protected override string GetHelpPage()
		{
			// Tile and object items each map to their own help page id; any other item type gets
			// an empty string.
			if(m_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eTile)
				return "0000191"; //Library Item Properties - Tile

			if(m_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eObject)
				return "0000163"; //Library Item Properties - Object

			return string.Empty;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose, not from a finalizer.
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Events

		private void OnLoad(object sender, System.EventArgs e)
		{
			// Tiles have no 3D settings, so that tab is removed and the advanced check-tiles panel
			// is hidden; objects instead hide the price and packet panel.
			if(m_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eTile)
			{
				m_tabControl.TabPages.Remove(m_pageProperties3D);
				m_pnAdvanced.Visible = false;

				Text = ResourceManagerEx.GetString("FormText_LibraryItemProperties_Tile");
			}
			else if(m_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eObject)
			{
				m_pnTileInfo.Visible = false;

				Text = ResourceManagerEx.GetString("FormText_LibraryItemProperties_Object");
			}

			// The settings tab is selected explicitly, because the tab removed for tiles would
			// otherwise leave a different one in front.
			m_tabControl.SelectedTab = m_pageSettings;

			// The file name without its extension is appended after the separator; GetHelpTitle
			// depends on this layout to strip it again.
			Text += CommonTexts.GetText("_name_separator") + Path.GetFileNameWithoutExtension(m_oLibraryItem.p_sItemName);

			OnLoad(sender, e, m_oLibraryItem);
		}

		/// <summary>
		/// Fills the controls from i_oLibraryItem, which is either the edited item or, via Copy, a
		/// different one. The image path and the size handed to the outline always come from the
		/// edited item, so a copy brings over settings but never the picture.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e, CLibraryItem i_oLibraryItem)
		{
			//Main
			m_numWidth.p_fValue = i_oLibraryItem.p_szSize.Width / 10f;
			// Stored sizes are ten times the displayed values: a stored width of 300 shows as
			// 30.0. OnOK multiplies by ten again and rounds.
			m_numHeight.p_fValue = i_oLibraryItem.p_szSize.Height / 10f;

			//Apply demoware restrictions if needed
			if(RegistrationManager.sp_bDemoMode && i_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eTile)
			{
				// The tile-folder prefix of the path is replaced with the library folder text to
				// form the key that DemoDefs looks up.
				string sLibraryPath = m_oLibraryItem.p_sItemPath.Replace(sm_oAppSettings.p_sFolder_LibraryTiles, CommonTexts.GetText("_library_folder"));
				if(DemoDefs.IsDemoTile(sLibraryPath))
				{
					SizeF szDemoTile = DemoDefs.GetDemoTileSize(sLibraryPath);

					float fDemoWidth = szDemoTile.Width / 10f;
					float fDemoHeight = szDemoTile.Height / 10f;

					// In demo mode a listed demo tile always shows its fixed demo size, whatever
					// size is stored.
					m_numWidth.p_fValue = fDemoWidth;
					m_numHeight.p_fValue = fDemoHeight;
				}
			}

			if(i_oLibraryItem.p_bPerPacket)
			{
				m_rbPerPacket.Checked = true;
				m_rbPerM2.Checked = false;
			}
			else
			{
				m_rbPerPacket.Checked = false;
				m_rbPerM2.Checked = true;
			}

			// Called directly because setting Checked to its current value raises no
			// CheckedChanged, which would leave the packet rows laid out wrong.
			OnImpact_Checked(sender, e);
			m_numArea.p_fValue = i_oLibraryItem.p_fPacketArea;

			m_numPrice.p_fValue = i_oLibraryItem.p_fPrice;
			m_tbProducer.Text = i_oLibraryItem.p_sProducer;
			m_tbCollection.Text = i_oLibraryItem.p_sCollection;
			m_chWalls.Checked = i_oLibraryItem.p_bWall;
			m_chFloors.Checked = i_oLibraryItem.p_bFloor;

			if(i_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eTile)
			{
				m_tbPath.Text = sm_oAppSettings.GetFriendlyPath_Tiles(m_oLibraryItem.p_sItemPath);
			}
			else if(i_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eObject)
			{
				m_tbPath.Text = sm_oAppSettings.GetFriendlyPath_Objects(m_oLibraryItem.p_sItemPath);
			}

			m_chTransparency.Checked = i_oLibraryItem.p_bTransparentColorEnabled;
			m_colColor.p_colColor = i_oLibraryItem.p_colTransparentColor;
			m_colColor.Enabled = i_oLibraryItem.p_bTransparentColorEnabled;

			// The box is checked only for a level of exactly 128; any other stored level shows it
			// unchecked, and OK would then save 255.
			m_chTransparent.Checked = i_oLibraryItem.p_nTransparencyLevel == 128;

			//3D view
			PointF[] arrVerticesM = i_oLibraryItem.p_arrVertices;

			//Scale down the vertices if the image is downsized
			if((object)i_oLibraryItem != (object)m_oLibraryItem)
			{
				// Scaling only happens when copying: the copied vertices fit their own image and
				// are mapped onto the preview's image size. For a preview 200 wide and a copied
				// image 400 wide, ratioX is 0.5, so x = 100 becomes 50.
				if(i_oLibraryItem.p_arrVertices != null && i_oLibraryItem.p_arrVertices.Length > 0)
				{
					try
					{
						using(Image image = Image.FromFile(i_oLibraryItem.p_sItemPath))
						{
							float ratioX = (float)m_oOutline.p_nImageWidth / (float)image.Width;
							float ratioY = (float)m_oOutline.p_nImageHeight / (float)image.Height;

							PointF[] arrNewVertices = new PointF[arrVerticesM.Length];
							for(int i = 0; i < arrVerticesM.Length; i++)
							{
								PointF pointt = arrVerticesM[i];
								arrNewVertices[i] = new PointF(pointt.X * ratioX, pointt.Y * ratioY);
							}

							arrVerticesM = arrNewVertices;
						}
					}
					catch(Exception ex)
					{
						// If the image cannot be read, the error is logged and the outline is
						// given no vertices at all rather than unscaled ones.
						LogEx.Log(ex.ToString());

						arrVerticesM = null;
					}
				}
			}

			m_oOutline.SetOutlineParams(m_oLibraryItem.p_szSize, m_oLibraryItem.p_sItemPath, arrVerticesM, i_oLibraryItem.p_bTransparentColorEnabled, i_oLibraryItem.p_colTransparentColor, i_oLibraryItem.p_nTransparencyLevel, true);

			// The tile area depends on the outline just set, so the packet count is recomputed
			// after it.
			OnCalculatePacketArea(sender, e);

			//Object
			string sObjectPath = i_oLibraryItem.p_sObjectPath.Replace(CommonTexts.GetText("_object_image_folder"), sm_oAppSettings.p_sFolder_LibraryObjects3D);
			// The placeholder folder text in the stored path is swapped for the real 3D objects
			// folder; the friendly form is shown and the full path is kept in Tag.
			m_tbPathObject.Text = sm_oAppSettings.GetFriendlyPath_Objects3D(sObjectPath);
			m_tbPathObject.Tag = sObjectPath;

			// A view value matching neither case leaves both radio buttons unchecked.
			m_rdImageAsObject.Checked = (i_oLibraryItem.p_eImageObjectView == CLibraryItem.EImageObjectView.eFromWall);
			m_rdImageAsImage.Checked = (i_oLibraryItem.p_eImageObjectView == CLibraryItem.EImageObjectView.eFromFloor);

			OnChanged_3DView(sender, e);

			//Advanced
			m_numBaseHeight.p_fValue = i_oLibraryItem.p_fDepthHeight / 10f;
			// Stored in the same tenfold units as the size.
			m_numDistance.p_fValue = i_oLibraryItem.p_fDistance / 10f;

			m_chVisible3D.Checked = i_oLibraryItem.p_bVisible3D;
			m_chCheckTiles.Checked = i_oLibraryItem.p_bCheckTiles;

			//Buttons
			if(m_tbPathObject.Text != string.Empty)
			{
				// The 3D dimension panel and the clear button are usable only while an object path
				// is set.
				m_pnDims.Enabled = true;

				m_btnReload.Enabled = true;
			}
			else
			{
				m_pnDims.Enabled = false;

				m_btnReload.Enabled = false;
			}
		}

		private void OnCopy(object sender, System.EventArgs e)
		{
			// The browser opens in the folder of the item being edited.
			string sFolder = Path.GetDirectoryName(m_oLibraryItem.p_sItemPath);

			LibraryItemBrowserForm frm = new LibraryItemBrowserForm(m_sLibraryFolder, sFolder, null);

			DialogResult result = frm.ShowDialog();

			CLibraryItem oLibraryItem = frm.p_oSelectedLibraryItem;

			// Cancelling or picking nothing leaves the form unchanged.
			if(result == DialogResult.Cancel || oLibraryItem == null)
			{
				return;
			}

			// Only the controls and the clone's rotation fields are filled from the chosen item;
			// the edited item itself changes only on OK.
			OnLoad(sender, e, oLibraryItem);

			//Save
			m_oLibraryItemTemp.p_fRotationX = oLibraryItem.p_fRotationX;
			m_oLibraryItemTemp.p_fRotationY = oLibraryItem.p_fRotationY;
			m_oLibraryItemTemp.p_fRotationZ = oLibraryItem.p_fRotationZ;

			m_oLibraryItemTemp.p_sRotationOrder = oLibraryItem.p_sRotationOrder;
			m_oLibraryItemTemp.p_bOrderCW = oLibraryItem.p_bOrderCW;
		}

		private void OnOK(object sender, System.EventArgs e)
		{
			//Demoware restrictions
			if(RegistrationManager.sp_bDemoMode && m_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eTile)
			{
				// Same demo lookup key as in OnLoad.
				string sLibraryPath = m_oLibraryItem.p_sItemPath.Replace(sm_oAppSettings.p_sFolder_LibraryTiles, CommonTexts.GetText("_library_folder"));
				if(DemoDefs.IsDemoTile(sLibraryPath))
				{
					SizeF szDemoTile = DemoDefs.GetDemoTileSize(sLibraryPath);
					float fDemoWidth = szDemoTile.Width / 10f;
					float fDemoHeight = szDemoTile.Height / 10f;

					// A changed size on a demo tile is rejected: a message is shown, the demo size
					// is restored, and the return keeps the dialog open.
					if(m_numWidth.p_fValue != fDemoWidth || m_numHeight.p_fValue != fDemoHeight)
					{
						string sMessage = string.Format(ResourceManagerEx.GetString("DemoMode_Message_Size").AddColon(), fDemoWidth, fDemoHeight);
						MessageBoxForm.ShowMessage(this, ResourceManagerEx.GetString("DemoMode_Message_Limitation").AddColon(), sMessage);

						m_numWidth.p_fValue = fDemoWidth;
						m_numHeight.p_fValue = fDemoHeight;

						return;
					}
				}
			}

			//No impact towards walls or floors selected
			if(!m_chWalls.Checked && !m_chFloors.Checked)
			{
				// The settings tab is brought to the front so the user sees the wall and floor
				// boxes the message refers to.
				m_tabControl.SelectedTab = m_pageSettings;

				MessageBox.Show(ResourceManagerEx.GetString("CadData_Library_SingleObject_Desc"),
								ResourceManagerEx.GetString("CadData_Library_SingleObject_Title"),
								MessageBoxButtons.OK, MessageBoxIcon.Error);

				return;
			}

			//Main
			float fWidth = (float)Math.Round(m_numWidth.p_fValue * 10f, 0);
			// Displayed values go back to stored units rounded to whole numbers: an entry of 30.04
			// becomes 300.4, which rounds to 300.
			float fHeight = (float)Math.Round(m_numHeight.p_fValue * 10f, 0);
			m_oLibraryItem.p_szSize = new SizeF(fWidth, fHeight);

			m_oLibraryItem.p_bPerPacket = m_rbPerPacket.Checked;
			m_oLibraryItem.p_fPacketArea = m_numArea.p_fValue;

			m_oLibraryItem.p_fPrice = m_numPrice.p_fValue;

			m_oLibraryItem.p_sProducer = m_tbProducer.Text;
			m_oLibraryItem.p_sCollection = m_tbCollection.Text;

			m_oLibraryItem.p_bWall = m_chWalls.Checked;
			m_oLibraryItem.p_bFloor = m_chFloors.Checked;

			m_oLibraryItem.p_bTransparentColorEnabled = m_chTransparency.Checked;
			// With transparency off, the previously stored colour is kept rather than overwritten.
			if(m_chTransparency.Checked)
			{
				m_oLibraryItem.p_colTransparentColor = m_colColor.p_colColor;
			}

			//Visible background in Dimension Tool
			m_oLibraryItem.p_nTransparencyLevel = m_chTransparent.Checked ? 128 : 255;

			//3D view
			m_oLibraryItem.p_arrVertices = m_oOutline.GetVertices();

			//Object
			m_oLibraryItem.p_sObjectPath = (string)m_tbPathObject.Tag;

			//Relative path transformation needed for project sharing
			m_oLibraryItem.ChangeRootPath_Object(sm_oAppSettings.p_sFolder_LibraryObjects3D, CommonTexts.GetText("_object_image_folder"));

			// An empty object path means the item renders as an image; otherwise it renders as the
			// 3D object.
			if(m_tbPathObject.Text == string.Empty)
			{
				m_oLibraryItem.p_eRenderingMode = CLibraryItem.ERenderingMode.eImage;
			}
			else
			{
				m_oLibraryItem.p_eRenderingMode = CLibraryItem.ERenderingMode.eObject3D;
			}

			// If neither radio button is checked, the stored view stays as it was.
			if(m_rdImageAsObject.Checked)
			{
				m_oLibraryItem.p_eImageObjectView = CLibraryItem.EImageObjectView.eFromWall;
			}
			else if(m_rdImageAsImage.Checked)
			{
				m_oLibraryItem.p_eImageObjectView = CLibraryItem.EImageObjectView.eFromFloor;
			}

			//Advanced
			m_oLibraryItem.p_fDepthHeight = m_numBaseHeight.p_fValue * 10f;
			// Converted back to stored units, but unlike the size these values are not rounded.
			m_oLibraryItem.p_fDistance = m_numDistance.p_fValue * 10f;

			//From OnCopy
			m_oLibraryItem.p_fRotationX = m_oLibraryItemTemp.p_fRotationX;
			// Rotation comes from the clone, which Copy and Advanced may have changed.
			m_oLibraryItem.p_fRotationY = m_oLibraryItemTemp.p_fRotationY;
			m_oLibraryItem.p_fRotationZ = m_oLibraryItemTemp.p_fRotationZ;

			m_oLibraryItem.p_sRotationOrder = m_oLibraryItemTemp.p_sRotationOrder;
			m_oLibraryItem.p_bOrderCW = m_oLibraryItemTemp.p_bOrderCW;

			//Fixed Order Objects
			m_oLibraryItem.p_bVisible3D = m_chVisible3D.Checked;
			m_oLibraryItem.p_bCheckTiles = m_chCheckTiles.Checked;

			//Return OK
			DialogResult = DialogResult.OK;

			// DialogResult is set before Close so the caller sees OK.
			Close();
		}

		private void OnCancel(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;

			Close();
		}

		private void OnHelp(object sender, System.EventArgs e)
		{
			ShowHelp();
		}

		private void OnImpact_Checked(object sender, System.EventArgs e)
		{
			// The packet area rows appear only in per-packet pricing mode; the price box moves to
			// one of two fixed vertical positions to fit the layout.
			bool isPerPacket = m_rbPerPacket.Checked;

			m_pnPacketArea.Visible = isPerPacket;
			m_lblArea.Visible = isPerPacket;
			m_lblCurrentArea.Visible = isPerPacket;
			m_numArea.Visible = isPerPacket;
			m_numCurrentArea.Visible = isPerPacket;

			if(isPerPacket)
			{
				m_numPrice.Location = new Point(m_numPrice.Location.X, 32);
			}
			else
			{
				m_numPrice.Location = new Point(m_numPrice.Location.X, 56);
			}
		}

		private void OnCalculatePacketArea(object sender, EventArgs e)
		{
			float fAreaM2 = GetPacketAreaM2();
			// Tiles per packet is the packet area divided by one tile's area, rounded to a whole
			// count: 1.08 / 0.09 gives 12. This handler runs on m_numArea's ValueChanged and
			// writes m_numCurrentArea, whose own handler is OnCalculateArea.
			float fTilesPerPacket = (float)Math.Round(m_numArea.p_fValue / fAreaM2);
			m_numCurrentArea.p_fValue = fTilesPerPacket;
		}

		private void OnCalculateArea(object sender, EventArgs e)
		{
			float fAreaM2 = GetPacketAreaM2();
			// The reverse direction: the tile count times one tile's area, rounded to two
			// decimals, so 12 × 0.09 gives 1.08 in m_numArea.
			float fPacketArea = (float)Math.Round(m_numCurrentArea.p_fValue * fAreaM2, 2);
			m_numArea.p_fValue = fPacketArea;
		}

		private float GetPacketAreaM2()
		{
			// Builds a throwaway tile from the current, unsaved size in stored units and lets
			// CLibraryItem.GetAreaM2 do the area math.
			CLibraryItem oLibraryItem = new CLibraryItem(CLibraryItem.EItemType.eTile, false, string.Empty, string.Empty);
			oLibraryItem.p_szSize = new SizeF(m_numWidth.p_fValue*10f, m_numHeight.p_fValue*10f);

			PointF[] arrVertices = m_oOutline.GetVertices();
			// The outline's vertices are used only when there are some; otherwise the area comes
			// from the size alone.
			if(arrVertices != null && arrVertices.Length > 0)
			{
				oLibraryItem.p_arrVertices = arrVertices;		
			}

			return oLibraryItem.GetAreaM2();
		}

		private void OnSizeChanged(object sender, System.EventArgs e)
		{
			// A new width or height changes the tile area, so the packet area is kept and the tile
			// count per packet is recomputed.
			OnCalculatePacketArea(sender, e);
		}

		private void OnChange_Transparent(Color nColor)
		{
			// The colour argument is ignored; the picker's current colour is read instead.
			m_oOutline.p_colTransparentColor = m_colColor.p_colColor;
		}

		private void OnChange_TransparencyLevel(object sender, EventArgs e)
		{
			// Uses the same 128/255 mapping that OnOK saves.
			m_oOutline.p_nTransparencyLevel = m_chTransparent.Checked ? 128 : 255;
		}

		private void OnChange_TransparencyEnabled(object sender, EventArgs e)
		{
			// The colour picker is usable only while transparency is on, and the preview follows
			// the same flag.
			m_colColor.Enabled = m_chTransparency.Checked;
			m_oOutline.p_bTransparentColorEnabled = m_chTransparency.Checked;
		}

		private void OnEdit(object sender, EventArgs e)
		{	
			PointF[] arrVertices = m_oOutline.GetVertices();

			// The editor is given the current, unsaved size and transparency settings rather than
			// the stored ones.
			LibraryItemOutlineForm frm = new LibraryItemOutlineForm(
				new SizeF(m_numWidth.p_fValue*10f, m_numHeight.p_fValue*10f), 
				m_oLibraryItem.p_sItemPath,
				arrVertices,
				m_chTransparency.Checked,
				m_colColor.p_colColor,
				m_chTransparent.Checked ? 128 : 255,
				false);

			if(frm.ShowDialog() == DialogResult.OK)
			{
				PointF[] newVertices = frm.GetVertices();
				// New vertices go only into the preview; OnOK saves them from there, and the
				// packet count is updated because the area has changed.
				m_oOutline.SetVertices(newVertices);
				OnCalculatePacketArea(sender, e);
			}
		}

		private void OnAdvanced(object sender, EventArgs e)
		{
			// Works on the clone, so whatever it changes reaches the item only through OnOK.
			LibraryItemAdvancedObjForm frm = new LibraryItemAdvancedObjForm(m_oLibraryItemTemp);
			frm.ShowDialog();
		}

		private void OnLoadObject(object sender, EventArgs e)
		{
			DialogResult result;

			// The browser starts from the full path held in Tag.
			ObjectBrowserForm objectForm = new ObjectBrowserForm(true, (string)m_tbPathObject.Tag);
			DialogResult result2 = objectForm.ShowDialog();
			result = result2;
			string selectedObject = objectForm.p_sSelectedObjectPath;

			if(result == DialogResult.OK)
			{
				// The selection is taken only on OK and only when a path came back; the full path
				// goes into Tag and the friendly one into Text.
				if(selectedObject != null)
				{
					m_tbPathObject.Text = sm_oAppSettings.GetFriendlyPath_Objects3D(selectedObject);
					m_tbPathObject.Tag = selectedObject;

					m_pnDims.Enabled = true;
					m_btnReload.Enabled = true;

					// With a 3D object loaded, wall and floor use are locked and follow the view
					// choice: the from-wall view sets walls and the from-floor view sets floors.
					m_pnWallFloor.Enabled = false;
					m_chWalls.Checked = m_rdImageAsObject.Checked;
					m_chFloors.Checked = m_rdImageAsImage.Checked;
				}
			}
		}

		private void OnReload(object sender, EventArgs e)
		{
			// Clears both the displayed path and Tag, so OK saves an empty path and switches the
			// item to image rendering.
			m_tbPathObject.Text = string.Empty;
			m_tbPathObject.Tag = string.Empty;

			m_pnDims.Enabled = false;
			m_btnReload.Enabled = false;

			// The wall and floor boxes become editable again but keep their current values.
			m_pnWallFloor.Enabled = true;
		}

		private void OnChanged_3DView(object sender, EventArgs e)
		{
			// The two number boxes get different labels depending on which view is chosen; each
			// label ends with the name separator text.
			if(m_rdImageAsObject.Checked)
			{
				m_lblDistance.Text = ResourceManagerEx.GetString("CadData_Library_Moveup") + CommonTexts.GetText("_name_separator");
				m_lblOffset.Text = ResourceManagerEx.GetString("CadData_Library_ImageReplacement3D") + CommonTexts.GetText("_name_separator");
			}
			else
			{
				m_lblDistance.Text = ResourceManagerEx.GetString("CadData_Library_Distance") + CommonTexts.GetText("_name_separator");
				m_lblOffset.Text = ResourceManagerEx.GetString("CadData_Library_Offset") + CommonTexts.GetText("_name_separator");
			}

			//Fixed Order Objects
			if(m_oLibraryItem.p_eItemType == CLibraryItem.EItemType.eObject && m_tbPathObject.Text != string.Empty)
			{
				// Only for object items that have a 3D object loaded does the view choice drive
				// the wall and floor boxes, as in OnLoadObject.
				m_pnWallFloor.Enabled = false;

				m_chWalls.Checked = m_rdImageAsObject.Checked;
				m_chFloors.Checked = m_rdImageAsImage.Checked;
			}
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Builds and lays out the controls and wires the handlers: the width and height boxes
		/// trigger OnSizeChanged, the two packet boxes trigger each other's recalculation, both
		/// view radio buttons trigger OnChanged_3DView, and Load runs OnLoad.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryItemForm));
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnHelp = new System.Windows.Forms.Button();
			this.m_tabControl = new System.Windows.Forms.TabControl();
			this.m_pageSettings = new System.Windows.Forms.TabPage();
			this.m_pnProducer = new System.Windows.Forms.Panel();
			this.m_tbCollection = new System.Windows.Forms.TextBox();
			this.m_hlCollection = new MelmeNia.Controls.HeaderLine();
			this.m_hlProducer = new MelmeNia.Controls.HeaderLine();
			this.m_tbProducer = new System.Windows.Forms.TextBox();
			this.m_pnWallFloor = new System.Windows.Forms.Panel();
			this.m_hlImpact = new MelmeNia.Controls.HeaderLine();
			this.m_chWalls = new System.Windows.Forms.CheckBox();
			this.m_chFloors = new System.Windows.Forms.CheckBox();
			this.m_pnTileInfo = new System.Windows.Forms.Panel();
			this.m_pnPacketArea = new MelmeNia.Controls.HeaderLine();
			this.m_pnImpact = new System.Windows.Forms.Panel();
			this.m_rbPerM2 = new System.Windows.Forms.RadioButton();
			this.m_rbPerPacket = new System.Windows.Forms.RadioButton();
			this.m_numPrice = new MelmeNia.Controls.NumericUpDownEx();
			this.m_hlPrice = new MelmeNia.Controls.HeaderLine();
			this.m_numArea = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblArea = new System.Windows.Forms.Label();
			this.m_lblCurrentArea = new System.Windows.Forms.Label();
			this.m_numCurrentArea = new MelmeNia.Controls.NumericUpDownEx();
			this.m_pnSize = new System.Windows.Forms.Panel();
			this.m_hlSize = new MelmeNia.Controls.HeaderLine();
			this.m_numWidth = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblWidth = new System.Windows.Forms.Label();
			this.m_numHeight = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblHeight = new System.Windows.Forms.Label();
			this.m_pageImage = new System.Windows.Forms.TabPage();
			this.m_chTransparent = new System.Windows.Forms.CheckBox();
			this.m_hlTransparent = new MelmeNia.Controls.HeaderLine();
			this.m_colColor = new MelmeNia.Controls.ColorPickerEx();
			this.m_hlTransparency = new MelmeNia.Controls.HeaderLine();
			this.m_chTransparency = new System.Windows.Forms.CheckBox();
			this.m_hlPath = new MelmeNia.Controls.HeaderLine();
			this.m_tbPath = new System.Windows.Forms.TextBox();
			this.m_btnEdit = new System.Windows.Forms.Button();
			this.m_pageProperties3D = new System.Windows.Forms.TabPage();
			this.m_pnDims = new System.Windows.Forms.Panel();
			this.m_hlAdvanced = new MelmeNia.Controls.HeaderLine();
			this.m_btnAdvanced = new System.Windows.Forms.Button();
			this.m_hlDims = new MelmeNia.Controls.HeaderLine();
			this.m_hlView = new MelmeNia.Controls.HeaderLine();
			this.m_numDistance = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblOffset = new System.Windows.Forms.Label();
			this.m_numBaseHeight = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lblDistance = new System.Windows.Forms.Label();
			this.m_pnSeparator = new System.Windows.Forms.Panel();
			this.m_rdImageAsImage = new System.Windows.Forms.RadioButton();
			this.m_rdImageAsObject = new System.Windows.Forms.RadioButton();
			this.m_pnObject = new System.Windows.Forms.Panel();
			this.m_btnReload = new System.Windows.Forms.Button();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_btnLoadObject = new System.Windows.Forms.Button();
			this.m_tbPathObject = new System.Windows.Forms.TextBox();
			this.m_hlObject = new MelmeNia.Controls.HeaderLine();
			this.m_pageAdvanced = new System.Windows.Forms.TabPage();
			this.m_pnAdvanced = new System.Windows.Forms.Panel();
			this.m_chCheckTiles = new System.Windows.Forms.CheckBox();
			this.m_hlCheckTiles = new MelmeNia.Controls.HeaderLine();
			this.m_pnVisible3D = new System.Windows.Forms.Panel();
			this.m_chVisible3D = new System.Windows.Forms.CheckBox();
			this.m_hlVisible3D = new MelmeNia.Controls.HeaderLine();
			this.m_oOutline = new MelmeNia.Controls.OutlineView();
			this.m_lblInfo = new System.Windows.Forms.Label();
			this.m_btnCopy = new System.Windows.Forms.Button();
			this.m_tabControl.SuspendLayout();
			this.m_pageSettings.SuspendLayout();
			this.m_pnProducer.SuspendLayout();
			this.m_pnWallFloor.SuspendLayout();
			this.m_pnTileInfo.SuspendLayout();
			this.m_pnImpact.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numPrice)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numArea)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numCurrentArea)).BeginInit();
			this.m_pnSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeight)).BeginInit();
			this.m_pageImage.SuspendLayout();
			this.m_pageProperties3D.SuspendLayout();
			this.m_pnDims.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numDistance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numBaseHeight)).BeginInit();
			this.m_pnObject.SuspendLayout();
			this.m_pageAdvanced.SuspendLayout();
			this.m_pnAdvanced.SuspendLayout();
			this.m_pnVisible3D.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btnOK
			// 
			resources.ApplyResources(this.m_btnOK, "m_btnOK");
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Click += new System.EventHandler(this.OnOK);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.Click += new System.EventHandler(this.OnHelp);
			// 
			// m_tabControl
			// 
			resources.ApplyResources(this.m_tabControl, "m_tabControl");
			this.m_tabControl.Controls.Add(this.m_pageSettings);
			this.m_tabControl.Controls.Add(this.m_pageImage);
			this.m_tabControl.Controls.Add(this.m_pageProperties3D);
			this.m_tabControl.Controls.Add(this.m_pageAdvanced);
			this.m_tabControl.Name = "m_tabControl";
			this.m_tabControl.SelectedIndex = 0;
			// 
			// m_pageSettings
			// 
			resources.ApplyResources(this.m_pageSettings, "m_pageSettings");
			this.m_pageSettings.Controls.Add(this.m_pnProducer);
			this.m_pageSettings.Controls.Add(this.m_pnWallFloor);
			this.m_pageSettings.Controls.Add(this.m_pnTileInfo);
			this.m_pageSettings.Controls.Add(this.m_pnSize);
			this.m_pageSettings.Name = "m_pageSettings";
			this.m_pageSettings.UseVisualStyleBackColor = true;
			// 
			// m_pnProducer
			// 
			resources.ApplyResources(this.m_pnProducer, "m_pnProducer");
			this.m_pnProducer.Controls.Add(this.m_tbCollection);
			this.m_pnProducer.Controls.Add(this.m_hlCollection);
			this.m_pnProducer.Controls.Add(this.m_hlProducer);
			this.m_pnProducer.Controls.Add(this.m_tbProducer);
			this.m_pnProducer.Name = "m_pnProducer";
			// 
			// m_tbCollection
			// 
			resources.ApplyResources(this.m_tbCollection, "m_tbCollection");
			this.m_tbCollection.Name = "m_tbCollection";
			// 
			// m_hlCollection
			// 
			resources.ApplyResources(this.m_hlCollection, "m_hlCollection");
			this.m_hlCollection.Name = "m_hlCollection";
			this.m_hlCollection.TabStop = false;
			// 
			// m_hlProducer
			// 
			resources.ApplyResources(this.m_hlProducer, "m_hlProducer");
			this.m_hlProducer.Name = "m_hlProducer";
			this.m_hlProducer.TabStop = false;
			// 
			// m_tbProducer
			// 
			resources.ApplyResources(this.m_tbProducer, "m_tbProducer");
			this.m_tbProducer.Name = "m_tbProducer";
			// 
			// m_pnWallFloor
			// 
			resources.ApplyResources(this.m_pnWallFloor, "m_pnWallFloor");
			this.m_pnWallFloor.Controls.Add(this.m_hlImpact);
			this.m_pnWallFloor.Controls.Add(this.m_chWalls);
			this.m_pnWallFloor.Controls.Add(this.m_chFloors);
			this.m_pnWallFloor.Name = "m_pnWallFloor";
			// 
			// m_hlImpact
			// 
			resources.ApplyResources(this.m_hlImpact, "m_hlImpact");
			this.m_hlImpact.Name = "m_hlImpact";
			this.m_hlImpact.TabStop = false;
			// 
			// m_chWalls
			// 
			resources.ApplyResources(this.m_chWalls, "m_chWalls");
			this.m_chWalls.Name = "m_chWalls";
			// 
			// m_chFloors
			// 
			resources.ApplyResources(this.m_chFloors, "m_chFloors");
			this.m_chFloors.Name = "m_chFloors";
			// 
			// m_pnTileInfo
			// 
			resources.ApplyResources(this.m_pnTileInfo, "m_pnTileInfo");
			this.m_pnTileInfo.Controls.Add(this.m_pnPacketArea);
			this.m_pnTileInfo.Controls.Add(this.m_pnImpact);
			this.m_pnTileInfo.Controls.Add(this.m_numPrice);
			this.m_pnTileInfo.Controls.Add(this.m_hlPrice);
			this.m_pnTileInfo.Controls.Add(this.m_numArea);
			this.m_pnTileInfo.Controls.Add(this.m_lblArea);
			this.m_pnTileInfo.Controls.Add(this.m_lblCurrentArea);
			this.m_pnTileInfo.Controls.Add(this.m_numCurrentArea);
			this.m_pnTileInfo.Name = "m_pnTileInfo";
			// 
			// m_pnPacketArea
			// 
			resources.ApplyResources(this.m_pnPacketArea, "m_pnPacketArea");
			this.m_pnPacketArea.Name = "m_pnPacketArea";
			this.m_pnPacketArea.TabStop = false;
			// 
			// m_pnImpact
			// 
			resources.ApplyResources(this.m_pnImpact, "m_pnImpact");
			this.m_pnImpact.Controls.Add(this.m_rbPerM2);
			this.m_pnImpact.Controls.Add(this.m_rbPerPacket);
			this.m_pnImpact.Name = "m_pnImpact";
			// 
			// m_rbPerM2
			// 
			resources.ApplyResources(this.m_rbPerM2, "m_rbPerM2");
			this.m_rbPerM2.Name = "m_rbPerM2";
			this.m_rbPerM2.TabStop = true;
			this.m_rbPerM2.UseVisualStyleBackColor = true;
			this.m_rbPerM2.CheckedChanged += new System.EventHandler(this.OnImpact_Checked);
			// 
			// m_rbPerPacket
			// 
			resources.ApplyResources(this.m_rbPerPacket, "m_rbPerPacket");
			this.m_rbPerPacket.Name = "m_rbPerPacket";
			this.m_rbPerPacket.TabStop = true;
			this.m_rbPerPacket.UseVisualStyleBackColor = true;
			this.m_rbPerPacket.CheckedChanged += new System.EventHandler(this.OnImpact_Checked);
			// 
			// m_numPrice
			// 
			resources.ApplyResources(this.m_numPrice, "m_numPrice");
			this.m_numPrice.DecimalPlaces = 2;
			this.m_numPrice.Maximum = new decimal(new int[] {
			10000,
			0,
			0,
			0});
			this.m_numPrice.Name = "m_numPrice";
			this.m_numPrice.p_fValue = 0F;
			this.m_numPrice.p_sValue = "0.00";
			// 
			// m_hlPrice
			// 
			resources.ApplyResources(this.m_hlPrice, "m_hlPrice");
			this.m_hlPrice.Name = "m_hlPrice";
			this.m_hlPrice.TabStop = false;
			// 
			// m_numArea
			// 
			resources.ApplyResources(this.m_numArea, "m_numArea");
			this.m_numArea.DecimalPlaces = 2;
			this.m_numArea.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numArea.Maximum = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.m_numArea.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			131072});
			this.m_numArea.Name = "m_numArea";
			this.m_numArea.p_fValue = 1F;
			this.m_numArea.p_sValue = "1.00";
			this.m_numArea.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_numArea.ValueChanged += new System.EventHandler(this.OnCalculatePacketArea);
			// 
			// m_lblArea
			// 
			resources.ApplyResources(this.m_lblArea, "m_lblArea");
			this.m_lblArea.Name = "m_lblArea";
			// 
			// m_lblCurrentArea
			// 
			resources.ApplyResources(this.m_lblCurrentArea, "m_lblCurrentArea");
			this.m_lblCurrentArea.Name = "m_lblCurrentArea";
			// 
			// m_numCurrentArea
			// 
			resources.ApplyResources(this.m_numCurrentArea, "m_numCurrentArea");
			this.m_numCurrentArea.Maximum = new decimal(new int[] {
			999,
			0,
			0,
			0});
			this.m_numCurrentArea.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_numCurrentArea.Name = "m_numCurrentArea";
			this.m_numCurrentArea.p_fValue = 1F;
			this.m_numCurrentArea.p_sValue = "1";
			this.m_numCurrentArea.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_numCurrentArea.ValueChanged += new System.EventHandler(this.OnCalculateArea);
			// 
			// m_pnSize
			// 
			resources.ApplyResources(this.m_pnSize, "m_pnSize");
			this.m_pnSize.Controls.Add(this.m_hlSize);
			this.m_pnSize.Controls.Add(this.m_numWidth);
			this.m_pnSize.Controls.Add(this.m_lblWidth);
			this.m_pnSize.Controls.Add(this.m_numHeight);
			this.m_pnSize.Controls.Add(this.m_lblHeight);
			this.m_pnSize.Name = "m_pnSize";
			// 
			// m_hlSize
			// 
			resources.ApplyResources(this.m_hlSize, "m_hlSize");
			this.m_hlSize.Name = "m_hlSize";
			this.m_hlSize.TabStop = false;
			// 
			// m_numWidth
			// 
			resources.ApplyResources(this.m_numWidth, "m_numWidth");
			this.m_numWidth.DecimalPlaces = 1;
			this.m_numWidth.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numWidth.Maximum = new decimal(new int[] {
			500,
			0,
			0,
			0});
			this.m_numWidth.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numWidth.Name = "m_numWidth";
			this.m_numWidth.p_fValue = 1F;
			this.m_numWidth.p_sValue = "1.0";
			this.m_numWidth.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_numWidth.ValueChanged += new System.EventHandler(this.OnSizeChanged);
			// 
			// m_lblWidth
			// 
			resources.ApplyResources(this.m_lblWidth, "m_lblWidth");
			this.m_lblWidth.Name = "m_lblWidth";
			// 
			// m_numHeight
			// 
			resources.ApplyResources(this.m_numHeight, "m_numHeight");
			this.m_numHeight.DecimalPlaces = 1;
			this.m_numHeight.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numHeight.Maximum = new decimal(new int[] {
			500,
			0,
			0,
			0});
			this.m_numHeight.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numHeight.Name = "m_numHeight";
			this.m_numHeight.p_fValue = 1F;
			this.m_numHeight.p_sValue = "1.0";
			this.m_numHeight.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_numHeight.ValueChanged += new System.EventHandler(this.OnSizeChanged);
			// 
			// m_lblHeight
			// 
			resources.ApplyResources(this.m_lblHeight, "m_lblHeight");
			this.m_lblHeight.Name = "m_lblHeight";
			// 
			// m_pageImage
			// 
			resources.ApplyResources(this.m_pageImage, "m_pageImage");
			this.m_pageImage.Controls.Add(this.m_chTransparent);
			this.m_pageImage.Controls.Add(this.m_hlTransparent);
			this.m_pageImage.Controls.Add(this.m_colColor);
			this.m_pageImage.Controls.Add(this.m_hlTransparency);
			this.m_pageImage.Controls.Add(this.m_chTransparency);
			this.m_pageImage.Controls.Add(this.m_hlPath);
			this.m_pageImage.Controls.Add(this.m_tbPath);
			this.m_pageImage.Controls.Add(this.m_btnEdit);
			this.m_pageImage.Name = "m_pageImage";
			this.m_pageImage.UseVisualStyleBackColor = true;
			// 
			// m_chTransparent
			// 
			resources.ApplyResources(this.m_chTransparent, "m_chTransparent");
			this.m_chTransparent.Name = "m_chTransparent";
			this.m_chTransparent.UseVisualStyleBackColor = true;
			this.m_chTransparent.CheckedChanged += new System.EventHandler(this.OnChange_TransparencyLevel);
			// 
			// m_hlTransparent
			// 
			resources.ApplyResources(this.m_hlTransparent, "m_hlTransparent");
			this.m_hlTransparent.Name = "m_hlTransparent";
			this.m_hlTransparent.TabStop = false;
			// 
			// m_colColor
			// 
			resources.ApplyResources(this.m_colColor, "m_colColor");
			this.m_colColor.Name = "m_colColor";
			this.m_colColor.p_bColorChanged = false;
			this.m_colColor.p_colColor = System.Drawing.Color.White;
			this.m_colColor.p_cbxColorPicker.p_evColorChanged += new MelmeNia.Controls.ColorPicker.DColorChanged(this.OnChange_Transparent);
			// 
			// m_hlTransparency
			// 
			resources.ApplyResources(this.m_hlTransparency, "m_hlTransparency");
			this.m_hlTransparency.Name = "m_hlTransparency";
			this.m_hlTransparency.TabStop = false;
			// 
			// m_chTransparency
			// 
			resources.ApplyResources(this.m_chTransparency, "m_chTransparency");
			this.m_chTransparency.Name = "m_chTransparency";
			this.m_chTransparency.UseVisualStyleBackColor = true;
			this.m_chTransparency.CheckedChanged += new System.EventHandler(this.OnChange_TransparencyEnabled);
			// 
			// m_hlPath
			// 
			resources.ApplyResources(this.m_hlPath, "m_hlPath");
			this.m_hlPath.Name = "m_hlPath";
			this.m_hlPath.TabStop = false;
			// 
			// m_tbPath
			// 
			resources.ApplyResources(this.m_tbPath, "m_tbPath");
			this.m_tbPath.Name = "m_tbPath";
			this.m_tbPath.ReadOnly = true;
			// 
			// m_btnEdit
			// 
			resources.ApplyResources(this.m_btnEdit, "m_btnEdit");
			this.m_btnEdit.Name = "m_btnEdit";
			this.m_btnEdit.UseVisualStyleBackColor = true;
			this.m_btnEdit.Click += new System.EventHandler(this.OnEdit);
			// 
			// m_pageProperties3D
			// 
			resources.ApplyResources(this.m_pageProperties3D, "m_pageProperties3D");
			this.m_pageProperties3D.Controls.Add(this.m_pnDims);
			this.m_pageProperties3D.Controls.Add(this.m_pnObject);
			this.m_pageProperties3D.Name = "m_pageProperties3D";
			this.m_pageProperties3D.UseVisualStyleBackColor = true;
			// 
			// m_pnDims
			// 
			resources.ApplyResources(this.m_pnDims, "m_pnDims");
			this.m_pnDims.Controls.Add(this.m_hlAdvanced);
			this.m_pnDims.Controls.Add(this.m_btnAdvanced);
			this.m_pnDims.Controls.Add(this.m_hlDims);
			this.m_pnDims.Controls.Add(this.m_hlView);
			this.m_pnDims.Controls.Add(this.m_numDistance);
			this.m_pnDims.Controls.Add(this.m_lblOffset);
			this.m_pnDims.Controls.Add(this.m_numBaseHeight);
			this.m_pnDims.Controls.Add(this.m_lblDistance);
			this.m_pnDims.Controls.Add(this.m_pnSeparator);
			this.m_pnDims.Controls.Add(this.m_rdImageAsImage);
			this.m_pnDims.Controls.Add(this.m_rdImageAsObject);
			this.m_pnDims.Name = "m_pnDims";
			// 
			// m_hlAdvanced
			// 
			resources.ApplyResources(this.m_hlAdvanced, "m_hlAdvanced");
			this.m_hlAdvanced.Name = "m_hlAdvanced";
			this.m_hlAdvanced.TabStop = false;
			// 
			// m_btnAdvanced
			// 
			resources.ApplyResources(this.m_btnAdvanced, "m_btnAdvanced");
			this.m_btnAdvanced.Name = "m_btnAdvanced";
			this.m_btnAdvanced.Click += new System.EventHandler(this.OnAdvanced);
			// 
			// m_hlDims
			// 
			resources.ApplyResources(this.m_hlDims, "m_hlDims");
			this.m_hlDims.Name = "m_hlDims";
			this.m_hlDims.TabStop = false;
			// 
			// m_hlView
			// 
			resources.ApplyResources(this.m_hlView, "m_hlView");
			this.m_hlView.Name = "m_hlView";
			this.m_hlView.TabStop = false;
			// 
			// m_numDistance
			// 
			resources.ApplyResources(this.m_numDistance, "m_numDistance");
			this.m_numDistance.DecimalPlaces = 1;
			this.m_numDistance.Maximum = new decimal(new int[] {
			500,
			0,
			0,
			0});
			this.m_numDistance.Name = "m_numDistance";
			this.m_numDistance.p_fValue = 0F;
			this.m_numDistance.p_sValue = "0.0";
			// 
			// m_lblOffset
			// 
			resources.ApplyResources(this.m_lblOffset, "m_lblOffset");
			this.m_lblOffset.Name = "m_lblOffset";
			// 
			// m_numBaseHeight
			// 
			resources.ApplyResources(this.m_numBaseHeight, "m_numBaseHeight");
			this.m_numBaseHeight.DecimalPlaces = 1;
			this.m_numBaseHeight.Maximum = new decimal(new int[] {
			500,
			0,
			0,
			0});
			this.m_numBaseHeight.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_numBaseHeight.Name = "m_numBaseHeight";
			this.m_numBaseHeight.p_fValue = 50F;
			this.m_numBaseHeight.p_sValue = "50.0";
			this.m_numBaseHeight.Value = new decimal(new int[] {
			50,
			0,
			0,
			0});
			// 
			// m_lblDistance
			// 
			resources.ApplyResources(this.m_lblDistance, "m_lblDistance");
			this.m_lblDistance.Name = "m_lblDistance";
			// 
			// m_pnSeparator
			// 
			resources.ApplyResources(this.m_pnSeparator, "m_pnSeparator");
			this.m_pnSeparator.Name = "m_pnSeparator";
			// 
			// m_rdImageAsImage
			// 
			resources.ApplyResources(this.m_rdImageAsImage, "m_rdImageAsImage");
			this.m_rdImageAsImage.Name = "m_rdImageAsImage";
			this.m_rdImageAsImage.UseVisualStyleBackColor = true;
			this.m_rdImageAsImage.CheckedChanged += new System.EventHandler(this.OnChanged_3DView);
			// 
			// m_rdImageAsObject
			// 
			resources.ApplyResources(this.m_rdImageAsObject, "m_rdImageAsObject");
			this.m_rdImageAsObject.Name = "m_rdImageAsObject";
			this.m_rdImageAsObject.UseVisualStyleBackColor = true;
			this.m_rdImageAsObject.CheckedChanged += new System.EventHandler(this.OnChanged_3DView);
			// 
			// m_pnObject
			// 
			resources.ApplyResources(this.m_pnObject, "m_pnObject");
			this.m_pnObject.Controls.Add(this.m_btnReload);
			this.m_pnObject.Controls.Add(this.m_btnLoadObject);
			this.m_pnObject.Controls.Add(this.m_tbPathObject);
			this.m_pnObject.Controls.Add(this.m_hlObject);
			this.m_pnObject.Name = "m_pnObject";
			// 
			// m_btnReload
			// 
			resources.ApplyResources(this.m_btnReload, "m_btnReload");
			this.m_btnReload.ImageList = this.m_imageList;
			this.m_btnReload.Name = "m_btnReload";
			this.m_btnReload.UseVisualStyleBackColor = true;
			this.m_btnReload.Click += new System.EventHandler(this.OnReload);
			// 
			// m_imageList
			// 
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Magenta;
			this.m_imageList.Images.SetKeyName(0, "reload");
			// 
			// m_btnLoadObject
			// 
			resources.ApplyResources(this.m_btnLoadObject, "m_btnLoadObject");
			this.m_btnLoadObject.Name = "m_btnLoadObject";
			this.m_btnLoadObject.UseVisualStyleBackColor = true;
			this.m_btnLoadObject.Click += new System.EventHandler(this.OnLoadObject);
			// 
			// m_tbPathObject
			// 
			resources.ApplyResources(this.m_tbPathObject, "m_tbPathObject");
			this.m_tbPathObject.Name = "m_tbPathObject";
			this.m_tbPathObject.ReadOnly = true;
			// 
			// m_hlObject
			// 
			resources.ApplyResources(this.m_hlObject, "m_hlObject");
			this.m_hlObject.Name = "m_hlObject";
			this.m_hlObject.TabStop = false;
			// 
			// m_pageAdvanced
			// 
			resources.ApplyResources(this.m_pageAdvanced, "m_pageAdvanced");
			this.m_pageAdvanced.Controls.Add(this.m_pnAdvanced);
			this.m_pageAdvanced.Controls.Add(this.m_pnVisible3D);
			this.m_pageAdvanced.Name = "m_pageAdvanced";
			this.m_pageAdvanced.UseVisualStyleBackColor = true;
			// 
			// m_pnAdvanced
			// 
			resources.ApplyResources(this.m_pnAdvanced, "m_pnAdvanced");
			this.m_pnAdvanced.Controls.Add(this.m_chCheckTiles);
			this.m_pnAdvanced.Controls.Add(this.m_hlCheckTiles);
			this.m_pnAdvanced.Name = "m_pnAdvanced";
			// 
			// m_chCheckTiles
			// 
			resources.ApplyResources(this.m_chCheckTiles, "m_chCheckTiles");
			this.m_chCheckTiles.Name = "m_chCheckTiles";
			// 
			// m_hlCheckTiles
			// 
			resources.ApplyResources(this.m_hlCheckTiles, "m_hlCheckTiles");
			this.m_hlCheckTiles.Name = "m_hlCheckTiles";
			this.m_hlCheckTiles.TabStop = false;
			// 
			// m_pnVisible3D
			// 
			resources.ApplyResources(this.m_pnVisible3D, "m_pnVisible3D");
			this.m_pnVisible3D.Controls.Add(this.m_chVisible3D);
			this.m_pnVisible3D.Controls.Add(this.m_hlVisible3D);
			this.m_pnVisible3D.Name = "m_pnVisible3D";
			// 
			// m_chVisible3D
			// 
			resources.ApplyResources(this.m_chVisible3D, "m_chVisible3D");
			this.m_chVisible3D.Name = "m_chVisible3D";
			// 
			// m_hlVisible3D
			// 
			resources.ApplyResources(this.m_hlVisible3D, "m_hlVisible3D");
			this.m_hlVisible3D.Name = "m_hlVisible3D";
			this.m_hlVisible3D.TabStop = false;
			// 
			// m_oOutline
			// 
			resources.ApplyResources(this.m_oOutline, "m_oOutline");
			this.m_oOutline.Name = "m_oOutline";
			this.m_oOutline.p_bReadOnly = true;
			this.m_oOutline.p_bTransparentColorEnabled = false;
			this.m_oOutline.p_bVisible_Edges = true;
			this.m_oOutline.p_bVisible_Vertices = true;
			this.m_oOutline.p_bVisible_Dimensions = false;
			this.m_oOutline.p_colTransparentColor = System.Drawing.Color.Transparent;
			this.m_oOutline.p_nTransparencyLevel = 255;
			this.m_oOutline.p_bSmallVertices = true;
			// 
			// m_lblInfo
			// 
			resources.ApplyResources(this.m_lblInfo, "m_lblInfo");
			this.m_lblInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_lblInfo.Name = "m_lblInfo";
			// 
			// m_btnCopy
			// 
			resources.ApplyResources(this.m_btnCopy, "m_btnCopy");
			this.m_btnCopy.Name = "m_btnCopy";
			this.m_btnCopy.Click += new System.EventHandler(this.OnCopy);
			// 
			// LibraryItemForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_btnCopy);
			this.Controls.Add(this.m_lblInfo);
			this.Controls.Add(this.m_tabControl);
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_oOutline);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LibraryItemForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			this.m_tabControl.ResumeLayout(false);
			this.m_pageSettings.ResumeLayout(false);
			this.m_pnProducer.ResumeLayout(false);
			this.m_pnProducer.PerformLayout();
			this.m_pnWallFloor.ResumeLayout(false);
			this.m_pnTileInfo.ResumeLayout(false);
			this.m_pnImpact.ResumeLayout(false);
			this.m_pnImpact.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numPrice)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numArea)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numCurrentArea)).EndInit();
			this.m_pnSize.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_numWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeight)).EndInit();
			this.m_pageImage.ResumeLayout(false);
			this.m_pageImage.PerformLayout();
			this.m_pageProperties3D.ResumeLayout(false);
			this.m_pnDims.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_numDistance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numBaseHeight)).EndInit();
			this.m_pnObject.ResumeLayout(false);
			this.m_pnObject.PerformLayout();
			this.m_pageAdvanced.ResumeLayout(false);
			this.m_pnAdvanced.ResumeLayout(false);
			this.m_pnVisible3D.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
