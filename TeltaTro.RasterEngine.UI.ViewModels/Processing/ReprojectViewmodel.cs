/*
 * The reproject tool: writes the input raster (its field and band in SinglefieldBandSelector) in the
 * coordinate system chosen in ReprojectMoreOption.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    /// <summary>
    /// Only the field and band selector follows the input file. The coordinate system chosen in
    /// ReprojectMoreOption is kept when another input is picked.
    /// </summary>
    public class ReprojectViewmodel : ViewModelBase
    {
        private const string Category = "Category_Reproject";

        public ReprojectViewmodel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            // With null, ProjectionSettingVm starts at Strings.ProjectionSettings_None. IsEdited
            // then stays false until the user picks a projection.
            ReprojectMoreOption = new ProjectionSettingVm(null);
            InputFileSelectionChanged += (sender, e) =>
            {
                // Each selection replaces the selector's raster, and nothing else in this tool is
                // reset. A projection chosen for the previous input still applies to the new one.
                SinglefieldBandSelector.SelectedRasterVm = new RasterViewModel(e.Value);
                NotifyPropertyChanged("InValidate");
            };
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Reproject_Projection")]
        [Category(Category)]
        public ProjectionSettingVm ReprojectMoreOption { get; private set; }

        /// <summary>
        /// OutputFileUpload and OutputSettings come from the base view model and are shown here
        /// under this tool's category.
        /// </summary>
        [PropertyId("ID_OutputFile")]
        [Category(Category)]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("ID_OutputSettings")]
        [Category(Category)]
        public OutputSetting RasterOutputSettings
        {
            get { return OutputSettings; }
        }

        protected override string ToolName
        {
            get { return "Reproject"; }
        }
    }
}
