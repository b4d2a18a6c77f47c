/*
 * A word of the raster calculator's syntax (a function, operator, predefined expression, input or
 * variable): the Template that choosing it inserts, with the caret CursorPosFromEnd characters back
 * from its end, and Details, its description. A function has one parameter list (type, name) per
 * signature; a predefined expression names the Inputs and Variables (name, path or value) that it
 * needs.
 */
using System;
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterCalcKeyword
    {
        public RasterCalcKeyword(string name, string template, int cursorPosFromEnd, string details)
        {
            Name = name;
            Template = template;
            CursorPosFromEnd = cursorPosFromEnd;
            Details = details;
            ParameterListSet = new List<List<Tuple<string, string>>>();
            Inputs = new Dictionary<string, string>();
            Variables = new Dictionary<string, string>();
        }

        public string Name { get; private set; }

        public string Template { get; private set; }

        public int CursorPosFromEnd { get; private set; }

        public string Details { get; set; }

        /// <summary>The type of a function's result.</summary>
        public string ReturnType { get; set; }

        public List<List<Tuple<string, string>>> ParameterListSet { get; private set; }

        public bool HasParameters
        {
            get { return ParameterListSet.Count > 0; }
        }

        public Dictionary<string, string> Inputs { get; private set; }

        public Dictionary<string, string> Variables { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
