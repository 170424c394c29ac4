/*
 * Holds the view state for one utility tariff. It splits the tariff's rates into consumption,
 * demand, fixed and other groups that share one color map, and it wraps the tariff's properties.
 * Computing a bill first gathers validation errors and shows them in a message box. If there are
 * none, it builds a standalone Homer problem from cloned loads, default parameters, a peak-shaving
 * controller and this utility, runs it, and stores the bill costs and per-timestep rate series in
 * the utility's caches. Those caches drive ComputedRates, the Bill time series and the Show flags,
 * so change notifications are raised for them after each run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls.Calculate;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.Tariff.Charts;
using RalbeTro.Controls.Tariff.Properties;
using RalbeTro.Utils;
using ObvoMex.Model;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Tariff
{
    public class VisualRateViewModel : ViewModelBase
    {
        private Utility _utility;
        private UtilityBillViewModel _utilityBillViewModel;
        private UtilityResultsViewModel _utilityResultsViewModel;
        private UtilityMonthlySummaryViewModel _utilityMonthlySummaryViewModel;
        private SolviVelblem _problem;
        private string _selectedUtilityBillView;

        public VisualRateViewModel(Utility utility, SolviVelblem problem)
        {
            _utility = utility;
            _problem = problem;
            // The year falls back to 2018 when no problem is supplied, and MakeHomer uses the same
            // fallback.
            var year = problem?.SimulationParameters.SystemControl.Year ?? 2018;

            ComputeBillCommand = new RelayCommand(async o => await ComputeBill(o as bool?), "Compute Bill");
            ZoomRatesCommand = new RelayCommand(ZoomRates, "Zoom Rates");

            // One dictionary is passed to every RateViewModel and to both year views, so they all
            // read and fill the same int-to-Color map.
            var rateColors = new Dictionary<int, Color>();

            // Each group projects every rate in Rates afresh and then filters by RateType, so the
            // four lists hold separate RateViewModel instances ordered by WholeYear.
            var consumption = Rates.Select(x => new RateViewModel(x, Model.Tariff.GetUnits(x), rateColors))
                .Where(x => x.RateType == RateType.Consumption)
                .OrderBy(x => x.WholeYear)
                .ToList();

            Consumption = new TariffYearViewModel(consumption, year, rateColors);
            ConsumptionRates = new TariffRateViewModel(consumption);

            var demand = Rates.Select(x => new RateViewModel(x, Model.Tariff.GetUnits(x), rateColors))
                .Where(x => x.RateType == RateType.Demand)
                .OrderBy(x => x.WholeYear)
                .ToList();

            Demand = new TariffYearViewModel(demand, year, rateColors);
            DemandRates = new TariffRateViewModel(demand);

            var fixedRates = Rates.Select(x => new RateViewModel(x, Model.Tariff.GetUnits(x), rateColors))
                .Where(x => x.RateType == RateType.Fixed)
                .OrderBy(x => x.WholeYear)
                .ToList();
            FixedRates = new TariffRateViewModel(fixedRates);

            var otherRates = Rates.Select(x => new RateViewModel(x, Model.Tariff.GetUnits(x), rateColors))
                            .Where(x => x.RateType == RateType.Other)
                            .OrderBy(x => x.WholeYear)
                            .ToList();
            OtherRates = new TariffRateViewModel(otherRates);

            // Built in the order consumption, demand, fixed, other, and handed to each
            // PropertyViewModel so that properties can refer to the rate view models.
            AllRateViewModels = consumption.Concat(demand).Concat(fixedRates).Concat(otherRates).ToArray();
            Properties = new List<PropertyViewModel>();
            foreach (var tariffProperty in Model.Tariff.Properties)
            {
                var propertyViewModel = PropertyViewModel.Create(tariffProperty, Model.Tariff, AllRateViewModels, false);
                // Create can return null for a property, and such properties are left out of the
                // list.
                if (propertyViewModel != null) Properties.Add(propertyViewModel);
            }
            // Relies on PropertyViewModel's own comparison to order the list.
            Properties.Sort();

            // Seeded from the utility's cached bill, so a bill computed earlier shows again when
            // this view model is rebuilt.
            UtilityBillViewModel = new UtilityBillViewModel(Utility.UtilityBillCache);
            // Selecting the first option ("Utility Bill Graph") also raises the three Show flags
            // through the setter.
            SelectedUtilityBillView = UtilityBillViewOptions[0];
        }

        public ICommand ComputeBillCommand { get; set; }
        public ICommand ZoomRatesCommand { get; set; }

        public TariffYearViewModel Consumption { get; }

        public TariffRateViewModel ConsumptionRates { get; }

        public TariffYearViewModel Demand { get; }

        public TariffRateViewModel DemandRates { get; }

        public TariffRateViewModel FixedRates { get; }
        
        public TariffRateViewModel OtherRates { get; }

        public RateViewModel[] AllRateViewModels { get; }

        public List<PropertyViewModel> Properties { get; }

        public Utility Utility => _utility;

        /// <summary>
        /// Null when there is no utility or its model is not a GenabilityUtilityModel. Rates and
        /// the constructor dereference it, so constructing this view model needs a Genability
        /// tariff model.
        /// </summary>
        public GenabilityUtilityModel Model => _utility?.Model as GenabilityUtilityModel;

        public IList<TariffRate> Rates => Model.Tariff.Rates;

        /// <summary>
        /// Opens a larger window to view all the rates in greater details
        /// </summary>
        private void ZoomRates()
        {
            // The window is shown modeless and shares this instance as its DataContext, so both
            // views bind to the same rates and bill state.
            UtilityRateWindow window = new UtilityRateWindow()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            window.Show();
        }

        /// <summary>
        /// Has the model computed rates
        /// </summary>
        public bool ComputedRates
        {
            // The cache is only set by ComputeBill(Homer) when the run produces a "Total
            // Consumption Rate" column.
            get { return (Utility.ConsumptionRateCache != null); }
        }

        public ITimeSeries BillConsumption
        {
            get
            {
                if (Utility.ConsumptionRateCache == null) return null;
                // 525600 is the number of minutes in a 365-day year. Dividing it by the sample
                // count gives the timestep in minutes, for example 8760 hourly values give 60 and
                // 35040 values give 15. The stored floats are widened back to decimal here.
                return new SimpleTimeSeries(Utility.ConsumptionRateCache.ConvertAll(x => (decimal)x),
                    525600 / Utility.ConsumptionRateCache.Count, "Consumption Rates", "Consumption Rates", "$/kWh",
                    _problem?.SimulationParameters.SystemControl.Year ?? 2018);
            }
        }
        public ITimeSeries BillDemand
        {
            get
            {
                if (Utility.DemandRateCache == null) return null;
                // Built the same way as BillConsumption, but from the demand cache and with "$" as
                // the unit.
                return new SimpleTimeSeries(Utility.DemandRateCache.ConvertAll(x => (decimal)x),
                    525600 / Utility.DemandRateCache.Count, "Demand Rates", "Demand Rates", "$",
                    _problem?.SimulationParameters.SystemControl.Year ?? 2018);
            }
        }
        public UtilityBillViewModel UtilityBillViewModel
        {
            get => _utilityBillViewModel;
            set => Set(ref _utilityBillViewModel, value);
        }

        public UtilityResultsViewModel UtilityResultsViewModel
        {
            get => _utilityResultsViewModel;
            set => Set(ref _utilityResultsViewModel, value);
        }

        #region Compute Bill Model
        /// <summary>
        /// Validates the controller and if everything is valid. Calls compute bill
        /// </summary>
        /// <param name="contractedRateError">Null or true when the contracted rate amount has no value</param>
        private async Task ComputeBill(bool? contractedRateError)
        {
            List<string> errors = new List<string>();

            #region First Step Check

            // Every check runs even after an earlier one fails, so the user sees all problems in
            // one message.
            if (_utility.Model == null)
            {
                errors.Add("Add a tariff");
            }

            if (contractedRateError == null || (bool) contractedRateError)
            {
                errors.Add("Contracted rate amount needs a value");
            }

            foreach (TariffProperty tariffProperty in Model.Tariff.Properties.Where(x => x.HasErrors))
            {
                // Asks for errors under the name of every public property of the tariff property
                // and prefixes each message with its display name.
                foreach (string s in tariffProperty.GetType().GetProperties().Select(property => property.Name))
                {
                    errors.AddRange(tariffProperty.GetErrors(s).Cast<string>().Select(str => $"Property {tariffProperty.DisplayName}: {str}"));
                }
            }

            // The loads are cloned so that ClearSensitivity and the run cannot change the loads of
            // the open problem.
            Electric load1 = _problem?.ElectricLoad1?.Clone();
            Electric load2 = _problem?.ElectricLoad2?.Clone();

            // Check Report and append to the end of the errors list
            var homer = MakeHomer(load1, load2);
            // The Homer is built before the error check so the model report can be analyzed. The
            // same instance is then reused for the calculation.
            var reportTips = Analyze.Report(homer).SelectMany(x => ModelReport.TranslateAction(x, homer));


            // Only error-level tips block the calculation; tips at other levels are dropped.
            errors.AddRange(reportTips.Where(t => t.Level == HelpfulTipItem.Status.Error).Select(e => e.ToolTip));

            if (errors.Count > 0)
            {
                // Each error goes on its own line with a bullet from WithBullet.
                string errorMessage = "The following issues are preventing bill calculation:" + "\n\n" +
                                      string.Join("\n", errors.Select(WithBullet));
                MessageBox.Show(Application.Current.MainWindow, errorMessage, "Can't calculate the bill", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }
            #endregion
            await ComputeBill(homer);
        }

        private string WithBullet(string str)
        {
            return "  • " + str;
        }
        #endregion

        public UtilityMonthlySummaryViewModel UtilityMonthlySummaryViewModel
        {
            get => _utilityMonthlySummaryViewModel;
            private set => Set(ref _utilityMonthlySummaryViewModel, value);
        }

        #region Create Models
        private Homer MakeHomer(Electric load1, Electric load2)
        {
            // Builds a fresh problem rather than reusing the open one. It gets the library's
            // "Default Parameters" and a single "HOMER Peak Shaving" controller.
            Homer homer = new Homer()
            {
                Problem = new SolviVelblem()
                {
                    SimulationParameters = LibraryService.Instance.CreateByName<SimulationParameters>("Default Parameters"),
                    Controllers = new ObservableCollection<Controller>() { LibraryService.Instance.CreateByName<Controller>("HOMER Peak Shaving") }
                }
            };

            if (load1 != null)
            { 
                ClearSensitivity(load1);
                homer.Problem.LoadFancy.Add(load1);
            }
            if (load2 != null)
            {
                ClearSensitivity(load2);
                homer.Problem.LoadFancy.Add(load2);
            }
            // The utility itself is added, not a copy, so the run works on this view model's
            // utility.
            homer.Problem.Utilities.Add(_utility);

            // Copy EV charger info
            if (_problem != null)
            {
                // Each EV charger is cloned so the run does not share charger instances with the
                // open problem.
                foreach (var charger in _problem.EvChargers)
                {
                    homer.Problem.EvChargers.Add(charger.Clone());
                }
            }

            // Without an open problem the run uses a 60-minute timestep, the year 2018 and the
            // "Etc/GMT" time zone. The currency is copied only when a problem exists.
            homer.Problem.SimulationParameters.SystemControl.TimestepInMinutes =
                _problem?.SimulationParameters.SystemControl.TimestepInMinutes ?? 60;
            homer.Problem.SimulationParameters.SystemControl.Year =
                _problem?.SimulationParameters.SystemControl.Year ?? 2018;
            homer.Problem.Locale.TimeZoneId = _problem?.Locale.TimeZoneId ?? "Etc/GMT";
            if (_problem != null)
                homer.Problem.Currency = _problem.Currency;
            return homer;
        }
        #endregion

        /// <summary>
        /// Computes the bill for the tariff and optional load
        /// </summary>
        public async Task ComputeBill(Electric load1, Electric load2)
        {
            var homer = MakeHomer(load1, load2);

            await ComputeBill(homer);
        }

        /// <summary>
        /// Runs the calculation for the belvinia and puts the data into the cache of the utility.
        /// </summary>
        public async Task ComputeBill(Homer homer)
        {
            var calculate = new CalculateViewModel(homer);
            // Awaiting Start means the results below are read only after the calculation finishes.
            await calculate.Start();
            
            // When the run yields no sensitivity cases, nothing is stored and the caches keep
            // their previous values.
            if (homer.Results.SensitivityCases.Count < 1) return;

            // Only the first case of the first sensitivity case is read.
            var results = homer.Results.SensitivityCases[0].Cases[0].GetResultModel(homer.Problem, LibraryServiceExtensions.ExtensionLibraryPathResolver, 0);

            // The costs go both into the utility's cache, which the constructor reads, and into
            // the bill view model currently shown.
            Utility.UtilityBillCache = UtilityBillViewModel.ComputeCosts(results, UtilityBillViewModel.CategoryChoices.Costs);
            UtilityBillViewModel.Costs = Utility.UtilityBillCache;

            var timeSeriesData = homer.Results.SensitivityCases[0].Cases[0].GetTimeSeries(homer.Problem, LibraryServiceExtensions.ExtensionLibraryPathResolver, 0);

            // Each rate cache is replaced only when its column exists. A missing column leaves the
            // earlier series in place.
            if (timeSeriesData.Columns.ContainsKey("Total Consumption Rate"))
            {
                Utility.ConsumptionRateCache = timeSeriesData.Columns["Total Consumption Rate"].Values.ConvertAll(x => (float)x);
            }

            if (timeSeriesData.Columns.ContainsKey("Total Demand Rate"))
            {
                Utility.DemandRateCache = timeSeriesData.Columns["Total Demand Rate"].Values.ConvertAll(x => (float)x);
            }

            // The results and monthly summary view models are replaced on every successful run.
            UtilityResultsViewModel = new UtilityResultsViewModel(results, timeSeriesData, null, false, null, null, 0);

            UtilityMonthlySummaryViewModel = new UtilityMonthlySummaryViewModel(results.ComplexGrid, timeSeriesData, homer.Problem.SimulationParameters.SystemControl.Year, null);

            // These getters read the utility caches rather than backing fields, so their changes
            // must be announced by hand.
            RaisePropertyChanged("BillDemand");
            RaisePropertyChanged("BillConsumption");
            RaisePropertyChanged("ComputedRates");
            RaisePropertyChanged("ShowUtilityBill");
            RaisePropertyChanged("ShowMonthlySummary");
            RaisePropertyChanged("ShowHeatMaps");
            // Cleanup runs last, after every result and time series has been read from the case.
            homer.Results.SensitivityCases[0].Cases[0].Cleanup();
        }

        /// <summary>
        /// Removes any sensitivity variables in the load ( besides the base case )
        /// </summary>
        private void ClearSensitivity(Electric load)
        {
            // Keeps only index 0, the base case, by removing from index 1 over and over. A count
            // of 3 takes two removals and a count of 1 or 0 takes none.
            while (load.ScaledAnnualAverageSensitivity.Count > 1)
            {
                load.ScaledAnnualAverageSensitivity.RemoveAt(1);
            }
        }
        #region Utility Bill Selection

        /// <summary>
        /// A new list is returned on each read. Its order fixes which index each Show flag compares
        /// against.
        /// </summary>
        public List<string> UtilityBillViewOptions => new List<string>() { "Utility Bill Graph", "Monthly Summary", "Heat Maps" };

        public string SelectedUtilityBillView
        {
            get => _selectedUtilityBillView;
            set
            {
                Set(ref _selectedUtilityBillView, value);
                // The Show flags depend on the selection, so they are raised by hand after it
                // changes.
                RaisePropertyChanged("ShowUtilityBill");
                RaisePropertyChanged("ShowMonthlySummary");
                RaisePropertyChanged("ShowHeatMaps");
            }
        }

        /// <summary>
        /// A panel shows only after rates have been computed and its option is selected.
        /// </summary>
        public bool ShowUtilityBill => ComputedRates && SelectedUtilityBillView == UtilityBillViewOptions[0];
        public bool ShowMonthlySummary => ComputedRates && SelectedUtilityBillView == UtilityBillViewOptions[1];
        public bool ShowHeatMaps => ComputedRates && SelectedUtilityBillView == UtilityBillViewOptions[2];
        #endregion
    }
}
