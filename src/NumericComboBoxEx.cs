using TeltaTro.RasterEngine.UI.Controls.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Returns the numeric combo box.
    /// </summary>
    public class NumericComboBoxEx : ComboBox
    {
        /// <summary>
        /// Stores the local version of the text box enables for editing.
        /// </summary>
        private TextBox _textBox;

        /// <summary>
        /// Stores the text type(alphabet or numeric or alphanumeric).
        /// </summary>
        private EditableTextType _editableTextType;

        /// <summary>
        /// The minimum value of the combo box.
        /// </summary>
        public int? MinVal { get; set; }

        /// <summary>
        /// The maximum value of the combo box.
        /// </summary>
        public int? MaxVal { get; set; }

        /// <summary>
        /// The editable text type.
        /// </summary>
        public EditableTextType EditableTextType
        {
            get { return _editableTextType; }
            set { _editableTextType = value; }
        }

        /// <summary>
        /// Attaches the numeric behavior to the editable text box of the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _textBox = Template.FindName("PART_EditableTextBox", this) as TextBox;

            if (_textBox != null)
            {
                NumericTextBoxBehavior behavior = null;

                if (EditableTextType.Equals(EditableTextType.Numeric))
                {
                    behavior = new NumericTextBoxBehavior();
                    if (MaxVal.HasValue)
                        behavior.MaxVal = MaxVal.Value;
                    if (MinVal.HasValue)
                        behavior.MinVal = MinVal.Value;
                }

                if (behavior != null)
                    Interaction.GetBehaviors(_textBox).Add(behavior);
            }
        }
    }
}
