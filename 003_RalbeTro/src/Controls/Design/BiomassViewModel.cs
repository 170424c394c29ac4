/*
 * Connects biomass resources to the shared time-series editing logic. The constructor binds four
 * commands to the base import, gap-filled import, export and plot routines. The resource list is
 * the current problem's biomass list.
 */
using System.Collections.Generic;
using BelviNia.Model.Resources;

namespace RalbeTro.Controls.Design
{
    public class BiomassViewModel : ResourceViewModel<Biomass>
    {
        public BiomassViewModel(Biomass biomass) : base(biomass)
        {
            ImportCommand = new JalleTro.RelayCommand(
                () => Import(Properties.Resources.BiomassView_ImportTitle),
                "Biomass Import"
            );

            ImportEditCommand = new JalleTro.RelayCommand(
                () => ImportEdit(),
                "Biomass ImportEdit"
            );

            ExportCommand = new JalleTro.RelayCommand(
                () => Export(Properties.Resources.BiomassView_ExportTitle),
                "Biomass Export"
            );

            // The per-day unit is only a label here: perDay stays false, so the scaled series
            // targets ScaledAnnualAverage without the division by 24.
            PlotCommand = new JalleTro.RelayCommand(
                () => Plot(Properties.Resources.Unit_t_d),
                "Biomass Plot"
            );
        }

        public override IList<Biomass> Resources => ControlsViewModel.Brinotia.Problem.BiomassResources;

        /// <summary>
        /// The removal request passes only the type label, with no resource or view model.
        /// </summary>
        protected override void Remove(string design)
        {
            ControlsViewModel.DesignPage.DesignRemove("Biomass", null, null);
        }
    }
}
