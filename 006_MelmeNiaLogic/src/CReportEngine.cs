/*
 * Builds the totals behind the tile, joint and object reports for a room document. GetReportData
 * first refreshes tiles from the library, then walks the tiles layer of each drawing set. Each
 * tile's area and joint area are added to per-item and per-joint-colour summaries held in a
 * CReportData. When asked, it also flags tiles that stray from their frame or overlap each other,
 * and objects that lie over tiles. Progress and cancellation go through the shared
 * BackgroundWorker. Derived report classes such as CReportJoints call GetReportData and render the
 * summaries.
 */
using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using static MelmeNia.Core.MathUtils;
using static MelmeNia.Core.Defs;

namespace MelmeNia.Logic
{
  /// <summary>
  /// Base for report builders; a subclass supplies a room document and a worker, and both are used
  /// by GetReportData for the rest of the instance's life.
  /// </summary>
  public class CReportEngine
  {
    protected const string def_sHtmlStyle_Hide = "display:none";

    /// <summary>
    /// Source of every drawing set, layer and frame object read by GetReportData.
    /// </summary>
    protected CRoomDocument m_oRoomDocument;

    /// <summary>
    /// Receives eStart with the step total, one eStep per unit of work and eStop at the end; its
    /// CancellationPending is polled inside the loops.
    /// </summary>
    protected BackgroundWorker m_oBackgroundWorker;

    private static CAppSettings m_oAppSettings = CAppSettings.GetInstance();

    public CReportEngine(CRoomDocument i_oRoomDocument, BackgroundWorker i_oBackgroundWorker)
    {
      m_oRoomDocument = i_oRoomDocument;
      m_oBackgroundWorker = i_oBackgroundWorker;
    }

    #region Public Interface

