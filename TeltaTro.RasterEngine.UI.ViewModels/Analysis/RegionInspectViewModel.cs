/*
 * Region inspection: the input raster's cells whose centre lies inside the regions of the chosen
 * vector table (Cells), and their statistics.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    /// <summary>The options that the view's region inspection panel shows.</summary>
    public class RegionInspectOptionsVM : BaseVm
    {
    }

    public class RegionInspectViewModel : InspectViewModelBase
    {
        public RegionInspectViewModel()
        {
            RegionInspectOptions = new RegionInspectOptionsVM();
            // An empty list gives Statistics values before any run, so the view has something to
            // show from the start.
            Cells = new List<RasterCrossSection>();
            Statistics = new InspectionStatistics(Cells);
        }

        [PropertyId("ID_RegionInsp_Options")]
        [Category("Category_Inspect")]
        public RegionInspectOptionsVM RegionInspectOptions { get; private set; }

        [PropertyId("ID_Inspect_Statistics")]
        [Category("Category_Inspect")]
        public InspectionStatistics Statistics { get; private set; }

        public IList<RasterCrossSection> Cells { get; private set; }

        protected override string ToolName
        {
            get { return "RegionInspect"; }
        }

        protected override void ReadValues(IRasterDataset raster, IList<List<Point>> objects)
        {
            // Only objects of three or more points count as regions, so a two-point object is
            // skipped. The cells of each region are appended one after another without merging,
            // and ToList reads them once so Cells and Statistics work on the same list.
            Cells = objects.Where(o => o.Count > 2).SelectMany(o => RasterSampler.CellsInRegion(raster, o)).ToList();
            // Cells and Statistics are both replaced on each run; neither is updated in place.
            Statistics = new InspectionStatistics(Cells);
        }
    }
}
