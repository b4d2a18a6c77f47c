/*
 * Line inspection: the input raster's values along each line of the chosen vector table (Samples,
 * whose X is the distance along its line), spaced by the cell size or, as the options ask, a given
 * number of them per line; and their statistics.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.ChartControl;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class LineInspectOptionsVm : BaseVm
    {
        private bool _specifySampleCount;
        private int _sampleCount = 100;

        [PropertyId("ID_LineInsp_SpecifySampleCount")]
        public bool SpecifySampleCount
        {
            get { return _specifySampleCount; }
            set
            {
                _specifySampleCount = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The number of values read along each line when SpecifySampleCount is set.</summary>
        [PropertyId("ID_LineInsp_SampleCount")]
        public int SampleCount
        {
            get { return _sampleCount; }
            set
            {
                _sampleCount = value;
                NotifyPropertyChanged();
            }
        }
    }

    public class LineInspectViewModel : InspectViewModelBase
    {
        public LineInspectViewModel()
        {
            LineInspectOptions = new LineInspectOptionsVm();
            Samples = new ObservableCollection<DataPoint>();
            Statistics = new InspectionStatistics(new RasterCrossSection[0]);
            LineInspectOptions.PropertyChanged += (sender, e) => Inspect();
        }

        [PropertyId("ID_LineInsp_Options")]
        [Category("Category_Inspect")]
        public LineInspectOptionsVm LineInspectOptions { get; private set; }

        [PropertyId("ID_Inspect_Statistics")]
        [Category("Category_Inspect")]
        public InspectionStatistics Statistics { get; private set; }

        public ObservableCollection<DataPoint> Samples { get; private set; }

        protected override string ToolName
        {
            get { return "LineInspect"; }
        }

        protected override void ReadValues(IRasterDataset raster, IList<List<Point>> objects)
        {
            Samples.Clear();
            var sampleCount = LineInspectOptions.SpecifySampleCount ? LineInspectOptions.SampleCount : 0;
            foreach (var sample in objects.Where(o => o.Count > 0).SelectMany(o => RasterSampler.SampleLine(raster, o, sampleCount)))
            {
                Samples.Add(sample);
            }

            Statistics = new InspectionStatistics(Samples.Select(s => (RasterCrossSection)s.Data));
        }
    }
}
