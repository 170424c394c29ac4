/*
 * Code-behind for the optimizer chart. When the trackball moves, it shows the nearest point's cost
 * as currency with no decimals and its iteration as "#n".
 */
using System.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Interaction logic for OptimizerGraphView.xaml
    /// </summary>
    public partial class OptimizerGraphView : UserControl
    {
        public OptimizerGraphView()
        {
            InitializeComponent();
        }

        private void ChartTrackBallBehavior_TrackInfoUpdated(object sender, TrackBallInfoEventArgs e)
        {
            DataPointInfo p = e.Context.ClosestDataPoint;
            // Returns early when there is no nearby point or it isn't an NpcPoint, so the old text
            // stays.
            if (p == null)
                return;
            if (!(p.DataPoint.DataItem is NpcPoint npcPoint))
                return;
            // "C0" formats with the current culture, so 1234.6 shows as "$1,235" under en-US.
            TrackValue.Text = npcPoint.Value.ToString("C0");
            TrackTime.Text = "#" + npcPoint.Iteration;
        }
    }
}
