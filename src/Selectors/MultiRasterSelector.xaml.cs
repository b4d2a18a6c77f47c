/*
 * Shows a list of rasters as a combo box of check boxes, with a "select all" dummy entry kept at
 * index 0, and mirrors the checked rasters into SelectedItems. Assigning ItemsSource or
 * SelectedItems reruns SetComboItemSource, which makes CmbItemSource a copy of ItemsSource and
 * puts the dummy at its head, so the caller's collection never holds the dummy. A check box
 * click updates the dummy or the other items, then raises a CLR PropertyChanged for
 * SelectedItems, which the control handles itself to add or remove rasters in place. Closing
 * the drop-down replaces SelectedItems with a new collection of the checked rasters.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls.Selectors
{
    /// <summary>
    /// Interaction logic for MultiRasterSelector.xaml
    /// </summary>
    public partial class MultiRasterSelector : UserControl, INotifyPropertyChanged
    {
        #region DependencyProperties

        /// <summary>
        /// Only a change of the collection reference reruns SetComboItemSource; adding or removing
        /// items inside the collection does not.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
                                                                                                          typeof(ObservableCollection<RasterViewModel>),
                                                                                                          typeof(MultiRasterSelector),
                                                                                                          new FrameworkPropertyMetadata(null, OnItemsSourceChanged));
        /// <summary>
        /// Kept in step with the IsSelected flags in two ways: it is edited in place after each
        /// click and replaced when the drop-down closes. Each replacement rebuilds the combo source
        /// and syncs again.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems",
                                                                                                          typeof(ObservableCollection<RasterViewModel>),
                                                                                                          typeof(MultiRasterSelector),
                                                                                                          new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));
        /// <summary>
        /// Shown by the txtLabel overlay, because the combo's own selection is always cleared.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption",
                                                                                                        typeof(string), typeof(MultiRasterSelector),
                                                                                                        new FrameworkPropertyMetadata(null, CaptionChanged));

        public ObservableCollection<RasterViewModel> ItemsSource
        {
            get { return (ObservableCollection<RasterViewModel>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ObservableCollection<RasterViewModel> SelectedItems
        {
            get { return (ObservableCollection<RasterViewModel>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// ObservableCollection containing RasterViewModel items + Dummy object valued with "Select All"
        /// </summary>
        public ObservableCollection<RasterViewModel> CmbItemSource
        {
            get
            {
                return _cmbItemSource;
            }
            set
            {
                _cmbItemSource = value;
                NotifyPropertyChanged("CmbItemSource");
            }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
        #endregion

        #region Fields

        /// <summary>
        /// After SetComboItemSource runs, this is a copy of ItemsSource, so the dummy inserted
        /// here stays out of the caller's collection.
        /// </summary>
        private ObservableCollection<RasterViewModel> _cmbItemSource;
        #endregion
        #region Ctor
        public MultiRasterSelector()
        {
            InitializeComponent();
            PreviewKeyDown += MultiRasterSelector_PreviewKeyDown;
            // The control listens to its own PropertyChanged so that setting CmbItemSource or
            // announcing SelectedItems drives the sync methods below.
            PropertyChanged += MultiRasterSelector_PropertyChanged;
        }
        #endregion Ctor

        void MultiRasterSelector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            /* Make sure that we don't manipulate ourselves when handling events to our
             events - prevents delegates causing this call to hang */
            if (e.PropertyName == "CmbItemSource" && ItemsSource != null)
            {
                // Runs inside the CmbItemSource setter, before SetComboItemSource checks for the
                // dummy, so for a non-empty list the dummy is inserted here first.
                SyncToComboItemSource();
            }

            if (e.PropertyName == "SelectedItems" && SelectedItems != null)
            {
                // Reached from the NotifyPropertyChanged call at the end of a check box click, not
                // from the dependency property.
                SyncToComboSelectedItems();
            }
        }

        private static void CaptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #region ItemsSource

        private static void OnItemsSourceChanged(DependencyObject d,
                                                      DependencyPropertyChangedEventArgs e)
        {
            MultiRasterSelector owner = (MultiRasterSelector)d;
            // Assumes the control's content is a Panel whose first child is the ComboBox, as the
            // Grid in the markup provides.
            ComboBox firstChild = (ComboBox)((Panel)((ContentControl)d).Content).Children[0];

            // called on page load
            if (firstChild != null)
            {
                owner.SetComboItemSource(firstChild);
            }


        }
        /// <summary>
        /// Set the adjusted Itemsource to the combo
        /// Copy RasterLayer - ItemSource into CmbItemSource
        /// Injects the "Select All" Raster
        /// Set CmbItemSource as ComboBox list datasource
        /// </summary>
        public void SetComboItemSource(ComboBox cmb)
        {
           // Example with three rasters A, B and C: the setter below fires SyncToComboItemSource,
           // which inserts the dummy and gives four items. containsAll is then true, so nothing
           // more is inserted. With an empty ItemsSource neither step adds anything.
           if (ItemsSource != null)
            {
                RasterViewModel selectAll = new RasterViewModel();
                selectAll.DisplayName = Strings.ResourceManager.GetString("MultiSelectCombo_All");
                selectAll.IsSelected = false;
                selectAll.IsValid = false;
                selectAll.IsDummy = true;

                // copy ItemsSource into CmbItemSource, so the dummy stays out of the caller's collection
                CmbItemSource = new ObservableCollection<RasterViewModel>(ItemsSource);
                // The dummy is recognized only by its localized display name, so a raster with
                // that same name counts as the dummy.
                bool containsAll =
                    CmbItemSource.Any(
                        v => v.DisplayName == Strings.ResourceManager.GetString("MultiSelectCombo_All"));

                // if CmbItemSource doesn't contain any "Select All" but has other rasters, add the selectAll raster
                if (containsAll == false && CmbItemSource.Count > 0)
                {
                    CmbItemSource.Insert(0, selectAll);
                }
                // if CmbItemSource doesn't have any rasters, but contains the selectAll raster, remove it
                else if (containsAll == true && CmbItemSource.Count == 0)
                {
                    CmbItemSource.Remove(selectAll);
                }

                // The ComboBox receives the copy, so rasters added to ItemsSource later appear
                // when the drop-down next opens.
                cmb.ItemsSource = CmbItemSource;
            }

        }

        /// <summary>
        /// Sync items between ItemsSource and CmbItemSource
        /// Set the CmbItemSource ItemsSource property when raster list is added/deleted
        /// </summary>
        public void SyncToComboItemSource()
        {
            // sync CmbItemList<RasterViewModel> with ItemsSource <RasterViewModel> changes
            // - if ItemsSource has raster models and CmbItemSource _does not_ contain "Select_All"

            if (ItemsSource != null && ItemsSource.Count > 0
                && CmbItemSource[0].DisplayName != Strings.ResourceManager.GetString("MultiSelectCombo_All"))
            {
                // The new dummy starts checked only when every raster already is. The Count check
                // above keeps All from answering true on an empty list.
                RasterViewModel selectAll = new RasterViewModel();
                selectAll.DisplayName = Strings.ResourceManager.GetString("MultiSelectCombo_All");
                selectAll.IsDummy = true;
                // if all items in ItemsRaster are IsSelected = true
                selectAll.IsSelected = ItemsSource.All(x => x.IsSelected);
                // It must sit at index 0, because the click handler treats index 0 as "select
                // all".
                CmbItemSource.Insert(0, selectAll);
            }
        }

        #endregion

        #region SelectedItems

        private static void OnSelectedItemsChanged(DependencyObject d,
                                                        DependencyPropertyChangedEventArgs e)
        {
            MultiRasterSelector owner = (MultiRasterSelector)d;
            ComboBox firstChild = (ComboBox)((Panel)((ContentControl)d).Content).Children[0];


            // called on page load
            if (firstChild != null)
            {
                owner.SetComboItemSource(firstChild);
            }


            // Runs after the rebuild, so rasters checked in ItemsSource are added to the new
            // SelectedItems and unchecked ones are removed.
            owner.SyncToComboSelectedItems();

        }
        /// <summary>
        /// The inverse of SyncToSelectedItem
        /// Sync Selected Items in Itemsource to SelectedItems property 
        ///
        /// </summary>
        public void SyncToComboSelectedItems()
        {
            // sync the ItemsSource containing the original rasters with
            // the ones set in SelectedItems property

            if (ItemsSource == null)
            {
                return;
            }
            // Only adds or removes entries, so SelectedItems keeps its identity and
            // OnSelectedItemsChanged is not raised again. ItemsSource never holds the dummy, so
            // only rasters are added.
            foreach (RasterViewModel rvm in ItemsSource)
            {
                if (SelectedItems != null)
                {
                    if (rvm.IsSelected)
                    {
                        if (!SelectedItems.Contains(rvm))
                        {
                            SelectedItems.Add(rvm);
                        }
                    }
                    else
                    {
                        if (SelectedItems.Contains(rvm))
                        {
                            SelectedItems.Remove(rvm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the SelectedItems property from ItemsSource
        /// store the selected rasters into a new collection and assign it to SelectedItems property
        /// </summary>
        private void SynctoSelectedItem()
        {
            if (ItemsSource == null)
            {
                return;
            }

            // A new collection is built instead of editing SelectedItems, so the assignment below
            // changes the dependency property and reaches bindings and OnSelectedItemsChanged.
            ObservableCollection<RasterViewModel> itemsList = new ObservableCollection<RasterViewModel>();

            // add all the selected raster models to a new collection
            foreach (RasterViewModel r in ItemsSource)
            {
                if (r.IsSelected)
                {
                    itemsList.Add(r);
                }
            }
            // assign SelectedItems to the new collection
            SelectedItems = itemsList;
        }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Event handlers
        private void MultiRasterSelector_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Enter handled while it tunnels means the paired KeyDown reaches the combo
            // and the check boxes already handled.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }
            // Modifiers must equal Control exactly, so Ctrl+Shift+A does nothing. Every item, the
            // dummy included, is checked, but SelectedItems does not change until the drop-down
            // closes.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A && ItemsSource != null)
            {
                foreach (RasterViewModel r in CmbItemSource)
                {
                    r.IsSelected = true;
                }
            }
        }

        private void ChkFileName_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        private void ChkFileName_OnClick(object sender, RoutedEventArgs e)
        {

            CheckBox chkBox = sender as CheckBox;
            // The click comes from a check box inside the item template, so the owning
            // ComboBoxItem is found by walking up the visual tree to get the raster it shows.
            ComboBoxItem cboItem = MIRasterVisualTreeHelper.FindParent<ComboBoxItem>(chkBox);

            if (cboItem != null)
            {
                RasterViewModel raster = cboItem.DataContext as RasterViewModel;

                if (raster != null)
                {
                    int index = CmbItemSource.IndexOf(raster);
                    bool isChecked = chkBox.IsChecked.Value;

                    // Index 0 is taken to be the dummy that SetComboItemSource places at the head.
                    if (index == 0)
                    {
                        // the cbo item is SELECT ALL model so set all the remaining items' IsSelected
                        // to SELECT ALL item check state

                        foreach (RasterViewModel item in CmbItemSource)
                        {
                            item.IsSelected = isChecked;
                        }
                    }
                    else
                    {
                        if (isChecked == true)
                        {
                            bool allChecked = false;

                            // Example: with A and B checked, checking C leaves no unchecked raster
                            // besides the dummy, so the dummy becomes checked. If B were
                            // unchecked, the dummy would stay unchecked.
                            if (!CmbItemSource.Any(x => x.IsSelected == false && x != raster && CmbItemSource.IndexOf(x) != 0))
                            {
                                allChecked = true;
                            }

                            if (CmbItemSource.Count > 1)
                            {
                                CmbItemSource[0].IsSelected = allChecked;
                            }
                        }
                        else
                        {
                            if (CmbItemSource.Count > 1)
                            {
                                // Unchecking any raster always unchecks the dummy.
                                CmbItemSource[0].IsSelected = isChecked;
                            }
                        }
                    }
                }
            }
            // Raised on every click, even when no raster was found, and handled by
            // MultiRasterSelector_PropertyChanged to update SelectedItems in place.
            NotifyPropertyChanged("SelectedItems");
        }

        private void MultiSelectCombo_OnDropDownOpened(object sender, EventArgs e)
        {
            // Remove tooltip from Select All as it overlaps with the checkbox
            ComboBoxItem selectAllCbo = MultiSelectCombo.ItemContainerGenerator.ContainerFromIndex(0) as ComboBoxItem;

            // ContainerFromIndex returns null until the item containers exist, so the tooltip is
            // cleared only once the list has been generated.
            if (selectAllCbo != null)
            {
                selectAllCbo.ToolTip = null;
            }

            // Rebuilding on every opening puts the dummy back at the head if ItemsSource changed
            // since the last call.
            SetComboItemSource(sender as ComboBox);
        }

        private void MultiSelectCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the combo's own selection empty so that only the caption shows. The nested
            // SelectionChanged this assignment causes sets null again and stops there.
            MultiSelectCombo.SelectedItem = null;
        }
        /// <summary>
        /// Closing is when the checked rasters are committed as a new SelectedItems collection.
        /// </summary>
        private void MultiSelectCombo_OnDropDownClosed(object sender, EventArgs e)
        {
            // set the SelectedItems property to the ItemsSource
            SynctoSelectedItem();
        }



        #endregion
    }
}