    /// <summary>
    /// Returns null if cancellation is seen in either loop; that path returns without sending
    /// eStop. The Graphics argument is not read here. With both flags false it only sums areas and
    /// joints, which is what the joint report needs.
    /// </summary>
    protected CReportData GetReportData(Graphics i_oGraphics, bool i_bCheckTilesLocation, bool i_bCheckTilesUnderObjects)
    {
      // Calculate needed progress work to find and update library objects

      int iProgressWork = 1;

      // Counts every entry of each tiles layer, valid or not, because the main loop reports one
      // step per entry before it filters.
      int iTileQuantity = 0;
      foreach (CDrawingSet oDrawingSet_Tile in m_oRoomDocument.p_oDrawingDoc.p_liDrawings)
      {
        CDrawingLayer oDrawingLayer_Tile = m_oRoomDocument.GetTilesLayer(oDrawingSet_Tile);
        if (oDrawingLayer_Tile == null) continue;

        iTileQuantity += oDrawingLayer_Tile.p_liObjects.Count;
      }

      // Object entries count only when the under-objects pass will run and the set also has a
      // tiles layer, matching the skip rule in that later pass.
      int iObjectQuantity = 0;
      if (i_bCheckTilesUnderObjects)
      {
        foreach (CDrawingSet oDrawingSet_Tile in m_oRoomDocument.p_oDrawingDoc.p_liDrawings)
        {
          CDrawingLayer oDrawingLayer_Tile = m_oRoomDocument.GetTilesLayer(oDrawingSet_Tile);
          CDrawingLayer oDrawingLayer_Object = m_oRoomDocument.GetObjectsLayer(oDrawingSet_Tile);
          if (oDrawingLayer_Tile == null) continue;

          if (oDrawingLayer_Object != null)
          {
            iObjectQuantity += oDrawingLayer_Object.p_liObjects.Count;
          }
        }
      }

      // The extra 1 pays for the library update step. For example, 40 tile entries and 5 object
      // entries with the object check on give 1 + 40 + 5 = 46.
      int iMaximum = iProgressWork + iTileQuantity + iObjectQuantity;
      m_oBackgroundWorker.ReportProgress(iMaximum, EBackgroundWorkerState.eStart);

      // Update tiles from library

      CUpdateFromLibraryEngine oUpdateFromLibraryEngine = new CUpdateFromLibraryEngine(m_oRoomDocument);
      // Runs before any summary is built, so the sizes, prices and packet areas read from library
      // items are the refreshed ones.
      oUpdateFromLibraryEngine.UdpateTiles();
      m_oBackgroundWorker.ReportProgress(0, EBackgroundWorkerState.eStep);

      // Create report data

      CReportData oReportData = new CReportData();

      // Tile summaries are shared across all drawing sets, so the same library tile used in two
      // rooms adds into one summary.
      foreach (CDrawingSet oDrawingSet_Tile in m_oRoomDocument.p_oDrawingDoc.p_liDrawings)
      {
        CDrawingLayer oDrawingLayer_Tile = m_oRoomDocument.GetTilesLayer(oDrawingSet_Tile);
        if (oDrawingLayer_Tile == null) continue;

        // Get tiles plane

        CDrawObjBase oFrameObject = m_oRoomDocument.GetFrameObject(oDrawingLayer_Tile);
        // The frame outline is the plane each tile is tested against in the location check.
        PointF[] arrFramePolygon = oFrameObject.p_pathOutline.PathPoints;

        // Get tile summaries

        CDrawObjBase[] arrTileObjects = oDrawingLayer_Tile.p_liObjects.ToArray();

        // Iterates a snapshot array so the pair loop below can index later tiles directly.
        for (int iTileIndex = 0; iTileIndex < arrTileObjects.Length; iTileIndex++)
        {
          CDrawObjBase oDrawObjBase_Tile_A = arrTileObjects[iTileIndex];
          // Cancellation is checked once per tile entry, before the step is reported.
          if (m_oBackgroundWorker.CancellationPending) return null;
          m_oBackgroundWorker.ReportProgress(0, EBackgroundWorkerState.eStep);

          // Check valid tile

          if (!(oDrawObjBase_Tile_A is CDrawObjLibraryItem oDrawObjLibraryItem_Tile_A) || oDrawObjLibraryItem_Tile_A.p_bDeleted || oDrawObjLibraryItem_Tile_A.p_sTag != null)
          {
            continue;
          }

          // The tile and joint summaries are created here even for tiles later found outside the
          // plane, so their flags have a row to live on.
          CTileSum oTileSummary_A = oReportData.GetTileSummary(oDrawObjLibraryItem_Tile_A);
          // Area of the tile image itself, in the units of the base points; dividing by 1,000,000
          // gives square meters, so 300 x 300 = 90000 becomes 0.09.
          float fTilePolygonArea_A = MathUtils.GetPolygonArea(oDrawObjLibraryItem_Tile_A.p_arrImagePoints_Base, true);
          float fTilePolygonArea_MetersSquare_A = fTilePolygonArea_A / 1000000.0f;
          SizeF szTileSize_CM_A = MathUtils.GetSize(oDrawObjLibraryItem_Tile_A.p_arrImagePoints_Base);
          CJointSum oJointSummary_A = oReportData.GetJointSummary(oDrawObjLibraryItem_Tile_A);
          // The outer polygon includes the joint around the tile. For example, 302 x 302 = 91204
          // gives 0.091204, and the joint share added later is 0.091204 - 0.09 = 0.001204.
          float fJointPolygonArea_A = MathUtils.GetPolygonArea(oDrawObjLibraryItem_Tile_A.p_arrPoints_Base, true) / 1000000.0f;

          // Flag to calculate joint sum

          bool bCalculateJoint_A = true;

          // Location and intersection checks run only with the flag set and only for tiles above
          // these size and area thresholds, so tiny slivers are never flagged.
          if (i_bCheckTilesLocation && szTileSize_CM_A.Width > 10 && szTileSize_CM_A.Height > 10 && fTilePolygonArea_A > 100)
          {
            PointF[] arrTilePolygon_A = oDrawObjLibraryItem_Tile_A.p_pathOutline.PathPoints;
            float fTilePolgonArea_A = MathUtils.GetPolygonArea(arrTilePolygon_A, true);

            // Check tile is outside of plane AND/OR is on edges of plane

            int nOverlap = MathUtils.GetOverlap(arrTilePolygon_A, oDrawObjLibraryItem_Tile_A.p_pathOutline, arrFramePolygon, oFrameObject.p_pathOutline);

            bool bTileOutsidePlane = false;
            bool bTileOnPlaneEdges = false;
            // A tile apart from the frame lies wholly outside the plane, so its area and joint are
            // left out of the totals.
            if (nOverlap == 0)
            {
              // Tile is outside of plane

              bTileOutsidePlane = true;
              bCalculateJoint_A = false; // note: don't calculate joint
            }
            else if (nOverlap != 1)
            {
              // Tile is partially clipped by plane

              if (nOverlap == 2) // plane lies inside the tile
              {
                // Tile edge is on the plane edges

                bTileOnPlaneEdges = true;
              }
              else
              {
                // The tile is clipped against the frame polygon; any piece left over is tile area
                // that does not lie within the plane.
                List<PointF[]> liClippedPolygons = MathUtils.ClipPolygon(EClippingType.eSubtract, arrTilePolygon_A, arrFramePolygon, 0);

                if (liClippedPolygons != null && liClippedPolygons.Count > 0)
                {
                  foreach (PointF[] arrPolygon in liClippedPolygons)
                  {
                    float fPolgonArea = MathUtils.GetPolygonArea(arrPolygon, true);
                    // A piece counts only if it has at least 3 points, an area of at least 100 and
                    // no more than the whole tile, which screens out degenerate slivers and bad
                    // clip results.
                    if (fPolgonArea >= 100 && fPolgonArea <= fTilePolgonArea_A && arrPolygon.Length >= 3)
                    {
                      // Tile edge is on the plane edges

                      bTileOnPlaneEdges = true;
                      break;
                    }
                  }
                }
              }
            }

            // Flags are only ever set to true here, so one bad tile of an item marks the whole
            // item's summary.
            if (bTileOutsidePlane || bTileOnPlaneEdges) // tile is outside of plane AND/OR is on edges of plane
            {
              if (bTileOutsidePlane) oTileSummary_A.p_bTileOutsidePlane = true;
              if (bTileOnPlaneEdges) oTileSummary_A.p_bTileOnPlaneEdges = true;
            }

            // Determine tiles intersection with other tiles

            for (int iTileIndex_B = iTileIndex + 1; iTileIndex_B < arrTileObjects.Length; iTileIndex_B++)
            {
              CDrawObjBase oDrawObjBase_Tile_B = arrTileObjects[iTileIndex_B];

              // Check valid tile

              if (!(oDrawObjBase_Tile_B is CDrawObjLibraryItem oDrawObjLibraryItem_Tile_B) || oDrawObjLibraryItem_Tile_B.p_bDeleted || oDrawObjLibraryItem_Tile_B.p_sTag != null)
              {
                continue;
              }

              // The cheap bounding box test runs before comparing and clipping polygons.
              if (oDrawObjLibraryItem_Tile_A.p_rcBoundingBox.IntersectsWith(oDrawObjLibraryItem_Tile_B.p_rcBoundingBox))
              {
                // Check if both tiles are intersecting

                PointF[] arrTilePolygon_B = oDrawObjLibraryItem_Tile_B.p_pathOutline.PathPoints;
                // A full overlap test and clip run only for pairs whose bounding boxes meet.
                if (MathUtils.GetOverlap(arrTilePolygon_B, oDrawObjLibraryItem_Tile_B.p_pathOutline, arrTilePolygon_A, oDrawObjLibraryItem_Tile_A.p_pathOutline) != 0)
                {
                  // The same significance rule as the frame check decides whether the shared area
                  // is a real overlap.
                  List<PointF[]> liClippedPolygons = MathUtils.ClipPolygon(EClippingType.eIntersection, arrTilePolygon_A, arrTilePolygon_B, 0);

                  if (liClippedPolygons != null && liClippedPolygons.Count > 0)
                  {
                    foreach (PointF[] arrPolygon in liClippedPolygons)
                    {
                      float fPolgonArea = MathUtils.GetPolygonArea(arrPolygon, true);
                      if (fPolgonArea >= 100 && fPolgonArea <= fTilePolgonArea_A && arrPolygon.Length >= 3)
                      {
                        // Each pair is tested once, as index A with a later index B, and only tile
                        // A's summary is marked. B is never size-gated, while A must have passed
                        // the thresholds above.
                        oTileSummary_A.p_bTileIntersection = true;
                        break;
                      }
                    }
                  }
                }
              }
            }
          }

          // A tile outside the plane adds nothing to area, quantity or joint totals, but its
          // summary keeps the outside flag.
          if (bCalculateJoint_A)
          {
            oTileSummary_A.p_fSumTileAreaM2 += fTilePolygonArea_MetersSquare_A;
            // The quantity is the fraction of library tiles covered. For example, 0.09 / 0.09 adds
            // 1.0, and a cut tile of 0.045 adds 0.5. The divisor is never zero because CTileSum
            // replaces a zero area with 1.
            oTileSummary_A.p_fSumTileQuantity += fTilePolygonArea_MetersSquare_A / oTileSummary_A.p_fTileAreaM2;
            // Accumulates outer-polygon area minus tile area in square meters, keyed by the tile's
            // border colour.
            oJointSummary_A.p_fSumJointArea += fJointPolygonArea_A - fTilePolygonArea_MetersSquare_A;
          }
        }
      }

      // Get tiles under objects

      if (i_bCheckTilesUnderObjects)
      {
        // This pass does not report progress for tiles, only one step per object entry, matching
        // the object count used in the total.
        foreach (CDrawingSet oDrawingSet_Tile in m_oRoomDocument.p_oDrawingDoc.p_liDrawings)
        {
          CDrawingLayer oDrawingLayer_Tile = m_oRoomDocument.GetTilesLayer(oDrawingSet_Tile);
          CDrawingLayer oDrawingLayer_Object = m_oRoomDocument.GetObjectsLayer(oDrawingSet_Tile);
          // Both layers are needed; a set with only objects was not counted in the total either.
          if (oDrawingLayer_Tile == null || oDrawingLayer_Object == null) continue;

          // Get object summaries

          foreach (CDrawObjBase oDrawObjBase_Object in oDrawingLayer_Object.p_liObjects)
          {
            // Check valid object

            if (m_oBackgroundWorker.CancellationPending) return null;
            // Reported for every object entry before the validity and library-flag filters,
            // keeping steps aligned with the counted total.
            m_oBackgroundWorker.ReportProgress(0, EBackgroundWorkerState.eStep);

            if (!(oDrawObjBase_Object is CDrawObjLibraryItem oDrawObjLibraryItem_Object) || oDrawObjLibraryItem_Object.p_bDeleted || oDrawObjLibraryItem_Object.p_sTag != null)
            {
              continue;
            }

            // Only library objects whose item enables tile checking are tested against tiles.
            if (!oDrawObjLibraryItem_Object.p_oLibraryItem.p_bCheckTiles) continue;

            // Get object points

            PointF[] arrObjectPolygon = oDrawObjLibraryItem_Object.p_pathOutline.PathPoints;

            // Get object summary

            foreach (CDrawObjBase oDrawObjBase_Tile in oDrawingLayer_Tile.p_liObjects)
            {
              // Check valid tile

              if (!(oDrawObjBase_Tile is CDrawObjLibraryItem oDrawObjLibraryItem_Tile) || oDrawObjLibraryItem_Tile.p_bDeleted || oDrawObjLibraryItem_Tile.p_sTag != null)
              {
                continue;
              }

              // The tile's area is computed per object, so the same tile polygon is measured once
              // for each checked object.
              PointF[] arrTilePolygon = oDrawObjLibraryItem_Tile.p_pathOutline.PathPoints;
              float fTilePolgonArea = MathUtils.GetPolygonArea(arrTilePolygon, true);

              // Check tile is under object

              int nOverlap = MathUtils.GetOverlap(arrTilePolygon, oDrawObjLibraryItem_Tile.p_pathOutline, arrObjectPolygon, oDrawObjLibraryItem_Object.p_pathOutline);

              bool bTilesUnderObject = false;
              // An overlap of 1 or 2 marks the tile as under the object at once; any other
              // non-zero value falls back to clipping.
              if (nOverlap != 0)
              {
                if (nOverlap == 1) // object covers the tile - tile is under object
                {
                  bTilesUnderObject = true;
                }
                else if (nOverlap == 2) // object lies inside the tile - tile under object
                {
                  bTilesUnderObject = true;
                }
                else
                {
                  // The intersection of tile and object must form a significant piece under the
                  // same 3-point, 100-area rule used for tiles.
                  List<PointF[]> liClippedPolygons = MathUtils.ClipPolygon(EClippingType.eIntersection, arrTilePolygon, arrObjectPolygon, 0); // test if object intersection has polygon as big as tile

                  if (liClippedPolygons != null && liClippedPolygons.Count > 0)
                  {
                    foreach (PointF[] arrPolygon in liClippedPolygons)
                    {
                      float fPolgonArea = MathUtils.GetPolygonArea(arrPolygon, true);
                      if (fPolgonArea >= 100 && fPolgonArea <= fTilePolgonArea && arrPolygon.Length >= 3)
                      {
                        bTilesUnderObject = true;
                        break;
                      }
                    }
                  }
                }
              }

              if (bTilesUnderObject)
              {
                // Object summaries are created only here, so p_sdiObjectsSummary holds only
                // objects with at least one tile under them.
                oReportData.GetObjectSummary(oDrawObjLibraryItem_Object).p_bTilesUnderObject = true;
              }
            }
          }
        }
      }

      // Report progress state to front-end

      m_oBackgroundWorker.ReportProgress(0, EBackgroundWorkerState.eStop);

      // Return report data

      return oReportData;
    }

