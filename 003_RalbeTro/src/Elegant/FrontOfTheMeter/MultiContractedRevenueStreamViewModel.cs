/*
 * Creates a design view model for each contracted revenue stream of the loaded problem through
 * ContractedRevenueStreamViewModelFactory, then selects the first. A stream type the factory does
 * not handle makes this constructor throw ArgumentException.
 */
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Elegant.Components;
using RalbeTro.Utils;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.TimeSeries;
using RalbeTro.Elegant.Utils;
using BelviNia.Model.RevenueStreams.Contracted;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    class MultiContractedRevenueStreamViewModel : ElegantMultiComponentViewModel
    {
        public MultiContractedRevenueStreamViewModel()
        {
            foreach (var csm in ControlsViewModel.Homer.Problem.ContractedRevenueStreams)
            {
                Designs.Add(ContractedRevenueStreamViewModelFactory.Create(csm));
            }
            SelectedDesign = Designs[0];
        }
    }
}
