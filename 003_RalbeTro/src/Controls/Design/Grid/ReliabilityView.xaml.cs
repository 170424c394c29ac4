/*
 * Code-behind that forwards two UI events to the GridViewModel in DataContext: a click
 * recalculates random outages, and a schedule item change triggers an update.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Grid
{
    /// <summary>
    /// Interaction logic for ReliabilityView.xaml
    /// </summary>
    public partial class ReliabilityView : UserControl
    {
        public ReliabilityView()
        {
			InitializeComponent();
        }

        /// <summary>
        /// Does nothing when DataContext is not a GridViewModel.
        /// </summary>
        private void ReliabilityRecalculate_OnClick(object sender, RoutedEventArgs e)
        {
            (DataContext as GridViewModel)?.RecalculateRandomOutages();
        }

        private void ScheduleView_OnItemsChangedEvent(object sender, RoutedEventArgs e)
        {
            (DataContext as GridViewModel)?.Update();
        }
    }
}
