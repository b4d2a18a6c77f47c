/*
 * Draws one straight line from (X1, Y1) to (X2, Y2) in a chosen pattern, stroke brush, stroke
 * thickness and fill, and reports changes to those values through PropertyChanged. The pattern,
 * stroke and thickness together define a cached line-pattern object. Whenever any of those three
 * changes, the object is rebuilt from all three current values, and any change to geometry or
 * brushes then redraws. A redraw builds a fresh DrawingVisual and swaps it in as the element's
 * only visual child, so the element always shows its latest drawing. A redraw also runs once when
 * the element is loaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Runtime.CompilerServices;
using TeltaTro.RasterEngine.UI.ViewModels;
using System.ComponentModel;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class PatternedLine : FrameworkElement, INotifyPropertyChanged
    {

        #region Fields and Vars
        #region dependencyproeprties

        public static readonly DependencyProperty LinePatternProperty =
            DependencyProperty.Register("LinePattern", typeof(PatternStyle), typeof(PatternedLine),
            new PropertyMetadata(PatternStyle.Line, OnLinePatternChanged));

        /// <summary>
        /// WPF calls these change callbacks only when the effective value really changes, so
        /// assigning the same brush again triggers neither a rebuild nor a redraw.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(PatternedLine),
            new FrameworkPropertyMetadata(Brushes.Black,
            new PropertyChangedCallback(OnStrokeBrushChanged)));

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(PatternedLine),
            new FrameworkPropertyMetadata(Brushes.Transparent,
            new PropertyChangedCallback(OnFillBrushChanged)));
        
        /// <summary>
        /// Every value passes through the coerce callback before it is stored, so the change
        /// callback and the getter only ever see the clamped thickness.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(PatternedLine),
            new FrameworkPropertyMetadata(1.0d,
            new PropertyChangedCallback(OnStrokeThicknessChanged), new CoerceValueCallback(CoerceStrokeThicknessChanged)));

        public static readonly DependencyProperty X1Property =
            DependencyProperty.Register("X1", typeof(double), typeof(PatternedLine),
            new FrameworkPropertyMetadata(1d,
            new PropertyChangedCallback(OnX1Changed)));

        public static readonly DependencyProperty Y1Property =
            DependencyProperty.Register("Y1", typeof(double), typeof(PatternedLine),
            new FrameworkPropertyMetadata(1d, new PropertyChangedCallback(OnY1Changed)));

        /// <summary>
        /// Unlike the other coordinates, X2 binds two-way by default, so a binding on X2 without an
        /// explicit mode also writes the value back to its source.
        /// </summary>
        public static readonly DependencyProperty X2Property =
            DependencyProperty.Register("X2", typeof(double), typeof(PatternedLine),
            new FrameworkPropertyMetadata(2d, 
            FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, 
            new PropertyChangedCallback(OnX2Changed)));

        public static readonly DependencyProperty Y2Property =
            DependencyProperty.Register("Y2", typeof(double), typeof(PatternedLine),
            new FrameworkPropertyMetadata(2d , new PropertyChangedCallback(OnY2Changed)));

        #endregion dependencyprops

        // Local fields/Vars
        VisualCollection _visuals;

        /// <summary>
        /// Starting with an empty handler keeps the event non-null, so raising it works even with
        /// no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (o, args) => { };
        /// <summary>
        /// Built with the same pattern, brush and thickness as the dependency-property defaults, so
        /// the first redraw matches those defaults even if none of them is ever set.
        /// </summary>
        private ILinePattern _line = LinePatterns.FromPatternStyle(PatternStyle.Line, System.Windows.Media.Brushes.Black, 1);
        #endregion

        public PatternedLine()
        {
            // The collection is parented to this element and exposed to WPF through GetVisualChild
            // and VisualChildrenCount; it stays empty until the first redraw.
            _visuals = new VisualCollection(this);

            // Drawing on load makes the line appear even when no property changes after
            // construction.
            Loaded += (o, e) =>
            {
                OnLoaded();
            };
        }

        #region Geometic Properties

        /// <summary>
        /// Work is forwarded to the instance only when the changed object is a PatternedLine; the
        /// new value arrives already cast as a PatternStyle.
        /// </summary>
        private static void OnLinePatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            if (l is PatternedLine)
                (d as PatternedLine).LinePatternChanged((PatternStyle)e.NewValue);
        }

        private void LinePatternChanged(PatternStyle pattern)
        {

            // Stroke and thickness are read from the current property values, so the new pattern
            // keeps the existing brush and width.
            _line = LinePatterns.FromPatternStyle(pattern, this.Stroke, this.StrokeThickness);
            Invalidate();

        }

        public PatternStyle LinePattern
        {
            get { return (PatternStyle)GetValue(LinePatternProperty); }
            set { SetValue(LinePatternProperty, value); }
        }

        private static void OnStrokeBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            if (l is PatternedLine)
                (d as PatternedLine).StrokeChanged();
        }

        private void StrokeChanged()
        {

            // The pen belongs to the cached pattern object, so a new brush needs that object
            // rebuilt rather than just a redraw.
            _line = LinePatterns.FromPatternStyle(this.LinePattern, this.Stroke, this.StrokeThickness);
            Invalidate();

        }

        /// <summary>
        /// Gets or sets a brush with which to paint the geometry and a pen.
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set
            {
                // Freezing before storing means the brush can no longer be modified afterwards; a
                // brush that cannot be frozen throws here and the property keeps its old value.
                value.Freeze();
                SetValue(StrokeProperty, value);
                // The setter raises PropertyChanged with the caller's name, "Stroke"; values set
                // through bindings, styles or SetValue bypass this setter and reach only the
                // change callback.
                PropertyChanged.RaiseEvent(this);
            }
        }

        private static void OnFillBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            // Fill is passed straight to DrawGeometry at draw time, so a change only needs a
            // redraw, not a rebuild of the pattern object.
            if (l is PatternedLine)
                (d as PatternedLine).Invalidate();
        }

        /// <summary>
        /// Gets or sets a brush with which to paint the geometry. This is a dependency property.
        /// 
        /// The brush used to fill the shape.
        /// Value of type 
        /// Brush
        /// </summary>
        public virtual Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set
            {
                value.Freeze();
                SetValue(FillProperty, value);
                PropertyChanged.RaiseEvent(this);
            }
        }


        private static Object CoerceStrokeThicknessChanged(DependencyObject d, Object baseValue)
        {

            // Example: a requested 0 or -2 becomes 1.0, 15 becomes 10.0, and 3.5 is kept, so a
            // stored double thickness lies above 0 and at most 10. Values that are not doubles are
            // returned unchanged.
            if (baseValue is double)
            {
                if ((double)baseValue <= 0.0) return 1.0;
                else if ((double)baseValue > 10.0) return 10.0;
            }
            return baseValue;
        }

        private static void OnStrokeThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            if (l is PatternedLine)
                (d as PatternedLine).StrokeThicknessChanged();
        }

        private void StrokeThicknessChanged()
        {
            // Thickness is part of the pattern's pen, so the pattern object is rebuilt before
            // redrawing.
            _line = LinePatterns.FromPatternStyle(this.LinePattern, this.Stroke, this.StrokeThickness);
            Invalidate();
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set
            {
                SetValue(StrokeThicknessProperty, value);
                PropertyChanged.RaiseEvent(this);
            }
        }

        private static void OnX1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            // A coordinate change alters only the geometry handed to DrawGeometry, so a redraw is
            // enough.
            if (l is PatternedLine)
                (d as PatternedLine).Invalidate();
        }

        public double X1
        {
            get { return (double)GetValue(X1Property); }
            set
            {
                SetValue(X1Property, value);
                PropertyChanged.RaiseEvent(this);
            }
        }

        private static void OnY1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            if (l is PatternedLine)
                (d as PatternedLine).Invalidate();
        }

        public double Y1
        {
            get { return (double)GetValue(Y1Property); }
            set
            {
                SetValue(Y1Property, value);
                PropertyChanged.RaiseEvent(this);
            }
        }

        private static void OnX2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            if (l is PatternedLine)
                (d as PatternedLine).X2Changed();
        }

        private void X2Changed()
        {
            // Unlike the other coordinates, X2 also raises PropertyChanged from its change
            // callback, so listeners hear about it even when X2 is set through a binding; the
            // name is given, as the caller here is this method, not X2.
            Invalidate();
            PropertyChanged.RaiseEvent(this, nameof(X2));
        }

        public double X2
        {
            get { return (double)GetValue(X2Property); }
            set
            {
                SetValue(X2Property, value);
                PropertyChanged.RaiseEvent(this);
            }
        }

        private static void OnY2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PatternedLine l = d as PatternedLine;
            if (l is PatternedLine)
                (d as PatternedLine).Invalidate();
        }

        public double Y2
        {
            get { return (double)GetValue(Y2Property); }
            set
            {
                SetValue(Y2Property, value);
                PropertyChanged.RaiseEvent(this);
            }
        }
        #endregion

        #region Visual element logic
        /// <summary>
        /// Returns the line's visual child at some provided index.
        /// </summary>
        /// <param name="index">Index of the visual child, passed back to you from the getter of the VisualChildrenCount property.</param>
        /// <returns>The Visual you're adding to VisualTree. In our case, it's a collection of visual objects, this._visuals</returns>
        protected override Visual GetVisualChild(int index)
        {
            // Return the child visual based on parameter
            return _visuals[index];
        }

        /// <summary>
        /// Gets the number of children Visual objects.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                // Zero before the first redraw and one after it, because RenderVisuals clears the
                // collection before adding.
                return _visuals.Count;
            }
        }

        /// <summary>
        /// Virtual so derived classes can add work on load; the base version only redraws.
        /// </summary>
        protected virtual void OnLoaded()
        {
            Invalidate();
            
        }

        /// <summary>
        /// Finds the visual parent.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static T FindVisualParent<T>(DependencyObject element) where T : System.Windows.DependencyObject
        {
            // The walk starts at the element itself, so the element is returned if it is already a
            // T. Otherwise it climbs visual parents and returns null after passing the root. For
            // example, for a PatternedLine inside a Canvas, FindVisualParent<Canvas> returns that
            // Canvas after one step.
            DependencyObject parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }





        protected virtual void RenderVisuals()
        {

            DrawingVisual v = new DrawingVisual();
            // Disposing the context closes it, which commits the drawing into the visual before
            // the visual is added.
            using(DrawingContext d = v.RenderOpen())
            {
                // The geometry for the current endpoints comes from the cached pattern and is
                // filled with Fill and outlined with the pattern's own pen. Stroke and
                // StrokeThickness therefore take effect only through that pen.
                d.DrawGeometry(Fill, _line.LinePen, _line.RenderItem(X1, Y1, X2, Y2));
            }
            // Clearing first keeps exactly one child, so earlier drawings never pile up in the
            // visual tree.
            _visuals.Clear();
            _visuals.Add(v);
            
        }

        /// <summary>
        /// Call the main rendering method.
        /// </summary>
        public virtual void Invalidate()
        {
            // Redrawing happens synchronously on each call, so several property changes in a row
            // redraw once per change.
            RenderVisuals();
        }

        #endregion Visual element logic

    }
}