    #endregion

    #region Helper Classes

    /// <summary>
    /// Collects the summaries from one GetReportData run; the sorted keys fix the order in which
    /// reports list their rows.
    /// </summary>
    protected class CReportData
    {
      /// <summary>
      /// Tiles of the same library item path merge into one summary; rows come out ordered by that
      /// path.
      /// </summary>
      private SortedDictionary<string, CTileSum> m_sdiTilesSummary = new SortedDictionary<string, CTileSum>(); // note: key = library ITEM path, identifies unique objects
      private SortedDictionary<string, CObjectSum> m_sdiObjectsSummary = new SortedDictionary<string, CObjectSum>(); // note: key = library ITEM path, identifies unique objects
      /// <summary>
      /// Keys are opaque ARGB ints. Since alpha is always 255, the integer order follows the RGB
      /// value.
      /// </summary>
      private SortedDictionary<int, CJointSum> m_sdiJointsSummary = new SortedDictionary<int, CJointSum>(); // note: key = joint COLOR, identifies unique joints

      public CReportData()
      {
      }

      public SortedDictionary<string, CTileSum> p_sdiTilesSummary { get { return m_sdiTilesSummary; } }

      public SortedDictionary<string, CObjectSum> p_sdiObjectsSummary { get { return m_sdiObjectsSummary; } }

