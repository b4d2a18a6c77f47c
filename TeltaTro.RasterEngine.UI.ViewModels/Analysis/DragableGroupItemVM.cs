/*
 * A new class of the classify tool's output: a group, named ItemName and coloured ColorValue, of
 * the input's classes dragged into it (Childern). EnableHighLight marks it while classes are
 * dragged over it; MakeEditable while its name is edited. The colour is kept as its ARGB value.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class DragableGroupItemVM : BaseVm
    {
        private string _itemName;
        private uint _argb;
        private bool _enableHighLight;
        private bool _makeEditable;

        public DragableGroupItemVM()
        {
            Childern = new ObservableCollection<DragableItemVM>();
        }

        public string ItemId { get; set; }

        public string ItemName
        {
            get { return _itemName; }
            set
            {
                _itemName = value;
                NotifyPropertyChanged();
            }
        }

        public Color ColorValue
        {
            get { return ArgbColor.ToColor(_argb); }
            set
            {
                _argb = ArgbColor.ToArgb(value);
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<DragableItemVM> Childern { get; private set; }

        public bool EnableHighLight
        {
            get { return _enableHighLight; }
            set
            {
                _enableHighLight = value;
                NotifyPropertyChanged();
            }
        }

        public bool MakeEditable
        {
            get { return _makeEditable; }
            set
            {
                _makeEditable = value;
                NotifyPropertyChanged();
            }
        }

        internal uint Argb
        {
            get { return _argb; }
        }
    }
}
