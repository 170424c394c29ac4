/*
 * Intro step of the PV wizard. It is always ready for Next and tells the view which wizard type is
 * running and which help page applies.
 */
using RalbeTro.Controls.Wizard;
using RalbeTro.Utils.ContextHelp;

namespace RalbeTro.Controls.PvWizards.Step
{
    public class PvIntroStepViewModel : WizardStepViewModel
    {
        private readonly PvWizardViewModel.PvWizardType _wizard;

        public PvIntroStepViewModel(PvWizardViewModel.PvWizardType wizard)
        {
            _wizard = wizard;
        }

        public override bool ReadyForNext => true;

        public bool HelioScope => _wizard == PvWizardViewModel.PvWizardType.HelioScope;

        public bool PvSyst => _wizard == PvWizardViewModel.PvWizardType.PvSyst;

        /// <summary>
        /// Both help links are pages under HelpUtils.HelpUrl.
        /// </summary>
        public string HelioScopeHelpUrl => HelpUtils.HelpUrl + "incorporating_helioscope_data.html";

        public string PvSystHelpUrl => HelpUtils.HelpUrl + "importing_pvsyst_data.html";
    }
}
