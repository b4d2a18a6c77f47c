/*
 * A choice among ItemSource: the chosen item is SelectedValue, at SelectedIndex in ItemSource (-1
 * when it is not there); either one sets the other, and an index outside ItemSource selects the
 * default value. IsMultiSelectionMode lets the view show the choice as a multi-selection list
 * instead of a single one, whose chosen items are SelectedItems (replaced by the view, never null).
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class SelectorVM<T> : BaseVm
    {
        private T _selectedValue;
        private int _selectedIndex = -1;
        private bool _isMultiSelectionMode;
        private ObservableCollection<T> _selectedItems = new ObservableCollection<T>();

        public SelectorVM()
        {
            ItemSource = new ObservableCollection<T>();
            ItemSource.CollectionChanged += (sender, e) => FindSelectedIndex();
        }

        public ObservableCollection<T> ItemSource { get; private set; }

        public T SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_selectedValue, value))
                {
                    _selectedValue = value;
                    NotifyPropertyChanged();
                    FindSelectedIndex();
                }
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                var index = value >= 0 && value < ItemSource.Count ? value : -1;
                if (index != _selectedIndex)
                {
                    _selectedIndex = index;
                    SelectedValue = index < 0 ? default(T) : ItemSource[index];
                    NotifyPropertyChanged();
                }
            }
        }

        public bool IsMultiSelectionMode
        {
            get { return _isMultiSelectionMode; }
            set
            {
                _isMultiSelectionMode = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<T> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = value ?? new ObservableCollection<T>();
                NotifyPropertyChanged();
            }
        }

        private void FindSelectedIndex()
        {
            var comparer = EqualityComparer<T>.Default;
            if (_selectedIndex >= 0 && _selectedIndex < ItemSource.Count && comparer.Equals(ItemSource[_selectedIndex], _selectedValue))
            {
                return;
            }

            var index = ItemSource.IndexOf(_selectedValue);
            if (index != _selectedIndex)
            {
                _selectedIndex = index;
                NotifyPropertyChanged("SelectedIndex");
            }
        }
    }
}
