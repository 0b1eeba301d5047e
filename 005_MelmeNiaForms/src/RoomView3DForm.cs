/*
 * Shows a room document as an interactive 3D scene in a dialog. The document constructor calls
 * LoadData. LoadData centers the floor polygon, walls and placed library objects at the origin and
 * scales them so the room's largest dimension spans 4 view units. It also renders each drawing to
 * a texture bitmap, loads each object's 3D model from disk and hands everything to the RoomView3D
 * control. Toolbar buttons and keys forward to the control's camera and display methods. The
 * camera pose lives in static fields: OnLoad copies it into the control and OnClosed copies it
 * back, so the next instance starts from the last view.
 */
namespace MelmeNia.Forms
{
    #region Using directives
    using Controls;
    using Core;
    using static Core.Defs;
    using Data;
    using OpenGL;
    using Resources;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Text;
    using System.Windows.Forms;
    #endregion

    /// <summary>
    /// The app settings are reached through BaseForm.sm_oAppSettings; the help page and the Escape
    /// event are supplied to and raised by the base form.
    /// </summary>
    public class RoomView3DForm : BaseForm
    {
        #region Const/static fields

        /// <summary>
        /// Filled once by the static constructor and drawn onto every saved screenshot by
        /// OnSaveScreenshot.
        /// </summary>
        static readonly string sm_sCopyrightText = string.Empty;
        /// <summary>
        /// Shared by all instances and used only for the screenshot caption.
        /// </summary>
        static readonly Font sm_oCopyrightFont = new Font("Arial", 8, FontStyle.Regular);

        #endregion

        #region Non-const/static fields

        IContainer m_oComponents = null;
        Button m_btnHelp;
        RoomView3D m_oRoomView3D;
        Button m_btnOK;
        CustomToolStrip m_oToolStrip;
        ToolStripButton m_tsbLightning;
        ToolStripButton m_tsbWhiteBackground;
        ToolStripButton m_tsbDisplayObjects;
        ToolStripSeparator m_tssSeparator1;
        ToolStripButton m_tsbResetCamera;
        ToolStripButton m_tsbZoomIn;
        ToolStripButton m_tsbZoomOut;
        ToolStripSeparator m_tssSeparator3;
        ToolStripButton m_tsbRotateLeft;
        ToolStripButton m_tsbRotateRight;
        ToolStripButton m_tsbRotateUp;
        ToolStripButton m_tsbRotateDown;
        ToolStripSeparator m_tssSeparator4;
        ToolStripButton m_tsbSaveScreenshot;
        ToolStripSeparator m_tssSeparator2;

        /// <summary>
        /// These three are set only by the document constructor; after the parameterless
        /// constructor alone they stay null, and LoadData reads all of them.
        /// </summary>
        CRoomDocument m_oRoomDocument = null;
        CDrawingDoc m_oDrawingDoc = null;
        CRoomSettings m_oRoomSettings = null;

        /// <summary>
        /// One loader instance serves every model load in LoadData.
        /// </summary>
        CWavefrontObjLoader m_oObjLoader = new CWavefrontObjLoader();

        /// <summary>
        /// Keys are model paths that failed to load. The sorted dictionary drops duplicate paths
        /// and orders the list shown to the user; the values are always null.
        /// </summary>
        SortedDictionary<string, string> m_dicMissingFiles = new SortedDictionary<string, string>();

        #endregion

        #region Auxiliary static fields

        /// <summary>
        /// Camera pose shared across instances of the form, so reopening the dialog restores the
        /// last view in the same process. It starts 5 units back on Z with no rotation.
        /// </summary>
        static float sm_fCameraPosX = 0f;
        static float sm_fCameraPosY = 0f;
        static float sm_fCameraPosZ = -5f;
        static float sm_fCameraRotX = 0f;
        static float sm_fCameraRotY = 0f;
        static float sm_fCameraRotZ = 0f;

        #endregion

        #region Constructors

