/*
 * Turns a Slider into a dial whose value is set by dragging a handle, a Line or Image in the
 * template, across a canvas. A pluggable IHillShadeAngleCalculator maps each mouse position to an
 * integer angle, and it must be set by the time EndInit runs. During a drag, each change of value
 * raises WidgetPositionChanged, and releasing the mouse raises FinalSliderValueOnMouseRelease once
 * with the start and final values. On first load, a SectorPath in the template is given a
 * quarter-ellipse outline sized by Width and Height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [TemplatePart(Name = "TemplateCanvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "SectorPath", Type = typeof(Path))]
    [TemplatePart(Type = typeof(Line))]
    [TemplatePart(Type = typeof(Image))]
    public class HillShadeSlider : Slider
    {
        // Using a DependencyProperty as the backing store for StrokeColor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StrokeColorProperty =
            DependencyProperty.Register("StrokeColor", typeof(Brush), typeof(HillShadeSlider), new PropertyMetadata(Brushes.Red));

        // Using a DependencyProperty as the backing store for FillColor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FillColorProperty =
            DependencyProperty.Register("FillColor", typeof(Brush), typeof(HillShadeSlider), new PropertyMetadata(Brushes.Black));

        // Using a DependencyProperty as the backing store for MaxAngle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MaxAngleProperty =
            DependencyProperty.Register("MaxAngle", typeof(int), typeof(HillShadeSlider), new PropertyMetadata(360));

        // Using a DependencyProperty as the backing store for ImageUri.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ImageUriProperty =
            DependencyProperty.Register("ImageUri", typeof(string), typeof(HillShadeSlider));

        // Using a DependencyProperty as the backing store for DisabledImageUri.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DisabledImageUriProperty =
            DependencyProperty.Register("DisabledImageUri", typeof(string), typeof(HillShadeSlider));

        // Using a DependencyProperty as the backing store for HillShadeAngleCalculator.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HillShadeAngleCalculatorProperty =
            DependencyProperty.Register("HillShadeAngleCalculator", typeof(IHillShadeAngleCalculator), typeof(HillShadeSlider),
            new PropertyMetadata(null));

        /// <summary>
        /// Loaded can fire more than once, for example when the control re-enters the visual tree,
        /// so this limits the path setup to the first time.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Coordinate space for every mouse position passed to the calculator.
        /// </summary>
        private Canvas templateCanvas;

        /// <summary>
        /// Drag state: set on a press over the handle, then read by the move and release handlers.
        /// </summary>
        private bool isPressed;
        private Point mouseDownPosition;
        /// <summary>
        /// Value at the start of the drag, reported as the old value on release.
        /// </summary>
        private int oldVal;

        public HillShadeSlider()
        {
            Loaded += OnLoaded;

            // Brings in the shared resources, including the GrabbedCursor used while dragging; one
            // dictionary instance serves all sliders.
            Resources.MergedDictionaries.Add(HillShadeSliderSharedDictionaryManager.SharedDictionary);
        }

        public event EventHandler<ValueChangeEventArgs> WidgetPositionChanged;
        public event EventHandler<ValueChangeEventArgs> FinalSliderValueOnMouseRelease;

        public Brush StrokeColor
        {
            get { return (Brush)GetValue(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }

        public Brush FillColor
        {
            get { return (Brush)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public int MaxAngle
        {
            get { return (int)GetValue(MaxAngleProperty); }
            set { SetValue(MaxAngleProperty, value); }
        }

        public string ImageUri
        {
            get { return (string)GetValue(ImageUriProperty); }
            set { SetValue(ImageUriProperty, value); }
        }

        public string DisabledImageUri
        {
            get { return (string)GetValue(DisabledImageUriProperty); }
            set { SetValue(DisabledImageUriProperty, value); }
        }

        public IHillShadeAngleCalculator HillShadeAngleCalculator
        {
            get { return (IHillShadeAngleCalculator)GetValue(HillShadeAngleCalculatorProperty); }
            set { SetValue(HillShadeAngleCalculatorProperty, value); }
        }

        public override void EndInit()
        {
            base.EndInit();
            // XAML sets properties before EndInit, so a missing calculator fails as soon as the
            // element is built rather than on the first drag.
            if (HillShadeAngleCalculator == null)
            {
                throw new TypeInitializationException(typeof(HillShadeSlider).FullName,
                    new Exception("HillShadeAngleCalculator property needs to be set!"));
            }
        }

        public override void OnApplyTemplate()
        {
            // Stays null when the template has no canvas of that name.
            templateCanvas = (Template.FindName("TemplateCanvas", this) as Canvas);

            base.OnApplyTemplate();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Only a press on the handle starts a drag; other presses also skip the base Slider
            // handling.
            if (e.OriginalSource is Line || e.OriginalSource is Image)
            {
                oldVal = (int)Value;
                isPressed = true;
                mouseDownPosition = e.GetPosition(templateCanvas);
                // Capturing the mouse keeps move and release events coming when the pointer leaves
                // the control mid-drag.
                CaptureMouse();
                // Requires a TextBlock resource named GrabbedCursor; its Cursor is shown during
                // the drag.
                Cursor = ((TextBlock)Resources["GrabbedCursor"]).Cursor;
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            int NewValue = (int)Value;
            // Fires only after a drag that changed the value, so a drag from 45 to 120 gives (45,
            // 120); a plain click or a drag back to the start raises nothing.
            if (isPressed && oldVal != NewValue)
            {
                OnFinalSliderValueOnMouseRelease(oldVal, NewValue);
            }
            // State, cursor and capture are reset on every release, even when no drag was started.
            isPressed = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
            base.OnPreviewMouseLeftButtonUp(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (isPressed)
            {
                CalculateSliderValue(e);
            }
            base.OnPreviewMouseMove(e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {
                SetPathData();
                isLoaded = true;
            }
        }

        private void SetPathData()
        {
            // Without a SectorPath part, no shape is drawn.
            var pathControl = (GetTemplateChild("SectorPath") as Path);
            if (pathControl == null)
            {
                return;
            }

            // Starts at the bottom-left corner, runs up the left edge, then arcs clockwise with
            // radii Width and Height to the bottom-right corner and closes, forming a quarter
            // ellipse around the bottom-left corner; it reads Width and Height, not the laid-out
            // ActualWidth and ActualHeight.
            var pathFigure = new PathFigure { StartPoint = new Point(0, Height) };
            var lineSegment = new LineSegment { Point = new Point(0, 0) };
            pathFigure.Segments.Add(lineSegment);
            var arcSegment = new ArcSegment
                                 {
                                     Size = new Size(Width, Height),
                                     RotationAngle = 0,
                                     IsLargeArc = false,
                                     SweepDirection = SweepDirection.Clockwise,
                                     Point = new Point(Width, Height)
                                 };
            pathFigure.Segments.Add(arcSegment);
            pathFigure.IsClosed = true;

            var pathGeometry = new PathGeometry { Figures = new PathFigureCollection { pathFigure } };

            pathControl.Data = pathGeometry;
        }

        private void CalculateSliderValue(MouseEventArgs e)
        {
            // Retrieve the coordinate of the mouse position.
            var pt = e.GetPosition(templateCanvas);

            // A pointer exactly at the press point is ignored, so a press without movement cannot
            // change the value.
            if (mouseDownPosition.Equals(pt))
            {
                return;
            }

            int currentAngle = (int)Value;
            int newAngle = HillShadeAngleCalculator.CalculateAngle(pt, this);
            // Value is written and the event raised only when the mapped integer angle differs, so
            // moves within one step raise nothing.
            if (newAngle != currentAngle)
            {
                Value = newAngle;
                OnWidgetPositionChanged(currentAngle, newAngle);
            }
        }

        private void OnWidgetPositionChanged(int oldValue, int newValue)
        {
            if (WidgetPositionChanged != null)
            {
                WidgetPositionChanged(this, new ValueChangeEventArgs(oldValue, newValue));
            }
        }

        private void OnFinalSliderValueOnMouseRelease(int oldValue, int newValue)
        {
            if (FinalSliderValueOnMouseRelease != null)
            {
                FinalSliderValueOnMouseRelease(this, new ValueChangeEventArgs(oldValue, newValue));
            }
        }
    }
}
