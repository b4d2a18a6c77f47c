/*
 * Maps a point to a dial angle, measured clockwise from straight up around the center (Width/2,
 * Width/2) and scaled to the slider's range.
 */
using System;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{

    public class RoundSliderAngleCalculator : IHillShadeAngleCalculator
    {
        public int CalculateAngle(Point currentPosition, HillShadeSlider slider)
        {
            var rad = GetAngleR(currentPosition, slider.Width / 2);
            var outputAngle = (int)((slider.Maximum - slider.Minimum) * rad / (2 * Math.PI));

            // With range 0 to 360 and Width 100, the point (100,50) gives π/2 and so 90; results
            // at or above MaxAngle keep the current value.
            return outputAngle >= slider.MaxAngle ? (int)slider.Value : outputAngle;
        }

        private static double GetAngleR(Point pos, double radius)
        {
            var center = new Point(radius, radius);

            double a = center.X - pos.X;
            double b = center.Y - pos.Y;
            var c = Math.Sqrt(a * a + b * b);

            var angle = Math.Acos((center.Y - pos.Y) / c);
            // Acos only covers 0 to π from straight up, so points left of center are mirrored to
            // 2π minus that to continue clockwise.
            if (pos.X < radius)
            {
                angle = (2 * Math.PI) - angle;
            }

            // A point at the center makes c zero and the ratio NaN, which becomes 0.
            if (double.IsNaN(angle))
            {
                angle = 0;
            }

            return angle;
        }
    }
}
