/*
 * Holds one drawing: a named set of layers placed centred inside a fixed 22000 by 22000 layout
 * square, with one selected layer that receives all editing and input. The constructor or
 * SetDrawingSize works out the top-left margin and origin that map drawing coordinates into layout
 * coordinates, and AddDrawObj and RenderToBitmap both use that margin. Layers are kept in a list
 * that sets draw order and in a name dictionary for lookup, and every add, remove or
 * deserialization must keep the two in step. Most editing and mouse or key calls simply forward to
 * the selected layer and do nothing when no layer is selected. After binary deserialization,
 * OnDeserialization must run to rebuild the name dictionary, the layer owners and the selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections.Generic;

using MelmeNia.Core;
using static MelmeNia.Core.Defs;
using MelmeNia.Components;
using MelmeNia.Resources;

namespace MelmeNia.Data
{
    /// <summary>
    /// Uses custom ISerializable through a version-tagged buffer, plus IDeserializationCallback,
    /// because the layer name dictionary and selection are not stored and are rebuilt once the
    /// whole object graph exists.
    /// </summary>
    [Serializable]
    public class CDrawingSet : IDeserializationCallback, ISerializable
    {
        /// <summary>
        /// Fixed side lengths of the layout square; SetNewSize centres the drawing inside it and
        /// p_szMaxDrawingSize exposes it.
        /// </summary>
        private static readonly SizeF             m_szDefaultDrawingSize = new SizeF( 22000, 22000 );

        public CDrawingSet( CDrawingDoc i_oDocument, string i_sDrawingId, SizeF i_szDrawingSize )
        {
            m_oDocument = i_oDocument;
            // The id is kept as a copy made by CoreUtils.CloneString, not as the caller's
            // reference.
            m_sDrawingId = CoreUtils.CloneString( i_sDrawingId );

            // Derives the margin and origin now, so AddDrawObj and RenderToBitmap have a valid
            // offset from the start.
            SetDrawingSize( i_szDrawingSize );
        }

        #region Serialization/Deserialization
        // ISerializable implementation (serialization)
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public virtual void GetObjectData( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
        {
            FastSerializationWriter oSerializationWriter = FastSerializationWriter.GetWriter();

            // Format version tag; the deserialization constructor reads exactly this sequence in
            // the same order, so a new or reordered field needs a new version number on both
            // sides.
            oSerializationWriter.Write( 1 );

            oSerializationWriter.Write( m_sDrawingId );
            oSerializationWriter.Write( m_sDrawingLabel );

            // Each layer is written through its own serialization; the name dictionary and
            // selected layer are left out and rebuilt in OnDeserialization.
            oSerializationWriter.Write< CDrawingLayer >( m_liLayers );

            // Margin and origin are stored as well as the size, so a loaded drawing keeps its
            // saved layout offsets without calling SetNewSize again.
            oSerializationWriter.Write( m_szDrawingSize );

            oSerializationWriter.Write( m_szTopLeftMargin );

            oSerializationWriter.Write( m_ptOrigin );

            oSerializationWriter.AddBufferToSerializationInfo( i_oSerializationInfo, SerializationDefs.AppDataName );
        }

        // ISerializable implementation (deserialization). 
        protected CDrawingSet( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
        {
            FastSerializationReader oSerializationReader = FastSerializationReader.GetReader( i_oSerializationInfo, SerializationDefs.AppDataName );

            // Version 1 reads the fields in write order and returns; a higher version throws, and
            // a version below 1 leaves every field at its initializer default, with an empty layer
            // list.
            int nVersion = oSerializationReader.ReadInt32();
            if( nVersion == 1 )
            {
                m_sDrawingId = oSerializationReader.ReadString();
                m_sDrawingLabel = oSerializationReader.ReadString();

                m_liLayers = oSerializationReader.ReadList< CDrawingLayer >();

                m_szDrawingSize = oSerializationReader.ReadSizeF();

                m_szTopLeftMargin = oSerializationReader.ReadSizeF();

                m_ptOrigin = oSerializationReader.ReadPointF();

                return;
            }

            if( nVersion > 1 )
                throw new CRoomDocumentNewerVersionException( ResourceManagerEx.GetString( ResourceIds.IDC_DrawingSetNewerDocumentError ) );
        }

        /// <summary>
        /// Runs after the whole graph is deserialized, so every layer is complete when it gets this
        /// set as its owner and is registered by name.
        /// </summary>
        public void OnDeserialization( object i_oSender )
        {
            foreach( CDrawingLayer oLayer in m_liLayers )
            {
                oLayer.f_SetDrawingOwner( this );

                // The indexer overwrites instead of throwing, so if two stored layers share a
                // name, the later one wins the lookup while both stay in the list.
                m_dictLayerNames[ oLayer.p_sLayerName ] = oLayer;
            }

            // Select layer #1
            SelectLayer( null );
        }
        #endregion Serialization/Deserialization

        #region Accessors
        public CDrawingDoc p_oDrawingDoc
        {
            get
            {
                return m_oDocument;
            }
        }
        /// <summary>
        /// The deserialization constructor never sets the document, so a loaded set gets it here.
        /// </summary>
        internal void SetDrawingDoc( CDrawingDoc i_oDocument )
        {
            m_oDocument = i_oDocument;
        }

        public string p_sDrawingId
        {
            get
            {
                return m_sDrawingId;
            }

            set
            {
                m_sDrawingId = value;
            }
        }

        public string p_sDrawingLabel
        {
            get
            {
                return m_sDrawingLabel;
            }

            set
            {
                m_sDrawingLabel = value;
            }
        }

        /// <summary>
        /// Returns the live list, which sets draw order; adding or removing through it skips the
        /// name dictionary and selection that AddLayer and RemoveLayer maintain.
        /// </summary>
        public List< CDrawingLayer > p_liLayers
        {
            get
            {
                return m_liLayers;
            }
        }

        public CDrawingLayer p_oSelectedLayer
        {
            get
            {
                return m_oSelectedLayer;
            }
        }

        public SizeF p_szMaxDrawingSize
        {
            get
            {
                return m_szDefaultDrawingSize;
            }
        }

        public SizeF p_szDrawingSize
        {
            get
            {
                return m_szDrawingSize;
            }
        }

        public SizeF p_szTopLeftMargin
        {
            get
            {
                return m_szTopLeftMargin;
            }
        }

        public PointF p_ptOrigin
        {
            get
            {
                return m_ptOrigin;
            }
        }

        /// <summary>
        /// Centre of the drawing in layout coordinates; because the origin is the bottom-left
        /// corner, Y is reduced by half the height. With a 10000 by 6000 drawing the origin is
        /// (6000, 14000), so the midpoint is (11000, 11000), the centre of the layout square.
        /// </summary>
        public PointF p_ptMidPoint
        {
            get
            {
                return new PointF( m_ptOrigin.X + m_szDrawingSize.Width / 2.0f, m_ptOrigin.Y - m_szDrawingSize.Height / 2.0f );
            }
        }
        
        /// <summary>
        /// Static and forwarded to CDrawingLayer, so the setting applies to all layers of all
        /// drawing sets at once.
        /// </summary>
        public static bool sp_bSnapObjectsEnabled
        {
            get
            {
                return CDrawingLayer.sp_bSnapObjectsEnabled;
            }

            set
            {
                CDrawingLayer.sp_bSnapObjectsEnabled = value;
            }
        }
        #endregion Accessors

        /// <summary>
        /// The size is stored before SetNewSize recomputes margin and origin from it; the layers
        /// and their objects are not moved.
        /// </summary>
        public void SetDrawingSize( SizeF i_szDrawingSize )
        {
            m_szDrawingSize = i_szDrawingSize;

            SetNewSize( i_szDrawingSize );
        }

        public bool LayerExists( string i_sLayerName )
        {
            return m_dictLayerNames.ContainsKey( i_sLayerName );
        }

        /// <summary>
        /// Returns null and changes nothing when the name is already used. The first layer ever
        /// added to an empty set becomes the selected layer.
        /// </summary>
        public CDrawingLayer AddLayer( string i_sLayerName )
        {
            // Check that we don't already have this layer

            if( LayerExists( i_sLayerName ) )
                return null;    // Layer already exists with this name!! Don't add it!

            CDrawingLayer oDrawingLayer = new CDrawingLayer( this, i_sLayerName );
            
            m_liLayers.Add( oDrawingLayer );

            m_dictLayerNames.Add( i_sLayerName, oDrawingLayer );

            if( m_liLayers.Count == 1 )
                SelectLayer( null );    // Select the first layer 

            return oDrawingLayer;
        }

        /// <summary>
        /// Looks the layer up by name in the dictionary; returns null for an unknown name.
        /// </summary>
        public CDrawingLayer GetLayer( string i_sLayerName )
        {
            if( !LayerExists( i_sLayerName ) )
                return null;

            return m_dictLayerNames[ i_sLayerName ];
        }

        /// <summary>
        /// Returns true for any non-null layer, even one not held by this set. When the removed
        /// layer was selected, selection falls back to the first remaining layer, or to none if the
        /// list is now empty.
        /// </summary>
        public bool RemoveLayer( CDrawingLayer i_oLayer )
        {
            if( i_oLayer == null )
                return false;

            m_liLayers.Remove( i_oLayer );
            
            m_dictLayerNames.Remove( i_oLayer.p_sLayerName );

            // If this is the selected layer, then select the 1st layer
            if( m_oSelectedLayer == i_oLayer )
                SelectLayer( null );

            return true;
        }
        
        /// <summary>
        /// Null means select the first layer in the list. Reselecting the current layer returns at
        /// once and keeps its object selection; any other call first clears the object selection on
        /// the old layer, even if the new layer is then refused.
        /// </summary>
        public bool SelectLayer( CDrawingLayer i_oLayer )
        {
            if( i_oLayer != null )
            {
                if( i_oLayer == m_oSelectedLayer )
                    return true;    // Nothing to do
            }

            if( m_oSelectedLayer != null )
                m_oSelectedLayer.UnSelectAll();

            if( i_oLayer == null )
            {
                // Selecting layer #1
                if( m_liLayers.Count > 0 )
                {
                    CDrawingLayer oFirstLayer = m_liLayers[ 0 ];
                    
                    m_oSelectedLayer = oFirstLayer;

                    return true;
                }

                m_oSelectedLayer = null;

                return false;
            }

            // The layer is accepted only if its name is registered; on false the old layer stays
            // selected, with its objects already unselected.
            if( !LayerExists( i_oLayer.p_sLayerName ) )
                return false;

            // Change selection to this layer
            m_oSelectedLayer = i_oLayer;

            return true;
        }

        public bool SetLayerVisibility( CDrawingLayer i_oLayer, bool i_bVisible )
        {
            if( i_oLayer == null )
                return false;

            i_oLayer.p_bVisible = i_bVisible;

            return true;
        }

        /// <summary>
        /// Layers are drawn in list order, so later layers paint over earlier ones.
        /// </summary>
        public void Draw( Graphics i_oGraphics, EDrawMode i_eDrawMode ) 
        {
            DrawSet( i_oGraphics, i_eDrawMode );
        }

        #region Draw Objects
        /// <summary>
        /// Adds a sized object to the given layer; a position that is not absolute is shifted by
        /// the top-left margin first.
        /// </summary>
        public CDrawObjBase AddDrawObj( CDrawingLayer i_oLayer, EDrawObjType i_eDrawObjType, PointF i_ptDrawObjPos, bool i_bAbsolutePos, SizeF i_szDrawObjSize, float i_fRotAngle, string i_sImageFileName, float i_fBorderSize, Color i_colBorder )
        {
            return AddDrawObj_Private( i_oLayer, i_eDrawObjType, i_ptDrawObjPos, i_bAbsolutePos, i_szDrawObjSize, i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder );
        }
        
        /// <summary>
        /// Adds a point-based object; see the private overload for how the position and the points
        /// are combined.
        /// </summary>
        public CDrawObjBase AddDrawObj( CDrawingLayer i_oLayer, EDrawObjType i_eDrawObjType, PointF i_ptDrawObjPos, bool i_bAbsolutePos, bool i_bPointsWithoutBorder, PointF[] i_arrPoints, bool i_bAbsolutePoints, float i_fRotAngle, string i_sImageFileName, float i_fBorderSize, Color i_colBorder )
        {
            return AddDrawObj_Private( i_oLayer, i_eDrawObjType, i_ptDrawObjPos, i_bAbsolutePos, i_bPointsWithoutBorder, i_arrPoints, i_bAbsolutePoints, i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder );
        }
        #endregion Draw Objects

        #region Event Handlers
        /// <summary>
        /// Mouse and key handlers take document positions and hand them to the selected layer; with
        /// no selected layer they return false or do nothing.
        /// </summary>
        public bool OnMouseDown( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
        {
            if( m_oSelectedLayer != null )
                return m_oSelectedLayer.OnMouseDown( i_ptMouseDocPos, i_eMouseButton );

            return false;
        }

        public bool OnMouseMove( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
        {
            if( m_oSelectedLayer != null )
                return m_oSelectedLayer.OnMouseMove( i_ptMouseDocPos, i_eMouseButton );

            return false;
        }

        public bool OnMouseUp( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
        {
            if( m_oSelectedLayer != null )
                return m_oSelectedLayer.OnMouseUp( i_ptMouseDocPos, i_eMouseButton );

            return false;
        }

        public void OnMouseWheel( PointF i_ptMouseDocPos, int i_nDelta )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.OnMouseWheel( i_ptMouseDocPos, i_nDelta );
        }
        public void OnKeyDown( KeyEventArgs i_oEventArgs )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.OnKeyDown( i_oEventArgs );
        }

        public void OnKeyUp( KeyEventArgs i_oEventArgs )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.OnKeyUp( i_oEventArgs );
        }
        #endregion Event Handlers

        /// <summary>
        /// Static, so the cursor comes from state shared by all layers and not from this set.
        /// </summary>
        public static Cursor GetCursorShape()
        {
            return CDrawingLayer.sp_oCursor;
        }

        /// <summary>
        /// With the flag set, only the selected layer's region is returned, or null when nothing is
        /// selected; otherwise the regions of all layers are merged.
        /// </summary>
        public Region GetInvalidateRegion( bool i_bOnlySelectedLayer )
        {
            if( i_bOnlySelectedLayer )
            {
                // Return the the currently selected layer invalidate region
                if( m_oSelectedLayer != null )
                    return m_oSelectedLayer.GetInvalidateRegion();

                return null;
            }

            // Union all the layers invalidate regions and return that

            Region oGlobalRegion = null;

            // The first non-null region becomes the accumulator and later ones are unioned into
            // it, so that layer's region object is changed in place. The result is null when no
            // layer reports a region.
            foreach( CDrawingLayer oLayer in m_liLayers )
            {
                Region oRegion = oLayer.GetInvalidateRegion();

                if( oRegion == null )
                    continue;

                if( oGlobalRegion == null )
                {
                    oGlobalRegion = oRegion;
                    continue;
                }

                oGlobalRegion.Union( oRegion );
            }

            return oGlobalRegion;
        }

        /// <summary>
        /// The selection rectangle and the Graphics go to the selected layer only; objects on other
        /// layers are never picked.
        /// </summary>
        public void NetSelect( Graphics i_oGraphics, RectangleF i_rcNetSelection )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.NetSelect( i_oGraphics, i_rcNetSelection );
        }

        /// <summary>
        /// The layer may grow the caller's rectangle through the ref argument so the caller can
        /// repaint the moved area.
        /// </summary>
        public void MoveSelectedObjects( Graphics i_oGraphics, PointF i_ptMouseDocPos, ref RectangleF io_rcDocRegionToInvalidate )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.MoveSelectedObjects( i_oGraphics, i_ptMouseDocPos, ref io_rcDocRegionToInvalidate );
        }

        public void RemoveSelectedObjects()
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.RemoveSelectedObjects();
        }

        public void BringToFrontSelectedObjects()
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.BringToFrontSelectedObjects();
        }

        public void SendToBackSelectedObjects()
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.SendToBackSelectedObjects();
        }

        public void CenterSelectedObjects( ECenterMode i_eCenterMode )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.CenterSelectedObjects( i_eCenterMode );
        }
        
        public void CopySelectedObjects()
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.CopySelectedObjects();
        }
         
        public void CutSelectedObjects()
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.CutSelectedObjects();
        }

        public void PasteSelectedObjects()
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.PasteSelectedObjects();
        }

        public void ClipSelectedObjects( Graphics i_oGraphics, PointF[] i_arrClipPolygon, bool i_bKeepOuterPolygons )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.ClipSelectedObjects( i_oGraphics, i_arrClipPolygon, i_bKeepOuterPolygons );
        }

        /// <summary>
        /// Unlike the other editing calls, this works on the layer it is given rather than the
        /// selected one, and does nothing when that layer is null.
        /// </summary>
        public void MakeHole( Graphics i_oGraphics, CDrawingLayer i_oLayer, CDrawObjBase i_oHoleObj, bool i_bKeepInnerPolygons )
        {
            if( i_oLayer != null )
                i_oLayer.MakeHole( i_oGraphics, i_oHoleObj, i_bKeepInnerPolygons );
        }

        public void TrimSelectedObjects( MathUtils.ETrimmingSide i_eSide, float i_fSize, bool i_bRemove )
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.TrimSelectedObjects( i_eSide, i_fSize, i_bRemove );
        }

        /// <summary>
        /// Renders the whole drawing, scaled so that its longer side is about the given pixel size;
        /// o_szRenderSize gets the scaled drawing size even when a power-of-two bitmap is
        /// requested.
        /// </summary>
        public Bitmap RenderToBitmap( int i_nMaxBitmapSize, bool i_bPowSize, Brush i_brushBackground, EDrawMode i_eDrawMode, out Size o_szRenderSize )
        {
            return RenderToBitmap_Private( i_nMaxBitmapSize, i_bPowSize, i_brushBackground, i_eDrawMode, out o_szRenderSize );
        }

        /// <summary>
        /// Only the selected layer's state is reset.
        /// </summary>
        public void ResetState()
        {
            if( m_oSelectedLayer != null )
                m_oSelectedLayer.ResetState();
        }

        #region Private methods
        private void DrawSet( Graphics i_oGraphics, EDrawMode i_eDrawMode )
        {
            foreach( CDrawingLayer oLayer in m_liLayers )
            {
                oLayer.Draw( i_oGraphics, i_eDrawMode );
            }
        }

        /// <summary>
        /// Shifts a drawing-relative position by the margin into layout coordinates. With margin
        /// (6000, 8000), position (100, 200) becomes (6100, 8200); an absolute position is passed
        /// unchanged.
        /// </summary>
        private CDrawObjBase AddDrawObj_Private( CDrawingLayer i_oLayer, EDrawObjType i_eDrawObjType, PointF i_ptDrawObjPos, bool i_bAbsolutePos, SizeF i_szDrawObjSize, float i_fRotAngle, string i_sImageFileName, float i_fBorderSize, Color i_colBorder )
        {
            if( i_oLayer == null )
                return null;    // Invalid layer

            PointF ptDrawObjPos = i_ptDrawObjPos;

            if( i_bAbsolutePos == false )
            {
                // Transform doc coordinates to layout coordinates
                ptDrawObjPos.X += m_szTopLeftMargin.Width;
                ptDrawObjPos.Y += m_szTopLeftMargin.Height;
            }

            return i_oLayer.AddDrawObj( i_eDrawObjType, ptDrawObjPos, i_szDrawObjSize, i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder );
        }

        /// <summary>
        /// Points that are not absolute are taken as offsets from the object position: a copy of
        /// the array is moved by the position, plus the margin when the position is not absolute
        /// either. Absolute points are passed as given, and the position is then ignored.
        /// </summary>
        private CDrawObjBase AddDrawObj_Private( CDrawingLayer i_oLayer, EDrawObjType i_eDrawObjType, PointF i_ptDrawObjPos, bool i_bAbsolutePos, bool i_bPointsWithoutBorder, PointF[] i_arrPoints, bool i_bAbsolutePoints, float i_fRotAngle, string i_sImageFileName, float i_fBorderSize, Color i_colBorder )
        {
            if( i_oLayer == null )
                return null;    // Invalid layer

            PointF[] arrPoints = i_arrPoints;

            if( i_bAbsolutePoints == false )
            {
                if( i_bAbsolutePos == false )
                {
                    // Transform doc coordinates to layout coordinates
                    arrPoints = ( PointF[] )i_arrPoints.Clone();
                    PointF ptDrawObjPos = new PointF( i_ptDrawObjPos.X + m_szTopLeftMargin.Width, i_ptDrawObjPos.Y + m_szTopLeftMargin.Height );
                    MathUtils.MoveByOffset( ref arrPoints, ptDrawObjPos );
                }
                else
                {
                    // Transform doc coordinates to layout coordinates
                    arrPoints = ( PointF[] )i_arrPoints.Clone();
                    MathUtils.MoveByOffset( ref arrPoints, i_ptDrawObjPos );
                }
            }

            return i_oLayer.AddDrawObj( i_eDrawObjType, i_bPointsWithoutBorder, arrPoints, i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder );
        }

        /// <summary>
        /// Centres the drawing in the layout square. For 10000 by 6000 the margin is (6000, 8000)
        /// and the origin, the drawing's bottom-left corner with Y pointing down, is (6000, 14000).
        /// A drawing larger than the square gives negative margins.
        /// </summary>
        private void SetNewSize( SizeF i_szDrawingSize )
        {
            SizeF szMaxDrawingSize = m_szDefaultDrawingSize;

            // Set the top left margin
            float fLeftMargin = ( szMaxDrawingSize.Width - i_szDrawingSize.Width  ) / 2.0f;
            float fHeightMargin = ( szMaxDrawingSize.Height - i_szDrawingSize.Height ) / 2.0f;

            m_szTopLeftMargin = new SizeF( fLeftMargin, fHeightMargin );

            // Calc the drawing origin
            m_ptOrigin = new PointF( m_szTopLeftMargin.Width, m_szTopLeftMargin.Height + i_szDrawingSize.Height );
        }

        private Bitmap RenderToBitmap_Private( int i_nMaxBitmapSize, bool i_bPowSize, Brush i_brushBackground, EDrawMode i_eDrawMode, out Size o_szRenderSize )
        {
            // A zero-sized drawing uses 1 as its longer side so the division below cannot divide
            // by zero; the scale is set to 1 when it comes out as 0, for example when the
            // requested size is 0.
            float fMaxDrawingSideSize = Math.Max( m_szDrawingSize.Width, m_szDrawingSize.Height );
            if( fMaxDrawingSideSize == 0 )
                fMaxDrawingSideSize = 1;

            float fScalingFactor = ( float )i_nMaxBitmapSize / fMaxDrawingSideSize;
            if( fScalingFactor == 0 )
                fScalingFactor = 1;

            // Calc bitmap size
            int nBitmapSaveWidth = ( int )Math.Round( m_szDrawingSize.Width * fScalingFactor, 0 );
            int nBitmapSaveHeight = ( int )Math.Round( m_szDrawingSize.Height * fScalingFactor, 0 );

            o_szRenderSize = new Size( nBitmapSaveWidth, nBitmapSaveHeight );

            // Doubles from 1 up to the first power of two not below each side, so 1000 by 636
            // becomes a 1024 by 1024 bitmap; the drawing fills the top-left corner and the rest
            // shows only the background.
            if( i_bPowSize )
            {
                // Calc power of 2 bitmap size
                int nBitmapWidth = 1;
                for( ; nBitmapWidth < nBitmapSaveWidth; nBitmapWidth *= 2 )
                    ;

                int nBitmapHeight = 1;
                for( ; nBitmapHeight < nBitmapSaveHeight; nBitmapHeight *= 2 )
                    ;

                nBitmapSaveWidth = nBitmapWidth;
                nBitmapSaveHeight = nBitmapHeight;
            }

            // Allocate bitmap
            Bitmap oBitmap = new Bitmap( nBitmapSaveWidth, nBitmapSaveHeight );

            Graphics oGraphics = Graphics.FromImage( oBitmap );

            oGraphics.FillRectangle( i_brushBackground, 0, 0, nBitmapSaveWidth, nBitmapSaveHeight );

            // By default Graphics prepends transforms, so a layout point is scaled first and then
            // shifted; a point x becomes (x - margin) * scale, and the drawing's top-left corner
            // lands on pixel (0, 0).
            oGraphics.TranslateTransform( -m_szTopLeftMargin.Width * fScalingFactor, -m_szTopLeftMargin.Height * fScalingFactor );
            oGraphics.ScaleTransform( fScalingFactor, fScalingFactor );

            oGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            oGraphics.SmoothingMode = SmoothingMode.HighQuality;

            Draw( oGraphics, i_eDrawMode );

            // In demo mode a watermark string is drawn centred on the rendered drawing area, given
            // in layout coordinates because the transform above still applies. The integer size is
            // halved before the division by the scale.
            if( RegistrationManager.sp_bDemoMode )
            {
                PointF pt = new PointF( m_szTopLeftMargin.Width + o_szRenderSize.Width / 2 / fScalingFactor, m_szTopLeftMargin.Height + o_szRenderSize.Height / 2 / fScalingFactor );
                oGraphics.DrawString( m_sRenderStringForDemoMode3, m_oRenderFont3ForDemoMode, m_oRenderBrushForDemoMode, pt.X, pt.Y, m_oRenderStringFormat );
            }

            // Only the Graphics is disposed; the caller owns the returned bitmap.
            oGraphics.Dispose();

            return oBitmap;
        }
        #endregion Private methods

        #region Class Data
        private CDrawingDoc   m_oDocument;
        private string m_sDrawingId;
        private string m_sDrawingLabel;

        // Layers data
        private List<CDrawingLayer> m_liLayers = new List<CDrawingLayer>(); 
        /// <summary>
        /// Name index kept beside m_liLayers; AddLayer, RemoveLayer and OnDeserialization keep the
        /// two in step, and LayerExists, GetLayer and SelectLayer rely on it.
        /// </summary>
        private Dictionary<string, CDrawingLayer> m_dictLayerNames = new Dictionary< string, CDrawingLayer >( 8 );
        /// <summary>
        /// Target of all forwarded editing and input calls; null only when there are no layers or
        /// after a failed selection of the first layer.
        /// </summary>
        private CDrawingLayer  m_oSelectedLayer;

        // Size and locations
        private SizeF          m_szDrawingSize = new SizeF( 0, 0 );
        /// <summary>
        /// Offset from drawing coordinates to layout coordinates, recalculated by SetNewSize or
        /// restored by deserialization.
        /// </summary>
        private SizeF          m_szTopLeftMargin = new SizeF( 0, 0 );
        private PointF         m_ptOrigin = new PointF( 0, 0 );

        // Render bitmap
        private static readonly Brush m_oRenderBrushForDemoMode = new SolidBrush( Color.FromArgb( 80, 255, 0, 0 ) );
        private static readonly Font m_oRenderFont3ForDemoMode = new Font( FontDefs.sc_sRenderDemoModeRenderFontFamily_3, 115.0f, FontStyle.Bold );
        private static readonly StringFormat m_oRenderStringFormat = new StringFormat();

        private static readonly string m_sRenderStringForDemoMode3 = string.Empty; 
        #endregion Class Data

        /// <summary>
        /// Sets up the shared centred string format and builds the watermark text from format
        /// strings defined elsewhere, before any instance renders.
        /// </summary>
        static CDrawingSet()
        {
            m_oRenderStringFormat.Alignment = StringAlignment.Center;
            m_oRenderStringFormat.LineAlignment = StringAlignment.Center;

            // Make the format string
            m_sRenderStringForDemoMode3 = string.Format( StringDefs.DemoModeWaterMark,
                                                            ProductDefs.GetProductNameAndVersion(),
                                                            ResourceManagerEx.GetString( ResourceIds.IDD_OptionsPreferences ).Amp(),
                                                            ProductDefs.def_sCompanyWWW );
        }
    }
}
