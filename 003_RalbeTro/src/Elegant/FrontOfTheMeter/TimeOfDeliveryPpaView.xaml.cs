/*
 * Code-behind for the time-of-delivery PPA view: double-clicking an export obligation element
 * hands that element's DataContext, the bound obligation, to the view model's edit command.
 */
using System.Windows.Input;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for TimeOfDeliveryPpaView.xaml
    /// </summary>
    public partial class TimeOfDeliveryPpaView
    {
        public TimeOfDeliveryPpaView()
        {
            InitializeComponent();
        }

        private void ExportObligation_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = ((System.Windows.FrameworkElement) sender).DataContext;
            ((TimeOfDeliveryPpaViewModel) DataContext).ExportObligationEditCommand.Execute(item);
        }
    }
}
