/*
 * The base of this library's validation rules: a rule also checks the value that the binding
 * first shows, so an invalid starting value is marked before the user edits it.
 */
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public abstract class ValidationRulesBase : ValidationRule
    {
        protected ValidationRulesBase()
        {
            ValidatesOnTargetUpdated = true;
        }
    }
}
