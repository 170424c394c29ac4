/*
 * Builds the incentive list from the problem's economics parameters, one design per incentive in
 * order, with the first selected; Designs[0] requires at least one incentive.
 */
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Elegant.Incentives;
using BelviNia.Model.Incentives;
using BelviNia.Utils;

namespace RalbeTro.Elegant.Components
{
	public class MultiIncentiveViewModel : ElegantMultiComponentViewModel
    {
        public MultiIncentiveViewModel()
        {
            foreach (var componentIncentive in ControlsViewModel.Homer.Problem.SimulationParameters.Economics.Incentives)
            {
                // Built through the IncentiveViewModel.Create factory rather than a constructor.
                Designs.Add(IncentiveViewModel.Create(componentIncentive));
            }

            SelectedDesign = Designs[0];
        }

        protected override string Spot => "incentive";
    }
}
