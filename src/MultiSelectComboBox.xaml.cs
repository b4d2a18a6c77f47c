/*
 * Copies a string collection into Node rows shown by the combo box, with row 0 titled from a
 * localized resource. SelectedItems is applied to the rows when it is set or edited and each time
 * the drop-down opens. The checked titles are written back as a new SelectedItems collection when
 * it closes. Edits inside either string collection are relayed through this control's own
 * PropertyChanged event, which triggers a resync.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Resources;
using System.Runtime.CompilerServices;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for MultiSelectComboBox.xaml
    /// </summary>
    public partial class MultiSelectComboBox : UserControl, INotifyPropertyChanged
    {
        #region ItemsSource Dependency property

        /// <summary>
        /// Setting this rebuilds the rows, and the new rows start unchecked until the selection is
        /// next applied.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(ObservableCollection<string>),
                typeof(MultiSelectComboBox),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourceChanged)));

        /// <summary>
        /// Gets or Sets the ItemsSource property. This dependency property 
        /// indicates the items collection source.
        /// </summary>
        public ObservableCollection<string> ItemsSource
        {
            get
            {
                return (ObservableCollection<string>)this.GetValue(ItemsSourceProperty);
            }
            set
            {
                this.SetValue(ItemsSourceProperty, value);
            }
        }

        #endregion

        #region SelectedItems Dependency property

        /// <summary>
        /// The control replaces this collection when writing back, rather than editing it.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(
                "SelectedItems",
                typeof(ObservableCollection<string>),
                typeof(MultiSelectComboBox),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemsChanged)));

        /// <summary>
        /// Gets or Sets the SelectedItems property. This dependency property 
        /// indicates the list of selected items.
        /// </summary>
        public ObservableCollection<string> SelectedItems
        {
            get
            {
                return (ObservableCollection<string>)this.GetValue(SelectedItemsProperty);
            }
            set
            {
                this.SetValue(SelectedItemsProperty, value);
            }
        }
        #endregion

        #region MultiSelectComboItemsSource Dependency property

        /// <summary>
        /// The template binds to this list: row 0 first, then one row per source string, or no rows
        /// at all when the source is empty.
        /// </summary>
        public static readonly DependencyProperty MultiSelectComboItemsSourceProperty =
            DependencyProperty.Register(
                "MultiSelectComboItemsSource",
                typeof(ObservableCollection<Node>),
                typeof(MultiSelectComboBox),
                new FrameworkPropertyMetadata( null));

        public ObservableCollection<Node> MultiSelectComboItemsSource
        {
            get
            {
                return (ObservableCollection<Node>)this.GetValue(MultiSelectComboItemsSourceProperty);
            }
            set
            {
                this.SetValue(MultiSelectComboItemsSourceProperty, value);
            }
        }

        #endregion

        #region Caption Dependency property

        public string Caption
        {
            get
            {
                return (string)this.GetValue(CaptionProperty);
            }
            set
            {
                this.SetValue(CaptionProperty, value);
            }
        }

        /// <summary>
        /// The text block showing Caption lies over the combo box and ignores hit testing, so
        /// clicks pass through to the combo box.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(
                "Caption",
                typeof(string),
                typeof(MultiSelectComboBox),
                new PropertyMetadata());


        #endregion

        public MultiSelectComboBox()
        {
            InitializeComponent();
            // Preview handlers run before the inner combo box and check boxes see a key, so Enter
            // can be swallowed and Ctrl+A caught first.
            this.PreviewKeyDown += new KeyEventHandler(MultiSelectComboBox_PreviewKeyDown);
            this.PropertyChanged += MultiSelectComboBox_PropertyChanged;
        }

        private void MultiSelectComboBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // "ItemSource" must match the string raised by the collection handler below, not the
            // property name.
            if (e.PropertyName == "ItemSource" && ItemsSource!=null)
            {
                SyncToComboItemSource();
            }
            if (e.PropertyName == "SelectedItems" && SelectedItems!=null)
            {
                SyncToComboSelectedItems();
            }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiSelectComboBox control = (MultiSelectComboBox)d;
            control.SyncToComboItemSource();
            var oldItems = e.OldValue as ObservableCollection<string>;
            if (oldItems != null)
            {
                oldItems.CollectionChanged -= control.ItemsSource_CollectionChanged;
            }
            if (control.ItemsSource!=null)
            {
                // The assigned collection gets a handler that raises "ItemSource", which the old
                // one loses, and the resync then reads whatever ItemsSource is current.
                control.ItemsSource.CollectionChanged += control.ItemsSource_CollectionChanged;
            }
            
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("ItemSource");
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiSelectComboBox control = (MultiSelectComboBox)d;
            control.SyncToComboSelectedItems();
            var oldSelected = e.OldValue as ObservableCollection<string>;
            if (oldSelected != null)
            {
                oldSelected.CollectionChanged -= control.SelectedItems_CollectionChanged;
            }
            if (control.SelectedItems != null)
            {
                // Edits to the collection raise "SelectedItems", which reapplies it to the rows.
                control.SelectedItems.CollectionChanged += control.SelectedItems_CollectionChanged;
            }
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("SelectedItems");
        }

        public void SyncToComboItemSource()
        {
            if (MultiSelectComboItemsSource == null)
            {
                MultiSelectComboItemsSource = new ObservableCollection<Node>();
            }
            // Clearing and refilling keeps the bound instance; a new one is made only while none
            // exists. Every row is a fresh Node, so all checks are lost here.
            MultiSelectComboItemsSource.Clear();
            if (ItemsSource != null && ItemsSource.Count > 0)
            {
                MultiSelectComboItemsSource.Add(new Node(Strings.ResourceManager.GetString("MultiSelectCombo_All")));
                foreach (string str in ItemsSource)
                {
                    MultiSelectComboItemsSource.Add(new Node(str));
                }
            }
        }

        public void SyncToComboSelectedItems()
        {
            if (MultiSelectComboItemsSource == null || SelectedItems == null)
            {
                return;
            }

            foreach (Node item in MultiSelectComboItemsSource)
            {
                // A row is checked when any selected string equals its title, ignoring case.
                // Example: rows "Red" and "Blue" with {"red","BLUE"} checks both and then row 0;
                // with {"Red"} only Red ends up checked.
                item.IsSelected = SelectedItems.ToList().Exists(x => x.ToLower().Equals(item.Title.ToLower()));
            }

            // Row 0 is checked only when every later row is checked. IndexOf uses reference
            // equality here, since Node does not override Equals.
            if (MultiSelectComboItemsSource != null && MultiSelectComboItemsSource.Count > 0 && !
                                                MultiSelectComboItemsSource.Any(
                                                    x =>
                                                        MultiSelectComboItemsSource.IndexOf(x) != 0 && x.IsSelected ==
                                                        false))
            {
                MultiSelectComboItemsSource[0].IsSelected = true;
            }
        }

       

        private void SynctoSelectedItem()
        {
            if (MultiSelectComboItemsSource == null)
            {
                return;
            }
            ObservableCollection<string> newSelection = new ObservableCollection<string>();
            // Rows titled with the row-0 text are left out, even when that title came from the
            // source.
            var checkedTitles = MultiSelectComboItemsSource.Where(x => x.IsSelected && x.Title != Strings.ResourceManager.GetString("MultiSelectCombo_All")).Select(x => x.Title);
            foreach (var item in checkedTitles)
            {
                newSelection.Add(item);
            }

            // Except compares as sets, case-sensitively, so order and duplicates are ignored.
            // Assigning fires OnSelectedItemsChanged, which reapplies the selection and checks row
            // 0 when everything is checked.
            if (SelectedItems == null || (newSelection.Except(SelectedItems)).Any() || (SelectedItems.Except(newSelection)).Any())
            {
                SelectedItems = newSelection;
            }
        }

        public virtual void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void MultiSelectComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
                    // Handling Enter here keeps it from reaching the combo box and check boxes.
                    if (e.Key == Key.Return)
                    {
                        e.Handled = true;
                    }
                    // Ctrl alone is required, so Ctrl+Shift+A does nothing. The new checks reach
                    // SelectedItems only when the drop-down closes.
                    if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A && this.MultiSelectComboItemsSource != null)
                    {
                        foreach (Node node in this.MultiSelectComboItemsSource)
                        {
                            node.IsSelected = true;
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

        /// <summary>
        /// By the time Click fires, the check box has toggled and its two-way binding has updated
        /// the row, so isChecked holds the new state.
        /// </summary>
        private void ChkFileName_OnClick(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            ComboBoxItem cbItem = MIRasterVisualTreeHelper.FindParent<ComboBoxItem>(checkBox);
            if (cbItem != null)
            {
                var item = cbItem.DataContext as Node;
                if (item != null)
                {
                    var index = MultiSelectComboItemsSource.IndexOf(item);
                    var isChecked = checkBox.IsChecked.Value;
                    // Row 0 copies its state to every row, itself included.
                    if (index == 0)
                    {
                        foreach (Node node in MultiSelectComboItemsSource)
                        {
                            node.IsSelected = isChecked;
                        }
                    }
                    else if (isChecked == false)
                    {
                        // Unchecking any other row clears row 0. Checking the last unchecked row
                        // does not set row 0 here; that happens when the selection is next
                        // applied.
                        MultiSelectComboItemsSource[0].IsSelected = false;
                    }

                    

                    // Shift-click copies the new state upward, stopping at the first row that
                    // already has it and never reaching row 0. Example: rows All, A, B, C, D with
                    // B checked; Shift-checking D also checks C, then stops at B.
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        for (int i = index - 1; i > 0; i--)
                        {
                            if(MultiSelectComboItemsSource[i].IsSelected.Equals(isChecked))
                            break;
                            else
                            {
                                MultiSelectComboItemsSource[i].IsSelected = isChecked;
                            }
                        }
                    }
                }

                
            }
        }

      

        private void MultiSelectCombo_OnDropDownOpened(object sender, System.EventArgs e)
        {
            // The container is null if it has not been generated yet, and then the tooltip reset
            // is skipped.
            var item = MultiSelectCombo.ItemContainerGenerator.ContainerFromIndex(0);
            if (item != null)
            {
                ((ComboBoxItem)item).ToolTip = null;
            }
            // Every opening reapplies the saved selection, which also restores checks lost when
            // the rows were rebuilt.
            this.SyncToComboSelectedItems();
        }

        private void MultiSelectCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection keeps the combo box from showing a single row, so the caption
            // is shown instead. The clear raises this handler once more, and that call has nothing
            // left to change.
            MultiSelectCombo.SelectedItem = null;
        }

        private void MultiSelectCombo_OnDropDownClosed(object sender, System.EventArgs e)
        {
            // This is the only place where checks are written back to SelectedItems.
            this.SynctoSelectedItem();
        }
    }

    /// <summary>
    /// Each setter raises PropertyChanged on every assignment, even when the value is unchanged.
    /// </summary>
    public class Node : INotifyPropertyChanged
    {
        
        private string _title;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        

        public event PropertyChangedEventHandler PropertyChanged;

        public Node(string title)
        {
            this.Title = title;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
