/*
 * Base for wizard pages: readiness flag, optional validation hook, finish-button label.
 */
using System.Windows;

namespace RalbeTro.Controls.Wizard {
    public abstract class WizardStepViewModel : ControlsViewModel {

        public abstract bool ReadyForNext { get;  }
        public virtual void Validate() { }
        public virtual string FinishButtonText => "Get Results!";
    }
}
