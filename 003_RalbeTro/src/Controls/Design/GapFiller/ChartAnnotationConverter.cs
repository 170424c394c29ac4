/*
 * Turns a list of gaps into chart plot-band annotations, one per gap, each spanning the gap's
 * Begin to End on the axis passed as the converter parameter. Any other value gives null rather
 * than an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Telerik.Windows.Controls.ChartView;
using System.Windows.Data;

namespace RalbeTro.Controls.Design.GapFiller
{
    class ChartAnnotationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is IList<GapFillerViewModel.Gap> gaps))
            {
                return null;
            }
            // A parameter that is not a CartesianAxis leaves Axis null on every annotation.
            var axis = parameter as CartesianAxis;
            var result = new List<CartesianChartAnnotation>();
            foreach (var gap in gaps)
            {
                // Stroke and fill share the gap's brush, and the 0.4 opacity keeps the plotted
                // data visible through the band.
                var annotation = new CartesianPlotBandAnnotation
                {
                    From = gap.Begin,
                    To = gap.End,
                    Axis = axis,
                    StrokeThickness = 1,
                    Stroke = gap.GapBrush,
                    Fill = gap.GapBrush,
                    Opacity = 0.4
                };
                result.Add(annotation);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
