/*
 * A file path, chosen among the recent paths (ItemSource) or through BrowseCommand. BrowseCommand
 * hands a FileUIEventArgs (its parameter, or a new one) with the current path, driver and Filters
 * to the owner's request, which raises RequestFileBrowser or RequestFileSaveAs; the control answers
 * by writing the chosen path and driver into it, and these become SelectedValue and DriverId. A
 * cancelled request, or one that comes back without a path, keeps the old ones. EditableText is
 * the path as a text, set in place of a choice (none when empty) and notified with SelectedValue.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class SelectorFileUploadVM : SelectorVM<string>
    {
        private readonly Action<FileUIEventArgs> _requestFile;
        private string _outputFileExtension;

        public SelectorFileUploadVM(Action<FileUIEventArgs> requestFile)
        {
            _requestFile = requestFile;
            BrowseCommand = new RelayCommand(p => Browse(p as FileUIEventArgs ?? new FileUIEventArgs()));
        }

        public ICommand BrowseCommand { get; private set; }

        /// <summary>The raster driver of the path, as the save dialog chose it.</summary>
        public string DriverId { get; set; }

        /// <summary>The file dialog filters that BrowseCommand asks with; none for the control's own.</summary>
        public string Filters { get; set; }

        /// <summary>The extension of the path in lower case, with its dot; null without a path.</summary>
        public string OutputFileExtension
        {
            get { return _outputFileExtension; }
        }

        public string EditableText
        {
            get { return SelectedValue; }
            set { SelectedValue = string.IsNullOrEmpty(value) ? null : value; }
        }

        public override void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.NotifyPropertyChanged(propertyName);
            if (propertyName == "SelectedValue")
            {
                base.NotifyPropertyChanged("EditableText");
            }

            var extension = string.IsNullOrEmpty(SelectedValue) ? null : Path.GetExtension(SelectedValue).ToLowerInvariant();
            if (propertyName == "SelectedValue" && extension != _outputFileExtension)
            {
                _outputFileExtension = extension;
                base.NotifyPropertyChanged("OutputFileExtension");
            }
        }

        private void Browse(FileUIEventArgs args)
        {
            if (string.IsNullOrEmpty(args.CurrentPath))
            {
                args.CurrentPath = SelectedValue;
            }

            if (string.IsNullOrEmpty(args.DriverID))
            {
                args.DriverID = DriverId;
            }

            if (string.IsNullOrEmpty(args.Filters))
            {
                args.Filters = Filters;
            }

            _requestFile(args);
            if (args.IsCancelled || string.IsNullOrEmpty(args.RequestedPath))
            {
                return;
            }

            if (!ItemSource.Contains(args.RequestedPath))
            {
                ItemSource.Insert(0, args.RequestedPath);
            }

            DriverId = args.DriverID;
            SelectedValue = args.RequestedPath;
        }
    }
}
