/*
 * Hosts a property grid that edits a BatchInputSelectorVm taken from the DataContext, with a
 * custom editor template for SelectorFileUploadVM values. OK and Cancel do the same three steps:
 * remove tab 0 of the topmost property grid, show the footer of the RasterContainer three parents
 * above that grid, and raise CloseMultiFileGriddingInputPanel. Only OK sets ApplyOptions to true,
 * which is how a subscriber tells the two apart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Controls.Preferences;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Preferences;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Custom_Control
{
    /// <summary>
    /// Interaction logic for BatchInputControl.xaml
    /// </summary>
    public partial class BatchInputControl
    {

        public event EventHandler<ApplyOptionsEventArgs> CloseMultiFileGriddingInputPanel;
        public BatchInputControl()
        {
            InitializeComponent();
            // Registers the BatchInputFiles resource template as the editor for
            // SelectorFileUploadVM properties; the 'as' cast gives a null template if that
            // resource is not a DataTemplate.
            propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = FindResource("BatchInputFiles") as DataTemplate, ElementType = typeof(ViewModels.SelectorFileUploadVM) });
            DataContextChanged += BatchInputControl_DataContextChanged;
        }

        private void BatchInputControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext, including null, clears the grid so it does not keep showing
            // the previous object.
            var currentVm = DataContext as ViewModels.Processing.BatchInputSelectorVm;
            if (currentVm == null)
            {
                propertyGrid.SelectedObject = null;
                return;
            }
            propertyGrid.SelectedObject = currentVm;
        }

        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            // The grid is found from the clicked element here, while Cancel searches from this
            // control.
            var propertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree((DependencyObject)e.Source);
            propertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
            // ApplyOptions = true asks the subscriber to push the chosen files into the model;
            // Cancel leaves the flag at false.
            CloseMultiFileInputPanel(sender, new ApplyOptionsEventArgs { ApplyOptions = true });
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            var grid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            grid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)grid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
            CloseMultiFileInputPanel(sender, new ApplyOptionsEventArgs());
        }

        private void CloseMultiFileInputPanel(object sender, ApplyOptionsEventArgs e)
        {
            // The null-conditional call lets both buttons close the panel even when nothing has
            // subscribed.
            CloseMultiFileGriddingInputPanel?.Invoke(sender, e);
        }
    }
}
