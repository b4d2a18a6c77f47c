/*
 * A row of one of the raster calculator's grids (an input or a variable): what it names (RowValue)
 * under Alias in the expression. A new alias is announced as the change of PreviosAlias, while
 * Alias still holds the old one, then as the change of Alias, and the calculator is told the old
 * and new names. The grid edits a row between BeginEdit and EndEdit; CancelEdit restores it.
 */
using System;
using System.ComponentModel;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public abstract class CalculatorRow : BaseVm, IEditableObject
    {
        private readonly CalculatorViewModel _calculator;
        private string _alias;
        private Tuple<string, string> _beforeEdit;

        protected CalculatorRow(CalculatorViewModel calculator, string alias)
        {
            _calculator = calculator;
            _alias = alias;
        }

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

        /// <summary>An input's raster path, a variable's value.</summary>
        protected abstract string RowValue { get; set; }

        public void BeginEdit()
        {
            _beforeEdit = Tuple.Create(Alias, RowValue);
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
                RowValue = _beforeEdit.Item2;
                _beforeEdit = null;
            }
        }
    }
}
