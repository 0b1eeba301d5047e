#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

#endregion

namespace MelmeNia.Core
{
    /// <summary>
    /// Class containing utility methods.
    /// </summary>
    public class MathUtils
    {
        #region Public Methods

        /// <summary>
        /// Returns valid polygon points array, based on given polygon points.
        /// </summary>
        /// <param name="i_arrPoints">Polygon points array.</param>
        /// <returns>Valid polygon points array.</returns>
        public static PointF[] GetValidPointsArray(PointF[] i_arrPoints)
        {
            // The cleanup order matters. Near-zero steps under 1 unit are dropped first, then
            // points within 0.01 of each other, then collinear runs, and finally a closing point
            // that repeats the first.
            PointF[] arrPointsToCheck = (PointF[])i_arrPoints.Clone();
            
            arrPointsToCheck = RemoveTooCloseToZeroPoints(arrPointsToCheck);
            arrPointsToCheck = RemoveDuplicatePoints(arrPointsToCheck);
            arrPointsToCheck = RemoveCollinearPoints(arrPointsToCheck);
            arrPointsToCheck = RemoveLastPointIfFirstEqual(arrPointsToCheck);

            return arrPointsToCheck;
        }

        /// <summary>
        /// Returns size of polygon (bounding rectangle), based on points array.
        /// </summary>
        /// <param name="i_arrPoints">Polygon points array.</param>
        /// <returns>Polygon size.</returns>
        public static SizeF GetSize(PointF[] i_arrPoints)
        {
            int nArrayLength = i_arrPoints.Length;

            float fX;
            float fY = 0;
            float fLowestX = float.MaxValue;
            float fLowestY = float.MaxValue;
            float fGreatestX = float.MinValue;
            float fGreatestY = float.MinValue;

            for (int ii = 0; ii < nArrayLength; ii++)
            {
                fX = i_arrPoints[ii].X;
                fY = i_arrPoints[ii].Y;

                fLowestX = Math.Min(fX, fLowestX);
                fLowestY = Math.Min(fY, fLowestY);
                fGreatestX = Math.Max(fX, fGreatestX);
                fGreatestY = Math.Max(fY, fGreatestY);
            }

            // An empty array leaves the minimums at MaxValue and the maximums at MinValue, so the
            // result is not meaningful.
            return new SizeF(Math.Abs(fGreatestX - fLowestX), Math.Abs(fGreatestY - fLowestY));
        }


        /// <summary>
        /// Returns median point of polygon, based on points array. (Using average value)  
        /// </summary>
        /// <param name="i_arrPoints">Points array.</param>
        /// <returns>Median point.</returns>
        public static PointF GetMedianPoint(PointF[] i_arrPoints)
        {
            int nArrayLength = i_arrPoints.Length;
            float fX = 0, fY = 0;

            for (int ii = 0; ii < nArrayLength; ii++)
            {
                fX += i_arrPoints[ii].X;
                fY += i_arrPoints[ii].Y;
            }
            // An empty array divides by zero and gives NaN coordinates.
            fX = fX / nArrayLength;
            fY = fY / nArrayLength;
            return new PointF(fX, fY);
        }

        /// <summary>
        /// Returns median point of polygon, based on points array. (Using bounding box)
        /// </summary>
        /// <param name="i_arrPoints">Points array.</param>
        /// <returns>Median point.</returns>
        public static PointF GetMedianPoint_BoundingBox(PointF[] i_arrPoints)
        {
            RectangleF rcBoundingBox = GetBoundingBox(i_arrPoints);
            return new PointF((rcBoundingBox.Left + rcBoundingBox.Right) / 2, (rcBoundingBox.Top + rcBoundingBox.Bottom) / 2);
        }

        /// <summary>
        /// Gets bounding box rectangle from array of points.
        /// </summary>
        /// <param name="i_arrPoints">Points.</param>
        /// <returns>Bounding box.</returns>
        public static RectangleF GetBoundingBox(PointF[] i_arrPoints)
        {
            GraphicsPath oPath = new GraphicsPath();
            oPath.AddPolygon(i_arrPoints);
            return oPath.GetBounds();
        }

        /// <summary>
        /// Moves point, by offset.
        /// </summary>
        /// <param name="io_ptPoint">Point to move.</param>
        /// <param name="i_vtOffset">Offset.</param>
        public static void MoveByOffset(ref PointF io_ptPoint, PointF i_vtOffset)
        {
            io_ptPoint.X = io_ptPoint.X + i_vtOffset.X;
            io_ptPoint.Y = io_ptPoint.Y + i_vtOffset.Y;
        }

        /// <summary>
        /// Moves array of points, by offset.
        /// </summary>
        /// <param name="io_arrPoints">Array of points to move.</param>
        /// <param name="i_vtOffset">Offset.</param>
        public static void MoveByOffset(ref PointF[] io_arrPoints, PointF i_vtOffset)
        {
            for (int ii = 0; ii < io_arrPoints.Length; ii++)
            {
                MoveByOffset(ref io_arrPoints[ii], i_vtOffset);
            }
        }

        /// <summary>
        /// Moves rectangle, by offset.
        /// </summary>
        /// <param name="io_rcRect">Rectangle to move.</param>
        /// <param name="i_vtOffset">Offset.</param>
        public static void MoveByOffset(ref RectangleF io_rcRect, PointF i_vtOffset)
        {
            io_rcRect.Offset(i_vtOffset.X, i_vtOffset.Y);
        }

        /// <summary>
        /// Moves vector of the path, by offset.
        /// </summary>
        /// <param name="io_oPath">Path to move.</param>
        /// <param name="i_vtOffset">Offset.</param>
        public static void MoveByOffset(ref GraphicsPath io_oPath, PointF i_vtOffset)
        {
            // The last translation matrix is cached in static fields and reused when the same
            // offset repeats. This is not thread-safe.
            if (i_vtOffset == m_ptaPrevMovingOffset && m_oMoveMatrix != null)
            {
                io_oPath.Transform(m_oMoveMatrix);
            }
            else
            {
                m_ptaPrevMovingOffset = i_vtOffset;
                m_oMoveMatrix = new Matrix();
                m_oMoveMatrix.Translate(i_vtOffset.X, i_vtOffset.Y);
                io_oPath.Transform(m_oMoveMatrix);
            }
        }
        
        /// <summary>
        /// Moves points, by offset.
        /// </summary>
        /// <param name="io_arrPoints">Points to move.</param>
        /// <param name="i_vtOffset">Offset.</param>
        public static PointF[] MoveByOffset_New(PointF[] io_arrPoints, PointF i_vtOffset)
        {
            //move x and y value by offset.

            PointF[] arrNewPoints = new PointF[io_arrPoints.Length];

            for (int ii = 0; ii < io_arrPoints.Length; ii++)
            {
                arrNewPoints[ii] = new PointF(io_arrPoints[ii].X + i_vtOffset.X, io_arrPoints[ii].Y + i_vtOffset.Y);
            }
            return arrNewPoints;
        }

        /// <summary>
        /// Moves point, by offset and returns new point.
        /// </summary>
        /// <param name="i_ptPoint">Point to move.</param>
        /// <param name="i_vtOffset">Offset.</param>
        public static PointF MoveByOffset_New(PointF i_ptPoint, PointF i_vtOffset)
        {
            //move x and y value by offset.

            return new PointF(i_ptPoint.X + i_vtOffset.X, i_ptPoint.Y + i_vtOffset.Y);
        }

        /// <summary>
        /// Checks if 2 vectors are parallel (collinear). 
        /// </summary>
        /// <param name="i_vtVec1">Vector 1.</param>
        /// <param name="i_vtVec2">Vector 2.</param>
        /// <returns>True if vectors are parallel. Otherwise, false.</returns>
        public static bool AreVectorsParallel(PointF i_vtVec1, PointF i_vtVec2)
        {
            float fValue;
            float fTestX = i_vtVec1.X - i_vtVec2.X;
            float fTestY = i_vtVec1.Y - i_vtVec2.Y;

            fValue = fTestY;

            // The near-zero test is done on the component difference, and a match copies vec2's
            // component into the local vec1. The cross product is then rounded to 3 decimals and
            // compared within 0.01.
            if (AreValuesEqual(fTestX, 0))
            {
                i_vtVec1.X = i_vtVec2.X;
            }

            if (AreValuesEqual(fValue, 0))
                i_vtVec1.Y = i_vtVec2.Y;

            return AreValuesEqual(((float)Math.Round((i_vtVec1.X * i_vtVec2.Y - i_vtVec1.Y * i_vtVec2.X), 3)), 0);
        }

        /// <summary>
        /// This method scales polygon without scaling pen width.
        /// </summary>
        /// <param name="i_arrPoints">Polygon points.</param>
        /// <param name="i_fRatioX">X scale ratio.</param>
        /// <param name="i_fRatioY">Y scale ratio.</param>
        /// <returns>Scaled polygon points.</returns>
        public static PointF[] Scale(PointF[] i_arrPoints, float i_fRatioX, float i_fRatioY)
        {
            // When both ratios are exactly 1, the same array instance is returned rather than a
            // copy, so callers must not assume a copy.
            if (1 == i_fRatioX && 1 == i_fRatioY)
            {
                return i_arrPoints;
            }

            //the new points.
            PointF[] arrPoints = new PointF[i_arrPoints.Length];

            //scale points.
            for (int ii = 0; ii < i_arrPoints.Length; ii++)
            {
                float fX = i_arrPoints[ii].X * i_fRatioX;
                float fY = i_arrPoints[ii].Y * i_fRatioY;
                arrPoints[ii] = new PointF(fX, fY);
            }

            return arrPoints;
        }

