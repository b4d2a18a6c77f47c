/*
 * Re-raises mouse wheel input from the element wired to UIElement_OnMouseWheel as a new
 * MouseWheelEvent on parentlistbox, so the wheel acts on that list box; the selection-changed
 * handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for FieldSelectionControl.xaml
    /// </summary>
    public partial class FieldSelectionControl
    {
        public FieldSelectionControl()
        {
            InitializeComponent();
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // New args copy device, timestamp and delta, leaving the original event untouched;
            // Source stays the element that received the wheel.
            var eventToRaise =
                new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                };
            parentlistbox.RaiseEvent(eventToRaise);
        }
    }
}
