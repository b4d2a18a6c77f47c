/*
 * Provides the dialog handling that the UI controls share. Whenever the DataContext changes, the
 * control attaches static handlers to the view model's file-browse, save-as and message requests.
 * Each handler fills the request's event args in place from a modal open dialog, save dialog or
 * message box, and the view model reads RequestedPath, DriverID, IsCancelled or Result back from
 * those same args once the event returns. A preview mouse handler separately walks up the visual
 * tree from each click, highlights the enclosing DockPanel and passes WindowId to an active-state
 * check and setter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using FileSystemUtils = TeltaTro.RasterEngine.UI.Helpers.FileSystemUtils;
using RasterDriver = TeltaTro.RasterEngine.IO.RasterDriver;
using RasterDriverUtil = TeltaTro.RasterEngine.IO.RasterDriverUtil;
using RasterFieldType = TeltaTro.RasterEngine.Common.RasterFieldType;
using Resources = TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Base control for which all controls must be inherited from
    /// </summary>
    public class BaseControl : UserControl
    {
        /// <summary>
        /// Event to handle when control is closed
        /// </summary>
        public EventHandler CloseEventHandler;

        /// <summary>
        /// Backing field for ControlName; the setter also copies it into the WPF Name.
        /// </summary>
        private string _controlName;

        /// <summary>
        /// The DockPanel highlighted by the last click, kept so that its background can be reset to
        /// white when another panel is clicked.
        /// </summary>
        DependencyObject PrevClick;

        /// <summary>
        /// Step budget shared with FindDockPanel; OnPreviewMouseLeftButtonDown sets it to 50 before
        /// each search, so every parent step spends one unit.
        /// </summary>
        private int numoftries;

        /// <summary>
        /// Constructor
        /// </summary>
        protected BaseControl()
        {
            // Handlers are wired only through this event, so nothing is subscribed until a
            // DataContext is actually assigned.
            DataContextChanged += UserControl_DataContextChanged;
            BorderThickness = new Thickness(1);
            BorderBrush = Brushes.Silver;
        }

        /// <summary>
        /// The name of the control
        /// </summary>
        public string ControlName
        {
            get { return _controlName; }
            // Setting ControlName also renames the element, so lookups by Name find it under the
            // same string.
            set
            {
                _controlName = value;
                Name = value;
            }
        }

        /// <summary>
        /// Window ID which this control is in
        /// </summary>
        public int WindowId { get; set; }
        /// <summary>
        /// Data Context change event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only InputFileSelectionChanged is detached from the outgoing view model here; the
            // derived hook below re-subscribes the new one.
            var oldVm = e.OldValue as ViewModelBase;
            if (oldVm != null)
            {
                oldVm.InputFileSelectionChanged -= vm_InputFileSelectionChanged;
            }
            // Virtual hook, so derived controls can extend the subscription step.
            UserControlDataContextChanged();
        }

        /// <summary>
        /// Browse for file
        /// </summary>
        /// <param name="args"></param>
        private static void BrowseFile(FileUIEventArgs args)
        {
            // Clears any stale path, so a caller never reads a result left over from an earlier
            // request.
            if (args != null) args.RequestedPath = string.Empty;
            var dlg = new OpenFileDialog();
            string filter;
            // Starting filter from the raster and all-files entries; one of the branches below
            // always replaces it.
            dlg.Filter = FileSystemUtils.ConstructFileTypeFilter(new[] { FileSystemUtils.FileTypeFilters.Rasters, FileSystemUtils.FileTypeFilters.AllFilesFilter });
            if (string.IsNullOrEmpty(args.Filters))
            {
                // Open raster file filters
                
                if (args.SupportedRasterFieldTypes != null)
                    RasterFileDriverUtil.GetAllReadFormatsDrivers(args.SupportedRasterFieldTypes, out filter);
                else
                    RasterFileDriverUtil.GetAllReadFormatsDrivers(out filter);
                dlg.Filter = filter;
            }
            else if (!string.IsNullOrEmpty(args.Filters))
            {
                dlg.Filter = args.Filters;
            }
            // The localized default title applies unless the caller supplies its own Title.
            dlg.Title = TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("Title_OpenRasterFile");
            if (!string.IsNullOrEmpty(args.Title)) dlg.Title = args.Title;
            // Seeds the dialog with the current file, so that it opens in that folder with the
            // name already filled in.
            if (!string.IsNullOrEmpty(args.CurrentPath))
            {
                dlg.FileName = System.IO.Path.GetFileName(args.CurrentPath);
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(args.CurrentPath);
            }
            // With Multiselect on, callers should read RequestedPaths; RequestedPath then holds
            // only the first selection.
            dlg.Multiselect = args.Multiselect;
            // Launch the dialog
            if (dlg.ShowDialog() == true)
            {
                // Both the single and multiple results are written, so callers can read either
                // property.
                args.RequestedPath = dlg.FileName;
                args.RequestedPaths = dlg.FileNames;
            }
            else
            {
                // On cancel the previous path is restored when one exists, so a binding to
                // RequestedPath keeps its old value.
                args.IsCancelled = true;
                if (!string.IsNullOrEmpty(args.CurrentPath)) args.RequestedPath = args.CurrentPath;
            }
        }


        /// <summary>
        /// Save file
        /// </summary>
        /// <param name="args"></param>
        private static void SaveFile(FileUIEventArgs args)
        {
            // Stays null unless a field-type branch below builds a driver list; the filter
            // preselection further down uses that to choose between matching on driver and
            // matching on extension.
            IList<RasterDriver> allWriteDrivers = null;
            var filter = "";
            var dlg = new SaveFileDialog();

            dlg.Filter = FileSystemUtils.ConstructFileTypeFilter(new[] { FileSystemUtils.FileTypeFilters.SaveRasters, FileSystemUtils.FileTypeFilters.AllFilesFilter });
            try
            {
                // These two driver IDs need both the driver and the field type to build their
                // filter; any other ID falls through to the field-type branches, with
                // RasterFieldType taking priority over OverrideFieldType.
                if (!string.IsNullOrEmpty(args.RequestedDriverID) &&
                    (args.RequestedDriverID == "MI_GDAL_GENERIC" || args.RequestedDriverID == "MI_GDAL_ENVI_DAT"))
                {
                    // Enum.Parse ignores case here, and it throws on an empty or unknown name; the
                    // catch below then falls back to the generic write filters.
                    var rfType = (RasterFieldType) Enum.Parse(typeof(RasterFieldType), args.RasterFieldType, true);
                    allWriteDrivers = RasterFileDriverUtil.GetAllWriteFormatsDrivers(args.RequestedDriverID,
                        rfType, out filter);
                }
                else if (!string.IsNullOrEmpty(args.RasterFieldType))
                {
                    allWriteDrivers = RasterFileDriverUtil.GetAllWriteFormatsDrivers((RasterFieldType)Enum.Parse(typeof(RasterFieldType), args.RasterFieldType, true), out filter);
                }
                else if (!string.IsNullOrEmpty(args.OverrideFieldType))
                {
                    allWriteDrivers = RasterFileDriverUtil.GetAllWriteFormatsDrivers((RasterFieldType)Enum.Parse(typeof(RasterFieldType), args.OverrideFieldType, true), out filter);
                }
                else
                {
                    // With no field type given, every write format is offered and allWriteDrivers
                    // stays null.
                    filter = RasterDriverUtil.GetWriteFileFilters();
                }
                dlg.Filter = filter;
            }
            catch (Exception)
            {
                // Any failure while building a driver-specific filter still leaves the dialog with
                // a usable, general filter.
                dlg.Filter = RasterDriverUtil.GetWriteFileFilters();
            }



            // A caller-supplied filter overrides everything chosen above.
            if (!string.IsNullOrEmpty(args.Filters)) dlg.Filter = args.Filters;

            dlg.Title = TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("Title_SaveFileAs");
            if (!string.IsNullOrEmpty(args.Title)) dlg.Title = args.Title;
            dlg.OverwritePrompt = args.OverwritePrompt;
            if (!string.IsNullOrEmpty(args.CurrentPath))
            {
                dlg.FileName = System.IO.Path.GetFileName(args.CurrentPath);
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(args.CurrentPath);
                // A filter string alternates description and pattern, so after splitting on the
                // pipe character even indexes hold descriptions and odd indexes hold patterns.
                var filterEntries = dlg.Filter.Split('|');
                if (allWriteDrivers != null)
                {
                    // Looks for the caller's current DriverID among the drivers that the chosen
                    // field type allows.
                    var rasterdriver =
                        allWriteDrivers.FirstOrDefault(v => v.ID == args.DriverID);

                    if (rasterdriver == null)
                    {
                        // If that driver is not in the list, the lookup is tried again against the
                        // drivers for OverrideFieldType.
                        if (!string.IsNullOrEmpty(args.OverrideFieldType))
                        {
                            allWriteDrivers = RasterFileDriverUtil.GetAllWriteFormatsDrivers((RasterFieldType)Enum.Parse(typeof(RasterFieldType), args.OverrideFieldType, true), out filter);
                            rasterdriver = allWriteDrivers.FirstOrDefault(v => v.ID == args.DriverID);
                        }
                    }

                    if (rasterdriver != null)
                    {
                        // Finds the first filter entry that contains the driver's capability name;
                        // this entry can be either a description or a pattern.
                        var currentfilterindex = filterEntries.ToList().FindIndex(v => v.Contains(rasterdriver.Capabilities.Name));
                        if (currentfilterindex > 1)
                        {
                            // Turns an entry index into the dialog's 1-based pair index: entry 4
                            // or entry 5 gives 4/2+1 = 3. Indexes 0 and 1, and the not-found
                            // result of -1, all select the first pair.
                            dlg.FilterIndex = (currentfilterindex/2) + 1;
                        }
                        else
                        {
                            dlg.FilterIndex = 1;
                        }
                    }
                    
                }
                else if (!String.IsNullOrEmpty(dlg.Filter))
                {
                    // Without a driver list, the filter is preselected by the file's extension
                    // instead, for example by the first entry containing ".tif".
                    var pathExt = System.IO.Path.GetExtension(dlg.FileName);
                    if (!String.IsNullOrEmpty(pathExt))
                    {
                        var currentfilterindex = filterEntries.ToList().FindIndex(v => v.Contains(pathExt));
                        if (currentfilterindex > 1)
                        {
                            dlg.FilterIndex = (currentfilterindex/2) + 1;
                        }
                        else
                        {
                            dlg.FilterIndex = 1;
                        }
                    }

                }
            }
            // Launch the dialog
            if (dlg.ShowDialog() == true)
            {
                // RequestedPath is set before the driver lookup, so it is filled even when no
                // driver matches.
                args.RequestedPath = dlg.FileName;
                if (string.IsNullOrEmpty(dlg.Filter))
                    return;
                // Converts the 1-based FilterIndex back to its description entry: FilterIndex 3
                // gives entry 3*2-2 = 4.
                var driverdescwithid = dlg.Filter.Split('|')[(dlg.FilterIndex * 2) - 2];
                // Only descriptions shaped like "Name (*.ext)" with text before the parenthesis
                // are resolved to a driver; any other description leaves DriverID unchanged.
                if (driverdescwithid.IndexOf('(') > 0)
                {
                    // Keeps the text before the last '(', so "Name (*.ext)" yields "Name " and the
                    // trimmed name is then matched against the capability names of all write
                    // drivers.
                    var driverDesc = driverdescwithid.Substring(0, driverdescwithid.LastIndexOf('('));
                    allWriteDrivers = RasterFileDriverUtil.GetAllWriteFormatsDrivers(out filter);
                    if (allWriteDrivers != null)
                    {
                        var driver = allWriteDrivers.FirstOrDefault(v => v.Capabilities.Name.Contains(driverDesc.Trim()));
                        if (driver != null)
                        {
                            args.DriverID = driver.ID;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Cancel mirrors BrowseFile: the flag is set and the previous path is restored.
                args.IsCancelled = true;
                if (!string.IsNullOrEmpty(args.CurrentPath)) args.RequestedPath = args.CurrentPath;
            }             
        }
      
        /// <summary>
        /// Event handler for file browsing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected static void viewModel_RequestFileBrowser(object sender, EventArgs e)
        {
            // Requests whose args are not FileUIEventArgs are ignored.
            var args = e as FileUIEventArgs;
            if (args != null)
            {
                BrowseFile(args);
            }
        }

        /// <summary>
        /// Event handler for file save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void viewModel_RequestFileSaveAs(object sender, EventArgs e)
        {
            var args = e as FileUIEventArgs;
            if (args != null)
            {
                SaveFile(args);
            }
        }

        /// <summary>
        /// Event handler for message display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void viewModel_RequestMessageDisplay(object sender, EventArgs e)
        {
            var args = e as MessageUIEventArgs;
            if (args != null)
            {
                // A null Caption falls back to the localized title, but an empty caption is used
                // as given.
                string caption = TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("TeltaTro_Raster_Title");
                if (args.Caption != null) caption = args.Caption;

                MessageBoxButton buttons = MessageBoxButton.OK;
                // Any button value not matched below keeps a single OK button.
                if (args.Buttons == MessageUIButton.OkCancel) buttons = MessageBoxButton.OKCancel;
                if (args.Buttons == MessageUIButton.YesNo) buttons = MessageBoxButton.YesNo;
                if (args.Buttons == MessageUIButton.YesNoCancel) buttons = MessageBoxButton.YesNoCancel;

                MessageBoxImage image;
                switch (args.Image)
                {
                    case MessageBoxUIImage.Error:
                        image = MessageBoxImage.Hand;
                        break;
                    case MessageBoxUIImage.Information:
                        image = MessageBoxImage.Asterisk;
                        break;
                    case MessageBoxUIImage.Warning:
                        image = MessageBoxImage.Exclamation;
                        break;
                    case MessageBoxUIImage.Question:
                        image = MessageBoxImage.Question;
                        break;
                    default:
                        // Unrecognized image values show the same icon as Error.
                        image = MessageBoxImage.Hand;
                        break;
                }

                var result = MessageBox.Show(args.Message, caption, buttons, image);
                // The WPF result is copied back into the args, so the raising view model can
                // branch on it once the event returns.
                if (result == MessageBoxResult.Cancel) args.Result = MessageUIEventResult.Cancelled;
                if (result == MessageBoxResult.No) args.Result = MessageUIEventResult.No;
                if (result == MessageBoxResult.None) args.Result = MessageUIEventResult.None;
                if (result == MessageBoxResult.OK) args.Result = MessageUIEventResult.Ok;
                if (result == MessageBoxResult.Yes) args.Result = MessageUIEventResult.Yes;
            }
        }

        /// <summary>
        /// InputFileSelectionChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void vm_InputFileSelectionChanged(object sender, EventArgs<string> e)
        {
            var vm = DataContext as ViewModelBase;
            if (vm != null)
            {
                // Raises a change notification for every public property of the view model except
                // those of type SelectorFileUploadVM, so bindings refresh after the input file
                // changes.
                var props = System.ComponentModel.TypeDescriptor.GetProperties(vm.GetType());
                foreach (System.ComponentModel.PropertyDescriptor prop in props)
                {
                    if (prop.PropertyType != typeof(SelectorFileUploadVM))
                        (vm).NotifyPropertyChanged(prop.Name);
                }
            }
        }

        /// <summary>
        /// Empty hook that FindDockPanel calls with the found panel's Tag text; derived controls
        /// override it.
        /// </summary>
        protected virtual void FindDescriptionTextBlock(String desc)
        {
        }

        protected virtual void UserControlDataContextChanged(string processname = "")
        {
            // Do common stuff
            ViewModelBase vm = null;
            // A ViewModelBase gets all four request handlers, while a BaseVm gets only the message
            // handler.
            if (DataContext is ViewModelBase)
            {
                vm = DataContext as ViewModelBase;
            }

            // Each handler is removed before it is added, so repeated DataContext changes to the
            // same view model never attach it twice and never open duplicate dialogs.
            if (vm != null)
            {
                // Unregister event handlers
                vm.RequestFileBrowser -= viewModel_RequestFileBrowser;
                vm.RequestFileBrowser += viewModel_RequestFileBrowser;
                vm.RequestFileSaveAs -= viewModel_RequestFileSaveAs;
                vm.RequestFileSaveAs += viewModel_RequestFileSaveAs;
                vm.RequestMessageDisplay -= viewModel_RequestMessageDisplay;
                vm.RequestMessageDisplay += viewModel_RequestMessageDisplay;
                vm.InputFileSelectionChanged -= vm_InputFileSelectionChanged;
                vm.InputFileSelectionChanged += vm_InputFileSelectionChanged;
            }
            else
            {
                if (DataContext is BaseVm)
                {
                    var vmb = DataContext as BaseVm;
                    vmb.RequestMessageDisplay -= viewModel_RequestMessageDisplay;
                    vmb.RequestMessageDisplay += viewModel_RequestMessageDisplay;
                }
            }
        }

        protected DependencyObject FindDockPanel(DependencyObject v)
        {
            DependencyObject pr = v;
            // Climbs the visual parents, comparing each node's ToString with the DockPanel type
            // name, until it finds a match, reaches the root or runs out of the numoftries budget.
            while (pr != null && pr.ToString() != "System.Windows.Controls.DockPanel" && numoftries > 0)
            {           
                pr = VisualTreeHelper.GetParent(pr);
                numoftries -= 1;
            }
            
            // A Tag on the panel is passed to the FindDescriptionTextBlock hook as text.
            var dp = pr as DockPanel;
            if (dp != null)
            {
                if (dp.Tag != null)
                    this.FindDescriptionTextBlock(dp.Tag.ToString());
            }
            // Returns the last node visited, which can be a non-DockPanel when the budget runs
            // out, or null at the root, so callers must check the result again.
            return pr;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var src = e.OriginalSource as Visual;
            if (src != null)
            {
                // Resets the shared budget, so each click searches at most 50 ancestors.
                numoftries = 50;
                DependencyObject pr = FindDockPanel(src);

                // Only a real DockPanel match is highlighted; the earlier panel is reset to white
                // and the new one becomes PrevClick.
                if(pr != null && pr.ToString() == "System.Windows.Controls.DockPanel")
                {
                    if (PrevClick != null)
                        ((DockPanel)PrevClick).Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    ((DockPanel)pr).Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xE6, 0xE6, 0xFA));
                    PrevClick = (DockPanel)pr;
                }
            }
            // Exceptions from the active-state calls are swallowed, so the click still reaches the
            // base handler below.
            try
            {
                if (!OM.MiMapBasicUtility.IsUserControlActive(WindowId))
                    OM.MiMapBasicUtility.SetUserControlActive(WindowId);
            }
            catch (Exception)
            {
            }
            // The event is not marked handled here, so child elements still receive the click
            // after the highlight.
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Adds nothing to the base focus behavior.
            base.OnGotFocus(e);
        }
    }
}
