/*
 * Code-behind that turns a mouse-button event on a list item into that item's demand-rate edit
 * command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelviNia;

namespace RalbeTro.Controls.Design.Grid
{
    /// <summary>
    /// Interaction logic for DemandRateView.xaml
    /// </summary>
    public partial class DemandRateView : UserControl
    {
        public DemandRateView()
        {
            InitializeComponent();
        }

        private void EventSetter_OnHandler(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListViewItem lv)) return;

            // Clicks on other senders or on items holding other content do nothing.
            if (!(lv.Content is DemandRateViewModel drvm)) return;

            // The view model is passed as its own command parameter.
            drvm.EditDemandRateCommand.Execute(drvm);
        }
    }
}
