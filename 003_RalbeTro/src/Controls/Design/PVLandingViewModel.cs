/*
 * Landing page for PV components. The constructor argument is ignored and the library default is
 * preselected, and Instructions is true while the problem holds no PV.
 */
using System.Collections.ObjectModel;
using BelviNia.Model;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design
{
    public class PvLandingViewModel : LandingViewModel<PV>
    {
        public PvLandingViewModel(object obj)
        {
            SelectDefaultItem();
        }

        public bool Instructions
        {
            get { return (Pvs.Count == 0); }
        }
        public ObservableCollection<PV> Pvs
        {
            get { return ControlsViewModel.Homer.Problem.Pvs; }
        }
        protected override string Spot
        {
            get { return "pvs"; }
        }
    }
}
