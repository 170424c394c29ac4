/*
 * Code-behind for a chart view whose trackball shows a single header for the time step under the
 * cursor, in place of per-series labels.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Controls.Design.GapFiller
{
    /// <summary>
    /// Interaction logic for GapFillerView.xaml
    /// </summary>
    public partial class GapFillerView : UserControl
    {
        public GapFillerView()
        {
            InitializeComponent();
        }

        private void ChartTrackBallBehavior_OnTrackInfoUpdated(object sender, TrackBallInfoEventArgs e)
        {
            // Do this check, in order to avoid exceptions when no data is displayed
            if (e.Context.DataPointInfos.Count == 0)
            {
                return;
            }

            // Blanking every point's content leaves the header as the only tooltip text.
            foreach (DataPointInfo info in e.Context.DataPointInfos)
            {
                info.DisplayContent = "";
            }

            // Only the first data point is read, and a null original or current value is shown as
            // the word gap.
            var timeStep = e.Context.DataPointInfos[0].DataPoint.DataItem as GapFillerViewModel.TimeStep;
            var originalValue = (timeStep.OriginalValue == null) ? "gap" : timeStep.OriginalValue.ToString();
            var currentValue = (timeStep.CurrentValue == null) ? "gap" : timeStep.CurrentValue.ToString();
            string contentString = string.Format("Date: {0}\nOriginal Value: {1}\nCurrent Value: {2}", timeStep.Date, originalValue, currentValue);
            e.Header = contentString;
        }
    }
}
