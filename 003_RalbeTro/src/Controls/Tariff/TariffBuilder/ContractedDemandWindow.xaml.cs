using System.Windows;
using BelviNia.Model.Components.Utility;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Interaction logic for ContractedDemandWindow.xaml
    /// </summary>
    public partial class ContractedDemandWindow : Window
    {
        /// <summary>
        /// Initialize editor.
        /// </summary>
        public ContractedDemandWindow()
        {
            // This window adds no logic of its own beyond loading the XAML.
            InitializeComponent();
        }

        /// <summary>
        /// Accepts the contracted demand entered; the caller applies it on a true result.
        /// </summary>
        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
