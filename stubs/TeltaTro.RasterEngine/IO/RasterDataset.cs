// Stand-in for the raster engine's dataset API: opens an ESRI ASCII grid and answers its description,
// cell values and statistics from the file's values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaTro.RasterEngine.IO
{
    public enum RasterAccessMode
    {
        Read,
        ReadOnly
    }

    public enum RasterCacheMode
    {
        SmallMemoryReads,
        DiskCache
    }

    public enum RasterStatisticsMode
    {
        /// <summary>Statistics over at most the given number of cells, spread evenly over the raster.</summary>
        Approximate
    }

    public interface IRasterOpenArgs
    {
        RasterAccessMode AccessMode { get; set; }

        RasterCacheMode CacheMode { get; set; }
    }

    public class RasterOpenArgs : IRasterOpenArgs
    {
        public RasterAccessMode AccessMode { get; set; }

        public RasterCacheMode CacheMode { get; set; }
    }

    public interface IRasterDataset
    {
        RasterInfo Info { get; }

        IList<ClassTable> ClassTables { get; }

        /// <summary>The value of a cell (row 0 is the northern row), or null where the cell has no data.</summary>
        double? GetCellValue(int fieldIndex, int bandIndex, int column, int row);

        RasterStatistics GetStatistics(int fieldIndex, int bandIndex, int level, RasterStatisticsMode mode, bool recompute, uint maxSampleCount, IProgress<double> progress);

        void Close(IProgress<double> progress);
    }

    public class RasterStatistics
    {
        public long Count { get; set; }

        /// <summary>The number of cells with data that the statistics were computed from.</summary>
        public long ValidSampleCount
        {
            get { return Count; }
        }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double Mean { get; set; }

        public double StandardDeviation { get; set; }
    }

    public static class RasterDatasetFactory
    {
        /// <summary>
        /// Opens the raster in the file. Throws FileNotFoundException for a missing file and
        /// InvalidDataException for a file that is not an ASCII grid.
        /// </summary>
        public static IRasterDataset Open(string path, IRasterOpenArgs openArgs)
        {
            return new AsciiGridDataset(AsciiGrid.Read(path));
        }
    }

    internal sealed class AsciiGridDataset : IRasterDataset
    {
        private readonly AsciiGrid _grid;

        public AsciiGridDataset(AsciiGrid grid)
        {
            _grid = grid;
            Info = RasterInfo.From(grid);
            ClassTables = grid.ClassTable == null ? new List<ClassTable>() : new List<ClassTable> { grid.ClassTable };
        }

        public RasterInfo Info { get; private set; }

        /// <summary>The class table of a classified grid; none for another.</summary>
        public IList<ClassTable> ClassTables { get; private set; }

        public double? GetCellValue(int fieldIndex, int bandIndex, int column, int row)
        {
            return Grid(fieldIndex, bandIndex).GetValue(column, row);
        }

        public RasterStatistics GetStatistics(int fieldIndex, int bandIndex, int level, RasterStatisticsMode mode, bool recompute, uint maxSampleCount, IProgress<double> progress)
        {
            var grid = Grid(fieldIndex, bandIndex);
            var step = (int)Math.Max(1, Math.Ceiling(grid.Values.Length / (double)Math.Max(1u, maxSampleCount)));
            var values = grid.Values.Where((v, i) => i % step == 0 && v != grid.NoDataValue).ToList();
            var mean = values.Count == 0 ? 0 : values.Average();
            return new RasterStatistics
            {
                Count = values.Count,
                Minimum = values.Count == 0 ? 0 : values.Min(),
                Maximum = values.Count == 0 ? 0 : values.Max(),
                Mean = mean,
                StandardDeviation = values.Count == 0 ? 0 : Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / values.Count)
            };
        }

        public void Close(IProgress<double> progress)
        {
        }

        private AsciiGrid Grid(int fieldIndex, int bandIndex)
        {
            if (fieldIndex != 0 || bandIndex != 0)
            {
                throw new ArgumentOutOfRangeException(fieldIndex != 0 ? "fieldIndex" : "bandIndex", "An ASCII grid has one field with one band.");
            }

            return _grid;
        }
    }
}
