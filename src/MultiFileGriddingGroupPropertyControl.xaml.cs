/*
 * A user control that shows a property grid for a multi-file gridding input group taken from the
 * DataContext, plus a preview data grid whose columns are rebuilt from the AllColumns collection.
 * When the DataContext changes, the control detaches from the old view model, hands the group's
 * properties to the grid with a filter, and refreshes the grid when the projection error flag
 * changes. GriddingPropertyFilter decides which properties are hidden based on the projection,
 * file type and archive extension. Its OK and Cancel buttons either raise ClosePanel or remove the
 * second tab of the enclosing property grid and show the container's footer again. IndexConverter
 * turns an item's position in a list into a 1-based number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for MultiFileGriddingGroupPropertyControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed"), SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Reviewed")]
    public partial class MultiFileGriddingGroupPropertyControl : UserControl
    {
        public ObservableCollection<string> AllColumns
        {
            get { return (ObservableCollection<string>)GetValue(AllColumnsProperty); }
            set { SetValue(AllColumnsProperty, value); }
        }

        /// <summary>
        /// The callback runs only when a different collection is assigned; adding items to the same
        /// ObservableCollection does not rebuild the columns.
        /// </summary>
        public static readonly DependencyProperty AllColumnsProperty =
            DependencyProperty.Register("AllColumns",
                typeof(ObservableCollection<string>),
                typeof(MultiFileGriddingGroupPropertyControl),
                new PropertyMetadata(OnColumnsChanged));

        private BaseGroupProperty SelectedGroup;

        /// <summary>
        /// Clears the preview grid's columns and adds one text column per name, bound by position
        /// rather than by name, so three names give bindings "[0]", "[1]" and "[2]" and each row
        /// must be indexable. The names are not used as headers, and a null value leaves the grid
        /// with no columns.
        /// </summary>
        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiFileGriddingGroupPropertyControl control = d as MultiFileGriddingGroupPropertyControl;
            IList<string> columns = e.NewValue as ObservableCollection<string>;

            int columnIndex = 0;

            control.dgPreviewFormatted.Columns.Clear();
            if (columns != null)
            {
                foreach (string s in columns)
                {
                    control.dgPreviewFormatted.Columns.Add(new DataGridTextColumn
                    {
                        Binding = new Binding(string.Format("[{0}]", columnIndex++))
                    });
                }
            }
        }

        public MultiFileGriddingGroupPropertyControl()
        {
            InitializeComponent();
            DataContextChanged += MultiFileGriddingGroupPropertyControl_DataContextChanged;
        }

        /// <summary>
        /// Unsubscribes from the previous view model first, so a replaced view model can no longer
        /// refresh this grid. A null DataContext or one of another type clears the grid's selection
        /// and returns without subscribing.
        /// </summary>
        private void MultiFileGriddingGroupPropertyControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ViewModels.Gridding.MultiFileInputGroup oldViewmodel = e.OldValue as ViewModels.Gridding.MultiFileInputGroup;
            if (oldViewmodel != null)
            {
                oldViewmodel.PropertyChanged -= vm_PropertyChanged;
            }

            ViewModels.Gridding.MultiFileInputGroup viewmodel = this.DataContext as ViewModels.Gridding.MultiFileInputGroup;
            if (viewmodel == null)
            {
                this.propertyGrid.SelectedObject = null;
                return;
            }

            // A new filter is attached on every view model change, before the object is selected,
            // so the first display is already filtered.
            this.propertyGrid.CustomFilter = new GriddingPropertyFilter();
            this.propertyGrid.SelectedObject = viewmodel.GroupProperty;

            this.SelectedGroup = viewmodel.GroupProperty as AsciiGroupProperties;

            // Removing before adding keeps exactly one subscription if the same view model is
            // assigned again.
            viewmodel.PropertyChanged -= vm_PropertyChanged;
            viewmodel.PropertyChanged += vm_PropertyChanged;
        }

        /// <summary>
        /// Only HasProjectionError causes the property grid to be invalidated; every other property
        /// change is ignored.
        /// </summary>
        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = this.DataContext as ViewModels.Gridding.MultiFileInputGroup;
            if ((viewModel != null) && e.PropertyName == "HasProjectionError")
            {
                this.propertyGrid.Invalidate();
            }
        }

        /// <summary>
        /// Raised by Close_Options; ApplyOptions is true only when the OK button triggered it.
        /// </summary>
        public event EventHandler<ApplyOptionsEventArgs> ClosePanel;

        private void OK_OptionsClick(object sender, RoutedEventArgs e)
        {
            Close_Options(sender, new ApplyOptionsEventArgs { ApplyOptions = true });
        }

        private void Cancel_Options(object sender, RoutedEventArgs e)
        {
            Close_Options(sender, new ApplyOptionsEventArgs());
        }

        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed between
        /// the check and the call cannot cause a null reference.
        /// </summary>
        private void Close_Options(object sender, ApplyOptionsEventArgs e)
        {
            EventHandler<ApplyOptionsEventArgs> handler = ClosePanel;
            if (handler == null) return;
            handler(sender, e);
        }

        /// <summary>
        /// Searches upward from the event source for the topmost property grid and removes its tab
        /// at index 1. The casts require a RasterContainer exactly three parents above the grid,
        /// and they throw if the tree differs.
        /// </summary>
        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            PropertyGrid pg = PropertyGrid.FindTopmostPropertyGridInVisualTree((DependencyObject)e.Source);
            pg.RemoveTab(1);
            ((RasterContainer)(((FrameworkElement)(((FrameworkElement)pg.Parent).Parent)).Parent)).FooterVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Same steps as OK_OnClick, but the search starts from this control instead of from the
        /// event source.
        /// </summary>
        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            PropertyGrid pg = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            pg.RemoveTab(1);
            ((RasterContainer)(((FrameworkElement)(((FrameworkElement)pg.Parent).Parent)).Parent)).FooterVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Moves the selection to the details tab when the preview tab is hidden, so no hidden tab
        /// stays selected.
        /// </summary>
        private void previewTab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!previewTab.IsVisible)
            {
                detailsTab.IsSelected = true;
            }
        }
    }

    internal class	GriddingPropertyFilter : BaseFilter
    {	//Filter expression for fields
        /// <summary>
        /// Each property starts visible. For GroupProperties, exactly one of ID_SelectedProjection
        /// and ID_ProjectionSetting is shown, depending on whether a projection name is set. The X
        /// and Y fields are hidden for Bil input or mappable data.
        /// </summary>
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;

            if (selectedObject is GroupProperties)
            {
                var groupProperties = selectedObject as GroupProperties;
                if (groupProperties != null)
                {
                    if(item.PropertyId.Equals("ID_SelectedProjection"))
                    {
                        if (string.IsNullOrEmpty(groupProperties.SelectedProjection))
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if(item.PropertyId.Equals("ID_ProjectionSetting"))
                    {
                        if (!string.IsNullOrEmpty(groupProperties.SelectedProjection))
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_MFGridding_X") || item.PropertyId.Equals("ID_MFGridding_Y"))
                    {
                        args.IsHidden = groupProperties.FileType == RasterInterpolationInputFileType.Bil || groupProperties.IsMappable;
                    }
                }
            }
            else if (selectedObject is AsciiGroupProperties)
            {
                var asciiGroupProperties = selectedObject as AsciiGroupProperties;
                if ((asciiGroupProperties != null) && (item.PropertyId.Equals("Gridding_SubFileName")))
                {
                    // The extension is lowercased, so "Data.ZIP" keeps the sub-file field visible
                    // while "a.csv" hides it.
                    var fileExt = Path.GetExtension(asciiGroupProperties.SelectedFileDetails.FilePath).ToLower();
                    if (fileExt != ".zip" && fileExt != ".7z")
                    {
                        args.IsHidden = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Multibinding Index Converter
    /// </summary>
    internal class IndexConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns the item's 1-based position, so b in [a, b, c] gives 2. An item not found gives
        /// IndexOf −1, which becomes 0. Fewer than two values, or a first value that is not an
        /// IList, also give 0.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Count() > 1 && values[0] is IList)
            {
                var list = values[0] as IList;
                var item = values[1];
                return 1 + list.IndexOf(item);
            }
            return 0;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only, so converting back always throws.
            throw new NotSupportedException();
        }
    }
}
