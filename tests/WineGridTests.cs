/*
 * xUnit tests for WineGrid slat layout. Each test configures a grid through NewGrid or SetParam,
 * builds slats with one of the BuildWineGrid overloads, then checks counts, endpoints, lengths,
 * notch positions and overall bounds. Grid types 1 and 2 give 45° slats in two families (_iType 1
 * and 2) that must notch each other in pairs. Type 3 gives upright and crosswise slats (_iType 3
 * and 4), and type 4 gives none. The helpers read notch centres back from each slat's outline and
 * match them against _GapList, so the two must agree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MELMEMEX.WineGrid;
using Xunit;

namespace WineGridTests
{
    public class WineGridTests
    {
        /// <summary>
        /// Absolute tolerance for float coordinates and lengths; expected values are written to two
        /// decimals.
        /// </summary>
        private const float Tol = 0.05f;
        /// <summary>
        /// Diagonal sizes carry a factor of √2 because slats run at 45°.
        /// </summary>
        private static readonly double Sqrt2 = Math.Sqrt(2);

        // 板厚 18, 深 300, 切口宽放量 1, 切口深放量 4: 切口宽 19, 上切口深 154, 下切口深 146
        private static WineGrid NewGrid(int iType)
        {
            WineGrid oGrid = new WineGrid();
            oGrid.SetParam(18f, 1f, 300f, 1f, 4f, iType);
            return oGrid;
        }

        // 外形中的切口中心 (沿板长), 切口数与 _GapList 一致
        private static List<float> NotchCenters(LineSeg s)
        {
            // Notch floor depth: _iType 1 and 4 use the deeper cut (154), the others the shallower
            // (146); every outline point at that Y is the bottom corner of a notch wall.
            float fBottom = s._iType == 1 || s._iType == 4 ? -154f : -146f;
            List<PointF> l = s._OutLineList.Where(p => Math.Abs(p.Y - fBottom) < Tol).ToList();
            Assert.Equal(s._GapList.Count * 2, l.Count);
            // The outline's furthest X must equal GetLength(), tying the drawn shape to the slat
            // length.
            Assert.Equal(s.GetLength(), s._OutLineList.Max(p => p.X), 3);
            List<float> lCenters = new List<float>();
            // Consecutive points are paired as the two walls of one notch, so this relies on the
            // outline listing each notch's bottom corners next to each other.
            for (int i = 0; i < l.Count; i += 2)
            {
                Assert.Equal(19f, Math.Abs(l[i].X - l[i + 1].X), 2);
                lCenters.Add((l[i].X + l[i + 1].X) / 2);
            }
            // Sorted so the result does not depend on the direction the outline is traced.
            return lCenters.OrderBy(c => c).ToList();
        }

        /// <summary>
        /// Checks type, endpoints, length and ascending notch centres, e.g. the coplanar l[1] is
        /// 372 long with notches at 127 and 245, which are 118 apart, one 100 cell plus one 18
        /// plate.
        /// </summary>
        private static void AssertSlat(LineSeg s, int iType, float ax, float ay, float bx, float by, float fLength, params float[] arCenters)
        {
            Assert.Equal(iType, s._iType);
            Assert.Equal(ax, s._pA.X, Tol);
            Assert.Equal(ay, s._pA.Y, Tol);
            Assert.Equal(bx, s._pB.X, Tol);
            Assert.Equal(by, s._pB.Y, Tol);
            Assert.Equal(fLength, s.GetLength(), Tol);
            List<float> lCenters = NotchCenters(s);
            Assert.Equal(arCenters.Length, lCenters.Count);
            for (int i = 0; i < arCenters.Length; i++)
            {
                Assert.Equal(arCenters[i], lCenters[i], Tol);
            }
        }

        // 斜格栅: 板都是 45°; 每个交叉处两块板各有一个切口, 都在交叉中心上, 相差半板厚 (沿 Y 为 18/√2)
        private static void AssertCrossingsPaired(List<LineSeg> l)
        {
            // Gaps are pooled per family, so the pairing check ignores which slat owns each gap.
            List<PointF> lGaps1 = l.Where(s => s._iType == 1).SelectMany(s => s._GapList).ToList();
            List<PointF> lGaps2 = l.Where(s => s._iType == 2).SelectMany(s => s._GapList).ToList();
            Assert.NotEmpty(lGaps1);
            Assert.Equal(lGaps1.Count, lGaps2.Count);
            foreach (PointF g in lGaps1)
            {
                Assert.Contains(lGaps2, o => Math.Abs(o.X - g.X) < Tol && Math.Abs(o.Y - g.Y - 18 / Sqrt2) < Tol);
            }
            foreach (LineSeg s in l)
            {
                // 45° check: the X and Y spans of every slat must be equal.
                Assert.Equal(Math.Abs(s._pB.X - s._pA.X), Math.Abs(s._pB.Y - s._pA.Y), Tol);
                // Called only for the assertions it makes on each slat's outline.
                NotchCenters(s);
            }
        }

        // 全部板 (含另一边线) 的外框
        private static RectangleF Bounds(List<LineSeg> l)
        {
            // Each slat is rebuilt with thickness 18 and factor √2 to get its four corners pA to
            // pD; the box is the min and max over all of them.
            List<PointF> lPoints = l.Select(s => new LineSeg(18f, s._iType, Sqrt2, s._pA, s._pB))
                .SelectMany(s => new[] { s._pA, s._pB, s._pC, s._pD }).ToList();
            float x = lPoints.Min(p => p.X), y = lPoints.Min(p => p.Y);
            return new RectangleF(x, y, lPoints.Max(p => p.X) - x, lPoints.Max(p => p.Y) - y);
        }

        private static void AssertBounds(List<LineSeg> l, double dWidth, double dHeight)
        {
            RectangleF r = Bounds(l);
            Assert.Equal(0f, r.X, Tol);
            Assert.Equal(0f, r.Y, Tol);
            Assert.Equal(dWidth, r.Width, Tol);
            Assert.Equal(dHeight, r.Height, Tol);
        }

        [Fact]
        public void CoplanarGridByCounts()
        {
            // Width before √2 is 3 cells of 100 plus 4 plates of 18 = 372; height is 2*100 + 3*18
            // = 254.
            List<LineSeg> l = NewGrid(1).BuildWineGrid(3, 2, 100, out double w, out double h);

            Assert.Equal(372 * Sqrt2, w, 3);
            Assert.Equal(254 * Sqrt2, h, 3);
            Assert.Equal(5, l.Count(s => s._iType == 1));
            Assert.Equal(5, l.Count(s => s._iType == 2));
            AssertBounds(l, w, h);
            AssertSlat(l[1], 1, 263.04f, 0f, 0f, 263.04f, 372f, 127f, 245f);
            AssertSlat(l[7], 2, 96.17f, 25.46f, 417.19f, 346.48f, 454f, 109f, 227f, 345f);
            AssertCrossingsPaired(l);
        }

        [Fact]
        public void ConcaveGridByCounts()
        {
            // The concave layout has the same overall size as the coplanar one but only 4 slats
            // per family instead of 5.
            List<LineSeg> l = NewGrid(2).BuildWineGrid(3, 2, 100, out double w, out double h);

            Assert.Equal(372 * Sqrt2, w, 3);
            Assert.Equal(254 * Sqrt2, h, 3);
            Assert.Equal(4, l.Count(s => s._iType == 1));
            Assert.Equal(4, l.Count(s => s._iType == 2));
            AssertBounds(l, w, h);
            AssertSlat(l[1], 1, 346.48f, 0f, 0f, 346.48f, 490f, 127f, 245f, 363f);
            AssertSlat(l[5], 2, 0f, 12.73f, 333.75f, 346.48f, 472f, 127f, 245f, 363f);
            AssertCrossingsPaired(l);
        }

        [Fact]
        public void RectangularGridByCounts()
        {
            // No √2 factor, and plates sit only between cells: 3*100 + 2*18 = 336 and 2*100 + 18 =
            // 218, so the upright slats stand at X 118 and 236.
            List<LineSeg> l = NewGrid(3).BuildWineGrid(3, 2, 100, out double w, out double h);

            Assert.Equal(336, w, 3);
            Assert.Equal(218, h, 3);
            Assert.Equal(3, l.Count);
            AssertSlat(l[0], 3, 118f, 0f, 118f, 218f, 218f, 109f);
            AssertSlat(l[1], 3, 236f, 0f, 236f, 218f, 218f, 109f);
            AssertSlat(l[2], 4, 0f, 118f, 336f, 118f, 336f, 109f, 227f);
        }

        // 竖线在前也相交; 不重叠的横竖线不相交
        [Fact]
        public void RectangularSlatsCrossOnlyWithinTheirEnds()
        {
            List<LineSeg> l = NewGrid(3).BuildWineGrid(3, 2, 100, out double w, out double h);
            // A crosswise slat from X 150 to 300 at the same Y as l[2], so it never reaches the
            // upright slat at X 118.
            LineSeg oShort = new LineSeg(18f, 4, 1d, new PointF(150f, 118f), new PointF(300f, 118f));

            // The upright slat is passed first; the crossing is still found.
            Assert.True(LineIntersection.SegmentGeometry.Intersect(l[0], l[2], out PointF p));
            Assert.Equal(new PointF(118f, 118f), p);
            Assert.False(LineIntersection.SegmentGeometry.Intersect(oShort, l[0], out p));
        }

        [Fact]
        public void SetBackToRectangularDropsTheDiagonalScale()
        {
            WineGrid oGrid = NewGrid(1);
            // Switching back to type 3 must drop the √2 scale, so a 3 by 3 grid gives 336 on both
            // sides.
            oGrid.SetParam(18f, 1f, 300f, 1f, 4f, 3);
            List<LineSeg> l = oGrid.BuildWineGrid(3, 3, 100, out double w, out double h);

            Assert.Equal(336, w, 3);
            Assert.Equal(336, h, 3);
            AssertSlat(l[0], 3, 118f, 0f, 118f, 336f, 336f, 109f, 227f);
        }

        [Fact]
        public void UnknownGridTypeGivesNoSlats()
        {
            // Type 4 is not a layout type.
            Assert.Empty(NewGrid(4).BuildWineGrid(3, 2, 100, out double w, out double h));
        }

        // 按宽 (0) 或按高 (1) 排格, 另一边能放下的格数
        [Theory]
        [InlineData(1, 600, 500, 3, 0, 5, 2)]
        [InlineData(1, 700, 400, 2, 1, 5, 3)]
        [InlineData(3, 600, 500, 3, 0, 3, 2)]
        public void GridFittedToFrame(int iType, double dWidth, double dHeight, int iNum, int iNumType, int iPerFamily, int iExpectedOut)
        {
            // Worked case: width 600, 3 cells, diagonal, interspace = (600 - 4*18*√2)/(3*√2) ≈
            // 117.42; iOutNum is how many cells fit along the other side.
            List<LineSeg> l = NewGrid(iType).BuildWineGrid(dWidth, dHeight, iNum, iNumType,
                out int iOutNum, out double dInterspace, out double dLength);

            double dFit = iNumType == 0 ? dWidth : dHeight;
            double dScale = iType == 3 ? 1 : Sqrt2;
            // Diagonal grids have a plate at each edge (iNum+1); rectangular ones only between
            // cells (iNum-1).
            int iPlates = iType == 3 ? iNum - 1 : iNum + 1;
            Assert.Equal(iExpectedOut, iOutNum);
            Assert.Equal((dFit - iPlates * 18 * dScale) / (iNum * dScale), dInterspace, 6);
            if (iType == 3)
            {
                Assert.Equal(iPerFamily, l.Count);
                Assert.Equal(iOutNum * dInterspace + (iOutNum - 1) * 18, dLength, 6);
            }
            else
            {
                Assert.Equal(iPerFamily, l.Count(s => s._iType == 1));
                Assert.Equal(iPerFamily, l.Count(s => s._iType == 2));
                Assert.Equal((iOutNum * dInterspace + (iOutNum + 1) * 18) * Sqrt2, dLength, 6);
                AssertCrossingsPaired(l);
            }
            // The fitted side matches the frame and the other side matches dLength.
            AssertBounds(l, iNumType == 0 ? dWidth : dLength, iNumType == 0 ? dLength : dHeight);
        }

        // 600 x 500 的框, 3 格: 按宽排 (0) 高出 100, 按高排 (1) 宽出 58.18; 切上/左 (0), 下/右 (1), 两边各半 (2)
        [Theory]
        [InlineData(0, 0, 11, 8.49f)]
        [InlineData(0, 1, 11, 108.49f)]
        [InlineData(0, 2, 12, 58.49f)]
        [InlineData(1, 0, 14, 33.64f)]
        [InlineData(1, 1, 14, 91.82f)]
        [InlineData(1, 2, 14, 62.73f)]
        public void DiagonalGridTrimmedToFrame(int iNumType, int iCutMode, int iCount, float fFirstAX)
        {
            // dQGValue 10 is below both overflows, 100 and 58.18, so each case is trimmed to the
            // 600 x 500 frame.
            List<LineSeg> l = NewGrid(1).BuildWineGrid2(600, 500, 3, 10, iNumType, iCutMode,
                out double dInterspace, out int iOutNum, out double dGridLength);

            Assert.Equal(iNumType == 0 ? 3 : 4, iOutNum);
            Assert.Equal((iOutNum * dInterspace + (iOutNum + 1) * 18) * Sqrt2, dGridLength, 6);
            Assert.Equal(iNumType == 0 ? 600 : 658.18, dGridLength, 2);
            Assert.Equal(iCount, l.Count);
            AssertBounds(l, 600, 500);
            // The cut mode shifts the first slat start. With width fit: 8.49 when cutting the top,
            // +100 when cutting the bottom, +50 when cutting half from each side. With height fit:
            // 33.64, +58.18 and +29.09.
            Assert.Equal(fFirstAX, l[0]._pA.X, Tol);
            Assert.Equal(0f, l[0]._pA.Y, Tol);
            AssertCrossingsPaired(l);
        }

        // 已放得下的格栅 (余量不超过 dQGValue) 与未知的切割方式: 不切
        [Theory]
        [InlineData(200, 0, 10, 408.49)]
        [InlineData(10, 5, 12, 600)]
        public void GridNotCut(double dQGValue, int iCutMode, int iCount, double dGridHeight)
        {
            // Case one: a 100 overflow is within dQGValue 200, so nothing is cut. Case two: cut
            // mode 5 is none of 0 to 2.
            List<LineSeg> l = NewGrid(1).BuildWineGrid2(600, 500, 3, dQGValue, 0, iCutMode,
                out double dInterspace, out int iOutNum, out double dGridLength);

            // The expected height differs per case: 408.49 with dQGValue 200, and 600 with the
            // unknown mode.
            Assert.Equal(dGridHeight, dGridLength, 2);
            Assert.Equal(iCount, l.Count);
            AssertBounds(l, 600, dGridHeight);
            AssertCrossingsPaired(l);
        }
    }
}
