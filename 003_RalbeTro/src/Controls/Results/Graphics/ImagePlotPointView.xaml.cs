/*
 * Picks a display template for one image-plot point. When Point changes to a non-null value, its
 * XPlacement and YPlacement are joined into a resource key, and the matching resource becomes
 * PointTemplate, so the template follows the point's placement. Setting Point to null keeps
 * whatever template was set before.
 */
using System.Windows;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results.Graphics
{
    public partial class ImagePlotPointView
    {
        private static readonly DependencyProperty PointProperty
            = DependencyProperty.Register("Point", typeof(ImagePlotPoint), typeof(ImagePlotPointView), new PropertyMetadata(null, OnPointChanged));
        public static readonly DependencyProperty PointTemplateProperty
            = DependencyProperty.Register("PointTemplate", typeof(DataTemplate), typeof(ImagePlotPointView), new PropertyMetadata(null));

        public ImagePlotPointView()
        {
            InitializeComponent();
        }

        public ImagePlotPoint Point
        {
            get { return (ImagePlotPoint)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        public DataTemplate PointTemplate
        {
            get { return (DataTemplate)GetValue(PointTemplateProperty); }
            set { SetValue(PointTemplateProperty, value); }
        }

        private static void OnPointChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((ImagePlotPointView) sender).OnPointChanged();
        }

        private void OnPointChanged()
        {
            var point = Point;
            if (point == null)
            {
                return;
            }

            // The two placements are joined as text with no separator between them.
            var key = $"{point.XPlacement}{point.YPlacement}";
            // FindResource throws when no resource has this key, and a resource that is not a
            // DataTemplate sets PointTemplate to null.
            PointTemplate = FindResource(key) as DataTemplate;
        }
    }
}
