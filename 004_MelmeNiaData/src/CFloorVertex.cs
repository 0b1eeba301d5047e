using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing;
using MelmeNia.Core;
using MelmeNia.Components;
using MelmeNia.Resources;

namespace MelmeNia.Data
{
  /// <summary>
  /// A serializable vertex belonging to a floor.
  /// </summary>
  [Serializable]
  public class CFloorVertex : IRoomVertex, IDeserializationCallback, ISerializable
  {
    /// <summary>
    /// Converter returning an instance of IRoomVertex
    /// cast from a CFloorVertex.
    /// </summary>
    /// 
    public static readonly Converter<CFloorVertex, IRoomVertex> def_oFloorVertexToRoomVertex = FloorVertexToRoomVertex;

    /// <summary>
    /// Converter returning a CFloorVertex
    /// cast from an IRoomVertex.  Returns null if the
    /// IRoomVertex is not a CFloorVertex.
    /// </summary>
    /// 
    public static readonly Converter<IRoomVertex, CFloorVertex> def_oRoomVertexToFloorVertex = RoomVertexToFloorVertex;

    #region Constructors

    /// <summary>
    /// The CFloorVertex constructor.
    /// </summary>
    /// <param name="i_sWallId">
    /// The ID of the wall this vertex is a part of.
    /// </param>
    /// <param name="i_sWallLabel">
    /// The label of the wall this vertex is a part of.
    /// </param>
    /// <param name="i_ptDocPos">
    /// The document position of this vertex.
    /// </param>
    /// <param name="i_fDocWallWidth">
    /// The document wall width of the wall this vertex is a part of.  This is needed
    /// when constructing a rectangular wall in case there are no additional wall
    /// vertices.
    /// </param>
    /// <param name="i_fDocWallHeight">
    /// The document wall height of the wall this vertex is a part of.  This is needed
    /// when constructing a rectangular wall in case there are no additional wall
    /// vertices.
    /// </param>
    /// <param name="i_oWall">
    /// The drawing set of the wall this vertex is a part of.
    /// </param>
    /// <remarks>
    /// By default, the wall is rectangular.  To add wall vertices, use
    /// p_liWallVertices after construction.
    /// </remarks>
    /// 
    public CFloorVertex(string i_sWallId,
                        string i_sWallLabel,
                        PointF i_ptDocPos,
                        float i_fDocWallWidth,
                        float i_fDocWallHeight,
                        CDrawingSet i_oWall)
    {
      m_sWallId = CoreUtils.CloneString(i_sWallId);
      m_sWallLabel = CoreUtils.CloneString(i_sWallLabel);
      m_ptDocPos = i_ptDocPos;
      m_fDocWallWidth = i_fDocWallWidth;
      m_fDocWallHeight = i_fDocWallHeight;

      m_oWall = i_oWall;

      ResetToRectangularWall();
    }

    /// <summary>
    /// A corner of a new floor edge, with a new unique wall ID and no label or drawing set yet.
    /// </summary>
    /// 
    public CFloorVertex(PointF i_ptDocPos, float i_fDocWallWidth, float i_fDocWallHeight)
      : this(Guid.NewGuid().ToString(), string.Empty, i_ptDocPos, i_fDocWallWidth, i_fDocWallHeight, null)
    {
    }

    /// <summary>
    /// The CFloorVertex deserialization constructor.
    /// </summary>
    /// 
    protected CFloorVertex(SerializationInfo i_oSerializationInfo,
                           StreamingContext i_oStreamingContext)
    {
      // Field initializers run before this body, so m_liWallVertices starts as an empty list
      // unless a branch replaces it. The drawing set is not stored and stays null after loading.
      FastSerializationReader oReader = FastSerializationReader.GetReader(i_oSerializationInfo,
        CMelmeNiaResources.def_sEntryCFloorVertexBuffer);

      // The version number comes first. Each branch must read fields in exactly the order
      // GetObjectData writes them for that version.
      int n32Version = oReader.ReadInt32();

      if (n32Version == 1)
      {
        m_sWallId = oReader.ReadString();
        m_sWallLabel = oReader.ReadString();
        m_ptDocPos = oReader.ReadPointF();
        m_fDocWallWidth = oReader.ReadSingle();
      }
      else if (n32Version == 2)
      {
        m_sWallId = oReader.ReadString();
        m_sWallLabel = oReader.ReadString();
        m_ptDocPos = oReader.ReadPointF();
        m_fDocWallWidth = oReader.ReadSingle();
        m_fDocWallHeight = oReader.ReadSingle();

        m_liWallVertices = oReader.ReadList<CWallVertex>();
      }
      else if (n32Version > 2)
      {
        throw new CRoomDocumentNewerVersionException(
          "A floor vertex within this room document was created by a newer version of " +
          "MelmeNia.  This version cannot read it.");
      }
    }

