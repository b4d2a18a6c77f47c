/*
 * The words of one kind in the raster calculator's syntax (Category), by name, and the colour that
 * the expression editor draws them in. The colour is kept as its ARGB value.
 */
using System.Collections.Generic;
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterCalcKeywordGroup
    {
        private uint _argb = 0xFF000000;

        public RasterCalcKeywordGroup(string name)
        {
            Name = name;
            KeyWordsInGroup = new Dictionary<string, RasterCalcKeyword>();
        }

        public enum GroupCategory
        {
            /// <summary>Words that the editor colours and does not offer.</summary>
            None,
            Function,
            Operator,
            Expression,
            Input,
            Variables,
            /// <summary>Words that a function's parameters take, offered only with the function.</summary>
            Parameter
        }

        public string Name { get; private set; }

        public GroupCategory Category { get; set; }

        public Color Color
        {
            get { return ArgbColor.ToColor(_argb); }
            set { _argb = ArgbColor.ToArgb(value); }
        }

        /// <summary>The colour as ARGB, as the syntax file gives it (#RRGGBB or #AARRGGBB).</summary>
        internal uint Argb
        {
            get { return _argb; }
            set { _argb = value; }
        }

        public Dictionary<string, RasterCalcKeyword> KeyWordsInGroup { get; private set; }
    }
}
