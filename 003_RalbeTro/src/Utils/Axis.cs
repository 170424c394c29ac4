using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace RalbeTro.Utils
{
    /// <summary>
    ///     A Tick is a Value on a Number Line with an associated Label. It is generally
    ///     used to produce Tick marks on an Axis display.
    /// </summary>
    public class Tick
    {
        /// <summary>
        ///     The Position of this Tick on the Number Line. This is a value in the range [0, 1], with 0
        ///     representing the Minimum of the Number Line and 1 representing the Maximum of the Number Line.
        /// </summary>
        public double T { get; set; }

        /// <summary>
        ///     The Value at this Tick. Ranges between the Minimum and Maximum values of the Number Line.
        /// </summary>
        public decimal Value { get; set; }

        /// <summary>
        ///     The Text label at this Tick.
        /// </summary>
        public string Label { get; set; }
    }

    /// <summary>
    ///     Base classs for Axis' providing common functionality. This isn't really a lot of code, but
    ///     it's good to factor out as if the Axis' should diverge functionally.
    /// </summary>
    [ContentProperty("Ticks")]
    public abstract class BaseAxis : Control
    {
        /// <summary>
        /// The default List instance is shared by every axis that never sets Ticks. Assign a new
        /// list rather than adding to the default.
        /// </summary>
        public static readonly DependencyProperty TicksProperty = DependencyProperty.Register("Ticks",
            typeof(IList<Tick>),
            typeof(BaseAxis),
            new PropertyMetadata(new List<Tick>(), OnDependencyPropertyChanged));

        /// <summary>
        /// Set while an update is queued. This collapses several property changes into a single
        /// Update call.
        /// </summary>
        private bool _invalidProperties;

        protected readonly Brush LineBrush;
        protected readonly Pen LinePen;

        protected readonly Color LineColor = Colors.Black;
        protected const double LineThickness = 1;
        protected const double TickLength = 5;
        protected const double TickLabelGap = 1;
        protected const double LabelSize = 9;

        protected BaseAxis()
        {
            LineBrush = new SolidColorBrush(LineColor);
            LineBrush.Freeze();

            LinePen = new Pen(LineBrush, LineThickness);
            LinePen.Freeze();

            SnapsToDevicePixels = true;
        }

        public IList<Tick> Ticks
        {
            get { return (IList<Tick>) GetValue(TicksProperty); }
            set { SetValue(TicksProperty, value); }
        }

        private static void OnDependencyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((BaseAxis) sender).InvalidateProperties();
        }

        /// <summary>
        /// Defers the redraw to background priority, so a burst of changes causes one repaint.
        /// </summary>
        private void InvalidateProperties()
        {
            if (_invalidProperties) return;
            _invalidProperties = true;
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(CommitProperties));
        }

        private void CommitProperties()
        {
            // Guards against running twice if two queued callbacks arrive after a single flag
            // reset.
            if (!_invalidProperties) return;
            _invalidProperties = false;
            Update();
        }

        protected virtual void Update()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Moves a coordinate onto a half pixel so that 1-pixel lines render crisp. For example, 10
        /// becomes 10.5 with left set, or 9.5 without it.
        /// </summary>
        protected static double Snap(double value, bool left)
        {
            return Math.Round(value) + (left ? 0.5 : -0.5);
        }
    }

    /// <summary>
    ///     A Vertical Axis that is decorated with tick marks and associated labels.
    /// </summary>
    public class VerticalAxis : BaseAxis
    {
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction",
            typeof(VerticalAxisDirection),
            typeof(VerticalAxis),
            new PropertyMetadata(VerticalAxisDirection.Upward, DirectionPropertyChanged));

        public VerticalAxisDirection Direction
        {
            get { return (VerticalAxisDirection) GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        private static void DirectionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as BaseAxis).InvalidateVisual();
        }

        /// <summary>
        ///     Overrides the OnRender method, drawing the VerticalAxis with any Ticks defined.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            IList<Tick> ticks = Ticks;
            if (ticks == null || ticks.Count == 0) return;

            double w = ActualWidth;
            double h = ActualHeight;

            // The axis line runs down the right edge, and ticks extend leftward from it.
            drawingContext.DrawLine(LinePen, new Point(Snap(w, true), Snap(0, true)),
                new Point(Snap(w, true), Snap(h, false)));

            bool upward = Direction == VerticalAxisDirection.Upward;
            double ppd = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            ticks.ForEach(tick =>
            {
                // T is a fraction between 0 and 1 of the height. Screen y grows downward, so
                // Upward flips it: T = 0.25 on a height of 200 gives y = 150.
                double y = h*tick.T;
                if (upward) y = h - y;
                y = Snap(y, true);
                drawingContext.DrawLine(LinePen,
                    new Point(Snap(w, true), y),
                    new Point(Snap(w, true) - TickLength, y));
                var fText = new FormattedText(tick.Label, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Verdana"),
                    LabelSize, LineBrush, ppd);
                // Centres the label vertically on the tick and right-aligns it just left of the
                // tick mark.
                double yLabel = y - fText.Height/2;
                double xLabel = w - TickLength - fText.Width - TickLabelGap;

                drawingContext.DrawText(fText, new Point(xLabel, yLabel));
            });
        }
    }

    /// <summary>
    ///     A Horizontal Axis that is decorated with tick marks and associated labels.
    /// </summary>
    public class HorizontalAxis : BaseAxis
    {
        // Using a DependencyProperty as the backing store for Direction.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof(HorizontalAxisDirection), typeof(HorizontalAxis),
                new PropertyMetadata(HorizontalAxisDirection.LeftToRight, DirectionPropertyChanged));

        public HorizontalAxisDirection Direction
        {
            get { return (HorizontalAxisDirection) GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        private static void DirectionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as BaseAxis).InvalidateVisual();
        }

        /// <summary>
        ///     Overrides the OnRender method, drawing the HorizontalAxis with any Ticks defined.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            IList<Tick> ticks = Ticks;
            if (ticks == null || ticks.Count == 0) return;

            double w = ActualWidth, h = ActualHeight;

            // The axis line runs along the top edge, and ticks hang down from it.
            drawingContext.DrawLine(LinePen, new Point(Snap(0, true), Snap(0, true)),
                new Point(Snap(w, false), Snap(0, true)));

            bool rtl = Direction == HorizontalAxisDirection.RightToLeft;
            double ppd = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            ticks.ForEach(tick =>
            {
                // T is a fraction of the width. RightToLeft mirrors it, so T = 0.25 on a width of
                // 400 gives x = 300.
                double x = w*tick.T;
                if (rtl) x = w - x;
                x = Snap(x, true);
                drawingContext.DrawLine(LinePen,
                    new Point(x, Snap(0, true)),
                    new Point(x, Snap(TickLength, false)));
                var fText = new FormattedText(tick.Label, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Verdana"),
                    LabelSize, LineBrush, ppd);
                double yLabel = TickLength + TickLabelGap;
                // Centres the label horizontally under the tick, below the tick mark and the gap.
                double xLabel = x - fText.Width/2;

                drawingContext.DrawText(fText, new Point(xLabel, yLabel));
            });
        }
    }
}