    #endregion

    #region ISerializable Methods

    /// <summary>
    /// Called by the serializer to serialize the contents of this instance.
    /// </summary>
    /// <param name="i_oSerializationInfo">
    /// Serialization info that stores each serialized field.
    /// </param>
    /// <param name="i_oStreamingContext">
    /// The context.
    /// </param>
    /// 
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public virtual void GetObjectData(SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext)
    {
      FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();

      // Raise this number and add a matching read branch whenever the written fields change.
      const int cn32CurrentVersion = 2;

      oWriter.Write(cn32CurrentVersion);

      oWriter.Write(m_sWallId);
      oWriter.Write(m_sWallLabel);
      oWriter.Write(m_ptDocPos);
      oWriter.Write(m_fDocWallWidth);
      oWriter.Write(m_fDocWallHeight);
      oWriter.Write<CWallVertex>(m_liWallVertices);

      oWriter.AddBufferToSerializationInfo(i_oSerializationInfo,
        CMelmeNiaResources.def_sEntryCFloorVertexBuffer);
    }

    #endregion

    #region IDeserializationCallback Methods

    /// <summary>
    /// Called during the deserialization process.
    /// </summary>
    /// <param name="i_oSender">
    /// Object triggering this call.
    /// </param>
    /// 
    public void OnDeserialization(object i_oSender)
    {
      // The deserialization constructor does not set m_bIsComplete, so the outline is marked dirty
      // here. The first query then recomputes it from the loaded corners.
      m_bDirty = true;
    }

    #endregion

    #region IRoomVertex Implementation

    /// <summary>
    /// Gets the vertex ID.
    /// </summary>
    /// 
    string IRoomVertex.p_sVertexId
    {
      get { return p_sWallId; }
    }

    /// <summary>
    /// Gets or sets the vertex position in document coordinates.
    /// </summary>
    /// 
    PointF IRoomVertex.p_ptVertexDocPos
    {
      get { return p_ptDocPos; }
      set { p_ptDocPos = value; }
    }

    /// <summary>
    /// Gets or sets the next clockwise edge document length.
    /// </summary>
    /// 
    float IRoomVertex.p_fEdgeDocLen
    {
      // The edge length seen through IRoomVertex is the wall width, so setting it resizes the
      // outline through SetWidth.
      get { return p_fDocWallWidth; }
      set { p_fDocWallWidth = value; }
    }

    /// <summary>
    /// Gets or sets the next clockwise wall edge label.
    /// </summary>
    /// 
    string IRoomVertex.p_sEdgeLabel
    {
      get { return p_sWallLabel; }
      set { p_sWallLabel = value; }
    }

    /// <summary>
    /// Indicates whether or not this vertex can be edited.
    /// </summary>
    /// 
    bool IRoomVertex.p_bEditable
    {
      get { return true; }
    }

    /// <summary>
    /// Indicates whether or not this vertex is highlighted, which is the case
    /// when the wall is not a full rectangle.
    /// </summary>
    /// 
    bool IRoomVertex.p_bHighlighted
    {
      // A wall is highlighted only while its outline differs from the full width-by-height
      // rectangle.
      get { return !bIsFullRectangle(); }
    }

    #endregion

    #region Published Properties

    /// <summary>
    /// Gets the wall ID.
    /// </summary>
    /// 
    public string p_sWallId
    {
      get
      {
        return m_sWallId;
      }
    }

    /// <summary>
    /// Gets or sets the wall label.
    /// </summary>
    /// 
    public string p_sWallLabel
    {
      get
      {
        return m_sWallLabel;
      }

      set
      {
        m_sWallLabel = value;
      }
    }

    /// <summary>
    /// Gets or sets the document position.
    /// </summary>
    /// 
    public PointF p_ptDocPos
    {
      get
      {
        return m_ptDocPos;
      }

      set
      {
        m_ptDocPos = value;
      }
    }

