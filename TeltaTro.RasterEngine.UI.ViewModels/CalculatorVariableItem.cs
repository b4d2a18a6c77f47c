/*
 * A variable of the raster calculator: a Value named Alias in the expression.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CalculatorVariableItem : CalculatorRow
    {
        private string _value;

        /// <summary>
        /// Builds a row with neither alias nor value.
        /// </summary>
        public CalculatorVariableItem(CalculatorViewModel calculator)
            : this(calculator, null, null)
        {
        }

        public CalculatorVariableItem(CalculatorViewModel calculator, string alias, string value)
            : base(calculator, alias)
        {
            // The initial value is stored directly, so constructing a row raises no change
            // notification.
            _value = value;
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

        /// <summary>
        /// Lets CalculatorRow snapshot Value in BeginEdit and restore it in CancelEdit through the
        /// notifying setter.
        /// </summary>
        protected override string RowValue
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
