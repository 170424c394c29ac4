using System.Windows;
using System.Windows.Navigation;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Tells the user that the chosen tariff can't be used here (its view model's SupportMe
    /// text) and offers the SupportMeUrl link to ask for it.
    /// </summary>
    public partial class FutureVersionTariffWindow : Window
    {
        public FutureVersionTariffWindow()
        {
            InitializeComponent();
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            RalbeTro.Utils.Browser.Launch(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
