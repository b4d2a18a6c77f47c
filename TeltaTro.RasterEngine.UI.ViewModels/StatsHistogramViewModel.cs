/*
 * The histogram of the statistics tool's chosen field band (Bins, the lowest values first), in the
 * chosen number of bins, read through the engine by HistogramPointsManager. Invalidate reads it
 * again; without a raster it is empty.
 */
using System.Collections.Generic;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class StatsHistogramViewModel : BaseVm
    {
        private readonly StatisticsViewModel _statistics;
        private List<HistogramBinPoint> _bins = new List<HistogramBinPoint>();

        public StatsHistogramViewModel(StatisticsViewModel statistics)
        {
            _statistics = statistics;
        }

        public List<HistogramBinPoint> Bins
        {
            get { return _bins; }
            private set
            {
                _bins = value;
                NotifyPropertyChanged();
            }
        }

        public void Invalidate()
        {
            var file = _statistics.SelectedFile;
            Bins = string.IsNullOrEmpty(file)
                ? new List<HistogramBinPoint>()
                : HistogramPointsManager.Compute(file, (int)_statistics.GridFieldBandInfo.SelectedFieldIndex, (int)_statistics.GridFieldBandInfo.SelectedBandIndex, _statistics.HistogramVMData.BinCount.BinCount);
        }
    }
}
