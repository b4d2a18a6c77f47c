// One signature of a function, shown by the editor after the function's opening bracket.
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public class ParameterListItem
    {
        private readonly List<string> _parameters = new List<string>();

        public string MethodName { get; set; }

        public string ReturnType { get; set; }

        public string Description { get; set; }

        public char ParamatersOpeningChar { get; set; }

        public char ParamatersClosingChar { get; set; }

        public List<string> Parameters
        {
            get { return _parameters; }
        }
    }
}
