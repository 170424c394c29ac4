/*
 * Drives the page where the user chooses how to create a load for one energy kind, given by the
 * string passed to the constructor, such as "Electric1" or "Thermal2". Four commands create a
 * load: file import, gap-filled import, download and synthetic profile. Each builds an
 * ITimeSeriesLoadData, names it with PickLoadName and wraps it in the matching load class through
 * AddLoad, which adds it to the problem's load list. It then removes the LoadSetup design and
 * executes the add command with the energy key. Cancel removes the page and shows the Setup design
 * instead, and an ad text is fetched lazily the first time AdContent is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Design.GapFiller;
using BelviNia.Model;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Loads;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Services;
using JalleTro;
using Microsoft.Win32;
using Model = BelviNia.Model;

namespace RalbeTro.Controls.Design.Load
{
    public class LoadSetupViewModel : DesignViewModel
    {
        private readonly string _energy;
        private List<SyntheticLoadSummary> _syntheticLoadSummaries;
        /// <summary>
        /// Static, so the chosen year is shared by every instance of this view model and kept
        /// between openings of the page.
        /// </summary>
        private static int _selectedYear;
        private AdService _adService;
        private const string _url = "https://ads.example/api/v1/ads";

        public LoadSetupViewModel()
        {
        }

        public LoadSetupViewModel(object obj)
        {
            _energy = obj as string;
            ImportCommand = new RelayCommand(o => this.Import((string) o), "LoadSetup Import");
            ImportEditCommand = new RelayCommand(o => this.ImportEdit(), "LoadSetup ImportEdit");
            CancelCommand = new RelayCommand(o => Cancel(), "LoadSetup Cancel");
            SyntheticCommand = new RelayCommand(o => Synthetic(), "LoadSetup Synthetic");
            DownloadCommand = new RelayCommand(Download, "LoadSetup Download");
        }

        public ICommand ImportCommand { get; }

        public ICommand ImportEditCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand SyntheticCommand { get; }

        public ICommand DownloadCommand { get; }

        /// <summary>
        /// Because these checks use Contains, "Electric2" also counts as electric, but with peak
        /// shaving on it is reported as NonCritical instead, so Electric and NonCritical are never
        /// both true.
        /// </summary>
        public bool Electric => _energy.Contains("Electric") && !NonCritical;
        public bool NonCritical => _energy.Contains("Electric2") && Model.StaticBrinotiaBase.ModuleManager.PeakShaving;
        public bool NoPeak { get; set; } = true;

        public bool Thermal => _energy.Contains("Thermal");
        public bool Hydrogen => _energy.Contains("Hydrogen");

        public string EnergyType
        {
            get
            {
                // For example, "Electric2" with peak shaving gives Electric false and NonCritical
                // true, and still yields "ELECTRIC"; any key matching none of the three checks
                // falls through to "HYDROGEN".
                if (Electric || NonCritical)
                {
                    return "ELECTRIC";
                }

                if (Thermal)
                {
                    return "THERMAL";
                }

                return "HYDROGEN";
            }
        }

        public bool JanuaryPeak { get; set; }
        public bool JulyPeak { get; set; }

        private SyntheticLoadSummary _selectedLoadSummary;
        public SyntheticLoadSummary SelectedLoadSummary
        {
            get => _selectedLoadSummary;
            set => Set(ref _selectedLoadSummary, value);
        }

        public List<SyntheticLoadSummary> SyntheticLoadSummaries
        {
            // The list is built once from DefaultSyntheticLoad.SyntheticLoads on first read and
            // then cached, and that first build also selects the first summary so Synthetic has a
            // selection to use.
            get
            {
                if (_syntheticLoadSummaries != null)
                {
                    return _syntheticLoadSummaries;
                }

                _syntheticLoadSummaries = new List<SyntheticLoadSummary>();

                foreach (DefaultSyntheticLoad defaultSyntheticLoad in DefaultSyntheticLoad.SyntheticLoads)
                {
                    _syntheticLoadSummaries.Add(new SyntheticLoadSummary(defaultSyntheticLoad));
                }

                SelectedLoadSummary = _syntheticLoadSummaries[0];

                return _syntheticLoadSummaries;
            }
        }

        public int SelectedYear
        {
            get => _selectedYear;
            set => Set(ref _selectedYear, value);
        }

        private void Import(string filename)
        {
            // A null or blank command parameter means no file was supplied, so the user picks one.
            if (string.IsNullOrWhiteSpace(filename))
            {
                var picker = new OpenFileDialog();
                // The dialog's return value is ignored, and only the FileName left afterwards
                // decides whether to go on.
                picker.ShowDialog();
                if (string.IsNullOrWhiteSpace(picker.FileName)) // user cancelled
                {
                    return;
                }

                filename = picker.FileName;
            }

            try
            {
                int soloYear = ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year;

                int year = TimeSeriesReader.GetYear(filename);

                // A year of zero from the reader means the file gave none, so the user is asked,
                // with the simulation year passed in; either way the result lands in the shared
                // SelectedYear.
                SelectedYear = year != 0 ? year : ImportQuestionsViewModel.Show(soloYear);
                string name = PickLoadName(_energy);
                AddLoad(new Model.LoadFancy.Imported(filename, SelectedYear,
                    ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year), name);
            }
            catch (Exception e)
            {
                // Any failure reading the file or building the load stops here, so the page stays
                // open and no design commands run.
                MessageBox.Show(e.Message, "Error reading timeseries", MessageBoxButton.OK);
                return;
            }

            // This runs only on success: the setup page is removed before the add command runs
            // with the energy key.
            ControlsViewModel.DesignPage.RemoveDesignCommand.Execute("LoadSetup");
            ControlsViewModel.DesignPage.AddDesignCommand.Execute(this._energy);
        }

        private void ImportEdit()
        {
            var gap = new GapFillerViewModel(ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year);

            gap.Import(true);
            // An empty Filename after gap.Import means no file was taken, so nothing else happens.
            if (string.IsNullOrWhiteSpace(gap.Filename))
            {
                return;
            }

            var answer = new GapFillerWindow {DataContext = gap, Owner = Application.Current.MainWindow}.ShowDialog();

            // The load is added only when the dialog returns true and the filler holds data; a
            // null or false result counts as a cancel.
            if (answer != true || !gap.HasData)
            {
                return;
            }

            var name = PickLoadName(_energy);
            // The filled series is dated with the year of the filler's start date, not with a year
            // read from the file.
            AddLoad(
                new Model.LoadFancy.Imported(gap.GetFilledTimeSeries(), gap.StartDate.Year,
                    ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year), name);
            ControlsViewModel.DesignPage.RemoveDesignCommand.Execute("LoadSetup");
            ControlsViewModel.DesignPage.AddDesignCommand.Execute(this._energy);
        }

        private void Download()
        {
            Locale locale = ControlsViewModel.Brinotia.Problem.Locale;
            // Electric keys, including "Electric2" under peak shaving, request the electricity
            // facility series, while thermal and hydrogen keys both request gas.
            var setup = Electric || NonCritical ? "electricity:facility" : "gas:facility";

            try
            {
                DownloadTimeSeriesViewModel.Result result = DownloadTimeSeriesViewModel.Show(locale, setup);

                // A null result means the download dialog was closed without a choice.
                if (result == null)
                {
                    return;
                }

                // The name chosen in the dialog becomes the hint, so it replaces the default name
                // for every key except Hydrogen and unknown ones.
                var name = PickLoadName(_energy, result.Name);
                // The downloaded values are tagged with the fixed year 2007 as their data year,
                // alongside the simulation year.
                AddLoad(new Model.LoadFancy.Imported(result.Values,
                    2007, ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year), name);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error downloading timeseries", MessageBoxButton.OK);
                return;
            }

            ControlsViewModel.DesignPage.RemoveDesignCommand.Execute("LoadSetup");
            ControlsViewModel.DesignPage.AddDesignCommand.Execute(this._energy);
        }

        private void Synthetic()
        {
            // If both peak flags are set, July wins because it is checked last; with neither set
            // the month stays None.
            var month = Model.LoadFancy.PeakMonth.None;
            if (JanuaryPeak)
            {
                month = Model.LoadFancy.PeakMonth.January;
            }
            if (JulyPeak)
            {
                month = Model.LoadFancy.PeakMonth.July;
            }

            // Builds the profile from the selected summary's name at the simulation's timestep and
            // year.
            var load = new Model.LoadFancy.Synthetic(SelectedLoadSummary.Name, month,
                ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.TimestepInMinutes,
                ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year, false);
            AddLoad(load, PickLoadName(_energy));
            ControlsViewModel.DesignPage.RemoveDesignCommand.Execute("LoadSetup");
            ControlsViewModel.DesignPage.AddDesignCommand.Execute(this._energy);
        }

        private void Cancel()
        {
            // Cancel creates no load: it removes this page and shows the Setup design rather than
            // the design for the energy key.
            ControlsViewModel.DesignPage.RemoveDesignCommand.Execute("LoadSetup");
            ControlsViewModel.DesignPage.ShowDesignCommand.Execute(
                new DesignSelection {Name = "Setup"});
        }

        private Model.LoadFancy.LoadBase AddLoad(Model.LoadFancy.ITimeSeriesLoadData data, string name)
        {
            Model.LoadFancy.LoadBase l;
            // Keys must match exactly here, unlike the Contains checks above; for example,
            // "Electric2" becomes an Electric load with NonCritical set, and "Thermal2" becomes a
            // Thermal load with Thermal2Compat set.
            switch (_energy)
            {
                case "Electric1":
                case "Electric2":
                    l = new Model.LoadFancy.Electric(data) { NonCritical = _energy.Contains("Electric2") };
                    break;
                case "Thermal1":
                case "Thermal2":
                    l = new Model.LoadFancy.Thermal(data) { Thermal2Compat = _energy.Contains("Thermal2") };
                    break;
                case "Hydrogen":
                    l = new Model.LoadFancy.Hydrogen(data);
                    break;
                default:
                    // Any other key throws, and Import and Download catch the exception and show
                    // it in a message box.
                    throw new ArgumentException("Don't know how to add a " + _energy + " load.");
            }

            l.Name = name;

            // The load joins the problem's list before the caller switches designs.
            ControlsViewModel.Brinotia.Problem.LoadFancy.Add(l);
            return l;
        }

        private string PickLoadName(string energy, string hint = null)
        {
            // A non-null hint wins for every electric and thermal key, while Hydrogen and unknown
            // keys ignore it. For example, "Electric1" without a hint gives "Primary Load" with
            // peak shaving on and "Electric Load #1" with it off.
            switch (energy)
            {
                case "Electric1":
                    return Model.StaticBrinotiaBase.ModuleManager.PeakShaving ? hint ?? "Primary Load" : hint ?? "Electric Load #1";
                case "Electric2":
                    return Model.StaticBrinotiaBase.ModuleManager.PeakShaving ? hint ?? "Non-Critical Load" : hint ?? "Electric Load #2";
                case "Thermal1":
                    return Model.StaticBrinotiaBase.ModuleManager.PeakShaving ? hint ?? "Thermal Load" : hint ?? "Thermal Load #1";
                case "Thermal2":
                    return hint ?? "Thermal Load #2";
                case "Hydrogen":
                    return "Hydrogen Load";
                default:
                    return "Unknown Load";
            }
        }

        private async void ReadAdContent()
        {
            // The service is created on first use and reused for later requests.
            if (_adService == null)
            {
                _adService = new AdService();
            }
            // The energy type is sent in lower case, such as "electric", and assigning AdContent
            // notifies through Set and clears the in-progress flag.
            AdContent = await _adService.GetAdAsync(_url, EnergyType.ToLower(), "");
        }

        private bool _adInProcess;
        private string _adContent;

        public string AdContent
        {
            get
            {
                // Reading the property starts at most one fetch at a time and returns null until
                // that fetch completes; if the fetch yields null, a later read starts another.
                if (_adContent == null && _adInProcess == false)
                {
                    _adInProcess = true;
                    ReadAdContent();
                }
                return _adContent;
            }
            set
            {
                Set(ref _adContent, value);
                _adInProcess = false;
            }
        }
    }

    public class SyntheticLoadSummary
    {
        /// <summary>
        /// Copies the first 24 weekday values and the first 24 weekend values as hour-indexed pairs
        /// tagged "Weekday" and "Weekend".
        /// </summary>
        public SyntheticLoadSummary(DefaultSyntheticLoad load)
        {
            Name = load.Name;
            Weekdays = new List<HourValuePair>();
            for (int i = 0; i < 24; i++)
            {
                Weekdays.Add(new HourValuePair(i, load.TypicalLoadsForWeekdays[i], "Weekday"));
            }

            Weekends = new List<HourValuePair>();
            for (int i = 0; i < 24; i++)
            {
                Weekends.Add(new HourValuePair(i, load.TypicalLoadsForWeekends[i], "Weekend"));
            }

            // Blank is true when every weekday value is zero, and weekend values are not
            // considered.
            Blank = !Weekdays.Any(x => x.Value != 0);
        }

        public string Name { get; }
        public bool Blank { get; }

        public List<HourValuePair> Weekdays { get; }

        public List<HourValuePair> Weekends { get; }

        /// <summary>
        /// Returning the name lets a list bound without a template show it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
