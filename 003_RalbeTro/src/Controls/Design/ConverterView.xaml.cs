using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// Interaction logic for ConverterView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ConverterView : UserControl
    {
        public ConverterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Displays an advertisement set by the designers for the specific design
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The spot name must match ConverterViewModel.Spot so the link and the fetched ad
            // agree.
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "converter");
            // Handled stops WPF from also following the link.
            e.Handled = true;
        }
    }
}
