/*
 * Lists the problem's utilities and attaches a handler to every utility's property changes;
 * whenever one utility's Basecase changes, the handler sets Basecase false on all the others.
 */
using System.ComponentModel;
using System.Linq;
using RalbeTro.Controls;
using BelviNia.Utils;

namespace RalbeTro.Elegant.Components
{
    public class MultiUtilityViewModel : ElegantMultiComponentViewModel
    {
        public MultiUtilityViewModel()
        {
            foreach (var utility in ControlsViewModel.Homer.Problem.Utilities)
            {
                Designs.Add(new Controls.Design.UtilityDesign.UtilityViewModel(utility));
            }

            SelectedDesign = Designs[0];
            ControlsViewModel.Homer.Problem.Utilities.ChildrenPropertyChanged(UtilityProperyChanged);
        }

        /// <summary>
        /// Static, so it is shared by every instance; writes in the loop can raise this handler
        /// again, and the flag makes those nested calls return at once.
        /// </summary>
        private static bool _guard;

        private void UtilityProperyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (_guard)
            {
                return;
            }

            _guard = true;
            if (args.PropertyName == "Basecase")
            {
                var changedUtility = sender as BelviNia.Model.Components.Utility.Utility;
                // Example: with A, B and C where B is the base case, setting A.Basecase true sets
                // B and C false.
                foreach (var utility in ControlsViewModel.Homer.Problem.Utilities.Where(u => u != changedUtility))
                {
                    utility.Basecase = false;
                }
            }
            _guard = false;
        }

        protected override string Spot => "utility";
    }
}