        /// <summary>
        /// This method scales polygon points.
        /// </summary>
        /// <param name="i_arrPoints">Polygon points.</param>
        /// <param name="i_ptOriginPoint">Origin point of scaling.</param>
        /// <param name="i_fRatioX">X scale ratio.</param>
        /// <param name="i_fRatioY">Y scale ratio.</param>
        /// <returns>Scaled polygon points.</returns>
        public static PointF[] Scale(PointF[] i_arrPoints, PointF i_ptOriginPoint, float i_fRatioX, float i_fRatioY)
        {
            if (1 == i_fRatioX && 1 == i_fRatioY)
            {
                return i_arrPoints;
            }

            //the new points.
            PointF[] arrPoints = new PointF[i_arrPoints.Length];            
            
            float fOriginX = i_ptOriginPoint.X;
            float fOriginY = i_ptOriginPoint.Y;

            //scale points.
            for (int ii = 0; ii < i_arrPoints.Length; ii++)
            {
                float fX = i_arrPoints[ii].X - fOriginX;
                float fY = i_arrPoints[ii].Y - fOriginY;

                fX *= i_fRatioX;
                fY *= i_fRatioY;

                fX = fOriginX + fX;
                fY = fOriginY + fY;

                arrPoints[ii] = new PointF(fX, fY);
            }

            return arrPoints;
        }

        /// <summary>
        /// This method scales point. 
        /// </summary>
        /// <param name="i_ptPoint">Point to scale.</param>
        /// <param name="i_ptOriginPoint">Origin point of scaling.</param>
        /// <param name="i_fRatioX">X scale ratio.</param>
        /// <param name="i_fRatioY">Y scale ratio.</param>
        /// <returns>Scaled polygon points.</returns>
        public static PointF Scale(PointF i_ptPoint, PointF i_ptOriginPoint, float i_fRatioX, float i_fRatioY)
        {
            if (1 == i_fRatioX && 1 == i_fRatioY)
            {
                return i_ptPoint;
            }

            float fOriginX = i_ptOriginPoint.X;
            float fOriginY = i_ptOriginPoint.Y;

            float fX = i_ptPoint.X - fOriginX;
            float fY = i_ptPoint.Y - fOriginY;

            fX *= i_fRatioX;
            fY *= i_fRatioY;

            fX = fOriginX + fX;
            fY = fOriginY + fY;

            return new PointF(fX, fY);
        }

        /// <summary>
        /// This method scales point (together with other points).
        /// </summary>
        /// <param name="i_ptPoint">Point to scale.</param>
        /// <param name="i_fRatioX">X scale ratio.</param>
        /// <param name="i_fRatioY">Y scale ratio.</param>
        /// <returns>Scaled polygon points.</returns>
        public static PointF Scale(PointF i_ptPoint, float i_fRatioX, float i_fRatioY)
        {
            //if scale ratio is 1 - do not change.
            if (1 == i_fRatioX && 1 == i_fRatioY)
            {
                return i_ptPoint;
            }

            //scale points.
            float fX = i_ptPoint.X * i_fRatioX;
            float fY = i_ptPoint.Y * i_fRatioY;

            return new PointF(fX, fY);
        }

        /// <summary>
        /// Scales SizeF.
        /// </summary>
        /// <param name="i_szSize">SizeF to scale.</param>
        /// <param name="i_fRatioX">X scale ratio.</param>
        /// <param name="i_fRatioY">Y scale ratio.</param>
        /// <returns>Scaled SizeF.</returns>
        public static SizeF Scale(SizeF i_szSize, float i_fRatioX, float i_fRatioY)
        {
            //if scale ratio is 1 - do not change.
            if (1 == i_fRatioX && 1 == i_fRatioY)
            {
                return i_szSize;
            }

            return new SizeF(i_szSize.Width * i_fRatioX, i_szSize.Height * i_fRatioY);
        }

        /// <summary>
        /// Scales RectangleF.
        /// </summary>
        /// <param name="i_rcRect">RectangleF to scale.</param>
        /// <param name="i_fRatioX">X scale ratio.</param>
        /// <param name="i_fRatioY">Y scale ratio.</param>
        /// <returns>Scaled RectangleF.</returns>
        public static RectangleF Scale(RectangleF i_rcRect, float i_fRatioX, float i_fRatioY)
        {
            //if scale ratio is 1 - do not change.
            if (1 == i_fRatioX && 1 == i_fRatioY)
            {
                return i_rcRect;
            }

            return new RectangleF(i_rcRect.X * i_fRatioX, i_rcRect.Y * i_fRatioY,
                                            i_rcRect.Width * i_fRatioX, i_rcRect.Height * i_fRatioY);            
        }


        /// <summary>
        /// Widens polygon using offset. (Positive value - widen polygon, negative value - shrink polygon). 
        /// </summary>
        /// <param name="i_arrPoints">Points to modify.</param>
        /// <param name="i_fWidth">Offset width.</param>
        /// <returns>Modified points.</returns>
        public static PointF[] WidenPathPoints(PointF[] i_arrPoints, float i_fWidth)
        {
            if (0 == i_fWidth)
                return i_arrPoints;

            i_arrPoints = GetValidPointsArray(i_arrPoints);

            int nLength = i_arrPoints.Length;
            PointF[] arrPoints = new PointF[nLength];

            bool bWiden = i_fWidth > 0;

            // The outline of the polygon drawn with a mitre-joined pen of width |i_fWidth|: each edge
            // moved by half the width along its normal (dy, -dx), to the left on the screen (y down),
            // which is outside a clockwise polygon, when widening; to the right when shrinking. Each
            // corner becomes the crossing of its two moved edges: corner + half width * (n1 + n2) / (1 + n1.n2).
            for (int ii = 0; ii < nLength; ii++)
            {
                PointF ptPrev = i_arrPoints[(ii + nLength - 1) % nLength];
                PointF ptCorner = i_arrPoints[ii];
                PointF ptNext = i_arrPoints[(ii + 1) % nLength];

                float fLength1 = GetSegmentLength(ptPrev, ptCorner, false);
                float fLength2 = GetSegmentLength(ptCorner, ptNext, false);
                float fNormal1X = (ptCorner.Y - ptPrev.Y) / fLength1, fNormal1Y = (ptPrev.X - ptCorner.X) / fLength1;
                float fNormal2X = (ptNext.Y - ptCorner.Y) / fLength2, fNormal2Y = (ptCorner.X - ptNext.X) / fLength2;
                float fCos = 1 + fNormal1X * fNormal2X + fNormal1Y * fNormal2Y;

                // The mitre lies on the outer side of the corner when the corner turns clockwise
                // (cross product >= 0) and the polygon is widened, or the other way when it is shrunk.
                // Its distance from the corner is half the width * sqrt(2 / fCos).
                float fCross = (ptCorner.X - ptPrev.X) * (ptNext.Y - ptCorner.Y) - (ptCorner.Y - ptPrev.Y) * (ptNext.X - ptCorner.X);
                bool bOuterCorner = (fCross >= 0) == bWiden;

                // A mitre longer than 10 half widths (the pen's mitre limit) is clipped: the outline
                // has an unexpected shape, and the cleaned input is returned unchanged.
                if (bOuterCorner && fCos < 0.02f)
                {
                    return i_arrPoints;
                }

                // When shrinking, an inner crossing more than twice the width away from the original
                // corner is rejected in favour of the original point. This limits spikes at sharp corners.
                if (!bWiden && !bOuterCorner && fCos < 0.125f)
                {
                    arrPoints[ii] = ptCorner;
                    continue;
                }

                float fScale = i_fWidth / 2 / fCos;
                arrPoints[ii] = new PointF(ptCorner.X + (fNormal1X + fNormal2X) * fScale, ptCorner.Y + (fNormal1Y + fNormal2Y) * fScale);
            }

            // The result is cleaned again because offsetting can merge or straighten corners.
            arrPoints = GetValidPointsArray(arrPoints);

            return arrPoints;
        }

