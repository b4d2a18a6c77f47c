/*
 * Keeps one raster field selected at a time among fields with nested bands, and enables or
 * disables the band items according to a mode string in the view model. Radio and check box clicks
 * update IsSelected on RasterFieldViewModel and RasterBandViewModel objects and set
 * AllSingleEnabled to "All", "Single" or empty; EnableDisableBands then walks the ListViewItems
 * under fieldListbox and applies that mode. It also runs when a band check box loads and when a
 * new DataContext arrives with IsAllFieldBandSelected set, because it acts only on items present
 * in the visual tree at call time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Selectors
{
    /// <summary>
    /// Interaction logic for SingleFieldBandSelector.xaml
    /// </summary>
    public partial class SingleFieldBandSelector
    {
        /// <summary>
        /// Set on each DataContext change; the click handlers read DataContext again instead of
        /// using this field.
        /// </summary>
        private SingleFieldBandSelectorVm vm;
        public SingleFieldBandSelector()
        {
            InitializeComponent();
            DataContextChanged += SingleFieldBandSelector_DataContextChanged;
        }

        private void SingleFieldBandSelector_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Band state is reapplied here only for the all-fields case; other modes are applied
            // by the click and Loaded handlers.
            vm = DataContext as SingleFieldBandSelectorVm;
            if (vm != null && (vm.IsAllFieldBandSelected))
                EnableDisableBands(vm);
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel event on fieldListbox as a new MouseWheelEvent with sender as
            // its source, so scrolling over a nested element scrolls the outer list.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            fieldListbox.RaiseEvent(eventArg);
        }

        private void rbField_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void rbField_Click(object sender, RoutedEventArgs e)
        {
            var singleFieldBandSelectorVm = DataContext as SingleFieldBandSelectorVm;
            if (singleFieldBandSelectorVm == null)
                return;
            var radiocheckbox = (RadioButton)sender;
            if (radiocheckbox == null)
                return;

            // One handler serves both radio buttons and branches on Name; rb_SelectAll switches to
            // "All" mode, which EnableDisableBands turns into disabling every band.
            if (radiocheckbox.Name == "rb_SelectAll")
            {
                singleFieldBandSelectorVm.AllSingleEnabled = "All";
                singleFieldBandSelectorVm.SelectedFieldBand = TeltaTro.RasterEngine.UI.Resources.Strings.FieldBand_AllFieldsAllBands;
                EnableDisableBands(singleFieldBandSelectorVm);
            }

            // Any button other than rbField stops here, including rb_SelectAll after its branch.
            if (radiocheckbox.Name != "rbField")
                return;

            // A field click clears select-all, selects that field and all its bands, and clears
            // every other field of the same parent along with its bands, matching fields by
            // FieldIndex.
            rb_SelectAll.IsChecked = false;
            var rasterfield = radiocheckbox.DataContext as RasterFieldViewModel;
            if (rasterfield == null)
                return;
            rasterfield.IsSelected = true;
            rb_SelectAll.IsChecked = false;
            singleFieldBandSelectorVm.IsAllFieldBandSelected = false;
            // An empty mode enables every band item, so the user can then narrow the selection.
            singleFieldBandSelectorVm.AllSingleEnabled = "";
            foreach (var item in rasterfield.BandList)
                item.IsSelected = true;
            foreach (var field in rasterfield.Parent.FieldList.Where(field => field.FieldIndex != rasterfield.FieldIndex))
            {
                field.IsSelected = false;
                foreach (var item in field.BandList)
                    item.IsSelected = false;
            }
            EnableDisableBands(singleFieldBandSelectorVm);
        }

        private void chkBoxBand_Click(object sender, RoutedEventArgs e)
        {
            var chkBox = (CheckBox)sender;
            if (chkBox == null)
                return;

            var rasterband = chkBox.DataContext as RasterBandViewModel;
            if (rasterband == null)
                return;
            // Ticking a band makes its field the selected one and clears every sibling field and
            // its bands, so a band click cannot leave two fields selected.
            rasterband.Parent.IsSelected = true;
            foreach (var field in rasterband.Parent.Parent.FieldList.Where(field => field.FieldIndex != rasterband.Parent.FieldIndex))
            {
                field.IsSelected = false;
                foreach (var item in field.BandList)
                    item.IsSelected = false;
            }
            var singleFieldBandSelectorVm = DataContext as SingleFieldBandSelectorVm;
            // Uses the first selected field of the selected raster; if none is selected, mode and
            // band states stay as they were.
            var selectedField = singleFieldBandSelectorVm.SelectedRasterVm.FieldList.FirstOrDefault(v => v.IsSelected);
            if (selectedField != null)
            {
                var count = selectedField.BandList.Count(v => v.IsSelected);
                // Example: one selected band gives "Single", which disables that band so it cannot
                // be unticked; zero, two or more give an empty mode and every band is enabled.
                singleFieldBandSelectorVm.AllSingleEnabled = count == 1 ? "Single" : String.Empty;
                EnableDisableBands(singleFieldBandSelectorVm);
            }
        }

        private void EnableDisableBands(SingleFieldBandSelectorVm singleFieldBandSelectorVm)
        {
            // The outer loop visits ListViewItems under fieldListbox, and the inner loop sets the
            // enabled state of the ListViewItems found below each of them.
            var listViewItems = MIRasterVisualTreeHelper.FindVisualChildren<ListViewItem>(fieldListbox);

            foreach (var item in listViewItems)
            {
                foreach (var bandItem in MIRasterVisualTreeHelper.FindVisualChildren<ListViewItem>(item))
                {
                    // IsBandAlwaysDisabled overrides every mode and disables each band item.
                    if (singleFieldBandSelectorVm.IsBandAlwaysDisabled)
                    {
                        bandItem.IsEnabled = false;
                        continue;
                    }
                    var rasterband = bandItem.DataContext as RasterBandViewModel;
                    // In "Single" mode only selected bands are disabled; unselected bands, and
                    // items whose DataContext is not a RasterBandViewModel, stay enabled.
                    if (singleFieldBandSelectorVm.AllSingleEnabled == "Single")
                    {
                        if (rasterband != null && rasterband.IsSelected)
                        {
                            bandItem.IsEnabled = false;
                        }
                        else
                        {
                            bandItem.IsEnabled = true;
                        }
                    }
                    else if (singleFieldBandSelectorVm.AllSingleEnabled == "All")
                    {
                        // "All" mode disables every band because every field and band is already
                        // taken.
                        bandItem.IsEnabled = false;
                    }
                    else
                    {
                        bandItem.IsEnabled = true;
                    }
                }
            }
        }

        private void chkBoxBand_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs as each band check box loads, so band items created after the last click still
            // get the current mode.
            var singleFieldBandSelectorVm = DataContext as SingleFieldBandSelectorVm;
            EnableDisableBands(singleFieldBandSelectorVm);
        }
    }
}
