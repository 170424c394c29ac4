/*
 * Overlay control that dims the area it covers except for a rectangular hole over the element
 * registered with TourService under ElementId. Changing ElementId or Show invalidates the visual,
 * and OnRender draws nothing while Show is false or ElementId is null. Both rectangles come from
 * TourService in main-window coordinates and are drawn as given in the control's own coordinates.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelviNia.Model;
namespace RalbeTro.Controls.Tour
{
    public class TourBackView : Control
    {
        public static readonly DependencyProperty ElementIdProperty =
            DependencyProperty.Register("ElementId", typeof(string), typeof(TourBackView),
                new PropertyMetadata(null, OnElementIdChanged));

        private static void OnElementIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as TourBackView;
            view.InvalidateVisual();
        }

        public string ElementId
        {
            get { return (string)GetValue(ElementIdProperty); }
            set { SetValue(ElementIdProperty, value); }
        }

        public static readonly DependencyProperty ShowProperty =
            DependencyProperty.Register("Show", typeof(bool), typeof(TourBackView), new PropertyMetadata(false, OnShowChanged));

        private static void OnShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as TourBackView;
            view.InvalidateVisual();
        }

        public bool Show
        {
            get { return (bool)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }

        static TourBackView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TourBackView), new FrameworkPropertyMetadata(typeof(TourBackView)));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (!Show || ElementId == null)
            {
                return;
            }

            // TourService returns Rect.Empty when a lookup or measurement fails; an empty target
            // rectangle cuts no hole, leaving the whole area dimmed.
            var absolutePlacement = TourService.GetAbsolutePlacement(this);

            var full = new RectangleGeometry(absolutePlacement);
            var sub = new RectangleGeometry(TourService.Instance.GetElementPlacement(ElementId));

            // Exclude subtracts the target's rectangle from the full area, which leaves the hole.
            var visible = new CombinedGeometry(GeometryCombineMode.Exclude, full, sub);

            // Alpha 96 of 255, about 38% black.
            var blackBrush = new SolidColorBrush(Color.FromArgb(96, 0, 0, 0));
            drawingContext.DrawGeometry(blackBrush, null, visible);


            // A fully transparent brush, unlike a null one, still takes part in WPF hit testing,
            // so clicks inside the hole land on this control instead of passing through.
            var tourGeom = new RectangleGeometry(absolutePlacement);

            var trans = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            drawingContext.DrawGeometry(trans, null, tourGeom);
        }
    }
}
