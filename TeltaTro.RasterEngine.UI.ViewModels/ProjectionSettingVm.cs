/*
 * A coordinate-system setting (gridding's output projection, the projection in the raster
 * information): the coordinate system (CoOrdinateSystemString, Strings.ProjectionSettings_None for
 * none) chosen by category (ProjectionModes) and, in it, projection (SubProjectionModes), among
 * those that ProjectionManager offers. Choosing another category lists its projections; choosing a
 * projection sets its coordinate system. IsEdited tells that it is no longer the one it started
 * with. ShowCoordsysEditor, which the user checks, shows the two lists.
 */
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ProjectionSettingVm : BaseVm
    {
        private readonly string _initialCoordinateSystem;
        private string _coOrdinateSystemString;
        private bool _showCoordsysEditor;

        /// <summary>Starts with the coordinate system, none when it is null or empty.</summary>
        public ProjectionSettingVm(string coordinateSystem)
        {
            _initialCoordinateSystem = string.IsNullOrEmpty(coordinateSystem) ? Strings.ProjectionSettings_None : coordinateSystem;
            _coOrdinateSystemString = _initialCoordinateSystem;
            ProjectionModes = new SelectorVM<string>();
            SubProjectionModes = new SelectorVM<string>();
            foreach (var category in ProjectionManager.Categories)
            {
                ProjectionModes.ItemSource.Add(category);
            }

            ProjectionModes.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    SubProjectionModes.SelectedValue = null;
                    SubProjectionModes.ItemSource.Clear();
                    foreach (var projection in ProjectionManager.GetProjections(ProjectionModes.SelectedValue))
                    {
                        SubProjectionModes.ItemSource.Add(projection);
                    }
                }
            };
            SubProjectionModes.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue" && SubProjectionModes.SelectedValue != null)
                {
                    CoOrdinateSystemString = ProjectionManager.GetCoordinateSystem(SubProjectionModes.SelectedValue);
                }
            };
            var subCategory = ProjectionManager.GetProjectSubCategory(coordinateSystem);
            ProjectionModes.SelectedValue = ProjectionManager.GetProjectCategory(subCategory);
            SubProjectionModes.SelectedValue = subCategory;
        }

        [PropertyId("ID_CoordinateSystem")]
        public string CoOrdinateSystemString
        {
            get { return _coOrdinateSystemString; }
            private set
            {
                _coOrdinateSystemString = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("IsEdited");
            }
        }

        public bool IsEdited
        {
            get { return CoOrdinateSystemString != _initialCoordinateSystem; }
        }

        [PropertyId("ID_ShowCoordsysEditor")]
        public bool ShowCoordsysEditor
        {
            get { return _showCoordsysEditor; }
            set
            {
                _showCoordsysEditor = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_RasterInfo_ProjectionModes")]
        public SelectorVM<string> ProjectionModes { get; private set; }

        [PropertyId("ID_RasterInfo_SubProjectionModes")]
        public SelectorVM<string> SubProjectionModes { get; private set; }
    }
}
