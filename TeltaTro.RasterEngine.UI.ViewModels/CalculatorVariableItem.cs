/*
 * A variable of the raster calculator: a Value named Alias in the expression. A new alias is
 * announced as the change of PreviosAlias, while Alias still holds the old one, then as the change
 * of Alias, and the calculator is told the old and new names. The grid edits a row between
 * BeginEdit and EndEdit; CancelEdit restores it.
 */
using System;
using System.ComponentModel;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CalculatorVariableItem : BaseVm, IEditableObject
    {
        private readonly CalculatorViewModel _calculator;
        private string _alias;
        private string _value;
        private Tuple<string, string> _beforeEdit;

        public CalculatorVariableItem(CalculatorViewModel calculator)
            : this(calculator, null, null)
        {
        }

        public CalculatorVariableItem(CalculatorViewModel calculator, string alias, string value)
        {
            _calculator = calculator;
            _alias = alias;
            _value = value;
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

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                NotifyPropertyChanged();
            }
        }

        public void BeginEdit()
        {
            _beforeEdit = Tuple.Create(Alias, Value);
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
                Value = _beforeEdit.Item2;
                _beforeEdit = null;
            }
        }
    }
}
