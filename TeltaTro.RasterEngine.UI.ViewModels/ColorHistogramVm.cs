/*
 * The histograms of the red, green and blue channels of a raster, one chart series each (X the
 * middle value of a bin, Y its count), read through HistogramPointsManager from the band that each
 * channel shows (red the first band, green the second, blue the third, or the last band the field
 * has). MaxFrequency is the largest count; FrequencyLimit, the top of the chart's count axis,
 * starts there and ResetFrequencyLimitCommand sets it back there. ResetColorHistogram, which the
 * chart sets, clears the chart before a new drawing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.ChartControl;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ColorHistogramVm : BaseVm
    {
        public const int BinCount = 256;
        private double _maxFrequency;
        private double _frequencyLimit;
        private bool _isThumbsDragCompleted = true;

        public ColorHistogramVm(RGBColorVm colorVm)
        {
            ColorVm = colorVm;
            DataSeriesCollection = new ObservableCollection<DataSeries>();
            ResetFrequencyLimitCommand = new RelayCommand(p => FrequencyLimit = MaxFrequency);
        }

        public RGBColorVm ColorVm { get; private set; }

        public ObservableCollection<DataSeries> DataSeriesCollection { get; private set; }

        public Action ResetColorHistogram { get; set; }

        public ICommand ResetFrequencyLimitCommand { get; private set; }

        public double MaxFrequency
        {
            get { return _maxFrequency; }
            private set
            {
                _maxFrequency = value;
                NotifyPropertyChanged();
            }
        }

        public double FrequencyLimit
        {
            get { return _frequencyLimit; }
            set
            {
                _frequencyLimit = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>False while the user drags a cut-off on the chart.</summary>
        public bool IsThumbsDragCompleted
        {
            get { return _isThumbsDragCompleted; }
            set
            {
                _isThumbsDragCompleted = value;
                NotifyPropertyChanged();
            }
        }

        public void DrawHistogram()
        {
            if (ResetColorHistogram != null)
            {
                ResetColorHistogram();
            }

            DataSeriesCollection.Clear();
            var info = RasterInfo.GetRasterInfo(ColorVm.RasterFile);
            if (info == null || info.FieldInfo.Count == 0)
            {
                return;
            }

            var bandCount = info.FieldInfo[0].BandInfo.Count;
            foreach (RenderComponent channel in Enum.GetValues(typeof(RenderComponent)))
            {
                var series = new DataSeries { Title = channel.ToString(), Stroke = channel.ToString() };
                foreach (var bin in HistogramPointsManager.Compute(ColorVm.RasterFile, 0, Math.Min((int)channel, bandCount - 1), BinCount))
                {
                    series.Points.Add(new DataPoint { X = bin.Value, Y = bin.DCount, Data = bin });
                }

                DataSeriesCollection.Add(series);
            }

            MaxFrequency = DataSeriesCollection.SelectMany(s => s.Points).Select(p => p.Y).DefaultIfEmpty(0).Max();
            FrequencyLimit = MaxFrequency;
        }
    }
}