      public SortedDictionary<int, CJointSum> p_sdiJointsSummary { get { return m_sdiJointsSummary; } }

      /// <summary>
      /// Gets or creates the summary for the tile's library item path; the first tile seen for a
      /// path fixes that summary's library data.
      /// </summary>
      public CTileSum GetTileSummary(CDrawObjLibraryItem i_oDrawObjLibraryItem_Tile)
      {
        // Add new tile summary if not already

        CTileSum oTileSummary = null;
        if (!m_sdiTilesSummary.ContainsKey(i_oDrawObjLibraryItem_Tile.p_oLibraryItem.p_sItemPath))
        {
          oTileSummary = new CTileSum(i_oDrawObjLibraryItem_Tile.p_oLibraryItem);
          m_sdiTilesSummary[i_oDrawObjLibraryItem_Tile.p_oLibraryItem.p_sItemPath] = oTileSummary;
        }
        else oTileSummary = m_sdiTilesSummary[i_oDrawObjLibraryItem_Tile.p_oLibraryItem.p_sItemPath];

        return oTileSummary;
      }

      public CObjectSum GetObjectSummary(CDrawObjLibraryItem i_oDrawObjLibraryItem_Object)
      {
        // Add new object summary if not already

        CObjectSum oObjectSummary = null;
        if (!m_sdiObjectsSummary.ContainsKey(i_oDrawObjLibraryItem_Object.p_oLibraryItem.p_sItemPath))
        {
          oObjectSummary = new CObjectSum(i_oDrawObjLibraryItem_Object.p_oLibraryItem);
          m_sdiObjectsSummary[i_oDrawObjLibraryItem_Object.p_oLibraryItem.p_sItemPath] = oObjectSummary;
        }
        else oObjectSummary = m_sdiObjectsSummary[i_oDrawObjLibraryItem_Object.p_oLibraryItem.p_sItemPath];

        return oObjectSummary;
      }

