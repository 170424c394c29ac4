/*
 * Code-behind for the gold manufacturer view. Link clicks go to AdService.HyperlinkRedirect tagged
 * "gold". The info button needs a Manufacturer data context with a usable name; it then calls
 * AdService.GetMoreInformation with that name and shows a thank-you box.
 */
using System.Windows;
using System.Windows.Navigation;
using BelviNia.Services;
using BelviNia.Model.Resources;

namespace RalbeTro.Controls.Design.ManufacturerDesign
{
    public partial class GoldView
    {
        public GoldView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "gold");
            // Marking the event handled stops the routed event from reaching further handlers.
            e.Handled = true;
        }

        private void GetInfo_OnClick(object sender, RoutedEventArgs e)
        {
            var manufacturer = DataContext as Manufacturer;

            // Returns with no call and no message in these cases: a null context or one of another
            // type, a blank name, or a name containing "generic" in any letter case, such as
            // "Generic Parts".
            if (string.IsNullOrWhiteSpace(manufacturer?.Name) || manufacturer.Name
                    .ToLowerInvariant().Contains("generic")) return;

            new AdService().GetMoreInformation("https://users.vendor.example/api/v1/user_partner_opt_in", manufacturer?.Name);

            MessageBox.Show(
                Application.Current.MainWindow,
                $"You will be hearing from {manufacturer?.Name} soon.",
                "Thank you!",
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk
            );
        }
    }
}
