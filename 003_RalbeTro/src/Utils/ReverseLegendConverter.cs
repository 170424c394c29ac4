/*
 * Presents a chart legend's items in reverse order and can be used directly as a XAML markup
 * extension. Each converter keeps one output collection and rebuilds it whenever the source
 * collection changes. Convert always returns that same instance.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Telerik.Windows.Controls.Legend;

namespace RalbeTro.Utils
{
    public class ReverseLegendConverter: MarkupExtension, IValueConverter
    {
        private readonly LegendItemCollection _reversed = new LegendItemCollection();

        public ReverseLegendConverter()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself means each XAML use creates its own converter, and so its own
            // reversed collection.
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is LegendItemCollection))
                return null;

            var legendItems = (LegendItemCollection)value;
            Reverse(legendItems);
            legendItems.CollectionChanged += DataCollectionChanged;
            return _reversed;
        }

        private void DataCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Reverse((LegendItemCollection)sender);
        }

        private void Reverse(LegendItemCollection data)
        {
            _reversed.Clear();
            // Walks from the last index down, so A, B, C becomes C, B, A; an empty source leaves
            // the output empty.
            for (var i = data.Count - 1; i >= 0; i--) {
                _reversed.Add(data[i]);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
