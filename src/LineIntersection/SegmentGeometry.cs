using System;
using System.Drawing;
using System.Linq;
using MELMEMEX.WineGrid;

namespace LineIntersection
{
    internal partial class SegmentGeometry
    {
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float Distance(PointF first, PointF second)
        {
            return (float)Math.Sqrt(Math.Pow(Math.Abs(first.X - second.X), 2) + Math.Pow(Math.Abs(first.Y - second.Y), 2));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(object first, object second, out PointF intersection)
        {
            intersection = new PointF(0, 0);
            double slopeFirst, interceptFirst, slopeSecond, interceptSecond;
            float coordinate;
            slopeFirst = (((LineSeg)first)._pB.Y - ((LineSeg)first)._pA.Y) / (((LineSeg)first)._pB.X - ((LineSeg)first)._pA.X);
            interceptFirst = (((LineSeg)first)._pB.X * ((LineSeg)first)._pA.Y - ((LineSeg)first)._pA.X * ((LineSeg)first)._pB.Y) / (((LineSeg)first)._pB.X - ((LineSeg)first)._pA.X);
            slopeSecond = (((LineSeg)second)._pB.Y - ((LineSeg)second)._pA.Y) / (((LineSeg)second)._pB.X - ((LineSeg)second)._pA.X);
            interceptSecond = (((LineSeg)second)._pB.X * ((LineSeg)second)._pA.Y - ((LineSeg)second)._pA.X * ((LineSeg)second)._pB.Y) / (((LineSeg)second)._pB.X - ((LineSeg)second)._pA.X);

            intersection.X = (float)((interceptSecond - interceptFirst) / (slopeFirst - slopeSecond));
            intersection.Y = (float)((slopeFirst * interceptSecond - slopeSecond * interceptFirst) / (slopeFirst - slopeSecond));

            if (IsSamePoint(intersection, ((LineSeg)first)._pA))
            {
                return false;
            }

            if (IsSamePoint(intersection, ((LineSeg)first)._pB))
            {
                return false;
            }

            if (IsSamePoint(intersection, ((LineSeg)second)._pA))
            {
                return false;
            }

            if (IsSamePoint(intersection, ((LineSeg)second)._pB))
            {
                return false;
            }

            if (intersection.X > Math.Min(((LineSeg)first)._pA.X, ((LineSeg)first)._pB.X))
            {
                if (intersection.X < Math.Max(((LineSeg)first)._pA.X, ((LineSeg)first)._pB.X))
                {
                    if (intersection.X > Math.Min(((LineSeg)second)._pA.X, ((LineSeg)second)._pB.X))
                    {
                        if (intersection.X < Math.Max(((LineSeg)second)._pA.X, ((LineSeg)second)._pB.X))
                        {
                            return true;
                        }
                    }
                }
            }

            coordinate = ((LineSeg)first)._pA.X;
            if (coordinate.Equals(((LineSeg)first)._pB.X))
            {
                object swap = first;
                first = second;
                second = swap;
            }

            coordinate = ((LineSeg)first)._pA.Y;
            if (!coordinate.Equals(((LineSeg)first)._pB.Y))
            {
                return false;
            }

            coordinate = ((LineSeg)second)._pA.X;
            if (!coordinate.Equals(((LineSeg)second)._pB.X))
            {
                return false;
            }

            intersection.X = ((LineSeg)second)._pA.X;
            intersection.Y = ((LineSeg)first)._pA.Y;
            if (intersection.X > Math.Min(((LineSeg)first)._pA.X, ((LineSeg)first)._pB.X) && intersection.X < Math.Max(((LineSeg)first)._pA.X, ((LineSeg)first)._pB.X)
                && intersection.Y > Math.Min(((LineSeg)second)._pA.Y, ((LineSeg)second)._pB.Y) && intersection.Y < Math.Max(((LineSeg)second)._pA.Y, ((LineSeg)second)._pB.Y))
            {
                return true;
            }
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SegmentGeometry()
        {
            InitializeDependencies();
            InitializeInstance(this);
        }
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeInstance(SegmentGeometry instance)
        {
        }
    }
}
