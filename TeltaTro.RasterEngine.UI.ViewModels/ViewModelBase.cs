/*
 * The base of a tool's view model, which the tool's frame (RasterContainer, PropertyGridContainer,
 * BaseControl) binds to. Conventions for a tool's view model:
 * - ToolName names the tool to the engine; HelpTopicId (ToolName unless overridden) is its help topic.
 * - ProcessCommand makes one call, RasterProcessing.Run(ToolName, settings) (a tool that runs on
 *   several inputs overrides Process to make one for each, as Convert does for a batch). The
 *   settings hold the value of every [PropertyId] property under its id, read as the property grid
 *   reads them (an object-valued property that has such properties of its own gives theirs
 *   instead), the input and output paths under RasterProcessing.InputFileKey and OutputFileKey, and
 *   what AddSettings adds or changes. An exception from the run is shown through RequestMessageDisplay. ProcessCommand is
 *   disabled while HasError.
 * - Files: InputFileUpload and OutputFileUpload hold the paths (InputFile and OutputFile, which a tool
 *   that picks them otherwise overrides). Their BrowseCommand raises RequestFileBrowser and
 *   RequestFileSaveAs, which the control answers through the FileUIEventArgs; a cancelled request keeps
 *   the old path (RequestFile raises RequestFileBrowser for other files a tool needs). A new input
 *   raises InputFileSelectionChanged.
 * - CloseCommand closes the tool's window and HelpCommand opens HelpTopicId, through the host.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.OM;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public abstract class ViewModelBase : BaseVm
    {
        private readonly RelayCommand _processCommand;
        private bool _autoClosedOperation;

        protected ViewModelBase()
        {
            InputFileUpload = new SelectorFileUploadVM(args => RaiseFileRequest(RequestFileBrowser, args));
            OutputFileUpload = new SelectorFileUploadVM(args => RaiseFileRequest(RequestFileSaveAs, args));
            OutputSettings = new OutputSetting();
            InputFileUpload.PropertyChanged += (sender, e) =>
            {
                var handler = InputFileSelectionChanged;
                if (e.PropertyName == "SelectedValue" && handler != null)
                {
                    handler(this, new EventArgs<string>(InputFileUpload.SelectedValue));
                }
            };
            OutputFileUpload.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "OutputFileExtension")
                {
                    OutputSettings.Extension = OutputFileUpload.OutputFileExtension;
                }
            };
            _processCommand = new RelayCommand(p => Process(), p => !HasError);
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "HasError")
                {
                    _processCommand.RaiseCanExecuteChanged();
                }
            };
            CloseCommand = new RelayCommand(p => MiMapBasicUtility.CloseActiveUserControl());
            HelpCommand = new RelayCommand(p => MiMapBasicUtility.ShowHelp(HelpTopicId));
        }

        public event EventHandler RequestFileBrowser;

        public event EventHandler RequestFileSaveAs;

        public event EventHandler<EventArgs<string>> InputFileSelectionChanged;

        public ICommand ProcessCommand
        {
            get { return _processCommand; }
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand HelpCommand { get; private set; }

        public SelectorFileUploadVM InputFileUpload { get; private set; }

        public SelectorFileUploadVM OutputFileUpload { get; private set; }

        public OutputSetting OutputSettings { get; private set; }

        /// <summary>
        /// True while the frame changes the view on its own (e.g. rebuilds the property grid after
        /// the output's extension changed), not the user.
        /// </summary>
        public bool AutoClosedOperation
        {
            get { return _autoClosedOperation; }
            set
            {
                _autoClosedOperation = value;
                NotifyPropertyChanged();
            }
        }

        protected abstract string ToolName { get; }

        protected virtual string HelpTopicId
        {
            get { return ToolName; }
        }

        protected virtual string InputFile
        {
            get { return InputFileUpload.SelectedValue; }
        }

        protected virtual string OutputFile
        {
            get { return OutputFileUpload.SelectedValue; }
        }

        /// <summary>Adds to or changes the settings gathered for the run.</summary>
        protected virtual void AddSettings(IDictionary<string, object> settings)
        {
        }

        protected virtual void Process()
        {
            try
            {
                RasterProcessing.Run(ToolName, GatherSettings());
            }
            catch (Exception e)
            {
                LogUtil.WriteLog(e);
                DisplayMessage(e.Message, MessageBoxUIImage.Error);
            }
        }

        private IDictionary<string, object> GatherSettings()
        {
            var settings = new Dictionary<string, object>();
            foreach (var category in PropertyItemReader.ReadCategories(this, null, null))
            {
                AddItemValues(category.Children, settings);
            }

            if (!string.IsNullOrEmpty(InputFile))
            {
                settings[RasterProcessing.InputFileKey] = InputFile;
            }

            if (!string.IsNullOrEmpty(OutputFile))
            {
                settings[RasterProcessing.OutputFileKey] = OutputFile;
            }

            AddSettings(settings);
            return settings;
        }

        private static void AddItemValues(IEnumerable<PropertyGridItem> items, IDictionary<string, object> settings)
        {
            foreach (PropertyDescriptorGridItem item in items)
            {
                if (item.Children.Count == 0)
                {
                    settings[item.PropertyId] = item.PropertyValue;
                }
                else
                {
                    AddItemValues(item.Children, settings);
                }
            }
        }

        /// <summary>Asks the control for files to open, as the input's BrowseCommand does.</summary>
        protected void RequestFile(FileUIEventArgs args)
        {
            RaiseFileRequest(RequestFileBrowser, args);
        }

        private void RaiseFileRequest(EventHandler request, FileUIEventArgs args)
        {
            if (request != null)
            {
                request(this, args);
            }
        }
    }
}
