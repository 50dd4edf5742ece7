/*
 * Lays out a lattice of slats as LineSeg segments, either from slot counts and a spacing or from a
 * target box size, then adds crossing gap points and outline data to each segment. SetParam stores
 * the thickness, depth, gap sizes and grid type, and picks the display scale. The Build methods
 * read those fields, so SetParam should run first or the field defaults apply. Each BuildWineGrid
 * overload derives the sizes, calls CreateWineGrid for raw segments, then calls ComputeOutLine,
 * which changes the segments in place. BuildWineGrid2 follows the same path with √2 fixed, and
 * adds cut lines that trim and shift segments reaching past the box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MELMEMEX.WineGrid
{
    public class WineGrid
    {
        //线挡板宽度
        private float m_fThickness = 18f;
        //粉玻厚度
        public const int _gRound = 2;
        private float m_fBoli = 1f;
        /// <summary>
        /// Depth handed to each segment's GetOutLine in ComputeOutLine and BuildWineGrid2, together
        /// with the thickness and the two gap values below.
        /// </summary>
        private float m_fDepth = 300f;
        /// <summary>
        /// Filled from fQkkfl by SetParam and passed to GetOutLine right after the depth.
        /// </summary>
        private float m_fGapW = 1f;
        //挡板间距
        private float m_fGapD = 4f;
        /// <summary>
        /// Grid type set by SetParam. The Build methods pass it to CreateWineGrid as iType, where
        /// 1, 2 and 3 select the three layouts and any other value yields an empty list. The value
        /// 3 also switches every size formula to the n − 1 slat count.
        /// </summary>
        private int m_WineGridType = 1;
        /// <summary>
        /// Multiplier applied to thickness and spacing in every size formula; it stays 1.0 until
        /// SetParam sets it.
        /// </summary>
        private double m_dDisplayScale = 1.0;

        /// <summary>
        /// Copies the arguments into the fields and picks the display scale. It always returns 0,
        /// so the return value carries no status.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SetParam(float fPanelThickness, float fFbValue,
            float fDepth, float fQkkfl, float fQksfl, int iWineGridType)
        {
            m_fThickness = fPanelThickness;
            m_fBoli = fFbValue;
            m_fDepth = fDepth;
            m_fGapW = fQkkfl;
            m_fGapD = fQksfl;
            m_WineGridType = iWineGridType;
            // Any type other than 3 gets √2 ≈ 1.41421, so a spacing of 100 counts as about 141.4
            // in size sums. Type 3 keeps 1, so its sizes are plain sums of slats and gaps.
            if (m_WineGridType != 3)
            {
                m_dDisplayScale = Math.Sqrt(2);
            }
            else
            {
                m_dDisplayScale = 1.0;
            }
            return 0;
        }


        /// <summary>
        /// 生成格栅
        /// </summary>
        /// <param name="iType">1：共面格栅;2：凹面格栅;3：矩形格栅</param>
        /// <param name="fThickness"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LineSeg> CreateWineGrid(int iType, float fThickness, int iGNumW, int iGNumH, double dInterspace)
        {
            
            // Outer size for n slots between n + 1 slats, all scaled. iGNumW 3, dInterspace 100,
            // fThickness 18 and scale 1 give 3·100 + 4·18 = 372, or about 526.1 at scale √2. Case
            // 3 recomputes both sizes with n − 1 slats.
            double dGridsW = iGNumW * dInterspace * m_dDisplayScale + (iGNumW + 1) * fThickness * m_dDisplayScale;
            double dGridsH = iGNumH * dInterspace * m_dDisplayScale + (iGNumH + 1) * fThickness * m_dDisplayScale;
            // Segments running one way collect here and the crossing set in lTopBottom; the result
            // lists all of lLeftRight first.
            List<LineSeg> lLeftRight = new List<LineSeg>();
            List<LineSeg> lTopBottom = new List<LineSeg>();
            List<LineSeg> lOutList = new List<LineSeg>();

            // An iType outside 1–3 matches no case, so the method returns an empty list.
            switch (iType)
            {
                case 1:
                    //横向按垂直格栅W横排，H竖排
                    //纵向横排格栅W竖排，H横排
                    //矩形格栅W横线数，H竖线数
                    double[] arGridlineW = new double[iGNumW];
                    // Slat positions along each axis. They serve as X for the iGNumW set and as Y
                    // for the iGNumH set.
                    double[] arGridlineH = new double[iGNumH];

                    List<PointF> lLeftStartP;
                    List<PointF> lRightEndP;
                    List<PointF> lTopStartP;
                    List<PointF> lBottomEndP;

                    //横格栅
                    for (int i = 0; i < iGNumW; i++)
                    {
                        // The first position is (dInterspace + 2·fThickness) divided by the scale,
                        // and each later one adds (dInterspace + fThickness) times the scale. With
                        // 100, 18 and √2 that gives about 96.17, then 263.04, then 429.92.
                        if (i == 0)
                        {
                            arGridlineW[i] = (dInterspace + 2 * fThickness) / m_dDisplayScale;
                            continue;
                        }

                        arGridlineW[i] = arGridlineW[i - 1] + (dInterspace + fThickness) * m_dDisplayScale;
                    }

                    //竖格栅
                    for (int i = 0; i < iGNumH; i++)
                    {
                        if (i == 0)
                        {
                            arGridlineH[i] = (dInterspace + 2 * fThickness ) / m_dDisplayScale;
                            continue;
                        }

                        arGridlineH[i] = arGridlineH[i - 1] + (dInterspace + fThickness) * m_dDisplayScale;
                    }

                    // Start and end points are built in matching order and later paired by index.
                    // Starts are iGNumW points on the y = 0 edge, then iGNumH points on the far
                    // edge x = dGridsW − fThickness/scale, each with fThickness/scale taken off Y.
                    // Ends are iGNumH points on x = 0, then iGNumW points on y = dGridsH −
                    // fThickness/scale. Both lists hold iGNumW + iGNumH points, rounded to two
                    // decimals.
                    lLeftStartP = new List<PointF>();
                    lRightEndP = new List<PointF>();
                    for (int i = 0; i < iGNumW; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW[i], _gRound)), 0);
                        lLeftStartP.Add(pF);
                    }
                    for (int i = 0; i < iGNumH; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(dGridsW - fThickness / m_dDisplayScale, _gRound)),
                            Convert.ToSingle(Math.Round(arGridlineH[i] - fThickness / m_dDisplayScale, _gRound)));
                        lLeftStartP.Add(pF);
                    }

                    for (int i = 0; i < iGNumH; i++)
                    {
                        PointF pF = new PointF(0, Convert.ToSingle(Math.Round(arGridlineH[i], _gRound)));
                        lRightEndP.Add(pF);
                    }

                    for (int i = 0; i < iGNumW; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW[i] - fThickness / m_dDisplayScale, _gRound)),
                            Convert.ToSingle(Math.Round(dGridsH - fThickness / m_dDisplayScale, _gRound)));
                        lRightEndP.Add(pF);
                    }

                    // Crossing set: starts are the iGNumH positions in reverse order, pushed in
                    // from x = 0 and down by fThickness/scale, followed by iGNumW points at y =
                    // fThickness·scale. Ends are iGNumW points near the far Y edge, followed by
                    // the iGNumH positions in reverse on x = dGridsW − fThickness·scale.
                    lTopStartP = new List<PointF>();
                    lBottomEndP = new List<PointF>();
                    for (int i = iGNumH - 1; i >= 0; i--)
                    {
                        PointF pF = new PointF(Convert.ToSingle(0 + fThickness / m_dDisplayScale), Convert.ToSingle(Math.Round(arGridlineH[i] + fThickness / m_dDisplayScale, _gRound)));
                        lTopStartP.Add(pF);
                    }
                    for (int i = 0; i < iGNumW; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW[i], _gRound)), Convert.ToSingle(0 + fThickness * m_dDisplayScale));
                        lTopStartP.Add(pF);
                    }

                    for (int i = 0; i < iGNumW; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW[i] - fThickness / m_dDisplayScale, _gRound)), 
                            Convert.ToSingle(Math.Round(dGridsH - fThickness / m_dDisplayScale, _gRound)));
                        lBottomEndP.Add(pF);
                    }

                    for (int i = iGNumH - 1; i >= 0; i--)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(dGridsW - fThickness * m_dDisplayScale, _gRound)), Convert.ToSingle(Math.Round(arGridlineH[i], _gRound)));
                        lBottomEndP.Add(pF);
                    }

                    // Counts match in this case (iGNumW + iGNumH on both sides), so each index
                    // pair becomes one segment. LineSeg receives the thickness, a type code (1
                    // here, 2 for the crossing set), the scale and the two points.
                    if (lLeftStartP.Count == lRightEndP.Count)
                    {
                        for (int i = 0; i < lLeftStartP.Count; i++)
                        {
                            LineSeg bL = new LineSeg(fThickness, 1, m_dDisplayScale, lLeftStartP[i], lRightEndP[i]);
                            lLeftRight.Add(bL);
                        }
                    }

                    if (lTopStartP.Count == lBottomEndP.Count)
                    {
                        for (int i = 0; i < lTopStartP.Count; i++)
                        {
                            LineSeg bL = new LineSeg(fThickness, 2, m_dDisplayScale, lTopStartP[i], lBottomEndP[i]);
                            lTopBottom.Add(bL);
                        }
                    }


                    break;
                // Same scheme as case 1, shifted one slot inward. Positions start at
                // (2·dInterspace + 3·fThickness)/scale, about 179.61 for 100, 18 and √2.
                // arGridlineEH holds a second series starting at fThickness/scale that supplies
                // the Y values for the crossing set.
                case 2:
                    double[] arGridlineW2 = new double[iGNumW];
                    double[] arGridlineSH = new double[iGNumH];
                    double[] arGridlineEH = new double[iGNumH];

                    //横格栅
                    for (int i = 0; i < iGNumW; i++)
                    {
                        if (i == 0)
                        {
                            arGridlineW2[i] = (2 * dInterspace + 3 * fThickness) / m_dDisplayScale;
                            continue;
                        }

                        arGridlineW2[i] = arGridlineW2[i - 1] + (dInterspace + fThickness) * m_dDisplayScale;
                    }

                    //竖格栅
                    for (int i = 0; i < iGNumH; i++)
                    {
                        if (i == 0)
                        {
                            arGridlineSH[i] = (2 * dInterspace + 3 * fThickness) / m_dDisplayScale;
                            arGridlineEH[i] = fThickness / m_dDisplayScale;
                            continue;
                        }

                        arGridlineSH[i] = arGridlineSH[i - 1] + (dInterspace + fThickness) * m_dDisplayScale;
                        arGridlineEH[i] = arGridlineEH[i - 1] + (dInterspace + fThickness) * m_dDisplayScale;
                    }

                    lLeftStartP = new List<PointF>();
                    lRightEndP = new List<PointF>();
                    for (int i = 0; i < iGNumW; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW2[i], _gRound)), 0);
                        lLeftStartP.Add(pF);
                    }
                    // Only iGNumH − 1 far-edge starts are added here, and only iGNumW − 1 far-edge
                    // ends below. Both lists therefore hold iGNumW + iGNumH − 1 points and still
                    // pair one to one.
                    for (int i = 0; i < iGNumH - 1; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(dGridsW - fThickness / m_dDisplayScale, _gRound)),
                            Convert.ToSingle(Math.Round(arGridlineSH[i] - fThickness / m_dDisplayScale, _gRound)));
                        lLeftStartP.Add(pF);
                    }

                    for (int i = 0; i < iGNumH; i++)
                    {
                        PointF pF = new PointF(0, Convert.ToSingle(Math.Round(arGridlineSH[i], _gRound)));
                        lRightEndP.Add(pF);
                    }

                    for (int i = 0; i < iGNumW - 1; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW2[i] - fThickness / m_dDisplayScale, _gRound)),
                            Convert.ToSingle(Math.Round(dGridsH - fThickness / m_dDisplayScale, _gRound)));
                        lRightEndP.Add(pF);
                    }

                    lTopStartP = new List<PointF>();
                    lBottomEndP = new List<PointF>();
                    for (int i = iGNumH - 1; i >= 0; i--)
                    {
                        PointF pF = new PointF(Convert.ToSingle(0 + fThickness / m_dDisplayScale), Convert.ToSingle(Math.Round(arGridlineEH[i] + fThickness / m_dDisplayScale, _gRound)));
                        // The outermost start (i = 0, added last) sits on x = 0 at the unshifted
                        // arGridlineEH[0], instead of being pushed in by fThickness/scale.
                        if (i == 0)
                        {
                            pF.X = 0;
                            pF.Y = Convert.ToSingle(Math.Round(arGridlineEH[i], _gRound));
                        }
                        lTopStartP.Add(pF);
                    }
                    // Only iGNumW − 1 starts go along this edge, matched by the iGNumH − 1
                    // far-edge ends below, so this set also holds iGNumW + iGNumH − 1 points per
                    // list.
                    for (int i = 0; i < iGNumW - 1; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW2[i], _gRound)), Convert.ToSingle(0 + fThickness * m_dDisplayScale));
                        lTopStartP.Add(pF);
                    }

                    for (int i = 0; i < iGNumW; i++)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(arGridlineW2[i] - fThickness / m_dDisplayScale, _gRound)),
                           Convert.ToSingle(Math.Round(dGridsH - fThickness / m_dDisplayScale, _gRound)));
                        // The last end is placed on the raw position and on dGridsH itself,
                        // without the fThickness/scale inset used for the others.
                        if (i == iGNumW - 1)
                        {
                            pF.X = Convert.ToSingle(Math.Round(arGridlineW2[i], _gRound));
                            pF.Y = Convert.ToSingle(Math.Round(dGridsH, _gRound));
                        }
                        lBottomEndP.Add(pF);
                    }

                    // The loop stops at i > 0, so arGridlineEH[0] gets no far-edge end; that value
                    // is used only as a start above.
                    for (int i = iGNumH - 1; i > 0; i--)
                    {
                        PointF pF = new PointF(Convert.ToSingle(Math.Round(dGridsW - fThickness * m_dDisplayScale, _gRound)), Convert.ToSingle(Math.Round(arGridlineEH[i], _gRound)));
                        lBottomEndP.Add(pF);
                    }

                    if (lLeftStartP.Count == lRightEndP.Count)
                    {
                        for (int i = 0; i < lLeftStartP.Count; i++)
                        {
                            LineSeg bL = new LineSeg(fThickness, 1, m_dDisplayScale, lLeftStartP[i], lRightEndP[i]);
                            lLeftRight.Add(bL);
                        }
                    }

                    if (lTopStartP.Count == lBottomEndP.Count)
                    {
                        for (int i = 0; i < lTopStartP.Count; i++)
                        {
                            LineSeg bL = new LineSeg(fThickness, 2, m_dDisplayScale, lTopStartP[i], lBottomEndP[i]);
                            lTopBottom.Add(bL);
                        }
                    }

                    break;
                // The rectangular layout has no border slats, since n cells need only n − 1
                // dividers. iGNumW 3, dInterspace 100 and fThickness 18 at scale 1 give 3·100 +
                // 2·18 = 336.
                case 3:
                    // 矩形格栅
                    dGridsW = iGNumW * dInterspace * m_dDisplayScale + (iGNumW - 1) * fThickness * m_dDisplayScale;
                    dGridsH = iGNumH * dInterspace * m_dDisplayScale + (iGNumH - 1) * fThickness * m_dDisplayScale;
                    // These arrays are sized iGNumW − 1 and iGNumH − 1, so a count of 0 makes the
                    // size negative and the allocation throws OverflowException.
                    double[] lineW = new double[iGNumW - 1];
                    double[] lineH = new double[iGNumH - 1];

                    // Dividers sit at multiples of dInterspace + fThickness, without the scale.
                    // That puts them at 118 and 236 for the example above, each spanning 0 to
                    // dGridsH with type code 3.
                    for (int i = 0; i < iGNumW - 1; i++)
                    {
                        PointF sPF = new PointF((float)((dInterspace + fThickness) * (i + 1)), 0);
                        PointF ePF = new PointF((float)((dInterspace + fThickness) * (i + 1)), (float)dGridsH);
                        LineSeg bw1 = new LineSeg(fThickness, 3, m_dDisplayScale, sPF, ePF);
                        lLeftRight.Add(bw1);
                    }


                    // The crossing dividers run across the full width at the same pitch with type
                    // code 4, so ComputeOutLine pairs them with the type-3 set.
                    for (int i = 0; i < iGNumH - 1; i++)
                    {
                        PointF sPF = new PointF(0, (float)((dInterspace + fThickness) * (i + 1)));
                        PointF ePF = new PointF((float)dGridsW, (float)((dInterspace + fThickness) * (i + 1)));
                        LineSeg bw1 = new LineSeg(fThickness, 4, m_dDisplayScale, sPF, ePF);
                        lTopBottom.Add(bw1);
                    }
                    break;
            }

            // Callers receive the first set followed by the crossing set. ComputeOutLine and
            // BuildWineGrid2 select segments by _iType, not by position.
            lOutList.AddRange(lLeftRight);
            lOutList.AddRange(lTopBottom);
            return lOutList;
        }


        /// <summary>
        /// 设置栅格参数
        /// </summary>
        /// <param name="iGNumW">格栅数量</param>
        /// <param name="iGNumH">格栅数量</param>
        /// <param name="dInterspace">格栅间距</param>
        /// <param name="dOutJGW">栅格宽度</param>
        /// <param name="dOutJGH">栅格高度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LineSeg> BuildWineGrid(int iGNumW, int iGNumH,
          double dInterspace, out double dOutJGW, out double dOutJGH)
        {
            
            // Reports the outer size for the requested counts using the same formulas as
            // CreateWineGrid: n slots plus n + 1 slats, or n − 1 slats for type 3. Both outputs
            // are in scaled units.
            dOutJGW = (iGNumW * dInterspace * m_dDisplayScale + (iGNumW + 1) * m_fThickness * m_dDisplayScale);
            dOutJGH = (iGNumH * dInterspace * m_dDisplayScale + (iGNumH + 1) * m_fThickness * m_dDisplayScale);
            if (m_WineGridType == 3)
            {
                dOutJGW = (iGNumW * dInterspace * m_dDisplayScale + (iGNumW - 1) * m_fThickness * m_dDisplayScale);
                dOutJGH = (iGNumH * dInterspace * m_dDisplayScale + (iGNumH - 1) * m_fThickness * m_dDisplayScale);
            }
            // Segments come back raw; ComputeOutLine then adds gap points and outlines to the same
            // objects before they are returned.
            List<LineSeg> oDaList = CreateWineGrid(m_WineGridType, m_fThickness, iGNumW, iGNumH, dInterspace);
            ComputeOutLine(oDaList);
            return oDaList;
        }


        /// <summary>
        /// 设置栅格参数
        /// </summary>
        /// <param name="dJGWidth">矩格宽度</param>
        /// <param name="dJGHeight">矩格高度</param>
        /// <param name="iGInNum">格数</param>
        /// <param name="iGNumType">布置格栅的种类</param>
        /// <param name="iGOutNum">输出格栅数量</param>
        /// <param name="dInterspace">格栅间距</param>
        /// <param name="dJGLenght2">栅格实际布置的宽度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LineSeg> BuildWineGrid(double dJGWidth, double dJGHeight,
          int iGInNum, int iGNumType, out int iGOutNum,
          out double dInterspace, out double dJGLenght2)
        {
            // Given a box and a slot count along one axis, solves the spacing that fills that axis
            // exactly and fits as many slots as possible along the other. With iGNumType 0 the
            // count divides dJGWidth: width 600, 3 slots, thickness 18 and scale √2 give (600 −
            // 4·18·1.414)/(3·1.414) ≈ 117.42.
            List<LineSeg> oDaList = new List<LineSeg>();
            if (iGNumType == 0)
            {
                dInterspace = (dJGWidth - (iGInNum + 1) * m_fThickness * m_dDisplayScale) / (iGInNum * m_dDisplayScale);
                double dGTemp = (dJGHeight - m_fThickness * m_dDisplayScale);
                double dGTemp1 = (m_dDisplayScale * (m_fThickness + dInterspace));
                // A height of 800 then allows (800 − 25.46)/(1.414·135.42) ≈ 4.04 slots, truncated
                // to 4. That uses a length of about 791.5, which stays within the height.
                double dGTemp2 = dGTemp / dGTemp1;
                // Rounding to six places before the cast keeps a quotient such as 3.9999999 from
                // floating error at 4, instead of truncating it to 3.
                dGTemp2 = Math.Round(dGTemp2, 6);
                iGOutNum = (int)dGTemp2;
                dJGLenght2 = iGOutNum * dInterspace * m_dDisplayScale + (iGOutNum + 1) * m_fThickness * m_dDisplayScale;
                // Type 3 has n − 1 dividers, so the spacing is (600 − 2·18)/3 = 188 at scale 1.
                // Height 800 gives (800 − 188)/206 ≈ 2.97, truncated to 2, a used length of 3·188
                // + 2·18 = 600, and a cell count of 3 after the increment. This quotient is not
                // rounded to six places first.
                if (m_WineGridType == 3)
                {
                    dInterspace = (dJGWidth - (iGInNum - 1) * m_fThickness * m_dDisplayScale) / (iGInNum * m_dDisplayScale);
                    dGTemp = (dJGHeight - dInterspace);
                    dGTemp1 = ((dInterspace + m_fThickness) * m_dDisplayScale);
                    dGTemp2 = dGTemp / dGTemp1;
                    iGOutNum = (int)dGTemp2;
                    dJGLenght2 = (iGOutNum + 1) * dInterspace * m_dDisplayScale + (iGOutNum) * m_fThickness * m_dDisplayScale;
                    iGOutNum = iGOutNum + 1; //为了栅格数量正确
                }
                // The given count goes in as iGNumW and the derived count as iGNumH; the other
                // branch swaps them.
                oDaList = CreateWineGrid(m_WineGridType, m_fThickness, iGInNum, iGOutNum, dInterspace);
            }
            else
            {
                // Any iGNumType other than 0 applies the same formulas with width and height
                // exchanged. The count then divides dJGHeight and the fitted count runs along
                // dJGWidth.
                dInterspace = (dJGHeight - (iGInNum + 1) * m_fThickness * m_dDisplayScale) / (iGInNum * m_dDisplayScale);
                double dGTemp = (dJGWidth - m_fThickness * m_dDisplayScale);
                double dGTemp1 = (m_dDisplayScale * (m_fThickness + dInterspace));
                double dGTemp2 = dGTemp / dGTemp1;
                dGTemp2 = Math.Round(dGTemp2, 6);
                iGOutNum = (int)dGTemp2;
                dJGLenght2 = iGOutNum * dInterspace * m_dDisplayScale + (iGOutNum + 1) * m_fThickness * m_dDisplayScale;
                if (m_WineGridType == 3)
                {
                    dInterspace = (dJGHeight - (iGInNum - 1) * m_fThickness * m_dDisplayScale) / (iGInNum * m_dDisplayScale);
                    dGTemp = (dJGWidth - dInterspace);
                    dGTemp1 = ((dInterspace + m_fThickness) * m_dDisplayScale);
                    dGTemp2 = dGTemp / dGTemp1;
                    iGOutNum = (int)dGTemp2;
                    dJGLenght2 = (iGOutNum + 1) * dInterspace * m_dDisplayScale + (iGOutNum) * m_fThickness * m_dDisplayScale;
                    iGOutNum = iGOutNum + 1; //为了栅格数量正确
                }
                oDaList = CreateWineGrid(m_WineGridType, m_fThickness, iGOutNum, iGInNum, dInterspace);
            }
            // Runs on whatever CreateWineGrid produced; with an empty list none of its loops do
            // anything.
            ComputeOutLine(oDaList);
            return oDaList;
        }


        /// <summary>
        /// Records where slats cross, then builds each outline. Segments with _iType 1 or 4 form
        /// one group and 2 or 3 the other, so sets 1 and 2 meet each other and the rectangular
        /// dividers 3 meet 4. Every pair is tested, so the cost is one group's size times the
        /// other's. Other type codes skip the crossing test but still get an outline at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComputeOutLine(List<LineSeg> oDaList)
        {
            List<LineSeg> lOLeft = new List<LineSeg>();
            List<LineSeg> lORight = new List<LineSeg>();
            foreach (LineSeg item in oDaList)
            {
                if (item._iType == 1 || item._iType == 4)
                {
                    lOLeft.Add(item);
                }
                else if (item._iType == 2 || item._iType == 3)
                {
                    lORight.Add(item);
                }
            }

            foreach (LineSeg item1 in lOLeft)
            {
                foreach (LineSeg item2 in lORight)
                {
                    PointF ipT = new PointF(0, 0);
                    // On a hit, both segments get a point half a thickness from the crossing,
                    // divided by the scale. Thickness 18 at √2 gives about 6.36 per axis; at scale
                    // 1 it is exactly 9.
                    if (LineIntersection.SegmentGeometry.Intersect(item1, item2, out ipT))
                    {
                        // item1 can only be type 1 or 4 here, so this splits the first layouts
                        // from the rectangular one. Type 1 offsets X by +half for both, and Y by
                        // −half for item1 and +half for item2. Type 4 offsets both points by −half
                        // on each axis.
                        if (item1._iType == 1 || item1._iType == 2)
                        {
                            item1._GapList.Add(new PointF(ipT.X + m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale), ipT.Y - m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale)));
                            item2._GapList.Add(new PointF(ipT.X + m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale), ipT.Y + m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale)));
                        }
                        else
                        {
                            item1._GapList.Add(new PointF(ipT.X - m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale), ipT.Y - m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale)));
                            item2._GapList.Add(new PointF(ipT.X - m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale), ipT.Y - m_fThickness / 2 / Convert.ToSingle(m_dDisplayScale)));
                        }

                    }

                }
            }
            // This pass comes after all gap points are added, so every segment's _GapList is final
            // before GetOutLine is called on it. The result replaces _OutLineList.
            foreach (var item in oDaList)
            {
                item._OutLineList = item.GetOutLine(m_fThickness, m_fDepth, m_fGapW, m_fGapD);
            }
        }




        /// <summary>
        /// 设置栅格参数(圆形格栅)
        /// </summary>
        /// <param name="dJGW"></param>
        /// <param name="dJGH"></param>
        /// <param name="iGNum"></param>
        /// <param name="dQGValue"></param>
        /// <param name="iGNumType"></param>
        /// <param name="iQGFS"></param>
        /// <param name="dOutInterspace"></param>
        /// <param name="iOutOGNum"></param>
        /// <param name="dOutOJGValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LineSeg> BuildWineGrid2(double dJGW, double dJGH, int iGNum, double dQGValue,
            int iGNumType, int iQGFS, out double dOutInterspace, out int iOutOGNum,
            out double dOutOJGValue)
        {
            // Sizes here use Math.Sqrt(2) directly rather than m_dDisplayScale. Only iGNumType 0
            // and 1 are handled; any other value leaves oDaList null, and the later foreach over
            // relist then throws NullReferenceException.
            List<LineSeg> oDaList = null;
            List<LineSeg> lCutList = new List<LineSeg>();
            double dInterspace = 0;
            // Holds the fitted count as a double so Math.Floor can act on it. It is converted with
            // Convert.ToInt32 when passed on and when reported.
            double iGNumW = 0;
            double dGTemp = 0;

            if (iGNumType == 0)
            {
                // Spacing and fitted count follow the first BuildWineGrid overload, but the count
                // is floored and then raised by one when the uncovered remainder exceeds dQGValue.
                // With dJGW 600, 3 slots and thickness 18, the spacing is ≈ 117.42. dJGH 800 fits
                // 4 slots using ≈ 791.5, leaving 8.5, so a dQGValue of 5 raises this to 5 slots
                // and ≈ 983.0, an overshoot of ≈ 183.0.
                dInterspace = (dJGW - (iGNum + 1) * m_fThickness * Math.Sqrt(2)) / (iGNum * Math.Sqrt(2));
                iGNumW = (dJGH - m_fThickness * Math.Sqrt(2)) / ((dInterspace + m_fThickness) * Math.Sqrt(2));
                iGNumW = Math.Floor(iGNumW);
                dGTemp = iGNumW * dInterspace * Math.Sqrt(2) + (iGNumW + 1) * m_fThickness * Math.Sqrt(2);
                if (dJGH - dGTemp > dQGValue)
                {
                    iGNumW = iGNumW + 1;
                    dGTemp = iGNumW * dInterspace * Math.Sqrt(2) + (iGNumW + 1) * m_fThickness * Math.Sqrt(2);
                }
                oDaList = CreateWineGrid(m_WineGridType, m_fThickness, iGNum, Convert.ToInt32(iGNumW), dInterspace);
                // Only an overshoot creates cut lines. iQGFS 0 trims all of it from the y = 0
                // side, 1 all from the far side at y = dJGH, and 2 half from each side, at
                // overshoot/2 and dJGH + overshoot/2. _iTangentLine 1 keeps what lies beyond the
                // line and 2 what lies before it. Any other iQGFS makes no cut.
                if (dGTemp - dJGH > 0)
                {
                    if (iQGFS == 0)
                    {
                        PointF pStar = new PointF(0, Convert.ToSingle(dGTemp - dJGH));
                        PointF pEnd = new PointF(Convert.ToSingle(dJGW), Convert.ToSingle(dGTemp - dJGH));
                        LineSeg line = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line._iTangentLine = 1;
                        lCutList.Add(line);
                    }
                    else if (iQGFS == 1)
                    {
                        PointF pStar = new PointF(0, Convert.ToSingle(dJGH));
                        PointF pEnd = new PointF(Convert.ToSingle(dJGW), Convert.ToSingle(dJGH));
                        LineSeg line = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line._iTangentLine = 2;
                        lCutList.Add(line);
                    }
                    else if (iQGFS == 2)
                    {
                        PointF pStar = new PointF(0, Convert.ToSingle((dGTemp - dJGH) / 2));
                        PointF pEnd = new PointF(Convert.ToSingle(dJGW), Convert.ToSingle((dGTemp - dJGH) / 2));
                        LineSeg line = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line._iTangentLine = 1;
                        lCutList.Add(line);

                        pStar = new PointF(0, Convert.ToSingle((dGTemp + dJGH) / 2));
                        pEnd = new PointF(Convert.ToSingle(dJGW), Convert.ToSingle((dGTemp + dJGH) / 2));
                        LineSeg line2 = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line2._iTangentLine = 2;
                        lCutList.Add(line2);
                    }
                }
            }
            else if (iGNumType == 1)
            {
                dInterspace = (dJGH - (iGNum + 1) * m_fThickness * Math.Sqrt(2)) / (iGNum * Math.Sqrt(2));
                iGNumW = (dJGW - m_fThickness * Math.Sqrt(2)) / ((dInterspace + m_fThickness) * Math.Sqrt(2));
                iGNumW = Math.Floor(iGNumW);
                dGTemp = iGNumW * dInterspace * Math.Sqrt(2) + (iGNumW + 1) * m_fThickness * Math.Sqrt(2);
                if (dJGW - dGTemp > dQGValue)
                {
                    iGNumW = iGNumW + 1;
                    dGTemp = iGNumW * dInterspace * Math.Sqrt(2) + (iGNumW + 1) * m_fThickness * Math.Sqrt(2);
                }

                oDaList = CreateWineGrid(m_WineGridType, m_fThickness, Convert.ToInt32(iGNumW), iGNum, dInterspace);


                // Same cut choices on the X axis, with _iTangentLine 3 for the near-side line and
                // 4 for the far-side line.
                if (dGTemp - dJGW > 0)
                {
                    if (iQGFS == 0)
                    {
                        PointF pStar = new PointF(Convert.ToSingle(dGTemp - dJGW), 0);
                        PointF pEnd = new PointF(Convert.ToSingle(dGTemp - dJGW), Convert.ToSingle(dJGH));
                        LineSeg line = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line._iTangentLine = 3;
                        lCutList.Add(line);
                    }
                    else if (iQGFS == 1)
                    {
                        PointF pStar = new PointF(Convert.ToSingle(dJGW), 0);
                        PointF pEnd = new PointF(Convert.ToSingle(dJGW), Convert.ToSingle(dJGH));
                        LineSeg line = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line._iTangentLine = 4;
                        lCutList.Add(line);
                    }
                    else if (iQGFS == 2)
                    {
                        PointF pStar = new PointF(Convert.ToSingle((dGTemp - dJGW) / 2), 0);
                        PointF pEnd = new PointF(Convert.ToSingle((dGTemp - dJGW) / 2), Convert.ToSingle(dJGH));
                        LineSeg line = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line._iTangentLine = 3;
                        lCutList.Add(line);

                        pStar = new PointF(Convert.ToSingle((dGTemp + dJGW) / 2), 0);
                        pEnd = new PointF(Convert.ToSingle((dGTemp + dJGW) / 2), Convert.ToSingle(dJGH));
                        LineSeg line2 = new LineSeg(m_fThickness, 0, m_dDisplayScale, pStar, pEnd);
                        line2._iTangentLine = 4;
                        lCutList.Add(line2);
                    }
                }
            }

            //切割顶点
            List<LineSeg> relist = new List<LineSeg>();
            // With no cut lines, every segment is kept untouched (the else branch). Otherwise
            // relist gathers only the segments that survive the first cut line.
            if (lCutList.Count > 0)
            {
                // fmovey comes only from a tangent-1 line and fmovex only from a tangent-3 line.
                // After trimming, the kept segments therefore shift back by the near-side cut,
                // while a far-side cut alone (iQGFS 1) leaves them unmoved.
                float fmovex = 0;
                float fmovey = 0;
                foreach (LineSeg item in lCutList)
                {
                    if (item._iTangentLine == 1)
                    {
                        fmovey = item._pA.Y;
                    }
                    else if (item._iTangentLine == 3)
                    {
                        fmovex = item._pA.X;
                    }

                    foreach (LineSeg item2 in oDaList)
                    {
                        // Each segment supplies a reference line for this side through
                        // GetTangentLineSeg. x is its slope and T its Y intercept, so y = x·X + T
                        // passes through both endpoints; this needs the endpoints to differ in X.
                        StraightLine sl = item2.GetTangentLineSeg(item._iTangentLine);
                        double x = (sl._pB.Y - sl._pA.Y) / (sl._pB.X - sl._pA.X);
                        double T = (sl._pB.X * sl._pA.Y - sl._pA.X * sl._pB.Y) / (sl._pB.X - sl._pA.X);
                        PointF npf;
                        if (item._iTangentLine == 1)
                        {
                            // npf is where the reference line meets the horizontal cut. A segment
                            // whose reference line reaches past the cut is kept. If that line's
                            // start lies before the cut, the segment's start moves onto the cut:
                            // directly for type 1, and offset by (−t/√2, +t/√2) for type 2, where
                            // t is the thickness.
                            npf = new PointF(Convert.ToSingle(((item._pA.Y - T) / x)), item._pA.Y);
                            if (sl._pA.Y > item._pA.Y || sl._pB.Y > item._pA.Y)
                            {
                                if (sl._pA.Y < item._pA.Y)
                                {
                                    if (item2._iType == 1)
                                    {
                                        item2._pA.X = npf.X;
                                        item2._pA.Y = npf.Y;
                                    }
                                    else if (item2._iType == 2)
                                    {
                                        item2._pA.X = npf.X - m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                        item2._pA.Y = npf.Y + m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                    }
                                }
                                // Only the first cut line adds to relist, so with two cut lines
                                // the first one decides the kept set and no segment is added
                                // twice. The second line only trims.
                                if (lCutList.IndexOf(item)==0)
                                {
                                    relist.Add(item2);
                                }
                            }
                        }
                        else if (item._iTangentLine == 2)
                        {
                            // Mirror case for the far horizontal cut. Segments reaching before it
                            // are kept, and an end beyond it is pulled back: offset by (−t/√2,
                            // −t/√2) for type 1, placed directly for type 2.
                            npf = new PointF(Convert.ToSingle(((item._pA.Y - T) / x)), item._pA.Y);
                            if (sl._pA.Y < item._pA.Y || sl._pB.Y < item._pA.Y)
                            {
                                if (sl._pB.Y > item._pA.Y)
                                {
                                    if (item2._iType == 1)
                                    {
                                        item2._pB.X = npf.X - m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                        item2._pB.Y = npf.Y - m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                    }
                                    else if (item2._iType == 2)
                                    {
                                        item2._pB.X = npf.X;
                                        item2._pB.Y = npf.Y;
                                    }

                                }
                                if (lCutList.IndexOf(item) == 0)
                                {
                                    relist.Add(item2);
                                }

                            }
                        }
                        else if (item._iTangentLine == 3)
                        {
                            // For vertical cuts, npf takes the cut's X and Y = x·X + T. Type 1
                            // moves its end and type 2 its start onto the cut when the reference
                            // line's matching point lies before it. Segments lying wholly before
                            // the cut are left out of relist.
                            npf = new PointF(item._pA.X, Convert.ToSingle(x * item._pA.X + T));
                            if (sl._pA.X > item._pA.X || sl._pB.X > item._pA.X)
                            {
                                if (item2._iType == 1)
                                {
                                    if (sl._pB.X<item._pA.X)
                                    {
                                        item2._pB.X = npf.X;
                                        item2._pB.Y = npf.Y;
                                    }
                                }
                                else if (item2._iType == 2)
                                {
                                    if (sl._pA.X<item._pA.X)
                                    {
                                        item2._pA.X = npf.X;
                                        item2._pA.Y = npf.Y;
                                    }
                                }
                                if (lCutList.IndexOf(item) == 0)
                                {
                                    relist.Add(item2);
                                }


                            }
                        }
                        else  if (item._iTangentLine == 4)
                        {
                            // The far vertical cut keeps segments reaching before it. Type 1 moves
                            // its start and type 2 its end back onto the cut, with offsets of t/√2
                            // on each axis.
                            npf = new PointF(item._pA.X, Convert.ToSingle(x *item._pA.X + T));
                            if (sl._pA.X < item._pA.X || sl._pB.X < item._pA.X)
                            {
                                if (item2._iType == 1)
                                {
                                    if (sl._pA.X > item._pA.X)
                                    {
                                        item2._pA.X = npf.X - m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                        item2._pA.Y = npf.Y - m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                    }
                                }
                                else if (item2._iType == 2)
                                {
                                    if (sl._pB.X > item._pA.X)
                                    {
                                        item2._pB.X = npf.X - m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                        item2._pB.Y = npf.Y + m_fThickness / Convert.ToSingle(Math.Sqrt(2));
                                    }
                                }
                                if (lCutList.IndexOf(item) == 0)
                                {
                                    relist.Add(item2);
                                }

                            }
                        }
                    }
                }
                    // Subtracting the near-side cut position brings the cut edge to zero. An
                    // overshoot of 30 with iQGFS 0 moves every kept segment by 30; with iQGFS 2 it
                    // moves them by 15.
                    foreach (LineSeg item in relist)
                    {
                        item._pA.X -= fmovex;
                        item._pA.Y -= fmovey;
                        item._pB.X -= fmovex;
                        item._pB.Y -= fmovey;
                    }
            }
            else
            {
                relist = oDaList;
            }


            // This crossing pass repeats ComputeOutLine's for types 1 and 2 only, with the
            // half-thickness offset fixed at t/2/√2 (about 6.36 for 18) and always +half on X. It
            // runs on the trimmed, shifted segments, so gap points follow their new positions.
            List<LineSeg> lOLeft = new List<LineSeg>();
            List<LineSeg> lORight = new List<LineSeg>();
            foreach (LineSeg item in relist)
            {
                if (item._iType == 1)
                {
                    lOLeft.Add(item);
                }
                else if (item._iType == 2)
                {
                    lORight.Add(item);
                }
            }


            foreach (LineSeg item1 in lOLeft)
            {
                foreach (LineSeg item2 in lORight)
                {
                    PointF ipT = new PointF(0, 0);
                    if (LineIntersection.SegmentGeometry.Intersect(item1, item2, out ipT))
                    {
                        item1._GapList.Add(new PointF(ipT.X + m_fThickness / 2f / Convert.ToSingle(Math.Sqrt(2)),
                            ipT.Y - m_fThickness / 2f / Convert.ToSingle(Math.Sqrt(2))));
                        item2._GapList.Add(new PointF(ipT.X + m_fThickness / 2f / Convert.ToSingle(Math.Sqrt(2)),
                            ipT.Y + m_fThickness / 2f / Convert.ToSingle(Math.Sqrt(2))));
                    }

                }
            }

            foreach (var item in relist)
            {
                item._OutLineList = item.GetOutLine(m_fThickness, m_fDepth, m_fGapW, m_fGapD);
            }

            // Reports the spacing, the fitted count as an int, and the length dGTemp that the
            // uncut grid would need, which exceeds the box by whatever was cut.
            dOutInterspace = dInterspace;
            iOutOGNum = Convert.ToInt32(iGNumW);
            dOutOJGValue = dGTemp;

            return relist;
        }
    }
}
