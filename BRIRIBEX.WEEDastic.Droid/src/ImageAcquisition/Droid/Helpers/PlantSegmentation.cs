/*
 * Turns a raw BGR pixel array into a coarse excess-green grid and labels the grid's connected
 * green regions. The plant's cell count, share, bounds and outline sharpness are kept as
 * properties. Analyse builds the grid and runs FindPlant, which fills _plant before
 * MeasureSharpness reads it. All results are in grid cells except PlantBounds, which is in pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Droid.Helpers
{
    /// <summary>
    /// Finds the plant in a BGR frame: the frame is averaged into cells of a grid (at most GridSide cells a side),
    /// a cell is green when its excess-green index 2G - R - B is above ExcessGreenThreshold, and the plant is the
    /// largest 8-connected green region together with the green regions of at least a tenth of its size.
    /// </summary>
    internal sealed class PlantSegmentation
    {
        private const int ExcessGreenThreshold = 24;
        private const int GridSide = 480;

        private readonly int _step, _gridWidth, _gridHeight;
        private readonly float[] _excessGreen;
        private readonly bool[] _plant;

        private PlantSegmentation(int step, int gridWidth, int gridHeight, float[] excessGreen)
        {
            _step = step;
            _gridWidth = gridWidth;
            _gridHeight = gridHeight;
            _excessGreen = excessGreen;
            _plant = new bool[excessGreen.Length];
        }

        /// <summary>Share of the frame covered by the plant, 0..1.</summary>
        public double PlantFraction { get; private set; }

        /// <summary>Number of grid cells of the plant.</summary>
        public int PlantCells { get; private set; }

        /// <summary>The plant's bounding box in frame pixels; empty when there is no plant.</summary>
        public Rectangle PlantBounds { get; private set; }

        /// <summary>
        /// Edge sharpness of the plant outline: the mean excess-green gradient across the outline (per grid cell)
        /// over the plant/background contrast. About 0.5 for a crisp edge, 1/w for an edge blurred over w cells.
        /// </summary>
        public double Sharpness { get; private set; }

        /// <param name="bgr">Pixels as [row, column, channel], channels blue, green, red.</param>
        public static PlantSegmentation Analyse(byte[,,] bgr)
        {
            int height = bgr.GetLength(0), width = bgr.GetLength(1);
            // Ceiling division sets the cell side: a 1920x1080 frame gives (1920 + 479) / 480 = 4,
            // so a 480x270 grid. Frames up to 480 pixels keep step 1.
            var step = Math.Max(1, (Math.Max(width, height) + GridSide - 1) / GridSide);
            // Rounding up gives the last partial column and row of pixels their own cells.
            int gridWidth = (width + step - 1) / step, gridHeight = (height + step - 1) / step;
            var sums = new float[gridWidth * gridHeight];
            var counts = new int[gridWidth * gridHeight];
            for (var y = 0; y < height; y++)
            {
                var cellRow = (y / step) * gridWidth;
                for (var x = 0; x < width; x++)
                {
                    var cell = cellRow + x / step;
                    // Channel 1 is green, 2 red and 0 blue. The bytes add as ints, so B 40, G 120,
                    // R 60 gives 240 - 60 - 40 = 140.
                    sums[cell] += 2 * bgr[y, x, 1] - bgr[y, x, 2] - bgr[y, x, 0];
                    counts[cell]++;
                }
            }

            for (var i = 0; i < sums.Length; i++)
                sums[i] /= Math.Max(1, counts[i]);

            var result = new PlantSegmentation(step, gridWidth, gridHeight, sums);
            result.FindPlant(width, height);
            return result;
        }

        private void FindPlant(int width, int height)
        {
            // Label 0 means unvisited or not green. Region n carries label n and sits at index n -
            // 1 in regions.
            var label = new int[_excessGreen.Length];
            var regions = new List<(int Size, int MinX, int MinY, int MaxX, int MaxY)>();
            // An explicit stack floods each region iteratively, so region size is not bound by
            // call depth.
            var stack = new Stack<int>();
            for (var start = 0; start < label.Length; start++)
            {
                if (label[start] != 0 || _excessGreen[start] <= ExcessGreenThreshold)
                    continue;
                var id = regions.Count + 1;
                (int Size, int MinX, int MinY, int MaxX, int MaxY) region = (0, int.MaxValue, int.MaxValue, -1, -1);
                // Labelling a cell when it is pushed, not when it is popped, puts each cell on the
                // stack only once.
                label[start] = id;
                stack.Push(start);
                while (stack.Count > 0)
                {
                    var cell = stack.Pop();
                    int cx = cell % _gridWidth, cy = cell / _gridWidth;
                    region = (region.Size + 1, Math.Min(region.MinX, cx), Math.Min(region.MinY, cy),
                        Math.Max(region.MaxX, cx), Math.Max(region.MaxY, cy));
                    // The 3x3 window is clipped at the grid edge. The centre cell is already
                    // labelled, so it is skipped.
                    for (var ny = Math.Max(0, cy - 1); ny <= Math.Min(_gridHeight - 1, cy + 1); ny++)
                    {
                        for (var nx = Math.Max(0, cx - 1); nx <= Math.Min(_gridWidth - 1, cx + 1); nx++)
                        {
                            var next = ny * _gridWidth + nx;
                            if (label[next] == 0 && _excessGreen[next] > ExcessGreenThreshold)
                            {
                                label[next] = id;
                                stack.Push(next);
                            }
                        }
                    }
                }

                regions.Add(region);
            }

            // Without green cells the properties keep their defaults: no cells, empty bounds and
            // sharpness 0.
            if (regions.Count == 0)
                return;

            var largest = 0;
            foreach (var region in regions)
                largest = Math.Max(largest, region.Size);
            int minX = int.MaxValue, minY = int.MaxValue, maxX = -1, maxY = -1, cells = 0;
            // kept[0] stays false, so unlabelled cells never join the plant.
            var kept = new bool[regions.Count + 1];
            for (var i = 0; i < regions.Count; i++)
            {
                var region = regions[i];
                // Regions under a tenth of the largest are dropped: with a largest region of 500
                // cells, a region of 50 is kept and one of 49 is not.
                if (region.Size * 10 < largest)
                    continue;
                kept[i + 1] = true;
                cells += region.Size;
                minX = Math.Min(minX, region.MinX);
                minY = Math.Min(minY, region.MinY);
                maxX = Math.Max(maxX, region.MaxX);
                maxY = Math.Max(maxY, region.MaxY);
            }

            for (var i = 0; i < label.Length; i++)
                _plant[i] = kept[label[i]];

            PlantCells = cells;
            // This is a share of grid cells, so partial edge cells count as whole cells.
            PlantFraction = (double)cells / _plant.Length;
            var left = minX * _step;
            var top = minY * _step;
            // Cells scale back to pixels with exclusive right and bottom edges, clipped to the
            // frame: step 4 and maxX 479 give 1920.
            PlantBounds = Rectangle.FromLTRB(left, top, Math.Min(width, (maxX + 1) * _step), Math.Min(height, (maxY + 1) * _step));
            Sharpness = MeasureSharpness();
        }

        private double MeasureSharpness()
        {
            double plantSum = 0, backgroundSum = 0, gradientSum = 0;
            int plantCount = 0, backgroundCount = 0, edgeCount = 0;
            for (var y = 0; y < _gridHeight; y++)
            {
                for (var x = 0; x < _gridWidth; x++)
                {
                    var cell = y * _gridWidth + x;
                    if (!_plant[cell])
                    {
                        backgroundSum += _excessGreen[cell];
                        backgroundCount++;
                        continue;
                    }

                    plantSum += _excessGreen[cell];
                    plantCount++;
                    // The Sobel window needs all eight neighbours, so plant cells on the grid
                    // border are not measured.
                    if (x == 0 || y == 0 || x == _gridWidth - 1 || y == _gridHeight - 1)
                        continue;
                    // A plant cell whose four direct neighbours are all plant lies inside the
                    // plant, so only outline cells are measured.
                    if (_plant[cell - 1] && _plant[cell + 1] && _plant[cell - _gridWidth] && _plant[cell + _gridWidth])
                        continue;
                    // Dividing by 8 rescales the Sobel sum: a crisp step of contrast c gives gx =
                    // c + 2c + c = 4c, which becomes 0.5c, hence a sharpness of 0.5.
                    gradientSum += SobelMagnitude(x, y) / 8;
                    edgeCount++;
                }
            }

            // The result is zero when no cell is background or every outline cell lies on the grid
            // border.
            if (plantCount == 0 || backgroundCount == 0 || edgeCount == 0)
                return 0;
            var contrast = plantSum / plantCount - backgroundSum / backgroundCount;
            return contrast <= 0 ? 0 : gradientSum / edgeCount / contrast;
        }

        private double SobelMagnitude(int x, int y)
        {
            float At(int dx, int dy) => _excessGreen[(y + dy) * _gridWidth + x + dx];
            var gx = At(1, -1) + 2 * At(1, 0) + At(1, 1) - At(-1, -1) - 2 * At(-1, 0) - At(-1, 1);
            var gy = At(-1, 1) + 2 * At(0, 1) + At(1, 1) - At(-1, -1) - 2 * At(0, -1) - At(1, -1);
            return Math.Sqrt(gx * gx + gy * gy);
        }
    }
}
