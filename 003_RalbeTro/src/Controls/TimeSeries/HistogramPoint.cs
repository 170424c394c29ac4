/*
 * Holds one value together with its frequency, for histogram data.
 */
using System.Windows;

namespace RalbeTro.Controls.TimeSeries
{
    public class HistogramPoint
    {
        public decimal Frequency { get; set; }
        public decimal Value { get; set; }
    }
}
