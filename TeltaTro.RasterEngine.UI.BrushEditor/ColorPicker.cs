// The advanced colour picker: alpha, red, green and blue sliders over a swatch of the picked colour.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls.BrushEditor
{
    public class ColorPicker : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        private readonly Border _swatch = new Border { Height = 24, Margin = new Thickness(2) };
        private readonly Slider _alpha = ChannelSlider(Colors.Gray);
        private readonly Slider _red = ChannelSlider(Colors.Red);
        private readonly Slider _green = ChannelSlider(Colors.Green);
        private readonly Slider _blue = ChannelSlider(Colors.Blue);
        private bool _updatingSliders;

        public ColorPicker()
        {
            var panel = new StackPanel { MinWidth = 160 };
            panel.Children.Add(_swatch);
            foreach (var slider in new[] { _alpha, _red, _green, _blue })
            {
                slider.ValueChanged += delegate
                {
                    if (!_updatingSliders)
                        SelectedColor = Color.FromArgb((byte)_alpha.Value, (byte)_red.Value, (byte)_green.Value, (byte)_blue.Value);
                };
                panel.Children.Add(slider);
            }
            Content = panel;
            ShowColor(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static Slider ChannelSlider(Color channelColor)
        {
            return new Slider
            {
                Minimum = 0,
                Maximum = 255,
                Margin = new Thickness(2),
                Background = new SolidColorBrush(channelColor)
            };
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorPicker)d).ShowColor((Color)e.NewValue);
        }

        private void ShowColor(Color color)
        {
            _swatch.Background = new SolidColorBrush(color);
            _updatingSliders = true;
            _alpha.Value = color.A;
            _red.Value = color.R;
            _green.Value = color.G;
            _blue.Value = color.B;
            _updatingSliders = false;
        }
    }
}
