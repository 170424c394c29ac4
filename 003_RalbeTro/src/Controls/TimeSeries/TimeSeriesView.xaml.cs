using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Interaction logic for TimeSeriesView.xaml
    /// </summary>
    public partial class TimeSeriesView
    {
        // width of histograms, not bound to the view model because would create unnecessary chatter between the UI and view model
        // instead, it will be computed in the code behind
        private static readonly DependencyProperty PlanesProperty = DependencyProperty.Register("HistogramColumnWidth", typeof(double), typeof(TimeSeriesView), new FrameworkPropertyMetadata(5.0));
        public double HistogramColumnWidth
        {
            get { return (double)GetValue(PlanesProperty); }
            set { SetValue(PlanesProperty, value); }
        }

        public TimeSeriesView()
        {
            InitializeComponent();
            HistogramSetup();
        }

        private void HistogramSetup()
        {
            // The width is recomputed whenever the plot resizes or the axis range changes, because
            // any of these changes how much room each column has.
            this.HistogramPlot.SizeChanged += (object sender, SizeChangedEventArgs args) => { UpdateHistogramColumnWidth(); };
            DependencyPropertyDescriptor.FromProperty(NumericalAxis.MinimumProperty, typeof(LinearAxis)).AddValueChanged(this.HistogramPlot.HorizontalAxis, (object sender, EventArgs args) => { UpdateHistogramColumnWidth(); });
            DependencyPropertyDescriptor.FromProperty(NumericalAxis.MaximumProperty, typeof(LinearAxis)).AddValueChanged(this.HistogramPlot.HorizontalAxis, (object sender, EventArgs args) => { UpdateHistogramColumnWidth(); });
        }

        private void UpdateHistogramColumnWidth()
        {
            // compute the width of the column, such that no column overlaps another column, and no space remains between columns when there is enough room to display columns adjacent
            List<double> xvalues = ((ScatterPointSeries) (this.HistogramPlot.Series[0])).DataPoints.Cast<Telerik.Charting.ScatterDataPoint>().Select(x => x.XValue).ToList();
            if(xvalues.Count == 0) return; // no data

            NumericalAxis xAxis = (NumericalAxis) this.HistogramPlot.HorizontalAxis;
            // An axis with no set limit reports infinity, so the data extreme is used in its
            // place.
            double min = double.IsNegativeInfinity(xAxis.Minimum) ? xvalues.Min() : xAxis.Minimum;
            double max = double.IsPositiveInfinity(xAxis.Maximum) ? xvalues.Max() : xAxis.Maximum;
            // Only points inside [min, max) are counted, so a point lying exactly on the maximum
            // is left out.
            int count = xvalues.Count(x => x >= min && x < max);
            if(count == 0) return; // no visible data

            double availableSpace = this.HistogramPlot.PlotAreaClip.Width;
            // Example: 600 pixels with 30 visible points gives columns 20 wide. A count of 0 would make
            // this division produce infinity, so it is excluded above.
            this.HistogramColumnWidth = availableSpace / count;
        }
    }
}
