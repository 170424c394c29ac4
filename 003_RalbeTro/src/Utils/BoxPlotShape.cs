/*
 * Draws one box-and-whisker glyph that fills its own bounds, for use as a chart point template. It
 * reads low, box bottom, box top and high from the OhlcDataPoint in its DataContext, and it gets
 * the median by evaluating MiddleBinding against that point's data item. It then scales the range
 * from high to low onto its height. Replacing MiddleBinding, or a property change raised by the
 * current binding object, triggers a redraw.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Utils
{
    public class BoxPlotShape : Control
    {
        public static readonly DependencyProperty MiddleBindingProperty = DependencyProperty.Register(
            "MiddleBinding", typeof (DataPointBinding), typeof (BoxPlotShape), new PropertyMetadata(default(DataPointBinding), OnMiddleBindingChanged));

        /// <summary>
        /// Moves the change listener from the old binding to the new one, so that only the current
        /// binding can trigger redraws. The weak event manager keeps the binding from holding this
        /// shape alive.
        /// </summary>
        private static void OnMiddleBindingChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var sender = (BoxPlotShape) dependencyObject;
            //remove the event handler from the old object
            if (args.OldValue is DataPointBinding)
            {
                PropertyChangedEventManager.RemoveHandler((DataPointBinding) args.OldValue, sender.OnMiddleValueChanged, string.Empty);
            }

            if (args.NewValue is DataPointBinding)
            {
                PropertyChangedEventManager.AddHandler((DataPointBinding) args.NewValue, sender.OnMiddleValueChanged, string.Empty);
            }
            sender.InvalidateVisual();
        }

        private void OnMiddleValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            InvalidateVisual();
        }

        public DataPointBinding MiddleBinding
        {
            get { return (DataPointBinding) GetValue(MiddleBindingProperty); }
            set { SetValue(MiddleBindingProperty, value); }
        }

        /// <summary>
        /// The fill uses the stroke's colour at low opacity. Both are frozen in the constructor, so
        /// they can't be changed afterwards.
        /// </summary>
        private readonly Brush Fill = new SolidColorBrush(Color.FromArgb(37,51,148,199));
        private readonly Pen Stroke = new Pen(new SolidColorBrush(Color.FromArgb(255,51,148,199)), 1);

        public BoxPlotShape()
        {
            Fill.Freeze();
            Stroke.Freeze();
            SnapsToDevicePixels = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            var point = DataContext as OhlcDataPoint;

            // Nothing is drawn until both the data point and the median binding are present.
            if (point == null || MiddleBinding == null)
            {
                return;
            }

            double low = point.Low;
            double bottom = point.Close;
            double middle = Convert.ToDouble(MiddleBinding.GetValue(point.DataItem));
            double top = point.Open;
            double high = point.High;

            // Gives pixels per data unit. A range under 0.001 gives a scale of 0, which avoids
            // dividing by zero and collapses every line onto the top edge. Example: height 100,
            // low 0 and high 50 give a scale of 2.
            double scale = Math.Abs(high - low) < 0.001 ? 0 : ActualHeight / (high - low);

            // Each y is the scaled distance below high, so the high value lands at 0 (the top
            // edge) and the low value at the full height. Continuing the example, a median of 20
            // gives (50 - 20) * 2 = 60, which snaps to 60.5.
            double yHigh = Snap((high - low) * scale, false);
            double yBottom = Snap((high - bottom) * scale, false);
            double yMiddle = Snap((high - middle) * scale, true);
            double yTop = Snap((high - top) * scale, true);
            double yLow = Snap((high - high) * scale, true);

            double xLeft = Snap(0, true);
            double xRight = Snap(ActualWidth, false);
            double xMiddle = Snap((xRight - xLeft) / 2, true);

            // The box starts at the row of the top value and spans the gap down to the row of the
            // bottom value. The three horizontal lines mark both ends of the range and the median.
            drawingContext.DrawRectangle(Fill, Stroke, new Rect(xLeft, yTop, xRight - xLeft, Math.Abs(yTop - yBottom)));
            drawingContext.DrawLine(Stroke, new Point(xLeft, yHigh), new Point(xRight, yHigh));
            drawingContext.DrawLine(Stroke, new Point(xLeft, yMiddle), new Point(xRight, yMiddle));
            drawingContext.DrawLine(Stroke, new Point(xLeft, yLow), new Point(xRight, yLow));
            // The whiskers run along the centre column: one from the bottom edge of the shape to
            // the box-bottom row, and one from the top edge to the box-top row.
            drawingContext.DrawLine(Stroke, new Point(xMiddle, yHigh), new Point(xMiddle, yBottom));
            drawingContext.DrawLine(Stroke, new Point(xMiddle, yLow), new Point(xMiddle, yTop));
        }

        /// <summary>
        /// Rounds to a whole pixel and then shifts half a pixel inward, so a one-pixel stroke
        /// covers exactly one pixel row. Snap(0, true) is 0.5 and Snap(100, false) is 99.5.
        /// </summary>
        private static double Snap(double value, bool left)
        {
            return Math.Round(value) + (left ? 0.5 : -0.5);
        }
    }
}
