/*
 * The input rasters of a batch run: the rasters offered (RasterInputSelector.RasterList, filled by
 * the tool) and the ones checked among them (its SelectedRasters), Count of them.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public class BatchInputSelectorVm : BaseVm
    {
        public BatchInputSelectorVm()
        {
            RasterInputSelector = new RasterFieldBandSelectVm();
        }

        public RasterFieldBandSelectVm RasterInputSelector { get; private set; }

        public int Count
        {
            get { return RasterInputSelector.SelectedRasters.Count; }
        }
    }
}
