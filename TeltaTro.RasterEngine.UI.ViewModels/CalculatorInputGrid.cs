/*
 * An input raster of the raster calculator: the raster in GridPath, named Alias in the expression.
 * RasterFieldWithGridNamesVm offers the raster with its fields; GridFieldIndex is the field chosen
 * in it. The primary input (IsPrimary) gives the output its grid. BrowseCommand asks for the raster
 * through RequestFileBrowser.
 */
using System;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CalculatorInputGrid : CalculatorRow
    {
        private string _gridPath;
        private bool _isPrimary;

        /// <summary>
        /// Builds a row with no alias and no path, so its raster list starts empty.
        /// </summary>
        public CalculatorInputGrid(CalculatorViewModel calculator)
            : this(calculator, null, null)
        {
        }

        public CalculatorInputGrid(CalculatorViewModel calculator, string alias, string gridPath)
            : base(calculator, alias)
        {
            // The selector must exist before GridPath is set, because the setter fills its raster
            // list.
            RasterFieldWithGridNamesVm = new RasterFieldBandSelectVm();
            GridPath = gridPath;
            BrowseCommand = new RelayCommand(p => Browse());
        }

        public event EventHandler RequestFileBrowser;

        public string GridPath
        {
            get { return _gridPath; }
            set
            {
                _gridPath = value;
                // A null or empty path leaves the list empty and the selection null. Any other
                // path makes a new RasterViewModel the list's only entry, and that entry is
                // selected.
                var raster = string.IsNullOrEmpty(value) ? null : new RasterViewModel(value);
                RasterFieldWithGridNamesVm.RasterList.Clear();
                if (raster != null)
                {
                    RasterFieldWithGridNamesVm.RasterList.Add(raster);
                }

                RasterFieldWithGridNamesVm.SelectedRaster = raster;
                NotifyPropertyChanged();
            }
        }

        public RasterFieldBandSelectVm RasterFieldWithGridNamesVm { get; private set; }

        public int GridFieldIndex
        {
            // With no raster selected, the index is 0.
            get { return RasterFieldWithGridNamesVm.SelectedRaster == null ? 0 : RasterFieldWithGridNamesVm.SelectedRaster.FieldIndex; }
        }

        public bool IsPrimary
        {
            get { return _isPrimary; }
            set
            {
                _isPrimary = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand BrowseCommand { get; private set; }

        /// <summary>
        /// Lets CalculatorRow snapshot and restore the path around an edit. CancelEdit goes through
        /// GridPath, so the raster list is rebuilt as well.
        /// </summary>
        protected override string RowValue
        {
            get { return GridPath; }
            set { GridPath = value; }
        }

        private void Browse()
        {
            // The handler receives the current path and fills RequestedPath or IsCancelled in this
            // same args object.
            var args = new FileUIEventArgs { CurrentPath = GridPath };
            var handler = RequestFileBrowser;
            if (handler != null)
            {
                handler(this, args);
            }

            // GridPath changes only when the answer is not cancelled and the path is non-empty;
            // otherwise the row keeps its path.
            if (!args.IsCancelled && !string.IsNullOrEmpty(args.RequestedPath))
            {
                GridPath = args.RequestedPath;
            }
        }
    }
}
