/*
 * The regrouping of the classify tool's input classes: the classes not yet in a group
 * (DragableSourceList) and the groups, each a class of the output (NodeList).
 */
using System.Collections.ObjectModel;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class ReClassifiedOptionsVm : BaseVm
    {
        public ReClassifiedOptionsVm()
        {
            DragableSourceList = new ObservableCollection<DragableItemVM>();
            NodeList = new ObservableCollection<DragableGroupItemVM>();
        }

        public ObservableCollection<DragableItemVM> DragableSourceList { get; private set; }

        public ObservableCollection<DragableGroupItemVM> NodeList { get; private set; }
    }
}
