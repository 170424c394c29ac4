/*
 * Energy market chooser that starts with a new, default EnergyMarket as its component.
 */
using System.Web;
using BelviNia.Model.RevenueStreams.Energy;

namespace RalbeTro.Elegant.Choose
{
  class ChooseEnergyMarketViewModel : ChooseComponentViewModel<EnergyMarket>
  {
    public ChooseEnergyMarketViewModel() : base()
    {
      Component = new EnergyMarket();
    }
  }
}
