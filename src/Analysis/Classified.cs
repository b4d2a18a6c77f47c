/*
 * Code-behind for a WPF panel that hosts a property grid with custom editors for classified and
 * reclassified options. It also runs drag and drop between a source ListView of items and a
 * destination TreeView of groups. A left press picks the source and the drag direction and arms
 * the drag. The first mouse move while the button is held adds pulsing adorners and calls
 * DoDragDrop, and the drop handlers then move item view models between DragableSourceList and the
 * groups' Childern collections in NodeList. The handlers share state in fields: _isDown,
 * _isDragging, _dragDirection, _draggedElementList, the current list or tree, and
 * _destinationDropIndex, which PreviewDragOver keeps up to date. A nested filter class hides or
 * shows grid properties based on the selected raster's field type and classification choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using ItemsControl = System.Windows.Controls.ItemsControl;

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
    /// <summary>
    /// Interaction logic for Classified.xaml
    /// </summary>
    public partial class Classified : PropertyGridContainer
    {
        /// <summary>
        /// Set by FindChildElement when it finds the element named ReClassifiedOptions_Thumb in the
        /// property grid's visual tree; dragging that thumb changes _grid's height.
        /// </summary>
        private Thumb _thumb;
        private Grid _grid;
        /// <summary>
        /// The DataContext cast to ClassifiedViewModel, reassigned on every DataContext change; it
        /// is null while the context is another type, and the handlers that use it assume it is
        /// set.
        /// </summary>
        private ClassifiedViewModel Vm;
        /// <summary>
        /// Elements taking part in the current drag; it is the "myFormat" payload of DoDragDrop and
        /// is cleared on mouse-up and after each drop.
        /// </summary>
        private readonly List<DragableElement> _draggedElementList;
        /// <summary>
        /// Groups selected with Ctrl+A in the destination tree; the next press on a list or tree
        /// item resets their highlight and empties it, and DeleteClass_OnClick deletes them.
        /// </summary>
        private readonly List<DragableGroupItemVM> _selectedTreeElementList;
        /// <summary>
        /// True after a press on an item that was already selected; on mouse-up the selection then
        /// collapses to the item under the cursor instead of being collected for a drag.
        /// </summary>
        private bool _clearItem;
        /// <summary>
        /// The fixed seed 2 makes each instance produce the same sequence of colors for new
        /// classes.
        /// </summary>
        private readonly Random _rand = new Random(2);
        /// <summary>
        /// Index in the destination tree of the group under the drag cursor, or -1 for none;
        /// PreviewDragOver sets it and a new press resets it.
        /// </summary>
        private int _destinationDropIndex = -1;
        #region PrivateFields

        /// <summary>
        /// Mouse position at the start of a drag, copied into each DragableElement.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Canvas.Left and Canvas.Top of the dragged element, read when the drag starts.
        /// </summary>
        private double _originalLeft;
        private double _originalTop;
        /// <summary>
        /// _isDown means a press landed on a draggable item; _isDragging means adorners were added
        /// and DoDragDrop may run. DragFinished clears both.
        /// </summary>
        private bool _isDown;
        private bool _isDragging;

        /// <summary>
        /// Container of the most recently recorded dragged item.
        /// </summary>
        private UIElement _originalElement;
        /// <summary>
        /// The adorner created last; each element also keeps its own adorner in OverlayElement so
        /// that all of them can be removed.
        /// </summary>
        private SimpleCircleAdorner _overlayElement;
        /// <summary>
        /// Chooses which branch AddItemToDestinationList and AddItemToSourceList take.
        /// </summary>
        private DragDropDirection _dragDirection;
        private ListView _elementListSource;
        private TreeView _elementTreeSource;
        /// <summary>
        /// Set only by FindTreeSubItem when it reaches a TreeViewItem; otherwise it keeps its
        /// previous value.
        /// </summary>
        private TreeViewItem _currentTreeViewItem;
        /// <summary>
        /// The one tree item kept open by hovering.
        /// </summary>
        private TreeViewItem ExpandedItem;
        /// <summary>
        /// Grid that raised the last preview mouse move; its adorner layer holds the drag adorners.
        /// </summary>
        private Grid _dragAbleGrid;
        #endregion

        /// <summary>
        /// SourceToDestination moves a list item into a group. DestinationToSource moves a group
        /// child back to the list. DestinationToDestination moves a child between groups and is set
        /// only inside the destination drop handler.
        /// </summary>
        private enum DragDropDirection
        {
            SourceToDestination,
            DestinationToSource,
            DestinationToDestination,

        }

        /// <summary>
        /// Snapshot of one dragged item: its index in its list, its container, its view model and
        /// its adorner.
        /// </summary>
        public class DragableElement
        {
            public int Index;
            public Point StartPoint;
            public double OriginalLeft;
            public double OriginalTop;
            public UIElement OriginalElement;
            public Object OriginalElementVm;
            public SimpleCircleAdorner OverlayElement;
        }

        /// <summary>
        /// Adorner that draws a pulsing copy of the adorned element through a VisualBrush, plus a
        /// black outline with dots at the corners, and can be shifted by LeftOffset and TopOffset.
        /// </summary>
        public class SimpleCircleAdorner : Adorner
        {
            //Image of the Element being dragged
            private Rectangle _child;
            private double _leftOffset;
            private double _topOffset;

            /// <summary>
            /// Image of the Element being dragged is being created by using visual brush.
            /// The will be shown as Adorner
            /// </summary>
            /// <param name="adornedElement"></param>
            public SimpleCircleAdorner(UIElement adornedElement) : base(adornedElement)
            {
                // A VisualBrush paints the live appearance of the element, so the copy follows any
                // change to it while the drag runs.
                var visualBrush = new VisualBrush(adornedElement);
                _child = new Rectangle();
                // The copy is 10 px wider than the element and just as tall; an element rendered
                // at 120 x 24 gives a 130 x 24 rectangle.
                _child.Width = adornedElement.RenderSize.Width+10;
                _child.Height = adornedElement.RenderSize.Height;

                //Adding some effects
                var opacityAnimation =
                    new DoubleAnimation(0.3, 1, new Duration(TimeSpan.FromSeconds(1)));
                // The opacity runs from 0.3 to 1 in one second and back again, forever, so the
                // copy pulses on a two-second cycle.
                opacityAnimation.AutoReverse = true;
                opacityAnimation.RepeatBehavior = RepeatBehavior.Forever;

                // The animation runs on the brush, so only the filled copy pulses and not the
                // outline drawn in OnRender.
                visualBrush.BeginAnimation(OpacityProperty, opacityAnimation);
                _child.Fill = visualBrush;
            }

            /// <summary>
            /// Draws visuals
            /// </summary>
            /// <param name="drawingContext"></param>
            protected override void OnRender(DrawingContext drawingContext)
            {
                // The outline uses the element's DesiredSize, while the copy uses its RenderSize,
                // so the two can differ in size.
                var renderRect = new Rect(AdornedElement.DesiredSize);

                // Some arbitrary drawing implements.
                var renderBrush = new SolidColorBrush(Colors.White);
                // A fill with zero opacity leaves only the 2-px black strokes visible.
                renderBrush.Opacity = 0.0;
                var renderPen = new Pen(new SolidColorBrush(Colors.Black), 2);
                // Radius 1 makes each corner ellipse a small dot on the outline.
                var renderRadius = 1;

                // Draw a Rectangle
                drawingContext.DrawRectangle(renderBrush, renderPen, renderRect);

                // Nake drawings more noticial
                drawingContext.DrawEllipse(renderBrush, renderPen, renderRect.TopLeft, renderRadius, renderRadius);
                drawingContext.DrawEllipse(renderBrush, renderPen, renderRect.TopRight, renderRadius, renderRadius);
                drawingContext.DrawEllipse(renderBrush, renderPen, renderRect.BottomLeft, renderRadius, renderRadius);
                drawingContext.DrawEllipse(renderBrush, renderPen, renderRect.BottomRight, renderRadius, renderRadius);
            }

            #region Using child element (designer image)

            /// <summary>
            /// Layout is handed to the single rectangle child, which is also the only visual child
            /// reported below.
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                _child.Measure(constraint);
                return _child.DesiredSize;
            }
            protected override Size ArrangeOverride(Size finalSize)
            {
                _child.Arrange(new Rect((finalSize)));
                return finalSize;
            }

            protected override Visual GetVisualChild(int index)
            {
                // The index is ignored because VisualChildrenCount is always 1.
                return _child;
            }

            protected override int VisualChildrenCount
            {
                get { return 1; }
            }
            #endregion Using child element(designer image)

            /// <summary>
            /// Adorner left offset
            /// </summary>
            public double LeftOffset
            {
                get { return _leftOffset; }
                set
                {
                    // Storing the offset and then calling UpdatePosition makes the layer query
                    // GetDesiredTransform again, so the new offset shows at once.
                    _leftOffset = value;
                    UpdatePosition();
                }
            }

            /// <summary>
            /// Adorner top offset
            /// </summary>
            public double TopOffset
            {
                get { return _topOffset; }
                set
                {
                    _topOffset = value;
                    UpdatePosition();
                }
            }

            private void UpdatePosition()
            {
                // Parent is the AdornerLayer only after the adorner has been added to it; before
                // that, setting an offset just stores the value.
                AdornerLayer adLayer = this.Parent as AdornerLayer;
                if (adLayer != null)
                {
                    adLayer.Update(AdornedElement);
                }
            }


            /// <summary>
            /// Adds a translation after the layer's own transform; LeftOffset 15 and TopOffset -4
            /// draw the adorner 15 px to the right of and 4 px above the element.
            /// </summary>
            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                GeneralTransformGroup result = new GeneralTransformGroup();
                result.Children.Add(base.GetDesiredTransform(transform));
                result.Children.Add(new TranslateTransform(_leftOffset, _topOffset));
                return result;
            }
        }

        public Classified()
        {
            InitializeComponent();
            // The custom filter decides which properties are hidden each time the grid filters.
            _propertyGrid.CustomFilter = new ClassifiedOptionsFilter();
            _draggedElementList = new List<DragableElement>();
            _selectedTreeElementList = new List<DragableGroupItemVM>();

            // Registers two editors: the ClassifiedEditor template for ClassifiedOptionsVm, shown
            // in a tab panel, and the ReClassifiedOptionsVM template for ReClassifiedOptionsVm.
            // FindResource throws if a key is missing.
            _propertyGrid.Editors.AddRange(new List<CustomTypeEditor>()
            {
                new CustomTypeEditor()
                {
                    EditorTemplate = this.FindResource("ClassifiedEditor") as DataTemplate,
                    ElementType = typeof(ClassifiedOptionsVm),
                    PanelType = ItemDisplayPanelType.TabPanel
                },

                    new CustomTypeEditor()
                    {
                        EditorTemplate = this.FindResource("ReClassifiedOptionsVM") as DataTemplate,
                        ElementType = typeof(ReClassifiedOptionsVm)                          
                    }
            });

            // The direct cast below throws if the DataContext is a non-null object of another
            // type; after this, DataContextChanged keeps Vm current.
            DataContextChanged += Classified_DataContextChanged;
            Vm = (ClassifiedViewModel)DataContext;
            // Lets Esc cancel a drag in progress.
            PreviewKeyDown += Classified_PreviewKeyDown;
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old view model to the new one and shows
        /// the new one in the grid. If the new context is not a BaseVm, the grid keeps its previous
        /// SelectedObject.
        /// </summary>
        private void Classified_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as BaseVm;
            if (oldVm != null)
            {
                oldVm.PropertyChanged -= ViewModel_PropertyChanged;
            }
            var baseVm = DataContext as BaseVm;
            Vm = DataContext as ClassifiedViewModel;
            if (baseVm != null)
            {
                // Removing the handler before adding it keeps a single subscription even when the
                // same instance comes back.
                baseVm.PropertyChanged -= ViewModel_PropertyChanged;
                baseVm.PropertyChanged += ViewModel_PropertyChanged;
                _propertyGrid.SelectedObject = baseVm;
            }
        }

        /// <summary>
        /// Reacts only to the listed property names. It first rebinds the interval DataGrid at
        /// once, then queues a grid Invalidate on the dispatcher so it runs after the current
        /// change handling has finished.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DataContext is ClassifiedViewModel)
            {
                if (e.PropertyName == "ClassifiedTypesChanged" || e.PropertyName == "SelectedRasterChanged" ||
                    e.PropertyName == "ID_LutColorSelector" || e.PropertyName == "ID_IntervalType" ||
                    e.PropertyName == "IntervalLineList" || e.PropertyName == "InValidate")
                {
                    FindDataGrid(_propertyGrid);
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        _propertyGrid.Invalidate();

                    }));
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree for DataGrids. Each DataGrid with no valid current
        /// cell is rebound to Vm.ClassifiedOptions.IntervalLineList; resetting ItemsSource to null
        /// first forces the rows to be rebuilt.
        /// </summary>
        private DataGrid FindDataGrid(DependencyObject obj)
        {
            DataGrid dataGrid = null;
            for (int count = VisualTreeHelper.GetChildrenCount(obj), i = 0; i < count; i++)
            {
                DependencyObject c = VisualTreeHelper.GetChild(obj, i);
                if (c != null)
                {
                    var grid = c as DataGrid;
                    if (grid != null)
                    {
                        dataGrid = grid;
                        // A grid that has a valid current cell is left alone.
                        if (!dataGrid.CurrentCell.IsValid)
                        {
                            dataGrid.ItemsSource = null;
                            dataGrid.ItemsSource = Vm.ClassifiedOptions.IntervalLineList;
                        }
                        return dataGrid;
                    }
                    // The search goes on past a nested match, so a DataGrid in each sibling branch
                    // gets rebound. The caller ignores the return value.
                    FindDataGrid(c);
                }
            }
            return dataGrid;
        }
        /// <summary>
        /// PreviewMouseLeftButtonDown for Source and Destination Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragAbleGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to the nearest Control, because the event's
            // original source is often a TextBlock or border inside an item.
            var parent = (DependencyObject)e.OriginalSource;
            if (null == parent)
                return;
            while (!(parent is Control))
            {
                if (parent == null)
                    return;
                parent = VisualTreeHelper.GetParent(parent);
            }
            // Types are compared by their exact names, so subclasses with other names do not pass.
            // A press on a Button keeps the Ctrl+A selection, so the delete button can still act
            // on it.
            if (parent.GetType().Name.Equals("ListViewItem")
                || parent.GetType().Name.Equals("Button")
                || parent.GetType().Name.Equals("TreeViewItem"))
            {
                if (!parent.GetType().Name.Equals("Button"))
                {
                    // Gives previously selected groups their inactive highlight back;
                    // ContainerFromItem returns null for items whose containers don't exist, and
                    // those are skipped.
                    foreach (var selectedItem in _selectedTreeElementList)
                    {
                        var treeItem = _elementTreeSource.ItemContainerGenerator.ContainerFromItem(selectedItem) as TreeViewItem;
                        if (treeItem != null) treeItem.Background = SystemColors.InactiveSelectionHighlightBrush;
                    }
                    _selectedTreeElementList.Clear();

                }

                int index = -1;
                // Only a press whose routed Source is a ListView or a TreeView goes on from here.
                _elementListSource = e.Source as ListView;
                _elementTreeSource = e.Source as TreeView;
                _destinationDropIndex = -1;
                if (_elementListSource == null && _elementTreeSource == null)
                    return;
                if (_elementListSource != null)
                {
                    _dragDirection = DragDropDirection.SourceToDestination;
                    // -1 when the cursor is over no item, which leaves the drag unarmed.
                    index = SourceIndexUnderDragCursor;
                    bool selectAllBindingAdded = false;
                    // Adds a Ctrl+A binding the first time a list is pressed; the scan stops early
                    // if one is already there.
                    foreach (KeyBinding item in _elementListSource.InputBindings)
                    {
                        if (item.Command.Equals(ApplicationCommands.SelectAll))
                        {
                            selectAllBindingAdded = true;
                            break;
                        }
                    }
                    if (!selectAllBindingAdded)
                    {
                        _elementListSource.InputBindings.Add(new KeyBinding(ApplicationCommands.SelectAll, new KeyGesture(Key.A, ModifierKeys.Control)));
                        _elementListSource.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, (_sender, _e) =>
                        {
                            _elementListSource.SelectAll();
                        }));
                    }
                }
                // Only the tree named ElementDestination takes part in dragging.
                if ((_elementTreeSource != null) && (_elementTreeSource.Name == "ElementDestination"))
                {
                    // Sets _currentTreeViewItem when the element under the mouse is, or lies
                    // inside, a TreeViewItem.
                    FindTreeSubItem(e.MouseDevice.DirectlyOver);
                    if (!_elementTreeSource.InputBindings.OfType<KeyBinding>().Any(binding => ApplicationCommands.SelectAll.Equals(binding.Command)))
                    {
                        _elementTreeSource.InputBindings.Add(new KeyBinding(ApplicationCommands.SelectAll, new KeyGesture(Key.A, ModifierKeys.Control)));
                        // Ctrl+A in the tree highlights every top-level group and adds it to
                        // _selectedTreeElementList without duplicates. An item that is not a group
                        // adds a null entry, which DeleteClass_OnClick skips.
                        _elementTreeSource.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, (_sender, _e) =>
                        {
                            if (_elementTreeSource.Items != null)
                            {
                                foreach (var item in _elementTreeSource.Items)
                                {
                                    var treeItem = _elementTreeSource.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                                    if (treeItem != null) treeItem.Background = SystemColors.HighlightBrush;
                                    var grpItem = item as DragableGroupItemVM;
                                    if (!_selectedTreeElementList.Contains(grpItem))
                                    {
                                        _selectedTreeElementList.Add(grpItem);
                                    }

                                }

                            }
                        }));
                    }
                    // A press outside any tree item stops here and leaves _isDown false.
                    if (_currentTreeViewItem == null)
                        return;
                    // Only group children (not group headers) can be dragged, and they go back
                    // toward the source list; a press on a group header returns without arming the
                    // drag.
                    if (!(_currentTreeViewItem.DataContext is DragableGroupItemVM))
                    {
                        _dragDirection = DragDropDirection.DestinationToSource;
                        // This is the index of the top-level group under the cursor, not of the
                        // child inside it.
                        index = DestinationIndexUnderDragCursor;
                        if (_elementListSource != null) _startPoint = MouseUtilities.GetMousePosition(_elementListSource);

                        if (_currentTreeViewItem != null)
                        {
                            _originalElement = _currentTreeViewItem;
                            var element = new DragableElement()
                            {
                                Index = index,
                                OriginalElement = _originalElement,
                                StartPoint = _startPoint,

                            };
                            if (!_draggedElementList.Contains(element))
                            {
                                _draggedElementList.Add(element);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // Arms the drag only when an item was found under the cursor.
                if (index != -1)

                {
                    _isDown = true;
                }
            }
        }

        /// <summary>
        /// On release, the list is first cleared and then rebuilt from the ListView's selection,
        /// unless the press was on an item that was already selected.
        /// </summary>
        private void DragAbleGrid_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _draggedElementList.Clear();
            // e.LeftButton gives the button state after the release, so in a normal click this
            // branch runs.
            if ((e.LeftButton != MouseButtonState.Pressed))
            {
                if (_elementListSource != null)
                {
                    // A click on an item that was already selected, without a drag, collapses the
                    // selection to the item under the cursor.
                    if (_clearItem)
                    {
                        _clearItem = false;
                        int index = SourceIndexUnderDragCursor;
                        _elementListSource.SelectedIndex = index;
                    }
                    else
                    {
                        foreach (var itemVm in _elementListSource.SelectedItems)
                        {
                            var indx = _elementListSource.Items.IndexOf(itemVm);
                            _originalElement = GetSourceListViewItem(indx);
                            var element = new DragableElement()
                            {
                                Index = indx,
                                OriginalElement = _originalElement,
                                OriginalElementVm = _elementListSource.Items[indx],
                                StartPoint = _startPoint
                            };

                            // Entries are kept unique by list index, so an item is listed only
                            // once.
                            if (_draggedElementList.FirstOrDefault(v => v.Index == indx) == null)
                            {
                                _draggedElementList.Add(element);
                            }
                        }
                    }
                }
            }
            // A press that armed a drag is ended here and the event is marked handled.
            if ((_isDown))
            {
                DragFinished(false);
                e.Handled = true;

            }
        }

        /// <summary>
        /// While the button is held on an armed press, this collects the selected list items and
        /// starts the drag on the first move.
        /// </summary>
        private void DragAbleGrid_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Remembering the grid gives DragStarted, DragMoved and GiveFeedback their adorner
            // layer and child controls.
            _dragAbleGrid = sender as Grid;
            if ((_isDown) && (Mouse.LeftButton == MouseButtonState.Pressed))
            {
                if (_elementListSource != null)
                {
                    // Shift or Ctrl selections made before the press are dragged as a group, one
                    // entry per list index.
                    foreach (var itemVm in _elementListSource.SelectedItems)
                    {
                        var indx = _elementListSource.Items.IndexOf(itemVm);
                        _originalElement = GetSourceListViewItem(indx);
                        var element = new DragableElement()
                        {
                            Index = indx,
                            OriginalElement = _originalElement,
                            OriginalElementVm = _elementListSource.Items[indx],
                            StartPoint = _startPoint
                        };

                        if (_draggedElementList.FirstOrDefault(v => v.Index == indx) == null)
                        {
                            _draggedElementList.Add(element);
                        }
                    }
                }

                // DragStarted sets _isDragging, so DragMoved also runs in this same call, and
                // DoDragDrop blocks until the drop or cancel finishes.
                if (!_isDragging)
                    DragStarted();
                if (_isDragging)
                    DragMoved();



            }

        }

        /// <summary>
        /// Drop on the destination tree. A ListViewItem original means a move from the list into a
        /// group. A TreeViewItem original means a move between groups: the parent ItemsControl is
        /// the group it came from, and the target group is the DataContext of the dropped-on
        /// element.
        /// </summary>
        private void ElementDestination_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("myFormat"))
            {
                var elementList = e.Data.GetData("myFormat") as List<DragableElement>;
                if (elementList != null)
                    foreach (var dragableElement in elementList)
                    {
                        var listViewItem = dragableElement.OriginalElement as ListViewItem;
                        if (listViewItem != null)
                        {
                            // The item's view model comes from its container.
                            this.AddItemToDestinationList(listViewItem.DataContext as DragableItemVM);
                        }
                        else
                        {
                            // Elements with no list container fall back to the view model stored
                            // in OriginalElementVm.
                            var itemVm = dragableElement.OriginalElementVm as DragableItemVM;
                            if (itemVm != null)
                                AddItemToDestinationList(itemVm);


                            TreeViewItem item = dragableElement.OriginalElement as TreeViewItem;
                            if (item != null)
                            {
                                ItemsControl parentControl = ItemsControl.ItemsControlFromItemContainer(item);
                                // The direction is switched here so that AddItemToDestinationList
                                // takes its between-groups branch.
                                _dragDirection = DragDropDirection.DestinationToDestination;
                                this.AddItemToDestinationList(item.DataContext as DragableItemVM, parentControl, (e.OriginalSource as FrameworkElement)?.DataContext as DragableGroupItemVM);
                            }
                        }
                    }
                // Adorners are removed while the list still holds them; after clearing,
                // DragFinished resets the flags.
                RemoveAdornerLayer();
                _draggedElementList.Clear();
            }
            DragFinished(true);
        }


        private void ElementDestination_DragEnter(object sender, DragEventArgs e)
        {
            // PreviewDragOver and the cursor index helpers read _elementTreeSource, so entering
            // the tree records it.
            _elementTreeSource = e.Source as TreeView;

        }

        private void ElementDestination_MouseEnter(object sender, MouseEventArgs e)
        {
            _elementTreeSource = e.Source as TreeView;
        }

        private void ElementSource_DragEnter(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Drop on the source list: only elements whose container is a TreeViewItem, meaning
        /// children dragged out of groups, are handed to AddItemToSourceList.
        /// </summary>
        private void ElementSource_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("myFormat"))
            {
                var elementList = e.Data.GetData("myFormat") as List<DragableElement>;
                if (elementList != null)
                    foreach (var dragableElement in elementList)
                    {
                        TreeViewItem item = dragableElement.OriginalElement as TreeViewItem;
                        if (item != null)
                        {
                            AddItemToSourceList(item.DataContext as DragableItemVM);
                        }
                    }
            }
            RemoveAdornerLayer();
            _draggedElementList.Clear();

            DragFinished(true);
        }

        private void ElementSource_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        #region Helpers

        /// <summary>
        /// Acts only during a drag. Going from source to destination, it adds the item to the
        /// highlighted group or else makes a new group for it. Between groups, it adds the item to
        /// the target and removes it from the old group only if the add happened.
        /// </summary>
        private void AddItemToDestinationList(DragableItemVM item, ItemsControl parentControl = null, DragableGroupItemVM destGroup = null)
        {
            if ((_isDragging) && (_dragDirection == DragDropDirection.SourceToDestination))
            {
                var index = _destinationDropIndex;
                // A blank ItemName never joins an existing group; it always creates a new group.
                if (index != -1 && !String.IsNullOrWhiteSpace(item.ItemName))
                {
                    Vm.ReClassifiedOptions.NodeList[index].Childern.Add(item);
                    Vm.ReClassifiedOptions.DragableSourceList.Remove(item);

                }
                else
                {
                    // With three groups, dropping outside any group creates group "3" at index 3,
                    // which takes the item's name and color and holds the item.
                    int grpIndex = Vm.ReClassifiedOptions.NodeList.Count;
                    Vm.ReClassifiedOptions.NodeList.Insert(grpIndex, new DragableGroupItemVM()
                    { ItemId = grpIndex.ToString(), ItemName = item.ItemName, ColorValue = item.ColorValue });
                    Vm.ReClassifiedOptions.NodeList[grpIndex].Childern.Add(item);
                    Vm.ReClassifiedOptions.DragableSourceList.Remove(item);
                }
                // Clears the highlight that PreviewDragOver set so no group stays marked after the
                // drop.
                var highlightedGroup = Vm.ReClassifiedOptions.NodeList.FirstOrDefault(x => x.EnableHighLight);
                if (highlightedGroup != null)
                    highlightedGroup.EnableHighLight = false;
            }
            if ((_isDragging) && _dragDirection == DragDropDirection.DestinationToDestination)
            {
                var found = false;
                if (destGroup != null)
                {
                    // If the target is the item's own group, Add appends a second reference and
                    // Remove then takes out the first one, so the item ends up last in that group.
                    destGroup.Childern.Add(item);
                    found = true;
                }
                else
                {
                    // If the drop target has no group DataContext, the top-level group under the
                    // cursor is used instead.
                    var index = GroupItemIndexUnderDragCursor;
                    if (index != -1 && !string.IsNullOrWhiteSpace(item.ItemName))
                    {
                        Vm.ReClassifiedOptions.NodeList[index].Childern.Add(item);
                        found = true;
                    }
                }
                // The item is removed from the old group only when it was added somewhere, so a
                // drop on no group leaves it where it was.
                if (found && parentControl != null)
                {
                    (parentControl.DataContext as DragableGroupItemVM).Childern.Remove(item);
                }
            }
        }

        /// <summary>
        /// Moves a group child back to DragableSourceList during a destination-to-source drag. It
        /// then removes the child from its group and sorts and scrolls the source list so the item
        /// that came back is visible.
        /// </summary>
        private void AddItemToSourceList(DragableItemVM item)
        {
            if ((_isDragging) && (!String.IsNullOrWhiteSpace(item.ItemName)) && (_dragDirection == DragDropDirection.DestinationToSource))
            {
                Vm.ReClassifiedOptions.DragableSourceList.Add(item);
                int indexOfOuterGroup = -1; int indexOfInnerChild = -1;
                // Finds the child by its ItemName and ColorValue together; if several children
                // match, the last one scanned is removed.
                foreach (DragableGroupItemVM grpItem in Vm.ReClassifiedOptions.NodeList)
                {
                    foreach (DragableItemVM innerItem in grpItem.Childern)
                    {
                        if (innerItem.ItemName.Equals(item.ItemName))
                        {
                            if (innerItem.ColorValue.Equals(item.ColorValue))

                            {
                                indexOfOuterGroup = Vm.ReClassifiedOptions.NodeList.IndexOf(grpItem);
                                indexOfInnerChild = grpItem.Childern.IndexOf(innerItem);
                            }
                        }
                    }
                }
                // Example: a red "Water" child at position 0 of group 2 gives indices 2 and 0, and
                // that child is removed.
                if ((indexOfOuterGroup != -1) && (indexOfInnerChild != -1))
                    Vm.ReClassifiedOptions.NodeList[indexOfOuterGroup].Childern.RemoveAt(indexOfInnerChild);
                var collectionView = (CollectionView)CollectionViewSource.GetDefaultView(_elementListSource.ItemsSource);
                // Each call adds another SortDescription that sorts the list items by ItemName in
                // descending order.
                _elementListSource.Items.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Descending));
                // The item just added is last in DragableSourceList, so that entry is the one
                // scrolled into view.
                _elementListSource.ScrollIntoView(Vm.ReClassifiedOptions.DragableSourceList[Vm.ReClassifiedOptions.DragableSourceList.Count - 1]);
            }
        }
        private void DragStarted()

        {
            try
            {
                // The adorners go on the adorner layer of the grid that raised the mouse move.
                var adornerLayer = AdornerLayer.GetAdornerLayer(_dragAbleGrid);
                foreach (var dragableElement in _draggedElementList)

                {
                    //Add dragableElement for DragAble Source (either Source or Destination)
                    if (dragableElement.OriginalElement != null)
                    {
                        // One adorner per dragged element that has a container; virtualized items
                        // with no container are dragged without one.
                        _overlayElement = new SimpleCircleAdorner(dragableElement.OriginalElement);
                        dragableElement.OverlayElement = _overlayElement;
                        adornerLayer.Add(_overlayElement);

                    }
                }
                // If no adorner layer exists, Add throws before this line and the catch swallows
                // it, so _isDragging stays false and no drag starts on this move.
                _isDragging = true;
                if (_originalElement != null)
                {
                    _originalLeft = Canvas.GetLeft(_originalElement);
                    _originalTop = Canvas.GetTop(_originalElement);
                }
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        /// <summary>
        /// Finds the first ListView among the grid's logical children and starts a move-only
        /// DoDragDrop from it, with the dragged list under the "myFormat" key that both drop
        /// handlers check.
        /// </summary>
        private void DragMoved()
        {
            try
            {
                var childList = LogicalTreeHelper.GetChildren(_dragAbleGrid);
                var childEnum = childList.GetEnumerator();

                while (childEnum.MoveNext())
                {
                    // This also points _elementListSource at the source list, which
                    // AddItemToSourceList reads during the drop.
                    _elementListSource = childEnum.Current as ListView;
                    if (_elementListSource != null) break;
                }


                if (_isDragging)
                {
                    DataObject data = new DataObject("myFormat", _draggedElementList);
                    // DoDragDrop returns only after the drop or cancel, and the drop handlers run
                    // inside this call.
                    DragDrop.DoDragDrop(_elementListSource, data, DragDropEffects.Move);
                }
                
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Releases mouse capture, removes any adorners, and returns both flags to idle whatever
        /// the reason the drag ended.
        /// </summary>
        private void DragFinished(bool cancelled)
        {
            try
            {


                Mouse.Capture(null);


                if (_isDragging)
                {
                    RemoveAdornerLayer();

                }
                _isDragging = false;
                _isDown = false;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Linear scan of the list's containers for the first whose bounds contain the mouse;
        /// missing containers count as not under the cursor, and the result is -1 if none match.
        /// </summary>
        private int SourceIndexUnderDragCursor
        {
            get
            {
                var index = -1;
                for (int i = 0; i < _elementListSource.Items.Count; ++i)
                {
                    var item = GetSourceListViewItem(i);

                    if (IsMouseOver(item))
                    {
                        index = i;
                        break;
                    }
                }

                return index;
            }
        }

        /// <summary>
        /// Same scan over the destination tree's top-level items, so the result is a group index
        /// even when the cursor is over one of that group's children.
        /// </summary>
        private int DestinationIndexUnderDragCursor
        {
            get
            {
                TreeViewItem item = null;
                var index = -1;
                for (int i = 0; i < _elementTreeSource.Items.Count; ++i)//Top Item under not group
                {
                    item = GetDestinationTreeViewItem(i);
                    if (IsMouseOver(item))
                    {
                        index = i;

                        break;
                    }
                }
                if (index != -1)
                {
                    var childrenCount = VisualTreeHelper.GetChildrenCount(item);

                    for (int i = 0; i < childrenCount; i++)
                    {
                        var child = VisualTreeHelper.GetChild(item, i);
                    }
                    var tvItem = GetDestinationTreeViewSubItem(item);
                    var subChildren = LogicalTreeHelper.GetChildren(item);
                    var enumerator = subChildren.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        var child = enumerator.Current;
                    }
                }

                return index;
            }
        }

        /// <summary>
        /// Same top-level scan as above, and it skips items whose containers don't exist.
        /// </summary>
        private int GroupItemIndexUnderDragCursor
        {
            get
            {
                var index = -1;
                for (int i = 0; i < _elementTreeSource.Items.Count; ++i)//Top Item under not group
                {
                    var item = GetDestinationTreeViewItem(i);
                    if (item != null)
                    {
                        if (IsMouseOver(item))
                        {
                            index = i;
                            break;
                        }
                    }
                }

                return index;

            }
        }

        /// <summary>
        /// Returns null until the containers have been generated, for index -1, and for items that
        /// have no container.
        /// </summary>
        private ListViewItem GetSourceListViewItem(int index)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (_elementListSource.ItemContainerGenerator.Status !=
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated || index == -1)
                return null;
            return _elementListSource.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }
        /// <summary>
        /// Tree version of GetSourceListViewItem with the same null cases.
        /// </summary>
        private TreeViewItem GetDestinationTreeViewItem(int index)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (_elementTreeSource.ItemContainerGenerator.Status !=
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated || index == -1)
                return null;
            _elementTreeSource.ItemContainerGenerator.ContainerFromIndex(index);
            return _elementTreeSource.ItemContainerGenerator.ContainerFromIndex(index) as TreeViewItem;

        }

        private TreeViewItem GetDestinationTreeViewSubItem(TreeViewItem grpItem)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (_elementTreeSource.ItemContainerGenerator.Status !=
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;

            return grpItem.ItemContainerGenerator.ItemFromContainer(grpItem) as TreeViewItem;

        }
        //Helper to determine Mouse Position
        private bool IsMouseOver(Visual target)
        {
            if (target == null)
                return false;

            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = MouseUtilities.GetMousePosition(target);
            return bounds.Contains(mousePos);
        }

        /// <summary>
        /// Removes the adorners recorded on the elements that are now in _draggedElementList;
        /// errors such as a missing layer are swallowed.
        /// </summary>
        private void RemoveAdornerLayer()
        {
            try
            {


                var adornerLayer = AdornerLayer.GetAdornerLayer(_dragAbleGrid);
                foreach (var dragableElement in _draggedElementList)
                    if (dragableElement.OverlayElement != null) adornerLayer.Remove(dragableElement.OverlayElement);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private DependencyObject FindParent(IInputElement inputElement)
        {
            return VisualTreeHelper.GetParent(inputElement as DependencyObject);
        }

        /// <summary>
        /// Walks up the visual tree to the first TreeViewItem and stores it in
        /// _currentTreeViewItem. The return value is non-null only when inputElement itself is a
        /// TreeViewItem, so callers read the field.
        /// </summary>
        private TreeViewItem FindTreeSubItem(IInputElement inputElement)
        {
            if (inputElement == null) return null;
            if (!(inputElement is TreeViewItem treeViewItem))
            {
                DependencyObject parent = FindParent(inputElement);
                // An ancestor that is not an IInputElement stops the walk.
                FindTreeSubItem(parent as IInputElement);
            }
            else
            {
                _currentTreeViewItem = treeViewItem;
                return treeViewItem;
            }
            return null;

        }

        /// <summary>
        /// Deletes the group containing the clicked button and then every group selected with
        /// Ctrl+A. Their children go back to DragableSourceList without duplicates before each
        /// group is removed from NodeList.
        /// </summary>
        private void DeleteClass_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                FindTreeSubItem(sender as IInputElement);
                var vm = _currentTreeViewItem.DataContext as DragableGroupItemVM;
                if (vm != null)
                {
                    foreach (var item in vm.Childern)
                    {
                        if (!Vm.ReClassifiedOptions.DragableSourceList.Contains(item))
                        { Vm.ReClassifiedOptions.DragableSourceList.Add(item); }
                    }

                    Vm.ReClassifiedOptions.NodeList.Remove(vm);

                }

                if (_selectedTreeElementList.Count > 0)
                {
                    foreach (var grpItem in _selectedTreeElementList)
                    {
                        // Skips the null entries that Ctrl+A adds for items that are not groups.
                        if (grpItem == null) continue;
                        foreach (var item in grpItem.Childern)
                        {
                            if (!Vm.ReClassifiedOptions.DragableSourceList.Contains(item))
                            { Vm.ReClassifiedOptions.DragableSourceList.Add(item); }
                        }

                        Vm.ReClassifiedOptions.NodeList.Remove(grpItem);
                    }
                    _selectedTreeElementList.Clear();
                }

            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Adds a new group whose ItemId is the group count before the add, with a localized
        /// default name and a generated color.
        /// </summary>
        private void AddClassButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Each channel is Next(255) + 127, between 127 and 381, and in an unchecked context
            // the byte cast keeps the low 8 bits: 200 + 127 = 327 becomes 71, while 50 + 127 stays
            // 177.
            Vm.ReClassifiedOptions.NodeList.Add(new DragableGroupItemVM()
            { ItemId = Vm.ReClassifiedOptions.NodeList.Count.ToString(), ItemName = UI.Resources.Strings.ResourceManager.GetString("Classify_ClassNew"), ColorValue = Color.FromRgb((byte)(_rand.Next(255) + 127), (byte)(_rand.Next(255) + 127), (byte)(_rand.Next(255) + 127)) });
        }

        /// <summary>
        /// A double-click on a group's TextBlock turns on editing for that group and turns it off
        /// for every other group, so only one name is editable at a time.
        /// </summary>
        private void TextBlock_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 2)
            {
                var textBox = e.MouseDevice.DirectlyOver as TextBlock;
                if (textBox != null)
                {
                    var dataItem = textBox.DataContext as DragableGroupItemVM;
                    if (dataItem != null)
                    {
                        foreach (var item in _elementTreeSource.Items)
                        {
                            var vm = item as DragableGroupItemVM;
                            if (vm != null && vm.MakeEditable)
                                vm.MakeEditable = false;
                        }
                        dataItem.MakeEditable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ends editing when the name box loses focus and refreshes the grid so the new name shows.
        /// </summary>
        private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = (TextBoxBase)sender;
            var item = textbox.DataContext as DragableGroupItemVM;
            if (item != null) item.MakeEditable = false;
            _propertyGrid.Invalidate();

        }

        #endregion

        /// <summary>
        /// Esc cancels only a drag that has already started; an armed press that hasn't moved is
        /// left alone.
        /// </summary>
        private void Classified_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    if (this._isDragging == true)
                    {
                        DragFinished(true);

                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Runs on the tunnelling pass before the drag handlers of child elements. It reattaches
        /// the height thumb and clears any drag state left over, so each press starts from idle.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                AttachThumb();
                if (_isDragging)
                {
                    RemoveAdornerLayer();
                }

                _isDragging = false;
                _isDown = false;
            }
            catch (Exception)
            {
                // Ignore
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Hides the whole adorner layer while the cursor is outside the drag grid and shows it
        /// again when the cursor comes back.
        /// </summary>
        private void DragAbleGrid_OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(_dragAbleGrid);
            if (adornerLayer != null)
            {
                if (!_dragAbleGrid.IsMouseOver)
                {
                    adornerLayer.Visibility = Visibility.Hidden;
                }
                else
                {
                    adornerLayer.Visibility = Visibility.Visible;
                }

            }

        }

        /// <summary>
        /// Keeps a single group open while hovering: entering a different item that has children
        /// closes the one opened before and opens the new one.
        /// </summary>
        private void TreeViewItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // collapse the previously expanded item when another item with children is entered
            var senderItem = e.OriginalSource as TreeViewItem;

            if (ExpandedItem != null && senderItem.Items.Count != 0 && !ExpandedItem.Equals(senderItem))
                ExpandedItem.IsExpanded = false;
            if (senderItem.Items.Count != 0)

            {
                ExpandedItem = e.OriginalSource as TreeViewItem;
                ExpandedItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// A press on an item that is already selected is marked handled, so the ListView doesn't
        /// collapse a multiple selection before the drag; _clearItem lets mouse-up collapse it if
        /// no drag follows.
        /// </summary>
        private void SourceListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDown = true;
            var item = sender as ListViewItem;
            if (item != null && item.IsSelected)
            {
                _clearItem = true;
                e.Handled = true;
            }
            base.OnMouseLeftButtonDown(e);
        }

        private void SourceListViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void SourceListViewItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// During drag-over, works out the group under the cursor, highlights it, and stores its
        /// index in _destinationDropIndex for the source-to-destination drop.
        /// </summary>
        private void ElementDestination_PreviewDragOver(object sender, DragEventArgs e)
        {
            _destinationDropIndex = -1;
            var elementSource = (FrameworkElement)e.OriginalSource;
            DragableGroupItemVM dragableItem = null;
            if (elementSource != null)
            {
                // Over a child item, the group is the top-level tree item under the cursor; over
                // anything else, it is the element's DataContext if that is a group.
                if (elementSource.DataContext is DragableItemVM)
                {
                    var i = DestinationIndexUnderDragCursor;
                    TreeViewItem item = GetDestinationTreeViewItem(i);
                    if (item != null) dragableItem = item.DataContext as DragableGroupItemVM;
                }
                else
                {
                    dragableItem = elementSource.DataContext as DragableGroupItemVM;
                }


                // With no target group, every highlight is cleared and the drop index stays -1, so
                // the drop creates a new group.
                if (dragableItem == null)
                {
                    _destinationDropIndex = -1;
                    for (int j = 0; j < _elementTreeSource.Items.Count; ++j)
                    {
                        var grpItem = _elementTreeSource.Items[j] as DragableGroupItemVM;
                        if (grpItem != null) grpItem.EnableHighLight = false;
                    }
                    return;
                }

                for (int j = 0; j < _elementTreeSource.Items.Count; ++j)
                {
                    var grpItem = _elementTreeSource.Items[j] as DragableGroupItemVM;
                    if (grpItem != null)
                    {
                        // Groups are matched by ItemId. If deletions leave two groups with the
                        // same ItemId, both are highlighted and the later index is stored.
                        if (grpItem.ItemId.Equals(dragableItem.ItemId))
                        {
                            grpItem.EnableHighLight = true;
                            _destinationDropIndex = j;
                        }
                        else
                        {
                            grpItem.EnableHighLight = false;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the property grid for the thumb and the resizable grid, then subscribes to
        /// DragDelta once, removing the handler first so it is never added twice.
        /// </summary>
        private void AttachThumb()
        {
            FindChildElement(_propertyGrid, "ReClassifiedOptions_Thumb");
            if (_thumb != null)
            {
                _thumb.DragDelta -= Thumb_DragDelta;
                _thumb.DragDelta += Thumb_DragDelta;
            }
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                // With ActualHeight 300 and VerticalChange +12 the new height is 312; a height
                // that would be negative throws and the catch ignores it.
                if (_grid != null)
                    _grid.Height = _grid.ActualHeight + e.VerticalChange;
            }
            catch (Exception)
            {
                // Ignored
            }
        }

        #region Helpers

        /// <summary>
        /// Recursive walk of the visual tree that stores the last elements it finds named
        /// ReClassifiedOptions_Thumb and DragAbleGrid in _thumb and _grid.
        /// </summary>
        private void FindChildElement(FrameworkElement uiElement, string elementName)
        {
            try
            {
                var element = uiElement;
                if (element != null)
                {
                    if (element.Name != null)
                    {
                        if (element.Name == "ReClassifiedOptions_Thumb")
                            _thumb = element as Thumb;
                        if (element.Name == "DragAbleGrid")
                            _grid = element as Grid;
                    }
                    int childCount = VisualTreeHelper.GetChildrenCount(uiElement);
                    for (int i = 0; i < childCount; i++)
                    {
                        DependencyObject child = VisualTreeHelper.GetChild(uiElement, i);
                        FindChildElement(child as FrameworkElement, elementName);
                    }
                }
            }
            catch (Exception)
            {
                // Ignored
            }
        }
        #endregion

        /// <summary>
        /// Filter data for expression editor layout
        /// </summary>
        internal class ClassifiedOptionsFilter : BaseFilter
        {
            /// <summary>
            /// Starts with the property visible and applies the base filter, then hides properties
            /// by the selected field's type, compared by enum name, and by the classification type
            /// index. With a Real field and index 1, ClassifyOptions, LutColorSelector and
            /// IntervalType are hidden and ReClassifiedOptions is shown.
            /// </summary>
            public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
            {
                args.IsHidden = false;
                // this will filter out any categories marked as Ignore, as well
                // elements within those categories.  It will also filter any
                // IPropertyItem elements whose IsVisible = false
                base.Filter(selectedObject, item, args);
                // Classify options are hidden only for a Real field with classification index 1.
                if (item.PropertyId.Equals("ID_ClassifyOptions"))
                {
                    var vm = selectedObject as ClassifiedViewModel;
                    if ((vm != null) && (vm.SelectedRaster != null) && ((vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(Enum.GetName(typeof(Common.RasterFieldType), Common.RasterFieldType.RealPixelField))) && (vm.ClassifiedTypes.SelectedIndex == 1)))
                    {
                        args.IsHidden = true;
                    }
                    else
                    {
                        args.IsHidden = false;
                    }
                }
                // Reclassify options are hidden for Long, Short and Byte fields, for a Real field
                // with index 0, and when no raster is selected. The later checks override what the
                // earlier ones set.
                if (item.PropertyId.Equals("ID_ReClassifiedOptions"))
                {
                    var vm = selectedObject as ClassifiedViewModel;
                    if ((vm != null) && (vm.SelectedRaster != null) && (vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(Enum.GetName(typeof(Common.RasterFieldType), Common.RasterFieldType.LongPixelField))))
                    {
                        args.IsHidden = true;
                    }
                    else
                    {
                        if ((vm != null) && (vm.SelectedRaster != null) && ((vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(Enum.GetName(typeof(Common.RasterFieldType), Common.RasterFieldType.RealPixelField))) && (vm.ClassifiedTypes.SelectedIndex == 0)))
                        {
                            args.IsHidden = true;
                        }
                        else
                        {
                            args.IsHidden = false;

                        }

                    }
                    if ((vm != null) && (vm.SelectedRaster == null))
                    {
                        args.IsHidden = true;

                    }
                    if ((vm != null) && (vm.SelectedRaster != null))
                    {
                        if (vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(Common.RasterFieldType.ShortPixelField.ToString()) || vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(Common.RasterFieldType.BytePixelField.ToString()))
                        {
                            args.IsHidden = true;
                        }
                    }
                }

                // The LUT color selector is hidden only when a raster with a Real field is
                // selected.
                if (item.PropertyId.Equals("ID_LutColorSelector"))
                {
                    var vm = selectedObject as ClassifiedViewModel;
                    if ((vm != null) && (vm.SelectedRaster != null) && (vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(System.Enum.GetName(typeof(Common.RasterFieldType), Common.RasterFieldType.LongPixelField))))
                    {
                        args.IsHidden = false;
                    }
                    else
                    {
                        if ((vm != null) && (vm.SelectedRaster != null) && (vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(System.Enum.GetName(typeof(Common.RasterFieldType), Common.RasterFieldType.RealPixelField))))
                        {
                            args.IsHidden = true;
                        }
                        else
                        {
                            args.IsHidden = false;
                        }

                    }
                }

                // The interval type follows the same rule: hidden only for a selected raster with
                // a Real field.
                if (item.PropertyId.Equals("ID_IntervalType"))
                {
                    var vm = selectedObject as ClassifiedViewModel;
                    if ((vm != null) && (vm.SelectedRaster != null) && (vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(System.Enum.GetName(typeof(Common.RasterFieldType), Common.RasterFieldType.LongPixelField))))
                    {
                        args.IsHidden = false;
                    }
                    else
                    {
                        if ((vm != null) && (vm.SelectedRaster != null) && (vm.GridFieldBandInfo.SelectedFieldVm.FieldType.ToString().Equals(System.Enum.GetName(typeof(Common.RasterFieldType), Common.RasterFieldType.RealPixelField))))
                        {
                            args.IsHidden = true;
                        }
                        else
                        {
                            args.IsHidden = false;
                        }
                    }
                }

                if (item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    var vm = selectedObject as ClassifiedViewModel;
                    // The band selector's visibility follows GridFieldBandInfo.IsVisible; this
                    // requires a non-null ClassifiedViewModel.
                    args.IsHidden = (!vm.GridFieldBandInfo.IsVisible);
                }
            }
        }
    }
}
