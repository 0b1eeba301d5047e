/*
 * Checks the polygon helpers in MathUtils and the outline a library tile gets from its joint.
 * Points are built from flat x, y lists and compared within 0.01 units. The widening cases check
 * that each edge moves out by half the width, or in by half for a negative width. The clipping
 * cases check that outlines which do not cross come back whole, empty or unchanged, depending on
 * the operation. The tile case checks that the outline sits 2 units, half the joint of 4, outside
 * the 300 x 200 face.
 */
using System.Drawing;
using MelmeNia.Core;
using MelmeNia.Data;
using Xunit;

namespace MelmeNia.Tests
{
	// The joint border: a polygon widened (or shrunk) as the outline of a mitre-joined pen of the joint's
	// width, so each edge moves by half the width.
	public class CoreGeometryTests
	{
		/// <summary>
		/// Takes the values in pairs, so (0, 0, 100, 0) gives (0, 0) and (100, 0); the integer
		/// division drops an odd trailing value.
		/// </summary>
		private static PointF[] P(params float[] i_arrXY)
		{
			PointF[] arrPoints = new PointF[i_arrXY.Length / 2];
			for (int ii = 0; ii < arrPoints.Length; ii++)
				arrPoints[ii] = new PointF(i_arrXY[2 * ii], i_arrXY[2 * ii + 1]);
			return arrPoints;
		}

		/// <summary>
		/// Lengths must match exactly, while each coordinate may differ by up to 0.01 to absorb
		/// float rounding in the offset maths.
		/// </summary>
		private static void AssertNear(PointF[] i_arrExpected, PointF[] i_arrActual)
		{
			Assert.Equal(i_arrExpected.Length, i_arrActual.Length);
			for (int ii = 0; ii < i_arrExpected.Length; ii++)
			{
				Assert.InRange(i_arrActual[ii].X, i_arrExpected[ii].X - 0.01f, i_arrExpected[ii].X + 0.01f);
				Assert.InRange(i_arrActual[ii].Y, i_arrExpected[ii].Y - 0.01f, i_arrExpected[ii].Y + 0.01f);
			}
		}

		[Fact]
		public void WidenPathPoints_Rectangle_MovesEachEdgeByHalfTheWidth()
		{
			PointF[] arrRect = P(0, 0, 100, 0, 100, 50, 0, 50);

			// Width 10 moves each edge out by 5, so the 100 x 50 rectangle becomes 110 x 60, an
			// area of 6600; width -10 moves each edge in by 5 to 90 x 40.
			PointF[] arrWide = MathUtils.WidenPathPoints(arrRect, 10);
			AssertNear(P(-5, -5, 105, -5, 105, 55, -5, 55), arrWide);
			Assert.Equal(110 * 60, MathUtils.GetPolygonArea(arrWide, true), 2);
			AssertNear(P(5, 5, 95, 5, 95, 45, 5, 45), MathUtils.WidenPathPoints(arrRect, -10));

			// A mitre past the pen's limit (10 half widths) leaves the polygon as it is
			PointF[] arrSpike = P(0, 0, 100, 0, 0, 5);
			// At (100, 0) the two edges meet at about 2.9 degrees, so the mitre would reach about
			// 1 / sin(1.43°), roughly 40 half widths, well past the limit of 10; Assert.Equal then
			// compares every point exactly against the input.
			Assert.Equal(arrSpike, MathUtils.WidenPathPoints(arrSpike, 2));
		}

		[Fact]
		public void WidenPathPoints_LShape_MovesTheInnerCornerToo()
		{
			PointF[] arrL = P(0, 0, 100, 0, 100, 40, 40, 40, 40, 100, 0, 100);

			// The inner corner (40, 40) is reflex, so widening pushes it into the notch at (45,
			// 45) and shrinking pulls it back to (35, 35), just as the outer corners move.
			AssertNear(P(-5, -5, 105, -5, 105, 45, 45, 45, 45, 105, -5, 105), MathUtils.WidenPathPoints(arrL, 10));
			AssertNear(P(5, 5, 95, 5, 95, 35, 35, 35, 35, 95, 5, 95), MathUtils.WidenPathPoints(arrL, -10));
		}

		// Outlines that do not cross: apart, or one inside the other
		[Fact]
		public void ClipPolygon_OutlinesThatDoNotCross_GiveTheWholePolygons()
		{
			PointF[] arrBig = P(0, 0, 100, 0, 100, 100, 0, 100), arrInner = P(40, 40, 60, 40, 60, 60, 40, 60), arrApart = P(200, 0, 210, 0, 210, 10, 200, 10);

			// Inner lies within Big, so their intersection is Inner itself and Inner minus Big is
			// empty; the far square shares nothing with Big, so the union returns both outlines
			// unchanged and in argument order.
			Assert.Equal(arrInner, Assert.Single(MathUtils.ClipPolygon(MathUtils.EClippingType.eIntersection, arrInner, arrBig, 0)));
			Assert.Empty(MathUtils.ClipPolygon(MathUtils.EClippingType.eIntersection, arrBig, arrApart, 0));
			Assert.Equal(arrBig, Assert.Single(MathUtils.ClipPolygon(MathUtils.EClippingType.eSubtract, arrBig, arrApart, 0)));
			Assert.Empty(MathUtils.ClipPolygon(MathUtils.EClippingType.eSubtract, arrInner, arrBig, 0));
			Assert.Equal(new[] { arrBig, arrApart }, MathUtils.ClipPolygon(MathUtils.EClippingType.eUnion, arrBig, arrApart, 0));
			Assert.Equal(arrBig, Assert.Single(MathUtils.ClipPolygon(MathUtils.EClippingType.eUnion, arrInner, arrBig, 0)));
		}

		[Fact]
		public void LibraryTile_WithJoint_OutlineIsTheFaceWidenedByHalfTheJointEachSide()
		{
			CLibraryItem oItem = new CLibraryItem(CLibraryItem.EItemType.eTile, true, "tile.png", "tile.png") { p_szSize = new SizeF(300, 200) };
			CDrawObjLibraryItem oTile = new CDrawObjLibraryItem(oItem, new PointF(1000, 2000), 4f, Color.Gray);

			// The face is the item's 300 x 200 size set at (1000, 2000); with a joint of 4 the
			// outline lies 2 units outside on every side, 304 x 204.
			AssertNear(P(1000, 2000, 1300, 2000, 1300, 2200, 1000, 2200), oTile.p_arrImagePoints_Base);
			AssertNear(P(998, 1998, 1302, 1998, 1302, 2202, 998, 2202), oTile.p_arrPoints_Base);

			// A cut piece given by its outline gets the face inside it
			CDrawObjLibraryItem oPiece = new CDrawObjLibraryItem(oItem, false, oTile.p_arrPoints_Base, 0, "tile.png", 4f, Color.Gray);
			// Built from that outline with the same joint of 4, the piece's face comes out 2 units
			// inside on every side, which is the original tile's face again.
			AssertNear(oTile.p_arrImagePoints_Base, oPiece.p_arrImagePoints_Base);
		}
	}
}
