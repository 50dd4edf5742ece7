/*
 * Holds one pair of endpoints; GetTangentLineSeg returns one copied from either edge of a strip.
 */
using System.Drawing;

using System.Runtime.CompilerServices;

namespace MELMEMEX.WineGrid
{
    public class StraightLine
    {
        public PointF _pA;
        public PointF _pB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StraightLine(PointF pA, PointF pB)
        {
            _pA = pA;
            _pB = pB;
        }
    }
}
