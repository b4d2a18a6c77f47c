/*
 * The combine tool (Combine): combines the rasters of MultiGridSelector, in their order, into the
 * output raster. Each input chosen (InputRaster) is added to the rasters, as the merge tool adds
 * its own; the first of them is the input the engine reads. The engine gets the rasters' files, in
 * order, under ID_Combine_Rasters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public class CombineViewModel : ViewModelBase
    {
        public CombineViewModel()
        {
            MultiGridSelector = new MultiGridSelectVM();
            InputFileSelectionChanged += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(e.Value) && !MultiGridSelector.GridsToMerge.Any(g => g.GridFileName == e.Value))
                {
                    MultiGridSelector.GridsToMerge.Add(new MergeGridItem { GridFileName = e.Value });
                }
            };
        }

        [PropertyId("ID_InputFile")]
        [Category("Category_Input")]
        public SelectorFileUploadVM InputRaster
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_Combine_Rasters")]
        [Category("Category_Input")]
        public MultiGridSelectVM MultiGridSelector { get; private set; }

        [PropertyId("ID_OutputFile")]
        [Category("Category_Output")]
        public SelectorFileUploadVM OutputRaster
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "Combine"; }
        }

        protected override string InputFile
        {
            get { return MultiGridSelector.GridsToMerge.Select(g => g.GridFileName).FirstOrDefault(); }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_Combine_Rasters"] = MultiGridSelector.GridsToMerge.Select(g => g.GridFileName).ToArray();
        }
    }
}