        /// <summary>
        /// Hooks OnSaveClicked to the base form's escape event, so Escape closes the dialog with
        /// OK, the same as the OK button.
        /// </summary>
        public RoomView3DForm()
        {
            InitializeComponent();

            p_evOnEscapeHandler += new EventHandler(OnSaveClicked);
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the controls exist before LoadData
        /// fills the 3D view. The document's drawing set and room settings are cached for LoadData.
        /// </summary>
        public RoomView3DForm(CRoomDocument i_oRoomDocument)
            : this() // constructor chaining
        {
            this.m_oRoomDocument = i_oRoomDocument;
            this.m_oDrawingDoc = i_oRoomDocument.p_oDrawingDoc;
            this.m_oRoomSettings = i_oRoomDocument.p_oRoomSettings;

            LoadData();
        }

        /// <summary>
        /// Builds the caption from a localized format string, filling in the product name and
        /// version and a fixed notice.
        /// </summary>
        static RoomView3DForm()
        {
            sm_sCopyrightText = string.Format(ResourceManagerEx.GetString("STR_ABOUT_COPYRIGHT"), ProductDefs.GetProductNameAndVersion(), "(C) Example Systems Ltd., 2007-2012");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Supplies this dialog's help page to the base form.
        /// </summary>
        protected override string GetHelpPage()
        {
            return Constants.Help.ROOM_VIEW_3D;
        }

        /// <summary>
        /// Disposes only the designer component container; the 3D view is disposed separately in
        /// OnClosed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_oComponents != null))
            {
                m_oComponents.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Keyboard shortcuts mirror the toolbar: arrows rotate, Home resets the camera, PageUp and
        /// PageDown zoom, and A toggles the static alpha flag in BaseView3D, which every 3D view
        /// shares. Returning true marks a key as handled so it gets no further processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Up)
            {
                m_oRoomView3D.RotateUp();
                return true;
            }
            else if (keyData == Keys.Down)
            {
                m_oRoomView3D.RotateDown();
                return true;
            }
            else if (keyData == Keys.Left)
            {
                m_oRoomView3D.RotateLeft();
                return true;
            }
            else if (keyData == Keys.Right)
            {
                m_oRoomView3D.RotateRight();
                return true;
            }
            else if (keyData == Keys.Home)
            {
                m_oRoomView3D.ResetCamera();
                return true;
            }
            else if (keyData == Keys.PageUp)
            {
                m_oRoomView3D.ZoomIn();
                return true;
            }
            else if (keyData == Keys.PageDown)
            {
                m_oRoomView3D.ZoomOut();
                return true;
            }
            else if (keyData == Keys.A)
            {
                // Only the flag flips here; no repaint is requested.
                BaseView3D.sp_aux_bUseAlpha = !BaseView3D.sp_aux_bUseAlpha;
                return true;
            }

            // The digit keys toggle rendering diagnostics only in debug mode. These flags are
            // static, so they affect every view of that type.
            if (BaseForm.sm_oAppSettings.p_bDebugMode)
            {
                bool bRedraw = false;

                switch (keyData)
                {
                    case Keys.D1:
                        {
                            BaseView3D.sp_aux_bWireframeMode = !BaseView3D.sp_aux_bWireframeMode;
                            bRedraw = true;

                            return true;
                        }

                    case Keys.D2:
                        {
                            ObjectView3D.sp_aux_bDisplayNormalVectors = !ObjectView3D.sp_aux_bDisplayNormalVectors;
                            return true;
                        }

                    case Keys.D3:
                        {
                            RoomView3D.sp_aux_bDisplayFloor = !RoomView3D.sp_aux_bDisplayFloor;
                            return true;
                        }

                    case Keys.D4:
                        {
                            RoomView3D.sp_aux_bDisplayWalls = !RoomView3D.sp_aux_bDisplayWalls;
                            return true;
                        }
                }

                if (bRedraw)
                {
                    this.m_oRoomView3D.Invalidate();
                }
            }

            // Any other key, such as Enter or Escape, goes to the normal form processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Runs on Load, after the constructor's LoadData has filled the view. It restores the
        /// camera, then reads the toggles (each defaulting to on) and calls the click handlers
        /// directly. Setting Checked does not raise Click, so without these calls the view would
        /// not match the buttons.
        /// </summary>
        void OnLoad(object sender, EventArgs e)
        {
            m_oRoomView3D.p_fCameraPosX = sm_fCameraPosX;
            m_oRoomView3D.p_fCameraPosY = sm_fCameraPosY;
            m_oRoomView3D.p_fCameraPosZ = sm_fCameraPosZ;
            m_oRoomView3D.p_fCameraRotX = sm_fCameraRotX;
            m_oRoomView3D.p_fCameraRotY = sm_fCameraRotY;
            m_oRoomView3D.p_fCameraRotZ = sm_fCameraRotZ;

            m_tsbLightning.Checked = sm_oGUISettings.ReadBool(this.Name, "EnableLightning", true);
            m_tsbWhiteBackground.Checked = sm_oGUISettings.ReadBool(this.Name, "WhiteBackground", true);
            // When LoadData found no objects, this button is disabled and unchecked, and its
            // stored value is neither read here nor overwritten in OnClosed.
            if (m_tsbDisplayObjects.Enabled)
            {
                m_tsbDisplayObjects.Checked = sm_oGUISettings.ReadBool(this.Name, "DisplayObjects", true);
            }

            OnEnableLightningClicked(sender, e);
            OnWhiteBackgroundClicked(sender, e);
            OnDisplayObjectsClicked(sender, e);

            // Save-image mode 0 means saving to a file; any other value means the clipboard.
            if (sm_oAppSettings.p_nSaveImageMode == 0)
            {
                m_oRoomView3D.p_eSaveImageMode = BaseView3D.ESaveImageMode.FILE;
            }
            else
            {
                m_oRoomView3D.p_eSaveImageMode = BaseView3D.ESaveImageMode.CLIPBOARD;
            }
        }

        /// <summary>
        /// Copies the camera pose back into the static fields for the next instance and persists
        /// the toggle states under the form's name.
        /// </summary>
        void OnClosed(object sender, EventArgs e)
        {
            m_oRoomView3D.Dispose();

            sm_fCameraPosX = m_oRoomView3D.p_fCameraPosX;
            sm_fCameraPosY = m_oRoomView3D.p_fCameraPosY;
            sm_fCameraPosZ = m_oRoomView3D.p_fCameraPosZ;
            sm_fCameraRotX = m_oRoomView3D.p_fCameraRotX;
            sm_fCameraRotY = m_oRoomView3D.p_fCameraRotY;
            sm_fCameraRotZ = m_oRoomView3D.p_fCameraRotZ;

            sm_oGUISettings.WriteBool(this.Name, "EnableLightning", m_tsbLightning.Checked);
            sm_oGUISettings.WriteBool(this.Name, "WhiteBackground", m_tsbWhiteBackground.Checked);
            if (m_tsbDisplayObjects.Enabled)
            {
                sm_oGUISettings.WriteBool(this.Name, "DisplayObjects", m_tsbDisplayObjects.Checked);
            }
        }

        /// <summary>
        /// Closes the dialog with DialogResult.OK. The OK button and the Escape handler both use
        /// it.
        /// </summary>
        void OnSaveClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        void OnHelpClicked(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Maps the texture-quality setting to a texture size in pixels: 0→256, 1→512, 2→1024,
        /// 3→2048. Any other value falls back to 256.
        /// </summary>
        int GetSelectedTextureSize()
        {
            switch (sm_oAppSettings.p_nTexturesQuality)
            {
                case 0:
                    return 256;

                case 1:
                    return 512;

                case 2:
                    return 1024;

                case 3:
                    return 2048;

                default:
                    return 256;
            }
        }

        /// <summary>
        /// Builds the scene in one pass: floor outline, floor texture and floor objects, then wall
        /// outlines, wall textures and wall objects, and finally reports models that could not be
        /// loaded. If the room has no planes it returns at once and the view keeps its designer
        /// defaults.
        /// </summary>
        void LoadData()
        {
            if (!m_oRoomDocument.CheckIfRoomContainsPlanes())
            {
                return;
            }

            // The wait cursor is reset to the default before any missing-file message box appears.
            Cursor.Current = Cursors.WaitCursor;

            // Calculate scaling factor
            float fMaxDimension = (float)Math.Max(m_oRoomSettings.p_fRoomDocumentWidth, m_oRoomSettings.p_fRoomDocumentLength);
            // The largest of width, length and height. Zero becomes 1 so the factor below never
            // divides by zero.
            fMaxDimension = (float)Math.Max(fMaxDimension, m_oRoomSettings.p_fRoomDocumentHeight);

            if (fMaxDimension == 0f)
            {
                fMaxDimension = 1f;
            }

            // The result maps the largest dimension to 4 units. Example: a 500×400×250 room gives
            // a maximum of 500 and fFactor 4/500 = 0.008, so the 500 side spans -2..2 once
            // centered.
            float fFactor = 2f * 2f * (1 / fMaxDimension);

            int nTextureSize = GetSelectedTextureSize();
            // The view gets the same size that is used below to render every texture.
            m_oRoomView3D.p_nTextureSize = nTextureSize;

            // Load floor
            PointF[] arrFloorVertices = m_oRoomSettings.p_arrFloorVertices;

            // Move points to [0, 0] (necessary for moving to origin (0; 0; 0))
            RectangleF rcBoundingBox = MathUtils.GetBoundingBox(arrFloorVertices);
            // The unshifted top-left corner of the floor polygon. Object positions are brought
            // into polygon coordinates by subtracting the drawing's margin and adding this corner.
            PointF ptBoundingBox = new PointF(rcBoundingBox.X, rcBoundingBox.Y);

            // This point becomes the scene origin; the floor vertices and object positions are
            // shifted by its negation.
            PointF ptPolygonGravityCenter = MathUtils.GetMedianPoint_BoundingBox(arrFloorVertices);

            PointF ptOffsetToFloorOrigin = new PointF(-ptPolygonGravityCenter.X, -ptPolygonGravityCenter.Y);

            // MoveByOffset works on the array by ref and Scale returns a new array, so
            // arrFloorVertices ends up centered and in view units. The wall loop later indexes it
            // by wall number.
            MathUtils.MoveByOffset(ref arrFloorVertices, ptOffsetToFloorOrigin);
            arrFloorVertices = MathUtils.Scale(arrFloorVertices, fFactor, fFactor);

            m_oRoomView3D.p_arrFloorVertices = arrFloorVertices;

            float fFloorLevel = -m_oRoomSettings.p_fRoomDocumentHeight / 2; // turning from 0..H to (-H/2)..(H/2)
            fFloorLevel *= fFactor;
            // Example: a height of 250 with fFactor 0.008 gives a floor level of -1.
            m_oRoomView3D.p_fFloorLevel = fFloorLevel;

            // The wall loop later uses this reference to skip the floor drawing.
            CDrawingSet oFloorDrawing = m_oRoomDocument.GetFloor();
            Size szFloor;
            Brush bJointColor = new SolidBrush(m_oRoomDocument.GetJointColor(oFloorDrawing));
            Bitmap bmpFloorTexture = oFloorDrawing.RenderToBitmap(nTextureSize, true, bJointColor, EDrawMode.eTexture, out szFloor);
            m_oRoomView3D.p_bmpFloorTexture = bmpFloorTexture;
            // szFloor comes back from RenderToBitmap; dividing it by the bitmap size gives a
            // fraction per axis. Example: 200×256 in a 256×256 bitmap gives (0.78, 1).
            m_oRoomView3D.p_szFloorTextureSize = new SizeF((float)szFloor.Width / bmpFloorTexture.Width, (float)szFloor.Height / bmpFloorTexture.Height);

            CDrawingLayer oFloorLayer = m_oRoomDocument.GetObjectsLayer(oFloorDrawing);
            List<CObject3D> liFloorObjectsToView = new List<CObject3D>();

            foreach (CDrawObjBase oDrawObjBase in oFloorLayer.p_liObjects)
            {
                CDrawObjLibraryItem oDrawObjLibraryItem = oDrawObjBase as CDrawObjLibraryItem;
                // Skips non-library objects, deleted ones, any with a tag, items hidden in 3D,
                // items not rendered as 3D objects and items with no model path.
                if (oDrawObjLibraryItem == null || oDrawObjLibraryItem.p_bDeleted
                    || oDrawObjLibraryItem.p_sTag != null || !oDrawObjLibraryItem.p_oLibraryItem.p_bVisible3D
                    || (oDrawObjLibraryItem.p_oLibraryItem.p_eRenderingMode != CLibraryItem.ERenderingMode.eObject3D)
                    || oDrawObjLibraryItem.p_oLibraryItem.p_sObjectPath == string.Empty)
                {
                    continue;
                }

                // Example: median (300, 200), drawing margin (50, 50) and polygon corner (10, 20)
                // give (300-40, 200-30) = (260, 170) in floor-polygon coordinates.
                PointF oTmpPoint = new PointF(oDrawObjLibraryItem.p_ptMedianPoint_Base.X - (oFloorDrawing.p_szTopLeftMargin.Width - ptBoundingBox.X),
                                              oDrawObjLibraryItem.p_ptMedianPoint_Base.Y - (oFloorDrawing.p_szTopLeftMargin.Height - ptBoundingBox.Y));

                PointF ptObjectPosition = oTmpPoint; // object's median point (gravity center)
                MathUtils.MoveByOffset(ref ptObjectPosition, ptOffsetToFloorOrigin);
                ptObjectPosition = MathUtils.Scale(ptObjectPosition, fFactor, fFactor);

                // Transform 3d object
                float fSizeX = oDrawObjLibraryItem.p_szSize_Base.Width * fFactor;
                float fSizeZ = oDrawObjLibraryItem.p_szSize_Base.Height * fFactor;
                // The footprint width and height become the X and Z sizes; the item's depth/height
                // becomes the vertical Y size, and its distance becomes the lift above the floor.
                float fSizeY = oDrawObjLibraryItem.p_oLibraryItem.p_fDepthHeight * fFactor;
                float fPositionY = oDrawObjLibraryItem.p_oLibraryItem.p_fDistance * fFactor;
                // The drawing's rotation angle is negated and then applied about the vertical Y
                // axis after scaling.
                float fRotationAngle = -oDrawObjBase.p_fRotAngle;
                float fRotationX = oDrawObjLibraryItem.p_oLibraryItem.p_fRotationX;
                float fRotationY = oDrawObjLibraryItem.p_oLibraryItem.p_fRotationY;
                float fRotationZ = oDrawObjLibraryItem.p_oLibraryItem.p_fRotationZ;
                string[] arrRotationOrder = oDrawObjLibraryItem.p_oLibraryItem.p_arrRotationOrder;
                string sFilePath = oDrawObjLibraryItem.p_oLibraryItem.p_sObjectPath;

                // replace project-relative path with app-relative path
                sFilePath = sFilePath.Replace(Components.CAppSettings.def_sRelativeFolder_LibraryObjects3D, sm_oAppSettings.p_sFolder_LibraryObjects3D);
                // The path has its project-relative folder replaced by the app's library folder. A
                // null result records the path and skips the object, without stopping the loop.
                CObject3D oObject3D = m_oObjLoader.Load(sFilePath, true);
                if (oObject3D == null)
                {
                    m_dicMissingFiles[sFilePath] = null;
                    continue;
                }

                // The library item's winding-order flag is copied onto the model.
                oObject3D.p_bOrderCW = oDrawObjLibraryItem.p_oLibraryItem.p_bOrderCW;

                // X, Y and Z-axis rotation
                if (fRotationX != 0 || fRotationY != 0 || fRotationZ != 0)
                {
                    // Applies the item's X, Y and Z rotations one axis at a time, in the order
                    // listed in arrRotationOrder. Other entries and zero angles are ignored.
                    // Bounds are refreshed only if something actually rotated, so the sizes read
                    // by Scale match the rotated model.
                    bool bApplied = false;

                    foreach (string sItem in arrRotationOrder)
                    {
                        if (sItem == "X" && fRotationX != 0) // rotate around X axis
                        {
                            oObject3D.Rotate(fRotationX, 0f, 0f, false);
                            bApplied = true;
                            continue;
                        }

                        if (sItem == "Y" && fRotationY != 0) // rotate around Y axis
                        {
                            oObject3D.Rotate(0f, fRotationY, 0f, false);
                            bApplied = true;
                            continue;
                        }

                        if (sItem == "Z" && fRotationZ != 0) // rotate around Z axis
                        {
                            oObject3D.Rotate(0f, 0f, fRotationZ, false);
                            bApplied = true;
                            continue;
                        }
                    }

                    if (bApplied)
                    {
                        oObject3D.UpdateMinMax();
                    }
                }

                // Resize
                oObject3D.Scale(fSizeX / oObject3D.p_fSizeX, fSizeY / oObject3D.p_fSizeY, fSizeZ / oObject3D.p_fSizeZ, false);

                // Rotate around Y axis
                if (fRotationAngle != 0)
                {
                    oObject3D.Rotate(0f, fRotationAngle, 0f, false);
                }

                // Scale divided each target size by the model's current size; for example, a model
                // 2 units wide fitted to 0.8 gets a factor of 0.4. Refreshing the bounds after
                // scaling and the Y rotation makes p_fSizeY the real height used below.
                oObject3D.UpdateMinMax();

                // Set offset
                float fPositionX = ptObjectPosition.X;
                // Floor level plus lift plus half the model height. Example: floor -1, distance 0
                // and height 0.6 give a center height of -0.7.
                float fPositionZ = fFloorLevel + fPositionY + oObject3D.p_fSizeY / 2;
                // The 2D Y coordinate becomes the 3D Z coordinate, because Y is vertical in the
                // scene.
                float fPositionS = ptObjectPosition.Y;
                oObject3D.Translate(fPositionX, fPositionZ, fPositionS, false);

                liFloorObjectsToView.Add(oObject3D);
            }

            // Floor objects are added before the wall objects.
            m_oRoomView3D.p_liObjects.AddRange(liFloorObjectsToView);

            // Load walls
            float fWallHeight = m_oRoomSettings.p_fRoomDocumentHeight;
            // Example: a height of 250 with fFactor 0.008 gives walls 2 units tall, from floor
            // level -1 up to 1.
            fWallHeight *= fFactor;
            m_oRoomView3D.p_fWallHeight = fWallHeight;

            // One outline per floor vertex, that is, one per wall.
            List<PointF[]> liWallsVertices = new List<PointF[]>(m_oRoomSettings.p_liFloorVertices.Count);
            Dictionary<string, PointF> dicWallToMargins = new Dictionary<string, PointF>(m_oRoomSettings.p_liFloorVertices.Count);

            foreach (CFloorVertex oFloorVertex in m_oRoomSettings.p_liFloorVertices)
            {
                PointF[] arrWallVertices = oFloorVertex.p_arrWallVertices;
                
                RectangleF rcWallVertices = MathUtils.GetBoundingBox(arrWallVertices);
                PointF ptWallVerticesTopLeftMargin = new PointF(rcWallVertices.X, rcWallVertices.Y);
                // Each wall's unscaled top-left corner is keyed by wall id. It is later looked up
                // by drawing id to place wall objects; a duplicate id keeps the last corner.
                dicWallToMargins[oFloorVertex.p_sWallId] = ptWallVerticesTopLeftMargin;

                arrWallVertices = MathUtils.Scale(arrWallVertices, fFactor, fFactor);

                // Each point's Y becomes wallHeight - y so the outline stands upright; with height
                // 2, y 0.5 becomes 1.5. Writing from the end reverses the vertex order, restoring
                // the winding that the mirror flips.
                PointF[] arrWallVerticesInvertedAndReversed = new PointF[arrWallVertices.Length];
                for (int i = 0; i < arrWallVertices.Length; i++)
                {
                    PointF ptPoint = arrWallVertices[i];
                    PointF ptFixedPoint = new PointF(ptPoint.X, -ptPoint.Y + fWallHeight);
                    arrWallVerticesInvertedAndReversed[arrWallVertices.Length - i - 1] = ptFixedPoint;
                }

                liWallsVertices.Add(arrWallVerticesInvertedAndReversed);
            }

            m_oRoomView3D.p_liWallsVertices = liWallsVertices;

            // j counts the non-floor drawings in order. It indexes the wall textures and
            // arrFloorVertices, so wall j runs from floor vertex j to vertex j+1.
            int j = 0;
            // Every drawing except the floor counts as a wall.
            int nWallsCount = m_oDrawingDoc.p_liDrawings.Count - 1;

            Bitmap[] arrWallTextures = new Bitmap[nWallsCount];
            SizeF[] arrWallTextureSizes = new SizeF[nWallsCount];

            List<CObject3D> liWallsObjectsToView = new List<CObject3D>();

            // floor drawing is skipped
            foreach (CDrawingSet oDrawing in m_oDrawingDoc.p_liDrawings)
            {
                // The floor was rendered above; skipping it here leaves j unchanged.
                if (oDrawing == oFloorDrawing)
                {
                    continue;
                }
                
                Size szWall;
                Brush brJointColor = new SolidBrush(m_oRoomDocument.GetJointColor(oDrawing));
                Bitmap bmpWallTexture = oDrawing.RenderToBitmap(nTextureSize, true, brJointColor, EDrawMode.eTexture, out szWall);
                arrWallTextures[j] = bmpWallTexture;
                // The same bitmap fraction as for the floor texture.
                arrWallTextureSizes[j] = new SizeF((float)szWall.Width / bmpWallTexture.Width, (float)szWall.Height / bmpWallTexture.Height);

                CDrawingLayer oWallLayer = m_oRoomDocument.GetObjectsLayer(oDrawing);
                foreach (CDrawObjBase oDrawObjBase in oWallLayer.p_liObjects)
                {
                    CDrawObjLibraryItem oDrawObjLibraryItem = oDrawObjBase as CDrawObjLibraryItem;
                    if (oDrawObjLibraryItem == null || oDrawObjLibraryItem.p_bDeleted
                        || oDrawObjLibraryItem.p_sTag != null || !oDrawObjLibraryItem.p_oLibraryItem.p_bVisible3D
                        || (oDrawObjLibraryItem.p_oLibraryItem.p_eRenderingMode != CLibraryItem.ERenderingMode.eObject3D)
                        || oDrawObjLibraryItem.p_oLibraryItem.p_sObjectPath == string.Empty)
                    {
                        continue;
                    }

                    int nStartIndex = j;
                    // The modulo closes the polygon: with 4 floor vertices, wall 3 ends at vertex
                    // 0.
                    int nEndIndex = (j + 1) % arrFloorVertices.Length;
                    PointF ptStart = arrFloorVertices[nStartIndex];
                    PointF ptEnd = arrFloorVertices[nEndIndex];
                    // The wall's direction along the floor, in centered view units.
                    PointF ptFloorSegment = new PointF(ptEnd.X - ptStart.X, ptEnd.Y - ptStart.Y);

                    // The segment's angle in degrees, 0..360, worked out by quadrant because Atan
                    // alone returns only -90..90. Axis-aligned segments are set directly, and a
                    // zero-length segment stays 0.
                    float fRotationAngle = 0f;
                    if (ptFloorSegment.X == 0)
                    {
                        if (ptFloorSegment.Y > 0)
                        {
                            fRotationAngle = 90f;
                        }
                        else if (ptFloorSegment.Y < 0)
                        {
                            fRotationAngle = 270f;
                        }
                    }
                    else if (ptFloorSegment.Y == 0)
                    {
                        if (ptFloorSegment.X > 0)
                        {
                            fRotationAngle = 0f;
                        }
                        else if (ptFloorSegment.X < 0)
                        {
                            fRotationAngle = 180f;
                        }
                    }
                    else
                    {
                        // Examples: (-1, 1) gives Atan -45, and the second branch makes it 90+45 =
                        // 135. (-1, -1) gives 45, which becomes 225. (1, -1) gives -45, which
                        // becomes 270+45 = 315.
                        fRotationAngle = MathUtils.RadianToDegree((float)Math.Atan(ptFloorSegment.Y / ptFloorSegment.X));

                        if (ptFloorSegment.X < 0 && ptFloorSegment.Y > 0)
                        {
                            fRotationAngle = 90f + (90f - Math.Abs(fRotationAngle));
                        }
                        else if (ptFloorSegment.X < 0 && ptFloorSegment.Y < 0)
                        {
                            fRotationAngle = 180f + fRotationAngle;
                        }
                        else if (ptFloorSegment.X > 0 && ptFloorSegment.Y < 0)
                        {
                            fRotationAngle = 270f + (90f - Math.Abs(fRotationAngle));
                        }
                    }

                    // Stays (0, 0) when no wall has this drawing's id.
                    PointF ptWallVerticesTopLeftMargin = new PointF(0f, 0f);
                    if (dicWallToMargins.ContainsKey(oDrawing.p_sDrawingId))
                    {
                        ptWallVerticesTopLeftMargin = dicWallToMargins[oDrawing.p_sDrawingId];
                    }

                    // The object's position within the wall outline, using the same
                    // margin-and-corner conversion as for the floor.
                    PointF oTmpPoint = new PointF(oDrawObjLibraryItem.p_ptMedianPoint_Base.X - (oDrawing.p_szTopLeftMargin.Width - ptWallVerticesTopLeftMargin.X),
                                                  oDrawObjLibraryItem.p_ptMedianPoint_Base.Y - (oDrawing.p_szTopLeftMargin.Height - ptWallVerticesTopLeftMargin.Y));
                    // fDistanceX is the distance along the wall from its start corner. fDistanceZ
                    // is the height above the floor: drawing Y is subtracted from the wall height,
                    // so with height 2, y 50 × 0.008 = 0.4 gives 1.6.
                    float fDistanceX = oTmpPoint.X * fFactor;
                    float fDistanceZ = fWallHeight - oTmpPoint.Y * fFactor;

                    // The start corner plus the distance along the wall direction, with the angle
                    // in degrees as computed above. Example: start (1, -1), angle 90 and distance
                    // 0.5 give (1, -0.5).
                    float fCornerX = ptStart.X + fDistanceX * MathUtils.Cos(fRotationAngle);
                    // The vertical coordinate is the floor level plus the height on the wall.
                    float fCornerY = fFloorLevel + fDistanceZ;
                    float fCornerZ = ptStart.Y + fDistanceX * MathUtils.Sin(fRotationAngle);

                    // Transform 3d object
                    float fSizeX = oDrawObjLibraryItem.p_szSize_Base.Width * fFactor;
                    float fSizeZ = oDrawObjLibraryItem.p_szSize_Base.Height * fFactor;
                    float fSizeY = oDrawObjLibraryItem.p_oLibraryItem.p_fDepthHeight * fFactor;
                    float fPositionY = oDrawObjLibraryItem.p_oLibraryItem.p_fDistance * fFactor;
                    // The wall angle, negated, is applied about the vertical axis after the model
                    // has been pushed off the wall plane.
                    float fPositionSAngle = -fRotationAngle;
                    // The object's own 2D rotation is applied about Z, in the wall's local frame.
                    float fObjectRotationAngle = -oDrawObjBase.p_fRotAngle;
                    float fRotationX = oDrawObjLibraryItem.p_oLibraryItem.p_fRotationX;
                    float fRotationY = oDrawObjLibraryItem.p_oLibraryItem.p_fRotationY;
                    float fRotationZ = oDrawObjLibraryItem.p_oLibraryItem.p_fRotationZ;
                    string[] arrRotationOrder = oDrawObjLibraryItem.p_oLibraryItem.p_arrRotationOrder;
                    string sFilePath = oDrawObjLibraryItem.p_oLibraryItem.p_sObjectPath;

                    // replace project-relative path with app-relative path
                    sFilePath = sFilePath.Replace(Components.CAppSettings.def_sRelativeFolder_LibraryObjects3D, sm_oAppSettings.p_sFolder_LibraryObjects3D);
                    CObject3D oObject3D = m_oObjLoader.Load(sFilePath, true);
                    if (oObject3D == null)
                    {
                        m_dicMissingFiles[sFilePath] = null;
                        continue;
                    }

                    oObject3D.p_bOrderCW = oDrawObjLibraryItem.p_oLibraryItem.p_bOrderCW;

                    // X, Y and Z-axis rotation
                    if (fRotationX != 0 || fRotationY != 0 || fRotationZ != 0)
                    {
                        bool bApplied = false;
                        foreach (string sItem in arrRotationOrder)
                        {
                            if (sItem == "X" && fRotationX != 0) // rotate around X axis
                            {
                                oObject3D.Rotate(fRotationX, 0f, 0f, false);
                                bApplied = true;
                                continue;
                            }

                            if (sItem == "Y" && fRotationY != 0) // rotate around Y axis
                            {
                                oObject3D.Rotate(0f, fRotationY, 0f, false);
                                bApplied = true;
                                continue;
                            }

                            if (sItem == "Z" && fRotationZ != 0) // rotate around Z axis
                            {
                                oObject3D.Rotate(0f, 0f, fRotationZ, false);
                                bApplied = true;
                                continue;
                            }
                        }

                        if (bApplied)
                        {
                            oObject3D.UpdateMinMax();
                        }
                    }

                    // Resize
                    oObject3D.Scale(fSizeX / oObject3D.p_fSizeX, fSizeZ / oObject3D.p_fSizeY, fSizeY / oObject3D.p_fSizeZ, false);

                    // Rotate around Z axis
                    if (fObjectRotationAngle != 0)
                    {
                        oObject3D.Rotate(0f, 0f, fObjectRotationAngle, false);
                    }

                    // In the local frame X runs along the wall, Y is vertical and Z points out of
                    // the wall. Scale therefore fits the footprint width to X, the footprint
                    // height to Y and the item's depth to Z. The bounds are refreshed after the
                    // in-plane rotation.
                    oObject3D.UpdateMinMax();

                    // Set offset from base
                    oObject3D.Translate(0f, 0f, oObject3D.p_fSizeZ / 2f + fPositionY, false);
                    // The model was first moved out along Z by half its depth plus the item's
                    // distance. Rotating about Y by the negated wall angle turns that offset
                    // together with the model, and only then is it moved to the point on the wall.
                    if (fPositionSAngle != 0)
                    {
                        oObject3D.Rotate(0f, fPositionSAngle, 0f, false);
                    }

                    // Set offset from wall left corner
                    oObject3D.Translate(fCornerX, fCornerY, fCornerZ, false);

                    liWallsObjectsToView.Add(oObject3D);
                }

                // Advanced only for non-floor drawings, keeping j in step with the wall textures
                // and the floor vertices.
                j++;
            }

            // One texture and one size fraction per wall, in the same order as the drawings.
            m_oRoomView3D.p_arrWallTextures = arrWallTextures;
            m_oRoomView3D.p_arrWallTextureSizes = arrWallTextureSizes;

            m_oRoomView3D.p_liObjects.AddRange(liWallsObjectsToView);

            // Check if there any objects on the list
            if (m_oRoomView3D.p_liObjects.Count == 0)
            {
                // With no floor or wall objects, the toggle is disabled and unchecked. OnLoad and
                // OnClosed check this before reading or writing its setting.
                m_tsbDisplayObjects.Enabled = false;
                m_tsbDisplayObjects.Checked = false;
            }

            Cursor.Current = Cursors.Default;

            // If there is anything on missing objects list print error
            if (m_dicMissingFiles.Count > 0)
            {
                // Each missing path appears once, sorted, on its own line in the localized
                // message, which is both shown and logged.
                StringBuilder sbMissingFiles = new StringBuilder(1024);
                foreach (string sItemPath in m_dicMissingFiles.Keys)
                {
                    sbMissingFiles.AppendFormat(" - '{0}'\n", sItemPath);
                }

                string sError = ResourceManagerEx.GetString("STR_ERROR_MISSING_2D3D_FILES");
                sError = string.Format(sError, sbMissingFiles.ToString());

                MessageBox.Show(sError, ResourceManagerEx.GetString("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                LogEx.Log(sError);
            }
        }

        /// <summary>
        /// Called both from the toolbar and from OnLoad. It reads Checked, which CheckOnClick has
        /// already toggled before Click is raised.
        /// </summary>
        void OnEnableLightningClicked(object sender, EventArgs e)
        {
            m_oRoomView3D.SetLightning(m_tsbLightning.Checked);
        }

        /// <summary>
        /// Checked gives a white background, unchecked a black one.
        /// </summary>
        void OnWhiteBackgroundClicked(object sender, EventArgs e)
        {
            if (m_tsbWhiteBackground.Checked)
            {
                m_oRoomView3D.SetBackgroundColor(Color.White);
            }
            else
            {
                m_oRoomView3D.SetBackgroundColor(Color.Black);
            }
        }

        /// <summary>
        /// Shows or hides every loaded floor and wall object together.
        /// </summary>
        void OnDisplayObjectsClicked(object sender, EventArgs e)
        {
            m_oRoomView3D.SetObjectsVisibility(m_tsbDisplayObjects.Checked);
        }

        /// <summary>
        /// These toolbar handlers match the keyboard shortcuts and call the same RoomView3D
        /// methods.
        /// </summary>
        void OnResetCamera(object sender, EventArgs e)
        {
            m_oRoomView3D.ResetCamera();
        }

        void OnZoomIn(object sender, EventArgs e)
        {
            m_oRoomView3D.ZoomIn();
        }

        void OnZoomOut(object sender, EventArgs e)
        {
            m_oRoomView3D.ZoomOut();
        }

        void OnRotateLeft(object sender, EventArgs e)
        {
            m_oRoomView3D.RotateLeft();
        }

        void OnRotateRight(object sender, EventArgs e)
        {
            m_oRoomView3D.RotateRight();
        }

        void OnRotateUp(object sender, EventArgs e)
        {
            m_oRoomView3D.RotateUp();
        }

        void OnRotateDown(object sender, EventArgs e)
        {
            m_oRoomView3D.RotateDown();
        }

        /// <summary>
        /// Passes OnSaveScreenshot as a callback that draws on the image; OnLoad has already chosen
        /// whether it goes to a file or the clipboard.
        /// </summary>
        void OnSaveScreenshotClicked(object sender, EventArgs e)
        {
            m_oRoomView3D.SaveScreenshot(new BaseView3D.DScreenshotCustomizer(OnSaveScreenshot));
        }

        /// <summary>
        /// Draws the caption in gray 1 pixel from the left and 15 pixels above the bottom; for a
        /// 600-pixel-high image, y is 585.
        /// </summary>
        void OnSaveScreenshot(Graphics gfx, Size szFinalImageSize)
        {
            gfx.DrawString(sm_sCopyrightText, sm_oCopyrightFont, Brushes.Gray, new Point(1, szFinalImageSize.Height - 15));
        }

        /// <summary>
        /// Creates the controls, applies layout and images from the resource keys, gives the three
        /// display toggles CheckOnClick, and wires the form's Load and Closed events to OnLoad and
        /// OnClosed.
        /// </summary>
        void InitializeComponent()
        {
            ComponentResourceManager oResources = new ComponentResourceManager(typeof(RoomView3DForm));
            this.m_btnHelp = new System.Windows.Forms.Button();
            this.m_oRoomView3D = new MelmeNia.Controls.RoomView3D();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_oToolStrip = new MelmeNia.Controls.CustomToolStrip();
            this.m_tsbLightning = new System.Windows.Forms.ToolStripButton();
            this.m_tsbWhiteBackground = new System.Windows.Forms.ToolStripButton();
            this.m_tsbDisplayObjects = new System.Windows.Forms.ToolStripButton();
            this.m_tssSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsbResetCamera = new System.Windows.Forms.ToolStripButton();
            this.m_tssSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.m_tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.m_tssSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsbRotateLeft = new System.Windows.Forms.ToolStripButton();
            this.m_tsbRotateRight = new System.Windows.Forms.ToolStripButton();
            this.m_tsbRotateUp = new System.Windows.Forms.ToolStripButton();
            this.m_tsbRotateDown = new System.Windows.Forms.ToolStripButton();
            this.m_tssSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsbSaveScreenshot = new System.Windows.Forms.ToolStripButton();
            this.m_oToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnHelp
            // 
            this.m_btnHelp.AccessibleDescription = null;
            this.m_btnHelp.AccessibleName = null;
            oResources.ApplyResources(this.m_btnHelp, "awb");
            this.m_btnHelp.BackgroundImage = null;
            this.m_btnHelp.Font = null;
            this.m_btnHelp.Name = "awb";
            this.m_btnHelp.Click += new System.EventHandler(this.OnHelpClicked);
            // 
            // m_oRoomView3D
            // 
            this.m_oRoomView3D.AccessibleDescription = null;
            this.m_oRoomView3D.AccessibleName = null;
            oResources.ApplyResources(this.m_oRoomView3D, "awc");
            this.m_oRoomView3D.BackgroundImage = null;
            this.m_oRoomView3D.Font = null;
            this.m_oRoomView3D.Name = "awc";
            this.m_oRoomView3D.p_arrFloorVertices = new System.Drawing.PointF[0];
            this.m_oRoomView3D.p_fFloorLevel = 0F;
            this.m_oRoomView3D.p_fWallHeight = 0F;
            // 
            // m_btnOK
            // 
            this.m_btnOK.AccessibleDescription = null;
            this.m_btnOK.AccessibleName = null;
            oResources.ApplyResources(this.m_btnOK, "awd");
            this.m_btnOK.BackgroundImage = null;
            this.m_btnOK.Font = null;
            this.m_btnOK.Name = "awd";
            this.m_btnOK.Click += new System.EventHandler(this.OnSaveClicked);
            // 
            // m_oToolStrip
            // 
            this.m_oToolStrip.AccessibleDescription = null;
            this.m_oToolStrip.AccessibleName = null;
            oResources.ApplyResources(this.m_oToolStrip, "awe");
            this.m_oToolStrip.BackgroundImage = null;
            this.m_oToolStrip.Font = null;
            this.m_oToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_oToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsbLightning,
            this.m_tsbWhiteBackground,
            this.m_tsbDisplayObjects,
            this.m_tssSeparator1,
            this.m_tsbResetCamera,
            this.m_tssSeparator2,
            this.m_tsbZoomIn,
            this.m_tsbZoomOut,
            this.m_tssSeparator3,
            this.m_tsbRotateLeft,
            this.m_tsbRotateRight,
            this.m_tsbRotateUp,
            this.m_tsbRotateDown,
            this.m_tssSeparator4,
            this.m_tsbSaveScreenshot});
            this.m_oToolStrip.Name = "awe";
            // 
            // m_tsbLightning
            // 
            this.m_tsbLightning.AccessibleDescription = null;
            this.m_tsbLightning.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbLightning, "awf");
            this.m_tsbLightning.BackgroundImage = null;
            this.m_tsbLightning.CheckOnClick = true;
            this.m_tsbLightning.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbLightning.Name = "awf";
            this.m_tsbLightning.Click += new System.EventHandler(this.OnEnableLightningClicked);
            // 
            // m_tsbWhiteBackground
            // 
            this.m_tsbWhiteBackground.AccessibleDescription = null;
            this.m_tsbWhiteBackground.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbWhiteBackground, "awg");
            this.m_tsbWhiteBackground.BackgroundImage = null;
            this.m_tsbWhiteBackground.CheckOnClick = true;
            this.m_tsbWhiteBackground.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbWhiteBackground.Name = "awg";
            this.m_tsbWhiteBackground.Click += new System.EventHandler(this.OnWhiteBackgroundClicked);
            // 
            // m_tsbDisplayObjects
            // 
            this.m_tsbDisplayObjects.AccessibleDescription = null;
            this.m_tsbDisplayObjects.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbDisplayObjects, "awh");
            this.m_tsbDisplayObjects.BackgroundImage = null;
            this.m_tsbDisplayObjects.CheckOnClick = true;
            this.m_tsbDisplayObjects.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbDisplayObjects.Name = "awh";
            this.m_tsbDisplayObjects.Click += new System.EventHandler(this.OnDisplayObjectsClicked);
            // 
            // m_tssSeparator1
            // 
            this.m_tssSeparator1.AccessibleDescription = null;
            this.m_tssSeparator1.AccessibleName = null;
            oResources.ApplyResources(this.m_tssSeparator1, "awi");
            this.m_tssSeparator1.Name = "awi";
            // 
            // m_tsbResetCamera
            // 
            this.m_tsbResetCamera.AccessibleDescription = null;
            this.m_tsbResetCamera.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbResetCamera, "awj");
            this.m_tsbResetCamera.BackgroundImage = null;
            this.m_tsbResetCamera.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbResetCamera.Name = "awj";
            this.m_tsbResetCamera.Click += new System.EventHandler(this.OnResetCamera);
            // 
            // m_tssSeparator2
            // 
            this.m_tssSeparator2.AccessibleDescription = null;
            this.m_tssSeparator2.AccessibleName = null;
            oResources.ApplyResources(this.m_tssSeparator2, "awt");
            this.m_tssSeparator2.Name = "awt";
            // 
            // m_tsbZoomIn
            // 
            this.m_tsbZoomIn.AccessibleDescription = null;
            this.m_tsbZoomIn.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbZoomIn, "awk");
            this.m_tsbZoomIn.BackgroundImage = null;
            this.m_tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbZoomIn.Name = "awk";
            this.m_tsbZoomIn.Click += new System.EventHandler(this.OnZoomIn);
            // 
            // m_tsbZoomOut
            // 
            this.m_tsbZoomOut.AccessibleDescription = null;
            this.m_tsbZoomOut.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbZoomOut, "awl");
            this.m_tsbZoomOut.BackgroundImage = null;
            this.m_tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbZoomOut.Name = "awl";
            this.m_tsbZoomOut.Click += new System.EventHandler(this.OnZoomOut);
            // 
            // m_tssSeparator3
            // 
            this.m_tssSeparator3.AccessibleDescription = null;
            this.m_tssSeparator3.AccessibleName = null;
            oResources.ApplyResources(this.m_tssSeparator3, "awm");
            this.m_tssSeparator3.Name = "awm";
            // 
            // m_tsbRotateLeft
            // 
            this.m_tsbRotateLeft.AccessibleDescription = null;
            this.m_tsbRotateLeft.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbRotateLeft, "awn");
            this.m_tsbRotateLeft.BackgroundImage = null;
            this.m_tsbRotateLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbRotateLeft.Name = "awn";
            this.m_tsbRotateLeft.Click += new System.EventHandler(this.OnRotateLeft);
            // 
            // m_tsbRotateRight
            // 
            this.m_tsbRotateRight.AccessibleDescription = null;
            this.m_tsbRotateRight.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbRotateRight, "awo");
            this.m_tsbRotateRight.BackgroundImage = null;
            this.m_tsbRotateRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbRotateRight.Name = "awo";
            this.m_tsbRotateRight.Click += new System.EventHandler(this.OnRotateRight);
            // 
            // m_tsbRotateUp
            // 
            this.m_tsbRotateUp.AccessibleDescription = null;
            this.m_tsbRotateUp.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbRotateUp, "awp");
            this.m_tsbRotateUp.BackgroundImage = null;
            this.m_tsbRotateUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbRotateUp.Name = "awp";
            this.m_tsbRotateUp.Click += new System.EventHandler(this.OnRotateUp);
            // 
            // m_tsbRotateDown
            // 
            this.m_tsbRotateDown.AccessibleDescription = null;
            this.m_tsbRotateDown.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbRotateDown, "awq");
            this.m_tsbRotateDown.BackgroundImage = null;
            this.m_tsbRotateDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbRotateDown.Name = "awq";
            this.m_tsbRotateDown.Click += new System.EventHandler(this.OnRotateDown);
            // 
            // m_tssSeparator4
            // 
            this.m_tssSeparator4.AccessibleDescription = null;
            this.m_tssSeparator4.AccessibleName = null;
            oResources.ApplyResources(this.m_tssSeparator4, "awr");
            this.m_tssSeparator4.Name = "awr";
            // 
            // m_tsbSaveScreenshot
            // 
            this.m_tsbSaveScreenshot.AccessibleDescription = null;
            this.m_tsbSaveScreenshot.AccessibleName = null;
            oResources.ApplyResources(this.m_tsbSaveScreenshot, "aws");
            this.m_tsbSaveScreenshot.BackgroundImage = null;
            this.m_tsbSaveScreenshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbSaveScreenshot.Name = "aws";
            this.m_tsbSaveScreenshot.Click += new System.EventHandler(this.OnSaveScreenshotClicked);
            // 
            // RoomView3DForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            oResources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_oRoomView3D);
            this.Controls.Add(this.m_oToolStrip);
            this.Controls.Add(this.m_btnHelp);
            this.Font = null;
            this.Icon = null;
            this.MinimizeBox = false;
            this.Name = "RoomView3DForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OnLoad);
            this.Closed += new System.EventHandler(this.OnClosed);
            this.m_oToolStrip.ResumeLayout(false);
            this.m_oToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
