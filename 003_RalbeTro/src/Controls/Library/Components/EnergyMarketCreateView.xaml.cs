/*
 * Hosts the creation view for an energy market, whose view model keeps the market as Component and
 * wraps it once, in the constructor, in an EnergyMarketViewModel that is exposed as a
 * DesignViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.RevenueStreams.Energy;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for EnergyMarketCreateView.xaml
    /// </summary>
    public partial class EnergyMarketCreateView : UserControl
    {
        public EnergyMarketCreateView()
        {
            InitializeComponent();
        }
    }

    public class EnergyMarketCreateViewModel : ComponentCreateViewModel<EnergyMarket>
    {
        public EnergyMarketCreateViewModel(EnergyMarket item)
        {
            Item = item;
            // Both properties are get-only, so showing a different market means creating a new
            // view model.
            ViewModel = new Elegant.FrontOfTheMeter.EnergyMarketViewModel(item);
        }

        public EnergyMarket Item { get; }

        public Design.DesignViewModel ViewModel { get; }

        public override EnergyMarket Component => Item;

        public override bool AcOrDc => false;
    }
}
