/*
 * Shows the window preferences in a property grid and saves them through the view model. Each time
 * the data context changes, the new model is bound to the grid. When the model is a
 * WindowsPreferencesViewModel, a change to RestrictDecimals invalidates the grid so that dependent
 * rows are evaluated again.
 */
using System;
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels.Preferences;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls.Preferences
{
    /// <summary>
    /// Interaction logic for WindowsPreferencesControl.xaml
    /// </summary>
    public partial class WindowsPreferencesControl : BaseControl
    {
        public WindowsPreferencesControl()
        {
            InitializeComponent();
            DataContextChanged += WindowsPreferencesControl_DataContextChanged;
            DataContext = new WindowsPreferencesViewModel();
        }

        void WindowsPreferencesControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UserControlDataContextChanged("WindowsPreferences");
            var viewModel = DataContext as WindowsPreferencesViewModel;
            this.PropertyGrid.SelectedObject = viewModel;
            if (viewModel != null)
                viewModel.PropertyChanged += (source, args) =>
                    {
                        if (args.PropertyName.Equals("RestrictDecimals"))
                        {
                            PropertyGrid.Invalidate();
                        }
                    };
        }

        public bool Save()
        {
            var prefVm = DataContext as WindowsPreferencesViewModel;
            if (prefVm != null)
            {
                prefVm.Save();
            }
            // Always reports success; when the data context is not the expected view model,
            // nothing is saved.
            return true;
        }
    }

}
