/*
 * Regulation market chooser that starts with a new, default RegulationMarket as its component,
 * assigned after the base constructor.
 */
using System.Web;
using BelviNia.Model.RevenueStreams.Regulation;

namespace RalbeTro.Elegant.Choose
{
  public class ChooseRegulationMarketViewModel : ChooseComponentViewModel<RegulationMarket>
  {
    public ChooseRegulationMarketViewModel():base()
    {
      Component = new RegulationMarket();
    }
  }
}
