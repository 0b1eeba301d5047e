/*
 * Splits a simple polygon into triangles by ear clipping. Process copies the input, orients it,
 * and repeatedly builds a CPolygon, which copies the vertices into a circular prev/next chain and
 * marks each corner convex or not. FindEar returns the first convex corner whose triangle holds no
 * other vertex. Process emits that triangle, drops the corner by coordinate match and rebuilds.
 * The output is a flat list read three vertices at a time, ending with whatever vertices remain
 * when no ear is found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MelmeNia.Core;

namespace MelmeNia.Components
{
  public class Triangulator
  {
    /// <summary>
    /// Returns false with an empty output when the input is null or has fewer than three vertices,
    /// and returns true otherwise. The precision is passed unchanged to the point-in-triangle test.
    /// </summary>
    public static bool Process(List<CVertex2D> i_liVerticesToTriangulate, float i_fCollinearPrecision, out List<CVertex2D> o_liTriangulatedVertices)
    {
      o_liTriangulatedVertices = new List<CVertex2D>();

      if (i_liVerticesToTriangulate == null || i_liVerticesToTriangulate.Count < 3)
        return false;

      // Each pass builds a fresh polygon from the remaining vertices, so the input list is never
      // modified. Clockwise input is reversed into the counter-clockwise order that the convexity
      // test assumes.
      List<CVertex2D> currentVertices = new List<CVertex2D>(i_liVerticesToTriangulate);
      if (MathUtils.GetPolygonArea(currentVertices.ConvertAll(v => v.p_ptVertex).ToArray(), false) < 0f)
        currentVertices.Reverse();
      CPolygon polygon = new CPolygon(currentVertices);
      CVertex2D earVertex = polygon.FindEar(i_fCollinearPrecision);
      while (earVertex != null)
      {
        // The ear is one of the polygon's internal copies, so the triangle is read through its
        // prev/next links.
        o_liTriangulatedVertices.Add(earVertex.Previous());
        o_liTriangulatedVertices.Add(earVertex);
        o_liTriangulatedVertices.Add(earVertex.Next());
        List<CVertex2D> newVertices = new List<CVertex2D>();
        // Removal matches by coordinates because the ear is a copy, not an input object; every
        // input vertex at that point is dropped.
        foreach (CVertex2D v in currentVertices)
          if (!(v.p_ptVertex.Equals(earVertex.p_ptVertex)))
            newVertices.Add(v);
        polygon = new CPolygon(newVertices);
        currentVertices = newVertices;
        earVertex = polygon.FindEar(i_fCollinearPrecision);
      }
      // Adds the vertices left after the last ear; when three remain, this is the final triangle.
      o_liTriangulatedVertices.AddRange(currentVertices);
      return true;
    }

    public class CVertex2D
    {
      public CVertex2D(float i_fX, float i_fY)
      {
        m_fX = i_fX;
        m_fY = i_fY;
      }

      public PointF p_ptVertex
      {
        get
        {
          return new PointF(m_fX, m_fY);
        }
      }

      public float X
      {
        get
        {
          return m_fX;
        }
      }

      public float Y
      {
        get
        {
          return m_fY;
        }
      }

      internal bool IsConvex()
      {
        return m_bIsConvex;
      }

      internal void SetConvex(bool bIsConvex)
      {
        m_bIsConvex = bIsConvex;
      }

      internal CVertex2D Previous()
      {
        return m_Prev;
      }

      internal void SetPrevious(CVertex2D vertex2D)
      {
        m_Prev = vertex2D;
      }

      internal CVertex2D Next()
      {
        return m_Next;
      }

      internal void SetNext(CVertex2D vertex2D)
      {
        m_Next = vertex2D;
      }

      private float m_fX;
      private float m_fY;

      private bool m_bIsConvex;

      private CVertex2D m_Prev;
      private CVertex2D m_Next;
    }

    public class CPolygon
    {
      /// <summary>
      /// Vertices are copied, so setting links and convexity never touches the caller's objects.
      /// </summary>
      public CPolygon(List<CVertex2D> i_liVertices)
      {
        // Fill CVertex2D array, copy vertices and determine convexity
        m_arVertices = new CVertex2D[i_liVertices.Count];
        int i = 0;
        foreach (CVertex2D v in i_liVertices)
        {
          CVertex2D current = v;
          m_arVertices[i] = new CVertex2D(current.X, current.Y);
          ++i;
        }
        for (int j = 0; j < m_arVertices.Length; ++j)
        {
          // Wraps indices around the ring: with four vertices, j = 0 gives previous 3 and next 1.
          int fPrev = ((j - 1) + m_arVertices.Length) % m_arVertices.Length;
          int fCurrent = j;
          int fNext = (j + 1) % m_arVertices.Length;

          CVertex2D prevVertex = m_arVertices[fPrev];
          CVertex2D currentVertex = m_arVertices[fCurrent];
          CVertex2D nextVertex = m_arVertices[fNext];

          currentVertex.SetPrevious(prevVertex);
          currentVertex.SetNext(nextVertex);

          /*
           vz = ux * wy - uy * wx
           if vz >= 0 the vertex is convex
           */
          PointF u = new PointF(currentVertex.X - prevVertex.X, currentVertex.Y - prevVertex.Y);
          PointF w = new PointF(nextVertex.X - currentVertex.X, nextVertex.Y - currentVertex.Y);
          // Cross product of incoming and outgoing edges. For prev (0,0), current (1,0) and next
          // (1,1) it is 1·1 − 0·0 = 1, so the corner is convex; a zero result, as for collinear
          // points, also counts as convex.
          if (u.X * w.Y - u.Y * w.X >= 0)
            currentVertex.SetConvex(true);
          else
            currentVertex.SetConvex(false);
        }
      }

      public CVertex2D FindEar(float i_fCollinearPrecision)
      {
        // A triangle or smaller polygon has no ear to clip, which ends the loop in Process.
        if (m_arVertices.Length <= 3)
          return null;

        for (int fCurrent = 0; fCurrent < m_arVertices.Length; ++fCurrent)
        {
          int fPrev = ((fCurrent - 1) + m_arVertices.Length) % m_arVertices.Length;
          int fNext = (fCurrent + 1) % m_arVertices.Length;

          CVertex2D currentVertex = m_arVertices[fCurrent];
          if (currentVertex.IsConvex())
          {
            PointF prevVector = currentVertex.Previous().p_ptVertex;
            PointF currentVector = currentVertex.p_ptVertex;
            PointF nextVector = currentVertex.Next().p_ptVertex;

            bool isEar = true;
            for (int fTest = 0; fTest < m_arVertices.Length; ++fTest)
            {
              // Only the triangle's own corners are skipped; any other vertex inside it, within
              // the precision, disqualifies the corner.
              if (fTest == fPrev || fTest == fCurrent || fTest == fNext)
                continue;
              PointF testVector = m_arVertices[fTest].p_ptVertex;
              if (MathUtils.IsPointInsideTriangle(prevVector, currentVector, nextVector, testVector, i_fCollinearPrecision))
              {
                isEar = false;
                break;
              }
            }
            if (isEar)
              return currentVertex;
          }
        }
        return null;
      }

      private CVertex2D[] m_arVertices;
    }
  }
}
