/*
 * A raster offered by the selectors: its file, opened through the engine, and its fields with each
 * field's bands (FieldList). A file that is missing or unreadable leaves FieldList empty and IsValid
 * false. The parameterless form is an entry without a file, such as a list's "All" item (IsDummy).
 * FieldIndex is the field chosen in this raster. RasterCoordinateString gives the raster's extent to
 * the region editors, as "MinX,MinY,MaxX,MaxY" in invariant culture (null without a readable file).
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterViewModel : BaseVm
    {
        private string _displayName;
        private bool _isSelected;
        private int _fieldIndex;
        private int _selectedRasterFieldBandIndex = -1;

        public RasterViewModel()
        {
            FieldList = new ObservableCollection<RasterFieldViewModel>();
        }

        public RasterViewModel(string fileName)
            : this()
        {
            FileName = fileName;
            _displayName = Path.GetFileName(fileName);
            var info = RasterInfo.GetRasterInfo(fileName);
            IsValid = info != null;
            if (info != null)
            {
                var extent = new[] { info.XMin, info.YMin, info.XMin + (info.CellSize * info.Width), info.YMin + (info.CellSize * info.Height) };
                RasterCoordinateString = string.Join(",", extent.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
            }

            for (var i = 0; info != null && i < info.FieldInfo.Count; i++)
            {
                FieldList.Add(new RasterFieldViewModel(this, i, info.FieldInfo[i]));
            }
        }

        public string FileName { get; private set; }

        /// <summary>The raster's file, under the name the calculator's inputs read it by.</summary>
        public string Name
        {
            get { return FileName; }
        }

        public string RasterCoordinateString { get; private set; }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<RasterFieldViewModel> FieldList { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsDummy { get; set; }

        public int FieldIndex
        {
            get { return _fieldIndex; }
            set
            {
                _fieldIndex = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The index chosen in this raster's field list in a raster, field and band list, which
        /// becomes FieldIndex; -1 for none.
        /// </summary>
        public int SelectedRasterFieldBandIndex
        {
            get { return _selectedRasterFieldBandIndex; }
            set
            {
                _selectedRasterFieldBandIndex = value;
                if (value >= 0)
                {
                    FieldIndex = value;
                }

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Reads a RasterCoordinateString into its extent (MinX, MinY, MaxX, MaxY); false for an empty
        /// or malformed string.
        /// </summary>
        internal static bool TryParseCoordinateString(string rasterCoordinateString, out double[] extent)
        {
            var parts = (rasterCoordinateString ?? string.Empty).Split(',');
            extent = new double[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out extent[i]))
                {
                    return false;
                }
            }

            return parts.Length == 4;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
