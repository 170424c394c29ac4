/*
 * Contracted revenue stream chooser whose component starts as a fresh SolarStoragePpa, assigned
 * once the base constructor has finished.
 */
using System.Web;
using BelviNia.Model.RevenueStreams.Contracted;

namespace RalbeTro.Elegant.Choose
{
  class ChooseContractedRevenueStreamViewModel : ChooseComponentViewModel<ContractedRevenueStream>
  {
    public ChooseContractedRevenueStreamViewModel() : base()
    {
      Component = new SolarStoragePpa();
    }
  }
}
