/*
 * A choice among ItemSource: the chosen item is SelectedValue; IsMultiSelectionMode lets the view
 * show the choice as a multi-selection list instead of a single one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class SelectorVM<T> : BaseVm
    {
        private T _selectedValue;
        private bool _isMultiSelectionMode;

        public SelectorVM()
        {
            ItemSource = new ObservableCollection<T>();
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
    }
}