      /// <summary>
      /// Drops the alpha channel from the border colour, since the three-argument FromArgb sets
      /// alpha to 255. Border colours that differ only in alpha therefore share one joint summary.
      /// </summary>
      public CJointSum GetJointSummary(CDrawObjLibraryItem i_oDrawObjLibraryItem_Tile)
      {
        // Add new joint summary if not already

        Color colJoint = i_oDrawObjLibraryItem_Tile.p_colBorderColor;
        Color colJointInverted = Color.FromArgb(colJoint.R, colJoint.G, colJoint.B);
        int iColJoint = colJointInverted.ToArgb();

        CJointSum oJointSummary = null;
        if (!m_sdiJointsSummary.ContainsKey(iColJoint))
        {
          oJointSummary = new CJointSum(colJointInverted);
          m_sdiJointsSummary[iColJoint] = oJointSummary;
        }
        else oJointSummary = m_sdiJointsSummary[iColJoint];

        return oJointSummary;
      }
    }

    /// <summary>
    /// Holds library data copied at creation plus totals and flags that GetReportData adds to.
    /// </summary>
    protected class CTileSum
    {
      private string m_sTileImagePath = string.Empty;
      private string m_sTileName = string.Empty;
      private SizeF m_szTileSizeCM = SizeF.Empty;
      private float m_fTileAreaM2;
      private float m_fPacketAreaM2;
      private float m_fPacketQuantity;
      private float m_fPrice;
      private bool m_bPerPacket = true;
      private string m_sProducer = string.Empty;
      private string m_sCollection = string.Empty;
      private float m_fSumTileAreaM2;
      private float m_fSumTileQuantity;
      private bool m_bTileOutsidePlane;
      private bool m_bTileOnPlaneEdges;
      private bool m_bTileIntersection;

