/*
 * Holds the Electrolyzer being edited and exposes it as Component to the ComponentCreateViewModel
 * base, with AcOrDc fixed at true.
 */
using RalbeTro.Controls.Design;
using BelviNia.Model;
using BelviNia.Model.Components;
using JalleTro;
using System.ComponentModel;

namespace RalbeTro.Controls.Library.Components
{
    public class ElectrolyzerCreateViewModel : ComponentCreateViewModel<Electrolyzer>
    {
        private Electrolyzer _electrolyzer = null;

        public Electrolyzer Electrolyzer
        {
            get
            {
                return _electrolyzer;
            }
            set
            {
                if (Set(ref _electrolyzer, value, nameof(Electrolyzer)) == false)
                {
                    return;
                }
                // Assigning null skips the refresh of every binding below.
                if (Electrolyzer == null)
                {
                    return;
                }
                // An empty property name asks WPF to re-read every bound property once a new
                // non-null electrolyzer arrives.
                RaisePropertyChanged("");
            }
        }

        public override Electrolyzer Component
        {
            get
            {
                return Electrolyzer;
            }
        }

        public override bool AcOrDc
        {
            get { return true; }
        }
    }
}
