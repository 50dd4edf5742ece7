/*
 * Builds a grid of slats, 3 across and 2 down at 100 spacing, then prints the overall size and
 * each slat's type, endpoints, length and notch count.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.WineGrid;

// 共面格栅: 板厚 18, 深 300, 切口宽放量 1, 切口深放量 4; 横 3 格, 竖 2 格, 间距 100
WineGrid oGrid = new WineGrid();
oGrid.SetParam(18f, 1f, 300f, 1f, 4f, 1);
// The overall width and height come back through the out parameters.
List<LineSeg> lSlats = oGrid.BuildWineGrid(3, 2, 100d, out double dWidth, out double dHeight);

Console.WriteLine($"grid {dWidth:0.00} x {dHeight:0.00}, {lSlats.Count} slats");
foreach (LineSeg oSlat in lSlats)
{
    Console.WriteLine($"type {oSlat._iType}: A({oSlat._pA.X:0.00}, {oSlat._pA.Y:0.00}) B({oSlat._pB.X:0.00}, {oSlat._pB.Y:0.00}) length {oSlat.GetLength():0.00}, {oSlat._GapList.Count} notches");
}
