/*
 * Tests whether two line segments cross strictly inside both, and supplies the float tolerance and
 * distance helpers that test relies on. Intersect first solves the two lines in slope-intercept
 * form and rejects any result within the NearlyEqual tolerance of an endpoint. It accepts a point
 * that lies strictly inside both segments' X spans, and otherwise retries the case of one
 * horizontal and one vertical segment directly. The wrappers further down forward to Math or to
 * the comparisons above. Creating an instance runs InitializeDependencies and then
 * InitializeInstance, and the static constructor runs InitializeStatics first.
 */
using System;
using System.Drawing;
using System.Linq;
using MELMEMEX.WineGrid;

namespace LineIntersection
{
    internal partial class SegmentGeometry
    {
        /// <summary>
        /// Absolute tolerance of 0.01 with strict bounds, so 1.0 and 1.005 match but 1.0 and 1.02
        /// do not; the tolerance does not scale with the size of the values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool NearlyEqual(float first, float second)
        {
            if (first - second > -0.01f && first - second < 0.01f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Each axis must pass NearlyEqual separately, so this is a square box test around the
        /// point, not a radius test.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PointsNearlyEqual(PointF first, PointF second)
        {
            if (NearlyEqual(first.X, second.X) && NearlyEqual(first.Y, second.Y))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Euclidean distance; (0,0) to (3,4) gives sqrt(9 + 16) = 5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float Distance(PointF first, PointF second)
        {
            return (float)Math.Sqrt(Math.Pow(Math.Abs(first.X - second.X), 2) + Math.Pow(Math.Abs(first.Y - second.Y), 2));
        }
        /// <summary>
        /// Returns true only for a crossing strictly inside both segments; intersection holds the
        /// last computed point even when the result is false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(LineSeg first, LineSeg second, out PointF intersection)
        {
            intersection = new PointF(0, 0);
            double slopeFirst, interceptFirst, slopeSecond, interceptSecond;
            // The intercept is yA minus slope times xA, folded into one fraction. For (0,0)-(4,4)
            // and (0,4)-(4,0) the slopes are 1 and -1 and the intercepts 0 and 4, giving X = 4/2 =
            // 2 and Y = 4/2 = 2, which lies inside both spans.
            slopeFirst = (first._pB.Y - first._pA.Y) / (first._pB.X - first._pA.X);
            interceptFirst = (first._pB.X * first._pA.Y - first._pA.X * first._pB.Y) / (first._pB.X - first._pA.X);
            slopeSecond = (second._pB.Y - second._pA.Y) / (second._pB.X - second._pA.X);
            interceptSecond = (second._pB.X * second._pA.Y - second._pA.X * second._pB.Y) / (second._pB.X - second._pA.X);

            // Parallel lines make the slope difference zero, and a vertical segment has a zero X
            // span, so both give infinite or NaN coordinates. These fail the endpoint and range
            // checks below and fall through to the axis-aligned case.
            intersection.X = (float)((interceptSecond - interceptFirst) / (slopeFirst - slopeSecond));
            intersection.Y = (float)((slopeFirst * interceptSecond - slopeSecond * interceptFirst) / (slopeFirst - slopeSecond));

            // A point touching any endpoint within tolerance counts as no crossing, so segments
            // that meet at a shared end return false.
            if (IsSamePoint(intersection, first._pA))
            {
                return false;
            }

            if (IsSamePoint(intersection, first._pB))
            {
                return false;
            }

            if (IsSamePoint(intersection, second._pA))
            {
                return false;
            }

            if (IsSamePoint(intersection, second._pB))
            {
                return false;
            }

            // For non-vertical segments, an X strictly inside both X spans puts the point on both
            // segments, so Y needs no separate check.
            if (intersection.X > Math.Min(first._pA.X, first._pB.X))
            {
                if (intersection.X < Math.Max(first._pA.X, first._pB.X))
                {
                    if (intersection.X > Math.Min(second._pA.X, second._pB.X))
                    {
                        if (intersection.X < Math.Max(second._pA.X, second._pB.X))
                        {
                            return true;
                        }
                    }
                }
            }

            // The swap moves a vertical first segment into second place, so the next two checks
            // accept only a horizontal first and a vertical second. They use exact Equals, not the
            // tolerance.
            if (first._pA.X.Equals(first._pB.X))
            {
                LineSeg swap = first;
                first = second;
                second = swap;
            }

            if (!first._pA.Y.Equals(first._pB.Y))
            {
                return false;
            }

            if (!second._pA.X.Equals(second._pB.X))
            {
                return false;
            }

            // A horizontal and a vertical segment cross at the vertical one's X and the horizontal
            // one's Y, and the strict bounds again exclude endpoints.
            intersection.X = second._pA.X;
            intersection.Y = first._pA.Y;
            if (intersection.X > Math.Min(first._pA.X, first._pB.X) && intersection.X < Math.Max(first._pA.X, first._pB.X)
                && intersection.Y > Math.Min(second._pA.Y, second._pB.Y) && intersection.Y < Math.Max(second._pA.Y, second._pB.Y))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs InitializeDependencies before InitializeInstance on every construction.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SegmentGeometry()
        {
            InitializeDependencies();
            InitializeInstance(this);
        }
        /// <summary>
        /// C# runs this once, before the first instance is created or any static member is used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static SegmentGeometry()
        {
            InitializeStatics();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue()
        {
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse()
        {
            return false;
        }
        /// <summary>
        /// NearlyEqualValues and IsSamePoint forward to NearlyEqual and PointsNearlyEqual, so they
        /// share the 0.01 tolerance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool NearlyEqualValues(float first, float second)
        {
            return NearlyEqual(first, second);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float AbsoluteValue(float value)
        {
            return Math.Abs(value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double Power(double value, double exponent)
        {
            return Math.Pow(value, exponent);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double SquareRoot(double value)
        {
            return Math.Sqrt(value);
        }
        /// <summary>
        /// Narrows the double to float precision.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float ToSingle(double value)
        {
            return Convert.ToSingle(value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsSamePoint(PointF first, PointF second)
        {
            return PointsNearlyEqual(first, second);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float SmallerOf(float first, float second)
        {
            return Math.Min(first, second);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float LargerOf(float first, float second)
        {
            return Math.Max(first, second);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeDependencies()
        {
            Diagnostics.Reporter.Initialize();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeStatics()
        {
            Bootstrap.Initializer.Initialize();
        }
        /// <summary>
        /// The body is empty, so the constructor's second step has no effect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeInstance(SegmentGeometry instance)
        {
        }
    }
}
