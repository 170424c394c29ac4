/*
 * Wraps one Lifetime for display. Description joins its Name and Units; for example, "Battery" and
 * "years" give "Battery (years):".
 */
using BelviNia.Model.Optimization;

namespace RalbeTro.Controls.Design.Optimization
{
    public class LifetimeViewModel : DesignViewModel
    {
        public LifetimeViewModel()
        {
        }

        public LifetimeViewModel(Lifetime life)
        {
            Lifetime = life;
        }

        public Lifetime Lifetime { get; }
        public string Description => Lifetime.Name + " (" + Lifetime.Units + "):";
    }
}
