/*
 * Maps a point to an angle from 0 to 90 above the horizontal around the corner (0, Width),
 * matching the slider's quarter-sector shape.
 */
using System;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class SectorSliderAngleCalculator : IHillShadeAngleCalculator
    {
        public int CalculateAngle(Point currentPosition, HillShadeSlider slider)
        {
            var radius = slider.Width;
            // The point (50, Width-50) lies at π/4 and gives 45; anything above 88 snaps to 90.
            var outputAngle = (int)Math.Round(((GetAngleR(currentPosition, radius)) * 180) / Math.PI);
            if (outputAngle > 88)
            {
                return 90;
            }

            return outputAngle < 0 ? 0 : outputAngle;
        }

        private static double GetAngleR(Point pos, double radius)
        {
            var center = new Point(0, radius);

            double a = pos.X - center.X;
            double b = center.Y - pos.Y;
            var c = Math.Sqrt(a * a + b * b);

            var angle = Math.Asin(b / c);
            // A point on the corner itself, where 0/0 is NaN, or a point below the corner gives 0.
            if (double.IsNaN(angle) || angle < 0)
            {
                angle = 0;
            }

            // Points left of the corner return 90, which CalculateAngle converts to far above 88
            // and so reports as 90.
            if (a < 0)
            {
                angle = 90;
            }

            return angle;
        }
    }
}