    /// <summary>
    /// Gets or sets the document wall width.
    /// </summary>
    /// 
    public float p_fDocWallWidth
    {
      get
      {
        return m_fDocWallWidth;
      }

      set
      {
        // Setting the same value again is ignored, so an unchanged width never reshapes the
        // outline.
        if (m_fDocWallWidth != value)
        {
          SetWidth(value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the document wall height.
    /// </summary>
    /// 
    public float p_fDocWallHeight
    {
      get
      {
        return m_fDocWallHeight;
      }

      set
      {
        // Setting the same value again is ignored, so an unchanged height never reshapes the
        // outline.
        if (m_fDocWallHeight != value)
        {
          SetHeight(value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the drawing set.
    /// </summary>
    /// 
    public CDrawingSet p_oWall
    {
      get
      {
        return m_oWall;
      }

      set
      {
        m_oWall = value;
      }
    }

    /// <summary>
    /// Gets or sets the list of vertices.
    /// </summary>
    /// 
    /// <remarks>
    /// Each vertex denotes a turn in the wall.  By default, the wall is a
    /// rectangle spanning the document width and height.
    /// </remarks>
    /// 
    public List<CWallVertex> p_liWallVertices
    {
      get { return m_liWallVertices; }
      // A replaced outline may no longer be a rectangle, so the cached full-rectangle result must
      // be recomputed on the next query.
      set { m_liWallVertices = value; m_bDirty = true; }
    }

    /// <summary>
    /// Gets the array of corners.
    /// </summary>
    /// 
    /// <remarks>
    /// Each element denotes a turn in the wall.  By default, the wall is a
    /// rectangle spanning the document width and height.
    /// </remarks>
    /// 
    public PointF[] p_arrWallVertices
    {
      get
      {
        int positionOn = 0;

        // The array is a new copy on each call. Changing its elements does not move the stored
        // corners.
        PointF[] points = new PointF[m_liWallVertices.Count];

        foreach (CWallVertex corner in m_liWallVertices)
        {
          points[positionOn++] = corner.p_ptDocPos;
        }

        return points;
      }
    }

    #endregion

    #region Instance Methods

    /// <summary>
    /// Clones this instance as an IRoomVertex.
    /// </summary>
    /// <returns>
    /// A copy of this instance.
    /// </returns>
    /// 
    IRoomVertex IRoomVertex.Clone()
    {
      return CloneFloorVertex();
    }

    /// <summary>
    /// Clones this instance as a CFloorVertex.
    /// </summary>
    /// <returns>
    /// A copy of this instance.
    /// </returns>
    /// 
    public CFloorVertex CloneFloorVertex()
    {
      // The constructor first builds a default rectangle, which is then replaced below. The
      // drawing set is shared with the original rather than copied.
      CFloorVertex oNewInstance = new CFloorVertex(
        CoreUtils.CloneString(m_sWallId), CoreUtils.CloneString(m_sWallLabel), m_ptDocPos, m_fDocWallWidth, m_fDocWallHeight, m_oWall);

      // Each corner is cloned so that resizing the copy never moves the original's corners.
      List<CWallVertex> liWallVertices = new List<CWallVertex>(m_liWallVertices.Count);

      foreach (CWallVertex oCWallVertex in m_liWallVertices)
      {
        CWallVertex oNewCWallVertex = oCWallVertex.CloneWallVertex();

        liWallVertices.Add(oNewCWallVertex);
      }

      oNewInstance.p_liWallVertices = liWallVertices;
      oNewInstance.m_bIsComplete    = m_bIsComplete;
      // The cache flags are copied as-is so the clone reports the same highlight state without
      // needing a recompute.
      oNewInstance.m_bDirty         = m_bDirty;

      return oNewInstance;
    }

    /// <summary>
    /// Forces the wall to be a full rectangle spanning the document width and height.
    /// </summary>
    /// 
    public void ResetToRectangularWall()
    {
      // The freshly built list is a rectangle by construction, so the cached result can be set
      // directly without recomputing.
      m_liWallVertices = CornersList(m_fDocWallWidth, m_fDocWallHeight);

      m_bIsComplete = true;
      m_bDirty      = false;
    }

    internal List<CWallVertex> CornersList(float width, float height)
    {
      // The corners go clockwise from the origin. Each corner carries the length of the edge that
      // follows it. For width 4 and height 3 this gives (0,0) with length 4, (4,0) with 3, (4,3)
      // with 4, and (0,3) with 3.
      CWallVertex cornerVertex = new CWallVertex(new PointF(0, 0), width, true);

      List<CWallVertex> cornersList = new List<CWallVertex>(4);

      cornersList.Add(cornerVertex);

      cornerVertex = new CWallVertex(new PointF(width, 0), height, true);
      cornersList.Add(cornerVertex);

      cornerVertex = new CWallVertex(new PointF(width, height), width, false);
      cornersList.Add(cornerVertex);

      cornerVertex = new CWallVertex(new PointF(0, height), height, false);
      cornersList.Add(cornerVertex);

      return cornersList;
    }

    #endregion

    #region Static Conversion Methods

    /// <summary>
    /// Static method to return an IRoomVertex cast from a CFloorVertex.
    /// </summary>
    /// <param name="i_oFloorVertex">
    /// The CFloorVertex to be cast to an IRoomVertex.
    /// </param>
    /// <returns>
    /// The cast IRoomVertex.
    /// </returns>
    /// 
    private static IRoomVertex FloorVertexToRoomVertex(CFloorVertex i_oFloorVertex)
    {
      return (IRoomVertex) i_oFloorVertex;
    }

    /// <summary>
    /// Static method to return a CFloorVertex cast from an IRoomVertex.
    /// </summary>
    /// <param name="i_oRoomVertex">
    /// The IRoomVertex to be cast to a CFloorVertex.
    /// </param>
    /// <returns>
    /// The cast CFloorVertex, or null if the IRoomVertex is not a CFloorVertex.
    /// </returns>
    /// 
    private static CFloorVertex RoomVertexToFloorVertex(IRoomVertex i_oRoomVertex)
    {
      return i_oRoomVertex as CFloorVertex;
    }

    #endregion

    #region Private and Internal Methods

    /// <summary>
    /// Recalculates m_bIsComplete when m_bDirty is true.
    /// </summary>
    /// <returns>
    /// The new value of m_bIsComplete.
    /// </returns>
    /// 
    private bool bIsFullRectangle()
    {
      // The full-rectangle test is cached. It is recomputed only when m_bDirty marks the outline
      // as changed, and the flag is cleared before the new result is stored.
      if (m_bDirty)
      {
        m_bDirty      = false;
        m_bIsComplete = MathUtils.IsFullRectangle(p_arrWallVertices, m_fDocWallWidth, m_fDocWallHeight);
      }

      return m_bIsComplete;
    }

    /// <summary>
    /// Sets the width of the wall to the value specified.
    /// </summary>
    /// <param name="f32NewWidth">
    /// The new width.
    /// </param>
    /// 
    private void SetWidth(float f32NewWidth)
    {
      // An empty outline, or one still matching the full rectangle, is rebuilt from the new width
      // instead of being scaled. This keeps a plain wall exactly rectangular.
      if (m_liWallVertices.Count == 0 || bIsFullRectangle())
      {
        m_fDocWallWidth = f32NewWidth;
        ResetToRectangularWall();
        return;
      }

      // Resizing scales every corner's X by the ratio of new to old width, so the outline keeps
      // its proportions. For example, going from width 10 to 15 gives a factor of 1.5, and a
      // corner at X = 4 moves to X = 6. Y is left unchanged.
      float multFactor = f32NewWidth / m_fDocWallWidth;

      foreach (CWallVertex corner in m_liWallVertices)
      {
        corner.p_ptDocPos = new PointF(corner.p_ptDocPos.X * multFactor, corner.p_ptDocPos.Y);
      }

      m_fDocWallWidth = f32NewWidth;
    }

    /// <summary>
    /// Sets the height of the wall to the value specified.
    /// </summary>
    /// <param name="f32NewHeight">
    /// The new height.
    /// </param>
    /// 
    private void SetHeight(float f32NewHeight)
    {
      // This mirrors SetWidth on the Y axis. A plain or empty outline is rebuilt as a rectangle; a
      // custom outline is scaled.
      if (m_liWallVertices.Count == 0 || bIsFullRectangle())
      {
        m_fDocWallHeight = f32NewHeight;
        ResetToRectangularWall();
        return;
      }

      // Each corner's Y is multiplied by the ratio of new to old height. For example, going from
      // height 8 to 4 gives a factor of 0.5, and a corner at Y = 6 moves to Y = 3.
      float multFactor = f32NewHeight / m_fDocWallHeight;

      foreach (CWallVertex corner in m_liWallVertices)
      {
        corner.p_ptDocPos = new PointF(corner.p_ptDocPos.X, corner.p_ptDocPos.Y * multFactor);
      }

      m_fDocWallHeight = f32NewHeight;
    }

    #endregion

    #region Fields

    private string m_sWallId;
    private string m_sWallLabel;
    private PointF m_ptDocPos;
    private float m_fDocWallWidth;
    private float m_fDocWallHeight;

    private CDrawingSet m_oWall;
    private List<CWallVertex> m_liWallVertices = new List<CWallVertex>();

    private bool m_bIsComplete = true;
    private bool m_bDirty = false;

    #endregion
  }
}