      public CTileSum(CLibraryItem i_oLibraryItem_Tile)
      {
        // Swaps the relative library tiles prefix for the configured tiles folder and converts
        // backslashes to the platform separator.
        m_sTileImagePath = i_oLibraryItem_Tile.p_sItemPath.Replace(CAppSettings.def_sRelativeFolder_LibraryTiles, m_oAppSettings.p_sFolder_LibraryTiles).Replace('\\', Path.DirectorySeparatorChar);
        m_sTileName = Path.GetFileNameWithoutExtension(m_sTileImagePath);
        // Divides the library item's size by 10 for each side, so 300 x 600 becomes 30 x 60.
        m_szTileSizeCM = new SizeF((float)i_oLibraryItem_Tile.p_szSize.Width / 10, (float)i_oLibraryItem_Tile.p_szSize.Height / 10);
        m_fTileAreaM2 = i_oLibraryItem_Tile.GetAreaM2();
        // A zero area is replaced by 1 so the packet and quantity divisions never divide by zero.
        if (m_fTileAreaM2 == 0) m_fTileAreaM2 = 1;
        m_fPacketAreaM2 = i_oLibraryItem_Tile.p_fPacketArea;
        // Tiles per packet, rounded to a whole number; for example, 1.44 / 0.09 gives 16.
        m_fPacketQuantity = (float)Math.Round((m_fPacketAreaM2 / m_fTileAreaM2), 0);
        m_fPrice = i_oLibraryItem_Tile.p_fPrice;
        m_bPerPacket = i_oLibraryItem_Tile.p_bPerPacket;
        m_sProducer = i_oLibraryItem_Tile.p_sProducer;
        m_sCollection = i_oLibraryItem_Tile.p_sCollection;
      }

