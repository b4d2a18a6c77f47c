/*
 * A raster file in the common raster dialog's list: the raster (RasterItem) and whether the user
 * checked it (IsSelected). The raster is shown and renamed by its display name, its file name
 * without the extension.
 */
using System.IO;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Preferences
{
    public enum RasterItemType
    {
        /// <summary>A file on this machine.</summary>
        LOCAL
    }

    public class RasterFileItem : BaseVm
    {
        private bool _isSelected;

        public RasterFileItem(RasterItem rasterItem)
        {
            RasterItem = rasterItem;
        }

        public RasterItem RasterItem { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged();
            }
        }
    }

    public class RasterItem : BaseVm
    {
        private string _rasterItemDisplayName;

        /// <summary>The raster in the file on this machine.</summary>
        public RasterItem(string filePath)
        {
            RasterImageType = RasterItemType.LOCAL;
            RasterItemExtension = Path.GetExtension(filePath);
            _rasterItemDisplayName = Path.GetFileNameWithoutExtension(filePath);
        }

        public RasterItemType RasterImageType { get; private set; }

        /// <summary>The file's extension, with its dot.</summary>
        public string RasterItemExtension { get; private set; }

        public string RasterItemDisplayName
        {
            get { return _rasterItemDisplayName; }
            set
            {
                _rasterItemDisplayName = value;
                NotifyPropertyChanged();
            }
        }
    }
}
