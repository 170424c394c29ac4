/*
 * View model for the hydrokinetic component form. Assigning a new Hydrokinetic subscribes to its
 * PropertyChanged, and each change there, or a new assignment, raises a notification for all
 * properties.
 */
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Library.Components
{
    public class HydrokineticComponentCreateViewModel : ComponentCreateViewModel<Hydrokinetic>
    {
        private Hydrokinetic _hydrokinetic;

        public Hydrokinetic Hydrokinetic
        {
            get => _hydrokinetic;
            set
            {
                // When Set reports no change, the setter stops here and skips both the
                // subscription and the refresh.
                if (!Set(ref _hydrokinetic, value, nameof(Hydrokinetic))) return;
                if (_hydrokinetic != null)
                {
                    _hydrokinetic.PropertyChanged += (sender, args) => Update();
                }

                Update();
            }
        }

        private void Update()
        {
            if (_hydrokinetic == null) return;
            RaisePropertyChanged(""); //componen detail update
        }

        public override Hydrokinetic Component => Hydrokinetic;
        public override bool AcOrDc => true;
    }
}
