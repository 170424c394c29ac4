/*
 * Wizard step for renewable sources: whether to include PV and its cost, and whether to include a
 * wind turbine, which one, and its cost. The constructor starts with PV on at 3000 and wind off,
 * lists the read-only wind turbines from the library, and preselects one. Choosing a turbine
 * resets its cost from that turbine's library data, and both costs are range-checked whenever they
 * are set.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Utils;
using BelviNia.Model.Components;
using RalbeTro.Properties;
namespace RalbeTro.Controls.Wizard.Step
{
    public class RenewableStepViewModel : WizardStepViewModel
    {
        public RenewableStepViewModel()
        {
            UsePv = true;
            PvCost = 3000;
            UseWindTurbine = false;
            // Only read-only library turbines are offered, keyed by name; Dictionary.Add throws if
            // two of them share a name.
            foreach (ILibraryItem<WindTurbine> turbine in LibraryService.Instance.GetItems<WindTurbine>().Where(x => x.IsReadOnly))
            {
                _windTurbines.Add(turbine.Name, turbine);
            }

            WindTurbineChoices = _windTurbines.Values.Select(x => x.Name).ToList();

            string defaultTurbineName = LibraryService.Instance.GetDefault<WindTurbine>()?.Name;
            // The library default's name is preferred, else the first choice. If the default is
            // not among the read-only turbines, the Contains check falls back to the first key in
            // _windTurbines; for example, a default named C with only A and B listed selects the
            // first of those.
            string turbineName = defaultTurbineName ?? WindTurbineChoices.First();
            SelectedWindTurbine = WindTurbineChoices.Contains(turbineName) ? turbineName : _windTurbines.FirstOrDefault().Key;
        }

        public List<string> WindTurbineChoices { get; }

        #region PV

        private bool _usePv;
        public bool UsePv
        {
            get { return _usePv; }
            set
            {
                // The summary text depends on UsePv, so it is raised again only when Set reports a
                // change.
                if (Set(ref _usePv, value, nameof(UsePv)))
                {
                    RaisePropertyChanged(nameof(UsePvText));
                }
            }
        }

        private decimal _pvCost;
        public decimal PvCost
        {
	        get => _pvCost;
	        set
	        {
		        Set(ref _pvCost, value, nameof(PvCost));
		        // The value is stored before the range check, so an entry outside 0 to 1,000,000
		        // stays in place and is flagged as an error rather than rejected.
		        SetErrors(ValidationUtils.CheckMinMaxStrict(_pvCost, 0, 1000000,
					RalbeTro.Properties.Resources.RenewableStepViewModel_PvCost), nameof(PvCost));
	        }
        }
        
        #endregion

        #region Wind

        private bool _useWindTurbine;
        public bool UseWindTurbine
        {
            get { return _useWindTurbine; }
            set
            {
                if (Set(ref _useWindTurbine, value, nameof(UseWindTurbine)))
                {
                    RaisePropertyChanged(nameof(UseWindTurbineText));
                }
            }
        }

        private readonly Dictionary<string, ILibraryItem<WindTurbine>> _windTurbines = new Dictionary<string, ILibraryItem<WindTurbine>>();

        private string _selectedWindTurbine;
        public string SelectedWindTurbine
        {
            get { return _selectedWindTurbine; }
            set
            {
                // Each change of selection, including the first one from the constructor,
                // overwrites WindTurbineCost with the Initial value of the turbine's first
                // CostMatrix row, or 0 when that matrix is empty, so a cost typed earlier is lost.
                if (Set(ref _selectedWindTurbine, value, nameof(SelectedWindTurbine)))
                {
                    if (_windTurbines[_selectedWindTurbine].Data.CostMatrix.Count > 0)
                    {
                        WindTurbineCost = _windTurbines[_selectedWindTurbine].Data.CostMatrix[0].Initial;
                    }
                    else
                    {
                        WindTurbineCost = 0;
                    }
                }
            }
        }

        private decimal _windTurbineCost;
        public decimal WindTurbineCost
        {
            get { return _windTurbineCost; }
			set
			{
				Set(ref _windTurbineCost, value, nameof(WindTurbineCost));
				// Same store-then-validate pattern as PvCost, with an upper limit of 5,000,000.
				SetErrors(ValidationUtils.CheckMinMaxStrict(_windTurbineCost, 0, 5000000,
					RalbeTro.Properties.Resources.RenewableStepViewModel_WindTurbineCost),
					nameof(WindTurbineCost));
			}

        }

        #endregion

        public string UsePvText => UsePv 
            ? RalbeTro.Properties.Resources.RenewableStepViewModel_UsePvText_A_PV_is_included_in_this_system 
            : RalbeTro.Properties.Resources.RenewableStepViewModel_UsePvText_No_PV_is_included_in_this_system;
        public string UseWindTurbineText => UseWindTurbine
            ? RalbeTro.Properties.Resources.RenewableStepViewModel_UseWindTurbineText_A_wind_turbine_is_included_in_this_system
            : RalbeTro.Properties.Resources.RenewableStepViewModel_UseWindTurbineText_No_wind_turbine_is_included_in_this_system;

        public override bool ReadyForNext => true;
    }
}
