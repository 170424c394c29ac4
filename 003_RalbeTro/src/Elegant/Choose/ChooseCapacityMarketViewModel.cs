/*
 * Capacity market chooser that starts with a new ResourceAdequacy as its component, assigned after
 * the base constructor has run.
 */
using System.Web;
using BelviNia.Model.RevenueStreams.Capacity;

namespace RalbeTro.Elegant.Choose
{
  class ChooseCapacityMarketViewModel : ChooseComponentViewModel<CapacityMarket>
  {
    public ChooseCapacityMarketViewModel():base()
    {
      Component = new ResourceAdequacy();
    }
  }
}
