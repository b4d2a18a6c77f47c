using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
	/// <summary>
	/// Interface that classes will need to implement in order to act as a class that will calculate compass bearings
	/// </summary>
	public interface IHillShadeAngleCalculator
	{
		/// <summary>
		/// Calculates the angle for the slider from the given position
		/// </summary>
		/// <param name="currentPosition">The current position</param>
		/// <param name="slider">The hillshade slider that raised the event</param>
		/// <returns>Angle, in degrees</returns>
		int CalculateAngle(Point currentPosition, HillShadeSlider slider);
	}
}
