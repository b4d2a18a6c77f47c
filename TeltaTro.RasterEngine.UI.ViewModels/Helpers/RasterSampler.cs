/*
 * Reads a raster's values at map coordinates, from the first band of its first field: at a point,
 * at evenly spaced points along a line, and at the cells whose centre lies inside a region. A point
 * outside the raster or on a no-data cell carries that status (and NaN as its value). The host
 * hands map objects as nodes {x, y}. CellValues reads the values of a field band's cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.ChartControl;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public static class RasterSampler
    {
        public static IRasterDataset Open(string path)
        {
            return RasterDatasetFactory.Open(path, new RasterOpenArgs { AccessMode = RasterAccessMode.ReadOnly });
        }

        /// <summary>The values of the field band's cells that hold data, row by row.</summary>
        public static List<double> CellValues(IRasterDataset raster, int fieldIndex, int bandIndex)
        {
            var values = new List<double>();
            for (var row = 0; row < raster.Info.Height; row++)
            {
                for (var column = 0; column < raster.Info.Width; column++)
                {
                    var value = raster.GetCellValue(fieldIndex, bandIndex, column, row);
                    if (value.HasValue)
                    {
                        values.Add(value.Value);
                    }
                }
            }

            return values;
        }

        public static List<Point> ToPoints(IEnumerable<double[]> nodes)
        {
            return nodes.Select(n => new Point(n[0], n[1])).ToList();
        }

        public static RasterCrossSection ValueAt(IRasterDataset raster, double x, double y)
        {
            var info = raster.Info;
            var column = (int)Math.Floor((x - info.XMin) / info.CellSize);
            var row = info.Height - 1 - (int)Math.Floor((y - info.YMin) / info.CellSize);
            var point = new RasterCrossSection { X = x, Y = y, Value = double.NaN, PointStatus = PointStatus.OutsideRaster };
            if (column >= 0 && column < info.Width && row >= 0 && row < info.Height)
            {
                var value = raster.GetCellValue(0, 0, column, row);
                point.PointStatus = value.HasValue ? PointStatus.Valid : PointStatus.NullCell;
                point.Value = value ?? double.NaN;
            }

            return point;
        }

        /// <summary>
        /// The values at sampleCount points spread evenly along the line from its first node to its
        /// last, or, for a sampleCount under 2, at one point per cell size. Each is a chart point
        /// whose X is the distance along the line, Y the value and Data the RasterCrossSection.
        /// </summary>
        public static List<DataPoint> SampleLine(IRasterDataset raster, IList<Point> line, int sampleCount)
        {
            var lengths = line.Zip(line.Skip(1), (a, b) => (b - a).Length).ToList();
            var length = lengths.Sum();
            if (sampleCount < 2)
            {
                sampleCount = (int)Math.Ceiling(length / raster.Info.CellSize) + 1;
            }

            var samples = new List<DataPoint>();
            var segment = 0;
            var segmentStart = 0.0;
            for (var i = 0; i < sampleCount; i++)
            {
                var distance = sampleCount == 1 ? 0 : length * i / (sampleCount - 1);
                while (segment < lengths.Count - 1 && distance > segmentStart + lengths[segment])
                {
                    segmentStart += lengths[segment++];
                }

                var position = lengths.Count == 0 || lengths[segment] == 0
                    ? line[segment]
                    : line[segment] + ((line[segment + 1] - line[segment]) * ((distance - segmentStart) / lengths[segment]));
                var value = ValueAt(raster, position.X, position.Y);
                samples.Add(new DataPoint { X = distance, Y = value.Value, Data = value });
            }

            return samples;
        }

        /// <summary>The values of the cells whose centre lies inside the region (even-odd rule).</summary>
        public static List<RasterCrossSection> CellsInRegion(IRasterDataset raster, IList<Point> region)
        {
            var info = raster.Info;
            var cells = new List<RasterCrossSection>();
            for (var row = 0; row < info.Height; row++)
            {
                var y = info.YMin + ((info.Height - row - 0.5) * info.CellSize);
                for (var column = 0; column < info.Width; column++)
                {
                    var x = info.XMin + ((column + 0.5) * info.CellSize);
                    if (Contains(region, x, y))
                    {
                        cells.Add(ValueAt(raster, x, y));
                    }
                }
            }

            return cells;
        }

        private static bool Contains(IList<Point> region, double x, double y)
        {
            var inside = false;
            for (int i = 0, j = region.Count - 1; i < region.Count; j = i++)
            {
                if ((region[i].Y > y) != (region[j].Y > y)
                    && x < region[j].X + ((region[i].X - region[j].X) * (y - region[j].Y) / (region[i].Y - region[j].Y)))
                {
                    inside = !inside;
                }
            }

            return inside;
        }
    }
}
