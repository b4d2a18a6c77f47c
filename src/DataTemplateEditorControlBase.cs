/*
 * Base for editors inside property grid rows: the grid's splitter is disabled while the pointer is
 * over the control and enabled again on leave; the content starts as an empty ContentPresenter.
 */
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class DataTemplateEditorControlBase : UserControl
    {
        public DataTemplateEditorControlBase()
        {
            this.MouseEnter += (sender, e) =>
            {
                MIRasterVisualTreeHelper.EnablePropertyGridSplitter(this, false);
            };
            this.MouseLeave += (sender, e) =>
            {
                MIRasterVisualTreeHelper.EnablePropertyGridSplitter(this, true);
            };

            ContentPresenter presenter = new ContentPresenter();
            Content = presenter;
        }
    }
}
