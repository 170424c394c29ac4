/*
 * Custom-drawn WPF control that paints a translucent rectangle with a triangular pointer on one
 * edge, a callout whose pointer position follows Placement. OnRender sets pixel guidelines, builds
 * the body rectangle, builds an upward tip triangle, rotates it to the side given by GetTipSide,
 * translates it to an anchor on that edge, and unions it with the body. Screen placement skips the
 * tip and draws only the rectangle. Placement is registered with AffectsRender, so changing it
 * redraws the control.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalbeTro.Controls.Tour
{
    public class CalloutBorder : Control
    {
        /// <summary>
        /// Defaults to Top, which puts the tip on the bottom edge, centred horizontally.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register("Placement", typeof(TourStepPlacement), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(TourStepPlacement.Top, FrameworkPropertyMetadataOptions.AffectsRender));

        static CalloutBorder()
        {
            // Points the default style lookup at this type, so a theme style keyed by
            // CalloutBorder supplies its look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CalloutBorder), new FrameworkPropertyMetadata(typeof(CalloutBorder)));
        }

        public CalloutBorder()
        {
            // Fill is black at alpha 76 of 255, about 30% opacity; the border pen is opaque black,
            // 1 unit wide.
            BackgroundBrush = new SolidColorBrush(Color.FromArgb(76, 0, 0, 0));
            CalloutBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            BorderPen = new Pen(CalloutBrush, 1.0);
        }

        private Brush BackgroundBrush { get; }
        private Brush CalloutBrush { get; }
        private Pen BorderPen { get; }

        public TourStepPlacement Placement
        {
            get { return (TourStepPlacement)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Guidelines on the control's edges let WPF snap drawing to device pixels, keeping the
            // 1-unit border crisp.
            drawingContext.PushGuidelineSet(
                new GuidelineSet(
                    new[] { 0.0, ActualWidth },
                    new[] { 0.0, ActualHeight }));

            var tipSide = GetTipSide(Placement);

            // Starting at 0.5 centres the 1-unit stroke on pixel boundaries; with width
            // ActualWidth - 0.5 and height ActualHeight - 0.5 the rectangle still ends exactly at
            // ActualWidth and ActualHeight.
            var baseGeometry = new RectangleGeometry(new Rect(0.5, 0.5, ActualWidth - 0.5, ActualHeight - 0.5));

            var tipGeometry = CreateTip(tipSide);
            var transform = GetTipTransform(Placement);

            // The group's transform is applied after the tip's own rotation, so the tip is rotated
            // about its origin first and then moved to the anchor.
            var combinedTipGeometry = new GeometryGroup { Transform = transform };
            combinedTipGeometry.Children.Add(tipGeometry);

            Geometry geometry;
            if (Placement == TourStepPlacement.Screen)
            {
                geometry = baseGeometry;
            }
            else
            {
                // CombinedGeometry defaults to Union, so body and tip become one outline and the
                // pen does not stroke across the tip's base.
                geometry = new CombinedGeometry(baseGeometry, combinedTipGeometry);
            }

            drawingContext.DrawGeometry(BackgroundBrush, BorderPen, geometry);
        }

        /// <summary>
        /// Maps a placement to the edge opposite it: Top placements get a bottom tip, Left
        /// placements a right tip, and so on. Screen and unknown values fall through to Top, though
        /// Screen draws no tip.
        /// </summary>
        private static TipSide GetTipSide(TourStepPlacement placement)
        {
            switch (placement)
            {
                case TourStepPlacement.TopLeft:
                case TourStepPlacement.Top:
                case TourStepPlacement.TopRight:
                    return TipSide.Bottom;
                case TourStepPlacement.BottomLeft:
                case TourStepPlacement.Bottom:
                case TourStepPlacement.BottomRight:
                    return TipSide.Top;
                case TourStepPlacement.LeftTop:
                case TourStepPlacement.Left:
                case TourStepPlacement.LeftBottom:
                    return TipSide.Right;
                case TourStepPlacement.RightTop:
                case TourStepPlacement.Right:
                case TourStepPlacement.RightBottom:
                    return TipSide.Left;
                case TourStepPlacement.Screen:
                default:
                    return TipSide.Top;
            }
        }

        /// <summary>
        /// Returns the anchor point on the tip's edge. Corner placements use a fixed inset, 40.5
        /// from the left or right on horizontal edges and 22.5 from the top or bottom on vertical
        /// ones; centred placements use half the width or height. E.g. TopRight on a 300 by 100
        /// control gives (259.5, 100), on the bottom edge 40.5 from the right.
        /// </summary>
        private Transform GetTipTransform(TourStepPlacement placement)
        {
            switch (placement)
            {
                case TourStepPlacement.TopLeft:
                    return new TranslateTransform(40.5, ActualHeight);
                case TourStepPlacement.Top:
                    return new TranslateTransform(ActualWidth / 2.0, ActualHeight);
                case TourStepPlacement.TopRight:
                    return new TranslateTransform(ActualWidth - 40.5, ActualHeight);

                case TourStepPlacement.BottomLeft:
                    return new TranslateTransform(40.5, 0);
                case TourStepPlacement.Bottom:
                    return new TranslateTransform(ActualWidth / 2.0, 0);
                case TourStepPlacement.BottomRight:
                    return new TranslateTransform(ActualWidth - 40.5, 0);

                case TourStepPlacement.LeftTop:
                    return new TranslateTransform(ActualWidth, 22.5);
                case TourStepPlacement.Left:
                    return new TranslateTransform(ActualWidth, ActualHeight / 2.0);
                case TourStepPlacement.LeftBottom:
                    return new TranslateTransform(ActualWidth, ActualHeight - 22.5);

                case TourStepPlacement.RightTop:
                    return new TranslateTransform(0, 22.5);
                case TourStepPlacement.Right:
                    return new TranslateTransform(0, ActualHeight / 2.0);
                case TourStepPlacement.RightBottom:
                    return new TranslateTransform(0, ActualHeight - 22.5);

                case TourStepPlacement.Screen:
                default:
                    return Transform.Identity;
            }
        }

        /// <summary>
        /// Builds a triangle 27 wide and 15 high with its apex at (0.5, -15) and its base on y =
        /// 1.5, so before rotation the base sits 1.5 below the origin, inside the body when
        /// anchored on the top edge.
        /// </summary>
        private static Geometry CreateTip(TipSide side)
        {
            const double width = 27;
            const double height = 15;

            var points = new[] { new Point(0.5, -height), new Point(-width / 2 + 0.5, 1.5), new Point(width / 2 + 0.5, 1.5) };
            var tipFigure = new PathFigure(points[0], points.Skip(1).Select(p => new LineSegment(p, true)), true);
            var tipGeometry = new PathGeometry();
            tipGeometry.Figures.Add(tipFigure);

            // Rotation is about the origin, so the base stays at the anchor: 180 turns the apex
            // down for the bottom edge, -90 points it left, 90 points it right, and Top needs
            // none.
            switch (side)
            {
                case TipSide.Bottom:
                    tipGeometry.Transform = new RotateTransform(180);
                    break;
                case TipSide.Left:
                    tipGeometry.Transform = new RotateTransform(-90);
                    break;
                case TipSide.Right:
                    tipGeometry.Transform = new RotateTransform(90);
                    break;
            }

            return tipGeometry;
        }

        private enum TipSide
        {
            Top,
            Bottom,
            Left,
            Right
        }
    }
}
