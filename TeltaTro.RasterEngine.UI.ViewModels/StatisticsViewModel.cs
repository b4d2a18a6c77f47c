/*
 * The statistics tool: the raster chosen in RasterInputSelector (SelectedRaster, SelectedFile), its
 * field band chosen in GridFieldBandInfo, and the quality of the statistics (QualityMode: index 0
 * approximate, from a sample of ApproximateSampleCount cells spread over the raster; index 1 exact,
 * from every cell). Cal() computes them through the engine: the statistics (PropertyGridData) and,
 * on the histogram page (HistogramVMData), the histogram in the chosen number of bins and its value
 * range (Limits). A new raster, field or band asks for a new calculation (CalculateStats) and
 * raises InValidate, so the view reads the grid again; a new bin count reads the histogram again
 * and raises BinCount. LoadHistogram is the calculation that the view runs when it is shown with
 * LoadHistogramFlag set. A raster that cannot be read is reported through RequestMessageDisplay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class StatisticsViewModel : ViewModelBase
    {
        /// <summary>The number of cells that approximate statistics are read from.</summary>
        public const uint ApproximateSampleCount = 100000;

        private const string Category = "Category_Statistics_Input";
        private StatisticsData _propertyGridData;
        private bool _isStatsTabSelected;

        public StatisticsViewModel()
        {
            RasterInputSelector = new RasterFieldBandSelectVm();
            GridFieldBandInfo = new FieldBandInfoListSingleSelectVm();
            QualityMode = new SelectorVM<string>();
            QualityMode.ItemSource.Add(Strings.Statistics_Quality_Approximate);
            QualityMode.ItemSource.Add(Strings.Statistics_Quality_Exact);
            QualityMode.SelectedIndex = 0;
            CalculateStats = new CalculateStatRequired();
            HistogramVMData = new StatsHistogramData(new StatsHistogramViewModel(this));
            LoadHistogram = Cal;
            RasterInputSelector.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedRaster")
                {
                    GridFieldBandInfo.SelectedRasterVm = SelectedRaster;
                    NotifyPropertyChanged("SelectedRaster");
                    NotifyPropertyChanged("SelectedFile");
                }
            };
            GridFieldBandInfo.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedRasterVm" || e.PropertyName == "SelectedFieldIndex" || e.PropertyName == "SelectedBandIndex")
                {
                    CalculateStats.IsCalculateStatRequired = !string.IsNullOrEmpty(SelectedFile);
                    NotifyPropertyChanged("InValidate");
                }
            };
            HistogramVMData.BinCount.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "BinCount")
                {
                    HistogramVMData.Histogram.Invalidate();
                    NotifyPropertyChanged("BinCount");
                }
            };
        }

        [PropertyId("ID_InputFile")]
        [Category(Category)]
        public RasterFieldBandSelectVm RasterInputSelector { get; private set; }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public FieldBandInfoListSingleSelectVm GridFieldBandInfo { get; private set; }

        [PropertyId("ID_Statistics_Quality")]
        [Category(Category)]
        public SelectorVM<string> QualityMode { get; private set; }

        [PropertyId("ID_Statistics_Calculate")]
        [Category(Category)]
        public CalculateStatRequired CalculateStats { get; private set; }

        public RasterViewModel SelectedRaster
        {
            get { return RasterInputSelector.SelectedRaster; }
        }

        public string SelectedFile
        {
            get { return SelectedRaster == null ? null : SelectedRaster.FileName; }
        }

        /// <summary>The statistics last computed; null before the first calculation.</summary>
        public StatisticsData PropertyGridData
        {
            get { return _propertyGridData; }
            private set
            {
                _propertyGridData = value;
                NotifyPropertyChanged();
            }
        }

        public StatsHistogramData HistogramVMData { get; private set; }

        public bool IsStatsTabSelected
        {
            get { return _isStatsTabSelected; }
            set
            {
                _isStatsTabSelected = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>Set when the view is to compute the statistics as soon as it shows them.</summary>
        public bool LoadHistogramFlag { get; set; }

        public Action LoadHistogram { get; private set; }

        protected override string ToolName
        {
            get { return "Statistics"; }
        }

        protected override string InputFile
        {
            get { return SelectedFile; }
        }

        /// <summary>Computes the statistics and the histogram of the chosen field band.</summary>
        public void Cal()
        {
            if (string.IsNullOrEmpty(SelectedFile))
            {
                return;
            }

            try
            {
                var dataset = RasterDatasetFactory.Open(SelectedFile, new RasterOpenArgs { AccessMode = RasterAccessMode.ReadOnly, CacheMode = RasterCacheMode.SmallMemoryReads });
                try
                {
                    var sampleCount = QualityMode.SelectedIndex == 1 ? uint.MaxValue : ApproximateSampleCount;
                    PropertyGridData = new StatisticsData(dataset.GetStatistics((int)GridFieldBandInfo.SelectedFieldIndex, (int)GridFieldBandInfo.SelectedBandIndex, 0, RasterStatisticsMode.Approximate, true, sampleCount, null));
                }
                finally
                {
                    dataset.Close(null);
                }

                HistogramVMData.Histogram.Invalidate();
                var limits = HistogramVMData.Limits;
                limits.Min = limits.LowerValue = PropertyGridData.Minimum;
                limits.Max = limits.UpperValue = PropertyGridData.Maximum;
                CalculateStats.IsCalculateStatRequired = false;
                NotifyPropertyChanged("HistogramVMData");
            }
            catch (Exception e)
            {
                LogUtil.WriteLog(e);
                DisplayMessage(e.Message, MessageBoxUIImage.Error);
            }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["FieldIndex"] = (int)GridFieldBandInfo.SelectedFieldIndex;
            settings["BandIndex"] = (int)GridFieldBandInfo.SelectedBandIndex;
        }
    }

    /// <summary>The statistics of a field band, as the statistics page shows them.</summary>
    public class StatisticsData
    {
        private const string Category = "Category_Statistics";

        public StatisticsData(RasterStatistics statistics)
        {
            Count = statistics.Count;
            Minimum = statistics.Minimum;
            Maximum = statistics.Maximum;
            Mean = statistics.Mean;
            StandardDeviation = statistics.StandardDeviation;
        }

        [PropertyId("ID_Statistics_Count")]
        [Category(Category)]
        public long Count { get; private set; }

        [PropertyId("ID_Statistics_Minimum")]
        [Category(Category)]
        public double Minimum { get; private set; }

        [PropertyId("ID_Statistics_Maximum")]
        [Category(Category)]
        public double Maximum { get; private set; }

        [PropertyId("ID_Statistics_Mean")]
        [Category(Category)]
        public double Mean { get; private set; }

        [PropertyId("ID_Statistics_StandardDeviation")]
        [Category(Category)]
        public double StandardDeviation { get; private set; }
    }

    /// <summary>The histogram page: the number of bins, the histogram and its value range.</summary>
    public class StatsHistogramData
    {
        private const string Category = "Category_Statistics_Histogram";

        public StatsHistogramData(StatsHistogramViewModel histogram)
        {
            BinCount = new BinCountViewModel();
            Histogram = histogram;
            Limits = new BandpassCutOff();
        }

        [PropertyId("ID_Statistics_BinCount")]
        [Category(Category)]
        public BinCountViewModel BinCount { get; private set; }

        [PropertyId("ID_Statistics_Limits")]
        [Category(Category)]
        public BandpassCutOff Limits { get; private set; }

        [PropertyId("ID_Statistics_Histogram")]
        [Category(Category)]
        public StatsHistogramViewModel Histogram { get; private set; }
    }
}
