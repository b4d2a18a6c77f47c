using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for FieldListWithGridNameControl.xaml
    /// </summary>
    public partial class FieldListWithGridNameControl
    {
        public FieldListWithGridNameControl()
        {
            InitializeComponent();
        }

        private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventToRaise =
                new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                };
            Parentlistbox.RaiseEvent(eventToRaise);
        }

        private void FieldList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rasterVm = ((FrameworkElement) e.Source).DataContext as RasterViewModel;
            var bandSelectVm = DataContext as RasterFieldBandSelectVm;
            if (bandSelectVm != null && rasterVm != null)
            {
                var fieldList = sender as ListView;
                bandSelectVm.SelectedRaster = rasterVm;
                if (fieldList != null && fieldList.SelectedIndex != -1)
                {
                    bandSelectVm.SelectedRaster.FieldIndex = fieldList.SelectedIndex;
                }
                // Hack, for single array in the list
                // As my RasterFieldBandSelectVm encloses the selected band selection medium as well as the
                // popup. As this behaviour as assigned in concern 3, I need to apply different approach
                // in condition 4. That's why closing and opening the popup is applicable here.
                // Ideally RasterFieldBandSelectVm should have another element of SelectableRaster (raster field
                // holder), which would be reassigned (using ObservableObject) in concern 3 and 4.
                bandSelectVm.IsPopupOpen = false;
                if (fieldList != null)
                {
                    fieldList.SelectedIndex = -1;
                }
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var rasterVm = ((FrameworkElement) e.Source).DataContext as RasterViewModel;
            var bandSelectVm = DataContext as RasterFieldBandSelectVm;
            if (rasterVm == null || bandSelectVm == null || rasterVm.FieldList.Count != 1) return;
            ((ToggleButton) sender).IsChecked = false;
            bandSelectVm.SelectedRaster = rasterVm;
            bandSelectVm.IsPopupOpen = false;
        }
    }
}
