/*
 * The rectangle region editor of the tools that work on a part of a raster (contours, calculator,
 * clip, merge, gridding, export): the region from MinX, MinY to MaxX, MaxY. Until the user types a
 * value of their own, the rectangle follows the raster's extent, read from the raster's coordinate
 * string (RasterViewModel.RasterCoordinateString) whenever the tool fills it
 * (FillRectangleRegionDetails). The map extent choice shows the extent of the map that shows the
 * raster (FillMapExtentDetails); the stand-in host shows a raster whole, so that is the raster's
 * extent too. ResetRectangleDetails clears a map extent when the rectangle choice comes back, and
 * keeps any other rectangle.
 */
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.CommonVM
{
    public class RectangleRegionVm : BaseVm
    {
        private double _minX;
        private double _minY;
        private double _maxX;
        private double _maxY;
        private bool _isUserValue;
        private bool _isMapExtent;

        [PropertyId("ID_Region_MinX")]
        public double MinX
        {
            get { return _minX; }
            set
            {
                _minX = value;
                TypedByUser();
            }
        }

        [PropertyId("ID_Region_MinY")]
        public double MinY
        {
            get { return _minY; }
            set
            {
                _minY = value;
                TypedByUser();
            }
        }

        [PropertyId("ID_Region_MaxX")]
        public double MaxX
        {
            get { return _maxX; }
            set
            {
                _maxX = value;
                TypedByUser();
            }
        }

        [PropertyId("ID_Region_MaxY")]
        public double MaxY
        {
            get { return _maxY; }
            set
            {
                _maxY = value;
                TypedByUser();
            }
        }

        /// <summary>
        /// Sets the rectangle to the raster's extent, unless it holds values that the user typed;
        /// an empty or malformed coordinate string (no raster) leaves it. The editor holds one
        /// region, at regionIndex 0.
        /// </summary>
        public void FillRectangleRegionDetails(int regionIndex, string rasterCoordinateString)
        {
            double[] extent;
            if (!_isUserValue && RasterViewModel.TryParseCoordinateString(rasterCoordinateString, out extent))
            {
                SetExtent(extent[0], extent[1], extent[2], extent[3], false);
            }
        }

        /// <summary>Sets the rectangle to the extent of the map that shows the raster in fileName.</summary>
        public void FillMapExtentDetails(string fileName, string rasterCoordinateString)
        {
            double[] extent;
            if (RasterViewModel.TryParseCoordinateString(rasterCoordinateString, out extent))
            {
                SetExtent(extent[0], extent[1], extent[2], extent[3], true);
            }
        }

        /// <summary>Clears a map extent that the rectangle holds, so that the raster's extent fills it again.</summary>
        public void ResetRectangleDetails()
        {
            if (_isMapExtent)
            {
                SetExtent(0, 0, 0, 0, false);
            }
        }

        private void SetExtent(double minX, double minY, double maxX, double maxY, bool isMapExtent)
        {
            _minX = minX;
            _minY = minY;
            _maxX = maxX;
            _maxY = maxY;
            _isUserValue = false;
            _isMapExtent = isMapExtent;
            NotifyExtentChanged();
        }

        private void TypedByUser()
        {
            _isUserValue = true;
            _isMapExtent = false;
            NotifyExtentChanged();
        }

        private void NotifyExtentChanged()
        {
            foreach (var name in new[] { "MinX", "MinY", "MaxX", "MaxY" })
            {
                NotifyPropertyChanged(name);
            }
        }
    }
}
