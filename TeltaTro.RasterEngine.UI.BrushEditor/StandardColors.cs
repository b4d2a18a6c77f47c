// The standard colour picker: a swatch for each named colour of System.Windows.Media.Colors.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls.BrushEditor
{
    public class StandardColors : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(StandardColors),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public StandardColors()
        {
            var panel = new WrapPanel { Width = 12 * 18 };
            foreach (var property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).OrderBy(p => p.Name))
            {
                var color = (Color)property.GetValue(null, null);
                var swatch = new Button
                {
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(1),
                    Background = new SolidColorBrush(color),
                    ToolTip = property.Name
                };
                swatch.Click += delegate { SelectedColor = color; };
                panel.Children.Add(swatch);
            }
            Content = panel;
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
    }
}
