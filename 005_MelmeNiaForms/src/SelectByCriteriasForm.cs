/*
 * Lets the user select objects on the selected layer of a room document by criteria: library item
 * path, border colour, position range on X and Y, size and rotation angle. On Load the form
 * collects the distinct library paths and border colours of the layer's live, untagged library
 * items into two sorted dictionaries. It builds a checkbox row for each entry in two
 * embedded-control list views, then restores the criteria last applied from static fields. Apply
 * tests each live, untagged library item against every active criterion, keeps only those that
 * pass all of them, and either replaces the layer selection or appends to it. Applied criteria are
 * written back to the static fields so the next dialog instance starts from them; Cancel and Clear
 * by themselves never touch those fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Components;
using MelmeNia.Resources;

namespace MelmeNia.Forms
{
	#region	Class SelectByCriteriasForm

	/// <summary>
	/// GUI okno/dialog pro:
	/// vyber objektu vrstvy podle kriterii
	/// </summary>
	public class SelectByCriteriasForm : BaseForm
	{
		#region	Variables

		//NECESSARY REPORT OBJECTS
		private CRoomDocument	m_oRoomDocument			= null;
		/// <summary>
		/// Receives the one-line result message built at the end of apply.
		/// </summary>
		private IStatusTextProvider	m_oStatusTextProvider	= null;
		
		// chosen names next time
		private static HashSet<string>		sm_setSelectedNames		= new HashSet<string>();
		/// <summary>
		/// Colours are stored as opaque colours built by Color.FromArgb(R, G, B), the same way the
		/// colour rows and the apply pass build them. Color equality also compares name and
		/// known-colour state, so a colour built any other way may not match.
		/// </summary>
		private static HashSet<Color>		sm_setSelectedColors	= new HashSet<Color>();
		private static bool					sm_bSizeWidthUse		= false;
		private static float				sm_fSizeWidthValue		= 0;
		private static float				sm_fSizeWidthTolerance	= 0;
		private static bool					sm_bSizeHeightUse		= false;
		private static float				sm_fSizeHeightValue		= 0;
		private static float				sm_fSizeHeightTolerance	= 0;
		private static bool					sm_bScaleWidthUse		= false;
		/// <summary>
		/// Scale values default to 1, while size and angle values default to 0, matching what the
		/// Clear button writes into the controls.
		/// </summary>
		private static float				sm_fScaleWidthValue		= 1;
		private static float				sm_fScaleWidthTolerance	= 0;
		private static bool					sm_bScaleHeightUse		= false;
		private static float				sm_fScaleHeightValue	= 1;
		private static float				sm_fScaleHeightTolerance = 0;
		private static bool					sm_bAngleUse			= false;
		/// <summary>
		/// Holds the preset angle of the checked radio button as GetAnglevalue returns it, with 0
		/// meaning the user-entered angle; sm_fAngleValue holds the numeric field itself.
		/// </summary>
		private static int					sm_iAngleValue			= 0;
		private static float				sm_fAngleValue			= 0;
		private static float				sm_fAngleTolerance		= 0;
		/// <summary>
		/// True restores the intersect radio button, false the append one.
		/// </summary>
		private static bool					sm_bStateAnd			= true;

		// layer type is tiles
		bool						m_bIsTilesLayer		= false;

		// library items
		SortedDictionary<string,Item>		m_dictLibItems		= new SortedDictionary<string, Item>();		// temporary items for names checkboxes

		// object colors
		SortedDictionary<int,Item2>			m_dictObjectsColors	= new SortedDictionary<int, Item2>();		// temporary items for colors checkboxes

		#endregion

		#region	Construction, destruction
		/// <summary>
		/// Konstruktor
		/// </summary>
		public SelectByCriteriasForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Events (GUI)
			//
			// base events (interface "ICanCreateGUI")
			base.p_evOnEscapeHandler += new EventHandler(On_Escape);
		}
		/// <summary>
		/// Konstruktor
		/// </summary>
		public SelectByCriteriasForm(CRoomDocument i_oRoomDocument
									,IStatusTextProvider i_oStatusTextProvider) : this()
		{
			// Chained to the parameterless constructor so the controls exist first. The document
			// must be set before Load, because every fill method and apply read its selected
			// drawing's selected layer.
			m_oRoomDocument			= i_oRoomDocument;	
			m_oStatusTextProvider	= i_oStatusTextProvider;
		}
		#endregion

		#region	Overrides
		/// <summary>
		/// HtmlHelp topic pro tuto formu
		/// </summary>
		protected override string GetHelpPage() { return "#SelectByCriterias"; }
		#endregion

		#region	Events
		//BUTTON SET
		/// <summary>
		/// Event methods for Buttons
		/// </summary>
		private void On_Button_Apply(object sender, EventArgs e)
		{
			//vse
			if(m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer == null)	return;
			//ziskat kriteria
			if(!AreSetCriterias())
			{
				// With nothing checked, apply would select nothing, so it returns here and the
				// dialog stays open for the user to choose criteria.
				MessageBox.Show(ResourceManagerEx.GetString("Message.SelectByCrit.NoCrit")
					,ResourceManagerEx.GetString("Message.SelectByCrit.TitleInfo")
					,MessageBoxButtons.OK
					,MessageBoxIcon.Exclamation);
				return;
			}

			// Built from the checkbox rows rather than the static sets, so these reflect what is
			// checked right now.
			HashSet<string>			setSelectedNames	= new HashSet<string>();
			HashSet<Color>			setSelectedColors	= new HashSet<Color>();
			//names and colors
			foreach(Item item in m_dictLibItems.Values)	if(item.m_chkObjectCriteria.Checked)	setSelectedNames.Add(item.m_sItemPath);
			foreach(Item2 item in m_dictObjectsColors.Values)if(item.m_chkObjectCriteria.Checked)	setSelectedColors.Add(item.m_color);
			//size
			PointF					ptOrigin		= m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing.p_ptOrigin;
			// Position ranges are value ± tolerance, multiplied by 10 and rounded to one decimal.
			// For value 5 and tolerance 0.5 the range is 45.0 to 55.0, compared with the item's
			// bounds measured from the drawing origin.
			double					fSizeWidthMin	= System.Math.Round((m_numSizeWidthValue.p_fValue - m_numSizeWidthTolerance.p_fValue) * 10F, 1);
			double					fSizeWidthMax	= System.Math.Round((m_numSizeWidthValue.p_fValue + m_numSizeWidthTolerance.p_fValue) * 10F, 1);
			double					fSizeHeightMin	= System.Math.Round((m_numSizeHeightValue.p_fValue - m_numSizeHeightTolerance.p_fValue) * 10F, 1);
			double					fSizeHeightMax	= System.Math.Round((m_numSizeHeightValue.p_fValue + m_numSizeHeightTolerance.p_fValue) * 10F, 1);
			//scale
			double					fScaleWidthMin	= System.Math.Round((m_numScaleWidthValue.p_fValue - m_numScaleWidthTolerance.p_fValue) * 10F, 0);
			// Size ranges use the same scaling but round to whole numbers and are compared with
			// the item's rounded p_szSize. Value 1.0 with tolerance 0.1 gives 9 to 11, so a width
			// of 10 passes and 12 fails.
			double					fScaleWidthMax	= System.Math.Round((m_numScaleWidthValue.p_fValue + m_numScaleWidthTolerance.p_fValue) * 10F, 0);
			double					fScaleHeightMin	= System.Math.Round((m_numScaleHeightValue.p_fValue - m_numScaleHeightTolerance.p_fValue) * 10F, 0);
			double					fScaleHeightMax	= System.Math.Round((m_numScaleHeightValue.p_fValue + m_numScaleHeightTolerance.p_fValue) * 10F, 0);
			//angle
			double					fAngleMin		= System.Math.Round((m_numAngleValue.p_fValue - m_numAngleTolerance.p_fValue), 1);
			// Angle ranges are not scaled, only rounded to one decimal. Value 45 with tolerance 2
			// gives 43.0 to 47.0 against the item's rounded p_fRotAngle.
			double					fAngleMax		= System.Math.Round((m_numAngleValue.p_fValue + m_numAngleTolerance.p_fValue), 1);

			SizeF					szObjectSize;
			// Each active criterion puts an item into M when it passes and into M_ when it fails,
			// so an item in both sets failed at least one criterion. The result is M minus M_,
			// which makes active criteria combine as AND, while the checked names, or the checked
			// colours, within one criterion act as OR.
			HashSet<CDrawObjBase>	M				= new HashSet<CDrawObjBase>();//tvorit
			HashSet<CDrawObjBase>	M_				= new HashSet<CDrawObjBase>();//nepouzivat
																				  //pruchod objekty
			foreach(CDrawObjBase oDrawObjBase in m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer.p_liObjects)
			{
				// Only library items take part; other object kinds, deleted items and items with a
				// tag are never tested and so never selected.
				CDrawObjLibraryItem oLibItem = oDrawObjBase as CDrawObjLibraryItem;
				if(oLibItem != null && !oLibItem.p_bDeleted && oLibItem.p_sTag == null)	//levy prvni if better performance
				{															//nepouzivat smazane
                    //name
                    if (setSelectedNames.Count > 0)
					{
						if(setSelectedNames.Contains(oLibItem.p_oLibraryItem.p_sItemPath)) {	M.Add(oDrawObjBase);}
						else															{	M_.Add(oDrawObjBase);}
					}
					//color
					if(setSelectedColors.Count > 0)
					{
						// Alpha is dropped so the lookup matches the opaque colours stored in the
						// colour rows and in sm_setSelectedColors.
						Color color = Color.FromArgb(oLibItem.p_colBorderColor.R, oLibItem.p_colBorderColor.G, oLibItem.p_colBorderColor.B);
						if(setSelectedColors.Contains(color))	{	M.Add(oDrawObjBase);}
						else								{	M_.Add(oDrawObjBase);}
					}
					//size, scale
					RectangleF rectBounds = oLibItem.p_pathOutline.GetBounds();
					double fLeft, fRight;//cache
					// The item passes when its rounded horizontal extent overlaps the range: the
					// range start lies inside it, the range end lies inside it, or the item lies
					// wholly inside the range. With range 45..55, an item from 40 to 50 passes by
					// the first clause and one from 60 to 70 fails all three.
					if(m_chkSizeWidthUse.Checked)//rozmer X [POS-RT]w cm round 1 
					{
						fLeft = System.Math.Round(rectBounds.Left - ptOrigin.X, 1);
						fRight = System.Math.Round(rectBounds.Right - ptOrigin.X, 1);
// ReSharper disable CompareOfFloatsByEqualityOperator					
						if(fLeft <= fSizeWidthMin  && fSizeWidthMin  <=  fRight
						|| fLeft <= fSizeWidthMax  && fSizeWidthMax  <= fRight
						|| fLeft >= fSizeWidthMin  && fRight <= fSizeWidthMax) M.Add(oDrawObjBase);
						else M_.Add(oDrawObjBase);
// ReSharper restore CompareOfFloatsByEqualityOperator					
					}
// ReSharper disable CompareOfFloatsByEqualityOperator					
					double fTop, fBottom;
					if(m_chkSizeHeightUse.Checked)//rozmer Y [POS-TB]  //(Y+ nahoru)
					{
						// Y grows upward from the origin, so fTop (origin minus the smaller Top)
						// is the larger value and fBottom the smaller. The three clauses below are
						// the same overlap test as for width, with the bounds' roles swapped.
						fTop	= System.Math.Round(ptOrigin.Y - rectBounds.Top, 1);
						fBottom = System.Math.Round(ptOrigin.Y - rectBounds.Bottom, 1);						
                        if (fTop >= fSizeHeightMin && fBottom <= fSizeHeightMin
						|| fTop >= fSizeHeightMax  && fBottom <= fSizeHeightMax
                        || fTop <= fSizeHeightMax  && fBottom >= fSizeHeightMin) M.Add(oDrawObjBase);
						else M_.Add(oDrawObjBase);
					}
// ReSharper restore CompareOfFloatsByEqualityOperator					
					if(m_chkScaleWidthUse.Checked)//zmena rozmerovi X 
					{
						szObjectSize	= oLibItem.p_szSize;
						// Math.Round with no mode rounds halves to even, so a width of 10.5 counts
						// as 10 and 11.5 as 12.
						double fWidth	= System.Math.Round(szObjectSize.Width, 0);
						if(fScaleWidthMin <= fWidth && fWidth <= fScaleWidthMax)	M.Add(oDrawObjBase);
						else M_.Add(oDrawObjBase);
					}
					if(m_chkScaleHeightUse.Checked)//Y
					{
						szObjectSize	= oLibItem.p_szSize;
						double fHeight = System.Math.Round(szObjectSize.Height, 0);
						if (fScaleHeightMin <= fHeight && fHeight <= fScaleHeightMax) M.Add(oDrawObjBase);
						else M_.Add(oDrawObjBase);
					}
					//rotation angle
					if(m_chkRotationAngleUse.Checked)
					{
						// Compared as stored, with no wrapping, so an item at 350 degrees does not
						// match a range of -10 to -5.
						double fAngle=System.Math.Round(oLibItem.p_fRotAngle, 1);
						if (fAngleMin <= fAngle && fAngle <= fAngleMax) M.Add(oDrawObjBase);
						else M_.Add(oDrawObjBase);
					}
				} //endif! LibItem not deleted etc
			} //next pDrawObjBase

			//zpracovani VYjimek
			HashSet<CDrawObjBase> R	= new HashSet<CDrawObjBase>();//vysledek
			// R keeps the items that passed at least one active criterion and failed none.
			foreach(CDrawObjBase value in M)
			{	
				if(!M_.Contains(value))	R.Add(value);
			}

			List<CDrawObjBase> oSelection;
			// Intersect replaces the layer selection with R. Append keeps the previous selection
			// first and adds only the items of R not already in it, so no object is listed twice.
			if(m_radioSelectionIntersect.Checked)
			{
				oSelection = new List<CDrawObjBase>(R);
			}
			else//append to previous selection
			{
				HashSet<CDrawObjBase> oPreviousSelection = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer.p_setSelectedObjects;
				oSelection = new List<CDrawObjBase>(oPreviousSelection);
				foreach(CDrawObjBase pDrawObjBase in R)
				{
					if(!oPreviousSelection.Contains(pDrawObjBase))
					{
						oSelection.Add(pDrawObjBase);
					}
				}
			}
			//vybrat
			m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer.Select(oSelection);

			// Criteria are saved only here, after a successful apply, so cancelling leaves the
			// previously saved criteria for the next opening.
			this.GetCriterias();

			// inform about selection
			string strMsg = string.Empty;
			if(R.Count > 0)
			{
				// The resource key is composed from the layer kind and the license type, and the
				// count of R is formatted into it. In append mode the final selection can be
				// larger than this count.
				strMsg = string.Format(ResourceManagerEx.GetString((m_bIsTilesLayer ? "Message.SelTilesByCrit." : "Message.SelObjectsByCrit.")+(
					RegistrationManager.sp_eLicenseType == RegistrationManager.ELicenseType.eProfessional
					? "Tile" : "Object")),R.Count);
			}
			else
			{
				strMsg = ResourceManagerEx.GetString(m_bIsTilesLayer ? "Message.SelTilesByCrit.NoFound" : "Message.SelObjectsByCrit.NoFound");
			}
			m_oStatusTextProvider.SetStatusText(strMsg);	

			// Only this path closes with OK; the early returns above leave the dialog open with
			// its result unset.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}	
		/// <summary>
		/// Shared by the Cancel button and the base form's escape event. It closes without calling
		/// GetCriterias, so nothing changed since the last apply is remembered.
		/// </summary>
		private void On_Escape(object sender, EventArgs e)					{	this.DialogResult = DialogResult.Cancel;	Close();		}
		/// <summary>
		/// Resets only the controls to their defaults: scale values 1, the others 0, and the user
		/// angle radio. The static saved criteria change only if apply runs afterwards, and the
		/// intersect/append choice is left as it is.
		/// </summary>
		private void On_Button_Clear(object sender, EventArgs e)
		{
			foreach(Item item in m_dictLibItems.Values)				item.m_chkObjectCriteria.Checked	= false;
			foreach(Item2 item in m_dictObjectsColors.Values)	item.m_chkObjectCriteria.Checked	= false;
			m_chkSizeWidthUse.Checked		= false;
			m_numSizeWidthValue.p_fValue	= 0;
			m_numSizeWidthTolerance.p_fValue= 0;	
			m_chkSizeHeightUse.Checked		= false;
			m_numSizeHeightValue.p_fValue	=0;
			m_numSizeHeightTolerance.p_fValue=0;
			m_chkScaleWidthUse.Checked		= false;
			m_numScaleWidthValue.p_fValue	=1;
			m_numScaleWidthTolerance.p_fValue=0;	
			m_chkScaleHeightUse.Checked		= false;
			m_numScaleHeightValue.p_fValue	=1;
			m_numScaleHeightTolerance.p_fValue=0;
			m_chkRotationAngleUse.Checked	= false;
			// Checking the user radio may run On_Radio_AngleType, which already zeroes the angle
			// fields; the two lines below make sure they are zero either way.
			m_radioAngleUser.Checked		= true;
			m_numAngleValue.p_fValue		= 0;
			m_numAngleTolerance.p_fValue	= 0;
		}

		//GUI FILL
		/// <summary>
		/// Event methods for form
		/// </summary>
		private void On_Form_Load(object sender, EventArgs e)
		{
			// Order matters: each dictionary must be filled before its rows are built, and the
			// rows create the checkboxes that SetCriterias, reached through On_Form_OnLayerType,
			// then checks. GetLibraryItemsCount also decides m_bIsTilesLayer, which the tooltips
			// and headers read.
			this.GetLibraryItemsCount();
			this.FillListLibraryItems();
			this.FillListViewColor();
			this.FillListLibraryItemsColor();
			this.On_Form_OnLayerType(sender, e);
		}
		private void On_Form_OnLayerType(object sender, EventArgs e)
		{
			// Runs each enable handler once so the numeric fields match their checkboxes before
			// the restore. SetCriterias then changes the checkboxes, whose CheckedChanged events
			// run the same handlers again.
			this.On_Check_SizeWidthUse(sender, e);
			this.On_Check_SizeHeightUse(sender, e);
			this.On_Check_ScaleWidthUse(sender, e);
			this.On_Check_ScaleHeightUse(sender, e);
			this.On_Check_AngleUse(sender, e);

			this.SetCriterias();
			// The layer kind only changes the first header's text; the colour header is the same
			// in both branches.
			if(m_bIsTilesLayer)
			{
				headerLine1.p_sHeaderText	= ResourceManagerEx.GetString("Label.SelByCrit.Tiles");
				headerLine5.p_sHeaderText	= ResourceManagerEx.GetString("Label.SelByCrit.Color");
				return;
			}
			headerLine1.p_sHeaderText	= ResourceManagerEx.GetString("Label.SelByCrit.Objects");
			headerLine5.p_sHeaderText	= ResourceManagerEx.GetString("Label.SelByCrit.Color");
		}

		/// <summary>
		/// Keep the both widths (X and W) in the equal state (disabled or not disabled)
		/// </summary>
		private void On_Check_SizeWidthUse(object sender, EventArgs e)
		{
			m_numSizeWidthValue.Enabled	= m_chkSizeWidthUse.Checked;
			m_numSizeWidthTolerance.Enabled= m_chkSizeWidthUse.Checked;
		}
		/// <summary>
		/// Keep the both heights (Y and H) in the equal state (disabled or not disabled)
		/// </summary>
		private void On_Check_SizeHeightUse(object sender, EventArgs e)
		{
			m_numSizeHeightValue.Enabled	= m_chkSizeHeightUse.Checked;
			m_numSizeHeightTolerance.Enabled = m_chkSizeHeightUse.Checked;
		}
		private void On_Check_ScaleWidthUse(object sender, EventArgs e)
		{
			m_numScaleWidthValue.Enabled		= m_chkScaleWidthUse.Checked;
			m_numScaleWidthTolerance.Enabled	= m_chkScaleWidthUse.Checked;
		}
		private void On_Check_ScaleHeightUse(object sender, EventArgs e)
		{
			m_numScaleHeightValue.Enabled		= m_chkScaleHeightUse.Checked;
			m_numScaleHeightTolerance.Enabled	= m_chkScaleHeightUse.Checked;
		}
		/// <summary>
		/// Keep the both checkbox and low part of form in the equal state (disabled or not disabled)(1,2)
		/// </summary>
		private void On_Check_AngleUse(object sender, EventArgs e)
		{
			// The angle value and tolerance are editable only when rotation is used and the user
			// radio is chosen. A preset radio fills them with a fixed angle and zero tolerance, so
			// they stay read-only.
			m_numAngleValue.Enabled				= m_chkRotationAngleUse.Checked ? m_radioAngleUser.Checked : false;
			m_numAngleTolerance.Enabled			= m_chkRotationAngleUse.Checked && m_radioAngleUser.Checked;

			// All angle radios follow the rotation checkbox alone.
			m_radioAngleUser.Enabled			= m_chkRotationAngleUse.Checked;		
			m_radioAngle45.Enabled				= m_chkRotationAngleUse.Checked;
			m_radioAngle90.Enabled				= m_chkRotationAngleUse.Checked;
			m_radioAngle135.Enabled				= m_chkRotationAngleUse.Checked;
			m_radioAngle180.Enabled				= m_chkRotationAngleUse.Checked;
			m_radioAngle_45.Enabled				= m_chkRotationAngleUse.Checked;
			m_radioAngle_90.Enabled				= m_chkRotationAngleUse.Checked;
			m_radioAngle_135.Enabled			= m_chkRotationAngleUse.Checked;
		}
		/// <summary>
		/// Keep the both angle fields (nummeric and checkbox) and radio buttons in the equal state (disabled or not disabled)(2,2)
		/// </summary>		
		private void On_Radio_AngleType(object sender, EventArgs e)
		{
			// Every angle radio's CheckedChanged event lands here, including the one being
			// unchecked, so the method reads which radio is checked now rather than the sender.
			// Choosing the user radio zeroes both fields; a preset writes its angle, for example
			// -45 for m_radioAngle_45, with tolerance 0.
			if(m_radioAngleUser.Checked == true)
			{
				m_numAngleValue.p_fValue	= 0F;
				m_numAngleTolerance.p_fValue= 0F;
			}
			else
			{
				if(m_radioAngle45.Checked == true)
				{
					m_numAngleValue.p_fValue	= 45F;
					m_numAngleTolerance.p_fValue= 0F;
				}
				else
					if(m_radioAngle90.Checked == true)
				{
					m_numAngleValue.p_fValue= 90F;
					m_numAngleTolerance.p_fValue	= 0F;
				}
				else
					if(m_radioAngle135.Checked == true)
				{
					m_numAngleValue.p_fValue	= 135F;
					m_numAngleTolerance.p_fValue= 0F;
				}
				else
					if(m_radioAngle180.Checked == true)
				{
					m_numAngleValue.p_fValue	= 180F;
					m_numAngleTolerance.p_fValue= 0F;
				}
				else
					if(m_radioAngle_45.Checked == true)
				{
					m_numAngleValue.p_fValue	= -45F;
					m_numAngleTolerance.p_fValue= 0F;
				}
				else
					if(m_radioAngle_90.Checked == true)
				{
					m_numAngleValue.p_fValue	= -90F;
					m_numAngleTolerance.p_fValue= 0F;
				}
				else
					if(m_radioAngle_135.Checked == true)
				{
					m_numAngleValue.p_fValue	= -135F;
					m_numAngleTolerance.p_fValue= 0F;
				}
			}
			//set angle state
			On_Check_AngleUse(sender, e);
		}
		#endregion

		#region	Methods

		//get library names (all registered+existing files)
		private void GetLibraryItemsCount()
		{
			// Fills m_dictLibItems with one entry per distinct library path on the selected layer
			// and sets m_bIsTilesLayer. A missing layer, or one that is neither a tiles nor an
			// objects layer, leaves the dictionary empty.
			CDrawingLayer oLayer = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer;
			if(oLayer == null) return;
			
			string strFolderPath	= string.Empty;
			string strLibDefaultPath	= string.Empty;

			//for preview images
			if(m_oRoomDocument.IsTilesLayer(oLayer))
			{
				m_bIsTilesLayer		= true;	// pripadne uz nastaveno	

				//filesystem
				strFolderPath		= sm_oAppSettings.p_sFolder_LibraryTiles;
				// The default folder is the text searched for inside stored paths; strFolderPath
				// is the folder currently configured that replaces it.
				strLibDefaultPath	= CAppSettings.def_sRelativeFolder_LibraryTiles;		// vzdy jako konstanta v ini souboru
			}
			else if(m_oRoomDocument.IsObjectsLayer(oLayer))
			{
				m_bIsTilesLayer		= false;	// pripadne uz nastaveno

				//filesystem
				strFolderPath		= sm_oAppSettings.p_sFolder_LibraryObjects;
				strLibDefaultPath	= CAppSettings.def_sRelativeFolder_LibraryObjects;		// vzdy jako konstanta v ini souboru
			}
			else
			{
				return;
			}
			//for each file object in registry
			foreach(CDrawObjBase oDrawObjBase in oLayer.p_liObjects)
			{												//nepouzivat smazane
				CDrawObjLibraryItem oLibItem = oDrawObjBase as CDrawObjLibraryItem;
				if(oLibItem != null && !oLibItem.p_bDeleted && oLibItem.p_sTag == null)	//levy prvni if better performance
				{
                    // This unmodified path is the dictionary key and what apply compares with
                    // p_sItemPath, so it must stay as stored; only sPathf is rewritten for loading
                    // the file.
                    string sPath = oLibItem.p_oLibraryItem.p_sItemPath;//klic je relativni cesta k souboru
					//pridat, pokud jeste neni pridana
					if(!m_dictLibItems.ContainsKey(sPath))
					{
						// Any failure while loading or scaling is logged and the path gets no
						// entry, so it has no row and cannot be chosen by name.
						try
						{
							//cesta k souboru MUSI byt prevedena na cestu s AKTUALNIM root adresarem aplikace
							string sPathf				= sPath.Replace(strLibDefaultPath, strFolderPath);
							Item Item							= new Item();

							//INFO ...GDI+ plus returns a generic error if the image file does not exist, so I need the exists check....
							Image image			= File.Exists(sPathf) == true
												? Image.FromFile(sPathf.Replace('\\', Path.DirectorySeparatorChar))
												: ResourceManagerEx.GetBitmap(ResourceManagerEx.RESNAME_UNKNOWNFILE);	// default image if not exist an item

							bool bTransparentColorEnabled	= oLibItem.p_oLibraryItem.p_bTransparentColorEnabled == false;
							bool bIsItemType				= oLibItem.p_oLibraryItem.p_eItemType			== CLibraryItem.EItemType.eTile;
                                
							Bitmap bitmapPreview = CoreUtils.ScaleBitmapToCenteredSquare(  image			//ORIGINAL BITMAP
                                                            , 64										//SQUARE !!! INTO SQUARE 64x64
                                                            , bTransparentColorEnabled
                                                            , bIsItemType);

							// The loaded image is disposed once the preview has been produced from
							// it; only the preview is kept in the Item.
							image.Dispose();
							// Comparing ToArgb values rather than Color objects treats any colour
							// with the same ARGB as Color.Transparent as "no transparent colour",
							// whatever its name.
							if(oLibItem.p_oLibraryItem.p_colTransparentColor.ToArgb() != Color.Transparent.ToArgb())
							{
								bitmapPreview.MakeTransparent(oLibItem.p_oLibraryItem.p_colTransparentColor);
							}	
							Item.m_sItemPath			= sPath;	//klic je relativni cesta k souboru
							Item.m_sItemPathFriendly	= sPathf;					//friend cesta
							Item.m_bitmap				= bitmapPreview;

							this.m_dictLibItems[sPath]	= Item;
						}
						catch(Exception err) { LogEx.Log(err.ToString()); }
					}//endif dictionary does not contain sKey
				} //endif! LibItem not deleted etc
			} //next pDrawObjBase
		}//endprocedure

		/// <summary>
		/// Vytvoreni dostatecneho mnozstvi radku pro checkobxy pro file objects
		/// </summary>
		private void FillListLibraryItems()
		{
			//Listview
			m_lvShapes.Items.Clear();
			// BeginUpdate and EndUpdate enclose the whole loop so the list is not redrawn for each
			// added row.
			m_lvShapes.BeginUpdate();	

			// iRow pairs each embedded panel with the empty row just added, so row order follows
			// the dictionary's sorted paths.
			int iRow = 0;
			foreach(Item item in this.m_dictLibItems.Values)
			{
				m_lvShapes.Items.Add("");//tabulator list control

				//create checkbox
				item.m_chkObjectCriteria= new CheckBox();
				item.m_chkObjectCriteria.Dock	= DockStyle.Fill;
				Panel paddingCheck	= new Panel();
				// The panel is 30 pixels wide: 14 pixels of left padding plus 16 for the checkbox.
				paddingCheck.Width	= 14+16;
				paddingCheck.DockPadding.Left	= 14;//padding left
				paddingCheck.Dock	= DockStyle.Left;	
				paddingCheck.Controls.Add(item.m_chkObjectCriteria);	
								
				//create picture
				PictureBox pbox		= new PictureBox();
				pbox.SizeMode		= PictureBoxSizeMode.CenterImage;
				pbox.Image			= item.m_bitmap;
				pbox.Dock			= DockStyle.Fill;					

				//create tooltip
				ToolTip toolTip					= new ToolTip();
				string strPath = string.Empty;
				// The tooltip shows the rewritten file path passed through the settings'
				// friendly-path helper for the current layer kind.
				if (this.m_bIsTilesLayer)	strPath = sm_oAppSettings.GetFriendlyPath_Tiles(item.m_sItemPathFriendly);
				else						strPath = sm_oAppSettings.GetFriendlyPath_Objects(item.m_sItemPathFriendly);
				toolTip.SetToolTip(pbox, strPath);
								 
				//append controls
				Panel pboxChk					= new Panel();
				pboxChk.Controls.Add(pbox);
				pboxChk.Controls.Add(paddingCheck);//pool for checkbox
 
				//Listview
				m_lvShapes.AddEmbeddedControl(pboxChk, 0, iRow);
				iRow++;					
			} //next deserialized file item
			m_lvShapes.EndUpdate();
		}

		private void FillListViewColor()
		{
			CDrawObjLibraryItem oLibItem=null;
			// Collects each distinct opaque border colour of the live, untagged library items.
			// Colours are keyed by their ARGB integer, so colours that differ only in alpha share
			// one row, and rows are sorted by that integer.
			CDrawingLayer oLayer = m_oRoomDocument.p_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer;
			if(oLayer == null) return;
			foreach(CDrawObjBase oDrawObjBase in oLayer.p_liObjects)
			{
				CDrawObjLibraryItem oTmpLibItem = oDrawObjBase as CDrawObjLibraryItem;
				if(oTmpLibItem == null) continue;

				oLibItem=oTmpLibItem;
				if(oLibItem != null && !oLibItem.p_bDeleted && oLibItem.p_sTag == null)	//levy prvni if better performance
				{														//nepouzivat smazane
																		//radek dictionary ukazuje do RAM zaznamu, obsahuje docasny checkbox hodnotu
					Color color=Color.FromArgb(oLibItem.p_colBorderColor.R,oLibItem.p_colBorderColor.G,oLibItem.p_colBorderColor.B);
					int colorInt=color.ToArgb();
					if(!m_dictObjectsColors.ContainsKey(colorInt))
					{
						Item2 item2=new Item2();
						item2.m_color=color;
						m_dictObjectsColors[colorInt] = item2;
					}//endif dictionary does not contain sKey
				} //endif! LibItem not deleted etc
			} //next pDrawObjBase
		}

		//fill listview colors
		private void FillListLibraryItemsColor()
		{
			//Listview
			m_lvShapesTEST2.Items.Clear();
			m_lvShapesTEST2.BeginUpdate();	

			int iRow = 0;
			foreach(Item2 item2 in this.m_dictObjectsColors.Values)
			{
				m_lvShapesTEST2.Items.Add("");//tabulator list control

				//create checkbox
				item2.m_chkObjectCriteria		= new CheckBox();
				item2.m_chkObjectCriteria.Dock	= DockStyle.Fill;

				Panel paddingCheck				= new Panel();
				paddingCheck.Width				= 30;
				paddingCheck.DockPadding.Left	= 14;//padding left
				paddingCheck.Dock				= DockStyle.Left;	
				paddingCheck.Controls.Add(item2.m_chkObjectCriteria);	
								
				//create color panel
				Panel pBoxColor					= new Panel();
				// The row shows the colour as a filled panel instead of an image.
				pBoxColor.BackColor				= item2.m_color;
				pBoxColor.Dock					= DockStyle.Fill;					
				Panel padding					= new Panel();
				// The chained assignments set left and right padding to 20 and top and bottom to
				// 6, framing the swatch in white.
				padding.DockPadding.Left		= 
				padding.DockPadding.Right		= 20;
				padding.DockPadding.Top			= 
				padding.DockPadding.Bottom		= 6;
				padding.BackColor				= Color.White;
				padding.Controls.Add(pBoxColor);
				padding.Dock					= DockStyle.Fill;
				//append controls
				Panel pboxChk					= new Panel();
				pboxChk.Controls.Add(padding);
				pboxChk.Controls.Add(paddingCheck);//pool for checkbox
 
				//Listview
				m_lvShapesTEST2.AddEmbeddedControl(pboxChk, 0, iRow);
				iRow++;					
			} 
			m_lvShapesTEST2.EndUpdate();
		}

		/// <summary>
		/// Apply the stored criterias (from GetCriterias) to the controls
		/// </summary>
		private void SetCriterias()
		{
			//checkboxy names
			Item tmpItem;
			// Only checks boxes and never unchecks them, which is enough because the checkboxes
			// were just created unchecked. Saved names or colours absent from this layer have no
			// row and are dropped at the next apply.
			foreach(Item item in m_dictLibItems.Values)
			{
				tmpItem = item;
				if(sm_setSelectedNames.Contains(tmpItem.m_sItemPath))	tmpItem.m_chkObjectCriteria.Checked				= true;
			}
			//checkboxy colors
			foreach(Item2 item2 in m_dictObjectsColors.Values)
			{
				if(sm_setSelectedColors.Contains(item2.m_color))	item2.m_chkObjectCriteria.Checked				= true;
			}
			//size
			m_chkSizeWidthUse.Checked			= sm_bSizeWidthUse;
			m_numSizeWidthValue.p_fValue		= sm_fSizeWidthValue;
			m_numSizeWidthTolerance.p_fValue	= sm_fSizeWidthTolerance;	
			m_chkSizeHeightUse.Checked			= sm_bSizeHeightUse;
			m_numSizeHeightValue.p_fValue		= sm_fSizeHeightValue;
			m_numSizeHeightTolerance.p_fValue	= sm_fSizeHeightTolerance;
            //scale
            m_chkScaleWidthUse.Checked          = sm_bScaleWidthUse;
			m_numScaleWidthValue.p_fValue		= sm_fScaleWidthValue;
			m_numScaleWidthTolerance.p_fValue	= sm_fScaleWidthTolerance;	
			m_chkScaleHeightUse.Checked			= sm_bScaleHeightUse;
			m_numScaleHeightValue.p_fValue		= sm_fScaleHeightValue;
			m_numScaleHeightTolerance.p_fValue	= sm_fScaleHeightTolerance;

			//angle, radio
			m_chkRotationAngleUse.Checked	= sm_bAngleUse;	
			// The radio is set before the numeric fields because checking a radio runs
			// On_Radio_AngleType, which overwrites those fields; writing them afterwards restores
			// the saved values.
			this.SetAnglevalue(sm_iAngleValue);
			m_numAngleValue.p_fValue			= sm_fAngleValue;
			m_numAngleTolerance.p_fValue		= sm_fAngleTolerance;	

			//append, intersect
			m_radioSelectionIntersect.Checked	= sm_bStateAnd;
			// Both radios are set explicitly so the saved choice holds whichever one the designer
			// checked.
			m_radioSelectionAppend.Checked		= !sm_bStateAnd;
		}		

		/// <summary>
		/// Get back values for SetCriterias
		/// </summary>
		private void GetCriterias()
		{
			//checkboxy
			sm_setSelectedNames.Clear();
			Item tmpItem;
			foreach(Item item in m_dictLibItems.Values)
			{
				tmpItem = item;
				if(tmpItem.m_chkObjectCriteria.Checked)	sm_setSelectedNames.Add(tmpItem.m_sItemPath);
			}			
			//color checkboxes
			sm_setSelectedColors.Clear();
			foreach(Item2 item2 in this.m_dictObjectsColors.Values)
			{
				if(item2.m_chkObjectCriteria.Checked)	sm_setSelectedColors.Add(item2.m_color);
			}	
			//size
			sm_bSizeWidthUse		= m_chkSizeWidthUse.Checked;
			sm_fSizeWidthValue		= m_numSizeWidthValue.p_fValue;
			sm_fSizeWidthTolerance	= m_numSizeWidthTolerance.p_fValue;
			sm_bSizeHeightUse		= m_chkSizeHeightUse.Checked;
			sm_fSizeHeightValue		= m_numSizeHeightValue.p_fValue;
			sm_fSizeHeightTolerance	= m_numSizeHeightTolerance.p_fValue;
            //scale
            sm_bScaleWidthUse		= m_chkScaleWidthUse.Checked;
			sm_fScaleWidthValue		= m_numScaleWidthValue.p_fValue;
			sm_fScaleWidthTolerance	= m_numScaleWidthTolerance.p_fValue;	
			sm_bScaleHeightUse		= m_chkScaleHeightUse.Checked;
			sm_fScaleHeightValue	= m_numScaleHeightValue.p_fValue;
			sm_fScaleHeightTolerance= m_numScaleHeightTolerance.p_fValue;

			//angle
			sm_bAngleUse			= m_chkRotationAngleUse.Checked;	
			// The preset radio is stored as a number so SetAnglevalue can check the same radio
			// next time.
			sm_iAngleValue			= this.GetAnglevalue();
			sm_fAngleValue			= m_numAngleValue.p_fValue;
			sm_fAngleTolerance		= m_numAngleTolerance.p_fValue;

			//append, intersect
			sm_bStateAnd			= m_radioSelectionIntersect.Checked;
		}

		/// <summary>
		/// Semi helper for GetCriterias (as int instead of angle simple format)
		/// </summary>
		private int GetAnglevalue()
		{
			// Returns the preset angle of the checked radio, or 0 when the user radio or none is
			// checked; SetAnglevalue maps the same numbers back to radios.
			if(m_radioAngle45.Checked)		return 45;
			if(m_radioAngle90.Checked)		return 90;
			if(m_radioAngle135.Checked)		return 135;
			if(m_radioAngle180.Checked)		return 180;
			if(m_radioAngle_45.Checked)		return -45;
			if(m_radioAngle_90.Checked)		return -90;
			if(m_radioAngle_135.Checked)	return -135;
			return 0;
		}
		/// <summary>
		/// Semi helper for setcriteria
		/// </summary>
		private void SetAnglevalue(int value)
		{
			// A value of 0 selects the user radio; any value that is not among the presets leaves
			// the radios as they are.
			if(value==0)	{m_radioAngleUser.Checked	= true;return;}

			if(value== 45) m_radioAngle45.Checked		= true;
			else if(value== 90) m_radioAngle90.Checked		= true;
			else if(value== 135) m_radioAngle135.Checked		= true;
			else if(value== 180) m_radioAngle180.Checked		= true;
			else if(value== -45) m_radioAngle_45.Checked		= true;
			else if(value== -90) m_radioAngle_90.Checked		= true;
			else if(value== -135) m_radioAngle_135.Checked	= true;
		}
		/// <summary>
		/// True when any criterion is active: one checked name or colour, or one of the five use
		/// checkboxes. The values are not checked, so rotation with angle 0 and tolerance 0 still
		/// counts.
		/// </summary>
		private bool AreSetCriterias()
		{
			foreach(Item item in m_dictLibItems.Values)
			{
				if(item.m_chkObjectCriteria.Checked == true)
				{
					return true;
				}	
			}	
			foreach(Item2 item2 in m_dictObjectsColors.Values)
			{
				if(item2.m_chkObjectCriteria.Checked == true)
				{
					return true;
				}	
			}

			if(m_chkSizeWidthUse.Checked			== true)		return true;
			if(m_chkSizeHeightUse.Checked			== true)		return true;
            if(m_chkScaleWidthUse.Checked           == true)        return true;
            if(m_chkScaleHeightUse.Checked          == true)        return true;
            if(m_chkRotationAngleUse.Checked		== true)		return true;
			 
			return false;
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the two image lists created in InitializeComponent.
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Generator of designer code: Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components		= new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectByCriteriasForm));
			m_btnHelp = new System.Windows.Forms.Button();
			m_btnCancel = new System.Windows.Forms.Button();
			m_btnOk = new System.Windows.Forms.Button();
			m_lvShapes = new MelmeNia.Controls.ListViewEx();
			Column1		= new System.Windows.Forms.ColumnHeader();
			m_imageList= new System.Windows.Forms.ImageList(this.components);
			m_numScaleWidthValue = new MelmeNia.Controls.NumericUpDownEx();
			m_numScaleHeightValue = new MelmeNia.Controls.NumericUpDownEx();
			headerLine1= new MelmeNia.Controls.HeaderLine();
			headerLine2= new MelmeNia.Controls.HeaderLine();
			m_chkScaleWidthUse = new System.Windows.Forms.CheckBox();
			m_chkScaleHeightUse = new System.Windows.Forms.CheckBox();
			headerLine3= new MelmeNia.Controls.HeaderLine();
			m_numSizeWidthValue = new MelmeNia.Controls.NumericUpDownEx();
			m_numSizeHeightValue = new MelmeNia.Controls.NumericUpDownEx();
			m_chkSizeWidthUse = new System.Windows.Forms.CheckBox();
			m_chkSizeHeightUse = new System.Windows.Forms.CheckBox();
			m_radioAngleUser = new System.Windows.Forms.RadioButton();
			headerLine4= new MelmeNia.Controls.HeaderLine();
			m_numAngleValue = new MelmeNia.Controls.NumericUpDownEx();
			m_radioAngle_45 = new System.Windows.Forms.RadioButton();
			m_radioAngle_90 = new System.Windows.Forms.RadioButton();
			m_radioAngle_135 = new System.Windows.Forms.RadioButton();
			m_radioAngle45 = new System.Windows.Forms.RadioButton();
			m_radioAngle90 = new System.Windows.Forms.RadioButton();
			m_radioAngle180 = new System.Windows.Forms.RadioButton();
			m_radioAngle135 = new System.Windows.Forms.RadioButton();
			m_chkRotationAngleUse = new System.Windows.Forms.CheckBox();
			m_numSizeWidthTolerance = new MelmeNia.Controls.NumericUpDownEx();
			m_lblSizeWidth = new System.Windows.Forms.Label();
			m_numSizeHeightTolerance = new MelmeNia.Controls.NumericUpDownEx();
			m_numScaleWidthTolerance = new MelmeNia.Controls.NumericUpDownEx();
			m_lblScaleWidth = new System.Windows.Forms.Label();
			m_numScaleHeightTolerance = new MelmeNia.Controls.NumericUpDownEx();
			m_numAngleTolerance = new MelmeNia.Controls.NumericUpDownEx();
			m_lblAngle = new System.Windows.Forms.Label();
			headerLine5= new MelmeNia.Controls.HeaderLine();
			m_lvShapesTEST2 = new MelmeNia.Controls.ListViewEx();
			Column1TEST2 = new System.Windows.Forms.ColumnHeader();
			m_imageListTEST2 = new System.Windows.Forms.ImageList(this.components);
			m_btnClear = new System.Windows.Forms.Button();
			headerLine6= new MelmeNia.Controls.HeaderLine();
			m_radioSelectionIntersect = new System.Windows.Forms.RadioButton();
			m_radioSelectionAppend = new System.Windows.Forms.RadioButton();
			panel1= new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleWidthValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleHeightValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeWidthValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeHeightValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numAngleValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeWidthTolerance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeHeightTolerance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleWidthTolerance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleHeightTolerance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numAngleTolerance)).BeginInit();
			panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.Click += (sender, e) => ShowHelp();
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Click += new System.EventHandler(this.On_Escape);
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.Click += new System.EventHandler(this.On_Button_Apply);
			// 
			// m_lvShapes
			// 
			resources.ApplyResources(this.m_lvShapes, "m_lvShapes");
            this.m_lvShapes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Column1});
			this.m_lvShapes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_lvShapes.LargeImageList = this.m_imageList;
			this.m_lvShapes.Name = "m_lvShapes";
			this.m_lvShapes.SmallImageList = this.m_imageList;
			this.m_lvShapes.UseCompatibleStateImageBehavior = false;
			this.m_lvShapes.View = System.Windows.Forms.View.Details;
			// 
			// Column1
			// 
			resources.ApplyResources(this.Column1, "Column1");
			// 
			// m_imageList
			// 
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.m_imageList, "m_imageList");
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_numScaleWidthValue
			// 
			resources.ApplyResources(this.m_numScaleWidthValue, "m_numScaleWidthValue");
			this.m_numScaleWidthValue.DecimalPlaces = 1;
			this.m_numScaleWidthValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numScaleWidthValue.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.m_numScaleWidthValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numScaleWidthValue.Name = "m_numScaleWidthValue";
			this.m_numScaleWidthValue.p_fValue = 1F;
			this.m_numScaleWidthValue.p_sValue = "scaleunits";
			this.m_numScaleWidthValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// m_numScaleHeightValue
			// 
			resources.ApplyResources(this.m_numScaleHeightValue, "m_numScaleHeightValue");
			this.m_numScaleHeightValue.DecimalPlaces = 1;
			this.m_numScaleHeightValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numScaleHeightValue.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.m_numScaleHeightValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numScaleHeightValue.Name = "m_numScaleHeightValue";
			this.m_numScaleHeightValue.p_fValue = 1F;
			this.m_numScaleHeightValue.p_sValue = "scaleunits";
			this.m_numScaleHeightValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// headerLine1
			// 
			resources.ApplyResources(this.headerLine1, "headerLine1");
			this.headerLine1.Name = "headerLine1";
			this.headerLine1.TabStop = false;
			// 
			// headerLine2
			// 
			resources.ApplyResources(this.headerLine2, "headerLine2");
			this.headerLine2.Name = "headerLine2";
			this.headerLine2.TabStop = false;
			// 
			// m_chkScaleWidthUse
			// 
			resources.ApplyResources(this.m_chkScaleWidthUse, "m_chkScaleWidthUse");
			this.m_chkScaleWidthUse.Name = "m_chkScaleWidthUse";
			this.m_chkScaleWidthUse.UseVisualStyleBackColor = true;
			this.m_chkScaleWidthUse.CheckedChanged += new System.EventHandler(this.On_Check_ScaleWidthUse);
			// 
			// m_chkScaleHeightUse
			// 
			resources.ApplyResources(this.m_chkScaleHeightUse, "m_chkScaleHeightUse");
			this.m_chkScaleHeightUse.Name = "m_chkScaleHeightUse";
			this.m_chkScaleHeightUse.UseVisualStyleBackColor = true;
			this.m_chkScaleHeightUse.CheckedChanged += new System.EventHandler(this.On_Check_ScaleHeightUse);
			// 
			// headerLine3
			// 
			resources.ApplyResources(this.headerLine3, "headerLine3");
			this.headerLine3.Name = "headerLine3";
			this.headerLine3.TabStop = false;
			// 
			// m_numSizeWidthValue
			// 
			resources.ApplyResources(this.m_numSizeWidthValue, "m_numSizeWidthValue");
			this.m_numSizeWidthValue.DecimalPlaces = 2;
			this.m_numSizeWidthValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numSizeWidthValue.Maximum = new decimal(new int[] {
            2500,
            0,
            0,
            0});
			this.m_numSizeWidthValue.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            -2147483648});
			this.m_numSizeWidthValue.Name = "m_numSizeWidthValue";
			this.m_numSizeWidthValue.p_fValue = 0F;
			this.m_numSizeWidthValue.p_sValue = "scaleunits";
			// 
			// m_numSizeHeightValue
			// 
			resources.ApplyResources(this.m_numSizeHeightValue, "m_numSizeHeightValue");
			this.m_numSizeHeightValue.DecimalPlaces = 2;
			this.m_numSizeHeightValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numSizeHeightValue.Maximum = new decimal(new int[] {
            2500,
            0,
            0,
            0});
			this.m_numSizeHeightValue.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            -2147483648});
			this.m_numSizeHeightValue.Name = "m_numSizeHeightValue";
			this.m_numSizeHeightValue.p_fValue = 0F;
			this.m_numSizeHeightValue.p_sValue = "scaleunits";
			// 
			// m_chkSizeWidthUse
			// 
			resources.ApplyResources(this.m_chkSizeWidthUse, "m_chkSizeWidthUse");
			this.m_chkSizeWidthUse.Name = "m_chkSizeWidthUse";
			this.m_chkSizeWidthUse.UseVisualStyleBackColor = true;
			this.m_chkSizeWidthUse.CheckedChanged += new System.EventHandler(this.On_Check_SizeWidthUse);
			// 
			// m_chkSizeHeightUse
			// 
			resources.ApplyResources(this.m_chkSizeHeightUse, "m_chkSizeHeightUse");
			this.m_chkSizeHeightUse.Name = "m_chkSizeHeightUse";
			this.m_chkSizeHeightUse.UseVisualStyleBackColor = true;
			this.m_chkSizeHeightUse.CheckedChanged += new System.EventHandler(this.On_Check_SizeHeightUse);
			// 
			// m_radioAngleUser
			// 
			resources.ApplyResources(this.m_radioAngleUser, "m_radioAngleUser");
			this.m_radioAngleUser.Checked = true;
			this.m_radioAngleUser.Name = "m_radioAngleUser";
			this.m_radioAngleUser.TabStop = true;
			this.m_radioAngleUser.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// headerLine4
			// 
			resources.ApplyResources(this.headerLine4, "headerLine4");
			this.headerLine4.Name = "headerLine4";
			this.headerLine4.TabStop = false;
			// 
			// m_numAngleValue
			// 
			resources.ApplyResources(this.m_numAngleValue, "m_numAngleValue");
			this.m_numAngleValue.DecimalPlaces = 1;
			this.m_numAngleValue.Maximum = new decimal(new int[] {
            35999,
            0,
            0,
            131072});
			this.m_numAngleValue.Minimum = new decimal(new int[] {
            35999,
            0,
            0,
            -2147352576});
			this.m_numAngleValue.Name = "m_numAngleValue";
			this.m_numAngleValue.p_fValue = 0F;
			this.m_numAngleValue.p_sValue = "degreeunits";
			// 
			// m_radioAngle_45
			// 
			resources.ApplyResources(this.m_radioAngle_45, "m_radioAngle_45");
			this.m_radioAngle_45.Name = "m_radioAngle_45";
			this.m_radioAngle_45.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// m_radioAngle_90
			// 
			resources.ApplyResources(this.m_radioAngle_90, "m_radioAngle_90");
			this.m_radioAngle_90.Name = "m_radioAngle_90";
			this.m_radioAngle_90.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// m_radioAngle_135
			// 
			resources.ApplyResources(this.m_radioAngle_135, "m_radioAngle_135");
			this.m_radioAngle_135.Name = "m_radioAngle_135";
			this.m_radioAngle_135.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// m_radioAngle45
			// 
			resources.ApplyResources(this.m_radioAngle45, "m_radioAngle45");
			this.m_radioAngle45.Name = "m_radioAngle45";
			this.m_radioAngle45.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// m_radioAngle90
			// 
			resources.ApplyResources(this.m_radioAngle90, "m_radioAngle90");
			this.m_radioAngle90.Name = "m_radioAngle90";
			this.m_radioAngle90.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// m_radioAngle180
			// 
			resources.ApplyResources(this.m_radioAngle180, "m_radioAngle180");
			this.m_radioAngle180.Name = "m_radioAngle180";
			this.m_radioAngle180.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// m_radioAngle135
			// 
			resources.ApplyResources(this.m_radioAngle135, "m_radioAngle135");
			this.m_radioAngle135.Name = "m_radioAngle135";
			this.m_radioAngle135.CheckedChanged += new System.EventHandler(this.On_Radio_AngleType);
			// 
			// m_chkRotationAngleUse
			// 
			resources.ApplyResources(this.m_chkRotationAngleUse, "m_chkRotationAngleUse");
			this.m_chkRotationAngleUse.Name = "m_chkRotationAngleUse";
			this.m_chkRotationAngleUse.UseVisualStyleBackColor = true;
			this.m_chkRotationAngleUse.CheckedChanged += new System.EventHandler(this.On_Check_AngleUse);
			// 
			// m_numSizeWidthTolerance
			// 
			resources.ApplyResources(this.m_numSizeWidthTolerance, "m_numSizeWidthTolerance");
			this.m_numSizeWidthTolerance.DecimalPlaces = 2;
			this.m_numSizeWidthTolerance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numSizeWidthTolerance.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.m_numSizeWidthTolerance.Name = "m_numSizeWidthTolerance";
			this.m_numSizeWidthTolerance.p_fValue = 0F;
			this.m_numSizeWidthTolerance.p_sValue = "scaleunits";
			// 
			// m_lblSizeWidth
			// 
			resources.ApplyResources(this.m_lblSizeWidth, "m_lblSizeWidth");
			this.m_lblSizeWidth.Name = "m_lblSizeWidth";
			// 
			// m_numSizeHeightTolerance
			// 
			resources.ApplyResources(this.m_numSizeHeightTolerance, "m_numSizeHeightTolerance");
			this.m_numSizeHeightTolerance.DecimalPlaces = 2;
			this.m_numSizeHeightTolerance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numSizeHeightTolerance.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.m_numSizeHeightTolerance.Name = "m_numSizeHeightTolerance";
			this.m_numSizeHeightTolerance.p_fValue = 0F;
			this.m_numSizeHeightTolerance.p_sValue = "scaleunits";
			// 
			// m_numScaleWidthTolerance
			// 
			resources.ApplyResources(this.m_numScaleWidthTolerance, "m_numScaleWidthTolerance");
			this.m_numScaleWidthTolerance.DecimalPlaces = 1;
			this.m_numScaleWidthTolerance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numScaleWidthTolerance.Name = "m_numScaleWidthTolerance";
			this.m_numScaleWidthTolerance.p_fValue = 0F;
			this.m_numScaleWidthTolerance.p_sValue = "degreeunits";
			// 
			// m_lblScaleWidth
			// 
			resources.ApplyResources(this.m_lblScaleWidth, "m_lblScaleWidth");
			this.m_lblScaleWidth.Name = "m_lblScaleWidth";
			// 
			// m_numScaleHeightTolerance
			// 
			resources.ApplyResources(this.m_numScaleHeightTolerance, "m_numScaleHeightTolerance");
			this.m_numScaleHeightTolerance.DecimalPlaces = 1;
			this.m_numScaleHeightTolerance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numScaleHeightTolerance.Name = "m_numScaleHeightTolerance";
			this.m_numScaleHeightTolerance.p_fValue = 0F;
			this.m_numScaleHeightTolerance.p_sValue = "degreeunits";
			// 
			// m_numAngleTolerance
			// 
			resources.ApplyResources(this.m_numAngleTolerance, "m_numAngleTolerance");
			this.m_numAngleTolerance.DecimalPlaces = 1;
			this.m_numAngleTolerance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.m_numAngleTolerance.Maximum = new decimal(new int[] {
            35999,
            0,
            0,
            131072});
			this.m_numAngleTolerance.Name = "m_numAngleTolerance";
			this.m_numAngleTolerance.p_fValue = 0F;
			this.m_numAngleTolerance.p_sValue = "degreeunits";
			// 
			// m_lblAngle
			// 
			resources.ApplyResources(this.m_lblAngle, "m_lblAngle");
			this.m_lblAngle.Name = "m_lblAngle";
			// 
			// headerLine5
			// 
			resources.ApplyResources(this.headerLine5, "headerLine5");
			this.headerLine5.Name = "headerLine5";
			this.headerLine5.TabStop = false;
			// 
			// m_lvShapesTEST2
			// 
			resources.ApplyResources(this.m_lvShapesTEST2, "m_lvShapesTEST2");
            this.m_lvShapesTEST2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Column1TEST2});
			this.m_lvShapesTEST2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_lvShapesTEST2.LargeImageList = this.m_imageListTEST2;
			this.m_lvShapesTEST2.Name = "m_lvShapesTEST2";
			this.m_lvShapesTEST2.SmallImageList = this.m_imageListTEST2;
			this.m_lvShapesTEST2.UseCompatibleStateImageBehavior = false;
			this.m_lvShapesTEST2.View = System.Windows.Forms.View.Details;
			// 
			// Column1TEST2
			// 
			resources.ApplyResources(this.Column1TEST2, "Column1TEST2");
			// 
			// m_imageListTEST2
			// 
			this.m_imageListTEST2.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.m_imageListTEST2, "m_imageListTEST2");
			this.m_imageListTEST2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_btnClear
			// 
			resources.ApplyResources(this.m_btnClear, "m_btnClear");
			this.m_btnClear.Name = "m_btnClear";
			this.m_btnClear.Click += new System.EventHandler(this.On_Button_Clear);
			// 
			// headerLine6
			// 
			resources.ApplyResources(this.headerLine6, "headerLine6");
			this.headerLine6.Name = "headerLine6";
			this.headerLine6.TabStop = false;
			// 
			// m_radioSelectionIntersect
			// 
			resources.ApplyResources(this.m_radioSelectionIntersect, "m_radioSelectionIntersect");
			this.m_radioSelectionIntersect.Checked = true;
			this.m_radioSelectionIntersect.Name = "m_radioSelectionIntersect";
			this.m_radioSelectionIntersect.TabStop = true;
			// 
			// m_radioSelectionAppend
			// 
			resources.ApplyResources(this.m_radioSelectionAppend, "m_radioSelectionAppend");
			this.m_radioSelectionAppend.Name = "m_radioSelectionAppend";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.m_radioSelectionIntersect);
			this.panel1.Controls.Add(this.m_radioSelectionAppend);
			this.panel1.Name = "panel1";
			// 
			// SelectByCriteriasForm
			// 
			resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
			this.Controls.Add(this.headerLine6);
			this.Controls.Add(this.m_lvShapesTEST2);
			this.Controls.Add(this.headerLine5);
			this.Controls.Add(this.m_lblAngle);
			this.Controls.Add(this.m_numAngleTolerance);
			this.Controls.Add(this.m_numScaleHeightTolerance);
			this.Controls.Add(this.m_lblScaleWidth);
			this.Controls.Add(this.m_numScaleWidthTolerance);
			this.Controls.Add(this.m_numSizeHeightTolerance);
			this.Controls.Add(this.m_lblSizeWidth);
			this.Controls.Add(this.m_numSizeWidthTolerance);
			this.Controls.Add(this.m_chkRotationAngleUse);
			this.Controls.Add(this.m_radioAngle_45);
			this.Controls.Add(this.m_radioAngle_90);
			this.Controls.Add(this.m_radioAngle_135);
			this.Controls.Add(this.m_radioAngle45);
			this.Controls.Add(this.m_radioAngle90);
			this.Controls.Add(this.m_radioAngle180);
			this.Controls.Add(this.m_radioAngle135);
			this.Controls.Add(this.m_radioAngleUser);
			this.Controls.Add(this.headerLine4);
			this.Controls.Add(this.m_numAngleValue);
			this.Controls.Add(this.m_chkSizeHeightUse);
			this.Controls.Add(this.m_chkSizeWidthUse);
			this.Controls.Add(this.m_numSizeHeightValue);
			this.Controls.Add(this.headerLine3);
			this.Controls.Add(this.m_numSizeWidthValue);
			this.Controls.Add(this.m_chkScaleHeightUse);
			this.Controls.Add(this.m_chkScaleWidthUse);
			this.Controls.Add(this.headerLine2);
			this.Controls.Add(this.headerLine1);
			this.Controls.Add(this.m_numScaleWidthValue);
			this.Controls.Add(this.m_numScaleHeightValue);
            this.Controls.Add(this.m_lvShapes);
            this.Controls.Add(this.m_btnClear);
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectByCriteriasForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.On_Form_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleWidthValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleHeightValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeWidthValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeHeightValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numAngleValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeWidthTolerance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numSizeHeightTolerance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleWidthTolerance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numScaleHeightTolerance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numAngleTolerance)).EndInit();
			panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region	Definice podformu
		/// <summary>
		/// One colour row: an opaque border colour, and the checkbox that FillListLibraryItemsColor
		/// creates for it.
		/// </summary>
		private sealed class Item2
		{
			public CheckBox		m_chkObjectCriteria	= null;
			public Color        m_color				= Color.Empty;
		}
		/// <summary>
		/// One library-path row: the path key used for matching, the rewritten file path used for
		/// the tooltip, the 64-pixel preview, and the checkbox from FillListLibraryItems.
		/// </summary>
		private sealed class Item
		{
			public string		m_sItemPath			= string.Empty;	//relative path from library default folder
			public string		m_sItemPathFriendly	= string.Empty;	//pro uzivatelskou nastavenou cestu na soubory
			public Bitmap		m_bitmap			= null;
			public CheckBox		m_chkObjectCriteria	= null;
		}
		#endregion

		#region	Controls
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btnHelp;
		private System.Windows.Forms.Button	m_btnCancel;
		private System.Windows.Forms.Button	m_btnOk;
		/// <summary>
		/// Rows for library paths; each row hosts an embedded panel added through
		/// AddEmbeddedControl.
		/// </summary>
		private MelmeNia.Controls.ListViewEx	m_lvShapes;	
		private System.Windows.Forms.ColumnHeader	Column1;

		private System.Windows.Forms.ImageList		m_imageList;

		private MelmeNia.Controls.NumericUpDownEx		m_numScaleWidthValue;	
		private MelmeNia.Controls.NumericUpDownEx		m_numScaleHeightValue;	
		private MelmeNia.Controls.HeaderLine			headerLine1;
		private MelmeNia.Controls.HeaderLine			headerLine2;
		private System.Windows.Forms.CheckBox		m_chkScaleWidthUse;
		private System.Windows.Forms.CheckBox		m_chkScaleHeightUse;
		private MelmeNia.Controls.HeaderLine			headerLine3;
		private MelmeNia.Controls.NumericUpDownEx		m_numSizeWidthValue;	
		private MelmeNia.Controls.NumericUpDownEx		m_numSizeHeightValue;	
		private System.Windows.Forms.CheckBox		m_chkSizeWidthUse;
		private System.Windows.Forms.CheckBox		m_chkSizeHeightUse;
		private System.Windows.Forms.RadioButton	m_radioAngleUser;
		private MelmeNia.Controls.HeaderLine			headerLine4;
		private MelmeNia.Controls.NumericUpDownEx		m_numAngleValue;
		private System.Windows.Forms.RadioButton	m_radioAngle_45;
		private System.Windows.Forms.RadioButton	m_radioAngle_90;
		private System.Windows.Forms.RadioButton	m_radioAngle_135;
		private System.Windows.Forms.RadioButton	m_radioAngle45;
		private System.Windows.Forms.RadioButton	m_radioAngle90;
		private System.Windows.Forms.RadioButton	m_radioAngle180;
		private System.Windows.Forms.RadioButton	m_radioAngle135;
		private System.Windows.Forms.CheckBox		m_chkRotationAngleUse;
		private MelmeNia.Controls.NumericUpDownEx		m_numSizeWidthTolerance;
		private System.Windows.Forms.Label			m_lblSizeWidth;
		private MelmeNia.Controls.NumericUpDownEx		m_numSizeHeightTolerance;
		private MelmeNia.Controls.NumericUpDownEx		m_numScaleWidthTolerance;
		private System.Windows.Forms.Label			m_lblScaleWidth;
		private MelmeNia.Controls.NumericUpDownEx		m_numScaleHeightTolerance;	
		private MelmeNia.Controls.NumericUpDownEx		m_numAngleTolerance;
		private System.Windows.Forms.Label			m_lblAngle;
		private MelmeNia.Controls.HeaderLine			headerLine5;
		/// <summary>
		/// Rows for border colours, filled the same way as m_lvShapes.
		/// </summary>
		private MelmeNia.Controls.ListViewEx			m_lvShapesTEST2;
		private System.Windows.Forms.ColumnHeader	Column1TEST2;
		private System.Windows.Forms.ImageList		m_imageListTEST2;
		private System.Windows.Forms.Button			m_btnClear;
		private MelmeNia.Controls.HeaderLine			headerLine6;
		/// <summary>
		/// Chooses whether apply replaces the layer selection (intersect) or adds to it (append).
		/// </summary>
		private System.Windows.Forms.RadioButton	m_radioSelectionIntersect;
		private System.Windows.Forms.RadioButton	m_radioSelectionAppend;
        private System.Windows.Forms.Panel panel1;

		#endregion
	}
	#endregion
}