        /// <summary>
        /// Checks if lines intersect.
        /// </summary>
        /// <param name="i_ptAB1">Line1 point 1.</param>
        /// <param name="i_ptAB2">Line1 point 2.</param>
        /// <param name="i_ptCD1">Line2 point 1.</param>
        /// <param name="i_ptCD2">Line2 point 2.</param>
        /// <param name="i_bSegmentIntersection"></param>
        /// <param name="o_ptIntersection">Intersection point.</param>
        /// <returns>True if lines intersect. Otherwise, false.</returns>
        public static bool LinesIntersection(PointF i_ptAB1, PointF i_ptAB2, PointF i_ptCD1, PointF i_ptCD2, bool i_bSegmentIntersection, out PointF o_ptIntersection)
        {
            float fPointAXCoord = i_ptAB1.X;
            float fPointAYCoord = i_ptAB1.Y;
            float fPointBXCoord = i_ptAB2.X;
            float fPointBYCoord = i_ptAB2.Y;

            float fPointCXCoord = i_ptCD1.X;
            float fPointCYCoord = i_ptCD1.Y;
            float fPointDXCoord = i_ptCD2.X;
            float fPointDYCoord = i_ptCD2.Y;

            // Coordinate differences are rounded to 3 decimals before the slopes are formed, so an
            // almost-vertical or almost-horizontal edge snaps to exact 0.
            float fDevide = ((float)Math.Round(fPointBXCoord - fPointAXCoord, 3));
            float fDv = ((float)Math.Round(fPointBYCoord - fPointAYCoord, 3));

            // A line counts as vertical or horizontal when its rounded delta is within 0.01 of
            // zero. Each combination of line kinds then uses its own formula.
            bool bAIsNotVerticalLine = !(AreValuesEqual(fDevide, 0));
            bool bAIsNotHorizontalLine = !(AreValuesEqual(fDv, 0));

            bool bLA1IsOthogonal = bAIsNotVerticalLine && bAIsNotHorizontalLine;

            //Do not modify with fLA1 and fLA2, for "precision" reasons.

            float fLA1 = ((float)Math.Round(fPointBYCoord - fPointAYCoord, 3)) / ((float)Math.Round(fPointBXCoord - fPointAXCoord, 3));
            float fLA2 = ((float)Math.Round(fPointDYCoord - fPointCYCoord, 3)) / ((float)Math.Round(fPointDXCoord - fPointCXCoord, 3));

            float fDevide2 = ((float)Math.Round(fPointDXCoord - fPointCXCoord, 3));
            float fDv2 = ((float)Math.Round(fPointDYCoord - fPointCYCoord, 3));

            bool bBIsNotVerticalLine = !(AreValuesEqual(fDevide2, 0));
            bool bBIsNotHorizontalLine = !(AreValuesEqual(fDv2, 0));

            bool bLB1IsOthogonal = bBIsNotVerticalLine && bBIsNotHorizontalLine;

            float fTempXCoord = float.NaN;
            float fTempYCoord = float.NaN;

            o_ptIntersection = new PointF(fTempXCoord, fTempYCoord);

            //both are not vertical lines and not horizontal lines.
            if (bLA1IsOthogonal && bLB1IsOthogonal)
            {
                float fLine1SlopeRatio = fLA1;
                float fLine2SlopeRatio = fLA2;

                fTempXCoord = (fLine2SlopeRatio * fPointCXCoord - fLine1SlopeRatio * fPointAXCoord + fPointAYCoord - fPointCYCoord) / (fLine2SlopeRatio - fLine1SlopeRatio);
                fTempYCoord = fLine1SlopeRatio * (fTempXCoord - fPointAXCoord) + fPointAYCoord;
            }

            //Line 1 is not a vertical or horizontal line but line 2 is.
            else if (bLA1IsOthogonal)
            {
                //Line 2 is a vertical line. 
                if (!bBIsNotVerticalLine)
                {
                    fTempXCoord = fPointCXCoord;
                    fTempYCoord = fLA1 * (fTempXCoord - fPointAXCoord) + fPointAYCoord;

                }
                //Line 2 is a horizontal line.
                else if (!bBIsNotHorizontalLine)
                {
                    fTempYCoord = fPointCYCoord;
                    fTempXCoord = (fDevide / fDv) * (fTempYCoord - fPointAYCoord) + fPointAXCoord;
                }

            }

            //Line 1 is a vertical line.
            else if (!bAIsNotVerticalLine)
            {
                //Line 2 is not a vertical line and not a horizontal line.
                if (bLB1IsOthogonal)
                {
                    fTempXCoord = fPointAXCoord;
                    fTempYCoord = fLA2 * (fTempXCoord - fPointCXCoord) + fPointCYCoord;
                }

                //Line 2 is a horizontal line.
                else if (!bBIsNotHorizontalLine)
                {
                    fTempXCoord = fPointAXCoord;
                    fTempYCoord = fPointCYCoord;
                }

                //Lines are parallel or not intersect.
                else
                {
                    return false;
                }
            }

            //Line 1 is a horizontal line.
            else if (!bAIsNotHorizontalLine)
            {
                //Line 2 is not a vertical line and not a horizontal line.
                if (bLB1IsOthogonal)
                {
                    fTempYCoord = fPointAYCoord;
                    fTempXCoord = (fDevide2 / fDv2) * (fTempYCoord - fPointCYCoord) + fPointCXCoord;
                }

                //Line 2 is a vertical line.
                else if (!bBIsNotVerticalLine)
                {
                    fTempXCoord = fPointCXCoord;
                    fTempYCoord = fPointAYCoord;
                }

                //Lines are parallel or not intersect.
                else
                {
                    return false;
                }

            }

            //Check if lines are used as segments.
            if (!i_bSegmentIntersection)
            {
                o_ptIntersection = new PointF(fTempXCoord, fTempYCoord);
                return true;
            }

            /* ==== Check if this a Segment intersection /  begin */

            PointF ptIntersection = new PointF(fTempXCoord, fTempYCoord);

            //Check if the segments intersect with their edges.
            if ((ArePointsEqual(i_ptAB1, ptIntersection) || ArePointsEqual(i_ptAB2, ptIntersection))
                && (ArePointsEqual(i_ptCD1, ptIntersection) || ArePointsEqual(i_ptCD2, ptIntersection)))
            {
                return false;
            }

            PointF vtSegment1 = new PointF(i_ptAB2.X - i_ptAB1.X, i_ptAB2.Y - i_ptAB1.Y);
            float fSegment1SizeSquare = (float)(Math.Pow(vtSegment1.X, 2) + Math.Pow(vtSegment1.Y, 2));
            float fDist1From1 = (float)(Math.Pow(fTempXCoord - i_ptAB1.X, 2) + Math.Pow(fTempYCoord - i_ptAB1.Y, 2));

            // The crossing lies on the segment only when it is no farther than the segment's
            // length from both ends. Squared lengths are compared to avoid a square root.
            if (fDist1From1 > fSegment1SizeSquare)
            {
                return false;
            }

            float fDist2From1 = (float)(Math.Pow(fTempXCoord - i_ptAB2.X, 2) + Math.Pow(fTempYCoord - i_ptAB2.Y, 2));

            if (fDist2From1 > fSegment1SizeSquare)
            {
                return false;
            }

            PointF vtSegment2 = new PointF(i_ptCD2.X - i_ptCD1.X, i_ptCD2.Y - i_ptCD1.Y);
            float fSegment2SizeSquare = (float)(Math.Pow(vtSegment2.X, 2) + Math.Pow(vtSegment2.Y, 2));
            float fDist1From2 = (float)(Math.Pow(fTempXCoord - i_ptCD1.X, 2) + Math.Pow(fTempYCoord - i_ptCD1.Y, 2));

            if (fDist1From2 > fSegment2SizeSquare)
            {
                return false;
            }

            float fDist2From2 = (float)(Math.Pow(fTempXCoord - i_ptCD2.X, 2) + Math.Pow(fTempYCoord - i_ptCD2.Y, 2));

            if (fDist2From2 > fSegment2SizeSquare)
            {
                return false;
            }

            /* ==== Check if this a Segment intersection /  end */

            o_ptIntersection = new PointF(fTempXCoord, fTempYCoord);
            return true;
        }

        /// <summary>
        /// Gets rotation matrix.
        /// </summary>
        /// <param name="i_fRotAngle">Rotation angle.</param>
        /// <param name="i_ptRotOrigin">Rotation origin.</param>
        /// <returns>Rotation matrix.</returns>
        public static Matrix GetRotationMatrix(float i_fRotAngle, PointF i_ptRotOrigin)
        {
            Matrix oMatrix = new Matrix();

            PointF ptRotOrigin = new PointF(i_ptRotOrigin.X, i_ptRotOrigin.Y);
            oMatrix.Translate(-ptRotOrigin.X, -ptRotOrigin.Y, MatrixOrder.Append);
            oMatrix.Rotate(i_fRotAngle, MatrixOrder.Append);
            oMatrix.Translate(ptRotOrigin.X, ptRotOrigin.Y, MatrixOrder.Append);

            return oMatrix;
        }        

