/*
 * A template column that, when a cell enters edit mode, focuses the TextBox found in its editing
 * template and selects all of its text, so typing replaces the name.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;

    public class DataGridTemplateColumnEx : DataGridTemplateColumn
    {
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            var textBox = MIRasterVisualTreeHelper.FindChild<TextBox>(editingElement as ContentPresenter);
            if (textBox == null)
                return null;
            FocusManager.SetFocusedElement(textBox, textBox);
            textBox.SelectAll();
            // The return value is always null; only the focus and text-selection side effects
            // matter.
            return null;
        }
    }
}
