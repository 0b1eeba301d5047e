/*
 * Renders the tile bill of materials as HTML from report data computed by the base engine. A first
 * pass over the tile summaries records each kind of tile warning once, in the order it first
 * appears, numbered from 1. The same pass sums two grand totals: prices for amounts rounded up to
 * whole units and prices for the exact fractional amounts. The warning legend and the list of
 * objects with tiles under them are written next. A second pass then emits one row per tile with
 * its image, details, quantities, prices and warning numbers; it must follow the first, because
 * the first row's total cell and every row's note numbers depend on it.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.ComponentModel;

using MelmeNia.Core;

using MelmeNia.Components;

using MelmeNia.Data;

using MelmeNia.Resources;

#endregion

namespace MelmeNia.Logic
{
	
	public class CReportTiles : CReportEngine
	{
		public CReportTiles( CRoomDocument i_oRoomDocument, BackgroundWorker i_oBackgroundWorker )
			: base( i_oRoomDocument, i_oBackgroundWorker )
		{
		}

		public string GetHtmlReport(Graphics i_oGraphics)
		{
			return this.GetReportDataTiles( i_oGraphics );
		}
		
		/// <summary>
		/// Returns null when the template is missing and an empty string when the base engine
		/// yields no report data; otherwise returns the filled template.
		/// </summary>
		private string GetReportDataTiles( Graphics i_oGraphics )
		{
			string l_sTemplateHtml = ResourceManagerEx.GetHtml( "ReportTilesHtmlTemplate" );
			if( CoreUtils.IsEmptyString( l_sTemplateHtml ) )
			{
				return null;
			}
			
			CReportData l_oReportData = base.GetReportData( i_oGraphics, true, true );
			if( l_oReportData == null )
			{
				return String.Empty;
			}
			
			StringBuilder l_oStringBuilder = new StringBuilder( 10 * l_sTemplateHtml.Length );
			l_oStringBuilder.Append( l_sTemplateHtml );
			
			l_oStringBuilder.Replace( "$$COMPANY_INFORMATION$$", ResourceManagerEx.GetString( "$$COMPANY_INFORMATION$$" ) );
			l_oStringBuilder.Replace( "$$CUSTOMER_INFORMATION$$", ResourceManagerEx.GetString( "$$CUSTOMER_INFORMATION$$" ) );
			l_oStringBuilder.Replace( "$$DATE$$", ResourceManagerEx.GetString( "$$DATE$$" ) );
			
			l_oStringBuilder.Replace( "$$TILE_TABLE_TITLE$$", ResourceManagerEx.GetString( "$$TILE_TABLE_TITLE$$" ) );
			l_oStringBuilder.Replace( "$$QUANTITY$$", ResourceManagerEx.GetString( "$$QUANTITY$$" ) );
			l_oStringBuilder.Replace( "$$PHOTO$$", ResourceManagerEx.GetString( "$$PHOTO$$" ) );
			l_oStringBuilder.Replace( "$$MANUFACTURER$$", ResourceManagerEx.GetString( "$$MANUFACTURER$$" ) );
			l_oStringBuilder.Replace( "$$COLLECTION$$", ResourceManagerEx.GetString( "$$COLLECTION$$" ) );
			l_oStringBuilder.Replace( "$$SIZE$$", ResourceManagerEx.GetString( "$$SIZE$$" ) );
			l_oStringBuilder.Replace( "$$PACKET_QUANTITY$$", ResourceManagerEx.GetString( "$$PACKET_QUANTITY$$" ) );
			l_oStringBuilder.Replace( "$$PACKET_AREA$$", ResourceManagerEx.GetString( "$$PACKET_AREA$$" ) );
			l_oStringBuilder.Replace( "$$PRICE_PACKET$$", ResourceManagerEx.GetString( "$$PRICE_PACKET$$" ) );
			l_oStringBuilder.Replace( "$$PRICE_M2$$", ResourceManagerEx.GetString( "$$PRICE_M2$$" ) );
			l_oStringBuilder.Replace( "$$PRICE_PCS$$", ResourceManagerEx.GetString( "$$PRICE_PCS$$" ) );
			l_oStringBuilder.Replace( "$$QUANTITY_PCS$$", ResourceManagerEx.GetString( "$$QUANTITY_PCS$$" ) );
			l_oStringBuilder.Replace( "$$UNIT_PRICE$$", ResourceManagerEx.GetString( "$$UNIT_PRICE$$" ) );
			l_oStringBuilder.Replace( "$$PRICE$$", ResourceManagerEx.GetString( "$$PRICE$$" ) );
			
			// These flags make each warning title enter the legend only once, however many tiles
			// share it.
			bool l_bTitleIntersection = false;
			bool l_bTitleOnPlaneEdges = false;
			bool l_bTitleOutsideRoom = false;
			
			List<string> l_liTilesAttributeTitles = new List<string>( 3 );
			
			// Maps a warning key to its 1-based legend number, taken as the list count just after
			// adding: if the first flagged tile is only over an edge, that warning is 1, and a
			// later intersection warning becomes 2.
			Dictionary<string, int> l_sdiTilesAttributeTitlesIndices = new Dictionary<string, int>( 3 );
			
			// Running totals across all tiles: the first collects prices for amounts rounded up to
			// whole packets or pieces, the second collects prices for the exact amounts.
			float l_fSumPerPacketPriceM2 = 0.0f;
			float l_fSumPerUnitPriceM2 = 0.0f;
			
			foreach( CTileSum l_oTileSum in l_oReportData.p_sdiTilesSummary.Values )
			{
				if( !l_bTitleIntersection && l_oTileSum.p_bTileIntersection )
				{
					l_bTitleIntersection = true;
					l_liTilesAttributeTitles.Add( "WARNING_TILE_INTERSECTION" );
					l_sdiTilesAttributeTitlesIndices[ "WARNING_TILE_INTERSECTION" ] = l_liTilesAttributeTitles.Count;
				}
				
				if( !l_bTitleOnPlaneEdges && l_oTileSum.p_bTileOnPlaneEdges )
				{
					l_bTitleOnPlaneEdges = true;
					l_liTilesAttributeTitles.Add( "WARNING_TILE_OVER_PLANE_EDGE" );
					l_sdiTilesAttributeTitlesIndices[ "WARNING_TILE_OVER_PLANE_EDGE" ] = l_liTilesAttributeTitles.Count;
				}
				
				if( !l_bTitleOutsideRoom && l_oTileSum.p_bTileOutsidePlane )
				{
					l_bTitleOutsideRoom = true;
					l_liTilesAttributeTitles.Add( "WARNING_TILE_OUTSIDE_PLANE_EDGE" );
					l_sdiTilesAttributeTitlesIndices[ "WARNING_TILE_OUTSIDE_PLANE_EDGE" ] = l_liTilesAttributeTitles.Count;
				}
				
				var l_fPacketAreaM2 = l_oTileSum.p_fPacketAreaM2;
				// One packet costs its area times the tile's price, so the price is treated as per
				// square metre: 1.44 m2 at 20 gives 28.80.
				var l_fPacketPriceM2 = l_fPacketAreaM2 * l_oTileSum.p_fPrice;
				
				// The packet count is rounded to two decimals before any ceiling is taken, so 7.5
				// m2 in 1.44 m2 packets gives 5.2083, kept as 5.21.
				var l_fPacketsDisplayedF = l_oTileSum.p_fSumTileAreaM2 / l_fPacketAreaM2;
				l_fPacketsDisplayedF = (float)Math.Round( l_fPacketsDisplayedF, 2 );
				
				// The exact price uses that rounded count: 5.21 × 28.80 = 150.048.
				float l_fSumPerPacketPriceF = l_fPacketsDisplayedF * l_fPacketPriceM2;
				// Whole packets are the packet count rounded up: 3.20 and 2.01 packets give 4 and 3;
				// exactly 3.00 stays 3.
				float l_fSumPerPacketPriceI = (float)Math.Ceiling( l_fPacketsDisplayedF ) * l_fPacketPriceM2;
				
				float l_fUnitQuantityDisplayedF = (float)Math.Round( l_oTileSum.p_fSumTileQuantity, 2 );
				float l_fUnitAreaDisplayedF = (float)Math.Round( l_oTileSum.p_fSumTileAreaM2, 2 );
				
				// Piece prices follow the same pattern from the rounded piece count: 12.4 pieces
				// at 3 give 37.20 exact and 13 × 3 = 39 rounded up.
				float l_fSumPerUnitPriceF = l_fUnitQuantityDisplayedF * l_oTileSum.p_fPrice;
				float l_fSumPerUnitPriceI = (float)Math.Ceiling( l_fUnitQuantityDisplayedF ) * l_oTileSum.p_fPrice;
				
				// Packet-sold tiles add their packet prices to the two totals and the others add
				// piece prices, so each tile counts once in each total.
				if( l_oTileSum.p_bPerPacket )
				{
					l_fSumPerPacketPriceM2 += l_fSumPerPacketPriceI;
					l_fSumPerUnitPriceM2 += l_fSumPerPacketPriceF;
				}
				else
				{
					l_fSumPerPacketPriceM2 += l_fSumPerUnitPriceI;
					l_fSumPerUnitPriceM2 += l_fSumPerUnitPriceF;
				}
			}
			
			// The legend reads "(1) text<br />(2) text" with no break after the last entry; its
			// numbers match the indices recorded in the first pass.
			if( l_liTilesAttributeTitles.Count > 0 )
			{
				StringBuilder l_sbTileTableAttributes = new StringBuilder( 8 * 1024 );
				for( int index = 0; index < l_liTilesAttributeTitles.Count; index++ )
				{
					string l_sTileTableAttributeTitle = l_liTilesAttributeTitles[ index ];
					
					l_sbTileTableAttributes.AppendFormat( "({0}) {1}", ( index + 1 ), ResourceManagerEx.GetString( l_sTileTableAttributeTitle ) );

					if( index + 1 < l_liTilesAttributeTitles.Count )
					{
						l_sbTileTableAttributes.Append( "<br />" );
					}
				}
				
				// When any warning exists, the note markers are cleared and the numbered legend is
				// inserted. When there are none, the markers hide the note rows.
				l_oStringBuilder.Replace( "$$TILE_TABLE_TITLE_NOTE$$", String.Empty );
				l_oStringBuilder.Replace( "$$TILE_TABLE_SUMMARY_NOTE$$", String.Empty );
				l_oStringBuilder.Replace( "$$TILES_ATTRIBUTES$$", l_sbTileTableAttributes.ToString() );
			}
			else
			{
				l_oStringBuilder.Replace( "$$TILE_TABLE_TITLE_NOTE$$", def_sHtmlStyle_Hide );
				l_oStringBuilder.Replace( "$$TILE_TABLE_SUMMARY_NOTE$$", def_sHtmlStyle_Hide );
				l_oStringBuilder.Replace( "$$TILES_ATTRIBUTES$$", String.Empty );
			}
			
			string l_sObjectTilesMessage = String.Empty;
			string l_sObjectTilesNames = String.Empty;
			// Names of objects with tiles under them are quoted and comma-joined, as in "A", "B",
			// and fill the {0} slot of the warning text.
			foreach( CObjectSum l_oObjectSum in l_oReportData.p_sdiObjectsSummary.Values )
			{
				if( l_oObjectSum.p_bTilesUnderObject )
				{
					if( l_sObjectTilesNames != String.Empty )
					{
						l_sObjectTilesNames += ", ";
					}
					
					l_sObjectTilesNames += String.Format( "\"{0}\"", l_oObjectSum.p_sObjectName );
				}
			}
			if( l_sObjectTilesNames != String.Empty )
			{
				l_sObjectTilesMessage = String.Format( ResourceManagerEx.GetString( "WARNING_TILE_ETERING" ), l_sObjectTilesNames );
			}
			
			// Without such objects, the note row is hidden and its text cleared, in the same way
			// as the tile legend.
			if( l_sObjectTilesMessage != String.Empty )
			{
				l_oStringBuilder.Replace( "$$TILE_TABLE_UNDER_OBJECTS_NOTE$$", String.Empty );
				l_oStringBuilder.Replace( "$$TILE_TABLE_UNDER_OBJECTS$$", l_sObjectTilesMessage );
			}
			else
			{
				l_oStringBuilder.Replace( "$$TILE_TABLE_UNDER_OBJECTS_NOTE$$", def_sHtmlStyle_Hide );
				l_oStringBuilder.Replace( "$$TILE_TABLE_UNDER_OBJECTS$$", String.Empty );
			}
			
			
			int l_iCount = l_oReportData.p_sdiTilesSummary.Values.Count;
			bool l_bFirstTime = true;
			// Two or more tile summaries switch the wording to plural and enable the grand-total
			// cell; with a single tile, no total cell is written at all.
			bool l_bIsPluralPolygon = l_iCount >= 2;
			
			l_oStringBuilder.Replace( "$$TILES_LOGIC_NAMES$$", ResourceManagerEx.GetString( l_bIsPluralPolygon ? "$$IS_PLURAL_POLYGON$$" : "$$IS_SINGULAR_POLYGON$$" ) );
			l_oStringBuilder.Replace( "$$TILES_LOGIC_PRICES$$", ResourceManagerEx.GetString( l_bIsPluralPolygon ? "$$ARE_PLURAL_POLYGON$$" : "$$ARE_SINGULAR_POLYGON$$" ) );
			
			StringBuilder l_sTilesLogicHtml = new StringBuilder( 256 * 1024 );
			
			// The second pass recomputes the same per-tile amounts as the first pass, this time to
			// render them.
			foreach( CTileSum l_oTileSum in l_oReportData.p_sdiTilesSummary.Values )
			{
				l_sTilesLogicHtml.Append( "<tr>" );
				
				float l_fPacketAreaM2 = l_oTileSum.p_fPacketAreaM2;
				float l_fPacketPriceM2 = l_fPacketAreaM2 * l_oTileSum.p_fPrice;
				
				float l_fSumTileAreaM2Packets = l_oTileSum.p_fSumTileAreaM2 / l_fPacketAreaM2;
				l_fSumTileAreaM2Packets = (float)Math.Round( l_fSumTileAreaM2Packets, 2 );
				
				float l_fSumPerPacketPriceF = l_fSumTileAreaM2Packets * l_fPacketPriceM2;
				float l_fSumPacketsDisplayedI = (float)Math.Ceiling( l_fSumTileAreaM2Packets );
				float l_fSumPerPacketPriceI = l_fSumPacketsDisplayedI * l_fPacketPriceM2;
				
				float l_fUnitQuantityDisplayedF = (float)Math.Round( l_oTileSum.p_fSumTileQuantity, 2 );
				float l_fUnitAreaDisplayedF = (float)Math.Round( l_oTileSum.p_fSumTileAreaM2, 2 );
				
				float l_fSumPerUnitPriceF = l_fUnitQuantityDisplayedF * l_oTileSum.p_fPrice;
				float l_fSumUnitQuantityDisplayedI = (float)Math.Ceiling( l_fUnitQuantityDisplayedF );
				float l_fSumPerUnitPriceI = l_fSumUnitQuantityDisplayedI * l_oTileSum.p_fPrice;
				
				// The SortedList keeps this tile's warning numbers in ascending order whatever
				// order the checks add them in; each warning has its own number, so Add never
				// meets a duplicate key. A tile with warnings 3 and 1 prints "1, 3".
				SortedList<int, int> l_sliTileAttributesIndices = new SortedList<int, int>( 3 );
				
				if( l_oTileSum.p_bTileIntersection && l_sdiTilesAttributeTitlesIndices.ContainsKey( "WARNING_TILE_INTERSECTION" ) )
				{
					int l_iIndex = l_sdiTilesAttributeTitlesIndices[ "WARNING_TILE_INTERSECTION" ];
					l_sliTileAttributesIndices.Add( l_iIndex, l_iIndex );
				}
				if( l_oTileSum.p_bTileOnPlaneEdges && l_sdiTilesAttributeTitlesIndices.ContainsKey( "WARNING_TILE_OVER_PLANE_EDGE" ) )
				{
					int l_iIndex = l_sdiTilesAttributeTitlesIndices[ "WARNING_TILE_OVER_PLANE_EDGE" ];
					l_sliTileAttributesIndices.Add( l_iIndex, l_iIndex );
				}
				if( l_oTileSum.p_bTileOutsidePlane && l_sdiTilesAttributeTitlesIndices.ContainsKey( "WARNING_TILE_OUTSIDE_PLANE_EDGE" ) )
				{
					int l_iIndex = l_sdiTilesAttributeTitlesIndices[ "WARNING_TILE_OUTSIDE_PLANE_EDGE" ];
					l_sliTileAttributesIndices.Add( l_iIndex, l_iIndex );
				}
				
				
				StringBuilder l_sbTileAttributesNoteIndices = new StringBuilder( 512 );
				int l_iCurrent = 0;
				foreach( int l_iIndex in l_sliTileAttributesIndices.Values )
				{
					l_sbTileAttributesNoteIndices.Append( l_iIndex.ToString() );
					if( l_iCurrent + 1 < l_sliTileAttributesIndices.Count )
					{
						l_sbTileAttributesNoteIndices.Append( ", " );
					}
					l_iCurrent++;
				}
				String l_sTileAttributesNoteIndices = l_sbTileAttributesNoteIndices.ToString();
				
				// The tile size picks the thumbnail box: wider than tall gives width 64 and height
				// 96, and taller than wide gives 96 by 64.
				if( l_oTileSum.p_szTileSizeCM.Width > l_oTileSum.p_szTileSizeCM.Height )
				{
					l_sTilesLogicHtml.AppendFormat
						(
							"<td align=\"center\"><img src=\"{0}\" width=\"64\" height=\"96\" /></td>",
							l_oTileSum.p_sTileImagePath
						);
				}
				else if( l_oTileSum.p_szTileSizeCM.Width < l_oTileSum.p_szTileSizeCM.Height )
				{
					l_sTilesLogicHtml.AppendFormat
						(
							"<td align=\"center\"><img src=\"{0}\" width=\"96\" height=\"64\" /></td>",
							l_oTileSum.p_sTileImagePath
						);
				}
				else
				{
					// Square tiles fall back to the image file's own pixel proportions; if loading
					// throws, the error is logged and the 64 by 96 box is used.
					try
					{
						Image l_oImage = Image.FromFile( l_oTileSum.p_sTileImagePath );
						if( l_oImage.Width >= l_oImage.Height )
						{
							l_sTilesLogicHtml.AppendFormat
								(
									"<td align=\"center\"><img src=\"{0}\" width=\"64\" height=\"96\" /></td>",
									l_oTileSum.p_sTileImagePath
								);
						}
						else
						{
							l_sTilesLogicHtml.AppendFormat
								(
									"<td align=\"center\"><img src=\"{0}\" width=\"96\" height=\"64\" /></td>",
									l_oTileSum.p_sTileImagePath
								);
						}
						l_oImage.Dispose();
					}
					catch( Exception l_eException )
					{
						LogEx.Log( l_eException.ToString() );
						l_sTilesLogicHtml.AppendFormat
							(
								"<td align=\"center\"><img src=\"{0}\" width=\"64\" height=\"96\" /></td>",
								l_oTileSum.p_sTileImagePath
							);
					}
				}
				l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", l_oTileSum.p_sProducer );
				l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", l_oTileSum.p_sCollection );
				l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", l_oTileSum.p_sTileName );
				// The size cell prints the raw centimetre values with no number format.
				l_sTilesLogicHtml.AppendFormat( "<td>{0} \u00D7 {1}</td>", l_oTileSum.p_szTileSizeCM.Width, l_oTileSum.p_szTileSizeCM.Height );
				
				// Packet-sold tiles leave the piece-price column blank and fill the packet
				// quantity, packet area and packet price columns instead.
				if( l_oTileSum.p_bPerPacket )
				{
					l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", "&nbsp;" );
					
					l_sTilesLogicHtml.AppendFormat( "<td> {0}&nbsp;</td>", l_oTileSum.p_fPacketQuantity );
					l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}&nbsp;</td>", l_oTileSum.p_fPacketAreaM2 );
					l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}&nbsp;</td>", l_fPacketPriceM2 );
					// A whole packet count prints plainly; otherwise the rounded-up count is shown
					// with the exact count as a superscript, such as 6 over 5.21, and the price as
					// 172.80 over 150.05.
					if( MathUtils.AreValuesEqual( l_fSumPacketsDisplayedI, l_fSumTileAreaM2Packets ) )
					{
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fUnitQuantityDisplayedF );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fUnitAreaDisplayedF );
						l_sTilesLogicHtml.AppendFormat( "<td> {0}&nbsp;</td>", l_fSumPacketsDisplayedI );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fSumPerPacketPriceI );
						// Only the first row, and only when there are several tiles, gets the
						// total cell spanning all rows; whether it shows one total or both follows
						// that first tile's branch, not the other tiles.
						if( l_bIsPluralPolygon && l_bFirstTime )
						{
							l_sTilesLogicHtml.AppendFormat( "<td class=\"RowBegin\" rowspan=\"{1}\">{0:0.00}&nbsp;\u20AC</td>", l_fSumPerPacketPriceM2, l_iCount );
						}
					}
					else
					{
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fUnitQuantityDisplayedF );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fUnitAreaDisplayedF );
						l_sTilesLogicHtml.AppendFormat( "<td> {0}<sup>{1}</sup>&nbsp;</td>", l_fSumPacketsDisplayedI, l_fSumTileAreaM2Packets );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}<sup>{1:0.00}</sup>&nbsp;\u20AC</td>", l_fSumPerPacketPriceI, l_fSumPerPacketPriceF );
						if( l_bIsPluralPolygon && l_bFirstTime )
						{
							l_sTilesLogicHtml.AppendFormat( "<td class=\"RowBegin\" rowspan=\"{2}\">{0:0.00}<sup>{1:0.00}</sup>&nbsp;\u20AC</td>", l_fSumPerPacketPriceM2, l_fSumPerUnitPriceM2, l_iCount );
						}
					}
				}
				else
				{
					// Piece-sold tiles show their unit price and leave all three packet columns
					// blank.
					l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}&nbsp;</td>", l_oTileSum.p_fPrice );
					l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", "&nbsp;" );
					l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", "&nbsp;" );
					l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", "&nbsp;" );
					// The same whole-versus-fractional choice applies to pieces: 12.4 pieces show
					// 13 over 12.4, with a price of 39.00 over 37.20.
					if( MathUtils.AreValuesEqual( l_fSumUnitQuantityDisplayedI, l_fUnitQuantityDisplayedF ) )
					{
						l_sTilesLogicHtml.AppendFormat( "<td> {0}&nbsp;</td>", l_fSumUnitQuantityDisplayedI );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fUnitAreaDisplayedF );
						l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", "&nbsp;" );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fSumPerUnitPriceI );
						if( l_bIsPluralPolygon && l_bFirstTime )
						{
							l_sTilesLogicHtml.AppendFormat( "<td class=\"RowBegin\" rowspan=\"{1}\">{0:0.00}&nbsp;\u20AC</td>", l_fSumPerPacketPriceM2, l_iCount );
						}
					}
					else
					{
						l_sTilesLogicHtml.AppendFormat( "<td> {0}<sup>{1}</sup>&nbsp;</td>", l_fSumUnitQuantityDisplayedI, l_fUnitQuantityDisplayedF );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}</td>", l_fUnitAreaDisplayedF );
						l_sTilesLogicHtml.AppendFormat( "<td>{0}</td>", "&nbsp;" );
						l_sTilesLogicHtml.AppendFormat( "<td>{0:0.00}<sup>{1:0.00}</sup>&nbsp;\u20AC</td>", l_fSumPerUnitPriceI, l_fSumPerUnitPriceF );
						if( l_bIsPluralPolygon && l_bFirstTime )
						{
							l_sTilesLogicHtml.AppendFormat( "<td class=\"RowBegin\" rowspan=\"{2}\">{0:0.00}<sup>{1:0.00}</sup>&nbsp;\u20AC</td>", l_fSumPerPacketPriceM2, l_fSumPerUnitPriceM2, l_iCount );
						}
					}
				}
				
				// The last cell lists this tile's legend numbers and stays empty when the tile has
				// no warnings.
				l_sTilesLogicHtml.AppendFormat( "<td align=\"center\">{0}</td>", l_sTileAttributesNoteIndices );
				l_sTilesLogicHtml.Append( "</tr>" );

				// Cleared after the first row so that the spanning total cell is written only
				// once.
				l_bFirstTime = false;
			}
			
			l_oStringBuilder.Replace( "$$TILES_LOGIC$$", l_sTilesLogicHtml.ToString() );
			
			return l_oStringBuilder.ToString();
		}
	}
}
