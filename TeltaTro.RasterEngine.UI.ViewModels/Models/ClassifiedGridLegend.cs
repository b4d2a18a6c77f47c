// An entry of a classified grid's legend: a group of classes under a name the user can edit.
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Models
{
    public class ClassifiedGridLegend : BaseVm
    {
        private string _groupName;

        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                NotifyPropertyChanged();
            }
        }
    }
}
