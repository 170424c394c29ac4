/*
 * Shows a guided-tour tip over the window: setting CurrentStep calls Update, which writes the
 * step's message into the StepView child and then, in a queued dispatcher callback, asks
 * TourService for the target element's rectangle, measures the tip and places it on the canvas at
 * the point GetPosition computes from the step's placement.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Tour
{
    /// <summary>
    /// Interaction logic for TourView.xaml
    /// </summary>
    public partial class TourView : UserControl
    {
        public TourView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty CurrentStepProperty =
            DependencyProperty.Register("CurrentStep", typeof(TourStep), typeof(TourView), new PropertyMetadata(default(TourStep), OnCurrentStepChanged));

        /// <summary>
        /// WPF calls this only when the stored value actually changes, so setting the same step
        /// again does not reposition the tip.
        /// </summary>
        private static void OnCurrentStepChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TourView)!.Update((TourStep)e.NewValue);
        }

        public TourStep CurrentStep
        {
            get => (TourStep)GetValue(CurrentStepProperty);
            set => SetValue(CurrentStepProperty, value);
        }

        private void Update(TourStep step)
        {
            // A null step, e.g. clearing CurrentStep, leaves the previous message and position
            // unchanged.
            if (step == null)
                return;

            StepView.Focus();
            StepView.Message = step.Message;

            // Queued at Background priority, below layout and rendering, so pending layout for the
            // new message runs before the element bounds and tip size are read.
            Dispatcher.Invoke(() =>
            {
                var bounds = TourService.Instance.GetElementPlacement(step.Id);
                var screen = new Rect(new Size(ActualWidth, ActualHeight));

                // Forces the tip to re-measure now, so its ActualWidth and ActualHeight describe
                // the new message rather than the previous one.
                StepView.InvalidateMeasure();
                StepView.UpdateLayout();

                var tip = new Rect(new Size(StepView.ActualWidth, StepView.ActualHeight));
                var point = GetPosition(step.Placement, bounds, tip, screen);
                Canvas.SetLeft(StepView, point.X);
                Canvas.SetTop(StepView, point.Y);
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Returns the tip's top-left corner, leaving offset units of gap on the side facing the
        /// element. Example, Bottom with element (100, 200, 80×40) and tip 120×30: X = 100 + 40 −
        /// 60 = 80, Y = 200 + 40 + 10 = 250. The result is not kept inside screen.
        /// </summary>
        private static Point GetPosition(TourStepPlacement placement, Rect element, Rect tip, Rect screen, double offset = 10)
        {
            switch (placement)
            {
                case TourStepPlacement.TopLeft:
                    return new Point(element.X, element.Y - tip.Height - offset);
                case TourStepPlacement.Top:
                    return new Point((element.X + element.Width/2) - (tip.Width/2), element.Y - tip.Height - offset);
                case TourStepPlacement.TopRight:
                    return new Point(element.X + element.Width - tip.Width, element.Y - tip.Height - offset);
                case TourStepPlacement.BottomLeft:
                    return new Point(element.X, element.Y + element.Height + offset);
                case TourStepPlacement.Bottom:
                    return new Point((element.X + element.Width/2) - (tip.Width/2), element.Y + element.Height + offset);
                case TourStepPlacement.BottomRight:
                    return new Point(element.X + element.Width - tip.Width, element.Y + element.Height + offset);
                case TourStepPlacement.LeftTop:
                    return new Point(element.X - tip.Width - offset, element.Y);
                case TourStepPlacement.Left:
                    return new Point(element.X - tip.Width - offset, (element.Y + element.Height / 2) - (tip.Height/2));
                case TourStepPlacement.LeftBottom:
                    return new Point(element.X - tip.Width - offset, element.Y + element.Height - tip.Height);
                case TourStepPlacement.RightTop:
                    return new Point(element.X + element.Width + offset, element.Y);
                case TourStepPlacement.Right:
                    return new Point(element.X + element.Width + offset, (element.Y + element.Height / 2) - (tip.Height/2));
                case TourStepPlacement.RightBottom:
                    return new Point(element.X + element.Width + offset, element.Y + element.Height - tip.Height);
                // The only case that uses screen: a view of 800×600 with a tip of 120×30 gives
                // (340, 285), centring the tip.
                case TourStepPlacement.Screen:
                default:
                    return new Point((screen.Width/2) - (tip.Width/2), (screen.Height / 2) - (tip.Height / 2));
            }
        }
    }
}