        /// <summary>
        /// Calculates intersection tree points which describes closed polygon.
        /// </summary>
        /// <param name="i_eClippingType">Clipping type.</param>
        /// <param name="i_arrSubjectPoints">Subject polygon points.</param>
        /// <param name="i_arrClipPoints">Clipping polygon points.</param>
        /// <param name="i_nRecursionLevel">Recursion level. Used for internal traking.</param>
        /// <returns>List of PointF arrays, each PointF array describes closed polygon.</returns>
        public static List<PointF[]> ClipPolygon(EClippingType i_eClippingType, PointF[] i_arrSubjectPoints, PointF[] i_arrClipPoints, int i_nRecursionLevel)
        {
            // This is the hard stop for the retry recursion below. Past 500 levels the method
            // gives up and returns null, so callers must handle null as well as an empty list.
            if (i_nRecursionLevel > 500)
                return null;

            if (i_arrSubjectPoints == null || i_arrClipPoints == null)
                return null;

            PointF[] arrSubjectPoints = GetValidPointsArray(i_arrSubjectPoints);
            PointF[] arrClipPoints = GetValidPointsArray(i_arrClipPoints);

            // For subtraction, the clip outline is reversed and then treated like an intersection.
            // This flips which crossings count as entries and exits.
            if (i_eClippingType == EClippingType.eSubtract)
            {
                arrClipPoints = ReverseClockWiseOfPolygon(arrClipPoints);
            }

            PolyNode.enum_PolyNodeType enumOutSubjectNodeType;
            PolyNode.enum_PolyNodeType enumOutClipNodeType;


            switch (i_eClippingType)
            {
                case EClippingType.eIntersection:
                case EClippingType.eSubtract:

                    // These pick which intersection type starts a trace, switches to the clip
                    // ring, or switches back. Union swaps the two roles that intersection and
                    // subtract use.
                    enumOutSubjectNodeType = PolyNode.enum_PolyNodeType.eOutPoly;
                    enumOutClipNodeType = PolyNode.enum_PolyNodeType.eInPoly;
                    break;

                case EClippingType.eUnion:

                    enumOutSubjectNodeType = PolyNode.enum_PolyNodeType.eInPoly;
                    enumOutClipNodeType = PolyNode.enum_PolyNodeType.eOutPoly;
                    break;

                default:
                    return null;
            }

            // The two stages repeat until neither moves a point. A point lying on the other
            // polygon's corner or edge is pushed 0.1 units off it, so that no vertex sits exactly
            // on the other boundary when intersections are computed.
            bool bStageNodesPosition = true;

            while (bStageNodesPosition)
            {
                bStageNodesPosition = false;

                bool bOptimizeStage1 = true;

                while (bOptimizeStage1)
                {
                    bOptimizeStage1 = false;    
                
                    //optimize subject polygon points to be on the outer boundaries of clip polygon.
                    for (int ii = 0; ii < arrSubjectPoints.Length; ii++)
                    {
                        PointF ptPoint = arrSubjectPoints[ii];

                        //check if point is on boundary of clip polygon.
                        for (int yy = 0; yy < arrClipPoints.Length; yy++)
                        {
                            int nIndexOfPrevClipPoint = ((yy - 1) + arrClipPoints.Length) % arrClipPoints.Length;
                            int nIndexOfClipPoint = yy;
                            int nIndexOfNextClipPoint = ((yy + 1)) % arrClipPoints.Length;

                            PointF ptSubjectPrevPoint = arrClipPoints[nIndexOfPrevClipPoint];
                            PointF ptSubjectPoint = arrClipPoints[nIndexOfClipPoint];
                            PointF ptSubjectNextPoint = arrClipPoints[nIndexOfNextClipPoint];


                            PointF ptPointDiff = PointF.Empty;

                            // At a shared corner, the push direction is the normalised sum of the
                            // vectors to the two neighbouring corners, which bisects the corner
                            // angle. If those neighbours are exactly opposite, the sum is zero and
                            // the division yields NaN.
                            if (ArePointsEqual(ptPoint, ptSubjectPoint))
                            {
                                //Point is a corner point of clip polygon.
                                ptPointDiff = CalculateNormalVectorFromPointToPoints(ptSubjectPoint, ptSubjectPrevPoint, ptSubjectNextPoint, 0.1f);
                            }
                            else if (IsPointOnSegment(ptSubjectPoint, ptSubjectNextPoint, ptPoint, 2))
                            {
                                //Point is on an edge of clip polygon.
                                ptPointDiff = CalculateOutcomingNormalVector(ptSubjectPoint, ptSubjectNextPoint, (i_eClippingType != EClippingType.eSubtract), 0.1f);
                            }

                            // PointF.Empty is (0,0), so a zero push is treated as "not on the
                            // boundary". After moving a point, the loop breaks and rescans from
                            // that polygon's first point.
                            if (ptPointDiff != PointF.Empty)
                            {
                                PointF ptNewPoint = new PointF(ptPoint.X + ptPointDiff.X, ptPoint.Y + ptPointDiff.Y);

                                arrSubjectPoints[ii] = ptNewPoint;

                                bStageNodesPosition = true;
                                bOptimizeStage1 = true;
                                break;
                            }                            
                        }
                    }
                }

                bool bOptimizeStage2 = true;

                while (bOptimizeStage2)
                {
                    bOptimizeStage2 = false;

                    //optimize clip polygon points to be on the outer boundaries of subject polygon.
                    for (int ii = 0; ii < arrClipPoints.Length; ii++)
                    {
                        PointF ptPoint = arrClipPoints[ii];

                        //check if point is on boundary of subject polygon.
                        for (int yy = 0; yy < arrSubjectPoints.Length; yy++)
                        {
                            int nIndexOfPrevSubjectPoint = ((yy - 1) + arrSubjectPoints.Length) % arrSubjectPoints.Length;
                            int nIndexOfSubjectPoint = yy;
                            int nIndexOfNextSubjectPoint = ((yy + 1)) % arrSubjectPoints.Length;

                            PointF ptSubjectPrevPoint = arrSubjectPoints[nIndexOfPrevSubjectPoint];
                            PointF ptSubjectPoint = arrSubjectPoints[nIndexOfSubjectPoint];
                            PointF ptSubjectNextPoint = arrSubjectPoints[nIndexOfNextSubjectPoint];

                            PointF ptPointDiff = PointF.Empty;

                            if (ArePointsEqual(ptPoint, ptSubjectPoint))
                            {
                                //Point is a corner point of subject polygon.
                                ptPointDiff = CalculateNormalVectorFromPointToPoints(ptSubjectPoint, ptSubjectPrevPoint, ptSubjectNextPoint, 0.1f);
                            }
                            else if (IsPointOnSegment(ptSubjectPoint, ptSubjectNextPoint, ptPoint, 2))
                            {
                                //Point is on an edge of subject polygon.
                                ptPointDiff = CalculateOutcomingNormalVector(ptSubjectPoint, ptSubjectNextPoint, true, 0.1f);
                            }

                            if (ptPointDiff != PointF.Empty)
                            {
                                // Clip points are moved by the negated push, while subject points
                                // above are moved by the push itself. This sends the two polygons'
                                // touching vertices in opposite directions.
                                PointF ptNewPoint = new PointF(ptPoint.X - ptPointDiff.X, ptPoint.Y - ptPointDiff.Y);

                                arrClipPoints[ii] = ptNewPoint;

                                bStageNodesPosition = true;
                                bOptimizeStage2 = true;
                                break;
                            }
                        }
                    }
                }
            }




            List<PolyNode> lstSubjectPolyPoly = new List<PolyNode>();
            List<PolyNode> lstClipPolyPoly = new List<PolyNode>();

            // This table holds every accepted intersection point. Lookups compare with
            // ArePointsEqual (within 0.01), not key equality, so two crossings closer than that
            // collapse into one shared node.
            Dictionary<PointF, PolyNode> dicClipSubjectNodesPoints = new Dictionary<PointF, PolyNode>(32);

            int nSubjectPolyPolyOffset = 0;

            for (int ii = 0; ii < arrSubjectPoints.Length; ii++)
            {
                int nIndexOfCurrentSubjectPolyPoint = ii;
                int nIndexOfNextSubjectPolyPoint = ((ii + 1)) % arrSubjectPoints.Length;

                PointF ptSubjectCurrentPolyPoint = arrSubjectPoints[nIndexOfCurrentSubjectPolyPoint];
                PointF ptSubjectNextPolyPoint = arrSubjectPoints[nIndexOfNextSubjectPolyPoint];

                PointF ptSubjectPolyDiff = new PointF(ptSubjectNextPolyPoint.X - ptSubjectCurrentPolyPoint.X, ptSubjectNextPolyPoint.Y - ptSubjectCurrentPolyPoint.Y);
                double dSubjectPolyDiffSize = Math.Pow(ptSubjectPolyDiff.X, 2) + Math.Pow(ptSubjectPolyDiff.Y, 2);

                PolyNode poly1Point = new PolyNode("S" + ii.ToString(), ptSubjectCurrentPolyPoint);
                                
                lstSubjectPolyPoly.Add(poly1Point);



                SortedDictionary<float, PolyNode> dicMiddleSubjectPoints = new SortedDictionary<float, PolyNode>();

                for (int jj = 0; jj < arrClipPoints.Length; jj++)
                {
                    int nIndexOfCurrentClipPolyPoint = jj;
                    int nIndexOfNextClipPolyPoint = ((jj + 1)) % arrClipPoints.Length;

                    PointF ptClipCurrentPolyPoint = arrClipPoints[nIndexOfCurrentClipPolyPoint];
                    PointF ptClipNextPolyPoint = arrClipPoints[nIndexOfNextClipPolyPoint];

                    PointF ptClipPolyDiff = new PointF(ptClipNextPolyPoint.X - ptClipCurrentPolyPoint.X, ptClipNextPolyPoint.Y - ptClipCurrentPolyPoint.Y);
                    double dClipPolyDiffSize = Math.Pow(ptClipPolyDiff.X, 2) + Math.Pow(ptClipPolyDiff.Y, 2);

                    //calculate intersection - there is no need to calculate distance to avoid accurasy precission problem.
                    PointF ptIntersection;

                    if (LinesIntersection(ptClipCurrentPolyPoint, ptClipNextPolyPoint, ptSubjectCurrentPolyPoint, ptSubjectNextPolyPoint, true, out ptIntersection))
                    {
                        bool bPointExists = false;
                        //The dictionary keys are of type PointF.
                        // If the key has same value as the collection this will be a duplicate result.
                        foreach (KeyValuePair<PointF, PolyNode> kvp in dicClipSubjectNodesPoints)
                        {
                            PointF ptCurrent = kvp.Key;

                            if (ArePointsEqual(ptIntersection, ptCurrent))
                            {
                                bPointExists = true;
                                break;
                            }
                        }

                        if (!bPointExists)
                        {
                            PolyNode intersectionPoint;

                            //determine if intersection point is outside or inside.
                            if ((ptSubjectPolyDiff.X * ptClipPolyDiff.Y - ptSubjectPolyDiff.Y * ptClipPolyDiff.X) >= 0)
                            {
                                //inside.
                                intersectionPoint = new PolyNode("S", ptIntersection, PolyNode.enum_PolyNodeType.eInPoly);
                            }
                            else
                            {
                                //outside.
                                intersectionPoint = new PolyNode("S", ptIntersection, PolyNode.enum_PolyNodeType.eOutPoly);
                            }
                            intersectionPoint.IndIsIntersectionPoint = true;

                            // The squared distance from the edge start is used as the sort key, so
                            // intersections are inserted along the edge in travel order. Two
                            // intersections at exactly the same distance on one edge would throw
                            // on Add.
                            float fSpread = (float)(Math.Pow(ptIntersection.X - ptSubjectCurrentPolyPoint.X, 2) + Math.Pow(ptIntersection.Y - ptSubjectCurrentPolyPoint.Y, 2));

                            dicMiddleSubjectPoints.Add(fSpread, intersectionPoint);
                            dicClipSubjectNodesPoints.Add(ptIntersection, intersectionPoint);
                        }
                    }
                }

                foreach (PolyNode intersectionPoint in dicMiddleSubjectPoints.Values)
                {
                    // StrIndex here is "S" plus a running count across all subject edges, for
                    // example S0, S1 and so on.
                    intersectionPoint.StrIndex += nSubjectPolyPolyOffset;
                    lstSubjectPolyPoly.Add(intersectionPoint);

                    nSubjectPolyPolyOffset++;
                }
            }


            for (int ii = 0; ii < arrClipPoints.Length; ii++)
            {
                int nIndexOfCurrentClipPolyPoint = ii;
                int nIndexOfNextClipPolyPoint = ((ii + 1)) % arrClipPoints.Length;

                PointF ptClipCurrentPolyPoint = arrClipPoints[nIndexOfCurrentClipPolyPoint];
                PointF ptClipNextPolyPoint = arrClipPoints[nIndexOfNextClipPolyPoint];

                PointF ptClipPolyDiff = new PointF(ptClipNextPolyPoint.X - ptClipCurrentPolyPoint.X, ptClipNextPolyPoint.Y - ptClipCurrentPolyPoint.Y);
                double dClipPolyDiffSize = Math.Pow(ptClipPolyDiff.X, 2) + Math.Pow(ptClipPolyDiff.Y, 2);

                PolyNode poly2Point = new PolyNode("C" + ii.ToString(), ptClipCurrentPolyPoint);

                lstClipPolyPoly.Add(poly2Point);

                SortedDictionary<float, PolyNode> dicMiddleSubjectPoints = new SortedDictionary<float, PolyNode>();

                for (int jj = 0; jj < arrSubjectPoints.Length; jj++)
                {
                    int nIndexOfCurrentSubjectPolyPoint = jj;
                    int nIndexOfNextSubjectPolyPoint = ((jj + 1)) % arrSubjectPoints.Length;

                    PointF ptSubjectCurrentPolyPoint = arrSubjectPoints[nIndexOfCurrentSubjectPolyPoint];
                    PointF ptSubjectNextPolyPoint = arrSubjectPoints[nIndexOfNextSubjectPolyPoint];

                    PointF ptSubjectPolyDiff = new PointF(ptSubjectNextPolyPoint.X - ptSubjectCurrentPolyPoint.X, ptSubjectNextPolyPoint.Y - ptSubjectCurrentPolyPoint.Y);
                    double dSubjectPolyDiffSize = Math.Pow(ptSubjectPolyDiff.X, 2) + Math.Pow(ptSubjectPolyDiff.Y, 2);

                    //calculate intersection - there is no need to calculate distance to avoid accurasy precission problem.
                    PointF ptIntersection;

                    if (LinesIntersection(ptClipCurrentPolyPoint, ptClipNextPolyPoint, ptSubjectCurrentPolyPoint, ptSubjectNextPolyPoint, true, out ptIntersection))
                    {
                        bool bPointExists = false;
                        PolyNode intersectionPoint = null;
                        //The dictionary keys are of type PointF.
                        // If the key has same value as the collection this will be a duplicate result.
                        foreach (KeyValuePair<PointF, PolyNode> kvp in dicClipSubjectNodesPoints)
                        {
                            PointF ptCurrent = kvp.Key;

                            if (ArePointsEqual(ptIntersection, ptCurrent))
                            {
                                bPointExists = true;
                                intersectionPoint = kvp.Value;
                                break;
                            }
                        }

                        // The clip ring reuses the same node objects as the subject ring. That
                        // sharing is what lets a trace switch rings at an intersection.
                        // Intersections not found in the subject pass are skipped, and
                        // IsUsedInClipPoly stops a node from being inserted twice.
                        if (bPointExists && !intersectionPoint.IsUsedInClipPoly)
                        {
                            intersectionPoint.IsUsedInClipPoly = true;

                            float fSpread = (float)(Math.Pow(ptIntersection.X - ptClipCurrentPolyPoint.X, 2) + Math.Pow(ptIntersection.Y - ptClipCurrentPolyPoint.Y, 2));

                            dicMiddleSubjectPoints.Add(fSpread, intersectionPoint);
                        }
                    }
                }

                foreach (PolyNode intersectionPoint in dicMiddleSubjectPoints.Values)
                {
                    lstClipPolyPoly.Add(intersectionPoint);
                }
            }

            for (int ii = 0; ii < lstSubjectPolyPoly.Count; ii++)
            {
                int nIndexOfCurrent = ii;
                int nIndexOfNext = ((ii + 1)) % lstSubjectPolyPoly.Count;

                PolyNode currentPolyPoint = lstSubjectPolyPoly[nIndexOfCurrent];
                PolyNode nextPolyPoint = lstSubjectPolyPoly[nIndexOfNext];                

                currentPolyPoint.NextPoly = nextPolyPoint;
            }


            for (int ii = 0; ii < lstClipPolyPoly.Count; ii++)
            {
                int nIndexOfCurrent = ii;
                int nIndexOfNext = ((ii + 1)) % lstClipPolyPoly.Count;

                PolyNode currentPolyPoint = lstClipPolyPoly[nIndexOfCurrent];
                PolyNode nextPolyPoint = lstClipPolyPoly[nIndexOfNext];

                currentPolyPoint.NextClip = nextPolyPoint;
            }

            // Polygons that do not cross lie apart or one inside the other, which the first point
            // of each tells: the result is then made of the whole polygons. A clip inside the
            // subject would be a hole, which a list of outlines cannot hold, so subtraction keeps
            // the subject whole.
            if (dicClipSubjectNodesPoints.Count == 0 && arrSubjectPoints.Length >= 3 && arrClipPoints.Length >= 3)
            {
                List<PointF[]> lstWholePoints = new List<PointF[]>();
                using (GraphicsPath oSubjectPath = new GraphicsPath(), oClipPath = new GraphicsPath())
                {
                    oSubjectPath.AddPolygon(arrSubjectPoints);
                    oClipPath.AddPolygon(arrClipPoints);
                    bool bSubjectInClip = oClipPath.IsVisible(arrSubjectPoints[0]);
                    bool bClipInSubject = oSubjectPath.IsVisible(arrClipPoints[0]);

                    if (i_eClippingType == EClippingType.eIntersection)
                    {
                        if (bSubjectInClip || bClipInSubject)
                            lstWholePoints.Add(GetValidPointsArray(bSubjectInClip ? i_arrSubjectPoints : i_arrClipPoints));
                    }
                    else
                    {
                        if (!bSubjectInClip)
                            lstWholePoints.Add(GetValidPointsArray(i_arrSubjectPoints));
                        if (i_eClippingType == EClippingType.eUnion && !bClipInSubject)
                            lstWholePoints.Add(GetValidPointsArray(i_arrClipPoints));
                    }
                }
                return lstWholePoints;
            }

            // Only intersection nodes carry a Type. Plain vertices keep eNone, so traces always
            // start at an intersection of the chosen entry kind.
            List<PolyNode> unVisitEntryQueue = new List<PolyNode>();

            for (int ii = 0; ii < lstSubjectPolyPoly.Count; ii++)
            {
                if (lstSubjectPolyPoly[ii].Type == enumOutSubjectNodeType)
                    unVisitEntryQueue.Add(lstSubjectPolyPoly[ii]);
            }

            int offset = 0;

            List<PointF[]> lstOutPoints = new List<PointF[]>();

            // Each pass traces one output polygon starting from the first unvisited entry node.
            // The offset counter is shared across all passes, so the whole trace gets at most 1000
            // steps before it is restarted one recursion level deeper.
            while (unVisitEntryQueue.Count > 0)
            {
                if (++offset > 1000)
                {
                    // The retry works on the already-nudged local arrays, not the caller's input.
                    // Each level therefore runs the boundary-nudging stage again, starting from
                    // the previous level's positions.
                    return ClipPolygon(i_eClippingType, arrSubjectPoints, arrClipPoints, i_nRecursionLevel + 1);
                }

                List<PolyNode> lstTmpOutPoints = new List<PolyNode>();

                //Start the algorithm from an unvisited outer  entry point of the subject polygon.
                PolyNode firstPoint1 = unVisitEntryQueue[0];
                firstPoint1.IsInFirstVisited = true;
                lstTmpOutPoints.Add(firstPoint1);

                //Enter the DTCP stage at that point and continue until back at the starting point.
                PolyNode.InSubjectPolygon = true;

                PolyNode firstFollowingPoint1 = firstPoint1.GetNextPolyPointAccordingToState();

                if (firstFollowingPoint1 == null)
                {
                    return ClipPolygon(i_eClippingType, arrSubjectPoints, arrClipPoints, i_nRecursionLevel + 1);
                }

                // The loop ends when the trace comes back to a node at the same coordinates as the
                // start. This uses exact PointF equality, not the epsilon comparison.
                while (firstFollowingPoint1.Point != firstPoint1.Point)
                {
                    if (++offset > 1000)
                    {
                        return ClipPolygon(i_eClippingType, arrSubjectPoints, arrClipPoints, i_nRecursionLevel + 1);
                    }

                    lstTmpOutPoints.Add(firstFollowingPoint1);
                    //Check to see if you are tracing an inner polygon, an inner entry point, or an inner exit point
                    //to decide if you should stay on the same polygon or to leave the polygon you are currently tracing.

                    if (firstFollowingPoint1.Type == enumOutClipNodeType)
                    {
                        PolyNode.InSubjectPolygon = false;
                    }
                    else if (firstFollowingPoint1.Type == enumOutSubjectNodeType)
                    {
                        firstFollowingPoint1.IsInFirstVisited = true;
                        PolyNode.InSubjectPolygon = true;
                    }

                    firstFollowingPoint1 = firstFollowingPoint1.GetNextPolyPointAccordingToState();

                    if (firstFollowingPoint1 == null)
                    {
                        return ClipPolygon(i_eClippingType, arrSubjectPoints, arrClipPoints, i_nRecursionLevel + 1);
                    }
                }

                if (lstTmpOutPoints.Count >= 3)
                {
                    PointF[] arrTmpPoints = new PointF[lstTmpOutPoints.Count];

                    for (int ii = 0; ii < lstTmpOutPoints.Count; ii++)
                    {
                        PointF ptPoint = lstTmpOutPoints[ii].Point;
                        arrTmpPoints[ii] = ptPoint;
                    }

                    //fix points sanity.
                    arrTmpPoints = GetValidPointsArray(arrTmpPoints);

                    if (arrTmpPoints.Length >= 3)
                    {
                        // The output is rotated so it starts at the point nearest (0,0). This
                        // makes the starting point of the result independent of where the trace
                        // began.
                        arrTmpPoints = RelooseOriginPointOfPolygon(arrTmpPoints);

                        lstOutPoints.Add(arrTmpPoints);
                    }
                }

                List<PolyNode> unVisitEntryTmp = new List<PolyNode>();

                foreach (PolyNode unvisitPoint in unVisitEntryQueue)
                {
                    if (!unvisitPoint.IsInFirstVisited)
                    {
                        unVisitEntryTmp.Add(unvisitPoint);
                    }
                }

                unVisitEntryQueue = unVisitEntryTmp;
            }

            return lstOutPoints;
        }

