/*
 * Hosts the processing-and-analysis preferences in a property grid and checks them before saving.
 * The constructor hooks DataContextChanged before it assigns a fresh view model, so the handler
 * also runs for that first model and binds it to the grid. Save then checks the grid and the
 * sample frequency, and it persists through the view model only when both pass.
 */
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels.Preferences;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls.Preferences
{
    /// <summary>
    /// Interaction logic for ProcessingAndAnalysisPreferencesControl.xaml
    /// </summary>
    public partial class ProcessingAndAnalysisPreferencesControl : BaseControl
    {
        public ProcessingAndAnalysisPreferencesControl()
        {
            InitializeComponent();
            DataContextChanged += ProcessingAndAnalysisPreferencesControl_DataContextChanged;
            DataContext = new ProcessingAndAnalysisPreferencesViewModel();
        }

        void ProcessingAndAnalysisPreferencesControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UserControlDataContextChanged("ProcessingAndAnalysisPreferences");
            var viewModel = DataContext as ProcessingAndAnalysisPreferencesViewModel;
            PropertyGrid.SelectedObject = viewModel;
        }

        public bool Save()
        {
            var prefVm = DataContext as ProcessingAndAnalysisPreferencesViewModel;
            if (prefVm != null)
            {
                // A sample frequency of 1 or less, or any grid validation error, shows a message
                // and returns false with nothing saved; a value of 2 passes.
                if (PropertyGrid.HasError || prefVm.SampleFrequency < 2)
                {
                    MessageBox.Show(Strings.ResourceManager.GetString("CrossSection_Invalid_Sample_Count"), Strings.ResourceManager.GetString("TeltaTro_Raster_Title"),
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }

                prefVm.Save();
            }
            return true;
        }
    }
}
