/*
 * Keeps a document's drawings in an ordered list and an id-keyed dictionary, which must stay in
 * step, and tracks one selected drawing. Input, painting and editing calls go to the selected
 * drawing, and do nothing, or return false or null, when there is none. Adding the first drawing,
 * removing the selected one, clearing, and finishing deserialization all call SelectDrawing(null),
 * which falls back to the first drawing in the list. After deserialization, OnDeserialization
 * links each drawing back to this document and rebuilds the dictionary. Static events report
 * selection and modified-flag changes from every document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;
using MelmeNia.Core;
using static MelmeNia.Core.MathUtils;
using MelmeNia.Components;
using MelmeNia.Resources;
using Globalization = System.Globalization;

namespace MelmeNia.Data
{
	/// <summary>
	/// A CAD document.
	/// </summary>
	[Serializable]
	public partial class CDrawingDoc : IDeserializationCallback, ISerializable
	{

		// ------------------------------------------------------------------
		// Nested types
		// ------------------------------------------------------------------
		public delegate System.Drawing.Color DGetDefaultBorderColor(CDrawingSet i_oSelectedDrawing);
		/// <summary>
		/// Lets a host supply the default border width for the selected drawing; when set, it
		/// overrides the stored value in p_fDefaultBorderSize.
		/// </summary>
		public delegate float DGetDefaultBorderSize(CDrawingSet i_oSelectedDrawing);

		/// <summary>
		/// Handlers receive only the newly selected drawing, not the document that raised the
		/// event.
		/// </summary>
		public delegate void DSelectedDrawingChanged(CDrawingSet i_oSelectedDrawing);
	  	public delegate void DModifiedFlagChanged(bool i_bModified);

		// ------------------------------------------------------------------
		// Constants
		// ------------------------------------------------------------------
		public const float def_fDefaultBorderSize = 3f;
		/// <summary>
		/// Color is not a compile-time constant, so this default is static readonly; it seeds
		/// m_colDefaultBorderColor.
		/// </summary>
		public static readonly Color def_colDefaultBorderColor = Color.Gray;

		// ------------------------------------------------------------------
		// Construction
		// ------------------------------------------------------------------
		public CDrawingDoc()
		{
		}
	  
		// ------------------------------------------------------------------
		// Serialization
		// ------------------------------------------------------------------
		

		protected CDrawingDoc( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
		{
			// Reads the buffer that GetObjectData stored under the same cs(2109) name, so the two
			// arguments must stay identical.
			FastSerializationReader oInput = FastSerializationReader.GetReader( i_oSerializationInfo, cs(2109) );
			
			// Version 1 is the only layout read. A version below 1 reads nothing more and leaves
			// the field defaults (an empty list, 3 and Gray). A newer version throws rather than
			// misreading the stream.
			int nVersion = oInput.ReadInt32();
			if( nVersion == 1 )
			{
				// The read order must match the write order in GetObjectData: list, size, then
				// color. The dictionary and each drawing's link to its document are not read here;
				// OnDeserialization restores them.
				m_liDrawings = oInput.ReadList< CDrawingSet >();
				m_fDefaultBorderSize = oInput.ReadSingle();
				m_colDefaultBorderColor = oInput.ReadColor();
			}
			else if( nVersion > 1 )
				throw new CRoomDocumentNewerVersionException( cs(1617));
			
		}


		/// <summary>
		/// LinkDemand checks only the immediate caller for serialization-formatter permission.
		/// </summary>
		[SecurityPermission( SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter )]
		public virtual void GetObjectData( SerializationInfo i_oSerializationInfo,
		                                   StreamingContext i_oStreamingContext )
		{
			
			FastSerializationWriter oOutput = FastSerializationWriter.GetWriter();
			
			// This number is what the deserialization constructor checks, so a layout change needs
			// a new number here and a matching branch there.
			oOutput.Write( 1 ); // version is 1
			oOutput.Write( m_liDrawings );
			// Writes the field, not p_fDefaultBorderSize, so a value supplied by a host delegate
			// is not persisted. m_bModified and the undo manager are not written either.
			oOutput.Write( m_fDefaultBorderSize );
			oOutput.Write( m_colDefaultBorderColor );
			
			oOutput.AddBufferToSerializationInfo( i_oSerializationInfo, cs(2109 ));
		}
		
		
		/// <summary>
		/// Runs once the whole object graph is deserialized, so every drawing in the list is
		/// already built.
		/// </summary>
		public void  OnDeserialization( Object i_oSender )
		{
			// Initialize reference (Object Graph)
			foreach( CDrawingSet oDrawing in m_liDrawings )
			{
				// Points each restored drawing back to this document.
				oDrawing.SetDrawingDoc( this );
				// Uses the indexer rather than Add, so two drawings with the same id leave only
				// the later one in the dictionary instead of throwing.
				m_diDrawings[oDrawing.p_sDrawingId] = oDrawing;
			}

			// Set selected drawing
			this.SelectDrawing( null );
		}


		// ------------------------------------------------------------------
		// Properties
		// ------------------------------------------------------------------
		public List< CDrawingSet > p_liDrawings { get { return m_liDrawings; } }
		/// <summary>
		/// These are the live collections; adding to them directly skips the duplicate check and
		/// the first-drawing selection in AddDrawing.
		/// </summary>
		public Dictionary<string, CDrawingSet> p_diDrawings { get { return m_diDrawings; } }
		public CDrawingSet p_oSelectedDrawing { get { return m_oSelectedDrawing; } }
		
		/// <summary>
		/// A host delegate, when set, takes precedence and is called with the current selection,
		/// which may be null. Otherwise the stored or deserialized value is returned.
		/// </summary>
		public float p_fDefaultBorderSize
		{
			get
			{
				if( m_delGetDefaultBorderSize != null )
					return m_delGetDefaultBorderSize( m_oSelectedDrawing );
				
				return m_fDefaultBorderSize;
			}
		}

		/// <summary>
		/// Uses the same precedence as p_fDefaultBorderSize: the delegate first, then the stored
		/// color.
		/// </summary>
		public Color p_colDefaultBorderColor
		{
			get
			{
				if( m_delGetDefaultBorderColor != null )
					return m_delGetDefaultBorderColor( m_oSelectedDrawing );
				
				return m_colDefaultBorderColor;
			}
		}

		public bool p_bModified
		{
			get { return m_bModified; }
			// The event fires on every assignment, even when the value does not change; setting
			// false twice raises it twice.
			set
			{
				m_bModified = value;
				// Fire ModifiedFlagChanged event
				if( sp_evModifiedFlagChanged != null )
					sp_evModifiedFlagChanged( m_bModified );
			}
		}

		public CUndoManager p_oUndoManager { get { return m_oUndoManager; } }

		/// <summary>
		/// Setting null removes the override, and p_fDefaultBorderSize falls back to the stored
		/// value.
		/// </summary>
		public DGetDefaultBorderSize p_delGetDefaultBorderSize { get { return m_delGetDefaultBorderSize; }
		                                                         set { m_delGetDefaultBorderSize = value; } }
		public DGetDefaultBorderColor p_delGetDefaultBorderColor { get { return m_delGetDefaultBorderColor; }
		                                                           set { m_delGetDefaultBorderColor = value; } }
		

		// ------------------------------------------------------------------
		// Manage doc
		// ------------------------------------------------------------------
		/// <summary> Determines if given drawing exists in this CAD document. </summary>
		public bool DrawingExists( string i_sDrawingId )
		{
			// Looks up by id only; the list is not consulted.
			return m_diDrawings.ContainsKey( i_sDrawingId );
		}
		
		
		/// <summary> Adds a new drawing to this CAD document. </summary>
		public CDrawingSet AddDrawing( string i_sDrawingId, SizeF i_szDrawingSize )
		{
			// A duplicate id is rejected with null, and the document is left untouched.
			if( DrawingExists( i_sDrawingId ) )
				return null;

			CDrawingSet oNewDrawing = new CDrawingSet( this, i_sDrawingId, i_szDrawingSize );
			m_liDrawings.Add( oNewDrawing );
			m_diDrawings.Add( i_sDrawingId, oNewDrawing );
			
			// The first drawing added becomes the selection, because SelectDrawing(null) picks
			// index 0. Later additions leave the selection as it is.
			if(m_liDrawings.Count == 1 )
				this.SelectDrawing( null );
			
			return oNewDrawing;
		}

		/// <summary> Adds a new Drawing. </summary>
		public bool AddDrawing( CDrawingSet i_oDrawingSet )
		{
			// Returns false for a duplicate id, and also when the set belongs to another document,
			// so one set cannot be registered in two documents.
			if (this.DrawingExists(i_oDrawingSet.p_sDrawingId))
				return false;

			if( i_oDrawingSet.p_oDrawingDoc != this )
				return false;

			m_liDrawings.Add( i_oDrawingSet );
			m_diDrawings.Add( i_oDrawingSet.p_sDrawingId, i_oDrawingSet );

			if(m_liDrawings.Count == 1 )
				this.SelectDrawing( null );

		  return true;
		}


		/// <summary> Gets a drawing specified by name. </summary>
		public CDrawingSet GetDrawing( string i_sDrawingId )
		{
			// Returns null for an unknown id instead of letting the dictionary throw
			// KeyNotFoundException.
			if( !DrawingExists( i_sDrawingId ) )
				return null;

			return m_diDrawings[i_sDrawingId];
		}

	
		/// <summary> Removes a drawing from this CAD document. </summary>
		public bool RemoveDrawing( CDrawingSet i_oDrawing )
		{
			// Removes the drawing from both collections; the result is true for any non-null
			// argument, whether or not it was present.
			if( i_oDrawing == null )
				return false;
			
			m_liDrawings.Remove( i_oDrawing );
			m_diDrawings.Remove( i_oDrawing.p_sDrawingId );
			
			// When the selected drawing is removed, the selection moves to the new first drawing.
			// If the document is now empty, the selection becomes null and no event fires.
			if( m_oSelectedDrawing == i_oDrawing )
				this.SelectDrawing( null );
			
			return true;
		}


	
		/// <summary> Removes all drawing from this CAD document. </summary>
		public void RemoveAllDrawings()
		{
			m_liDrawings.Clear();
			m_diDrawings.Clear();
			// With the list empty, SelectDrawing(null) clears the selection and returns false
			// without raising the change event.
			this.SelectDrawing( null );
		}
		
		
		/// <summary> Sets a drawig as a selected (visible) drawing. </summary>
		public bool SelectDrawing( CDrawingSet i_oDrawing )
		{
			// Reselecting the current drawing returns true and raises no event.
			if( i_oDrawing != null && i_oDrawing == m_oSelectedDrawing )
				return true;
			
			// Unselect current drawing - select first in the list if exists
			if( i_oDrawing == null ) 
			{
				// A null argument means "select the first drawing". For example, with drawings A
				// and B and B selected, SelectDrawing(null) selects A and fires the event.
				if( m_liDrawings.Count > 0 )
				{
					CDrawingSet oFirstDrawing = m_liDrawings[ 0 ];
					m_oSelectedDrawing = oFirstDrawing;
					
					// Fire SelectedDrawingChanged event
					if( CDrawingDoc.sp_evSelectedDrawingChanged != null )
						CDrawingDoc.sp_evSelectedDrawingChanged( m_oSelectedDrawing );
					
					return true;
				}
				else
				{
					// An empty document clears the selection without notifying subscribers.
					m_oSelectedDrawing = null;
					return false;
				}
			}
			
			// New drawing specified
			
			// Check if drawing exists
			if( !DrawingExists( i_oDrawing.p_sDrawingId ) )
				return false;

			// Selection always uses the document's own instance. If a different object carrying a
			// registered id is passed, the stored drawing for that id is selected and reported
			// instead.
			CDrawingSet oExtDrawing = this.GetDrawing( i_oDrawing.p_sDrawingId );

			if( i_oDrawing == oExtDrawing )
				m_oSelectedDrawing = i_oDrawing;
			else
				m_oSelectedDrawing = oExtDrawing;
			
			// Fire SelectedDrawingChanged event
			if( CDrawingDoc.sp_evSelectedDrawingChanged != null )
				CDrawingDoc.sp_evSelectedDrawingChanged( m_oSelectedDrawing );
			
			return true;
		}


		// ------------------------------------------------------------------
		// Drawing methods
		// ------------------------------------------------------------------

		public void Draw( Graphics i_oGraphics, EDrawMode i_eDrawMode )
		{
			// Only the selected drawing is painted; the other drawings are not drawn.
			DoDraw( i_oGraphics, i_eDrawMode );
		}



		// ------------------------------------------------------------------
		// Add draw objects
		// ------------------------------------------------------------------

		public CDrawObjBase AddDrawObj( CDrawingSet i_oDrawing, CDrawingLayer i_oLayer, EDrawObjType i_eDrawObjType,
		                                PointF i_ptDrawObjPos, bool i_bAbsolutePos, SizeF i_szDrawObjSize,
		                                float i_fRotAngle, string i_sImageFileName,
		                                float i_fBorderSize, Color i_colBorder )
		{
			// Adds the object to the drawing passed in rather than to the selected one; a null
			// drawing yields null.
			if( i_oDrawing != null )
				return	i_oDrawing.AddDrawObj( i_oLayer, i_eDrawObjType, i_ptDrawObjPos, i_bAbsolutePos, i_szDrawObjSize,
			                                   i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder );
			
			return null;
		}

		
		public CDrawObjBase AddDrawObj( CDrawingSet i_oDrawing, CDrawingLayer i_oLayer, EDrawObjType i_eDrawObjType,
		                                PointF i_ptDrawObjPos, bool i_bAbsolutePos, bool i_bPointsWithoutBorder,
		                                PointF[] i_arrPoints, bool i_bAbsolutePoints,
		                                float i_fRotAngle, string i_sImageFileName,
		                                float i_fBorderSize, Color i_colBorder )
		{
			if( i_oDrawing != null )
				return	i_oDrawing.AddDrawObj( i_oLayer, i_eDrawObjType, i_ptDrawObjPos, i_bAbsolutePos, i_bPointsWithoutBorder,
			                                   i_arrPoints, i_bAbsolutePoints,
			                                   i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder	);
			
			return null;
		}
		
		
		// ------------------------------------------------------------------
		// Handle mouse actions
		// ------------------------------------------------------------------

		public bool OnMouseDown( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
		{
			// Mouse input goes only to the selected drawing, and its result is passed through. The
			// result is false when nothing is selected.
			if( m_oSelectedDrawing != null )
				return m_oSelectedDrawing.OnMouseDown( i_ptMouseDocPos, i_eMouseButton );
			
			return false;
		}

		public bool OnMouseMove( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
		{
			if( m_oSelectedDrawing != null )
				return m_oSelectedDrawing.OnMouseMove( i_ptMouseDocPos, i_eMouseButton );
			
			return false;
		}
		
		public bool OnMouseUp( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
		{
			if( m_oSelectedDrawing != null )
				return m_oSelectedDrawing.OnMouseUp( i_ptMouseDocPos, i_eMouseButton );

			return false;
		}

		
		/// <summary>
		/// The wheel delta is forwarded unchanged, and nothing happens when nothing is selected.
		/// </summary>
		public void OnMouseWheel( PointF i_ptMouseDocPos, int i_nDelta )
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.OnMouseWheel( i_ptMouseDocPos, i_nDelta );
		}
		
		// ------------------------------------------------------------------
		// Handle keyboard actions
		// ------------------------------------------------------------------

		public void OnKeyDown( KeyEventArgs i_oEventArgs )
		{
			// Key events reach only the selected drawing; other drawings never see them.
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.OnKeyDown( i_oEventArgs );
		}

	
		public void OnKeyUp( KeyEventArgs i_oEventArgs )
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.OnKeyUp( i_oEventArgs );
		}


		// ------------------------------------------------------------------
		// Others
		// ------------------------------------------------------------------

		public static Cursor GetCursorShape()
		{
			// Static, so the cursor does not depend on which document or drawing is active.
			return CDrawingSet.GetCursorShape();
		}

	
		public Region GetInvalidateRegion( bool i_bOnlySelectedLayer )
		{
			
			// Returns null when nothing is selected, so callers must handle a missing region
			// before invalidating.
			if( m_oSelectedDrawing != null )
				return m_oSelectedDrawing.GetInvalidateRegion( i_bOnlySelectedLayer );
			
			return null;
		}


		public void NetSelect( Graphics i_oGraphics, RectangleF i_rcNetSelection )
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.NetSelect( i_oGraphics, i_rcNetSelection );
		}


		/// <summary>
		/// When nothing is selected, the ref rectangle comes back exactly as it was passed in.
		/// </summary>
		public void MoveSelectedObjects( Graphics i_oGraphics, PointF i_ptMouseDocPos,
		                                 ref RectangleF io_rcDocRegionToInvalidate )
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.MoveSelectedObjects( i_oGraphics, i_ptMouseDocPos, ref io_rcDocRegionToInvalidate );
		}


		public void RemoveSelectedObjects()
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.RemoveSelectedObjects();
		}

		
		public void BringToFrontSelectedObjects()
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.BringToFrontSelectedObjects();
		}

		
		public void SendToBackSelectedObjects()
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.SendToBackSelectedObjects();
		}


		public void CenterSelectedObjects( ECenterMode i_eCenterMode )
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.CenterSelectedObjects( i_eCenterMode );
		}

		
		/// <summary>
		/// The copy, cut and paste operations all act on the selected drawing only.
		/// </summary>
		public void CopySelectedObjects()
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.CopySelectedObjects();
		}


		public void CutSelectedObjects()
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.CutSelectedObjects();
		}


		public void PasteSelectedObjects()
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.PasteSelectedObjects();
		}


		public void ClipSelectedObjects( Graphics i_oGraphics, PointF[] i_arrClipPolygon, bool i_bKeepOuterPolygons )
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.ClipSelectedObjects( i_oGraphics, i_arrClipPolygon, i_bKeepOuterPolygons );
		}


		/// <summary>
		/// Like AddDrawObj, this acts on the drawing passed in, not on the selection.
		/// </summary>
		public void MakeHole( Graphics i_oGraphics, CDrawingSet i_oDrawing, CDrawingLayer i_oLayer,
		                      CDrawObjBase i_oHoleObj, bool i_bKeepInnerPolygons )
		{
			if( i_oDrawing != null )
				i_oDrawing.MakeHole( i_oGraphics, i_oLayer, i_oHoleObj, i_bKeepInnerPolygons );
		}

		
		/// <summary>
		/// Trimming affects only the selected drawing's selected objects.
		/// </summary>
		public void TrimSelectedObjects( ETrimmingSide i_eSide, float i_fSize, bool i_bRemove )
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.TrimSelectedObjects( i_eSide, i_fSize, i_bRemove );
		}

		
		public void ResetState()
		{
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.ResetState();
		}
		

		// ------------------------------------------------------------------
		// Private
		// ------------------------------------------------------------------
		private void DoDraw( Graphics i_oGraphics, EDrawMode i_eDrawMode )
		{
			// Draw is only a wrapper around this, so all painting goes through the null check
			// here.
			if( m_oSelectedDrawing != null )
				m_oSelectedDrawing.Draw( i_oGraphics, i_eDrawMode );
		}


		// ------------------------------------------------------------------
		// Members
		// ------------------------------------------------------------------
		private List< CDrawingSet > m_liDrawings = new List< CDrawingSet >();
		/// <summary>
		/// The capacity of 16 only pre-sizes the table; more drawings can be added.
		/// </summary>
		private Dictionary<string, CDrawingSet> m_diDrawings = new Dictionary<string, CDrawingSet>( 16 );
		/// <summary>
		/// Every forwarding method checks this for null, so with no selection they do nothing.
		/// </summary>
		private CDrawingSet m_oSelectedDrawing;
		private float m_fDefaultBorderSize = def_fDefaultBorderSize;
		private Color m_colDefaultBorderColor = def_colDefaultBorderColor;
		private bool m_bModified;
		/// <summary>
		/// Field initializers also run in the deserialization constructor, so a loaded document
		/// starts with a fresh undo manager.
		/// </summary>
		private CUndoManager m_oUndoManager = new CUndoManager();
		private DGetDefaultBorderSize m_delGetDefaultBorderSize;
		private DGetDefaultBorderColor m_delGetDefaultBorderColor;

		
		// ------------------------------------------------------------------
		// Events
		// ------------------------------------------------------------------
		public static event DSelectedDrawingChanged    sp_evSelectedDrawingChanged;
		/// <summary>
		/// Because the events are static, a subscriber stays referenced until it unsubscribes, and
		/// it hears changes from every document.
		/// </summary>
		public static event DModifiedFlagChanged       sp_evModifiedFlagChanged;
		
	}
	}
