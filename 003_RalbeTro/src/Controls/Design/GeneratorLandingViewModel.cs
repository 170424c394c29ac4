using System.Collections.ObjectModel;
using System.Linq;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// View model for generator landing page.
    /// </summary>
    public class GeneratorLandingViewModel : LandingViewModel<Generator>
    {
        /// <inheritdoc />
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GeneratorLandingViewModel(object obj)
        {
            // A default item is selected as soon as the page is built, and the constructor
            // argument is not used.
            SelectDefaultItem();
        }

        /// <summary>
        /// Determines if the component generator should show the add items instructions.
        /// </summary>
        public bool Instructions => Generators.Count == 0;

        /// <summary>
        /// This is the live collection of the problem, so Instructions follows generators being
        /// added and removed.
        /// </summary>
        public ObservableCollection<Generator> Generators => ControlsViewModel.Homer.Problem.Generators;

        // The spot for advertising
        protected override string Spot => "generators";


        /// <summary>
        /// The warning shows only when a design generator autosizes and the selected library
        /// generator autosizes as well.
        /// </summary>
        public bool AutosizeWarning => Generators.Any(o => o.Autosize) && Autosizing;

        /// <summary>
        /// Determines from the selected generator item if autosize is being used.
        /// </summary>
        public bool Autosizing => (SelectedViewModel as LibrarySelectionItemViewModel<Generator>)?.LibraryItem.Data.Autosize ?? false;
    }
}