        /// <summary>
        /// Tells how a shape lies against a polygon, from the polygons alone: under Mono a Region
        /// of a room-size path is more than libgdiplus builds (a bitmap of at most 256 KB, one bit
        /// a unit). Outlines that do not cross lie apart, or the smaller inside the larger.
        /// ClipPolygon moves points that touch the other outline by 0.1 unit, so a shared part
        /// within 0.1 unit along a bounding box of nothing or of the whole counts as such.
        /// </summary>
        /// <param name="i_arrShape">Shape points.</param>
        /// <param name="i_pathShape">Path of the shape points.</param>
        /// <param name="i_arrPolygon">Polygon points.</param>
        /// <param name="i_pathPolygon">Path of the polygon points.</param>
        /// <returns>0 they lie apart, 1 the polygon covers the shape, 2 the polygon lies inside
        /// the shape, 3 they overlap in part.</returns>
        public static int GetOverlap( PointF[] i_arrShape, GraphicsPath i_pathShape,
                                       PointF[] i_arrPolygon, GraphicsPath i_pathPolygon )
        {
            List<PointF[]> liCommon = MathUtils.ClipPolygon( MathUtils.EClippingType.eIntersection,
                                                             i_arrShape, i_arrPolygon, 0 );
            if( liCommon == null )
                return 3;

            float fShapeArea = MathUtils.GetPolygonArea( i_arrShape, true );
            float fPolygonArea = MathUtils.GetPolygonArea( i_arrPolygon, true );
            if( liCommon.Count == 0 )
                return ( ( fShapeArea <= fPolygonArea ) && i_pathPolygon.IsVisible( MathUtils.GetMedianPoint( i_arrShape ) ) ) ? 1
                       : ( i_pathShape.IsVisible( MathUtils.GetMedianPoint( i_arrPolygon ) ) ? 2 : 0 );

            float fCommonArea = liCommon.Sum( arrPoints => MathUtils.GetPolygonArea( arrPoints, true ) );
            RectangleF rcShape = MathUtils.GetBoundingBox( i_arrShape ), rcPolygon = MathUtils.GetBoundingBox( i_arrPolygon );
            float fShapeTolerance = 0.2f * ( rcShape.Width + rcShape.Height );
            float fPolygonTolerance = 0.2f * ( rcPolygon.Width + rcPolygon.Height );
            if( fCommonArea <= Math.Min( fShapeTolerance, fPolygonTolerance ) )
                return 0;

            if( fShapeArea - fCommonArea <= fShapeTolerance )
                return 1;

            return ( fPolygonArea - fCommonArea <= fPolygonTolerance ) ? 2 : 3;
        } //GetOverlap

