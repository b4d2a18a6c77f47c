/*
 * The raster calculator's syntax, shared by the calculator and its expression editor: the keyword
 * groups and the characters that stand between words (SpecialChars, beside white space). Reset
 * empties it and FromEmbededResourceFile adds what a syntax file embedded in this assembly holds:
 *   <RasterCalculatorSyntax specialChars="...">
 *     <Group name="..." category="Function|Operator|Expression|Input|Variables|Parameter|None" color="#RRGGBB">
 *       <Keyword name="..." template="..." cursor="n" returns="..." details="...">
 *         <Parameters><Parameter type="..." name="..." /></Parameters>   (one per signature)
 *         <Input name="..." value="..." /> <Variable name="..." value="..." />
 *       </Keyword>
 *     </Group>
 *   </RasterCalculatorSyntax>
 * A tag is known when a group holds it; the inputs and variables that the calculator names are
 * tags of the Input and Variables groups, added, renamed and removed with them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public static class RasterCalcSyntaxProvider
    {
        private static readonly List<RasterCalcKeywordGroup> _keywordGroups = new List<RasterCalcKeywordGroup>();
        private static readonly List<char> _specialChars = new List<char>();

        public static List<RasterCalcKeywordGroup> KeywordGroups
        {
            get { return _keywordGroups; }
        }

        public static List<char> SpecialChars
        {
            get { return _specialChars; }
        }

        public static void Reset()
        {
            _keywordGroups.Clear();
            _specialChars.Clear();
        }

        /// <summary>
        /// Adds the syntax in the named file embedded beside this class. Throws FileNotFoundException
        /// when there is no such file, and FormatException for a colour or number it cannot read.
        /// </summary>
        public static void FromEmbededResourceFile(string fileName)
        {
            using (var stream = typeof(RasterCalcSyntaxProvider).Assembly.GetManifestResourceStream(typeof(RasterCalcSyntaxProvider), fileName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("No embedded syntax file " + fileName + ".", fileName);
                }

                var root = XDocument.Load(stream).Root;
                _specialChars.AddRange(((string)root.Attribute("specialChars") ?? string.Empty).Where(c => !_specialChars.Contains(c)));
                foreach (var groupElement in root.Elements("Group"))
                {
                    var group = new RasterCalcKeywordGroup((string)groupElement.Attribute("name"))
                    {
                        Category = (RasterCalcKeywordGroup.GroupCategory)Enum.Parse(typeof(RasterCalcKeywordGroup.GroupCategory), (string)groupElement.Attribute("category") ?? "None"),
                        Argb = ParseColor((string)groupElement.Attribute("color") ?? "#000000")
                    };
                    foreach (var element in groupElement.Elements("Keyword"))
                    {
                        var keyword = new RasterCalcKeyword(
                            (string)element.Attribute("name"),
                            (string)element.Attribute("template") ?? (string)element.Attribute("name"),
                            (int?)element.Attribute("cursor") ?? 0,
                            (string)element.Attribute("details"))
                        {
                            ReturnType = (string)element.Attribute("returns")
                        };
                        foreach (var parameters in element.Elements("Parameters"))
                        {
                            keyword.ParameterListSet.Add(parameters.Elements("Parameter").Select(p => Tuple.Create((string)p.Attribute("type"), (string)p.Attribute("name"))).ToList());
                        }

                        foreach (var input in element.Elements("Input"))
                        {
                            keyword.Inputs[(string)input.Attribute("name")] = (string)input.Attribute("value") ?? string.Empty;
                        }

                        foreach (var variable in element.Elements("Variable"))
                        {
                            keyword.Variables[(string)variable.Attribute("name")] = (string)variable.Attribute("value") ?? string.Empty;
                        }

                        group.KeyWordsInGroup[keyword.Name] = keyword;
                    }

                    _keywordGroups.Add(group);
                }
            }
        }

        public static bool IsKnownTag(string tag)
        {
            return tag != null && _keywordGroups.Any(g => g.KeyWordsInGroup.ContainsKey(tag));
        }

        /// <summary>Makes an input's or variable's name a tag of the first group of its category, described by its path or value.</summary>
        public static void AddVariableTag(RasterCalcKeywordGroup.GroupCategory category, string tag, string details)
        {
            var group = _keywordGroups.FirstOrDefault(g => g.Category == category);
            if (group != null && !string.IsNullOrEmpty(tag))
            {
                group.KeyWordsInGroup[tag] = new RasterCalcKeyword(tag, tag, 0, details);
            }
        }

        /// <summary>Gives an input's or variable's tag its new name, keeping its group and details.</summary>
        public static void RenameVariableTag(string oldTag, string newTag)
        {
            foreach (var group in _keywordGroups.Where(g => oldTag != null && g.KeyWordsInGroup.ContainsKey(oldTag)
                && (g.Category == RasterCalcKeywordGroup.GroupCategory.Input || g.Category == RasterCalcKeywordGroup.GroupCategory.Variables)))
            {
                var details = group.KeyWordsInGroup[oldTag].Details;
                group.KeyWordsInGroup.Remove(oldTag);
                if (!string.IsNullOrEmpty(newTag))
                {
                    group.KeyWordsInGroup[newTag] = new RasterCalcKeyword(newTag, newTag, 0, details);
                }
            }
        }

        /// <summary>Forgets an input's or variable's name.</summary>
        public static void RemoveVariableTag(string tag)
        {
            if (tag == null)
            {
                return;
            }

            foreach (var group in _keywordGroups.Where(g => g.Category == RasterCalcKeywordGroup.GroupCategory.Input || g.Category == RasterCalcKeywordGroup.GroupCategory.Variables))
            {
                group.KeyWordsInGroup.Remove(tag);
            }
        }

        private static uint ParseColor(string color)
        {
            var argb = uint.Parse(color.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return color.TrimStart('#').Length <= 6 ? argb | 0xFF000000 : argb;
        }
    }
}
