/*
 * Holds the grid wizard's load step, where the user either downloads a measured load series for
 * the map step's location or picks a built-in synthetic profile with an optional January or July
 * peak. Both paths end by assigning Load, and Load alone decides ReadyForNext. The view model's
 * own PropertyChanged handler rebuilds the synthetic load when the peak flags or the selected
 * summary change. Changes to the map step's location picker re-raise DownloadEnabled.
 */
using RalbeTro.Controls.Design.Load;
using RalbeTro.Controls.Wizard;
using BelviNia.Model.LoadFancy;
using JalleTro;
using System.Collections.Generic;
using System.Windows.Input;
using BelviNia.Model.Loads;

namespace RalbeTro.Controls.GridWizard.Step
{
    public class LoadStepViewModel : WizardStepViewModel
    {
        private readonly MapStepViewModel _mapStepViewModel;

        public LoadStepViewModel(MapStepViewModel mapStep)
        {
            _mapStepViewModel = mapStep;
            DownloadCommand = new RelayCommand(Download, "Grid Wizard download loads");
            PropertyChanged += OnPropertyChanged;
            // Any property change on the picker's locale re-raises DownloadEnabled, so a bound
            // download control re-checks the country.
            _mapStepViewModel.LocationPickerViewModel.BrinotiaLocale.PropertyChanged += (s, a) =>
            {
                RaisePropertyChanged(nameof(DownloadEnabled));
            };
        }

        private bool _noPeak = true;

        public Electric Load
        {
            get => _load;
            set
            {
                // ReadyForNext depends on Load, so it is raised after every assignment.
                Set(ref _load, value);
                RaisePropertyChanged(nameof(ReadyForNext));
            }
        }

        public override bool ReadyForNext => Load != null;

        public ICommand DownloadCommand { get; set; }

        private void Download()
        {
            DownloadTimeSeriesViewModel.Result result = DownloadTimeSeriesViewModel.Show(_mapStepViewModel.Locale, "electricity:facility");
            // A null result means the dialog produced nothing, and the current load is kept.
            if (result == null)
            {
                return;
            }

            Load = new Electric(new Imported(result.Values, 2007, 2007)) {Name = result.Name};
            // Clearing the selection does not rebuild a synthetic load, because the change handler
            // skips a null summary, so the imported load stays.
            SelectedLoadSummary = null;
        }

        public bool DownloadEnabled => _mapStepViewModel.Locale.Geocode?.Country == "United States";

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case nameof(JanuaryPeak):
                case nameof(JulyPeak):
                case nameof(NoPeak):
                case nameof(SelectedLoadSummary):
                    // Without a selected summary there is nothing to build, so flag changes alone
                    // keep the current load. NoPeak only triggers the rebuild; the month itself
                    // comes from the other two flags.
                    if (SelectedLoadSummary != null)
                    {
                        Synthetic();
                    }

                    break;
            }
        }

        private bool _januaryPeak;

        public bool JanuaryPeak
        {
            get => _januaryPeak;
            set => Set(ref _januaryPeak, value);
        }

        private bool _julyPeak;

        public bool JulyPeak
        {
            get => _julyPeak;
            set => Set(ref _julyPeak, value);
        }

        public bool NoPeak
        {
            get => _noPeak;
            set => Set(ref _noPeak, value);
        }

        private Electric _load;

        private void Synthetic()
        {
            var peak = PeakMonth.None;
            if (JanuaryPeak)
            {
                peak = PeakMonth.January;
            }
            if (JulyPeak)
            {
                // If both flags are set, July wins because it is checked last.
                peak = PeakMonth.July;
            }

            // Falls back to 60-minute timesteps and year 2007 when no Brinotia problem is loaded.
            Load = new Electric(new Synthetic(_selectedLoadSummary.Name, peak,
                ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.TimestepInMinutes ?? 60, ControlsViewModel.Brinotia?.Problem.SimulationParameters.SystemControl.Year ?? 2007, false))
            {
                Name = SelectedLoadSummary.Name
            };
            // The suffix shows the peak in the name. For example, summary "Office" with JulyPeak
            // gives "Office July peak", while None leaves the name as is.
            switch (peak)
            {
                case PeakMonth.January:
                    Load.Name += " January peak";
                    break;
                case PeakMonth.July:
                    Load.Name += " July peak";
                    break;
            }
      }
        
        public List<SyntheticLoadSummary> SyntheticLoadSummaries
        {
            get
            {
                // The list is built on first read and cached, so later reads return the same list.
                if (_syntheticLoadSummaries != null)
                {
                    return _syntheticLoadSummaries;
                }
                _syntheticLoadSummaries = new List<SyntheticLoadSummary>();
                foreach (var load in DefaultSyntheticLoad.SyntheticLoads)
                {
                    // The entry named "Blank" is left out of the offered profiles.
                    if (load.Name == "Blank")
                    {
                        continue;
                    }
                    _syntheticLoadSummaries.Add(new SyntheticLoadSummary(load));
                }
                return _syntheticLoadSummaries;
            }
        }

        private List<SyntheticLoadSummary> _syntheticLoadSummaries;

        private SyntheticLoadSummary _selectedLoadSummary;

        public SyntheticLoadSummary SelectedLoadSummary
        {
            get => _selectedLoadSummary;
            set => Set(ref _selectedLoadSummary, value);
        }
    }
}