      // Relevant information

      public string p_sTileImagePath { get { return m_sTileImagePath; } }
      public string p_sTileName { get { return m_sTileName; } }
      public SizeF p_szTileSizeCM { get { return m_szTileSizeCM; } }
      public float p_fTileAreaM2 { get { return m_fTileAreaM2; } }
      public float p_fPacketAreaM2 { get { return m_fPacketAreaM2; } }
      public float p_fPacketQuantity { get { return m_fPacketQuantity; } }
      public float p_fPrice { get { return m_fPrice; } }
      public bool p_bPerPacket { get { return m_bPerPacket; } }
      public string p_sProducer { get { return m_sProducer; } }
      public string p_sCollection { get { return m_sCollection; } }

      // Aggregated information

      public float p_fSumTileAreaM2 { get { return m_fSumTileAreaM2; } set { m_fSumTileAreaM2 = value; } }
      /// <summary>
      /// A sum of area fractions, so it can be non-integer when tiles are cut.
      /// </summary>
      public float p_fSumTileQuantity { get { return m_fSumTileQuantity; } set { m_fSumTileQuantity = value; } }
      public bool p_bTileOutsidePlane { get { return m_bTileOutsidePlane; } set { m_bTileOutsidePlane = value; } }
      public bool p_bTileOnPlaneEdges { get { return m_bTileOnPlaneEdges; } set { m_bTileOnPlaneEdges = value; } }
      /// <summary>
      /// Set when this item's tile overlaps a later valid tile in the same layer.
      /// </summary>
      public bool p_bTileIntersection { get { return m_bTileIntersection; } set { m_bTileIntersection = value; } }
    }

    /// <summary>
    /// One row per library object found over tiles; the path is built with the objects folder,
    /// unlike tiles with no separator change.
    /// </summary>
    protected class CObjectSum
    {
      private string m_sObjectImagePath = string.Empty;
      private string m_sObjectName = string.Empty;
      private bool m_bTilesUnderObject;

      public CObjectSum(CLibraryItem i_oLibraryItem_Object)
      {
        m_sObjectImagePath = i_oLibraryItem_Object.p_sItemPath.Replace(CAppSettings.def_sRelativeFolder_LibraryObjects, m_oAppSettings.p_sFolder_LibraryObjects);
        m_sObjectName = Path.GetFileNameWithoutExtension(m_sObjectImagePath);
      }

      // Relevant information

      public string p_sObjectImagePath { get { return m_sObjectImagePath; } }

      public string p_sObjectName { get { return m_sObjectName; } }

      // Aggregated information

      public bool p_bTilesUnderObject { get { return m_bTilesUnderObject; } set { m_bTilesUnderObject = value; } }
    }

    /// <summary>
    /// Total joint area for one border colour; the weight is derived from it and never stored.
    /// </summary>
    protected class CJointSum
    {
      private Color m_colJointColor = Color.Empty;   // relevant information
      /// <summary>
      /// Square meters, added to per tile as outer area minus tile area.
      /// </summary>
      private float m_fSumJointArea;                 // aggregated information

      public CJointSum(Color i_colJointColor)
      {
        m_colJointColor = i_colJointColor;
      }

      // Relevant information

      public Color p_colJointColor { get { return m_colJointColor; } }

      // Aggregated information

      public float p_fSumJointArea { get { return m_fSumJointArea; } set { m_fSumJointArea = value; } }

      /// <summary>
      /// Calculates the joint quantity in kilogramms for current summary
      /// </summary>
      public float p_fSumJointKG { get { return m_fSumJointArea * 12.539327f; } }
    }
    #endregion
  }
}
