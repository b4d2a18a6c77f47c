/*
 * A class of the classify tool's input that the user drags into a group: its name, its colour and
 * the input's value that it stands for (ClassValue). The colour is kept as its ARGB value.
 */
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class DragableItemVM : BaseVm
    {
        private string _itemName;
        private uint _argb;

        public DragableItemVM(string itemName, double classValue, uint argb)
        {
            _itemName = itemName;
            ClassValue = classValue;
            _argb = argb;
        }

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

        public double ClassValue { get; private set; }
    }
}
