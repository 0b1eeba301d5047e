/*
 * Holds one named layer of drawing objects and the editing logic around it. That logic covers
 * selection, mouse-driven picking and dragging with snapping, clipboard copy, cut and paste,
 * z-order changes and centring, plus clipping, hole cutting and trimming of library-item outlines.
 * Objects are never taken out of the list: deletion sets p_bDeleted, and drawing, hit testing,
 * saving and selection skip flagged objects. Most edits record mementos in a CUndoStep from the
 * owning document's undo manager, so p_oDrawing must be set first. Mouse, modifier-key, cursor and
 * drag state are static and shared by every layer, and notifications go out through static events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;
using MelmeNia.Core;
using MelmeNia.Resources;
using MelmeNia.Components;



namespace MelmeNia.Data
{
	/// <summary>
	/// Serialization is done by hand through ISerializable. GetObjectData writes one versioned
	/// buffer, and the protected constructor reads it back. Once the whole object graph is rebuilt,
	/// OnDeserialization notifies selection listeners.
	/// </summary>
	[Serializable]
	public class CDrawingLayer : ISerializable, IDeserializationCallback
	{
        //delegates
        public delegate bool DAddObjectCheck( CDrawingLayer i_oDrawingLayer, CDrawObjBase i_oDrawObjToAdd, int i_nCookie );
        /// <summary>
        /// Handlers receive the layer's own selection list, not a copy, and it may be empty. Every
        /// raise in this class passes m_liSelectedObjects as it stands after the change.
        /// </summary>
        public delegate void DSelectedObjectsChanged( CDrawingLayer i_oDrawingLayer,
                                                      List<CDrawObjBase> i_liSelectedObjects );
        /// <summary>
        /// Raised on each drag step with m_liObjectsToMove, the moved objects in drag order, with
        /// the object found under the cursor first when there is one.
        /// </summary>
        public delegate void DSelectedObjectsMoved( CDrawingLayer i_oDrawingLayer,
                                                    List<CDrawObjBase> i_liSelectedObjects );
        /// <summary>
        /// Receives the number of selected objects at the moment of copy or cut. It is raised
        /// before the empty check, so a count of 0 is reported too.
        /// </summary>
        public delegate void DClipboardStateChanged( CDrawingLayer i_oDrawingLayer,
                                                     int i_nObjectsInClipboard );

        //fields
        private CDrawingSet m_oDrawing;

        /// <summary>
        /// Name shown for the layer. The constructor stores it through CoreUtils.CloneString, while
        /// the property setter assigns it directly.
        /// </summary>
        private string m_sLayerName;

        /// <summary>
        /// All objects of the layer in drawing order: index 0 is drawn first and lies at the
        /// bottom, and the last item is on top. Deleted objects stay here with p_bDeleted set, so
        /// indexes and undo mementos can keep referring to them.
        /// </summary>
        private List<CDrawObjBase> m_liObjects = new List<CDrawObjBase>();

        /// <summary>
        /// Selection in the order objects were selected. It must hold the same objects as
        /// m_setSelectedObjects. Clone, paste, z-order, clip and trim operations replace both
        /// references with new collections, so a list obtained earlier may no longer be the
        /// selection.
        /// </summary>
        private List<CDrawObjBase> m_liSelectedObjects = new List<CDrawObjBase>();

        /// <summary>
        /// Mirror of m_liSelectedObjects used for constant-time membership tests in
        /// f_IsDrawObjSelected, f_SelectDrawObj and f_UnSelectDrawObj.
        /// </summary>
        private HashSet<CDrawObjBase> m_setSelectedObjects = new HashSet<CDrawObjBase>();

        /// <summary>
        /// Drag cache built on the first MoveSelectedObjects call after a mouse press, while
        /// s_bMovePrepared is false. It holds the selected objects, with the first one under the
        /// cursor moved to the front, and is reused on every later step of the same drag.
        /// </summary>
        private List<CDrawObjBase> m_liObjectsToMove = new List<CDrawObjBase>();

        /// <summary>
        /// Drag cache of the layer's unselected, undeleted snap objects that a dragged snap object
        /// may snap to. It is rebuilt with the other cache, and only while snapping is enabled.
        /// </summary>
        private List<CDrawObjSnap> m_liSnapObjects = new List<CDrawObjSnap>();

        private bool m_bVisible = true;

        /// <summary>
        /// Step added to the paste position again and again, for as long as a live selectable
        /// object already sits at exactly that position.
        /// </summary>
        private static readonly PointF s_ptPasteOffset = new PointF( 50.0F, 50.0F );

        /// <summary>
        /// Last mouse position passed to OnMouseMove. OnKeyDown and OnKeyUp hit-test it again so
        /// the cursor follows modifier changes without mouse movement.
        /// </summary>
        private static PointF s_ptLastMouseDocPos;

		private static Cursor s_oCursor = Cursors.Default;

		/// <summary>
		/// Button flags are static, so a press on one layer is seen by all. OnMouseDown sets a flag
		/// only while the other two are clear, so at most one button counts as down at a time.
		/// </summary>
		private static bool s_bLeftButtonDown = false;

        private static bool s_bRightButtonDown = false;

        private static bool s_bMiddleButtonDown = false;

        /// <summary>
        /// Modifier flags copied from the last key event. Shift toggles or extends the selection on
        /// click, and Control makes the next drag clone the selection.
        /// </summary>
        private static bool s_bShiftPressed = false;

        private static bool s_bControlPressed = false;

        /// <summary>
        /// When false while Control is held, the next drag step clones the selection. OnMouseDown
        /// clears it if Control is down, and MoveSelectedObjects sets it after cloning, so one drag
        /// clones only once.
        /// </summary>
        private static bool s_bSelectionCloned = false;

        /// <summary>
        /// Set once the drag caches are built. OnMouseDown clears it so that every new press
        /// rebuilds them from the current selection.
        /// </summary>
        private static bool s_bMovePrepared = false;

        /// <summary>
        /// Turns snapping on or off for every layer. It is checked both when the caches are built
        /// and on each drag step.
        /// </summary>
        private static bool s_bSnapObjectsEnabled = true;

        /// <summary>
        /// Undo step holding the selection's state before a drag. OnMouseDown creates it when a
        /// press lands on an object, and OnMouseUp pushes it only if the first object really moved.
        /// Otherwise it is discarded at the next press.
        /// </summary>
        private CUndoStep m_oMoveUndoStep;

        /// <summary>
        /// Optional veto consulted before any object joins a layer. A false return skips that
        /// object, and the int argument is the cookie shared by one batch.
        /// </summary>
        private static DAddObjectCheck s_delAddObjectCheck;

        private static bool s_bObjectsIntersectionsVisible = true;

        private static Color s_colObjectsIntersections = Color.HotPink;

        /// <summary>
        /// Checkerboard brush used to paint overlaps between objects. It uses the intersection
        /// colour on a transparent background and is rebuilt whenever sp_colObjectsIntersections is
        /// set.
        /// </summary>
        private static HatchBrush s_brObjectsIntersections = new HatchBrush( HatchStyle.SmallCheckerBoard, s_colObjectsIntersections, Color.Transparent );

        private static DSelectedObjectsChanged s_delSelectedObjectsChanged;

        private static DSelectedObjectsMoved s_delSelectedObjectsMoved;

        private static DClipboardStateChanged s_delClipboardStateChanged;



        //ctors
		public CDrawingLayer( CDrawingSet i_oDrawing, string i_sLayerName )
		{
            // The owner is needed later, because every undo step is created through
            // p_oDrawing.p_oDrawingDoc.p_oUndoManager.
            m_oDrawing = i_oDrawing;
			m_sLayerName = CoreUtils.CloneString( i_sLayerName );
        } //ctor


        /// <summary>
        /// Field initializers still run on this path, so the collections start empty and visibility
        /// starts true. m_oDrawing stays null until f_SetDrawingOwner assigns the owner, and edits
        /// that create undo steps need it.
        /// </summary>
        protected CDrawingLayer( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
        {
            // Reads the single buffer stored under the key "all", the same key GetObjectData
            // writes it to.
            FastSerializationReader oReader = FastSerializationReader.GetReader( i_oSerializationInfo, "all" );

            int nVersion = oReader.ReadInt32();

            // Version 1 carries the name and the object list. A higher version throws with the
            // message below. A version below 1 reads nothing further, which leaves the name null
            // and the list empty.
            if( nVersion == 1 )
            {
                m_sLayerName = oReader.ReadString();
                // Objects flagged deleted were filtered out when saving, so every object loaded
                // here is live.
                m_liObjects = oReader.ReadList<CDrawObjBase>();
            }
            else if( nVersion > 1 )
            {
                string sErrorMsg = "Нельзя загрузить файл, созданный в более новой версии программы";
                // Thrown so the caller can refuse a file written by a newer format instead of
                // misreading its contents.
                throw new CRoomDocumentNewerVersionException(sErrorMsg);
            } //if else
        } //ctor


        /// <summary>
        /// The link demand limits callers to code holding the serialization-formatter permission,
        /// as is usual for ISerializable.GetObjectData.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public virtual void GetObjectData( SerializationInfo i_oSerializationInfo,
                                           StreamingContext i_oStreamingContext )
        {
            // The first value written is the format version read by the deserialization
            // constructor, followed by the name and then the live objects.
            FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();

            //should increment version number when significant changes are made
            oWriter.Write( 1 );

            oWriter.Write( m_sLayerName );

            List<CDrawObjBase> liDrawObjsToSave = new List<CDrawObjBase>( m_liObjects.Count );
            foreach( CDrawObjBase oDrawObj in m_liObjects )
            {
                // Deleted objects are left out of the file, so a reload contains only what is
                // visible in the layer.
                if( oDrawObj.p_bDeleted )
                    continue;

                liDrawObjsToSave.Add( oDrawObj );
            } //foreach
            oWriter.Write( liDrawObjsToSave );
            liDrawObjsToSave.Clear();

            // The whole buffer goes under the single key "all", which the deserialization
            // constructor expects.
            oWriter.AddBufferToSerializationInfo( i_oSerializationInfo, "all" );
        } //GetObjectData


		/// <summary>
		/// Runs after the whole object graph is rebuilt. Selection is not saved, so listeners are
		/// told about an empty selection for this layer.
		/// </summary>
		public void OnDeserialization( object i_oSender )
        {
            // A local copy of the delegate is taken so that a handler removed on another thread
            // between the null check and the call cannot cause a null call.
            DSelectedObjectsChanged delSelectedObjectsChanged = s_delSelectedObjectsChanged;
            if( delSelectedObjectsChanged != null )
            {
                delSelectedObjectsChanged( this, m_liSelectedObjects );
            } //if
        } //OnDeserialization


        //properties
        public CDrawingSet p_oDrawing
        {
            get
            {
                return m_oDrawing;
            } //get
        } //p_oDrawing


		/// <summary>
		/// Sets or replaces the owning drawing, for example after deserialization, where the
		/// constructor leaves it null.
		/// </summary>
		internal void f_SetDrawingOwner( CDrawingSet i_oDrawing )
		{
			m_oDrawing = i_oDrawing;
		} //f_SetDrawingOwner


        public string p_sLayerName
        {
            get
            {
                return m_sLayerName;
            } //get

            set
            {
                m_sLayerName = value;
            } //set
        } //p_sLayerName


        /// <summary>
        /// Returns the live list. Adding or removing through it bypasses undo, the add-object veto
        /// and the deleted-flag convention used by the rest of this class.
        /// </summary>
        public List<CDrawObjBase> p_liObjects
        {
            get
            {
                return m_liObjects;
            } //get
        } //p_liObjects


        /// <summary>
        /// Returns the current list object. Because many edits swap in a new list, re-read this
        /// property after an edit instead of keeping the old reference.
        /// </summary>
        public List<CDrawObjBase> p_liSelectedObjects
        {
            get
            {
                return m_liSelectedObjects;
            } //get
        } //p_liSelectedObjects


        public HashSet<CDrawObjBase> p_setSelectedObjects
        {
            get
            {
                return m_setSelectedObjects;
            } //get
        } //p_setSelectedObjects


        /// <summary>
        /// A hidden layer ignores mouse presses and hit tests. It is skipped only by the view and
        /// image draw modes, so other modes still draw it.
        /// </summary>
        public bool p_bVisible
        {
            get
            {
                return m_bVisible;
            } //get

            set
            {
                m_bVisible = value;
            } //set
        } //p_bVisible


        /// <summary>
        /// Cursor picked by the last mouse or key handler through f_SetCursor, for the host control
        /// to apply.
        /// </summary>
        public static Cursor sp_oCursor
        {
            get
            {
                return s_oCursor;
            } //get
        } //sp_oCursor


        public static bool sp_bSnapObjectsEnabled
        {
            get
            {
                return s_bSnapObjectsEnabled;
            } //get

            set
            {
                s_bSnapObjectsEnabled = value;
            } //set
        } //sp_bSnapObjectsEnabled


        /// <summary>
        /// Veto shared by all layers. It is consulted by every add path, by Control-drag cloning
        /// and by paste.
        /// </summary>
        public static DAddObjectCheck sp_delAddObjectCheck
        {
            get
            {
                return s_delAddObjectCheck;
            } //get

            set
            {
                s_delAddObjectCheck = value;
            } //set
        } //sp_delAddObjectCheck


        /// <summary>
        /// Add and remove swap the static delegate with Interlocked.CompareExchange and retry when
        /// another thread changed it in between, so concurrent subscriptions are not lost without
        /// taking a lock.
        /// </summary>
        public static event DSelectedObjectsChanged sp_evSelectedObjectsChanged
        {
            add
            {
                DSelectedObjectsChanged delOldEvent, delNewEvent, delCombine;
                delOldEvent = s_delSelectedObjectsChanged;
                do
                {
                    delNewEvent = delOldEvent;
                    delCombine = (DSelectedObjectsChanged)Delegate.Combine( delNewEvent, value );
                    // CompareExchange returns the value it found. If that differs from the
                    // snapshot, another thread changed the delegate, and the loop retries with the
                    // newer value.
                    delOldEvent = System.Threading.Interlocked.CompareExchange( ref s_delSelectedObjectsChanged, delCombine, delNewEvent );
                } while( delOldEvent != delNewEvent );
            } //add

            remove
            {
                DSelectedObjectsChanged delOldEvent, delNewEvent, delCombine;
                delOldEvent = s_delSelectedObjectsChanged;
                do
                {
                    delNewEvent = delOldEvent;
                    delCombine = (DSelectedObjectsChanged)Delegate.Remove( delNewEvent, value );
                    delOldEvent = System.Threading.Interlocked.CompareExchange( ref s_delSelectedObjectsChanged, delCombine, delNewEvent );
                } while( delOldEvent != delNewEvent );
            } //remove
        } //sp_evSelectedObjectsChanged


		/// <summary>
		/// Same lock-free add and remove pattern as sp_evSelectedObjectsChanged, applied to the
		/// move notification.
		/// </summary>
		public static event DSelectedObjectsMoved sp_evSelectedObjectsMoved
        {
            add
            {
                DSelectedObjectsMoved delOldEvent, delNewEvent, delCombine;
                delOldEvent = s_delSelectedObjectsMoved;
                do
                {
                    delNewEvent = delOldEvent;
                    delCombine = (DSelectedObjectsMoved)Delegate.Combine( delNewEvent, value );
                    delOldEvent = System.Threading.Interlocked.CompareExchange( ref s_delSelectedObjectsMoved, delCombine, delNewEvent );
                } while( delOldEvent != delNewEvent );
            } //add

            remove
            {
                DSelectedObjectsMoved delOldEvent, delNewEvent, delCombine;
                delOldEvent = s_delSelectedObjectsMoved;
                do
                {
                    delNewEvent = delOldEvent;
                    delCombine = (DSelectedObjectsMoved)Delegate.Remove( delNewEvent, value );
                    delOldEvent = System.Threading.Interlocked.CompareExchange( ref s_delSelectedObjectsMoved, delCombine, delNewEvent );
                } while( delOldEvent != delNewEvent );
            } //remove
        } //sp_evSelectedObjectsMoved


        /// <summary>
        /// Same lock-free add and remove pattern, applied to the clipboard notification raised by
        /// copy and cut.
        /// </summary>
        public static event DClipboardStateChanged sp_evClipboardStateChanged
        {
            add
            {
                DClipboardStateChanged delOldEvent, delNewEvent, delCombine;
                delOldEvent = s_delClipboardStateChanged;
                do
                {
                    delNewEvent = delOldEvent;
                    delCombine = (DClipboardStateChanged)Delegate.Combine( delNewEvent, value );
                    delOldEvent = System.Threading.Interlocked.CompareExchange( ref s_delClipboardStateChanged, delCombine, delNewEvent );
                } while( delOldEvent != delNewEvent );
            } //add

            remove
            {
                DClipboardStateChanged delOldEvent, delNewEvent, delCombine;
                delOldEvent = s_delClipboardStateChanged;
                do
                {
                    delNewEvent = delOldEvent;
                    delCombine = (DClipboardStateChanged)Delegate.Remove( delNewEvent, value );
                    delOldEvent = System.Threading.Interlocked.CompareExchange( ref s_delClipboardStateChanged, delCombine, delNewEvent );
                } while( delOldEvent != delNewEvent );
            } //remove
        } //sp_evClipboardStateChanged


        public static bool sp_bObjectsIntersectionsVisible
        {
            get
            {
                return s_bObjectsIntersectionsVisible;
            } //get

            set
            {
                s_bObjectsIntersectionsVisible = value;
            } //set
        } //sp_bObjectsIntersectionsVisible


        /// <summary>
        /// Setting the colour also builds a new hatch brush, so the next draw uses it.
        /// </summary>
        public static Color sp_colObjectsIntersections
        {
            get
            {
                return s_colObjectsIntersections;
            } //get

            set
            {
                s_colObjectsIntersections = value;
                s_brObjectsIntersections = new HatchBrush( HatchStyle.SmallCheckerBoard, s_colObjectsIntersections, Color.Transparent );
            } //set
        } //sp_colObjectsIntersections

        
        //methods
        public void Draw( Graphics i_oGraphics, EDrawMode i_eDrawMode )
        {
            // Public entry that forwards to f_Draw, which handles visibility, selection outlines
            // and the overlap overlay.
            f_Draw( i_oGraphics, i_eDrawMode );
        } //Draw


        /// <summary>
        /// Adds a base, snap or image object given by position, size and rotation. It returns null
        /// for library items, for a vetoed object or when construction fails.
        /// </summary>
        public CDrawObjBase AddDrawObj( EDrawObjType i_eDrawObjType,
                                        PointF i_ptAbsoluteDrawObjPos,
                                        SizeF i_szDrawObjSize,
                                        float i_fRotAngle,
                                        string i_sImageFileName,
                                        float i_fBorderSize,
                                        Color i_colBorder )
        {
            return f_AddDrawObj( i_eDrawObjType, i_ptAbsoluteDrawObjPos, i_szDrawObjSize, i_fRotAngle,
                                 i_sImageFileName, i_fBorderSize, i_colBorder );
        } //AddDrawObj


        /// <summary>
        /// Adds a base, snap or image object given by its outline points. i_bPointsWithoutBorder is
        /// used only for images, and it returns null in the same cases as the size-based overload.
        /// </summary>
        public CDrawObjBase AddDrawObj( EDrawObjType i_eDrawObjType,
                                        bool i_bPointsWithoutBorder,
                                        PointF[] i_arrAbsolutePoints,
                                        float i_fRotAngle,
                                        string i_sImageFileName,
                                        float i_fBorderSize,
                                        Color i_colBorder )
        {
            return f_AddDrawObj( i_eDrawObjType, i_bPointsWithoutBorder, i_arrAbsolutePoints, i_fRotAngle,
                                 i_sImageFileName, i_fBorderSize, i_colBorder );
        } //AddDrawObj


        /// <summary>
        /// Library items go through their own path, because f_AddDrawObj returns null for
        /// EDrawObjType.eLibraryItem.
        /// </summary>
        public CDrawObjLibraryItem AddDrawObj_LibraryItem( CLibraryItem i_oLibraryItem,
                                                           PointF i_ptAbsoluteLibraryItemPos,
                                                           float i_fBorderSize,
                                                           Color i_colBorder )
        {
            return AddDrawObjInternal_LibraryItem( i_oLibraryItem, i_ptAbsoluteLibraryItemPos,
                                                     i_fBorderSize, i_colBorder );
        } //AddDrawObj_LibraryItem


        public CDrawObjLibraryItem AddDrawObj_LibraryItem( CLibraryItem i_oLibraryItem,
                                                           PointF[] i_arrAbsolutePoints,
                                                           float i_fBorderSize,
                                                           Color i_colBorder )
        {
            return AddDrawObjInternal_LibraryItem( i_oLibraryItem, i_arrAbsolutePoints,
                                                   i_fBorderSize, i_colBorder );
        } //AddDrawObj_LibraryItem


        /// <summary>
        /// Handles a press. It updates the shared button flags, then picks the topmost live
        /// selectable object under the point, applying Shift toggling, and records an undo snapshot
        /// for a possible drag. It returns true when an object was hit.
        /// </summary>
        public bool OnMouseDown( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
        {
            // The cursor is reset first and recomputed at the end, so early returns leave either
            // the default or the pan cursor.
            s_oCursor = Cursors.Default;

            // Left counts only if neither right nor middle is already down, so a second button
            // pressed during a drag does not change the mode.
            if( !s_bRightButtonDown )
            {
                if( !s_bMiddleButtonDown )
                {
                    if( i_eMouseButton == MouseButtons.Left )
                        s_bLeftButtonDown = true;
                } //if
            } //if

            if( !s_bLeftButtonDown && !s_bMiddleButtonDown && ( i_eMouseButton == MouseButtons.Right ) )
                s_bRightButtonDown = true;

            // Middle starts panning: the pan cursor is set and the press never reaches the objects
            // or changes the selection.
            if( !s_bLeftButtonDown && !s_bRightButtonDown && ( i_eMouseButton == MouseButtons.Middle ) )
            {
                s_bMiddleButtonDown = true;
                f_SetCursor( false );
                return false;
            } //if

            // A hidden layer does not select, but the button flags above are still updated because
            // they are shared.
            if( !m_bVisible )
                return false;

            bool bSelected = false;

            // The copy is reversed so the topmost, last-drawn object is tested first, and
            // m_liObjects keeps its drawing order.
            List<CDrawObjBase> liReversOrder = new List<CDrawObjBase>( m_liObjects );
            liReversOrder.Reverse();

            foreach( CDrawObjBase oDrawObj in liReversOrder )
            {
                if( oDrawObj.p_bDeleted || ( !oDrawObj.p_bSelectable ) )
                    continue;

                // MouseDown goes to every live selectable object, hit or not, so each can note the
                // press point used by its later MoveTo.
                oDrawObj.MouseDown( i_ptMouseDocPos );

                // Only the first hit changes the selection, so a click on overlapping shapes picks
                // the top one only.
                if( !bSelected && oDrawObj.IsVisible( i_ptMouseDocPos ) )
                {
                    bSelected = true;

                    // Clicking an already selected object keeps the whole selection, so a drag
                    // moves it all. With Shift held, the click removes just that object.
                    if( f_IsDrawObjSelected( oDrawObj ) )
                    { //drawing object was selected earlier
                        if( s_bShiftPressed )
                        { //shift key is pressed
                            f_UnSelectDrawObj( oDrawObj, true );
                        } //if
                    }
                    else
                    { //drawing object was not selected earlier
                        // Clicking an unselected object replaces the selection, or adds to it with
                        // Shift. For example, with A selected, a Shift-click on B gives A and B,
                        // and a plain click gives B alone.
                        if( !s_bShiftPressed )
                            UnSelectAll();

                        f_SelectDrawObj( oDrawObj, true );
                    } //if else
                } //if
            } //foreach

            // A press on empty space clears the selection unless Shift is held, which keeps it,
            // for example for a net selection to add to.
            if( !bSelected && !s_bShiftPressed )
                UnSelectAll();

            // With Control down, the next drag step will clone again. The drag caches and any
            // unpushed move snapshot from the previous press are discarded.
            if( s_bControlPressed )
                s_bSelectionCloned = false;
            s_bMovePrepared = false;
            m_oMoveUndoStep = null;

            // The snapshot is taken before any movement, so OnMouseUp can push it to undo the
            // drag. A Shift-click that empties the selection takes no snapshot.
            if( bSelected && ( m_liSelectedObjects.Count > 0 ) )
            {
                m_oMoveUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep( this );
                foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
                {
                    CDrawObjBase oMementoObj = oDrawObj.SaveToMementoObj( null );
                    m_oMoveUndoStep.AddMementoObject( oMementoObj );
                } //foreach
            } //if

            f_SetCursor( bSelected );
            return bSelected;
        } //OnMouseDown


        /// <summary>
        /// Tracks the mouse for cursor feedback only: it stores the position and reports whether a
        /// live selectable object is under it. Dragging itself is done by MoveSelectedObjects.
        /// </summary>
        public bool OnMouseMove( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
        {
            s_oCursor = Cursors.Default;

            // While panning with the middle button, the last position is not updated and no hit
            // test runs.
            if( i_eMouseButton == MouseButtons.Middle )
            {
                f_SetCursor( false );
                return false;
            } //if

            // Stored before the visibility check, so key handlers hit-test the latest point even
            // on a hidden layer.
            s_ptLastMouseDocPos = i_ptMouseDocPos;

            if( !m_bVisible )
                return false;

            bool bIncludes = f_HitTest( i_ptMouseDocPos );

            f_SetCursor( bIncludes );
            return bIncludes;
        } //OnMouseMove


        /// <summary>
        /// Ends a press. Left release finishes a drag: objects get MouseUp, and the move snapshot
        /// is pushed if the selection moved. Right and middle releases only clear their flags.
        /// </summary>
        public bool OnMouseUp( PointF i_ptMouseDocPos, MouseButtons i_eMouseButton )
        {
            s_oCursor = Cursors.Default;

            // The left flag is cleared before the hit test so f_SetCursor picks the hover cursor
            // rather than the move cursor.
            if( i_eMouseButton == MouseButtons.Left )
            {
                s_bLeftButtonDown = false;
            } //if
            
            if( i_eMouseButton == MouseButtons.Right )
            {
                s_bRightButtonDown = false;
                return false;
            } //if

            if( i_eMouseButton == MouseButtons.Middle )
            {
                s_bMiddleButtonDown = false;
                return false;
            } //if

            // Only selected objects receive MouseUp, which pairs with the drag that moved them.
            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                oDrawObj.MouseUp( i_ptMouseDocPos );
            } //foreach

            bool bIncludes = f_HitTest( i_ptMouseDocPos );

            // The push also needs the release point to be over a live selectable object, so a
            // release elsewhere leaves the snapshot to be dropped at the next press.
            if( bIncludes && ( m_oMoveUndoStep != null ) && ( m_liSelectedObjects.Count > 0 ) )
            {
                // Only the first memento is compared: its saved median point against the live
                // object it came from. Unequal points mean a real move, so a plain click creates
                // no undo entry.
                CDrawObjBase oMementoObj0 = m_oMoveUndoStep.p_liMementoObjects[0];
                if( !MathUtils.ArePointsEqual( oMementoObj0.p_ptMedianPoint_Base,
                                               oMementoObj0.p_oMementoOriginObj.p_ptMedianPoint_Base ) )
                {
                    p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( m_oMoveUndoStep );
                    // Cleared once pushed, so a later release cannot push the same step twice.
                    m_oMoveUndoStep = null;
                } //if
            } //if

            f_SetCursor( bIncludes );
            return bIncludes;
        } //OnMouseUp


        /// <summary>
        /// Wheel input is accepted but has no effect on a layer.
        /// </summary>
        public void OnMouseWheel( PointF i_ptMouseDocPos, int i_nDelta )
        {
        } //OnMouseWheel


        /// <summary>
        /// Copies the modifier state, then hit-tests the last mouse position so the clone or move
        /// cursor appears as soon as Control or Shift changes.
        /// </summary>
        public void OnKeyDown( KeyEventArgs i_oEventArgs )
        {
            s_bShiftPressed = i_oEventArgs.Shift;
            s_bControlPressed = i_oEventArgs.Control;

            bool bIncludes = f_HitTest( s_ptLastMouseDocPos );

            f_SetCursor( bIncludes );
        } //OnKeyDown


        public void OnKeyUp( KeyEventArgs i_oEventArgs )
        {
            s_bShiftPressed = i_oEventArgs.Shift;
            s_bControlPressed = i_oEventArgs.Control;

            bool bIncludes = f_HitTest( s_ptLastMouseDocPos );

            f_SetCursor( bIncludes );
        } //OnKeyUp


        /// <summary>
        /// Selects every live selectable object in drawing order. Deleted and unselectable objects
        /// are filtered out by Select.
        /// </summary>
        public void SelectAll()
        {
            Select( m_liObjects );
        } //SelectAll


        /// <summary>
        /// Replaces the selection with the live selectable objects of the given list, in its order.
        /// Listeners are notified twice: once empty from UnSelectAll, and once with the result.
        /// </summary>
        public void Select( List<CDrawObjBase> i_liSelectedObjects )
        {
            UnSelectAll();

            CDrawObjBase oDrawObj = null;
            
            foreach( CDrawObjBase oDrawObjectToAdd in i_liSelectedObjects )
            {
                oDrawObj = oDrawObjectToAdd;

                if( oDrawObj.p_bDeleted )
                    continue;

                if( oDrawObj.p_bSelectable )
                {
                    m_liSelectedObjects.Add( oDrawObj );
                    m_setSelectedObjects.Add( oDrawObj );
                    // Marks the object so GetInvalidateRegion includes it and the selection
                    // outline gets painted.
                    oDrawObj.p_bRedrawRequired = true;
                } //if
            } //foreach

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //Select


        /// <summary>
        /// Clears the selection and flags each formerly selected object for redraw, so its outline
        /// is erased at the next invalidate. Listeners are notified even when nothing was selected.
        /// </summary>
        public void UnSelectAll()
        {
            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                oDrawObj.p_bRedrawRequired = true;
            } //foreach

            m_liSelectedObjects.Clear();
            m_setSelectedObjects.Clear();

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //UnSelectAll


        /// <summary>
        /// Rubber-band selection. Without Shift it starts from an empty selection; with Shift it
        /// adds. Every live selectable object whose shape intersects the rectangle is added.
        /// </summary>
        public void NetSelect( Graphics i_oGraphics, RectangleF i_rcNetSelection )
        {
            if( !s_bShiftPressed )
                UnSelectAll();

            bool bSelectedEvent = false;
            CDrawObjBase oDrawObj = null;

            foreach( CDrawObjBase oDrawObjectToAdd in m_liObjects )
            {
                oDrawObj = oDrawObjectToAdd;

                if( oDrawObj.p_bDeleted )
                    continue;

                if( oDrawObj.p_bSelectable
                    && oDrawObj.IntersectsWith( i_oGraphics, i_rcNetSelection ) )
                {
                    // Per-object notifications are suppressed, and one notification follows the
                    // loop when at least one object was added.
                    f_SelectDrawObj( oDrawObj, false );
                    bSelectedEvent = true;
                } //if
            } //foreach

            if( bSelectedEvent && ( s_delSelectedObjectsChanged != null ) )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //NetSelect


		/// <summary>
		/// Builds the union of the bounding boxes of objects flagged for redraw and clears their
		/// flags. It returns null when nothing is flagged, so a second call right after the first
		/// returns null.
		/// </summary>
		public Region GetInvalidateRegion()
		{
			CDrawObjBase oDrawObj = null;
			Region oRegionToInvalidate = null;

			foreach( CDrawObjBase oLocalDrawObject in m_liObjects )
			{
                oDrawObj = oLocalDrawObject;

				if( !oDrawObj.p_bRedrawRequired )
					continue;

				if( oRegionToInvalidate == null )
                {
					// The first flagged box seeds the region and later boxes are unioned in.
					// Deleted objects are included too, so the area they vacated is repainted.
					oRegionToInvalidate = new Region( oDrawObj.p_rcBoundingBox );
                }
                else
                {
                    oRegionToInvalidate.Union( oDrawObj.p_rcBoundingBox );
                } //if else

				oDrawObj.p_bRedrawRequired = false;
			} //foreach

			return oRegionToInvalidate;
		} //GetInvalidateRegion


        /// <summary>
        /// Performs one drag step to the mouse position. On the first step it clones the selection
        /// if Control is held and builds the drag caches. It then moves each object, applies
        /// snapping, and returns in the ref rectangle the document area that needs repainting.
        /// </summary>
        public void MoveSelectedObjects( Graphics i_oGraphics, PointF i_ptMouseDocPos,
                                         ref RectangleF io_rcDocRegionToInvalidate )
        {
            if( m_liSelectedObjects.Count == 0 )
                return;

            // Cloning happens at most once per press, because s_bSelectionCloned is set below and
            // is cleared only by OnMouseDown with Control held.
            if( s_bControlPressed && !s_bSelectionCloned )
            { //need to clone selected objects
                // One cookie is shared by all clones of this batch, so the veto can tell they
                // belong to the same operation.
                int nCookie = Environment.TickCount;

                List<CDrawObjBase> liNewSelection = new List<CDrawObjBase>( m_liSelectedObjects.Count );
                HashSet<CDrawObjBase> setNewSelection = new HashSet<CDrawObjBase>();

                CDrawObjBase oDrawObjectToClone = null, oClonedDrawObject = null;
                foreach( CDrawObjBase oLocalDrawObjectToClone in m_liSelectedObjects )
                {
                    oDrawObjectToClone = oLocalDrawObjectToClone;

                    if( s_delAddObjectCheck != null )
                    { //callback specified
                        // A vetoed object is not cloned. Control is treated as released and the
                        // cursor reset, while the remaining objects are still offered to the veto.
                        if( !s_delAddObjectCheck( this, oDrawObjectToClone, nCookie ) )
                        { //can't add some object
                            s_bControlPressed = false;
                            f_SetCursor( false );
                            continue;
                        } //if
                    } //if

                    oClonedDrawObject = (CDrawObjBase)oDrawObjectToClone.CloneObj( null );
                    liNewSelection.Add( oClonedDrawObject );
                    setNewSelection.Add( oClonedDrawObject );
                    // Clones are appended at the top of the drawing order. The originals stay in
                    // place, unselected and unmoved, so the drag carries the copies away.
                    m_liObjects.Add( oClonedDrawObject );
                } //foreach

                m_liSelectedObjects.Clear();
                m_setSelectedObjects.Clear();
                // The clones become the selection and the originals are released from it.
                m_liSelectedObjects = liNewSelection;
                m_setSelectedObjects = setNewSelection;

                if( s_delSelectedObjectsChanged != null )
                    s_delSelectedObjectsChanged( this, m_liSelectedObjects );

                s_bSelectionCloned = true;
                if( m_liSelectedObjects.Count > 0 )
                { //save state of selected objects (to the Undo Map)
                    CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
                    CDrawObjBase oMementoObj = null;

                    foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
                    {
                        //get memento object of cloned selected objects
                        oMementoObj = oDrawObj.SaveToMementoObj( null );
                        // The clones' mementos are flagged deleted, so the step records them as
                        // absent, the state before this clone.
                        oMementoObj.p_bDeleted = true;

                        //add memento object to the Undo Step
                        oUndoStep.AddMementoObject( oMementoObj );
                    } //foreach

                    //add selection's memento objects to the Undo Map
                    p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );
                } //if
            } //if

            // The caches are built once per press, from the selection as it stands after any
            // cloning above.
            if( !s_bMovePrepared )
            { //prepare sorted lists of objects to move
                m_liObjectsToMove.Clear();
                m_liObjectsToMove.Capacity = Math.Max( m_liObjectsToMove.Capacity, m_liSelectedObjects.Count );

                CDrawObjBase oVisibleDrawObject = null;
                foreach( CDrawObjBase oSelectedDrawObject in m_liSelectedObjects )
                {
                    // The first selected object under the cursor is held back and inserted at the
                    // front, so it is moved and snap-tested first. If none is under the cursor,
                    // the selection order is kept.
                    if( oVisibleDrawObject == null )
                    {
                        if( oSelectedDrawObject.IsVisible( i_ptMouseDocPos ) )
                        {
                            oVisibleDrawObject = oSelectedDrawObject;
                        }
                        else
                        {
                            m_liObjectsToMove.Add( oSelectedDrawObject );
                        } //if else
                    }
                    else
                    {
                        m_liObjectsToMove.Add( oSelectedDrawObject );
                    } //if
                } //foreach
                if( oVisibleDrawObject != null )
                {
                    m_liObjectsToMove.Insert( 0, oVisibleDrawObject );
                } //if

                // Snap targets are every live snap object outside the selection. Selected ones
                // move with the drag and cannot serve as targets.
                if( s_bSnapObjectsEnabled )
                {
                    m_liSnapObjects.Clear();
                    m_liSnapObjects.Capacity = Math.Max( m_liSnapObjects.Capacity, m_liObjects.Count );

                    CDrawObjSnap oSnapObject = null;
                    foreach( CDrawObjBase oDrawObject in m_liObjects )
                    {
                        oSnapObject = ( oDrawObject as CDrawObjSnap );

                        if( ( oSnapObject != null )
                            && ( !f_IsDrawObjSelected( oSnapObject ) )
                            && ( !oSnapObject.p_bDeleted ) )
                        {
                            m_liSnapObjects.Add( oSnapObject );
                        } //if
                    } //foreach
                } //if

                s_bMovePrepared = true;
            } //if

            // Bounds start inverted so the first Min and Max calls take the object's own box
            // values.
            float fMinLeft = float.MaxValue, fMinTop = float.MaxValue,
                  fMaxRight = float.MinValue, fMaxBottom = float.MinValue;

            CDrawObjSnap oSelectedSnapObj = null;
            PointF ptOffset = new PointF( 0, 0 );

            foreach( CDrawObjBase oSelectedDrawObject in m_liObjectsToMove )
            {
                // The box is taken before the move to cover where the object was, and again after
                // the move, so the union also covers where it went.
                fMinLeft = Math.Min( fMinLeft, oSelectedDrawObject.p_rcBoundingBox.Left );
                fMinTop = Math.Min( fMinTop, oSelectedDrawObject.p_rcBoundingBox.Top );
                fMaxRight = Math.Max( fMaxRight, oSelectedDrawObject.p_rcBoundingBox.Right );
                fMaxBottom = Math.Max( fMaxBottom, oSelectedDrawObject.p_rcBoundingBox.Bottom );

                // Each object is moved relative to the press point it recorded in MouseDown, so
                // objects keep their spacing.
                oSelectedDrawObject.MoveTo( i_ptMouseDocPos );

                CDrawObjSnap oSnapObj = ( oSelectedDrawObject as CDrawObjSnap );
                // Snapping is tried only for the first snap object among the moved ones that
                // succeeds. Once oSelectedSnapObj is set, later objects skip the test and follow
                // its offset.
                if( s_bSnapObjectsEnabled && ( oSnapObj != null ) && ( oSelectedSnapObj == null ) )
                {
                    //check if snapped with existing objects
                    List<CDrawObjSnap> liSnapObjs2 = new List<CDrawObjSnap>( );
                    foreach( CDrawObjSnap oSnapObj1 in m_liSnapObjects )
                    {
                        if( object.ReferenceEquals( oSnapObj1, oSnapObj ) )
                            continue;

                        // Targets of exactly the same base size are tested after the others. Each
                        // successful Snap overwrites ptOffset, so a same-size match gets the final
                        // say.
                        if( oSnapObj1.p_szSize_Base == oSnapObj.p_szSize_Base )
                        { //objects with the same size are checked afterwards
                            liSnapObjs2.Add( oSnapObj1 );
                        }
                        else if( oSnapObj.Snap( i_oGraphics, oSnapObj1, ref ptOffset ) )
                        { //get offset to snap objects
                            oSelectedSnapObj = oSnapObj;
                        } //if else
                    } //foreach

                    foreach( CDrawObjSnap oSnapObj1 in liSnapObjs2 )
                    {
                        if( oSnapObj.Snap( i_oGraphics, oSnapObj1, ref ptOffset ) )
                            oSelectedSnapObj = oSnapObj;
                    } //foreach
                } //if

                fMinLeft = Math.Min( fMinLeft, oSelectedDrawObject.p_rcBoundingBox.Left );
                fMinTop = Math.Min( fMinTop, oSelectedDrawObject.p_rcBoundingBox.Top );
                fMaxRight = Math.Max( fMaxRight, oSelectedDrawObject.p_rcBoundingBox.Right );
                fMaxBottom = Math.Max( fMaxBottom, oSelectedDrawObject.p_rcBoundingBox.Bottom );
            } //foreach

            // The snapped object is excluded, and every other moved object is shifted by the same
            // snap offset so the group stays rigid.
            if( oSelectedSnapObj != null )
            { //other selected objects are shifted by the snap offset
                foreach( CDrawObjBase oSelectedDrawObject in m_liObjectsToMove )
                {
                    if( !object.ReferenceEquals( oSelectedDrawObject, oSelectedSnapObj ) )
                    {
                        oSelectedDrawObject.MoveByOffset( ptOffset );
                    } //if
                } //foreach
            } //if

            if( s_delSelectedObjectsMoved != null )
            { //moving selected objects event
                s_delSelectedObjectsMoved( this, m_liObjectsToMove );
            } //if

            // Example: moved boxes spanning 100..300 by 50..120 give the rectangle (100, 50, 200,
            // 70). At zoom 2 it is inflated by 2.5 on each side, and by another 15 when auxiliary
            // objects are drawn.
            io_rcDocRegionToInvalidate = new RectangleF( fMinLeft, fMinTop,
                                                         fMaxRight - fMinLeft,
                                                         fMaxBottom - fMinTop );

            // Screen-constant margins are converted to document units by dividing by the zoom, so
            // outlines and handles drawn outside the box are repainted at any zoom.
            float fDeflatingSize = 5.0f / CDrawObjBase.sp_fZoomLevel_Internal;
            io_rcDocRegionToInvalidate.Inflate( fDeflatingSize, fDeflatingSize );

            if( CDrawObjBase.sp_aux_bDrawObjects )
            { //increase area to redraw if drawing auxilliary objects
                float fAdditionalDeflatingSize = 30.0f / CDrawObjBase.sp_fZoomLevel_Internal;
                io_rcDocRegionToInvalidate.Inflate( fAdditionalDeflatingSize, fAdditionalDeflatingSize );
            } //if
        } //MoveSelectedObjects


        /// <summary>
        /// Deletes the selection: mementos of the live state are pushed first, then the objects are
        /// flagged deleted, so undo can bring them back. Nothing happens when the selection is
        /// empty.
        /// </summary>
        public void RemoveSelectedObjects()
        {
            if( m_liSelectedObjects.Count == 0 )
                return;

            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
            CDrawObjBase oMementoObj = null;

            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                //get memento object
                oMementoObj = oDrawObj.SaveToMementoObj( null );
                oUndoStep.AddMementoObject( oMementoObj );
            } //foreach

            p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                // Objects stay in m_liObjects; the flag alone hides them from drawing, hit
                // testing, saving and selection.
                oDrawObj.p_bDeleted = true;
            } //foreach

            m_liSelectedObjects.Clear();
            m_setSelectedObjects.Clear();

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //RemoveSelectedObjects


		/// <summary>
		/// Deletes one object with its own undo step, returning false only for null. The selection
		/// is left as it is, so a selected object stays listed after being flagged.
		/// </summary>
		public bool RemoveDrawObj( CDrawObjBase i_oDrawObj )
        {
            if( i_oDrawObj == null )
                return false;

            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
            CDrawObjBase oMementoObj = i_oDrawObj.SaveToMementoObj( null );
            oUndoStep.AddMementoObject( oMementoObj );
            p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

			i_oDrawObj.p_bDeleted = true;
			return true;
        } //RemoveDrawObj


        /// <summary>
        /// Raises the selection to the top by appending a clone of each object and flagging the
        /// original deleted. For each object the undo step holds the clone as deleted and the
        /// original as live, so undo restores the old order.
        /// </summary>
        public void BringToFrontSelectedObjects()
        {
            if( m_liSelectedObjects.Count == 0 )
                return;

            List<CDrawObjBase> liNewSelection = new List<CDrawObjBase>( m_liSelectedObjects.Count );
            HashSet<CDrawObjBase> setNewSelection = new HashSet<CDrawObjBase>();

            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
            CDrawObjBase oClonedDrawObject = null, oMementoObj = null;

            //clone selected objects ( bring clones to the front )
            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                //get cloned object
                oClonedDrawObject = ( oDrawObj.CloneObj( null ) as CDrawObjBase );
                liNewSelection.Add( oClonedDrawObject );
                setNewSelection.Add( oClonedDrawObject );
                // Appending keeps the selection's relative order among the raised objects: A then
                // B ends as A' below B' at the top.
                m_liObjects.Add( oClonedDrawObject );

                //get memento object of cloned object
                oMementoObj = oClonedDrawObject.SaveToMementoObj( null );
                oMementoObj.p_bDeleted = true;
                oUndoStep.AddMementoObject( oMementoObj );

                //get memento object of original selected obj
                oMementoObj = oDrawObj.SaveToMementoObj( null );
                oUndoStep.AddMementoObject( oMementoObj );
            } //foreach

            p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

            //delete selected objects
            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                oDrawObj.p_bDeleted = true;
            } //foreach

            m_liSelectedObjects.Clear();
            m_setSelectedObjects.Clear();
            // The clones replace the selection, since the originals are now deleted.
            m_liSelectedObjects = liNewSelection;
            m_setSelectedObjects = setNewSelection;

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //BringToFrontSelectedObjects


        /// <summary>
        /// Lowers the selection to the bottom using the same clone-and-delete scheme as
        /// BringToFrontSelectedObjects, with the same undo mementos.
        /// </summary>
        public void SendToBackSelectedObjects()
        {
            if( m_liSelectedObjects.Count == 0 )
                return;

            List<CDrawObjBase> liNewSelection = new List<CDrawObjBase>( m_liSelectedObjects.Count );
            HashSet<CDrawObjBase> setNewSelection = new HashSet<CDrawObjBase>();

            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
            CDrawObjBase oClonedDrawObject = null, oMementoObj = null;

            //clone selected objects ( send clones to the back )
            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                //get cloned object
                oClonedDrawObject = ( oDrawObj.CloneObj( null ) as CDrawObjBase );
                liNewSelection.Add( oClonedDrawObject );
                setNewSelection.Add( oClonedDrawObject );
                // Each clone is inserted at index 0, so the clones end up in reverse selection
                // order: A then B gives B' at index 0 and A' at index 1.
                m_liObjects.Insert( 0, oClonedDrawObject );

                //get memento object of cloned object
                oMementoObj = oClonedDrawObject.SaveToMementoObj( null );
                oMementoObj.p_bDeleted = true;
                oUndoStep.AddMementoObject( oMementoObj );

                //get memento object of original selected obj
                oMementoObj = oDrawObj.SaveToMementoObj( null );
                oUndoStep.AddMementoObject( oMementoObj );
            } //foreach

            p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

            //delete selected objects
            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                oDrawObj.p_bDeleted = true;
            } //foreach

            m_liSelectedObjects.Clear();
            m_setSelectedObjects.Clear();
            m_liSelectedObjects = liNewSelection;
            m_setSelectedObjects = setNewSelection;

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //SendToBackSelectedObjects


        /// <summary>
        /// Moves the selection so the centre of its exact bounding box lines up with the drawing's
        /// midpoint on both axes, on one axis, or not at all. The move is recorded as a single undo
        /// step.
        /// </summary>
        public void CenterSelectedObjects( ECenterMode i_eCenterMode )
        {
            if( m_liSelectedObjects.Count == 0 )
                return;

            //get selection's bounding box
            RectangleF rcSelection = new RectangleF( float.MaxValue, float.MaxValue, float.MinValue, float.MinValue );
            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                // The union of exact bounding boxes gives the selection's extent, and its centre
                // is compared with p_ptMidPoint.
                rcSelection = RectangleF.Union( rcSelection, oDrawObj.p_rcBoundingBoxExact );
            } //foreach

            //get selections bounding box's median point
            PointF ptSelectionMedian = new PointF( rcSelection.X + rcSelection.Width / 2.0f,
                                                   rcSelection.Y + rcSelection.Height / 2.0f );

            //get current doc's median point
            PointF ptMedianPoint = m_oDrawing.p_ptMidPoint;

            PointF ptOffset = PointF.Empty;

            // Example: midpoint (500, 400) and selection centre (300, 250) give an offset of (200,
            // 150) for eBoth, (0, 150) for eVertically and (200, 0) for eHorizontally.
            if( i_eCenterMode == ECenterMode.eBoth )
            {
                ptOffset = new PointF( ptMedianPoint.X - ptSelectionMedian.X,
                                       ptMedianPoint.Y - ptSelectionMedian.Y );
            }
            else
            {
                if( i_eCenterMode == ECenterMode.eVertically )
                {
                    ptOffset = new PointF( 0, ptMedianPoint.Y - ptSelectionMedian.Y );
                }
                else
                {
                    if( i_eCenterMode == ECenterMode.eHorizontally )
                    {
                        ptOffset = new PointF( ptMedianPoint.X - ptSelectionMedian.X, 0 );
                    } //if
                } //if else
            } //if else

            // An already centred selection, or an unrecognised mode that leaves the offset empty,
            // returns before any undo step is created.
            if( ( ptOffset.X == 0 ) && ( ptOffset.Y == 0 ) )
                return;

            //save state of objects to be moved
            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);

            foreach( CDrawObjBase oDrawObj in m_liSelectedObjects )
            {
                // Each memento is taken before that object moves, so undo restores the original
                // positions.
                CDrawObjBase oMementoObj = oDrawObj.SaveToMementoObj( null );
                oUndoStep.AddMementoObject( oMementoObj );

                oDrawObj.MoveByOffset( ptOffset );
            } //foreach

            p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );
        } //CenterSelectedObjects


        /// <summary>
        /// Puts a copy of the selection list on the system clipboard after telling listeners the
        /// count. The objects themselves are not cloned here; PasteSelectedObjects clones them when
        /// pasting.
        /// </summary>
        public void CopySelectedObjects()
        {
            if( s_delClipboardStateChanged != null )
                s_delClipboardStateChanged( this, m_liSelectedObjects.Count );

            if( m_liSelectedObjects.Count == 0 )
                return;

            try
            {
                // The list is placed on the system clipboard and kept there after exit, so its
                // shapes must be serializable. It is named by its type, which PasteSelectedObjects
                // asks for, and copied, since Mono keeps only named data and serializes it late.
                // Clipboard failures are only logged.
                Clipboard.SetDataObject( new DataObject( typeof( List<CDrawObjBase> ).FullName, new List<CDrawObjBase>( m_liSelectedObjects ) ), true );
            }
            catch( Exception oException )
            {
                // A clipboard failure is logged and the selection is left untouched.
                LogEx.Log( oException.ToString(), new object[0] );
            } //try catch
        } //CopySelectedObjects


        /// <summary>
        /// Copies the selection to the clipboard and then deletes it through RemoveSelectedObjects,
        /// which records the undo step. Both steps run inside the try, so a failed clipboard write
        /// leaves the objects in place.
        /// </summary>
        public void CutSelectedObjects()
        {
            if( s_delClipboardStateChanged != null )
                s_delClipboardStateChanged( this, m_liSelectedObjects.Count );

            if( m_liSelectedObjects.Count == 0 )
                return;

            try
            {
                Clipboard.SetDataObject( new DataObject( typeof( List<CDrawObjBase> ).FullName, new List<CDrawObjBase>( m_liSelectedObjects ) ), true );
                RemoveSelectedObjects();
            }
            catch( Exception oException )
            {
                LogEx.Log( oException.ToString(), new object[0] );
            } //try catch
        } //CutSelectedObjects


        /// <summary>
        /// Pastes clones of the clipboard list, shifted together so that the first item lands on a
        /// free position. The clones become the new selection, and one undo step records them as
        /// absent.
        /// </summary>
        public void PasteSelectedObjects()
        {
            IDataObject iData = Clipboard.GetDataObject();

            // GetDataPresent with a type looks up the format named by the type's full name, which
            // is the format CopySelectedObjects uses.
            if( iData == null || !iData.GetDataPresent( typeof( List<CDrawObjBase> ) ) )
                return;

            List<CDrawObjBase> liDrawObjsToPaste = ( iData.GetData( typeof( List<CDrawObjBase> ) )
                                                       as List<CDrawObjBase> );
            if( liDrawObjsToPaste == null )
                return;

            if( liDrawObjsToPaste.Count == 0 )
                return;

            // The first item is the anchor: its position decides the shift applied to all items,
            // and an empty or null first item ends the paste.
            CDrawObjBase oDrawObjToPaste = liDrawObjsToPaste[0];
            if( oDrawObjToPaste == null )
                return;

            //get new position for pasting objects
            PointF ptNewPosition = oDrawObjToPaste.p_ptPosition;
            bool bMoveDrawObjs;
            // The scan restarts after every shift until no live selectable object sits on the
            // candidate point. Example: anchor at (100, 100) with objects at (100, 100) and (150,
            // 150) gives (200, 200) and an offset of (100, 100).
            do
            {
                bMoveDrawObjs = false;

                foreach( CDrawObjBase oDrawObj in m_liObjects )
                {
                    if( ( !oDrawObj.p_bDeleted )
                        && ( oDrawObj.p_bSelectable )
                        && ( MathUtils.ArePointsEqual( oDrawObj.p_ptPosition, ptNewPosition ) ) )
                    {
                        MathUtils.MoveByOffset( ref ptNewPosition, CDrawingLayer.s_ptPasteOffset );
                        bMoveDrawObjs = true;
                        break;
                    } //if
                } //foreach
            } while( bMoveDrawObjs );

            PointF ptOffset = new PointF( ptNewPosition.X - oDrawObjToPaste.p_ptPosition.X,
                                          ptNewPosition.Y - oDrawObjToPaste.p_ptPosition.Y );

            List<CDrawObjBase> liNewSelection = new List<CDrawObjBase>( liDrawObjsToPaste.Count );
            HashSet<CDrawObjBase> setNewSelection = new HashSet<CDrawObjBase>();

            // One cookie is shared by the whole paste batch, as with Control-drag cloning.
            int nCookie = Environment.TickCount;

            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
            CDrawObjBase oClonedDrawObject = null, oMementoObj = null;

            //paste objects using new position for base objects in the list
            foreach( CDrawObjBase oDrawObj in liDrawObjsToPaste )
            {
                if( s_delAddObjectCheck != null )
                { //callback specified
                    if( !s_delAddObjectCheck( this, oDrawObj, nCookie ) )
                    { //can't add some object
                        // A vetoed item is not pasted, and the rest of the list is still offered
                        // to the veto.
                        continue;
                    } //if
                } //if

                //get cloned object
                oClonedDrawObject = ( oDrawObj.CloneObj( null ) as CDrawObjBase );
                // Clones are shifted and appended on top, leaving the clipboard objects untouched
                // for later pastes.
                oClonedDrawObject.MoveByOffset( ptOffset );
                liNewSelection.Add( oClonedDrawObject );
                setNewSelection.Add( oClonedDrawObject );
                m_liObjects.Add( oClonedDrawObject );

                //get memento object of cloned object
                oMementoObj = oClonedDrawObject.SaveToMementoObj( null );
                // The new objects' mementos are flagged deleted, so the step records them as
                // absent before the paste.
                oMementoObj.p_bDeleted = true;
                oUndoStep.AddMementoObject( oMementoObj );
            } //foreach

            p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

            // The pasted clones replace the selection.
            m_liSelectedObjects.Clear();
            m_setSelectedObjects.Clear();
            m_liSelectedObjects = liNewSelection;
            m_setSelectedObjects = setNewSelection;

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //PasteSelectedObjects


        /// <summary>
        /// Clips each selected library item against a polygon, replacing it with the resulting
        /// pieces. With i_bKeepOuterPolygons, the parts outside the polygon are kept as well. New
        /// pieces are recorded as absent and replaced originals as live, in one undo step.
        /// </summary>
        public void ClipSelectedObjects( Graphics i_oGraphics, PointF[] i_arrClipPolygon,
                                         bool i_bKeepOuterPolygons )
        {
            if( m_liSelectedObjects.Count == 0 )
                return;

            // A missing Graphics or an empty polygon ends the call before an undo step is created.
            if( ( i_oGraphics == null ) || ( i_arrClipPolygon == null ) || ( i_arrClipPolygon.Length == 0 ) )
                return;

            //build clip path
            GraphicsPath oClipPath = new GraphicsPath();
            oClipPath.AddPolygon( i_arrClipPolygon );

            //save state of selected objects
            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);

            List<CDrawObjBase> liNewCrObjects = new List<CDrawObjBase>( m_liSelectedObjects.Count );
            HashSet<CDrawObjBase> setNewSelection = new HashSet<CDrawObjBase>();
            List<CDrawObjBase> liObjsToDelete = new List<CDrawObjBase>( m_liSelectedObjects.Count );

            CDrawObjLibraryItem oLibObj = null;
            PointF[] arrPointsOfObj;
            float fSmallestAreaOfObj;

            //prepare new objects
            foreach( CDrawObjBase oDrawObjectToClip in m_liSelectedObjects )
            {
                // Only library items can be clipped. Other selected objects are skipped and are
                // not part of the resulting selection.
                oLibObj = ( oDrawObjectToClip as CDrawObjLibraryItem );
                if( oLibObj == null )
                    continue;

                arrPointsOfObj = oLibObj.p_pathOutline.PathPoints;
                // The original's area is the upper bound for any accepted piece.
                fSmallestAreaOfObj = MathUtils.GetPolygonArea( arrPointsOfObj, true );

                GraphicsPath oPath = new GraphicsPath();
                oPath.AddPolygon( arrPointsOfObj );
                int nOverlap = MathUtils.GetOverlap( arrPointsOfObj, oPath, i_arrClipPolygon, oClipPath );
                List<PointF[]> liPoints = null;
                bool bKeepClliped = false;

                // Overlap code 0, no overlap: the object is kept whole when outer parts are kept,
                // and otherwise it is removed without replacement.
                if( nOverlap == 0 )
                { //nothing to clip
                    if( i_bKeepOuterPolygons )
                    { //keep object as it is
                        liNewCrObjects.Add( oLibObj );
                        setNewSelection.Add( oLibObj );
                        continue;
                    } //if

                    bKeepClliped = true;
                }
                else
                { //clip
                    // Code 1: the intersection would equal the whole object, so it stays unchanged
                    // and selected.
                    if( nOverlap == 1 )
                    { //would have intersection equal to initial figure -> ignore it
                        liNewCrObjects.Add( oLibObj );
                        setNewSelection.Add( oLibObj );
                        continue;
                    } //if

                    // Code 2: the clip polygon lies inside the object, so the clip polygon itself
                    // becomes the only piece, and any outer ring is not produced.
                    if( nOverlap == 2 )
                    { //clip region completely inside of initial figure -> just keep clip region
                        liPoints = new List<PointF[]>();
                        liPoints.Add( i_arrClipPolygon );
                    }
                    else
                    { //clip
                        // Partial overlap: the intersection pieces are computed, plus the
                        // subtraction pieces when outer parts are kept, so both sides survive.
                        liPoints = MathUtils.ClipPolygon( MathUtils.EClippingType.eIntersection,
                                                          arrPointsOfObj, i_arrClipPolygon, 0 );

                        if( i_bKeepOuterPolygons )
                        {
                            List<PointF[]> liPoints2 = MathUtils.ClipPolygon( MathUtils.EClippingType.eSubtract,
                                                                              arrPointsOfObj, i_arrClipPolygon, 0 );
                            if( ( liPoints2 != null ) && ( liPoints2.Count > 0 ) )
                            {
                                if( liPoints == null )
                                {
                                    liPoints = liPoints2;
                                }
                                else
                                {
                                    liPoints.AddRange( liPoints2 );
                                } //if else
                            } //if
                        } //if

                        // No piece at all leaves the original unchanged and selected.
                        if( ( liPoints == null ) || ( liPoints.Count == 0 ) )
                        { //ignore object
                            liNewCrObjects.Add( oLibObj );
                            setNewSelection.Add( oLibObj );
                            continue;
                        } //if
                    } //if else
                } //if else

                if( liPoints != null )
                {
                    int nNumberOfNewClippedObjects = 0;

                    //create new objects
                    foreach( PointF[] arrPoints in liPoints )
                    {
                        float fArea = MathUtils.GetPolygonArea( arrPoints, true );

                        // A piece is created only if its area is at least 100 and no larger than
                        // the original, and it has at least 3 points. For example, an original of
                        // 5000 split into 3000, 1900 and 60 gives two new objects, while the 60
                        // piece counts as a sliver.
                        if( ( fArea >= 100.0f )
                            && ( fArea <= fSmallestAreaOfObj )
                            && ( arrPoints.Length >= 3 ) )
                        { //create new object
                            CDrawObjLibraryItem oDrawObjLibItem = null;
                            try
                            {
                                // Each piece gets a copy of the library item plus the original's
                                // border, image placement, transparency and border visibility, so
                                // it looks like a cut-out of the original.
                                oDrawObjLibItem = new CDrawObjLibraryItem( oLibObj.p_oLibraryItem.CloneLibraryItem(),
                                                                           false, arrPoints, 0,
                                                                           oLibObj.p_sImageFileName,
                                                                           oLibObj.p_fBorderSize,
                                                                           oLibObj.p_colBorderColor );
                                oDrawObjLibItem.SetInheritedImageParams( oLibObj.p_ptImageMedianPoint,
                                                                         oLibObj.p_ptImageBinding,
                                                                         oLibObj.p_szImageSize,
                                                                         oLibObj.p_fImageRotAngle );

                                oDrawObjLibItem.p_bBorderVisible = oLibObj.p_bBorderVisible;
                                oDrawObjLibItem.p_bImageTransparentColorEnabled = oLibObj.p_bImageTransparentColorEnabled;
                                oDrawObjLibItem.p_colImageTransparentColor = oLibObj.p_colImageTransparentColor;
                                oDrawObjLibItem.p_nTransparencyLevel = oLibObj.p_nTransparencyLevel;

                                // Inserting at the original's index places the piece just below it
                                // in the same z position. The original is flagged deleted
                                // afterwards.
                                int nOldObjIndex = m_liObjects.IndexOf( oLibObj );
                                if( nOldObjIndex >= 0 )
                                {
                                    m_liObjects.Insert( nOldObjIndex, oDrawObjLibItem );
                                }
                                else
                                {
                                    m_liObjects.Add( oDrawObjLibItem );
                                } //if else

                                liNewCrObjects.Add( oDrawObjLibItem );
                                setNewSelection.Add( oDrawObjLibItem );

                                //get memento object of cloned object
                                CDrawObjBase oMementoObj = oDrawObjLibItem.SaveToMementoObj( null );
                                // The piece is recorded as deleted in the step, so undo removes
                                // it.
                                oMementoObj.p_bDeleted = true;
                                oUndoStep.AddMementoObject( oMementoObj );

                                nNumberOfNewClippedObjects++;
                            }
                            catch( Exception oException )
                            {
                                // A piece that fails to build is logged and skipped, and the other
                                // pieces are still tried.
                                LogEx.Log( oException.ToString(), new object[0] );
                            } //try catch
                        }
                        else if( ( fArea > fSmallestAreaOfObj ) || ( arrPoints.Length < 3 ) )
                        { //ignore
                            // A piece larger than the original or with fewer than 3 points stops
                            // processing of this object, and the original is added back to the
                            // selection.
                            liNewCrObjects.Add( oLibObj );
                            setNewSelection.Add( oLibObj );
                            break;
                        }
                        else
                        { //slivers are created
                            // A sliver is dropped, but the original is still replaced, so the tiny
                            // remainder disappears.
                            bKeepClliped = true;
                        } //if
                    } //foreach

                    // Without slivers, the original is replaced only when at least one piece was
                    // created.
                    if( !bKeepClliped )
                    {
                        bKeepClliped = ( nNumberOfNewClippedObjects > 0 );
                    } //if
                } //if

                if( bKeepClliped )
                { //add original object to the Undo Step
                    // The original's live state goes into the step before it is flagged deleted,
                    // so undo restores it.
                    CDrawObjBase oMementoObj = oLibObj.SaveToMementoObj( null );
                    oUndoStep.AddMementoObject( oMementoObj );
                    liObjsToDelete.Add( oLibObj );
                } //if
            } //foreach

            // The step is pushed only if it recorded something, so a clip that changed nothing
            // leaves no empty undo entry.
            if( oUndoStep.p_liMementoObjects.Count > 0 )
            {
                p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );
            } //if

            //delete old objects
            foreach( CDrawObjBase oDrawObj in liObjsToDelete )
            {
                oDrawObj.p_bDeleted = true;
            } //foreach

            // The selection becomes the new pieces plus the originals that were kept.
            m_liSelectedObjects = liNewCrObjects;
            m_setSelectedObjects = setNewSelection;

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //ClipSelectedObjects


        /// <summary>
        /// Cuts the outline of i_oHoleObj out of every live selectable library item in the layer,
        /// not only the selected ones. With i_bKeepInnerPolygons, the parts inside the hole are
        /// kept as separate objects. The selection is not changed.
        /// </summary>
        public void MakeHole( Graphics i_oGraphics, CDrawObjBase i_oHoleObj, bool i_bKeepInnerPolygons )
        {
            if( m_liObjects.Count == 0 )
                return;

            // The hole outline is passed through GetValidPointsArray before use, and an empty
            // result ends the call.
            PointF[] arrPointsHole = MathUtils.GetValidPointsArray( i_oHoleObj.p_pathOutline.PathPoints );
            if( ( i_oGraphics == null ) || ( arrPointsHole == null ) || ( arrPointsHole.Length == 0 ) )
                return;

            //build hole path
            GraphicsPath oHolePath = new GraphicsPath();
            oHolePath.AddPolygon( arrPointsHole );

            //save state of involved objects
            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);

            // The loop walks a snapshot because new pieces are inserted into m_liObjects while it
            // runs.
            List<CDrawObjBase> liBackupCrObjects = new List<CDrawObjBase>( m_liObjects );
            List<CDrawObjBase> liObjsToDelete = new List<CDrawObjBase>( m_liSelectedObjects.Count );

            CDrawObjLibraryItem oLibObj = null;
            PointF[] arrPointsOfObj;
            float fSmallestAreaOfObj;

            //prepare new objects
            foreach( CDrawObjBase oDrawObj in liBackupCrObjects )
            {
                // The hole object itself is never cut, and neither are deleted or unselectable
                // objects.
                if( oDrawObj.p_bDeleted || ( !oDrawObj.p_bSelectable ) || ( oDrawObj == i_oHoleObj ) )
                    continue;

                oLibObj = ( oDrawObj as CDrawObjLibraryItem );
                if( oLibObj == null )
                    continue;

                arrPointsOfObj = oLibObj.p_pathOutline.PathPoints;
                fSmallestAreaOfObj = MathUtils.GetPolygonArea( arrPointsOfObj, true );

                GraphicsPath oPath = new GraphicsPath();
                oPath.AddPolygon( arrPointsOfObj );
                int nOverlap = MathUtils.GetOverlap( arrPointsOfObj, oPath, arrPointsHole, oHolePath );
                List<PointF[]> liPoints = null;
                bool bKeepChanged = false;

                // Code 0: the object does not touch the hole and stays as it is.
                if( nOverlap == 0 )
                { //no intersection with the hole -> ignore it
                    continue;
                } //if

                // Code 1: the object lies wholly inside the hole. It is removed, or kept whole
                // when inner parts are kept.
                if( nOverlap == 1 )
                { //object is completely inside of the hole
                    if( i_bKeepInnerPolygons )
                        continue;

                    bKeepChanged = true;
                }
                else if( nOverlap == 2 )
                { //hole is completely inside of the object -> just ignore it
                    continue;
                }
                else
                { //make hole
                    // Partial overlap: the outside parts come from subtraction, plus the inside
                    // parts from intersection when inner parts are kept.
                    liPoints = MathUtils.ClipPolygon( MathUtils.EClippingType.eSubtract, arrPointsOfObj,
                                                      arrPointsHole, 0 );

                    if( i_bKeepInnerPolygons )
                    {
                        List<PointF[]> liPoints2 = MathUtils.ClipPolygon( MathUtils.EClippingType.eIntersection,
                                                                          arrPointsOfObj, arrPointsHole, 0 );
                        if( ( liPoints2 != null ) && ( liPoints2.Count > 0 ) )
                        {
                            if( liPoints == null )
                            {
                                liPoints = liPoints2;
                            }
                            else
                            {
                                liPoints.AddRange( liPoints2 );
                            } //if else
                        } //if
                    } //if

                    if( ( liPoints == null ) || ( liPoints.Count == 0 ) )
                    { //ignore object
                        continue;
                    } //if
                } //if else

                if( liPoints != null )
                {
                    int nNumberOfNewHoleChangedObjects = 0;

                    //create new objects
                    foreach( PointF[] arrPoints in liPoints )
                    {
                        float fArea = MathUtils.GetPolygonArea( arrPoints, true );

                        // The same piece filter as in clipping: an area of at least 100, no larger
                        // than the original, and at least 3 points.
                        if( ( fArea >= 100.0f )
                            && ( fArea <= fSmallestAreaOfObj )
                            && ( arrPoints.Length >= 3 ) )
                        { //create new object
                            CDrawObjLibraryItem oDrawObjLibItem = null;
                            try
                            {
                                oDrawObjLibItem = new CDrawObjLibraryItem( oLibObj.p_oLibraryItem.CloneLibraryItem(),
                                                                           false, arrPoints, 0,
                                                                           oLibObj.p_sImageFileName,
                                                                           oLibObj.p_fBorderSize,
                                                                           oLibObj.p_colBorderColor );
                                oDrawObjLibItem.SetInheritedImageParams( oLibObj.p_ptImageMedianPoint,
                                                                         oLibObj.p_ptImageBinding,
                                                                         oLibObj.p_szImageSize,
                                                                         oLibObj.p_fImageRotAngle );

                                oDrawObjLibItem.p_bBorderVisible = oLibObj.p_bBorderVisible;
                                oDrawObjLibItem.p_bImageTransparentColorEnabled = oLibObj.p_bImageTransparentColorEnabled;
                                oDrawObjLibItem.p_colImageTransparentColor = oLibObj.p_colImageTransparentColor;
                                oDrawObjLibItem.p_nTransparencyLevel = oLibObj.p_nTransparencyLevel;

                                int nOldObjIndex = m_liObjects.IndexOf( oLibObj );
                                if( nOldObjIndex >= 0 )
                                {
                                    // The piece takes the original's z position, just below it.
                                    m_liObjects.Insert( nOldObjIndex, oDrawObjLibItem );
                                }
                                else
                                {
                                    m_liObjects.Add( oDrawObjLibItem );
                                } //if else

                                //get memento object of cloned object
                                CDrawObjBase oMementoObj = oDrawObjLibItem.SaveToMementoObj( null );
                                oMementoObj.p_bDeleted = true;
                                oUndoStep.AddMementoObject( oMementoObj );

                                nNumberOfNewHoleChangedObjects++;
                            }
                            catch( Exception oException )
                            {
                                LogEx.Log( oException.ToString(), new object[0] );
                            } //try catch
                        }
                        else if( ( fArea <= fSmallestAreaOfObj ) && ( arrPoints.Length >= 3 ) )
                        { //slivers are created
                            // Here only a sliver under 100 in area marks the original for
                            // replacement. An oversized or degenerate piece is skipped without
                            // stopping the loop.
                            bKeepChanged = true;
                        } //if
                    } //foreach

                    if( !bKeepChanged )
                    {
                        bKeepChanged = ( nNumberOfNewHoleChangedObjects > 0 );
                    } //if
                } //if

                if( bKeepChanged )
                { //add original object to the Undo Step
                    CDrawObjBase oMementoObj = oLibObj.SaveToMementoObj( null );
                    oUndoStep.AddMementoObject( oMementoObj );
                    liObjsToDelete.Add( oLibObj );
                } //if
            } //foreach

            // The step is pushed only when at least one object changed.
            if( oUndoStep.p_liMementoObjects.Count > 0 )
            {
                p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );
            } //if

            //delete old objects
            foreach( CDrawObjBase oDrawObj in liObjsToDelete )
            {
                oDrawObj.p_bDeleted = true;
            } //foreach
        } //MakeHole


        /// <summary>
        /// Trims each selected library item on the given side by i_fSize, replacing it with the
        /// resulting pieces, and records one undo step. A size of zero or an empty selection does
        /// nothing.
        /// </summary>
        public void TrimSelectedObjects( MathUtils.ETrimmingSide i_eSide, float i_fSize, bool i_bRemove )
        {
            if( m_liSelectedObjects.Count == 0 )
                return;

            if( MathUtils.AreValuesEqual( i_fSize, 0 ) )
                return;

            List<CDrawObjBase> liNewSelection = new List<CDrawObjBase>( m_liSelectedObjects.Count );
            HashSet<CDrawObjBase> setNewSelection = new HashSet<CDrawObjBase>();

            //save state of objects to be trimmed
            CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);

            List<CDrawObjBase> liObjsToDelete = new List<CDrawObjBase>( m_liSelectedObjects.Count );

            foreach( CDrawObjBase oDrawObjectToTrim in m_liSelectedObjects )
            {
                // Non-library objects are skipped and left out of the new selection.
                CDrawObjLibraryItem oLibObj = ( oDrawObjectToTrim as CDrawObjLibraryItem );
                if( oLibObj == null )
                    continue;

                PointF[] arrPoints = oLibObj.p_pathOutline.PathPoints;

                float fTrimSize, fArea;
                // When not removing, the border width is added. Example: size 10 with a border of
                // 2 trims by 12, so the visible edge moves by the full requested amount.
                if( i_bRemove )
                {
                    fTrimSize = i_fSize;
                }
                else
                {
                    fTrimSize = i_fSize + oLibObj.p_fBorderSize;
                } //if else

                // The original's area bounds the accepted pieces, as in clipping.
                fArea = MathUtils.GetPolygonArea( arrPoints, true );

                List<PointF[]> liPoints = MathUtils.TrimPolygon( arrPoints, i_eSide, fTrimSize, i_bRemove );

                // No result leaves the object unchanged and selected.
                if( ( liPoints == null ) || ( liPoints.Count == 0 ) )
                { //ignore object
                    liNewSelection.Add( oLibObj );
                    setNewSelection.Add( oLibObj );
                    continue;
                }
                else
                { //trim
                    bool bKeepTrimed = false;
                    if( liPoints != null )
                    {
                        int nNumberOfNewTrimedObjects = 0;

                        //create new objects
                        foreach( PointF[] arrLocalPoints in liPoints )
                        {
                            float fLocalArea = MathUtils.GetPolygonArea( arrLocalPoints, true );

                            // A piece is created when its area is at least 100, no larger than the
                            // original, and it has at least 3 points.
                            if( ( fLocalArea >= 100.0f )
                                && ( fLocalArea <= fArea ) && ( arrLocalPoints.Length >= 3 ) )
                            { //create new object
                                CDrawObjLibraryItem oDrawObjLibItem = null;
                                try
                                {
                                    oDrawObjLibItem = new CDrawObjLibraryItem( oLibObj.p_oLibraryItem.CloneLibraryItem(),
                                                                               false, arrLocalPoints, 0,
                                                                               oLibObj.p_sImageFileName,
                                                                               oLibObj.p_fBorderSize,
                                                                               oLibObj.p_colBorderColor );
                                    oDrawObjLibItem.SetInheritedImageParams( oLibObj.p_ptImageMedianPoint,
                                                                             oLibObj.p_ptImageBinding,
                                                                             oLibObj.p_szImageSize,
                                                                             oLibObj.p_fImageRotAngle );

                                    oDrawObjLibItem.p_bBorderVisible = oLibObj.p_bBorderVisible;
                                    oDrawObjLibItem.p_bImageTransparentColorEnabled = oLibObj.p_bImageTransparentColorEnabled;
                                    oDrawObjLibItem.p_colImageTransparentColor = oLibObj.p_colImageTransparentColor;
                                    oDrawObjLibItem.p_nTransparencyLevel = oLibObj.p_nTransparencyLevel;

                                    int nOldObjIndex = m_liObjects.IndexOf( oLibObj );
                                    if( nOldObjIndex >= 0 )
                                    {
                                        // The new piece takes the original's z position, just
                                        // below it.
                                        m_liObjects.Insert( nOldObjIndex, oDrawObjLibItem );
                                    }
                                    else
                                    {
                                        m_liObjects.Add( oDrawObjLibItem );
                                    } //if else

                                    liNewSelection.Add( oDrawObjLibItem );
                                    setNewSelection.Add( oDrawObjLibItem );

                                    //get memento object of cloned object
                                    CDrawObjBase oMementoObj = oDrawObjLibItem.SaveToMementoObj( null );
                                    oMementoObj.p_bDeleted = true;
                                    oUndoStep.AddMementoObject( oMementoObj );

                                    nNumberOfNewTrimedObjects++;
                                }
                                catch( Exception oException )
                                {
                                    LogEx.Log( oException.ToString(), new object[0] );
                                } //try catch
                            }
                            else if( ( fLocalArea > fArea ) || ( arrLocalPoints.Length < 3 ) )
                            { //ignore
                                // An oversized or degenerate piece stops processing of this object
                                // and keeps the original selected.
                                liNewSelection.Add( oLibObj );
                                setNewSelection.Add( oLibObj );
                                break;
                            }
                            else
                            { //slivers are created
                                // A sliver is dropped, but the original is still replaced.
                                bKeepTrimed = true;
                            } //if
                        } //foreach

                        if( !bKeepTrimed )
                        {
                            bKeepTrimed = ( nNumberOfNewTrimedObjects > 0 );
                        } //if
                    } //if

                    if( bKeepTrimed )
                    { //add original object to the Undo Step
                        CDrawObjBase oMementoObj = oLibObj.SaveToMementoObj( null );
                        oUndoStep.AddMementoObject( oMementoObj );
                        liObjsToDelete.Add( oLibObj );
                    } //if
                } //if else
            } //foreach

            // The step is pushed only when something was recorded.
            if( oUndoStep.p_liMementoObjects.Count > 0 )
            {
                p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );
            } //if

            //delete old objects
            foreach( CDrawObjBase oDrawObj in liObjsToDelete )
            {
                oDrawObj.p_bDeleted = true;
            } //foreach

            // The selection becomes the trimmed pieces plus the originals that were kept.
            m_liSelectedObjects = liNewSelection;
            m_setSelectedObjects = setNewSelection;

            if( s_delSelectedObjectsChanged != null )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //TrimSelectedObjects


        /// <summary>
        /// Clears the shared button and modifier flags and resets the cursor, for example after
        /// focus loss, when release events may not arrive. The clone and drag-cache flags are left
        /// as they are.
        /// </summary>
        public void ResetState()
        {
            //reset mouse buttons state
            s_bLeftButtonDown = false;
            s_bRightButtonDown = false;
            s_bMiddleButtonDown = false;

            //reset modifier keys
            s_bShiftPressed = false;
            s_bControlPressed = false;

            f_SetCursor( false );
        } //ResetState


        /// <summary>
        /// Draws live objects in list order, so later objects cover earlier ones. In the view modes
        /// it then adds selection outlines and, if enabled, a hatch over every overlapping pair of
        /// live selectable objects.
        /// </summary>
        private void f_Draw( Graphics i_oGraphics, EDrawMode i_eDrawMode )
        {
            if( !m_bVisible )
            { //invisible layer
                // A hidden layer is skipped only in the view, fast view and image modes; any other
                // mode still draws it.
                if( ( i_eDrawMode == EDrawMode.eView ) || ( i_eDrawMode == EDrawMode.eViewFast )
                    || ( i_eDrawMode == EDrawMode.eImage ) )
                { //don't draw
                    return;
                } //if
            } //if

            CDrawObjBase oDrawObj = null;
            foreach( CDrawObjBase oDrawObjectToDraw in m_liObjects )
            {
                oDrawObj = oDrawObjectToDraw;

                if( oDrawObj.p_bDeleted )
                    continue;

                oDrawObj.Draw( i_oGraphics, i_eDrawMode );
            } //foreach

            // Selection outlines and overlaps are drawn only in the interactive view modes, so
            // image output stays free of them.
            if( ( i_eDrawMode == EDrawMode.eView ) || ( i_eDrawMode == EDrawMode.eViewFast ) )
            {
                foreach( CDrawObjBase oDrawObjection in m_liSelectedObjects )
                {
                    oDrawObjection.DrawSelection( i_oGraphics );
                } //foreach

                if( s_bObjectsIntersectionsVisible )
                { //draw objects intersections
                    // The array copy lets the nested loops index pairs directly. Each pair is
                    // tested once, with j greater than i, which is quadratic in the object count.
                    CDrawObjBase[] arrDrawObjs = m_liObjects.ToArray();
                    for( int nIndex1 = 0; nIndex1 < arrDrawObjs.Length; nIndex1++ )
                    {
                        CDrawObjBase oDrawObj1 = arrDrawObjs[nIndex1];
                        if( oDrawObj1.p_bDeleted || ( !oDrawObj1.p_bSelectable ) )
                            continue;

                        Region oRegion1 = new Region( oDrawObj1.p_pathOutline );

                        for( int nIndex2 = nIndex1 + 1; nIndex2 < arrDrawObjs.Length; nIndex2++ )
                        {
                            CDrawObjBase oDrawObj2 = arrDrawObjs[nIndex2];
                            if( oDrawObj2.p_bDeleted || ( !oDrawObj2.p_bSelectable ) )
                                continue;

                            // A cheap bounding-box check skips pairs that cannot overlap before
                            // any Region is built.
                            if( !oDrawObj1.p_rcBoundingBox.IntersectsWith( oDrawObj2.p_rcBoundingBox ) )
                                continue;

                            Region oRegion2 = new Region( oDrawObj2.p_pathOutline );
                            // The intersection is computed into the second region, which is then
                            // painted if it is not empty.
                            oRegion2.Intersect( oRegion1 );

                            if( !oRegion2.IsEmpty( i_oGraphics ) )
                            {
                                i_oGraphics.FillRegion( s_brObjectsIntersections, oRegion2 );
                            } //if

                            // Regions hold GDI+ resources, so each is disposed as soon as its pair
                            // is done.
                            oRegion2.Dispose();
                        } //foreach

                        oRegion1.Dispose();
                    } //foreach
                } //if
            } //if
        } //f_Draw


        /// <summary>
        /// Builds a base, snap or image object from position and size, lets the veto reject it,
        /// records it as absent in a new undo step, and appends it on top. Any exception is logged
        /// and null is returned.
        /// </summary>
        private CDrawObjBase f_AddDrawObj( EDrawObjType i_eDrawObjType,
                                           PointF i_ptAbsoluteDrawObjPos,
                                           SizeF i_szDrawObjSize,
                                           float i_fRotAngle,
                                           string i_sImageFileName,
                                           float i_fBorderSize,
                                           Color i_colBorder )
        {
            try
            {
		        CDrawObjBase oDrawObj = null;
		
		        switch( i_eDrawObjType )
		        {
			        // Base and snap objects get their outline colour and width set here, while
			        // image objects take the border values in their constructor.
			        case EDrawObjType.eBase:
                    {
				        oDrawObj = new CDrawObjBase( i_ptAbsoluteDrawObjPos, i_szDrawObjSize, i_fRotAngle );
                        oDrawObj.p_colOutline = i_colBorder;
                        oDrawObj.p_fOutlineSize = i_fBorderSize;
				        break;
                    } //case

			        case EDrawObjType.eSnap:
                    {
				        oDrawObj = new CDrawObjSnap( i_ptAbsoluteDrawObjPos, i_szDrawObjSize, i_fRotAngle );
                        oDrawObj.p_colOutline = i_colBorder;
                        oDrawObj.p_fOutlineSize = i_fBorderSize;
				        break;
                    } //case

			        case EDrawObjType.eImage:
                    {
				        oDrawObj = new CDrawObjImage( i_ptAbsoluteDrawObjPos, i_szDrawObjSize, i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder );
				        break;
				    } //case
			
			        // Library items are not created here; AddDrawObjInternal_LibraryItem handles
			        // them, so this path returns null.
			        case EDrawObjType.eLibraryItem:
                    {
                        return null;
				    } //case
			
			        default:
                    {
				        return null;
				    } //case
                } //switch

                if( s_delAddObjectCheck != null )
                { //callback specified
                    // Each single add uses the current tick count as its cookie.
                    if( !s_delAddObjectCheck( this, oDrawObj, Environment.TickCount ) )
                    { //can't add object
                        return null;
                    } //if
                } //if

                //get memento object of added object
                CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
                // The memento is flagged deleted so that undoing the step removes the new object
                // again. The step is pushed before the object is appended.
                CDrawObjBase oMementoObj = oDrawObj.SaveToMementoObj( null );
                oMementoObj.p_bDeleted = true;
                oUndoStep.AddMementoObject( oMementoObj );

                p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

				m_liObjects.Add( oDrawObj );
                return oDrawObj;
            }
            catch( Exception oException )
            {
                LogEx.Log( oException.ToString(), new object[0] );
                return null;
            } //try catch
        } //f_AddDrawObj


		/// <summary>
		/// Same flow as the position-and-size overload, but each object is built from its outline
		/// points.
		/// </summary>
		private CDrawObjBase f_AddDrawObj( EDrawObjType i_eDrawObjType,
                                           bool i_bPointsWithoutBorder,
                                           PointF[] i_arrAbsolutePoints,
                                           float i_fRotAngle,
                                           string i_sImageFileName,
                                           float i_fBorderSize,
                                           Color i_colBorder )
        {
            try
            {
		        CDrawObjBase oDrawObj = null;
		
		        switch( i_eDrawObjType )
		        {
			        case EDrawObjType.eBase:
                    {
				        oDrawObj = new CDrawObjBase( i_arrAbsolutePoints, i_fRotAngle );
                        oDrawObj.p_colOutline = i_colBorder;
                        oDrawObj.p_fOutlineSize = i_fBorderSize;
				        break;
                    } //case
			
			        case EDrawObjType.eSnap:
                    {
				        oDrawObj = new CDrawObjSnap( i_arrAbsolutePoints, i_fRotAngle );
                        oDrawObj.p_colOutline = i_colBorder;
                        oDrawObj.p_fOutlineSize = i_fBorderSize;
				        break;
                    } //case

			        case EDrawObjType.eImage:
                    {
				        // Only the image constructor receives i_bPointsWithoutBorder.
				        oDrawObj = new CDrawObjImage( i_bPointsWithoutBorder, i_arrAbsolutePoints, i_fRotAngle, i_sImageFileName, i_fBorderSize, i_colBorder );
				        break;
				    } //case

			        case EDrawObjType.eLibraryItem:
                    {
                        return null;
                    } //case

			        default:
                    {
				        return null;
				    } //case
                } //switch

                if( s_delAddObjectCheck != null )
                { //callback specified
                    if( !s_delAddObjectCheck( this, oDrawObj, Environment.TickCount ) )
                    { //can't add object
                        return null;
                    } //if
                } //if
                
                //get memento object of added object
                CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
                CDrawObjBase oMementoObj = oDrawObj.SaveToMementoObj( null );
                oMementoObj.p_bDeleted = true;
                oUndoStep.AddMementoObject( oMementoObj );

                p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

				m_liObjects.Add( oDrawObj );
                return oDrawObj;
            }
            catch( Exception oException )
            {
                LogEx.Log( oException.ToString(), new object[0] );
                return null;
            } //try catch
        } //f_AddDrawObj


        /// <summary>
        /// Creates a library-item object at a position, then applies the veto, the undo record and
        /// the append, like f_AddDrawObj. It is public, so callers can reach it directly as well as
        /// through AddDrawObj_LibraryItem.
        /// </summary>
        public CDrawObjLibraryItem AddDrawObjInternal_LibraryItem( CLibraryItem i_oLibraryItem,
                                                                   PointF i_ptAbsoluteLibraryItemPos,
                                                                   float i_fBorderSize,
                                                                   Color i_colBorder )
        {
            try
            {
                CDrawObjLibraryItem oDrawObj = new CDrawObjLibraryItem( i_oLibraryItem,
                                                                           i_ptAbsoluteLibraryItemPos,
                                                                           i_fBorderSize, i_colBorder );

                if( s_delAddObjectCheck != null )
                { //callback specified
                    if( !s_delAddObjectCheck( this, oDrawObj, Environment.TickCount ) )
                    { //can't add object
                        return null;
                    } //if
                } //if

                //get memento object of added object
                CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
                CDrawObjBase oMementoObj = oDrawObj.SaveToMementoObj( null );
                oMementoObj.p_bDeleted = true;
                oUndoStep.AddMementoObject( oMementoObj );
                p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

                m_liObjects.Add( oDrawObj );
                return oDrawObj;
            }
            catch( Exception oException )
            {
                LogEx.Log( oException.ToString(), new object[0] );
                return null;
            } //try catch
        } //AddDrawObjInternal_LibraryItem


        /// <summary>
        /// Points-based variant of the library-item add, with the same veto, undo and append steps,
        /// and null on veto or failure.
        /// </summary>
        public CDrawObjLibraryItem AddDrawObjInternal_LibraryItem( CLibraryItem i_oLibraryItem,
                                                                   PointF[] i_arrAbsolutePoints,
                                                                   float i_fBorderSize,
                                                                   Color i_colBorder )
        {
            try
            {
                CDrawObjLibraryItem oDrawObj = new CDrawObjLibraryItem( i_oLibraryItem,
                                                                        i_arrAbsolutePoints,
                                                                        i_fBorderSize, i_colBorder );

                if( s_delAddObjectCheck != null )
                { //callback specified
                    if( !s_delAddObjectCheck( this, oDrawObj, Environment.TickCount ) )
                    { //can't add object
                        return null;
                    } //if
                } //if

                //get memento object of added object
                CUndoStep oUndoStep = p_oDrawing.p_oDrawingDoc.p_oUndoManager.CreateUndoStep(this);
                CDrawObjBase oMementoObj = oDrawObj.SaveToMementoObj( null );
                oMementoObj.p_bDeleted = true;
                oUndoStep.AddMementoObject( oMementoObj );
                p_oDrawing.p_oDrawingDoc.p_oUndoManager.PushUndoStep( oUndoStep );

                m_liObjects.Add( oDrawObj );
                return oDrawObj;
            }
            catch( Exception oException )
            {
                LogEx.Log( oException.ToString(), new object[0] );
                return null;
            } //try catch
        } //AddDrawObjInternal_LibraryItem


        /// <summary>
        /// Membership check through the hash set rather than a scan of the list.
        /// </summary>
        private bool f_IsDrawObjSelected( CDrawObjBase i_oDrawObj )
        {
            return m_setSelectedObjects.Contains( i_oDrawObj );
        } //f_IsDrawObjSelected


		/// <summary>
		/// Adds one object to both selection collections and flags it for redraw. It ignores
		/// objects already selected or not selectable, and with i_bCallbackEvent false the caller
		/// notifies once for a batch.
		/// </summary>
		private void f_SelectDrawObj( CDrawObjBase i_oDrawObj, bool i_bCallbackEvent )
        {
            if( m_setSelectedObjects.Contains( i_oDrawObj ) )
                return;
            if( !i_oDrawObj.p_bSelectable )
                return;

            //select
            i_oDrawObj.p_bRedrawRequired = true;
            m_liSelectedObjects.Add( i_oDrawObj );
            m_setSelectedObjects.Add( i_oDrawObj );

            if( i_bCallbackEvent && ( s_delSelectedObjectsChanged != null ) )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //f_SelectDrawObj


		/// <summary>
		/// Removes one object from both selection collections and flags it so its outline is
		/// erased. It does nothing for objects that are not selected.
		/// </summary>
		private void f_UnSelectDrawObj( CDrawObjBase i_oDrawObj, bool i_bCallbackEvent )
        {
            if( !m_setSelectedObjects.Contains( i_oDrawObj ) )
                return;

            //unselect
            i_oDrawObj.p_bRedrawRequired = true;
            m_liSelectedObjects.Remove( i_oDrawObj );
            m_setSelectedObjects.Remove( i_oDrawObj );

            if( i_bCallbackEvent && ( s_delSelectedObjectsChanged != null ) )
                s_delSelectedObjectsChanged( this, m_liSelectedObjects );
        } //f_UnSelectDrawObj


        /// <summary>
        /// Picks the cursor from hover state and the shared flags. Over an object with the left
        /// button down it shows clone-move with Control, otherwise move. Over an object without the
        /// button it shows clone or arrow-move. Off any object it shows clone with Control, pan
        /// while the middle button is down, otherwise the default.
        /// </summary>
        private void f_SetCursor( bool i_bExists )
        {
            if( i_bExists )
            {
                if( s_bLeftButtonDown )
                {
                    if( s_bControlPressed )
                    {
		                s_oCursor = ResourceManagerEx.GetCursor( ResourceManagerEx.ECursorType.eArrowMoveClone );
                    }
                    else
                    {
		                s_oCursor = ResourceManagerEx.GetCursor( ResourceManagerEx.ECursorType.eMove );
                    } //if else
                }
                else
                {
                    if( s_bControlPressed )
                    {
		                s_oCursor = ResourceManagerEx.GetCursor( ResourceManagerEx.ECursorType.eArrowClone );
                    }
                    else
                    {
		                s_oCursor = ResourceManagerEx.GetCursor( ResourceManagerEx.ECursorType.eArrowMove );
                    } //if else
                } //if else
            }
            else
            {
                if( s_bControlPressed )
                {
		            s_oCursor = ResourceManagerEx.GetCursor( ResourceManagerEx.ECursorType.eArrowClone );
                }
                else
                {
                    if( s_bMiddleButtonDown )
                    {
	                    s_oCursor = ResourceManagerEx.GetCursor( ResourceManagerEx.ECursorType.ePan );
                    }
                    else
                    {
	                    s_oCursor = Cursors.Default;
                    } //if else
                } //if else
            } //if else
        } //f_SetCursor


		/// <summary>
		/// Reports whether any live selectable object contains the point. Unlike OnMouseDown, it
		/// scans in list order and stops at the first hit, since only a yes or no is needed.
		/// </summary>
		private bool f_HitTest( PointF i_ptMouseDocPos )
		{
            CDrawObjBase oDrawObj = null;
            bool bIncludes = false;
			
			foreach( CDrawObjBase oDrawObjectToCheck in m_liObjects )
            {
                oDrawObj = oDrawObjectToCheck;

                if( oDrawObj.p_bDeleted || ( !oDrawObj.p_bSelectable ) )
                    continue;

                if( oDrawObj.IsVisible( i_ptMouseDocPos ) )
                {
                    bIncludes = true;
                    break;
                } //if
            } //foreach

            return bIncludes;
        } //f_HitTest
    } //class CDrawingLayer
} //namespace MelmeNia.Data
