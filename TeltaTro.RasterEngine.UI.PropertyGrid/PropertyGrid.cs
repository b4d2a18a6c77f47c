/*
 * The property grid: shows the SelectedObject's properties, read and filtered by
 * PropertyItemReader, as labelled editors grouped under category headers. A property gets the
 * template of the first CustomTypeEditor whose ElementType takes its value, laid out by its
 * PanelType (GridView shows the value's own shown properties under the template); else a check
 * box for bool, a combo box for an enum or for a value that offers a choice (a selector: its
 * ItemSource and SelectedValue; key-value pairs by the Strings texts of their keys, or by their
 * values where the keys are numbers), an expander over its children when its value has shown
 * properties, and a text box otherwise. Invalidate() reads and builds everything again, keeping
 * which items were expanded. HasError is true while an editor holds a validation error or an item
 * is marked HasError. Tabs added by AddTab show in place of the properties (or above them), the
 * last one added on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.PropertyGrid;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class PropertyGrid : UserControl
    {
        public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register(
            "HasError", typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsSplitterEnabledProperty = DependencyProperty.Register(
            "IsSplitterEnabled", typeof(bool), typeof(PropertyGrid), new PropertyMetadata(true));

        private readonly ContentControl _header = new ContentControl();
        private readonly ContentControl _tabHost = new ContentControl();
        private readonly StackPanel _items = new StackPanel();
        private readonly ScrollViewer _scroll;
        private readonly List<Tuple<string, FrameworkElement, bool>> _tabs = new List<Tuple<string, FrameworkElement, bool>>();
        private readonly HashSet<ValidationError> _errors = new HashSet<ValidationError>();
        private object _selectedObject;
        private IDataFilter _customFilter;
        private IList _suggestedCategoryOrder;
        private PropertySort _sortType;
        private bool _showDescription;
        private bool _hideToolTip;

        public enum PropertySort
        {
            /// <summary>The properties of a category in the order the object declares them.</summary>
            Unsorted,
            /// <summary>The properties of a category in the order of their labels.</summary>
            Categorized
        }

        public PropertyGrid()
        {
            Editors = new List<CustomTypeEditor>();
            CategoryEditors = new List<CategoryEditor>();
            ObjectProperties = new List<PropertyGridItem>();
            Grid.SetIsSharedSizeScope(_items, true);
            _scroll = new ScrollViewer { Content = _items, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            var root = new DockPanel();
            DockPanel.SetDock(_header, Dock.Top);
            DockPanel.SetDock(_tabHost, Dock.Top);
            root.Children.Add(_header);
            root.Children.Add(_tabHost);
            root.Children.Add(_scroll);
            Content = root;
            AddHandler(Validation.ErrorEvent, new EventHandler<ValidationErrorEventArgs>(OnValidationError));
        }

        public object SelectedObject
        {
            get { return _selectedObject; }
            set { _selectedObject = value; Invalidate(); }
        }

        public IDataFilter CustomFilter
        {
            get { return _customFilter; }
            set { _customFilter = value; Invalidate(); }
        }

        /// <summary>Category texts in the order their categories are shown.</summary>
        public IList SuggestedCategoryOrder
        {
            get { return _suggestedCategoryOrder; }
            set { _suggestedCategoryOrder = value; Invalidate(); }
        }

        public PropertySort SortType
        {
            get { return _sortType; }
            set { _sortType = value; Invalidate(); }
        }

        /// <summary>Shows each label's description under it.</summary>
        public bool ShowDescription
        {
            get { return _showDescription; }
            set { _showDescription = value; Invalidate(); }
        }

        public bool HideToolTip
        {
            get { return _hideToolTip; }
            set { _hideToolTip = value; Invalidate(); }
        }

        public object Header
        {
            get { return _header.Content; }
            set { _header.Content = value; }
        }

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        /// <summary>Whether the splitter between labels and editors can be dragged.</summary>
        public bool IsSplitterEnabled
        {
            get { return (bool)GetValue(IsSplitterEnabledProperty); }
            set { SetValue(IsSplitterEnabledProperty, value); }
        }

        public List<CustomTypeEditor> Editors { get; private set; }

        public List<CategoryEditor> CategoryEditors { get; private set; }

        /// <summary>The categories shown, each with its items as Children.</summary>
        public List<PropertyGridItem> ObjectProperties { get; private set; }

        /// <summary>The outermost PropertyGrid that holds the element, or null.</summary>
        public static PropertyGrid FindTopmostPropertyGridInVisualTree(DependencyObject element)
        {
            PropertyGrid topmost = null;
            while (element != null)
            {
                topmost = element as PropertyGrid ?? topmost;
                element = LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
            }

            return topmost;
        }

        /// <summary>
        /// Shows the control in place of the properties, or above them when keepProperties is
        /// true, until RemoveTab takes it away; a tab of the same name is replaced.
        /// </summary>
        public void AddTab(string name, FrameworkElement control, bool keepProperties)
        {
            var tab = Tuple.Create(name, control, keepProperties);
            var index = _tabs.FindIndex(t => t.Item1 == name);
            if (index < 0)
            {
                _tabs.Add(tab);
            }
            else
            {
                _tabs[index] = tab;
            }

            ShowLastTab();
        }

        /// <summary>Removes the tab at the index, counted in the order the tabs were added.</summary>
        public void RemoveTab(int index)
        {
            _tabs.RemoveAt(index);
            ShowLastTab();
        }

        public void Invalidate()
        {
            var expanded = new HashSet<string>(Flatten(ObjectProperties).Where(i => i.IsExpandedByDefault).Select(i => i.PropertyLabel));
            ObjectProperties = PropertyItemReader.ReadCategories(SelectedObject, CustomFilter, SuggestedCategoryOrder);
            _errors.Clear();
            _items.Children.Clear();
            foreach (var item in Flatten(ObjectProperties))
            {
                item.IsExpandedByDefault = expanded.Contains(item.PropertyLabel);
                item.PropertyChanged += (s, e) => UpdateHasError();
            }

            foreach (var category in ObjectProperties)
            {
                if (SortType == PropertySort.Categorized)
                {
                    category.Children.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture));
                }

                _items.Children.Add(new TextBlock { Text = category.DisplayName, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) });
                var categoryEditor = CategoryEditors.FirstOrDefault(c => c.CategoryName == category.DisplayName);
                if (categoryEditor != null)
                {
                    _items.Children.Add(new ContentPresenter { Content = category, ContentTemplate = categoryEditor.EditorTemplate });
                    continue;
                }

                foreach (PropertyDescriptorGridItem item in category.Children)
                {
                    _items.Children.Add(BuildItem(item));
                }
            }

            UpdateHasError();
        }

        private static IEnumerable<PropertyGridItem> Flatten(IEnumerable<PropertyGridItem> items)
        {
            return items.SelectMany(i => new[] { i }.Concat(Flatten(i.Children)));
        }

        private void ShowLastTab()
        {
            var tab = _tabs.LastOrDefault();
            _tabHost.Content = tab == null ? null : tab.Item2;
            _scroll.Visibility = tab == null || tab.Item3 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                _errors.Add(e.Error);
            }
            else
            {
                _errors.Remove(e.Error);
            }

            UpdateHasError();
        }

        private void UpdateHasError()
        {
            HasError = _errors.Count > 0 || Flatten(ObjectProperties).Any(i => i.HasError);
        }

        private FrameworkElement BuildItem(PropertyDescriptorGridItem item)
        {
            var label = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 2, 4, 2) };
            label.Children.Add(new TextBlock { Text = item.DisplayName, TextWrapping = TextWrapping.Wrap });
            if (item.Description != null && ShowDescription)
            {
                label.Children.Add(new TextBlock { Text = item.Description, TextWrapping = TextWrapping.Wrap, Foreground = SystemColors.GrayTextBrush });
            }

            if (item.Description != null && !HideToolTip)
            {
                label.ToolTip = item.Description;
            }

            var value = item.PropertyValue;
            var editor = Editors.FirstOrDefault(e => e.ElementType != null && e.ElementType.IsAssignableFrom(value != null ? value.GetType() : item.PropertyType));
            FrameworkElement row;
            if (editor != null)
            {
                FrameworkElement shown = new ContentPresenter { Content = item, ContentTemplate = editor.EditorTemplate, IsEnabled = !item.IsReadOnly };
                if (editor.PanelType == ItemDisplayPanelType.GridView && item.Children.Count > 0)
                {
                    var withChildren = BuildChildren(item);
                    withChildren.Children.Insert(0, shown);
                    shown = withChildren;
                }

                row = Layout(item, label, shown, editor.PanelType);
            }
            else if (item.Children.Count > 0)
            {
                var children = BuildChildren(item);
                children.Margin = new Thickness(12, 0, 0, 0);
                children.IsEnabled = !item.IsReadOnly;
                row = Layout(item, label, children, ItemDisplayPanelType.ExpandableList);
            }
            else
            {
                row = Layout(item, label, BuildEditor(item), ItemDisplayPanelType.Default);
            }

            row.DataContext = item;
            return row;
        }

        private StackPanel BuildChildren(PropertyGridItem item)
        {
            var children = new StackPanel();
            foreach (PropertyDescriptorGridItem child in item.Children)
            {
                children.Children.Add(BuildItem(child));
            }

            return children;
        }

        private FrameworkElement BuildEditor(PropertyDescriptorGridItem item)
        {
            var binding = new Binding(item.PropertyName)
            {
                Source = item.Instance,
                Mode = item.Descriptor.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true,
                NotifyOnValidationError = true
            };
            var type = Nullable.GetUnderlyingType(item.PropertyType) ?? item.PropertyType;
            Control editor;
            if (type == typeof(bool))
            {
                editor = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
                editor.SetBinding(ToggleButton.IsCheckedProperty, binding);
            }
            else if (type.IsEnum)
            {
                editor = new ComboBox { ItemsSource = Enum.GetValues(type) };
                editor.SetBinding(Selector.SelectedItemProperty, binding);
            }
            else if (IsChoice(item.PropertyValue))
            {
                // A choice among the value's ItemSource (a selector view model), key-value pairs by their
                // key, shown by the Strings text of a key that names one, or by their value's text where
                // the key is a number.
                var choices = TypeDescriptor.GetProperties(item.PropertyValue)["ItemSource"].PropertyType;
                var itemType = choices.IsGenericType ? choices.GetGenericArguments()[0] : typeof(object);
                editor = new ComboBox();
                if (itemType.IsGenericType && itemType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                {
                    var key = new FrameworkElementFactory(typeof(TextBlock));
                    key.SetBinding(TextBlock.TextProperty, itemType.GetGenericArguments()[0].IsPrimitive ? new Binding("Value") : new Binding("Key") { Converter = new KeyToTextConverter() });
                    ((ComboBox)editor).ItemTemplate = new DataTemplate { VisualTree = key };
                }

                editor.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ItemSource") { Source = item.PropertyValue });
                editor.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedValue") { Source = item.PropertyValue, Mode = BindingMode.TwoWay });
            }
            else
            {
                if (type == typeof(double))
                {
                    binding.Converter = new DoubleTypeConverter();
                }

                var textEditable = type == typeof(string) || type == typeof(decimal) || type.IsPrimitive;
                editor = new TextBox { IsReadOnly = !textEditable, VerticalContentAlignment = VerticalAlignment.Center };
                editor.SetBinding(TextBox.TextProperty, binding);
            }

            editor.IsEnabled = !item.IsReadOnly;
            editor.Margin = new Thickness(2);
            return editor;
        }

        private static bool IsChoice(object value)
        {
            var properties = value == null ? null : TypeDescriptor.GetProperties(value);
            return properties != null && properties["ItemSource"] != null && properties["SelectedValue"] != null;
        }

        private FrameworkElement Layout(PropertyGridItem item, FrameworkElement label, FrameworkElement value, ItemDisplayPanelType panelType)
        {
            switch (panelType)
            {
                case ItemDisplayPanelType.Default:
                    return LabelColumnRow(label, value);
                case ItemDisplayPanelType.Horizontal:
                case ItemDisplayPanelType.Autosize:
                    var horizontal = new StackPanel { Orientation = Orientation.Horizontal };
                    horizontal.Children.Add(label);
                    horizontal.Children.Add(value);
                    return horizontal;
                case ItemDisplayPanelType.Topdown:
                case ItemDisplayPanelType.StandardColumnContent:
                    var topdown = new StackPanel();
                    topdown.Children.Add(label);
                    topdown.Children.Add(value);
                    return topdown;
                case ItemDisplayPanelType.ExpandableList:
                    var expander = new Expander { Header = label, Content = value, IsExpanded = item.IsExpandedByDefault };
                    expander.Expanded += (s, e) => item.IsExpandedByDefault |= e.OriginalSource == expander;
                    expander.Collapsed += (s, e) => item.IsExpandedByDefault &= e.OriginalSource != expander;
                    return expander;
                case ItemDisplayPanelType.FlyOut:
                    var toggle = new ToggleButton { Content = "\u2026", MinWidth = 24, HorizontalAlignment = HorizontalAlignment.Left };
                    var popup = new Popup { Child = new Border { Child = value, Background = SystemColors.WindowBrush, BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1) }, PlacementTarget = toggle, StaysOpen = false };
                    popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = toggle, Mode = BindingMode.TwoWay });
                    var flyOut = new Grid();
                    flyOut.Children.Add(toggle);
                    flyOut.Children.Add(popup);
                    return LabelColumnRow(label, flyOut);
                default:
                    return value;
            }
        }

        /// <summary>A row whose label shares its column width with the other rows, then a splitter and the editor.</summary>
        private FrameworkElement LabelColumnRow(FrameworkElement label, FrameworkElement value)
        {
            var row = new Grid();
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "Label" });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            row.ColumnDefinitions.Add(new ColumnDefinition());
            var splitter = new GridSplitter { Width = 4, ResizeBehavior = GridResizeBehavior.PreviousAndNext, Background = Brushes.Transparent };
            splitter.SetBinding(IsEnabledProperty, new Binding("IsSplitterEnabled") { Source = this });
            Grid.SetColumn(splitter, 1);
            Grid.SetColumn(value, 2);
            row.Children.Add(label);
            row.Children.Add(splitter);
            row.Children.Add(value);
            return row;
        }
    }
}
