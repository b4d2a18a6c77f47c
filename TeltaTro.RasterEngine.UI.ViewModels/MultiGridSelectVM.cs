/*
 * The rasters to merge, in order (GridsToMerge), one of them the primary raster (IsPrimary, at
 * PrimaryGridIndex), which the view may move and remove. The first raster added becomes the primary
 * one, and so does the first left when the primary one is removed; the view keeps PrimaryGridIndex
 * on the primary raster when others move. NativeOwner is the host's window, the owner of the windows
 * the view opens.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.OM;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class MultiGridSelectVM : BaseVm
    {
        private int _primaryGridIndex = -1;

        public MultiGridSelectVM()
        {
            GridsToMerge = new ObservableCollection<MergeGridItem>();
            GridsToMerge.CollectionChanged += GridsToMerge_CollectionChanged;
        }

        public ObservableCollection<MergeGridItem> GridsToMerge { get; private set; }

        public int PrimaryGridIndex
        {
            get { return _primaryGridIndex; }
            set
            {
                _primaryGridIndex = value;
                NotifyPropertyChanged();
            }
        }

        public IntPtr NativeOwner
        {
            get { return MiApplication.MiApp.MainHwnd; }
        }

        public void SetPrimaryGridIndex(int index)
        {
            PrimaryGridIndex = index;
        }

        /// <summary>Makes the first raster the primary one when none is.</summary>
        public void GridsToMerge_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (GridsToMerge.Count == 0)
            {
                PrimaryGridIndex = -1;
            }
            else if (!GridsToMerge.Any(g => g.IsPrimary))
            {
                GridsToMerge[0].IsPrimary = true;
                PrimaryGridIndex = 0;
            }

            NotifyPropertyChanged("GridsToMerge");
        }
    }
}
