/*
 * Code-behind for the designer's user control that only loads its XAML; the markup supplies the
 * HourlyView that TimeSeriesReportSection captures for the report.
 */
using RalbeTro.Utils;
using BelviNia.Model.Results;
using System.Windows.Controls;

namespace RalbeTro.Controls.Reporting.SectionDesign.Common
{
    /// <summary>
    /// Interaction logic for TimeSeriesPlotDesignerView.xaml
    /// </summary>
    public partial class TimeSeriesPlotDesignerView : UserControl
    {
        public TimeSeriesPlotDesignerView()
        {
            InitializeComponent();
        }
    }
}
