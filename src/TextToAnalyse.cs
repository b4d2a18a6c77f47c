/*
 * Declares a Tag struct holding a word, a colour and its document start and end positions, and an
 * EditableTextType enum.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public struct Tag
    {
        public TextPointer StartPosition;
        public TextPointer EndPosition;
        public string Word;
        public Color TagColor;
    }

	public enum EditableTextType
	{
		Text,
		Numeric,
		Decimal
	}
}
