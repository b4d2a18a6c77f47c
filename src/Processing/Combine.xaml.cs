/*
 * Hosts the combine tool's property grid and lets the user resize part of its display by dragging
 * a thumb. After the control loads, and again before each left click, the visual tree under the
 * grid is searched for the elements named Combine_Thumb and CombineStructureBorder, which are kept
 * in fields. Dragging the thumb then changes the border's height by the drag distance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    public partial class Combine : PropertyGridContainer
    {
        private Thumb _thumb;
        private Border _border;

        public Combine()
        {
            InitializeComponent();
            this.LoadResourceDictionary("CombineToolDictionary.xaml");
            _propertyGrid.CustomFilter = new BaseFilter();
            // Values of type MultiGridSelectVM are drawn with the CombineGridDisplay template and
            // laid out top-down.
            _propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = FindResource("CombineGridDisplay") as DataTemplate, ElementType = typeof(ViewModels.MultiGridSelectVM), PanelType = ItemDisplayPanelType.Topdown });
            _propertyGrid.GiveFeedback += _propertyGrid_GiveFeedback;
            // Deferred to Loaded priority so that the grid's template parts exist in the visual
            // tree before the search runs.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(AttachThumb));

        }

        #region Private methods

        private void _propertyGrid_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
        }

        private void AttachThumb()
        {
            FindChildElement(_propertyGrid, "Combine_Thumb");
            if (_thumb != null)
            {
                _thumb.DragDelta += Thumb_DragDelta;
            }
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                if (_border != null)
                {
                    // The height grows by the vertical drag: an actual height of 200 with a change
                    // of 15 becomes 215, and a change of -50 gives 150.
                    _border.Height = _border.ActualHeight + e.VerticalChange;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Walks the whole subtree depth first; when several elements share a name, the last one
        /// visited is kept.
        /// </summary>
        private void FindChildElement(FrameworkElement uiElement, string elementName)
        {
            try
            {
                if (uiElement != null)
                {
                    if (uiElement.Name != null)
                    {
                        if (uiElement.Name == "Combine_Thumb")
                        {
                            _thumb = uiElement as Thumb;
                        }
                        if (uiElement.Name == "CombineStructureBorder")
                        {
                            _border = uiElement as Border;
                        }
                    }
                    var iCount = VisualTreeHelper.GetChildrenCount(uiElement);
                    for (var i = 0; i < iCount; i++)
                    {
                        var visual = VisualTreeHelper.GetChild(uiElement, i);
                        FindChildElement(visual as FrameworkElement, elementName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            AttachThumb();
            base.OnPreviewMouseLeftButtonDown(e);
        }
        #endregion
    }
}
