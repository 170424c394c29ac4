/*
 * Backs a WPF tariff editor: it holds a GenabilityUtilityModel, shows its rates grouped into
 * consumption, demand, fixed and other views along with its properties and holiday calendar, and
 * offers commands that open modal dialogs to create, edit or delete rates and holidays, merge in
 * another tariff, attach a test load and compute a bill. Assigning Model numbers its rates from a
 * running counter and subscribes to model, tariff and rate-collection change events. Those
 * handlers mark the editor Modified, copy the tariff currency symbol into the thread culture and
 * rebuild the Properties list. Most edit paths change Model.Tariff directly and then call Update,
 * which drops the cached rate lists and tells bindings to re-read everything. Computing a bill
 * needs error-free properties, a test load and, for contracted tariffs, a contracted amount; it
 * then awaits UtilityViewModel.ComputeBill.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls.Tariff.Charts;
using RalbeTro.Controls.Tariff.Properties;
using RalbeTro.Controls.Tariff.TariffBuilder.RateEdit;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using static BelviNia.Model.Currency;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.LoadFancy;
using JalleTro;
using BelviNia.Utils;
using BelviNia.Services;
using RalbeTro.Controls.Design.Load;
using RalbeTro.Controls.Location;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Design.GapFiller;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    public class TariffEditViewModel : ViewModelBase
    {
        private GenabilityUtilityModel _model;
        private bool _modified;
        private IList<CurrencyInfo> _currencies;
        private double? _contractedRateAmount;
        /// <summary>
        /// Set only after the contracted demand dialog is confirmed, and never cleared, so the
        /// wizard can run at most once per instance of this view model.
        /// </summary>
        private bool _addedContractedDemand;
        /// <summary>
        /// Null means the list is rebuilt from Model.Tariff.Rates on the next read; Update sets
        /// both caches to null.
        /// </summary>
        private List<RateViewModel> _consumptionRateViewModels;
        private List<RateViewModel> _demandRateViewModels;
        private LoadViewModel _loadViewModel;
        private UtilityViewModel _utilityViewModel;
        /// <summary>
        /// Used here only as the source of the TimeZones list.
        /// </summary>
        private readonly LocationViewModel _locationViewModel = new LocationViewModel();
        /// <summary>
        /// Cleared and refilled by UpdateProperties whenever the model, its tariff or the tariff's
        /// property collection changes.
        /// </summary>
        public ObservableCollection<PropertyViewModel> Properties { get; } =
            new ObservableCollection<PropertyViewModel>();

        /// <summary>
        /// One dictionary is passed to every RateViewModel and TariffYearViewModel built here, so
        /// they all read and write the same int-to-Color map.
        /// </summary>
        private Dictionary<int, Color> RateColors { get; } =
            new Dictionary<int, Color>();

        /// <summary>
        /// Starts at 1 and only ever increments, even across Model assignments: a first model with
        /// 3 rates gets ids 1, 2 and 3, and a later model with 2 rates gets 4 and 5.
        /// </summary>
        private int TariffRateIdCounter { get; set; } = 1;

        	#region Constructor
		public TariffEditViewModel()
        {
            // Each command casts its parameter with "as", so a parameter of the wrong type reaches
            // the handler as null.
            NewRateCommand = new RelayCommand(o => NewRate(o as string), "");
            ContractedDemandCommand = new RelayCommand(ContractedDemandWizard, "");
            // A null or non-RateViewModel parameter becomes a null rate, which DeleteRate ignores.
            DeleteRateCommand = new RelayCommand(o => DeleteRate((o as RateViewModel)?.Rate), "");
            EditRateCommand = new RelayCommand(o => EditRate(o as RateViewModel), "");

            AddHolidayCommand = new RelayCommand(o => AddHoliday(o as string), "");
            DeleteHolidayCommand = new RelayCommand(o => DeleteHoliday(o as HolidayViewModel), "");
            EditHolidayCommand = new RelayCommand(o => EditHoliday(o as HolidayViewModel), "");
            MergeTariffCommand = new RelayCommand(o => MergeTariff(), "Merge tariff");
            // These two act on Model directly and do not set Modified or call Update from here.
            AddGenerationCommand = new RelayCommand(o => CombineTariffsUtils.AddGenerationRate(Model), "Add generation rate");
            RemoveGenerationCommand = new RelayCommand(o => CombineTariffsUtils.RemoveGenerationRate(Model), "Remove generation rate");
            LoadWizardCommand = new RelayCommand(LoadWizard, "TB load wiz");
            ImportLoadCommand = new RelayCommand(ImportLoad, "TB import load");
            ComputeBillCommand = new RelayCommand(ComputeBill, "tb bill");
            RemoveLoadCommand = new RelayCommand(RemoveLoad, "TB remove load");

            // The view model listens to its own notifications so that a change to Model, or to the
            // cached consumption list, can chain into re-subscription and dependent notifications.
            PropertyChanged += MainWindowViewModel_PropertyChanged;
        }
        #endregion

        #region Control Methods

        private void MainWindowViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The Consumption and ConsumptionRates wrappers are rebuilt on each read, so raising
            // their names is enough to refresh the charts and tables.
            if (e.PropertyName == nameof(ConsumptionRateViewModels))
            {
                RaisePropertyChanged(nameof(Consumption));
                RaisePropertyChanged(nameof(ConsumptionRates));
            }

            if (e.PropertyName == nameof(Model))
            {
                // Each null check stops the wiring at the first missing level, so a model without
                // a tariff gets only its own handler and no currency or property refresh.
                if (Model == null)
                    return;
                Model.PropertyChanged += Model_PropertyChanged;
                if (Model.Tariff == null)
                    return;
                Model.Tariff.PropertyChanged += Tariff_PropertyChanged;
                if (Model.Tariff.Rates == null)
                    return;

                Update();

                // When no currency code matches, FirstOrDefault yields null and SetThreadCurrency
                // leaves the culture unchanged.
                SetThreadCurrency(Currencies.FirstOrDefault(x => x.Code == Model.Tariff.Currency));

                // Called after Update so the property view models are built against the fresh rate
                // lists.
                UpdateProperties(Model);
            }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A replaced Tariff object has no handler yet, so one is attached here and the
            // currency and property list are refreshed from it.
            if (e.PropertyName == nameof(Model.Tariff))
            {
                Model.Tariff.PropertyChanged += Tariff_PropertyChanged;
                SetThreadCurrency(Currencies.FirstOrDefault(x => x.Code == Model.Tariff.Currency));

                UpdateProperties(Model);
            }

            // Any model property change, including a Tariff swap, marks the editor as modified.
            Modified = true;
        }

        private void RatesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Raises every rate grouping because an added or removed rate may belong to any of the
            // four rate types.
            RaisePropertyChanged(nameof(Consumption));
            RaisePropertyChanged(nameof(ConsumptionRates));

            RaisePropertyChanged(nameof(Demand));
            RaisePropertyChanged(nameof(DemandRates));

            RaisePropertyChanged(nameof(FixedRates));
            RaisePropertyChanged(nameof(OtherRates));
        }

        private void Tariff_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps the thread culture's currency symbol in step with the tariff's currency code.
            if (e.PropertyName == nameof(Model.Tariff.Currency))
            {
                SetThreadCurrency(Currencies.FirstOrDefault(x => x.Code == Model.Tariff.Currency));
            }

            if (e.PropertyName == nameof(Model.Tariff.Properties))
            {
                // A newly assigned property collection gets a handler that rebuilds the Properties
                // list on every add, remove or replace within it.
                Model.Tariff.Properties.CollectionChanged += (s, a) =>
                {
                    UpdateProperties(Model);
                };
            }

            // Any tariff property change marks the editor as modified.
            Modified = true;
        }

        #endregion

        #region Observable Properties

        public GenabilityUtilityModel Model
        {
            get => _model;
            set
            {
                // The body runs only when Set returns true, so assigning the same model again does
                // not renumber its rates or attach more handlers.
                if (Set(ref _model, value))
                {
                    if (Model?.Tariff?.Rates != null)
                        foreach (TariffRate rate in Model.Tariff.Rates)
                        {
                            // Gives every loaded rate a fresh id from the shared counter; EditRate
                            // keeps that id when it replaces a rate.
                            rate.TariffRateId = TariffRateIdCounter++;
                        }

                    if (Model != null)
                        Model.PropertyChanged += Model_PropertyChanged;
                    if (Model?.Tariff?.Rates != null)
                        Model.Tariff.Rates.CollectionChanged += RatesChanged;
                }
            }
        }

        /// <summary>
        /// Built once on first read from the global currency table and reused after that.
        /// </summary>
        public IList<CurrencyInfo> Currencies => _currencies ?? (_currencies = BelviNia.Model.Currency.Currencies.Values.ToList());

        #endregion

        #region Observable Commands

        public ICommand NewRateCommand { get; }

        public ICommand ContractedDemandCommand { get; }

        public ICommand EditRateCommand { get; }
        public ICommand DeleteRateCommand { get; }

        public ICommand AddHolidayCommand { get; }
        public ICommand EditHolidayCommand { get; }
        public ICommand DeleteHolidayCommand { get; }
        public ICommand MergeTariffCommand { get; }
        public ICommand AddGenerationCommand { get; }
        public ICommand RemoveGenerationCommand { get; }
        public ICommand LoadWizardCommand { get; }
        public ICommand ImportLoadCommand { get; }
        public ICommand ComputeBillCommand { get; }
        public ICommand RemoveLoadCommand { get; }

        #endregion

        #region Tariff Run Handling

        private void LoadWizard()
        {
            // Both callbacks are no-ops, so the only result taken from the wizard is the load left
            // on its LoadStep.
            var vm = LoadWizardViewModel.StartWizard(s => { }, b => { });
            // A cancelled or empty wizard leaves any existing test load in place.
            if (vm.LoadStep.Load != null)
            {
                LoadViewModel = new LoadViewModel(vm.LoadStep.Load);
                RaisePropertyChanged(nameof(HasTestLoad));
            }
        }

        private void ImportLoad()
        {
            // Import(true) starts the file import; an empty or whitespace filename means nothing
            // was chosen, and the method stops before opening the gap-filler dialog.
            var gvm = new GapFillerViewModel(2007);
            gvm.Import(true);
            if (string.IsNullOrWhiteSpace(gvm.Filename))
                return;

            var window = new GapFillerWindow { DataContext = gvm, Owner = Application.Current.MainWindow };
            var result = window.ShowDialog();
            if (result == true && gvm.HasData)
            {
                // The filled series is wrapped as an imported electric load, with the import's
                // start year passed as both year arguments.
                var load = new Electric(new Imported(gvm.GetFilledTimeSeries(), gvm.StartDate.Year, gvm.StartDate.Year)) { Name = "Test Load" };
                LoadViewModel = new LoadViewModel(load);
                // notify
                RaisePropertyChanged(nameof(HasTestLoad));
            }
        }

        private void RemoveLoad()
        {
            // The computed bill depends on the load, so both are cleared together and both flags
            // are re-raised.
            LoadViewModel = null;
            UtilityViewModel = null;
            RaisePropertyChanged(nameof(HasTestLoad));
            RaisePropertyChanged(nameof(HasComputedRates));
        }

        private async void ComputeBill()
        {
            // Three guards run in order, and each shows an error box and stops: property errors
            // first, then a missing test load, then a contracted tariff that has no contracted
            // amount.
            if (Model.Tariff.Properties.Any(p => p.HasErrors))
            {
                MessageBox.Show(Application.Current.MainWindow, "Please check the Rate Settings tab for errors or missing entries.",
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (!HasTestLoad)
            {
                MessageBox.Show(Application.Current.MainWindow, "Please add a load in the 'Specify Load' tab.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (Model.Tariff.HasContractedRates && !ContractedRateAmount.HasValue)
            {
                MessageBox.Show(Application.Current.MainWindow, "Please add a rate in the 'Generation Rate' tab.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Clears the previous result and raises HasComputedRates so the old bill disappears
            // before the new computation starts.
            UtilityViewModel = null;
            RaisePropertyChanged(nameof(HasComputedRates));

            // this will speed it up...
            StaticHomerBase.PreserveArtifacts = true;

            // create the utility component
            var utility = new BelviNia.Model.Components.Utility.Utility() { Model = Model, ConsiderSystemsWithoutGrid = false };
            // The utility component takes its display name and abbreviation from the tariff name
            // and code.
            utility.Name = Model.Tariff.TariffName;
            utility.Abbreviation = Model.Tariff.TariffCode;

            // create a view model
            UtilityViewModel = new UtilityViewModel(utility);

            // Changed so that we send a contracted demand using the design algorithm
            if (Model.Tariff.HasContractedRates)
                UtilityViewModel.ContractedRateAmount = ContractedRateAmount;

            // launch bill computation in a separate task - UI will update
            try
            {
                // LoadViewModel.Load is cast with "as", so a non-Electric load reaches ComputeBill
                // as null; any exception from the computation lands in the catch, and
                // HasComputedRates stays false.
                await UtilityViewModel.ComputeBill(LoadViewModel.Load as Electric);
                // notify
                RaisePropertyChanged(nameof(HasComputedRates));
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, "Computing Tariff Bill is not possible.\nPlease contact support@vendor.example", "Compute Tariff Bill Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// True once the load wizard or an import has produced a load, and false again after
        /// RemoveLoad.
        /// </summary>
        public bool HasTestLoad => LoadViewModel != null;

        public double? ContractedRateAmount
        {
            get => _contractedRateAmount;
            set => Set(ref _contractedRateAmount, value);
        }

        /// <summary>
        /// Comparing with true turns a missing UtilityViewModel (null) into false.
        /// </summary>
        public bool HasComputedRates => UtilityViewModel?.ComputedRates == true;

        public bool HasRateSettings => Properties?.Any() == true;

        private void UpdateProperties(GenabilityUtilityModel gum)
        {
            // Gathers the view models of all four rate groups so each property view model can
            // refer to the rates that use it; the fixed and other groups are built fresh on this
            // read.
            var rateViewModels = ConsumptionRateViewModels
                .Concat(DemandRateViewModels)
                .Concat(FixedRates.RateViewModels)
                .Concat(OtherRates.RateViewModels)
                .ToArray();

            // Cleared first, so a tariff whose Properties is null ends with an empty list and
            // HasRateSettings becomes false.
            Properties.Clear();
            if (gum.Tariff.Properties != null)
            {                
                foreach (var property in gum.Tariff.Properties)
                {
                    // Create can return null for a property it does not handle, and such
                    // properties are left out of the list.
                    var propertyViewModel = PropertyViewModel.Create(property, gum.Tariff, rateViewModels, false);
                    if (propertyViewModel != null)
                    {
                        propertyViewModel.CreateToolTip(gum.Tariff, property, rateViewModels);
                        Properties.Add(propertyViewModel);
                    }
                }
                // Sorted after all adds, so the displayed order comes from the sort and not from
                // the tariff's own order.
                Properties.Sort();
            }
        }

        public LoadViewModel LoadViewModel
        {
            get => _loadViewModel;
            set => Set(ref _loadViewModel, value);
        }

        public UtilityViewModel UtilityViewModel
        {
            get => _utilityViewModel;
            set => Set(ref _utilityViewModel, value);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Set to true by every change handler and editing action in this class.
        /// </summary>
        private bool Modified
        {
            get => _modified;
            set => Set(ref _modified, value);
        }

        private void DeleteRate(TariffRate rate)
        {
            // A null rate, for example from a DeleteRateCommand parameter that is not a
            // RateViewModel, is ignored.
            if (rate == null)
                return;
            // Removing from Rates also triggers RatesChanged; Update then drops the cached lists
            // so they are rebuilt without the rate.
            Model.Tariff.Rates.Remove(rate);
            Modified = true;
            Update();
        }

        private List<string> GetRatchetQuantityKeys(string formula)
        {
            // Parses each ratchet reference in the formula, splits it, and keeps only Item1 of
            // each split, so one key is returned per reference in the order they were found.
            return DemandRateEditViewModel.ParseRatchetFormulaRefs(formula).Select(k => DemandRateRatchetViewModel.SplitRatchetFormulaRef(k).Item1).ToList();
        }

        private void EditRate(RateViewModel rvm)
        {
            if (rvm == null)
                return;
            try
            {
                var rate = rvm.Rate;
                TariffProperty quantityProperty = null;
                // First throws when no tariff property has the rate's quantity key, and that
                // exception ends in the catch below with the rate-edit error box.
                if (!string.IsNullOrWhiteSpace(rate.QuantityKey))
                {
                    quantityProperty = Model.Tariff.Properties.First(x => x.QuantityKey == rate.QuantityKey);
                }

                // The edit context gets the tariff's properties, variable rates, seasons and
                // lookback time-of-use ids; BrinotiaRate is true when the master tariff id is at
                // or above the TariffBuilder threshold.
                var viewModel = RateEditViewModel.Create(new RateEditContext()
                {
                    Rate = rate,
                    QuantityKeyProperty = quantityProperty,
                    PropertiesList = Model.Tariff.Properties,
                    VariableRatesList = Model.VariableRates,
                    BrinotiaRate = Model.Tariff.MasterTariffId >= BrinotiaTariffVersion.TariffBuilderMasterTariffId,
                    SeasonsList = Model.Seasons,
                    LookbackTimeOfUses = Model.LookbackTimeOfUseIds
                });

                // Anything other than an explicit OK leaves the original rate untouched.
                var result = new RateEditWindow { Owner = Application.Current.MainWindow, DataContext = viewModel }.ShowDialog();
                if (result != true)
                    return;

                // The edited rate replaces the old one at the same position: a rate at index 2 is
                // removed and its replacement is inserted back at index 2.
                var index = Model.Tariff.Rates.IndexOf(rate);
                DeleteRate(rate);
                var rv = viewModel.GetRate();
                // this ensures that even if the user changes the type of rate the id will be the same which will help with merging
                rv.Rate.TariffRateId = rate.TariffRateId;
                AddRate(rv, index);
                Modified = true;
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("There is a problem editing this rate. \n " + e.Message + " \n Please contact support@vendor.example",
                    "Rate Edit Error", MessageBoxButton.OK);
            }
        }

        private void NewRate(string kind)
        {
            // New rates get only the kind chosen by the command parameter plus the tariff's
            // properties, variable rates and seasons; unlike EditRate, no lookback time-of-use ids
            // or Brinotia flag are passed.
            var viewModel = RateEditViewModel.Create(new RateEditContext()
            {
                CreateNew = true,
                Kind = kind,
                PropertiesList = Model.Tariff.Properties,
                VariableRatesList = Model.VariableRates,
                SeasonsList = Model.Seasons
            });
            var result = new RateEditWindow { Owner = Application.Current.MainWindow, DataContext = viewModel }.ShowDialog();
            if (result != true)
                return;
            // Marked modified and given an id as soon as the dialog is confirmed, before the check
            // below can reject the rate.
            Modified = true;

            var rv = viewModel.GetRate();
            rv.Rate.TariffRateId = TariffRateIdCounter++;

            // some rates are defined by GSU's and must be specified during wizard
            // at the moment, only TimeDistrictCapacity rates do so
            if (rv.Rate.VariableRateKey != null && rv.ImportedRate == null)
            {
                // A rate with a variable rate key but no imported rate is shown as an error and is
                // not added.
                System.Windows.MessageBox.Show("There is a problem adding this rate. Please contact support@vendor.example",
                    "Rate Add Error", MessageBoxButton.OK);
                return;
            }

            // With no index, AddRate appends the rate at the end.
            AddRate(rv);
        }

        private void AddRate(RateEditResult rv, int? index = null)
        {
            // A null index means append: Insert at Rates.Count places the rate after the last one.
            if (rv.Rate != null)
                Model.Tariff.Rates.Insert(index ?? Model.Tariff.Rates.Count, rv.Rate);
            // Quantity and ratchet properties go through AddOrReplace, so each quantity key stays
            // unique in the tariff.
            if (rv.QuantityProperty != null)
                AddOrReplace(rv.QuantityProperty, Model.Tariff);
            rv.RatchetProperties?.ForEach(rp => AddOrReplace(rp, Model.Tariff));
            rv.RatchetSeasons?.ForEach(rs => Model.Seasons.Add(rs));  // seasons have no key and are never replaced
            rv.RatchetLookbackTous?.ForEach(lt => Model.LookbackTimeOfUseIds.Add(lt));
            // A quantity time-of-use and an imported variable rate are added only when the edit
            // result supplies them; nothing here removes an older entry.
            if (rv.QunatityTimeOfUse != null)
                Model.LookbackTimeOfUseIds.Add(rv.QunatityTimeOfUse);
            if (rv.ImportedRate != null)
                Model.VariableRates.Add(rv.ImportedRate);

            // Rebuilds the cached lists and refreshes all bindings after the insert.
            Update();
        }

        // quantity keys must be unique within a tariff
        private void AddOrReplace(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff)
        {
            // ToList takes a snapshot of the matches before removing them, because removing while
            // enumerating the live collection would throw; with two existing properties keyed the
            // same, both are removed and the new one is appended.
            foreach (var p in tariff.Properties.Where(p => p.QuantityKey == property.QuantityKey).ToList())
                tariff.Properties.Remove(p);    // ReplaceRange is not implemented on ObservableCollection
            tariff.Properties.Add(property);
        }

        private void ContractedDemandWizard()
        {
            // The block applies to this instance only; a new TariffEditViewModel starts with the
            // flag cleared.
            if (_addedContractedDemand)
            {
                MessageBox.Show("The contracted demand wizard can only be run once on a new rate.");
                return;
            }

            var viewModel = new ContractedDemandViewModel(Model);
            var result = new ContractedDemandWindow { Owner = Application.Current.MainWindow, DataContext = viewModel }.ShowDialog();
            // A cancelled dialog does not set the flag, so the wizard can be tried again.
            if (result != true)
                return;
            _addedContractedDemand = true;

            // Properties and rates from the wizard are appended, without the key de-duplication
            // that AddOrReplace does.
            foreach (var property in viewModel.GetProperties())
                Model.Tariff.Properties.Add(property);

            foreach (var rate in viewModel.GetRates())
                Model.Tariff.Rates.Add(rate);

            // PropertyKeys is replaced with a new list, so any keys already on the model are
            // dropped before the wizard's keys are added.
            Model.PropertyKeys = new List<PropertyKey>();
            foreach (var key in viewModel.GetPropertyKeys())
                Model.PropertyKeys.Add(key);

            Update();
        }

        private void Update()
        {
            // Nulling the consumption cache goes through Set, whose notification reaches
            // MainWindowViewModel_PropertyChanged; the demand setter raises its dependents itself.
            ConsumptionRateViewModels = null;
            DemandRateViewModels = null;
            // An empty property name tells WPF bindings that every property may have changed, so
            // all groups, holidays and settings are read again.
            RaisePropertyChanged(string.Empty);
        }

        #endregion

        private List<RateViewModel> ConsumptionRateViewModels
        {
            // Built lazily from the tariff's rates, keeping only whole-year consumption rates; a
            // model without a tariff leaves the cache null.
            get => _consumptionRateViewModels ??
                   (_consumptionRateViewModels =
                   Model?.Tariff?.Rates
                             .Select(x => new RateViewModel(x, Model?.Tariff?.GetUnits(x), RateColors, EditRateCommand, DeleteRateCommand))
                             .Where(x => x.RateType == RateType.Consumption && x.WholeYear)
                             .OrderBy(x => x.WholeYear)
                             .ToList());
            // Set raises a ConsumptionRateViewModels notification, which the constructor's handler
            // turns into Consumption and ConsumptionRates notifications.
            set => Set(ref _consumptionRateViewModels, value);
        }

        /// <summary>
        /// A new year view model is built on every read from the cached list and the shared colour
        /// map.
        /// </summary>
        public TariffYearViewModel Consumption =>
            new TariffYearViewModel(ConsumptionRateViewModels, 2018, RateColors);

        public TariffRateViewModel ConsumptionRates =>
            new TariffRateViewModel(ConsumptionRateViewModels) { Editor = true };

        private List<RateViewModel> DemandRateViewModels
        {
            // Same lazy rebuild as the consumption cache, keeping only whole-year demand rates.
            get => _demandRateViewModels ??
                   (_demandRateViewModels = Model?.Tariff?.Rates
                        .Select(x => new RateViewModel(x, Model?.Tariff?.GetUnits(x), RateColors, EditRateCommand, DeleteRateCommand))
                        .Where(x => x.RateType == RateType.Demand && x.WholeYear).ToList());
            set
            {
                // Assigns the field directly and raises Demand and DemandRates itself instead of
                // going through Set.
                _demandRateViewModels = value;
                RaisePropertyChanged(nameof(Demand));
                RaisePropertyChanged(nameof(DemandRates));
            }
        }

        public TariffYearViewModel Demand =>
            new TariffYearViewModel(DemandRateViewModels, 2018, RateColors);

        public TariffRateViewModel DemandRates =>
            new TariffRateViewModel(DemandRateViewModels) { Editor = true };
        
        /// <summary>
        /// Not cached: each read builds new RateViewModels for the whole-year fixed rates.
        /// </summary>
        public TariffRateViewModel FixedRates =>
            new TariffRateViewModel(Model?.Tariff?.Rates
                .Select(x => new RateViewModel(x, Model?.Tariff?.GetUnits(x), RateColors, EditRateCommand, DeleteRateCommand))
                .Where(x => x.RateType == RateType.Fixed && x.WholeYear).ToList()) { Editor = true };

        /// <summary>
        /// Not cached: each read builds new RateViewModels for the whole-year rates of type Other.
        /// </summary>
        public TariffRateViewModel OtherRates =>
            new TariffRateViewModel(Model?.Tariff?.Rates
                                             .Select(x => new RateViewModel(x, Model?.Tariff?.GetUnits(x), RateColors, EditRateCommand, DeleteRateCommand))
                                             .Where(x => x.RateType == RateType.Other && x.WholeYear)
                                             .ToList()) { Editor = true };

        private void SetThreadCurrency(CurrencyInfo info)
        {
            // A null currency, as when no code matched, leaves the culture unchanged.
            if (info == null)
                return;

            // The current culture is cloned and only its currency symbol changed, so dates,
            // decimals and other number formats keep their settings.
            var culture = (System.Globalization.CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            culture.NumberFormat.CurrencySymbol = info.Symbol;

            // The current thread and the process-wide defaults for new threads all receive the
            // same culture, so currency text looks the same wherever it is formatted.
            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
            RaisePropertyChanged("CurrencySymbol");
        }

        public TimeZoneInfo TimeZone
        {
            // The tariff stores an IANA time zone id; it is converted to a Windows id and looked
            // up through the service's Safe variant of FindSystemTimeZoneById.
            get => TimeZoneService.FindSystemTimeZoneByIdSafe(TimeZoneService.IanaToWindows(Model.Tariff.TimeZone));
            // Writes back the IANA form of the chosen Windows zone's id, so Model.Tariff must
            // exist when this is set.
            set => Model.Tariff.TimeZone = TimeZoneService.WindowsToIana(value.Id);
        }

        public IList<TimeZoneInfo> TimeZones => _locationViewModel.TimeZones;

        #region Holidays

        private void EditHoliday(HolidayViewModel hvm)
        {
            // create the copy
            var hvmToEdit = new HolidayEditViewModel(hvm.HolidayCalendar);

            // The edit dialog works on a HolidayEditViewModel built from the selected holiday;
            // cancelling leaves the calendar as it was.
            var result = new RateEditWindow { Owner = Application.Current.MainWindow, DataContext = hvmToEdit }.ShowDialog();
            if (result != true)
                return;

            try
            {   // Need to find the calendar, so verify first if the calendar exists
                // Only the first calendar is searched, and the edit is applied only if the
                // selected holiday is still in it.
                if (Model.Calendars.Count > 0 && Model.Calendars[0].Calendars.Count > 0 && 
                    Model.Calendars[0].Calendars.Any(item => item == hvm.HolidayCalendar))
                {
                    // The old entry is removed and a clone of the edited holiday is appended, so
                    // an edited holiday moves to the end of the list.
                    DeleteHoliday(hvm);
                    Model.Calendars[0].Calendars.Add(hvmToEdit.GetHoliday().Clone());
                    Modified = true;
                    Update();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("There is a problem editing this holiday. \n " + e.Message + " \n Please contact support@vendor.example",
                    "Holiday Edit Error", MessageBoxButton.OK);
            }
        }

        private void DeleteHoliday(HolidayViewModel hvm)
        {
            if (hvm == null){ return; }

            try
            {   // Need to find the calendar, so verify first if the calendar exists
                // The same guards as EditHoliday: a missing or empty first calendar, or a holiday
                // not found in it, makes the delete do nothing.
                if (Model.Calendars.Count > 0 && Model.Calendars[0].Calendars.Count > 0 &&
                    Model.Calendars[0].Calendars.Any(item => item == hvm.HolidayCalendar))
                {
                    // Builds a copy without the holiday and assigns the copy back to Calendars,
                    // rather than removing from the existing list in place.
                    var calTemp = Model.Calendars[0].Calendars.ToList();
                    calTemp.Remove(hvm.HolidayCalendar);
                    Model.Calendars[0].Calendars = calTemp;
                    Modified = true;
                    Update();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("There is a problem deleting this holiday. \n " + e.Message + " \n Please contact support@vendor.example",
                    "Holiday Deletion Error", MessageBoxButton.OK);
            }            
        }

        private void AddHoliday(string v)
        {
            try
            {
                // Creates the calendar list, and if it is empty a single "Holidays" calendar, so
                // index 0 exists before the dialog opens.
                if (Model.Calendars == null)
                    Model.Calendars = new List<BelviNia.Genability.Model.Tariff.Calendar>();
                // We can safely assume that we can only have 1 calendar on the model
                if (Model.Calendars.IsEmpty())
                    Model.Calendars.Add(new BelviNia.Genability.Model.Tariff.Calendar()
                    {
                        Name = "Holidays",
                        CalendarId = 900,
                        Calendars = new List<CalendarResult>()
                    });
                // The dialog receives the event ids already present in the first calendar.
                var viewModel = new HolidayEditViewModel((from CalendarResult c in Model.Calendars[0].Calendars select c.CalendarEventId));
                var result = new RateEditWindow { Owner = Application.Current.MainWindow, DataContext = viewModel }.ShowDialog();
                if (result != true)
                    return;

                // An empty list is replaced with a fresh one before the new holiday's clone is
                // added.
                if (Model.Calendars[0].Calendars.Count == 0)
                    Model.Calendars[0].Calendars = new List<CalendarResult>();
                Model.Calendars[0].Calendars.Add(viewModel.GetHoliday().Clone());
                Modified = true;
                Update();
            }
            catch (Exception e)
            {
                MessageBox.Show("There is a problem adding this holiday. \n " + e.Message + " \n Please contact support@vendor.example",
                    "Holiday Add Error", MessageBoxButton.OK);
            }  
        }

        /// <summary>
        /// Flattens the events of every calendar into one list; each date is parsed with
        /// AdjustToUniversal and formatted as a two-digit day, the full month name in the current
        /// culture and a four-digit year.
        /// </summary>
        public IEnumerable<HolidayViewModel> Holidays =>
            Model?.Calendars?.SelectMany(c => c.Calendars.Select(z => new HolidayViewModel()
            {
                HolidayCalendar = z,
                HolidayDate = DateTime.Parse(z.StartDateTime, null, System.Globalization.DateTimeStyles.AdjustToUniversal).ToString("dd MMMM yyyy"),
                HolidayName = z.EventName
            }));

        #endregion

        #region Merging of Utilities
        private async void MergeTariff()
        {
            var viewModel = new GetTariffViewModel();

            // Cancelling the chooser leaves the model unchanged and not marked modified.
            var result = new GetTariffWindow { Owner = Application.Current.MainWindow, DataContext = viewModel, Height = 500, Width = 1000, Title = "Choose Utility" }.ShowDialog();
            if (result != true)
                return;
            // Marked modified before the merge is tried, so it stays set even when the merge
            // throws.
            Modified = true;

            try
            {
                // The chosen utility's model is cast with "as", so a model of another type arrives
                // at CombineTariffs as null.
                var importedUtilityModel = (await viewModel.GetUtility()).Model as GenabilityUtilityModel;
                CombineTariffsUtils.CombineTariffs(Model, importedUtilityModel);
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, "Combining these tariffs failed:\n" + e.Message + "\nPlease contact support@vendor.example", "Combine Tariffs Error", MessageBoxButton.OK);
            }

            // Runs whether or not the merge succeeded, followed by Update to refresh all bindings.
            BrinotiaTariffVersion.CorrectTariffBuilderBugs(Model);
            Update();
        }

        #endregion
    }
}
