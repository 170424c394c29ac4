using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for EnergyMarketView.xaml
    /// </summary>
    public partial class EnergyMarketView : UserControl
    {
        /// <summary>
        /// Code-behind only; bindings come from EnergyMarketViewModel.
        /// </summary>
        public EnergyMarketView()
        {
            InitializeComponent();
        }

    }
}
