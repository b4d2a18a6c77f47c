/*
 * Hosts a collection grid that edits band info view models and hides rows that do not currently
 * apply. Whenever the control's data context changes, it is handed to the grid as the selected
 * object. BandInfoCustomFilter is asked about each property row. It hides a row when its own
 * on/off value equals the localized FALSE string, or when the flag that row depends on in the
 * parent BandInfoVM does. When the grid loads, it copies the description and tooltip settings from
 * the topmost property grid above it, so nested grids look like their host.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for BandInfoCollectionEditor.xaml
    /// </summary>
    public partial class BandInfoCollectionEditor : UserControl
    {
        public BandInfoCollectionEditor()
        {
            InitializeComponent();
            // The filter must be in place before a selected object is assigned, because it decides
            // which rows appear.
            advancedCollectionGrid.CustomFilter = new BandInfoCustomFilter();

            //set the data context for collection grid when it is available
            DataContextChanged += BandInfoCollectionEditor_DataContextChanged;
        }

        /// <summary>
        /// Rebinds the grid each time DataContext changes, including when it becomes null.
        /// </summary>
        private void BandInfoCollectionEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            advancedCollectionGrid.SelectedObject = DataContext;
        }

        /// <summary>
        /// Invalidate makes the grid run the filter again, so rows that depend on decimal
        /// restriction show or hide after it changes.
        /// </summary>
        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Info_DecimalRestricted")
            {
                advancedCollectionGrid.Invalidate();
            }
        }

        /// <summary>
        /// FindTopmostPropertyGridInVisualTree runs at load time, when the control is already in
        /// the visual tree.
        /// </summary>
        private void AdvancedCollectionGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            var masterPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            advancedCollectionGrid.ShowDescription = masterPropertyGrid.ShowDescription;
            advancedCollectionGrid.HideToolTip = masterPropertyGrid.HideToolTip;
        }
    }

    /// <summary>
    /// The BandInfoCustomFilter class.
    /// </summary>
    public class BandInfoCustomFilter : IDataFilter
    {
        /// <summary>
        /// Filters the property items
        /// </summary>
        public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Default
            args.IsHidden = false;
         
                // The checks do not depend on each other, and each can only set IsHidden to true.
                // A row stays visible only if no check matches it.
                if (item.PropertyId.Equals("ID_DecimalRestricted"))
                {
                    var currentItem = item as PropertyDescriptorGridItem;
                    if (currentItem != null)
                    {
                        // The comparison is against the text in the resource, so it depends on the
                        // current UI culture. For example, if FALSE resolves to "False", a flag
                        // row whose value prints as "False" is hidden.
                        if (currentItem.PropertyValue.ToString()
                            .Equals(Resources.Strings.ResourceManager.GetString("FALSE")))
                        {
                            args.IsHidden = true;
                        }
                    }
                }
                if (item.PropertyId.Equals("ID_DecimalPrecision"))
                {
                    var currentItem = item as PropertyDescriptorGridItem;
                    if (currentItem != null)
                    {
                        var parentItem = currentItem.ParentItem as PropertyDescriptorGridItem;
                        // The parent row's value is cast directly to BandInfoVM, so a parent
                        // holding any other type throws InvalidCastException. The precision row is
                        // hidden when the parent's DecimalRestricted equals FALSE.
                        if (parentItem != null && ((BandInfoVM)parentItem.PropertyValue).DecimalRestricted.Equals(
                                Resources.Strings.ResourceManager.GetString("FALSE")))
                        {
                            args.IsHidden = true;
                        }
                    }
                }
                if (item.PropertyId.Equals("ID_Clipped"))
                {
                    var currentItem = item as PropertyDescriptorGridItem;
                    if (currentItem != null)
                    {
                        if (currentItem.PropertyValue.ToString()
                            .Equals(Resources.Strings.ResourceManager.GetString("FALSE")))
                        {
                            args.IsHidden = true;
                        }
                    }
                }
                // Both clip bounds follow the parent's Clipped flag, in the same way precision
                // follows DecimalRestricted.
                if ((item.PropertyId.Equals("ID_ClipMin") || item.PropertyId.Equals("ID_ClipMax")))
                {
                    var currentItem = item as PropertyDescriptorGridItem;
                    if (currentItem != null)
                    {
                        var parentItem = currentItem.ParentItem as PropertyDescriptorGridItem;
                        if (parentItem != null && ((BandInfoVM)parentItem.PropertyValue).Clipped.Equals(
                                Resources.Strings.ResourceManager.GetString("FALSE")))
                        {
                            args.IsHidden = true;
                        }
                    }
                }
                if (item.PropertyId.Equals("ID_IsTransformRequired"))
                {
                    var currentItem = item as PropertyDescriptorGridItem;
                    if (currentItem != null)
                    {
                        if (currentItem.PropertyValue.ToString().Equals(Resources.Strings.ResourceManager.GetString("FALSE") ))
                        {
                            args.IsHidden = true;
                        }
                    }
                }
                // Offset and scale are shown only while the parent's IsTransformRequired does not
                // equal FALSE.
                if (item.PropertyId.Equals("ID_Offset") || item.PropertyId.Equals("ID_Scale"))
                {
                    var currentItem = item as PropertyDescriptorGridItem;
                    if (currentItem != null)
                    {
                        var parentItem = currentItem.ParentItem as PropertyDescriptorGridItem;
                        if (parentItem != null && ((BandInfoVM)parentItem.PropertyValue).IsTransformRequired.Equals(Resources.Strings.ResourceManager.GetString("FALSE")))
                        {
                            args.IsHidden = true;
                        }
                    }
                }

            // Uses the id exactly as written, including its casing. The row stays visible only
            // when NullValueType equals the name of NullType.USER_DEFINED, so every other null
            // type hides it.
            if (item.PropertyId.Equals("Id_Info_NULLValue"))
            {
                var currentItem = item as PropertyDescriptorGridItem;
                if (currentItem != null)
                {
                    var parentItem = currentItem.ParentItem as PropertyDescriptorGridItem;
                    if (parentItem != null && !((BandInfoVM)parentItem.PropertyValue).NullValueType.Equals(Common.NullType.USER_DEFINED.ToString()))
                    {
                        args.IsHidden = true;
                    }
                }
            }



        }
    }
}
