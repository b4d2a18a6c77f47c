/*
 * The hill shade tool: whether the sun casts shadows and whether the light highlights the slopes
 * facing it, and where both stand (Snapshot, set on the dial). Applying hands them to the engine.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class HillShadeVm : ViewModelBase
    {
        private const string Category = "Category_HillShade";
        private bool _isSunShadowEnabled = true;
        private bool _isHighlightEnabled;

        public HillShadeVm()
        {
            Snapshot = new HillShadeSnapshotVm();
        }

        [PropertyId("ID_HillShade_SunShadow")]
        [Category(Category)]
        public bool IsSunShadowEnabled
        {
            get { return _isSunShadowEnabled; }
            set
            {
                _isSunShadowEnabled = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_HillShade_Highlight")]
        [Category(Category)]
        public bool IsHighlightEnabled
        {
            get { return _isHighlightEnabled; }
            set
            {
                _isHighlightEnabled = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_HillShade_Snapshot")]
        [Category(Category)]
        public HillShadeSnapshotVm Snapshot { get; private set; }

        protected override string ToolName
        {
            get { return "HillShade"; }
        }
    }
}
