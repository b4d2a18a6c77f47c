/*
 * A field of a raster (Parent) with its bands (BandList). Views show it by its name, under Name,
 * FieldName or the item itself.
 */
using System.Collections.ObjectModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterFieldViewModel : BaseVm
    {
        private bool _isSelected;

        /// <summary>
        /// This builds one band item per entry of field.BandInfo, numbered from 0, each pointing
        /// back to this field. The field must not be null, since its BandInfo is read here.
        /// </summary>
        public RasterFieldViewModel(RasterViewModel parent, int fieldIndex, RasterFieldInfo field)
        {
            Parent = parent;
            FieldIndex = fieldIndex;
            Field = field;
            BandList = new ObservableCollection<RasterBandViewModel>();
            for (var i = 0; i < field.BandInfo.Count; i++)
            {
                BandList.Add(new RasterBandViewModel(this, i, field.BandInfo[i].Name));
            }
        }

        public RasterViewModel Parent { get; private set; }

        /// <summary>
        /// The position in the raster's FieldList. SelectedField's setter copies it into
        /// Parent.FieldIndex, and its getter finds the field again by that index.
        /// </summary>
        public int FieldIndex { get; private set; }

        public string FieldName
        {
            get { return Field.Name; }
        }

        public string Name
        {
            get { return Field.Name; }
        }

        public RasterFieldType FieldType
        {
            get { return Field.Type; }
        }

        public ObservableCollection<RasterBandViewModel> BandList { get; private set; }

        /// <summary>
        /// AddSelectedRaster checks this. RemoveSelectedRaster clears it only when no band in
        /// BandList is still checked, and unchecks the raster once no field is.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// FieldName, Name, FieldType and ToString all read through this description.
        /// </summary>
        internal RasterFieldInfo Field { get; private set; }

        public override string ToString()
        {
            return Field.Name;
        }
    }
}
