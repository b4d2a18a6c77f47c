/*
 * The bounds of a raster to create (gridding, rasterize): its extent (MinX, MinY to MaxX, MaxY),
 * its cell size and its size in cells. The size follows the extent and the cell size, each side
 * rounded up to whole cells; a number of columns or rows given instead sets the cell size that
 * fits it across the extent. While the extent is empty, FillRectangleRegionDetails fills it from
 * a raster's coordinate string (RasterViewModel.RasterCoordinateString).
 */
using System;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class GriddingRasterBoundVm : BaseVm
    {
        private double _minX;
        private double _minY;
        private double _maxX;
        private double _maxY;
        private double _cellSize;
        private int _columns;
        private int _rows;

        [PropertyId("ID_RasterBound_MinX")]
        public double MinX
        {
            get { return _minX; }
            set
            {
                _minX = value;
                Resize();
            }
        }

        [PropertyId("ID_RasterBound_MinY")]
        public double MinY
        {
            get { return _minY; }
            set
            {
                _minY = value;
                Resize();
            }
        }

        [PropertyId("ID_RasterBound_MaxX")]
        public double MaxX
        {
            get { return _maxX; }
            set
            {
                _maxX = value;
                Resize();
            }
        }

        [PropertyId("ID_RasterBound_MaxY")]
        public double MaxY
        {
            get { return _maxY; }
            set
            {
                _maxY = value;
                Resize();
            }
        }

        [PropertyId("ID_RasterBound_CellSize")]
        public double CellSize
        {
            get { return _cellSize; }
            set
            {
                _cellSize = value;
                Resize();
            }
        }

        [PropertyId("ID_RasterBound_Columns")]
        public int Columns
        {
            get { return _columns; }
            set
            {
                if (value > 0 && MaxX > MinX)
                {
                    _cellSize = (MaxX - MinX) / value;
                }

                Resize();
            }
        }

        [PropertyId("ID_RasterBound_Rows")]
        public int Rows
        {
            get { return _rows; }
            set
            {
                if (value > 0 && MaxY > MinY)
                {
                    _cellSize = (MaxY - MinY) / value;
                }

                Resize();
            }
        }

        /// <summary>
        /// Sets an empty extent (no area) to the raster's extent; an extent that is set, and an empty or
        /// malformed coordinate string (no raster), leave it. The bounds hold one region, at regionIndex 0.
        /// </summary>
        public void FillRectangleRegionDetails(int regionIndex, string rasterCoordinateString = null)
        {
            double[] extent;
            if ((MaxX <= MinX || MaxY <= MinY) && RasterViewModel.TryParseCoordinateString(rasterCoordinateString, out extent))
            {
                _minX = extent[0];
                _minY = extent[1];
                _maxX = extent[2];
                _maxY = extent[3];
                Resize();
            }
        }

        private void Resize()
        {
            _columns = Cells(MaxX - MinX);
            _rows = Cells(MaxY - MinY);
            foreach (var name in new[] { "MinX", "MinY", "MaxX", "MaxY", "CellSize", "Columns", "Rows" })
            {
                NotifyPropertyChanged(name);
            }
        }

        /// <summary>The whole cells that cover the length, ignoring a rounding error of the division.</summary>
        private int Cells(double length)
        {
            return CellSize > 0 && length > 0 ? (int)Math.Ceiling((length / CellSize) - 1e-9) : 0;
        }
    }
}
