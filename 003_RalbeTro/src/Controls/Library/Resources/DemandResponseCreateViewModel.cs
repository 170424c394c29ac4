/*
 * Wraps a demand response program in a DemandResponseViewModel for editing, and the view replaces
 * that wrapper when its Item changes. AcOrDc is never assigned, so it reads false.
 */
using BelviNia.Model;
using RalbeTro.Controls.Library.Components;
using RalbeTro.Elegant.DemandResponse;

namespace RalbeTro.Controls.Library.Resources
{
    public class DemandResponseCreateViewModel : ComponentCreateViewModel
    {
        public DemandResponseCreateViewModel(DemandResponseProgram demandResponse)
        {
            DemandResponseViewModel = new DemandResponseViewModel(demandResponse);
        }

        public DemandResponseViewModel DemandResponseViewModel { get; set; }
        public override bool AcOrDc { get; }
    }
}
