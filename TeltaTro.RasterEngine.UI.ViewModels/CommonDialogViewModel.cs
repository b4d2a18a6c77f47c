/*
 * The raster files of the host's common raster dialog (RasterFiles), which RasterFileDetails lists.
 * The dialog asks its view, through these events, to save a file (RequestFileSaveAs, with a
 * FileUIEventArgs), to show a message (RequestMessageDisplay) and to close (RequestDialogueClose).
 */
using System;
using System.Collections.ObjectModel;
using TeltaTro.RasterEngine.UI.Preferences;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CommonDialogViewModel : BaseVm
    {
        public CommonDialogViewModel()
        {
            RasterFiles = new ObservableCollection<RasterFileItem>();
        }

        public event EventHandler RequestFileSaveAs;

        public event EventHandler RequestDialogueClose;

        public ObservableCollection<RasterFileItem> RasterFiles { get; private set; }
    }
}
