/*
 * Refreshes tile data in a room document from the tile library. For every drawing that has a tiles
 * layer, it visits each drawing object that is a library item, is not deleted, has no tag and
 * holds a tile. It loads the library entry at that item's path and copies the size, per-packet
 * flag, packet area, price, producer and collection onto the item held in the drawing. Loaded
 * entries are cached by path inside the engine, so one instance loads each path at most once.
 */
#region Using directives

using System.Collections.Generic;

using MelmeNia.Data;

using MelmeNia.Core;

using MelmeNia.Components;

#endregion

namespace MelmeNia.Logic
{
	public class CUpdateFromLibraryEngine
	{
		private static CAppSettings m_oAppSettings = CAppSettings.GetInstance();
		
		public CUpdateFromLibraryEngine( CRoomDocument i_oRoomDocument )
		{
			this.m_oRoomDocument = i_oRoomDocument;
		}
		
		public void UdpateTiles()
		{
			UpdatePlanTiles();
		}

		private CRoomDocument m_oRoomDocument = null;
		/// <summary>
		/// Cache keyed by item path; a null load result is stored too, so a path that failed is not
		/// loaded again by this instance, and its items stay unchanged.
		/// </summary>
		private Dictionary<string, CLibraryItem> m_sdicLibraryItems = new Dictionary<string, CLibraryItem>( 16 );
		
		private void UpdatePlanTiles()
		{
			CLibraryItemLoader l_oLibraryItemLoader = new CLibraryItemLoader();
			
			foreach( CDrawingSet l_oDrawingSet in this.m_oRoomDocument.p_oDrawingDoc.p_liDrawings )
			{
				CDrawingLayer l_oTilesLayer = this.m_oRoomDocument.GetTilesLayer( l_oDrawingSet );
				
				// Drawings without a tiles layer are skipped.
				if( l_oTilesLayer == null )
				{
					continue;
				}
				
				foreach( CDrawObjBase l_oCurrent in l_oTilesLayer.p_liObjects )
				{
					CDrawObjLibraryItem l_oDrawObjLibraryItem = l_oCurrent as CDrawObjLibraryItem;
					if( l_oDrawObjLibraryItem == null )
					{
						continue;
					}

					// Deleted objects and any object that carries a tag are left alone.
					if( !l_oCurrent.p_bDeleted && (( l_oCurrent.p_sTag == null )) )
					{
						CLibraryItem l_oLibraryItemCurrent = l_oDrawObjLibraryItem.p_oLibraryItem;
						if( l_oLibraryItemCurrent.p_eItemType != CLibraryItem.EItemType.eTile )
						{
							continue;
						}
						
						CLibraryItem l_oLibraryItemNew = null;
						if( !this.m_sdicLibraryItems.ContainsKey( l_oLibraryItemCurrent.p_sItemPath ) )
						{
							l_oLibraryItemNew = l_oLibraryItemLoader.LoadLibraryItem( CLibraryItem.EItemType.eTile, l_oLibraryItemCurrent.p_sItemPath );
							this.m_sdicLibraryItems[ l_oLibraryItemCurrent.p_sItemPath ] = l_oLibraryItemNew;
						}
						else
						{
							l_oLibraryItemNew = this.m_sdicLibraryItems[ l_oLibraryItemCurrent.p_sItemPath ];
						}
						
						// When the load returned null, the item keeps its current values;
						// otherwise only the six listed fields are overwritten.
						if( l_oLibraryItemNew != null )
						{
							l_oLibraryItemCurrent.p_szSize = l_oLibraryItemNew.p_szSize;
							l_oLibraryItemCurrent.p_bPerPacket = l_oLibraryItemNew.p_bPerPacket;
							l_oLibraryItemCurrent.p_fPacketArea = l_oLibraryItemNew.p_fPacketArea;
							l_oLibraryItemCurrent.p_fPrice = l_oLibraryItemNew.p_fPrice;
							l_oLibraryItemCurrent.p_sProducer = l_oLibraryItemNew.p_sProducer;
							l_oLibraryItemCurrent.p_sCollection = l_oLibraryItemNew.p_sCollection;
						}
					}
				}
			}
		}
	}
}
