// Joins the colour popup of the ribbon and the colour tool: the tool's view model, while the tool is open.
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Models
{
    public class ColorMediator
    {
        private static readonly ColorMediator _instance = new ColorMediator();

        private ColorMediator()
        {
        }

        public static ColorMediator Instance
        {
            get { return _instance; }
        }

        /// <summary>The view model of the open colour tool; null when none is open.</summary>
        public ColorVMBase AdvancedColorViewModel { get; private set; }

        public void RegisterAdvancedColorViewModel(ColorVMBase viewModel)
        {
            AdvancedColorViewModel = viewModel;
        }

        public void UnRegisterAdvancedColorViewModel()
        {
            AdvancedColorViewModel = null;
        }
    }
}
