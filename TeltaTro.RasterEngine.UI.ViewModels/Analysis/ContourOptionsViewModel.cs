/*
 * The interval list of the contour and polygonise tools (IntervalItems, which their interval table,
 * ContourIntervals, shows and edits row by row) and the further contour options shown under it:
 * the minimum area of a contour region (not of continuous contour lines), the break into
 * sub-regions of Rows by Cols, and the region to contour (ContourRegionArea: the whole raster 0, a
 * rectangle 1 or the map extent 2) with its extent (ContourRegionDetails). SetIntervals lays the
 * intervals over a data range. IsValid is false while the table holds a rejected edit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.CommonVM;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class ContourOptionsViewModel : BaseVm
    {
        private ContourType _contourType;
        private bool _useMinArea;
        private double _minArea;
        private bool _breakIntoSubRegion;
        private int _rows = 2;
        private int _cols = 2;

        public ContourOptionsViewModel()
        {
            IntervalItems = new ObservableCollection<ContourIntervalItem>();
            ContourRegionArea = new KeyValueSelectorVm<string, int>();
            ContourRegionArea.AddValue(new KeyValuePair<string, int>(Strings.Contour_Region_WholeRaster, 0));
            ContourRegionArea.AddValue(new KeyValuePair<string, int>(Strings.Contour_Region_Rectangle, 1));
            ContourRegionArea.AddValue(new KeyValuePair<string, int>(Strings.Contour_Region_MapExtent, 2));
            ContourRegionArea.SelectedIndex = 0;
            ContourRegionDetails = new RectangleRegionVm();
        }

        public ObservableCollection<ContourIntervalItem> IntervalItems { get; private set; }

        public int IntervalCount
        {
            get { return IntervalItems.Count; }
        }

        public ContourType ContourType
        {
            get { return _contourType; }
            set
            {
                _contourType = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_UseMinArea")]
        public bool UseMinArea
        {
            get { return _useMinArea; }
            set
            {
                _useMinArea = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_MinArea")]
        public double MinArea
        {
            get { return _minArea; }
            set
            {
                _minArea = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_BreakIntoSubRegion")]
        public bool BreakIntoSubRegion
        {
            get { return _breakIntoSubRegion; }
            set
            {
                _breakIntoSubRegion = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_rows")]
        public int Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_Cols")]
        public int Cols
        {
            get { return _cols; }
            set
            {
                _cols = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_RegionArea")]
        public KeyValueSelectorVm<string, int> ContourRegionArea { get; private set; }

        [PropertyId("ID_Contour_RegionDetails")]
        public RectangleRegionVm ContourRegionDetails { get; private set; }

        /// <summary>
        /// Lays the intervals over the model's data range: IntervalValue intervals of equal width
        /// when byCount is true, else intervals of the model's Spacing from the minimum, the last one
        /// ending at the maximum; one interval over the whole range when the spacing or the range is
        /// not above zero. The model keeps the number of intervals laid, and the spacing of a count.
        /// </summary>
        public void SetIntervals(ContourModel model, bool byCount)
        {
            var minimum = model.IntervalMinValue;
            var maximum = model.IntervalMaxValue;
            var spacing = byCount ? (maximum - minimum) / Math.Max(1u, model.IntervalValue) : model.Spacing;
            var count = spacing > 0 && maximum > minimum ? (int)Math.Ceiling(((maximum - minimum) / spacing) - 1e-9) : 1;
            IntervalItems.Clear();
            for (var i = 0; i < count; i++)
            {
                IntervalItems.Add(new ContourIntervalItem(minimum + (i * spacing), i == count - 1 ? maximum : minimum + ((i + 1) * spacing)));
            }

            model.IntervalValue = (uint)count;
            if (byCount)
            {
                model.Spacing = spacing;
            }
        }
    }
}
