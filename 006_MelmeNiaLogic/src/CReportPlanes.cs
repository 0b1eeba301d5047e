/*
 * Renders the floor-plane HTML report from a template resource whose localized titles are filled
 * in first. One table row is written per floor plane, showing its label, its bounding width ×
 * height and its real polygon area. The first row also carries a cell spanning every plane row,
 * with the plane count and the summed area. A final row does the same for the whole room floor
 * polygon. Planes or the room whose bounding rectangle exceeds the polygon area are marked with an
 * asterisk, and those two flags together pick the footnote.
 */
#region Using directives

using System;
using System.Text;
using System.ComponentModel;

using System.Drawing;

using MelmeNia.Core;

using MelmeNia.Data;

using MelmeNia.Resources;

#endregion

namespace MelmeNia.Logic
{
	public class CReportPlanes : CReportEngine
	{
		public CReportPlanes( CRoomDocument i_oRoomDocument, BackgroundWorker i_oBackgroundWorker )
			: base( i_oRoomDocument, i_oBackgroundWorker )
		{
		}

		public string GetHtmlReport(Graphics i_oGraphics)
		{
			return GetReportPlanes(i_oGraphics);
		}
		
		/// <summary>
		/// Returns null when the template resource is empty; otherwise returns the completed HTML.
		/// </summary>
		private string GetReportPlanes(Graphics i_oGraphics)
		{
			string l_sTemplateHtml = ResourceManagerEx.GetHtml( "ReportPlanesHtmlTemplate" );
			if( CoreUtils.IsEmptyString( l_sTemplateHtml ) )
			{
				return null;
			}
			
			// Ten times the template length is only the starting capacity; the builder grows if
			// the plane rows need more room.
			StringBuilder l_oStringBuilder = new StringBuilder( 10 * l_sTemplateHtml.Length );
			l_oStringBuilder.Append( l_sTemplateHtml );
			l_oStringBuilder.Replace( "$$PLANE_TITLE$$", ResourceManagerEx.GetString( "$$PLANE_TITLE$$" ) );
			l_oStringBuilder.Replace( "$$AREA_TITLE$$", ResourceManagerEx.GetString( "$$AREA_TITLE$$" ) );
			l_oStringBuilder.Replace( "$$NAME_TITLE$$", ResourceManagerEx.GetString( "$$NAME_TITLE$$" ) );
			l_oStringBuilder.Replace( "$$FLOORS_SINGULAR$$", ResourceManagerEx.GetString( "$$FLOORS_SINGULAR$$" ) );
			// The first flag records whether any plane got an asterisk, and the second lets only
			// the first row write the spanning summary cell.
			bool l_bSummaryDiffers = false;
			bool l_bIncludeFloorSummary = true;
			float l_fSummaryM2 = 0.0f;
			
			StringBuilder l_sPlanesListHtml = new StringBuilder( 256 * 1024 );
			
			foreach( CFloorVertex l_oFloorVertex in m_oRoomDocument.p_oRoomSettings.p_liFloorVertices )
			{
				PointF[] l_arrFloorVertices = l_oFloorVertex.p_arrWallVertices;
				
				SizeF l_oSize = MathUtils.GetSize( l_arrFloorVertices );
				// Sizes are divided by 10 for display and the area by 1000 × 1000 to give square
				// metres, so vertex coordinates are read as millimetres: a 4000 × 3000 box shows
				// as 400.00 × 300.00.
				float l_fWidth = l_oSize.Width / 10.0f;
				float l_fHeight = l_oSize.Height / 10.0f;
				float l_fRealPolyAreaM2 = MathUtils.GetPolygonArea( l_arrFloorVertices, true ) / ( 1000.0f * 1000.0f );
				l_fSummaryM2 += l_fRealPolyAreaM2;

				string l_sMarker = String.Empty;
				// Dividing the shown sizes by 100 again gives metres, so the bounding-box area is
				// compared with the real one: an L-shaped plane with a 4 × 3 m box and 10 m2 of
				// area differs by 2 and gets "*", while a true rectangle differs by about zero and
				// stays unmarked.
				if( ( l_fWidth / 100 ) * ( l_fHeight / 100 ) - l_fRealPolyAreaM2 > 0.001f )
				{
					l_sMarker = "*";
					l_bSummaryDiffers = true;
				}
				l_sPlanesListHtml.Append( "<tr>" );
				l_sPlanesListHtml.AppendFormat( "<td>{0}</td>", l_oFloorVertex.p_sWallLabel );
				l_sPlanesListHtml.AppendFormat( "<td>{0:0.00} \u00D7 {1:0.00} {2}&nbsp;=</td>", l_fWidth, l_fHeight, l_sMarker );
				l_sPlanesListHtml.AppendFormat( "<td>{0:0.00} m<sup>2</sup> {1}</td>", l_fRealPolyAreaM2, l_sMarker );
				// Only the first row gets the summary cell, spanning every plane row; the total
				// m2 is filled in after the loop, once every plane has been summed.
				if( l_bIncludeFloorSummary )
				{
					// The same plane count fills both the rowspan and the visible text; the area
					// is a placeholder because the sum is complete only after the loop.
					l_sPlanesListHtml.AppendFormat( "<td rowspan=\"{0}\" valign=\"center\">{0}<br />{1} m<sup>2</sup></td>", m_oRoomDocument.p_oRoomSettings.p_liFloorVertices.Count, "$$FLOOR_SUMMARY_M2$$" );
					l_bIncludeFloorSummary = false;
				}
				l_sPlanesListHtml.Append( "</tr>" );
			}
			// With no planes, no summary cell was written, so this Replace changes nothing and
			// only the total row below appears.
			string l_sRoomSummaryM2 = String.Format( "{0:0.00}", l_fSummaryM2 );
			l_sPlanesListHtml.Replace( "$$FLOOR_SUMMARY_M2$$", l_sRoomSummaryM2 );
			
			bool l_bSummaryPolyDiffers = false;
			
			// The total row measures the room's own floor polygon, not the sum of the planes, so
			// its area can differ from the summary cell.
			PointF[] l_arrRoomFloorVertices = m_oRoomDocument.p_oRoomSettings.p_arrFloorVertices;
			SizeF l_oRoomFloorSizeMM = MathUtils.GetSize( l_arrRoomFloorVertices );
			float l_fSummarySizeWidth = l_oRoomFloorSizeMM.Width / 10.0f;
			float l_fSummarySizeHeight = l_oRoomFloorSizeMM.Height / 10.0f;
			float l_fSummaryAreaM2 = MathUtils.GetPolygonArea( l_arrRoomFloorVertices, true ) / ( 1000.0f * 1000.0f );
			string l_sSummaryRoomMarker = String.Empty;
			if( ( l_fSummarySizeWidth / 100 ) * ( l_fSummarySizeHeight / 100 ) - l_fSummaryAreaM2 > 0.001f )
			{
				l_sSummaryRoomMarker = "*";
				l_bSummaryPolyDiffers = true;
			}
			
			l_sPlanesListHtml.Append( "<tr>" );
			l_sPlanesListHtml.AppendFormat( "<td>{0}</td>", ResourceManagerEx.GetString( "TOTAL" ) );
			l_sPlanesListHtml.AppendFormat( "<td>{0:0.00} \u00D7 {1:0.00} {2}&nbsp;=</td>", l_fSummarySizeWidth, l_fSummarySizeHeight, l_sSummaryRoomMarker );
			l_sPlanesListHtml.AppendFormat( "<td>{0:0.00} m<sup>2</sup> {1}</td>", l_fSummaryAreaM2, l_sSummaryRoomMarker );
			l_sPlanesListHtml.Append( "</tr>" );
			
			// Four-way choice: plane and room markers together give the strongest notice, planes
			// alone or the room alone give their own notice, and neither clears the placeholder.
			if( l_bSummaryDiffers && l_bSummaryPolyDiffers )
			{
				l_oStringBuilder.Replace( "$$ROOM_FOOTNOTE$$", ResourceManagerEx.GetString( "NEED_STRONG_ATTENTION" ) );
			}
			else if( l_bSummaryDiffers && !l_bSummaryPolyDiffers )
			{
				l_oStringBuilder.Replace( "$$ROOM_FOOTNOTE$$", ResourceManagerEx.GetString( "NEED_ATTENTION" ) );
			}
			else if( !l_bSummaryDiffers && l_bSummaryPolyDiffers )
			{
				l_oStringBuilder.Replace( "$$ROOM_FOOTNOTE$$", ResourceManagerEx.GetString( "NEED_ATTENTION_SUMMARY" ) );
			}
			else
			{
				l_oStringBuilder.Replace( "$$ROOM_FOOTNOTE$$", String.Empty );
			}
			
			// All plane rows and the total row replace one placeholder in the template built
			// above.
			l_oStringBuilder.Replace( "$$CALCULATION_LOGIC$$", l_sPlanesListHtml.ToString() );
			
			return l_oStringBuilder.ToString();
		}
	}
}
