/*
 * Closes the band picker's popup once the user changes the chosen band. It also passes mouse wheel
 * turns from the nested band lists to the outer field list, so the control scrolls as a whole.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.Controls.Selectors
{
    /// <summary>
    /// Interaction logic for SingleBandSelector.xaml
    /// </summary>
    public partial class SingleBandSelector : UserControl
    {
        public SingleBandSelector()
        {
            this.InitializeComponent();
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a change away from an already chosen band closes the popup; the first pick
            // removes nothing and leaves the popup open.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            FieldBandInfoListSingleSelectVm selectVm = DataContext as FieldBandInfoListSingleSelectVm;

            if (selectVm != null)
            {
                selectVm.IsPopupOpen = false;
            }
        }


       private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            parentlistbox.RaiseEvent(eventArg);
        }
    }

}
