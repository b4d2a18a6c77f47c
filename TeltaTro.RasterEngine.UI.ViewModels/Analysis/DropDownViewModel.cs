/*
 * A choice among texts that the view shows in a drop-down list; the first is chosen at the start.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class DropDownViewModel : SelectorVM<string>
    {
        public DropDownViewModel(params string[] items)
        {
            foreach (var item in items)
            {
                ItemSource.Add(item);
            }

            SelectedIndex = 0;
        }
    }
}
