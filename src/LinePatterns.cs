/*
 * Factory that maps a pattern style, given as an enum value or as its name, to a line pattern
 * ready to draw. Each styled case builds the matching StyleN class with the caller's brush and
 * thickness, so its pen is set up and frozen during construction. None, and any value without a
 * case, yields a NullLine, which draws nothing. The name overload only parses and then delegates,
 * so both entry points share one mapping.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Contains static helpers for access to line patterns
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveDefaultConstructors")]
    public static class LinePatterns
    {
        /// <summary>
        /// Enum.Parse is case-sensitive here and throws for null or for a name that is not a
        /// PatternStyle member; it also accepts numeric strings, so a number with no named member
        /// gets past parsing and lands in the default case.
        /// </summary>
        public static ILinePattern FromPatternName(string name, Brush strokeBrush, double strokeThickness)
        {
            return FromPatternStyle((PatternStyle)System.Enum.Parse(typeof(PatternStyle), name), strokeBrush, strokeThickness);
        }

        /// <summary>
        /// Each call returns a new instance, so no pattern object is cached or shared between
        /// callers.
        /// </summary>
        public static ILinePattern FromPatternStyle(PatternStyle style, Brush strokeBrush, double strokeThickness)
        {
            // Brush and thickness pass through unchecked; the StyleN constructors set them on
            // their own pen before freezing it.
            switch (style)
            {
                case PatternStyle.Style1:
                return new Style1(strokeBrush, strokeThickness);
                case PatternStyle.Style2:
                return new Style2(strokeBrush, strokeThickness);
                case PatternStyle.Style3:
                return new Style3(strokeBrush, strokeThickness);
                case PatternStyle.Style4:
                return new Style4(strokeBrush, strokeThickness);
                case PatternStyle.Style5:
                return new Style5(strokeBrush, strokeThickness);
                case PatternStyle.Style6:
                return new Style6(strokeBrush, strokeThickness);
                case PatternStyle.Style7:
                return new Style7(strokeBrush, strokeThickness);
                case PatternStyle.Style8:
                return new Style8(strokeBrush, strokeThickness);
                case PatternStyle.Style9:
                return new Style9(strokeBrush, strokeThickness);
                case PatternStyle.Style10:
                return new Style10(strokeBrush, strokeThickness);
                case PatternStyle.Style11:
                return new Style11(strokeBrush, strokeThickness);
                case PatternStyle.Style12:
                return new Style12(strokeBrush, strokeThickness);
                case PatternStyle.Style13:
                return new Style13(strokeBrush, strokeThickness);
                case PatternStyle.Style14:
                return new Style14(strokeBrush, strokeThickness);
                case PatternStyle.Style15:
                return new Style15(strokeBrush, strokeThickness);
                case PatternStyle.Style16:
                return new Style16(strokeBrush, strokeThickness);
                case PatternStyle.Style17:
                return new Style17(strokeBrush, strokeThickness);
                case PatternStyle.Style18:
                return new Style18(strokeBrush, strokeThickness);
                case PatternStyle.Style19:
                return new Style19(strokeBrush, strokeThickness);
                case PatternStyle.Style20:
                return new Style20(strokeBrush, strokeThickness);
                case PatternStyle.Style21:
                return new Style21(strokeBrush, strokeThickness);
                case PatternStyle.Style22:
                return new Style22(strokeBrush, strokeThickness);
                case PatternStyle.Style23:
                return new Style23(strokeBrush, strokeThickness);
                case PatternStyle.Style24:
                return new Style24(strokeBrush, strokeThickness);
                case PatternStyle.Style25:
                return new Style25(strokeBrush, strokeThickness);
                case PatternStyle.Style26:
                return new Style26(strokeBrush, strokeThickness);
                case PatternStyle.Style27:
                return new Style27(strokeBrush, strokeThickness);
                case PatternStyle.Style28:
                return new Style28(strokeBrush, strokeThickness);
                case PatternStyle.Style29:
                return new Style29(strokeBrush, strokeThickness);
                case PatternStyle.Style30:
                return new Style30(strokeBrush, strokeThickness);
                case PatternStyle.Style31:
                return new Style31(strokeBrush, strokeThickness);
                // None and the default both give a NullLine, which ignores the brush and thickness
                // and returns no geometry.
                case PatternStyle.None:
                return new NullLine();
                // Reached by an enum value outside the named members, such as a cast integer; that
                // input does not throw here.
                default:
                return new NullLine();
            }
        }
    }
}
