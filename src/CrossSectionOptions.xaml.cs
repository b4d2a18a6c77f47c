/*
 * Shows cross-section options in a property grid and tells its host, through the ClosePanel event,
 * when the user confirms or cancels. When the control loads, it binds the grid to the options view
 * model and installs CrossSectionOptionFilter. That filter hides the line-of-sight rows and the
 * sample count row depending on the current flags. Changes to SpecifySampleCount invalidate the
 * grid so the filter runs again.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for CrossSectionOptions.xaml
    /// </summary>
    public partial class CrossSectionOptions : UserControl
    {
        /// <summary>
        /// The host may replace this instance through Options, but only before Loaded fires, since
        /// that is when the grid reads it.
        /// </summary>
        private CrossSectionOptionsViewModel _options = new CrossSectionOptionsViewModel();

        public CrossSectionOptions()
        {
            InitializeComponent();
            Loaded += CrossSectionOptions_Loaded;
            Name = "pnlCrossSectionOptions";
        }

        public CrossSectionOptionsViewModel Options
        {
            get { return _options; }
            set { _options = value; }
        }

        public event EventHandler<ApplyOptionsEventArgs> ClosePanel;

        /// <summary>
        /// Sets the data context, the filter and the selected object, in that order, then starts
        /// listening for changes to the options.
        /// </summary>
        private void CrossSectionOptions_Loaded(object sender, RoutedEventArgs e)
        {
            OptionsPropertyGrid.DataContext = Options;
            OptionsPropertyGrid.CustomFilter = new CrossSectionOptionFilter();
            OptionsPropertyGrid.SelectedObject = Options;
            Options.PropertyChanged += Options_PropertyChanged;
        }

        private void Options_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Invalidate property items so that the filter is applied again
            if (e.PropertyName.Equals("SpecifySampleCount") && Options.DisplayLineOfSightOptions)
            {
                OptionsPropertyGrid.Invalidate();
            }
        }

        private void OK_OptionsClick(object sender, RoutedEventArgs e)
        {
            // OK is the only path that sets ApplyOptions to true. Cancel keeps the default of
            // false.
            this.Close_Options(sender, new ApplyOptionsEventArgs() { ApplyOptions = true });
        }

        private void Cancel_Options(object sender, RoutedEventArgs e)
        {
            this.Close_Options(sender, new ApplyOptionsEventArgs());
        }

        private void Close_Options(object sender, ApplyOptionsEventArgs e)
        {
            // If no handler is attached, the request to close is dropped silently.
            if (null != ClosePanel)
            {
                ClosePanel(sender, e);
            }
        }
    }

    public class CrossSectionOptionFilter : IDataFilter
    {
        public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Default
            args.IsHidden = false;
            args.IsReadOnly = false;
            // Any other selected object leaves every row visible and editable.
            var vm = selectedObject as CrossSectionOptionsViewModel;
            if (vm != null)
            {
                // Rows are matched by their localized category and display names, so these
                // resource strings must match the ones on the view model's properties.
                if (item.PropertyCategory.Equals(Resources.Strings.ResourceManager.GetString("Line_Of_Sight_Options")) && !vm.DisplayLineOfSightOptions)
                {
                    args.IsHidden = true;
                }
                // hide 'Specify sample count' option, if 'DisplayLineOfSightOptions' is false
                if (item.PropertyName.Equals(Resources.Strings.ResourceManager.GetString("CrossSection_SpecifySampleCount")) && !vm.DisplayLineOfSightOptions)
                {
                    args.IsHidden = true;
                }
                // Hide 'Sample count' option, if 'DisplayLineOfSightOptions' is true,'SpecifySampleCount' is false
                if (item.PropertyName.Equals(Resources.Strings.ResourceManager.GetString("CS_SampleCount")) && vm.DisplayLineOfSightOptions && !vm.SpecifySampleCount)
                {
                    // Running the filter has a side effect here: each time it hides the sample
                    // count row, it also resets SampleCount to OriginalSampleCount.
                    vm.SampleCount = vm.OriginalSampleCount;
                    args.IsHidden = true;
                }
            }
        }
    }
}
