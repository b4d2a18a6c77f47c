/*
 * A tool that runs on several input rasters at once: MultiInputFileUpload collects them, and when
 * the batch is applied the first becomes the selected raster of the tool's RasterInputSelector.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public interface IBatchProcessable
    {
        BatchInputSelectorVm MultiInputFileUpload { get; }

        RasterFieldBandSelectVm RasterInputSelector { get; }
    }
}
