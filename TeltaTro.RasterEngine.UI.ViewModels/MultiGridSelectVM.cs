/*
 * The rasters to merge, in order (GridsToMerge), one of them the primary raster (IsPrimary, at
 * PrimaryGridIndex), which the view may move and remove. The first raster added becomes the primary
 * one, and so does the first left when the primary one is removed; PrimaryGridIndex follows the
 * primary raster when others move or go. NativeOwner is the host's window, the owner of the windows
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
        public MultiGridSelectVM()
        {
            GridsToMerge = new ObservableCollection<MergeGridItem>();
            GridsToMerge.CollectionChanged += GridsToMerge_CollectionChanged;
        }

        public ObservableCollection<MergeGridItem> GridsToMerge { get; private set; }

        /// <summary>
        /// The primary raster's index, -1 while there is none. It is read from the rows, as the view
        /// sets it after some of its moves and removals only (not after the Delete key's): a set is
        /// only notified.
        /// </summary>
        public int PrimaryGridIndex
        {
            get { return GridsToMerge.IndexOf(GridsToMerge.FirstOrDefault(g => g.IsPrimary)); }
            set { NotifyPropertyChanged(); }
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
            if (GridsToMerge.Count > 0 && !GridsToMerge.Any(g => g.IsPrimary))
            {
                GridsToMerge[0].IsPrimary = true;
            }

            NotifyPropertyChanged("PrimaryGridIndex");
            NotifyPropertyChanged("GridsToMerge");
        }
    }
}
