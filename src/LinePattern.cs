using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
	/// <summary>
	/// Specifies types of patterns that can be rendered.
	/// </summary>
	public interface ILinePattern
	{
		/// <summary>
		/// returns a pen that can be used to create UI 
		/// </summary>
		Pen LinePen { get; }
		/// <summary>
		/// returns a Geometry of the line shape that supports rendering
		/// </summary>
		/// <param name="X1">X component of line from</param>
		/// <param name="Y1">Y component of line from</param>
		/// <param name="X2">X component of line to</param>
		/// <param name="Y2">Y component of line to</param>
		/// <returns></returns>
		Geometry RenderItem(double X1, double Y1, double X2, double Y2);
	}

	public enum ArrowEnds
	{
		None,
		Start,
		End,
		Both
	}
}
