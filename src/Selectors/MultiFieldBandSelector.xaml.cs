/*
 * Keeps at most one raster field marked as selected and hands the field whose band was picked to
 * the MultiFieldBandSelectorVm in DataContext. It also passes mouse wheel turns from the nested
 * band lists up to the outer field list, so the whole control scrolls.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.Controls.Selectors
{
    /// <summary>
    /// Interaction logic for MultiFieldBandSelector.xaml
    /// </summary>
    public partial class MultiFieldBandSelector : UserControl
    {
        public MultiFieldBandSelector()
        {
            this.InitializeComponent();
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ListBox selector = sender as ListBox;
                RasterFieldViewModel selectedField = selector.DataContext as RasterFieldViewModel;

                if (selectedField != null)
                {
                    // Turn off all the other Raster Fields Selection
                    foreach (var field in fieldListBox.Items)
                    {
                        RasterFieldViewModel rasterField = field as RasterFieldViewModel;

                        // Fields are matched by FieldName, so any other field with the same name
                        // as the chosen one keeps its IsSelected state.
                        if (rasterField.FieldName != selectedField.FieldName)
                        {
                            rasterField.IsSelected = false;
                        }
                    }

                    var dialogVm = this.DataContext as MultiFieldBandSelectorVm;
                    if (dialogVm != null)
                    {
                        dialogVm.SelectedField = selectedField;
                    }
                }
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The nested band ListView handles wheel input itself. Raising a copy as a bubbling
            // MouseWheel event from the outer list lets the turn reach the enclosing ScrollViewer.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            fieldListBox.RaiseEvent(eventArg);
        }
    }
}
