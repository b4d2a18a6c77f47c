/*
 * The input rasters of a batch run: the ones checked in RasterInputSelector (its SelectedRasters),
 * Count of them. The file row (InputFileUpload) asks through the tool's file request for several
 * files at once, and each chosen file not yet in the batch joins it; RemoveFileCommand takes a
 * raster (its parameter) out of the batch.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public class BatchInputSelectorVm : BaseVm
    {
        public BatchInputSelectorVm(Action<FileUIEventArgs> requestFiles)
        {
            RasterInputSelector = new RasterFieldBandSelectVm();
            InputFileUpload = new SelectorFileUploadVM(args =>
            {
                args.Multiselect = true;
                requestFiles(args);
                AddFiles(args);
            });
            RemoveFileCommand = new RelayCommand(p => RasterInputSelector.RemoveSelectedRaster((RasterViewModel)p, null, null));
        }

        [PropertyId("ID_BatchInput_Files")]
        [Category("Category_Input")]
        public SelectorFileUploadVM InputFileUpload { get; private set; }

        public RasterFieldBandSelectVm RasterInputSelector { get; private set; }

        public int Count
        {
            get { return RasterInputSelector.SelectedRasters.Count; }
        }

        public ICommand RemoveFileCommand { get; private set; }

        private void AddFiles(FileUIEventArgs args)
        {
            if (args.IsCancelled || args.RequestedPaths == null)
            {
                return;
            }

            foreach (var path in args.RequestedPaths)
            {
                if (!RasterInputSelector.SelectedRasters.Any(r => r.FileName == path))
                {
                    RasterInputSelector.AddSelectedRaster(new RasterViewModel(path), null, null);
                }
            }
        }
    }
}
