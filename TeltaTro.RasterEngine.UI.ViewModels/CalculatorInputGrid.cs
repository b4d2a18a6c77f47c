/*
 * An input raster of the raster calculator: the raster in GridPath, named Alias in the expression.
 * RasterFieldWithGridNamesVm offers the raster with its fields; GridFieldIndex is the field chosen
 * in it. The primary input (IsPrimary) gives the output its grid. A new alias is announced as the
 * change of PreviosAlias, while Alias still holds the old one, then as the change of Alias, and
 * the calculator is told the old and new names. BrowseCommand asks for the raster through
 * RequestFileBrowser. The grid edits a row between BeginEdit and EndEdit; CancelEdit restores it.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CalculatorInputGrid : BaseVm, IEditableObject
    {
        private readonly CalculatorViewModel _calculator;
        private string _alias;
        private string _gridPath;
        private bool _isPrimary;
        private Tuple<string, string> _beforeEdit;

        public CalculatorInputGrid(CalculatorViewModel calculator)
            : this(calculator, null, null)
        {
        }

        public CalculatorInputGrid(CalculatorViewModel calculator, string alias, string gridPath)
        {
            _calculator = calculator;
            _alias = alias;
            RasterFieldWithGridNamesVm = new RasterFieldBandSelectVm();
            GridPath = gridPath;
            BrowseCommand = new RelayCommand(p => Browse());
        }

        public event EventHandler RequestFileBrowser;

        public string Alias
        {
            get { return _alias; }
            set
            {
                if (value == _alias)
                {
                    return;
                }

                var previous = _alias;
                NotifyPropertyChanged("PreviosAlias");
                _alias = value;
                NotifyPropertyChanged();
                if (_calculator != null && !string.IsNullOrEmpty(previous))
                {
                    _calculator.OnInputVarNameChanged(previous, value);
                }
            }
        }

        public string GridPath
        {
            get { return _gridPath; }
            set
            {
                _gridPath = value;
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

        public void BeginEdit()
        {
            _beforeEdit = Tuple.Create(Alias, GridPath);
        }

        public void EndEdit()
        {
            _beforeEdit = null;
        }

        public void CancelEdit()
        {
            if (_beforeEdit != null)
            {
                Alias = _beforeEdit.Item1;
                GridPath = _beforeEdit.Item2;
                _beforeEdit = null;
            }
        }

        private void Browse()
        {
            var args = new FileUIEventArgs { CurrentPath = GridPath };
            var handler = RequestFileBrowser;
            if (handler != null)
            {
                handler(this, args);
            }

            if (!args.IsCancelled && !string.IsNullOrEmpty(args.RequestedPath))
            {
                GridPath = args.RequestedPath;
            }
        }
    }
}
