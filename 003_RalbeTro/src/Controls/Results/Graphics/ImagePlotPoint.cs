/*
 * Describes a labelled point on an image plot, placed by a fractional step along each axis. The
 * constructor derives fixed horizontal and vertical placements from the steps, and the pixel
 * position is given later through SetPosition, which notifies bindings.
 */
using System.Windows;
using BelviNia.Model;
using BelviNia.Utils;


namespace RalbeTro.Controls.Results.Graphics
{
    public class ImagePlotPoint : ModelBase
    {

        public ImagePlotPoint(decimal xStep, decimal yStep, string label = "")
        {
            XStep = xStep;
            YStep = yStep;
            Label = label;
            // Placements are computed once here because the steps are read-only.
            XPlacement = GetXPlacement();
            YPlacement = GetYPlacement();
        }


        public decimal XStep { get; }

        public decimal YStep { get; }

        public string Label { get; }

        public double X { get; private set; }

        public double Y { get; private set; }

        public ImagePlotPointXPlacement XPlacement { get; }

        public ImagePlotPointYPlacement YPlacement { get; }


        public void SetPosition(Point position)
        {
            X = position.X;
            Y = position.Y;
            RaisePropertyChanged(nameof(X));
            RaisePropertyChanged(nameof(Y));
        }

        private ImagePlotPointXPlacement GetXPlacement()
        {
            // Example: XStep 0 gives Left, 1 gives Right, and 0.5, like any other value, gives
            // Center.
            if (XStep.AlmostEquals(0.0m, 0.0000000596046448m))
                return ImagePlotPointXPlacement.Left;

            if (XStep.AlmostEquals(1.0m, 0.0000000596046448m))
                return ImagePlotPointXPlacement.Right;

            return ImagePlotPointXPlacement.Center;
        }

        private ImagePlotPointYPlacement GetYPlacement()
        {
            // Same rule vertically: a step of 0 gives Bottom, 1 gives Top, and anything else gives
            // Middle.
            if (YStep.AlmostEquals(0.0m, 0.0000000596046448m))
                return ImagePlotPointYPlacement.Bottom;

            if (YStep.AlmostEquals(1.0m, 0.0000000596046448m))
                return ImagePlotPointYPlacement.Top;

            return ImagePlotPointYPlacement.Middle;
        }
    }
}
