using ObvoMex.Model;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Library editor of a PV module; every change of the module refreshes all bindings.
    /// </summary>
    public class PvComponentCreateViewModel : ComponentCreateViewModel<PV>
    {
        private PV _pv;

        public PvComponentCreateViewModel(ILibraryItem<PV> pv, bool ro)
        {
            ReadOnly = ro;
            Pv = pv.Data;
        }

        public PV Pv
        {
            get => _pv;
            set
            {
                if (!Set(ref _pv, value)) return;
                if (_pv != null)
                    _pv.PropertyChanged += (sender, args) => RaisePropertyChanged("");
            }
        }

        public override PV Component => Pv;

        /// <summary>
        /// A PV array can sit on the AC or the DC bus.
        /// </summary>
        public override bool AcOrDc => true;
    }
}
