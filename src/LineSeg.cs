/*
 * Models one cut strip along a grid edge: AB is the given edge, and CD is a parallel edge offset
 * by the material thickness according to the edge type. The constructor fixes A, B, type and
 * multiple, then derives C and D, so later calls see a complete four-point strip.
 * GetTangentLineSeg picks AB or CD as a StraightLine. GetOutLine flattens the strip into a local
 * outline with notches placed from the points in _GapList, which callers fill before calling it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace MELMEMEX.WineGrid
{
    public class LineSeg
    {
        /// <summary>
        /// A and B come from the caller; C and D are always derived by GetSecondLineSeg and stay at
        /// (0,0) for types outside 1 to 4.
        /// </summary>
        public PointF _pA;
        public PointF _pB;
        public PointF _pC;
        public PointF _pD;

        /// <summary>
        /// 边线类型 1,4是横线 2,3是竖线 线段AB走形方向: 西-->东; 北-->南
        /// 1:北侧水平边切割段(东开口)
        /// 2:西侧垂直边切割段(南开口)
        /// 3:东侧垂直边切割段(北开口)
        /// 4:南侧水平边切割段(西开口)
        /// </summary>
        public int _iType;

        /// <summary>
        /// 上下边 倍数
        /// </summary>
        public double _multiple = 1d;

        /// <summary>
        /// 切口与切口之间的间距的数组
        /// </summary>
        public List<PointF> _GapList = new List<PointF>();

        /// <summary>
        /// 切口与直线上边组成的闭合边线(外边)
        /// </summary>
        public List<PointF> _OutLineList;

        public int _iTangentLine;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineSeg(float fThickness, int iType, double multiple, PointF pA, PointF pB)
        {
            // _multiple must be stored before GetSecondLineSeg runs, because types 1 and 2 divide
            // the thickness by it.
            _iType = iType;
            _pA = pA;
            _pB = pB;
            _multiple = multiple;
            GetSecondLineSeg(fThickness);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetLength()
        {
            // Euclidean distance from A to B; for A(0,0) and B(3,4) this gives sqrt(9+16) = 5.
            return ToSingle(SquareRoot(Power(AbsoluteValue(_pA.X - _pB.X), 2d) + Power(AbsoluteValue(_pA.Y - _pB.Y), 2d)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetSecondLineSeg(float fThickness)
        {
            // Types 1 and 2 shift diagonally by thickness/multiple (thickness 2 with multiple 2
            // moves A(0,0) to C(1,1) for type 1, or C(1,-1) for type 2); types 3 and 4 shift one
            // axis by the full thickness. A multiple of 0 makes the float division infinite.
            if (_iType == 1)
            {
                _pC = new PointF(_pA.X + fThickness / ToSingle(_multiple), _pA.Y + fThickness / ToSingle(_multiple));
                _pD = new PointF(_pB.X + fThickness / ToSingle(_multiple), _pB.Y + fThickness / ToSingle(_multiple));
            }
            else if (_iType == 2)
            {
                _pC = new PointF(_pA.X + fThickness / ToSingle(_multiple), _pA.Y - fThickness / ToSingle(_multiple));
                _pD = new PointF(_pB.X + fThickness / ToSingle(_multiple), _pB.Y - fThickness / ToSingle(_multiple));
            }
            else if (_iType == 3)
            {
                _pC = new PointF(_pA.X - fThickness, _pA.Y);
                _pD = new PointF(_pB.X - fThickness, _pB.Y);
            }
            else if (_iType == 4)
            {
                _pC = new PointF(_pA.X, _pA.Y - fThickness);
                _pD = new PointF(_pB.X, _pB.Y - fThickness);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StraightLine GetTangentLineSeg(int iTangentLine)
        {
            // Stays null when the type is not 1 or 2, or when iTangentLine is outside 1 to 4.
            StraightLine result = null;
            if (_iType == 1)
            {
                if (iTangentLine == 1)
                {
                    result = new StraightLine(_pA, _pB);
                }
                else if (iTangentLine == 2)
                {
                    result = new StraightLine(_pC, _pD);
                }
                else if (iTangentLine == 3)
                {
                    result = new StraightLine(_pA, _pB);
                }
                else if (iTangentLine == 4)
                {
                    result = new StraightLine(_pC, _pD);
                }
            }
            else if (_iType == 2)
            {
                if (iTangentLine == 1)
                {
                    result = new StraightLine(_pC, _pD);
                }
                else if (iTangentLine == 2)
                {
                    result = new StraightLine(_pA, _pB);
                }
                else if (iTangentLine == 3)
                {
                    result = new StraightLine(_pA, _pB);
                }
                else if (iTangentLine == 4)
                {
                    result = new StraightLine(_pC, _pD);
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PointF> GetOutLine(float fThickness, float fDepth, float fGapW, float fGapD)
        {
            // Builds a new list each call in local coordinates: x runs from 0 to the AB length and
            // y from 0 down to -fDepth. The result is returned, not stored in _OutLineList.
            List<PointF> list = new List<PointF>();
            float fLength = GetLength();
            // Notch width is thickness plus clearance; thickness 2 and gapW 1 give 3, so a notch
            // centred at x=10 spans 8.5 to 11.5.
            float fNotchW = fThickness + fGapW;
            if (_iType == 1 || _iType == 4)
            {
                // The four corners come first, then the notches are appended from the highest X
                // down, each cut from the y=0 edge.
                list.Add(new PointF(0f, 0f));
                list.Add(new PointF(0f, 0f - fDepth));
                list.Add(new PointF(fLength, 0f - fDepth));
                list.Add(new PointF(fLength, 0f));
                foreach (PointF item in (from o in _GapList
                                         orderby o.X descending
                                         select o).ToList())
                {
                    // Distance measured from B; type 4 replaces it with the raw X coordinate of
                    // the gap point.
                    float fNotchX = LineIntersection.SegmentGeometry.Distance(_pB, item);
                    if (_iType == 4)
                    {
                        fNotchX = item.X;
                    }
                    list.Add(new PointF(fNotchX + fNotchW / 2f, 0f));
                    // The notch reaches half depth plus gapD; with depth 10 and gapD 0.5 its floor
                    // is at y=-5.5.
                    list.Add(new PointF(fNotchX + fNotchW / 2f, 0f - fDepth / 2f - fGapD));
                    list.Add(new PointF(fNotchX - fNotchW / 2f, 0f - fDepth / 2f - fGapD));
                    list.Add(new PointF(fNotchX - fNotchW / 2f, 0f));
                }
            }
            else if (_iType == 2 || _iType == 3)
            {
                // The notches open from the y=-fDepth edge instead, listed in ascending X between
                // the left and right ends, so the points keep a single path order.
                list.Add(new PointF(0f, 0f));
                list.Add(new PointF(0f, 0f - fDepth));
                foreach (PointF item in (from o in _GapList
                                          orderby o.X
                                          select o).ToList())
                {
                    // Distance measured from A; type 3 replaces it with the raw Y coordinate of
                    // the gap point.
                    float fNotchX = LineIntersection.SegmentGeometry.Distance(_pA, item);
                    if (_iType == 3)
                    {
                        fNotchX = item.Y;
                    }
                    list.Add(new PointF(fNotchX - fNotchW / 2f, 0f - fDepth));
                    // The notch rises to half depth minus gapD; with depth 10 and gapD 0.5 its top
                    // is at y=-4.5.
                    list.Add(new PointF(fNotchX - fNotchW / 2f, 0f - fDepth / 2f + fGapD));
                    list.Add(new PointF(fNotchX + fNotchW / 2f, 0f - fDepth / 2f + fGapD));
                    list.Add(new PointF(fNotchX + fNotchW / 2f, 0f - fDepth));
                }
                list.Add(new PointF(fLength, 0f - fDepth));
                list.Add(new PointF(fLength, 0f));
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float AbsoluteValue(float value)
        {
            return Math.Abs(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Power(double value, double exponent)
        {
            return Math.Pow(value, exponent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double SquareRoot(double value)
        {
            return Math.Sqrt(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float ToSingle(double value)
        {
            // Narrows to float through Convert; doubles beyond float range become infinity.
            return Convert.ToSingle(value);
        }
    }
}