        /// <summary>
        /// Trims polygon points from specified side a specified size, on their bounding box points.
        /// </summary>
        /// <param name="i_arrPoints"></param>
        /// <param name="i_eSide"></param>
        /// <param name="i_fSize"></param>
        /// <param name="i_bRemove"></param>
        /// <returns>List of PointF arrays, each PointF array describes closed polygon.</returns>
        public static List<PointF[]> TrimPolygon(PointF[] i_arrPoints, ETrimmingSide i_eSide, float i_fSize, bool i_bRemove)
        {
            // Returns null when the strip is as large as or larger than the shape in the trimmed
            // direction.
            RectangleF rcBoundingBox = MathUtils.GetBoundingBox(i_arrPoints);   

            if ((i_eSide == ETrimmingSide.eTop || i_eSide == ETrimmingSide.eBottom) && i_fSize >= rcBoundingBox.Height
                || (i_eSide == ETrimmingSide.eLeft || i_eSide == ETrimmingSide.eRight) && i_fSize >= rcBoundingBox.Width)
            {
                return null;
            }

            RectangleF rcClipRect;
            switch (i_eSide)
            {
                case ETrimmingSide.eTop:
                    // The clip rectangle extends 10 units past the bounding box on the untouched
                    // sides. This keeps its edges from lying on the shape's outline. For example,
                    // with a box of (0,0,100,50) and eTop with size 5, it becomes (-10,5,120,55).
                    rcClipRect = new RectangleF(rcBoundingBox.X - 10,
                                                       rcBoundingBox.Y + i_fSize,
                                                       rcBoundingBox.Width + 20,
                                                       rcBoundingBox.Height - i_fSize + 10);
                    break;

                case ETrimmingSide.eBottom:
                    rcClipRect = new RectangleF(rcBoundingBox.X - 10,
                                                       rcBoundingBox.Y - 10,
                                                       rcBoundingBox.Width + 20,
                                                       rcBoundingBox.Height - i_fSize + 10);
                    break;

                case ETrimmingSide.eLeft:
                    rcClipRect = new RectangleF(rcBoundingBox.X + i_fSize,
                                                      rcBoundingBox.Y - 10,
                                                      rcBoundingBox.Width - i_fSize + 10,
                                                      rcBoundingBox.Height + 20);
                    break;

                case ETrimmingSide.eRight:
                    rcClipRect = new RectangleF(rcBoundingBox.X - 10,
                                                       rcBoundingBox.Y - 10,
                                                       rcBoundingBox.Width - i_fSize + 10,
                                                       rcBoundingBox.Height + 20);
                    break;

                default:
                    return null;
            }

            PointF[] arrClipRectPoints = new PointF[]{
                                            new PointF(rcClipRect.Left, rcClipRect.Top),
                                            new PointF(rcClipRect.Right, rcClipRect.Top),
                                            new PointF(rcClipRect.Right, rcClipRect.Bottom),
                                            new PointF(rcClipRect.Left, rcClipRect.Bottom)
                                                                     };

            // i_bRemove selects intersection, which keeps the part inside the clip rectangle.
            // Otherwise it selects subtraction, which keeps the part outside it.
            List<PointF[]> res = MathUtils.ClipPolygon(i_bRemove ? EClippingType.eIntersection : EClippingType.eSubtract, i_arrPoints, arrClipRectPoints, 0);

            return res;
        }

        /// <summary>
        /// Returns absolute area of polygon (only when i_bAbsoluteValue
        /// is true), based on points.
        /// </summary>
        /// <param name="i_arrPoints">Points array.</param>
        /// <param name="i_bAbsoluteValue">Return absolute value or not.</param>
        /// <returns>Polygon area.</returns>
        public static float GetPolygonArea(PointF[] i_arrPoints, bool i_bAbsoluteValue)
        {
            float fPolygonArea = 0;

            for (int ii = 0; ii < i_arrPoints.Length; ii++)
            {
                int nIndexOfCurrentPoint = ii;

                int nIndexOfNextPoint = ((ii + 1)) % i_arrPoints.Length;

                PointF ptCurrentPoint = i_arrPoints[nIndexOfCurrentPoint];
                PointF ptNextPoint = i_arrPoints[nIndexOfNextPoint];

                // This is the shoelace formula. The sign depends on winding, so take the absolute
                // value for size. For example, the square (0,0), (2,0), (2,2), (0,2) gives 4.
                fPolygonArea += ((ptCurrentPoint.X * ptNextPoint.Y) - (ptNextPoint.X * ptCurrentPoint.Y)) / 2;
            }
            if (i_bAbsoluteValue)
            {
                return Math.Abs(fPolygonArea);
            }
            else
            {
                return fPolygonArea;
            }
        }
        
        /// <summary>
        /// Gets the Euclidean length of a given segment. 
        /// </summary>
        /// <param name="i_ptPoint1">First point -point on a segment.</param>
        /// <param name="i_ptPoint2">Second point - point on a segment.</param>
        /// <param name="i_bPowLength">Wether to return the Length or the Length squared.</param>
        /// <returns>The length of the given segment or it's square if i_bPowLength is true.</returns>
        public static float GetSegmentLength(PointF i_ptPoint1, PointF i_ptPoint2, bool i_bPowLength)
        {
            PointF ptCalculate = new PointF(i_ptPoint2.X - i_ptPoint1.X, i_ptPoint2.Y - i_ptPoint1.Y);

            float fLengthPowed = (float)(Math.Pow(ptCalculate.X, 2) + Math.Pow(ptCalculate.Y, 2));

            if (i_bPowLength)
            {
                return fLengthPowed;
            }
            else
            {
                return (float)Math.Sqrt(fLengthPowed);
            }
        }

