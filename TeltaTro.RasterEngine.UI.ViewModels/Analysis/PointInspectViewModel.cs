/*
 * Point inspection: the input raster's value at each point of the chosen vector table
 * (InspectedPoints), with its status where the point lies outside the raster or on a null cell. The
 * run writes them to the output when ColumnsListVm.CreateOutputTab asks for it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    /// <summary>
    /// Holds the single switch that decides whether a point inspection run writes an output;
    /// PointInspectViewModel listens to every change of it.
    /// </summary>
    public class ColumnsListVm : BaseVm
    {
        private bool _createOutputTab;

        [PropertyId("ID_PointInsp_CreateOutputTab")]
        public bool CreateOutputTab
        {
            get { return _createOutputTab; }
            set
            {
                _createOutputTab = value;
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>The inspected points, each with its value or status.</summary>
    public class PointInspectColumnVm : BaseVm
    {
        public PointInspectColumnVm()
        {
            Points = new ObservableCollection<RasterCrossSection>();
        }

        public ObservableCollection<RasterCrossSection> Points { get; private set; }
    }

    public class PointInspectViewModel : InspectViewModelBase
    {
        public PointInspectViewModel()
        {
            ColumnsListVm = new ColumnsListVm();
            InspectedPoints = new PointInspectColumnVm();
            // Any property change of ColumnsListVm, whatever its name, is passed on as
            // "InValidate", so turning CreateOutputTab on or off raises it.
            ColumnsListVm.PropertyChanged += (sender, e) => NotifyPropertyChanged("InValidate");
        }

        [PropertyId("ID_PointInsp_Points")]
        [Category("Category_Inspect")]
        public PointInspectColumnVm InspectedPoints { get; private set; }

        [PropertyId("ID_PointInsp_Output")]
        [Category("Category_Inspect_Output")]
        public ColumnsListVm ColumnsListVm { get; private set; }

        [PropertyId("PointInsp_OutputSelector")]
        [Category("Category_Inspect_Output")]
        public SelectorFileUploadVM OutputSelector
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "PointInspect"; }
        }

        protected override string OutputFile
        {
            // While CreateOutputTab is off, as it starts, this gives null in place of the base
            // class's output file; once it is on, the base value passes through unchanged.
            get { return ColumnsListVm.CreateOutputTab ? base.OutputFile : null; }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            base.AddSettings(settings);
            // ToList makes a new list of the current points, so a later ReadValues, which clears
            // and refills the same collection, leaves the list in these settings as it was.
            settings["ID_PointInsp_Points"] = InspectedPoints.Points.ToList();
        }

        protected override void ReadValues(IRasterDataset raster, IList<List<Point>> objects)
        {
            // Clearing rather than replacing keeps the same collection instance bound to the view
            // while the values of the previous run are dropped.
            InspectedPoints.Points.Clear();
            // Objects without points are skipped and only the first point of each is read: an
            // object of three points adds one value, taken at its first point.
            foreach (var point in objects.Where(o => o.Count > 0).Select(o => o[0]))
            {
                InspectedPoints.Points.Add(RasterSampler.ValueAt(raster, point.X, point.Y));
            }
        }
    }
}
