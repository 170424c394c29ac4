/*
 * Turns the charting library's candlestick series into a box plot by renaming its inputs. Four of
 * the five box-plot bindings are passed on in their change callbacks to the inherited OHLC
 * bindings: bottom whisker to Low, bottom to Close, top to Open and top whisker to High. The
 * median binding has no OHLC counterpart. It is handed instead to a BoxPlotShape, which the series
 * uses as its per-point template, and that shape draws each point from the OHLC values plus this
 * extra binding.
 */
using System.Windows;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Utils
{
    public class BoxPlotSeries : CandlestickSeries
    {
        public static readonly DependencyProperty BottomWhiskerBindingProperty = DependencyProperty.Register(
            "BottomWhiskerBinding", typeof (DataPointBinding), typeof (BoxPlotSeries), new PropertyMetadata(default(DataPointBinding), OnBottomWhiskerBindingChanged));

        public static readonly DependencyProperty BottomBindingProperty = DependencyProperty.Register(
            "BottomBinding", typeof (DataPointBinding), typeof (BoxPlotSeries), new PropertyMetadata(default(DataPointBinding), OnBottomBindingChanged));

        public static readonly DependencyProperty MiddleBindingProperty = DependencyProperty.Register(
            "MiddleBinding", typeof (DataPointBinding), typeof (BoxPlotSeries), new PropertyMetadata(default(DataPointBinding), OnMiddleBindingChanged));

        public static readonly DependencyProperty TopBindingProperty = DependencyProperty.Register(
            "TopBinding", typeof (DataPointBinding), typeof (BoxPlotSeries), new PropertyMetadata(default(DataPointBinding), OnTopBindingChanged));

        public static readonly DependencyProperty TopWhiskerBindingProperty = DependencyProperty.Register(
            "TopWhiskerBinding", typeof (DataPointBinding), typeof (BoxPlotSeries), new PropertyMetadata(default(DataPointBinding), OnTopWhiskerBindingChanged));

        /// <summary>
        /// Copies the new value, null included, into the inherited LowBinding, which is what the
        /// candlestick base reads. The copy happens only when this property changes, so setting
        /// LowBinding directly afterwards overrides it.
        /// </summary>
        private static void OnBottomWhiskerBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            sender.SetValue(OhlcSeriesBase.LowBindingProperty, args.NewValue);
        }

        /// <summary>
        /// The type converter lets XAML set this property from a string rather than a binding
        /// object; the other four binding properties carry the same converter.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof (StringToDataPointBindingConverter))]
        public DataPointBinding BottomWhiskerBinding
        {
            get { return (DataPointBinding) GetValue(BottomWhiskerBindingProperty); }
            set { SetValue(BottomWhiskerBindingProperty, value); }
        }

        /// <summary>
        /// The bottom edge of the box maps to the inherited CloseBinding.
        /// </summary>
        private static void OnBottomBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            sender.SetValue(OhlcSeriesBase.CloseBindingProperty, args.NewValue);
        }

        [System.ComponentModel.TypeConverter(typeof (StringToDataPointBindingConverter))]
        public DataPointBinding BottomBinding
        {
            get { return (DataPointBinding) GetValue(BottomBindingProperty); }
            set { SetValue(BottomBindingProperty, value); }
        }

        /// <summary>
        /// Builds a new template on every change: a factory for BoxPlotShape with its MiddleBinding
        /// preset to the new value, wrapped in a DataTemplate and set as the series' PointTemplate.
        /// This replaces any PointTemplate set earlier. Setting the middle binding to null still
        /// installs a template, but its shapes draw nothing.
        /// </summary>
        private static void OnMiddleBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var pointTemplateFactory = new FrameworkElementFactory(typeof (BoxPlotShape));
            pointTemplateFactory.SetValue(BoxPlotShape.MiddleBindingProperty, args.NewValue);
            var pointTemplate = new DataTemplate {VisualTree = pointTemplateFactory};
            sender.SetValue(PointTemplateSeries.PointTemplateProperty, pointTemplate);
        }

        [System.ComponentModel.TypeConverter(typeof (StringToDataPointBindingConverter))]
        public DataPointBinding MiddleBinding
        {
            get { return (DataPointBinding) GetValue(MiddleBindingProperty); }
            set { SetValue(MiddleBindingProperty, value); }
        }

        /// <summary>
        /// The top edge of the box maps to the inherited OpenBinding.
        /// </summary>
        private static void OnTopBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            sender.SetValue(OhlcSeriesBase.OpenBindingProperty, args.NewValue);
        }

        [System.ComponentModel.TypeConverter(typeof (StringToDataPointBindingConverter))]
        public DataPointBinding TopBinding
        {
            get { return (DataPointBinding) GetValue(TopBindingProperty); }
            set { SetValue(TopBindingProperty, value); }
        }

        /// <summary>
        /// The top whisker maps to the inherited HighBinding.
        /// </summary>
        private static void OnTopWhiskerBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            sender.SetValue(OhlcSeriesBase.HighBindingProperty, args.NewValue);
        }

        [System.ComponentModel.TypeConverter(typeof (StringToDataPointBindingConverter))]
        public DataPointBinding TopWhiskerBinding
        {
            get { return (DataPointBinding) GetValue(TopWhiskerBindingProperty); }
            set { SetValue(TopWhiskerBindingProperty, value); }
        }
    }
}