        /// <summary>
        /// Gets if two points are equal according to a very small epsilon.
        /// </summary>
        /// <param name="i_ptPoint1">First point.</param>
        /// <param name="i_ptPoint2">Second point.</param>
        /// <returns>True if points are equal.</returns>
        public static bool ArePointsEqual(PointF i_ptPoint1, PointF i_ptPoint2)
        {
            float fDifXPoints = Math.Abs(i_ptPoint1.X - i_ptPoint2.X);
            float fDifYPoints = Math.Abs(i_ptPoint1.Y - i_ptPoint2.Y);

            if (fDifXPoints < 0.01f && fDifYPoints < 0.01f)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Checks if two sizes are equal according to a very small epsilon.
        /// </summary>
        /// <param name="i_szSize1">First size.</param>
        /// <param name="i_szSize2">Second size.</param>
        /// <returns>True if sizes are equal.</returns>
        public static bool AreSizesEqual(SizeF i_szSize1, SizeF i_szSize2)
        {
            float fDifXPoints = Math.Abs(i_szSize1.Width - i_szSize2.Width);
            float fDifYPoints = Math.Abs(i_szSize1.Height - i_szSize2.Height);

            if (fDifXPoints < 0.01f && fDifYPoints < 0.01f)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Checks if two values are equal according to a very small epsilon.
        /// </summary>
        /// <param name="i_fValue1">First value.</param>
        /// <param name="i_fValue2">Second value.</param>
        /// <returns>True if values are equal.</returns>
        public static bool AreValuesEqual(float i_fValue1, float i_fValue2)
        {
            if (Math.Abs(i_fValue1 - i_fValue2) < 0.01f)
            {
                return true;
            }

            return false;
        }
       
        /// <summary>
        /// Checks if the three given points are collinear.
        /// </summary>
        /// <param name="i_ptPointA">First point.</param>
        /// <param name="i_ptPointB">Second point.</param>
        /// <param name="i_ptPointC">Third point.</param>
        /// <param name="i_fCollinearPrecision">Level of collinear precision.</param>
        /// <returns>True if the given points are collinear, otherwise -false.</returns>
        public static bool ArePointsCollinear(PointF i_ptPointA, PointF i_ptPointB, PointF i_ptPointC, float i_fCollinearPrecision)
        {
            // This is twice the area of triangle ABC, so a tolerance of 2 allows an area of 1. For
            // example, (0,0), (10,0) and (5,0.2) give 2, which counts as collinear.
            float fNodeTriangleArea = Math.Abs(i_ptPointA.X * i_ptPointB.Y + i_ptPointB.X * i_ptPointC.Y + i_ptPointC.X * i_ptPointA.Y
                                    - i_ptPointB.X * i_ptPointA.Y - i_ptPointA.X * i_ptPointC.Y - i_ptPointC.X * i_ptPointB.Y);

            if (fNodeTriangleArea <= i_fCollinearPrecision)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Checks if a point is on a segment, according to the given point and segment.
        /// </summary>
        /// <param name="i_ptSegmentBegin">Segment first point.</param>
        /// <param name="i_ptSegmentEnd">Segment second point.</param>
        /// <param name="i_ptPoint">Point to check.</param>
        /// <param name="i_fCollinearPrecision">Level of collinear precision.</param>
        /// <returns>True if the given point is on the given segment.</returns>
        public static bool IsPointOnSegment(PointF i_ptSegmentBegin, PointF i_ptSegmentEnd, PointF i_ptPoint, float i_fCollinearPrecision)
        {
            if (!ArePointsCollinear(i_ptSegmentBegin, i_ptPoint, i_ptSegmentEnd, i_fCollinearPrecision))
                return false;

            float fOriginSKosizeLength = GetSegmentLength(i_ptSegmentBegin, i_ptSegmentEnd, true);
            float fOriginAKosizeLength = GetSegmentLength(i_ptSegmentBegin, i_ptPoint, true);
            float fOriginBKosizeLength = GetSegmentLength(i_ptSegmentEnd,   i_ptPoint, true);

            // Once collinear, the point lies between the ends if it is no farther from either end
            // than the segment is long.
            if (fOriginAKosizeLength <= fOriginSKosizeLength && fOriginBKosizeLength <= fOriginSKosizeLength)
            {
                return true;
            }

            return false;
        }
        
        
        /// <summary>
        /// Checkes if a given point in inside a triangle.
        /// </summary>
        /// <param name="i_ptTrA">First triangle point.</param>
        /// <param name="i_ptTrB">Second triangle point.</param>
        /// <param name="i_ptTrC">Third triangle point.</param>
        /// <param name="i_ptPointToCheck">Point to check.</param>
        /// <param name="i_fCollinearPrecision">Level of collinear precision.</param>
        /// <returns>True if the point is inside the given triangle.</returns>
        public static bool IsPointInsideTriangle(PointF i_ptTrA, PointF i_ptTrB, PointF i_ptTrC, PointF i_ptPointToCheck, float i_fCollinearPrecision)
        {
            if (IsPointOnSegment(i_ptTrA, i_ptTrB, i_ptPointToCheck, i_fCollinearPrecision))
                return true;

            if (IsPointOnSegment(i_ptTrB, i_ptTrC, i_ptPointToCheck, i_fCollinearPrecision))
                return true;

            if (IsPointOnSegment(i_ptTrC, i_ptTrA, i_ptPointToCheck, i_fCollinearPrecision))
                return true;

            PointF[] arrPointAB = new PointF[] { i_ptTrA, i_ptTrB, i_ptPointToCheck };
            PointF[] arrPointBC = new PointF[] { i_ptTrB, i_ptTrC, i_ptPointToCheck };
            PointF[] arrPointCA = new PointF[] { i_ptTrC, i_ptTrA, i_ptPointToCheck };

            float fABArea = GetPolygonArea(arrPointAB, false);
            float fBCArea = GetPolygonArea(arrPointBC, false);
            float fCAArea = GetPolygonArea(arrPointCA, false);

            bool bResult = false;

            // The point is inside when all three sub-triangle signed areas share a sign. Points on
            // an edge are caught by the earlier tests.
            if (fABArea > 0)
            {
                if (fBCArea > 0 && fCAArea > 0)
                {
                    bResult = true;
                }
            }
            else if (fABArea < 0 && fBCArea < 0 && fCAArea < 0)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Calculates the shortest distance between a segment and a point - perpendicular to the segment.
        /// </summary>
        /// <param name="i_ptSegmentBegin"></param>
        /// <param name="i_ptSegmentEnd"></param>
        /// <param name="i_ptPoint"></param>
        /// <returns></returns>
        public static float GetPointDistanceFromSegment(PointF i_ptSegmentBegin, PointF i_ptSegmentEnd, PointF i_ptPoint)
        {
            PointF vtAB = new PointF(i_ptSegmentEnd.X - i_ptSegmentBegin.X, i_ptSegmentEnd.Y - i_ptSegmentBegin.Y);
            PointF vtAC = new PointF(i_ptPoint.X - i_ptSegmentBegin.X, i_ptPoint.Y - i_ptSegmentBegin.Y);
            PointF vtBC = new PointF(i_ptPoint.X - i_ptSegmentEnd.X, i_ptPoint.Y - i_ptSegmentEnd.Y);

            float al = (float)Math.Sqrt(Math.Pow(vtAB.X, 2) + Math.Pow(vtAB.Y, 2));

            if (al == 0)
                return float.NaN;

            float bl = (float)Math.Sqrt(Math.Pow(vtAC.X, 2) + Math.Pow(vtAC.Y, 2));
            float cl = (float)Math.Sqrt(Math.Pow(vtBC.X, 2) + Math.Pow(vtBC.Y, 2));
            float pr = (al + bl + cl) / 2;
            // Heron's formula gives the triangle area, and twice the area divided by the base
            // gives the height. The result is the distance to the infinite line, not clamped to
            // the segment.
            float dist = ((float)Math.Sqrt(pr * (pr - al) * (pr - bl) * (pr - cl)) * 2) / al;

            return dist;
        }

        /// <summary>
        /// Constructs a unit vector (of size one) using the given vector.
        /// </summary>
        /// <param name="i_vtVectorToNormalize">The vector to normalize.</param>
        /// <returns>A unit vector (of size one).</returns>
        public static PointF NormalizeVector(PointF i_vtVectorToNormalize)
        {
            float fVectorSize = (float)Math.Sqrt(Math.Pow(i_vtVectorToNormalize.X, 2) + Math.Pow(i_vtVectorToNormalize.Y, 2));

            // A zero vector is returned unchanged rather than divided by zero.
            if (fVectorSize == 0)
            {
                fVectorSize = 1;
            }

            return new PointF(i_vtVectorToNormalize.X / fVectorSize, i_vtVectorToNormalize.Y / fVectorSize);
        }

        /// <summary>
        /// Gets the radian value of a given degree value.
        /// </summary>
        /// <param name="i_fDegree">Given degree value.</param>
        /// <returns>The radian value of the given degree value.</returns>
        public static float DegreeToRadian(float i_fDegree)
        {
            float fRadian = (float)(i_fDegree * Math.PI / 180.0);

            return fRadian;
        }

        /// <summary>
        /// Gets the degree value of a given radian value.
        /// </summary>
        /// <param name="i_fRadian">Given radian value.</param>
        /// <returns>The degree value of the given radian value.</returns>
        public static float RadianToDegree(float i_fRadian)
        {
            float fDegree = (float)(i_fRadian * 180.0F / Math.PI);

            return fDegree;
        }

        /// <summary>
        /// Returns the Sin of the given degree value (not the Sin of the radian value). 
        /// </summary>
        /// <param name="i_fDegree">Given degree value.</param>
        /// <returns>The Sin of the given degree value.</returns>
        public static float Sin(float i_fDegree)
        {
            float fRadian = DegreeToRadian(i_fDegree);

            return (float)Math.Sin(fRadian);
        }

        /// <summary>
        /// Returns the Cos of the given degree value (not thhe Cos of the radian value).
        /// </summary>
        /// <param name="i_fDegree">Given degree value.</param>
        /// <returns>The Cos of the given degree value.</returns>
        public static float Cos(float i_fDegree)
        {
            float fRadian = DegreeToRadian(i_fDegree);

            return (float)Math.Cos(fRadian);
        }

        /// <summary>
        /// Checkes if a given set of points create a full rectangle.
        /// </summary>
        /// <param name="i_arrPolygonPoints">The given set of points.</param>
        /// <param name="i_fFullWidth">The width of the full rectangle.</param>
        /// <param name="i_fFullHeight">The height of the full rectangle.</param>
        /// <returns>Trus if the given set of points createsa a full rectangle.</returns>
        public static bool IsFullRectangle(PointF[] i_arrPolygonPoints, float i_fFullWidth, float i_fFullHeight)
        {
            if (i_arrPolygonPoints.Length != 4)
            {
                return false;
            }

            float fRect = i_fFullWidth / 10.0F;

            float fHeight = i_fFullHeight / 10.0F;

            // Both sides are scaled by 1/1,000,000, so the 0.001 tolerance equals 1000 square
            // units. Only a shortfall counts, and a larger polygon still passes.
            float fWholePolySize = fRect / 100.0F * (fHeight / 100.0F);

            float fPolyAreaTemp = GetPolygonArea(i_arrPolygonPoints, true) / (1000.0F * 1000.0F);

            if (fWholePolySize - fPolyAreaTemp > 0.001F)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Private Methods


        /// <summary>
        /// Removes last point of array of points, if first point closes the polygon.
        /// </summary>
        /// <param name="i_arrPoints">Points to modify.</param>
        /// <returns>Valid points.</returns>
        private static PointF[] RemoveLastPointIfFirstEqual(PointF[] i_arrPoints)
        {
            //remove a polygon closing point in the end of the polygon.

            if (i_arrPoints.Length == 0)
                return i_arrPoints;

            int nLastIndexOfArray = i_arrPoints.Length - 1;

            PointF ptFirst = i_arrPoints[0];
            PointF ptLast = i_arrPoints[nLastIndexOfArray];


            if (!ArePointsEqual(ptFirst, ptLast))
            {
                return i_arrPoints;
            }

            //copy from array. (create a new array without the last point).
            PointF[] ptaTemp = new PointF[nLastIndexOfArray];
            
            Array.Copy(i_arrPoints, 0, ptaTemp, 0, nLastIndexOfArray);

            return ptaTemp;
        }

        /// <summary>
        /// Removes points from array of points, which are duplicate.
        /// </summary>
        /// <param name="i_arrPoints">Points to modify.</param>
        /// <returns>Valid points.</returns>
        private static PointF[] RemoveDuplicatePoints(PointF[] i_arrPoints)
        {
            if (i_arrPoints.Length == 0)
                return i_arrPoints;

            List<PointF> lstPoints = new List<PointF>(i_arrPoints.Length);
        
            for (int ii = 0; ii < i_arrPoints.Length; )
            {
                int nIndexOfCurrentPoint = ii;

                PointF ptCurrent = i_arrPoints[nIndexOfCurrentPoint];

                int ii2 = ii + 1;

                for (; ii2 < i_arrPoints.Length; ii2++)
                {
                    int nIndexOfNextPoint = ii2;

                    PointF ptNext = i_arrPoints[nIndexOfNextPoint];

                    if (!ArePointsEqual(ptCurrent, ptNext))
                        break;
                }
                ii = ii2;

                lstPoints.Add(ptCurrent);
            }

            //all points are valid.
            if (lstPoints.Count == i_arrPoints.Length)
                return i_arrPoints;

            PointF[] arrValidPoints = new PointF[lstPoints.Count];
            lstPoints.CopyTo(arrValidPoints);

            return arrValidPoints;
        }

        /// <summary>
        /// Removes collinear points from array of points (according to collinear precision).
        /// </summary>
        /// <param name="i_arrPoints">Points to modify.</param>
        /// <returns>Valid points.</returns>
        private static PointF[] RemoveCollinearPoints(PointF[] i_arrPoints)
        {
            if (i_arrPoints.Length == 0)
                return i_arrPoints;


            List<PointF> lstPoints = new List<PointF>(i_arrPoints.Length);
        
            for (int ii = 0; ii < i_arrPoints.Length; )
            {
                int nIndexOfCurrentPoint = ii;

                PointF ptCurrent = i_arrPoints[nIndexOfCurrentPoint];

                int ii2 = ii + 1;

                for (; ii2 < i_arrPoints.Length; ii2++)
                {
                    int nIndexOfNextPoint1 = ii2 % i_arrPoints.Length;
                    int nIndexOfNextPoint2 = (ii2 + 1) % i_arrPoints.Length;

                    PointF ptNext1 = i_arrPoints[nIndexOfNextPoint1];
                    PointF ptNext2 = i_arrPoints[nIndexOfNextPoint2];


                    // Collinearity uses twice the triangle area with a tolerance of 2. The
                    // tolerance is absolute, so it is looser for short edges than for long ones.
                    if (!ArePointsCollinear(ptCurrent, ptNext1, ptNext2, 2f))
                        break;
                }

                ii = ii2;

                lstPoints.Add(ptCurrent);
            }

            if (lstPoints.Count >= 3)
            {
                PointF ptFirst = lstPoints[0];
                PointF ptSecond = lstPoints[1];

                //check if last point is collinear to first two.
                if (ArePointsCollinear(lstPoints[lstPoints.Count - 1], ptFirst, ptSecond, 2))
                {
                    //remove last point.
                    lstPoints.RemoveAt(lstPoints.Count - 1);
                }
            }


            if (lstPoints.Count == i_arrPoints.Length)
                return i_arrPoints;

            PointF[] arrValidPoints = new PointF[lstPoints.Count];
            lstPoints.CopyTo(arrValidPoints);

            return arrValidPoints;
        }

        /// <summary>
        /// Removes points, which are too close to the previous point.
        /// </summary>
        /// <param name="i_arrPoints">Points to remove.</param>
        /// <returns>Valid points.</returns>
        private static PointF[] RemoveTooCloseToZeroPoints(PointF[] i_arrPoints)
        {
            if (i_arrPoints.Length == 0)
                return i_arrPoints;


            List<PointF> lstPoints = new List<PointF>(i_arrPoints.Length);
        
            for (int ii = 0; ii < i_arrPoints.Length; )
            {
                int nIndexOfCurrentPoint = ii;

                PointF ptCurrent = i_arrPoints[nIndexOfCurrentPoint];

                int ii2 = ii + 1;

                for (; ii2 < i_arrPoints.Length; ii2++)
                {
                    int nIndexOfNextPoint = ii2;

                    PointF ptNext = i_arrPoints[nIndexOfNextPoint];

                    // Points less than 1 unit from the current kept point are skipped. This is
                    // measured from the kept point, not from the previous input point.
                    if (GetSegmentLength(ptCurrent, ptNext, false) >= 1)
                        break;
                }
                ii = ii2;

                lstPoints.Add(ptCurrent);
            }

            if (lstPoints.Count == i_arrPoints.Length)
                return i_arrPoints;

            PointF[] arrValidPoints = new PointF[lstPoints.Count];
            lstPoints.CopyTo(arrValidPoints);

            return arrValidPoints;
        }

        /// <summary>
        /// Places origin point of points array on the point closest to 0;0.
        /// </summary>
        /// <param name="i_arrPoints">Points to modify.</param>
        /// <returns>Valid points.</returns>
        private static PointF[] RelooseOriginPointOfPolygon(PointF[] i_arrPoints)
        {
            if (i_arrPoints.Length == 0)
                return i_arrPoints;

            int nOffsetStart = 0;
            float fSpread = float.MaxValue;

            for (int ii = 0; ii < i_arrPoints.Length; ii++)
            {
                PointF ptPoint = i_arrPoints[ii];

                float fSpreadToSet = (float)(Math.Pow(ptPoint.X, 2) + Math.Pow(ptPoint.Y, 2));
                if (fSpreadToSet < fSpread)
                {
                    fSpread = fSpreadToSet;
                    nOffsetStart = ii;
                }
            }

            PointF[] outPoints = new PointF[i_arrPoints.Length];

            for (int ii = 0; ii < i_arrPoints.Length; ii++)
            {
                int nOffset = (nOffsetStart + ii) % i_arrPoints.Length;

                PointF ptPoint = i_arrPoints[nOffset];

                outPoints[ii] = ptPoint;
            }

            return outPoints;
        }

        /// <summary>
        /// Reverse points clockwise.
        /// </summary>
        /// <param name="i_arrPoints">Points to modify.</param>
        /// <returns>Valid points.</returns>
        private static PointF[] ReverseClockWiseOfPolygon(PointF[] i_arrPoints)
        {
            int nCount = i_arrPoints.Length;
            PointF[] arrValidPoints = new PointF[nCount];

            for (int ii = 0; ii < nCount; ii++)
            {
                arrValidPoints[ii] = i_arrPoints[nCount - ii - 1];
            }

            return arrValidPoints;
        }

        /// <summary>
        /// Rounds float value.
        /// </summary>
        /// <param name="i_fValue">Value to roung.</param>
        /// <param name="i_nNumber">Into how many spots to round.</param>
        /// <returns>Rounded value.</returns>
        private static float RoundFloatValue(float i_fValue, int i_nNumber)
        {
            decimal dTemp = (decimal)i_fValue;
            decimal dPow = (decimal)Math.Pow(10, i_nNumber);
            // Truncate toward zero, not round. For example, 1.239 with 2 decimals gives 1.23.
            return (float)(decimal.Truncate(dTemp * dPow) / dPow);
        }

        /// <summary>
        /// Calculates normal vector (orthogonal vector).
        /// </summary>
        /// <param name="i_ptStart">Origin of "origin point".</param>
        /// <param name="i_ptEnd">End of "origin point".</param>
        /// <param name="i_bIsInside"></param>
        /// <param name="i_fLen"></param>
        /// <returns>Normal vector.</returns>
        private static PointF CalculateOutcomingNormalVector(PointF i_ptStart, PointF i_ptEnd, bool i_bIsInside, float i_fLen)
        {
            PointF vtUnitVector = new PointF(i_ptEnd.X - i_ptStart.X, i_ptEnd.Y - i_ptStart.Y);
            float fUintVectorSize = (float)Math.Sqrt(Math.Pow(vtUnitVector.X, 2) + Math.Pow(vtUnitVector.Y, 2));
            PointF vtUnitNormalVector = new PointF(vtUnitVector.X / fUintVectorSize, vtUnitVector.Y / fUintVectorSize);

            PointF vtNormalVector;

            if (i_bIsInside)
            {
                // When true, the normal is the direction rotated +90°. When false, it is rotated
                // -90°. A zero-length segment divides by zero.
                vtNormalVector = new PointF((-1 * (vtUnitNormalVector.Y)), (vtUnitNormalVector.X));
            }
            else
            {
                vtNormalVector = new PointF((vtUnitNormalVector.Y), (-1 * (vtUnitNormalVector.X)));
            }

            return new PointF((vtNormalVector.X * i_fLen), (vtNormalVector.Y * i_fLen));
        }

        /// <summary>
        /// Calculates normal vector according to two points.
        /// </summary>
        /// <param name="i_ptBasePoint">Base point.</param>
        /// <param name="i_ptStartPoint">Start point.</param>
        /// <param name="i_ptEndPoint">End point.</param>
        /// <param name="i_fLen">Vector size.</param>
        /// <returns></returns>
        private static PointF CalculateNormalVectorFromPointToPoints(PointF i_ptBasePoint, PointF i_ptStartPoint, PointF i_ptEndPoint, float i_fLen)
        {
            PointF vtSumPoints = new PointF((i_ptStartPoint.X - i_ptBasePoint.X) + (i_ptEndPoint.X - i_ptBasePoint.X),
                                            (i_ptStartPoint.Y - i_ptBasePoint.Y) + (i_ptEndPoint.Y - i_ptBasePoint.Y));

            float fSizeOfSumVector = (float)Math.Sqrt(Math.Pow(vtSumPoints.X, 2) + Math.Pow(vtSumPoints.Y, 2));

            PointF vtSumPointsNorm = new PointF(vtSumPoints.X / fSizeOfSumVector, vtSumPoints.Y / fSizeOfSumVector);

            return new PointF(vtSumPointsNorm.X * i_fLen, vtSumPointsNorm.Y * i_fLen);

        }
        #endregion

        #region Private Types

        /// <summary>
        /// Polygon node used by <see cref="MathUtils"/> polygon clipping.
        /// </summary>
        private sealed class PolyNode
        {
            public enum enum_PolyNodeType
            {
                eNone = 0,
                eOutPoly = 1,
                eInPoly = 2,
            }

            public PolyNode(string i_strIndex, PointF i_ptPoint, enum_PolyNodeType i_enumType)
            {
                StrIndex = i_strIndex;
                Point = i_ptPoint;
                Type = i_enumType;
            }

            public PolyNode(string i_strIndex, PointF i_ptPoint)
            {
                StrIndex = i_strIndex;
                Point = i_ptPoint;
            }

            public static bool InSubjectPolygon = true;

            public string StrIndex;

            public PointF Point;

            public enum_PolyNodeType Type;

            public PolyNode NextPoly;
            public PolyNode NextClip;

            public bool IndIsIntersectionPoint;

            public bool IsInFirstVisited;

            public bool IsUsedInClipPoly;

            public PolyNode GetNextPolyPointAccordingToState()
            {
                // Follows the subject ring or the clip ring, depending on the shared static state.
                return InSubjectPolygon ? this.NextPoly : this.NextClip;
            }
        }

        #endregion


        private static PointF m_ptaPrevMovingOffset;
        private static Matrix m_oMoveMatrix;

        #region Enum

        public enum EClippingType
        {
            eIntersection,
            eUnion,
            eSubtract,
        }

        public enum ETrimmingSide
        {
            eTop,
            eRight,
            eBottom,
            eLeft,
        }

        #endregion

        
    }
}
