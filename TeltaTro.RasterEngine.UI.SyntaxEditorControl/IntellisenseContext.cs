// What the editor hands to its context builders for one typed key, and the lists they fill.
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public class IntellisenseContext
    {
        private readonly List<AutoCompleteItem> _autoCompleteItems = new List<AutoCompleteItem>();
        private readonly List<ParameterListItem> _parameterListItems = new List<ParameterListItem>();

        /// <summary>
        /// The key that asked for intellisense, such as '(' after a function name.
        /// </summary>
        public char InteractionKeyChar { get; set; }

        /// <summary>
        /// The word just before the key.
        /// </summary>
        public string ContextualWord { get; set; }

        /// <summary>
        /// How the key came in; None for a context that no user interaction built.
        /// </summary>
        public IntellisenseInteractionMode InteractionMode { get; set; }

        public List<AutoCompleteItem> AutoCompleteItems
        {
            get { return _autoCompleteItems; }
        }

        public List<ParameterListItem> ParameterListItems
        {
            get { return _parameterListItems; }
        }
    }
}
