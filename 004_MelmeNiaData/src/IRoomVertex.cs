/*
 * Describes a room vertex: its id, document position, its edge's length and label, read-only
 * editable and highlighted flags, and cloning.
 */
using System;
using System.Drawing;

namespace MelmeNia.Data
{
  public interface IRoomVertex
  {
    String p_sVertexId { get; }
    PointF p_ptVertexDocPos { get; set; }
    Single p_fEdgeDocLen { get; set; }
    String p_sEdgeLabel { get; set; }
    Boolean p_bEditable { get; }
    Boolean p_bHighlighted { get; }
    IRoomVertex Clone();
  }
}
