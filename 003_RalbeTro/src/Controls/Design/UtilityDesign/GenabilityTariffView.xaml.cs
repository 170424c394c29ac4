/*
 * Lets a user search utility tariffs by country and postal code, pick one, and load it into a
 * Utility object. GetTariffsForZipcode queries the tariff service, splits the results into
 * complete and distribution-only lists, and assigns ChooseDistributionOption. That setter chooses
 * which list to show, falling back to the other when the requested one has no supported tariff,
 * and calls UpdateTable to fill Tariffs and preselect the first supported entry. The
 * SelectedTariff setter keeps Valid in step and may open dialogs for tariffs that are not fully
 * supported. GetUtility then reads the full tariff, drops contracted rates, expands property
 * values and stores the result on the shared _utility.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalbeTro.Utils;
using ObvoMex.Model;
using ObvoMex.Services;
using BelviNia.Genability;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using BelviNia.Services;
using JalleTro;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for GenabilityTariffView.xaml
    /// </summary>
    public partial class GenabilityTariffView : UserControl
    {
        public GenabilityTariffView()
        {
            InitializeComponent();
        }
    }

    public class GenabilityTariffViewModel : TariffViewModel
    {
        private readonly TariffService _tariffService;

        /// <summary>
        /// Bound list for the table; UpdateTable points it at the CompleteTariffs or
        /// DistributionTariffs list object itself.
        /// </summary>
        private List<FindTariffsResult> _tariffs;
        private List<FindTariffsResult> _completeTariffs;
        private List<FindTariffsResult> _distributionTariffs;

        /// <summary>
        /// Library identifier passed as the first argument to both the FindTariffs and the
        /// ReadTariff call in this class.
        /// </summary>
        private readonly string _libraryId = "00000000-0000-0000-0000-000000000000";

        // If all tariffs that we get back for a given zip code are unsupported then...
        // We show an error message directing user towards tariff builder.
        private readonly string _noTariffsForZip = "BRINOTIA Grid doesn't yet support any tariffs in this postal code. Try defining your own tariff by clicking 'Build Tariff' or 'Import Tariff'.\n\nYou can also contact us at support@tariffhelp.example if there should be tariffs here or you'd like custom tariffs.";
        /// <summary>
        /// Wizard variant of the no-tariffs message, chosen wherever InWizard is true.
        /// </summary>
        private readonly string _noTariffsForZipWizard = "BRINOTIA Grid doesn't yet support any tariffs in this postal code. Try a different postal code within the Wizard, or exit out of the wizard and use the tree-view navigation on the left to define a Utility. The Utility interface will allow you to build a custom tariff.\n\nYou can also contact us at support@tariffhelp.example if you expect this postal code to have tariffs or if you would like to have a custom tariff built.";

        private string _zipcode;
        private FindTariffsResult _selectedTariff;
        private bool _tariffsReady;
        private readonly Utility _utility;
        private bool _valid;
        private Window _done;
        /// <summary>
        /// True when complete tariffs are shown, false for distribution-only tariffs;
        /// ChooseDistributionOption maps it to and from CompleteTariffsOption.
        /// </summary>
        private bool _completeTariffFlag;
        /// <summary>
        /// Set before a new search result is applied so UpdateTable skips the fallback notice on
        /// that automatic selection; UpdateTable clears it only if it reaches its end.
        /// </summary>
        private bool _firstUseOfTariffApplication;
        /// <summary>
        /// Records that the requested list had no supported tariff, so the other list is shown
        /// instead.
        /// </summary>
        private bool _originalSelectionHasNoTariffs;
        private bool _inWizard;

        private CountryCodeViewModel _selectedCountry = SupportedCountryCodes[0];

        private static readonly List<CountryCodeViewModel> SupportedCountryCodes = new List<CountryCodeViewModel>
        {
            new CountryCodeViewModel {Name = "United States", Code = "USA"},
            new CountryCodeViewModel {Name = "Mexico", Code = "MEX"},
            new CountryCodeViewModel {Name = "Canada", Code = "CAN"}
        };

        public GenabilityTariffViewModel()
        {
            // The double-click command expects the owning Window and the PDF command a link
            // string; other parameter types become null through the as casts.
            GetTariffsCommand = new RelayCommand(async _ => await GetTariffsForZipcode(), "Get Tariffs");
            TariffDoubleClickCommand = new RelayCommand(o => TariffDoubleClick(o as Window), "Tariff Double Click");
            ShowPdfCommand = new RelayCommand(o => ShowPdf(o as string), "Show tariff pdf");

            try
            {
                _tariffService = new TariffService(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email);
                _utility = LibraryService.Instance.CreateByName<Utility>("Genability");
            }
            catch (LibraryException)
            {
                MessageBox.Show(
                    "In order to download tariffs, it's necessary for BRINOTIA Grid to contact the library and it appears that we can't. A test url is http://library.tariffhelp.example/api/user, it will show the current date and time.",
                    "No cloud connection");
            }

            // Listens to its own notifications so a country change re-raises the properties
            // derived from SelectedCountry.
            PropertyChanged += OnPropertyChanged;

            if (ControlsViewModel.Brinotia?.Problem?.Locale == null) return;

            Zipcode = ControlsViewModel.Brinotia.Problem.Locale.Geocode?.PostalCode;
            // The locale country is matched by Name, not Code: "Canada" selects CAN, while a null
            // or unmatched country falls back to United States.
            SelectedCountry = SupportedCountryCodes.FirstOrDefault(x => x.Name == ControlsViewModel.Brinotia.Problem.Locale.Geocode?.Country) ?? SupportedCountryCodes[0];
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        protected void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Update derived properties if the country changes
            if (e.PropertyName == nameof(SelectedCountry))
            {
                // These three properties are computed from SelectedCountry with no backing field,
                // so bindings only refresh when notified here.
                RaisePropertyChanged(nameof(ShowZipCode));
                RaisePropertyChanged(nameof(ZipCodeText));
                RaisePropertyChanged(nameof(ZipCodeToolTip));
            }
        }

        public ICommand TariffDoubleClickCommand { get; }
        public ICommand GetTariffsCommand { get; }
        public ICommand ShowPdfCommand { get; }

        private void ShowPdf(string link)
        {
            // Only non-blank links containing "http" are opened; anything else, including null,
            // shows the no-information message.
            if(!string.IsNullOrWhiteSpace(link) && link.Contains("http"))
                AdService.HyperlinkRedirect(link, "tariffchooser");
            else MessageBox.Show("Sorry, there's no information available for this tariff");
        }

        /// <summary>
        /// The same Utility instance is filled and returned by each successful GetUtility call.
        /// </summary>
        public override Utility Utility => _utility;

        public string Zipcode
        {
            get { return _zipcode; }
            set { Set(ref _zipcode, value); }
        }

        public List<FindTariffsResult> Tariffs
        {
            get { return _tariffs;  }
            set { Set(ref _tariffs, value);}
        }

        public List<FindTariffsResult> DistributionTariffs
        {
            get { return _distributionTariffs; }
            set { Set(ref _distributionTariffs, value); }
        }

        public List<FindTariffsResult> CompleteTariffs
        {
            get { return _completeTariffs; }
            set { Set(ref _completeTariffs, value); }
        }

        public bool TariffsReady
        {
            get { return _tariffsReady;  }
            set { Set(ref _tariffsReady, value); }
        }

        /// <summary>
        /// Is the view valid so we can continue in the wizard?
        /// </summary>
        public override bool Valid => _valid;

        /// <summary>
        /// Used to indicate that we're all done
        /// </summary>
        public Window Done
        {
            get { return _done; }
            set { Set(ref _done, value); }
        }

        public bool InWizard
        {
            get { return _inWizard; }
            set { Set(ref _inWizard, value); }
        }

        /// <summary>
        /// Only a SupportStatus of Yes counts; TryIt, RequiresGenability or no selection give
        /// false, which blocks double-click completion and GetUtility.
        /// </summary>
        public bool TariffSelected => SelectedTariff?.SupportStatus == TariffSupportStatus.Yes;

        private void TariffDoubleClick(Window window)
        {
            // Assigning Done signals listeners that the choice is final; unsupported selections
            // leave Done unchanged.
            if (TariffSelected)
                Done = window;
        }

        public async Task<Utility> GetUtility()
        {
            // Every failure path returns null instead of throwing: no supported selection, no
            // cloud connection, a read error or a post-processing error.
            if (!TariffSelected)
                return null;

            // Check for cloud connection
            if (!CheckCloudConnected())
                return null;

            GenabilityUtilityModel model;
            try
            {
                model = await _tariffService.ReadTariff(_libraryId, SelectedTariff.MasterTariffId, readTariffGroups: false);
            }
            catch (Exception exc)
            {
                MessageBox.Show($"Error reading tariff from library {exc}\nPlease send snapshot to support@tariffhelp.example");
                // Failures are also sent to telemetry with the tariff id, name, provider name and
                // exception text.
                StaticBrinotiaBase.TelemetryClient.TrackEvent("Tariff Read Error", new Dictionary<string, string>
                {
                    {"id", SelectedTariff.MasterTariffId.ToString()},
                    {"name", SelectedTariff.Name },
                    {"lse", SelectedTariff.LseName },
                    { "exception", exc.ToString() },
                });
                return null;
            }

            // Handle contracted rates to leverage expansion of properties
            try
            {
                // Rates whose ChargeClass contains CONTRACTED are gathered first and removed in a
                // second loop, so Rates is not changed while being enumerated.
                var removeThese = new List<TariffRate>();
                if (model.Tariff.HasContractedRates)
                {
                    foreach (var rate in model.Tariff.Rates)
                    {
                        if (rate.ChargeClass != null &&
                            rate.ChargeClass.Contains("CONTRACTED"))
                        {
                            removeThese.Add(rate);
                        }
                    }
                    foreach (var rate in removeThese)
                    {
                        model.Tariff.Rates.Remove(rate);
                    }
                }

                // Expand "Any" values (called "Applicability" in the data rates)
                if (model.Tariff.Properties != null)
                {
                    foreach (var property in model.Tariff.Properties)
                    {
                        // Runs after the removal above, so the scan sees only the remaining rates;
                        // a null result leaves the property value as it was.
                        var newPropertyValue = TariffScan.GetApplicabilityValues(model.Tariff.Rates, property.KeyName, property.PropertyValue);
                        if (newPropertyValue != null)
                        {
                            property.PropertyValue = newPropertyValue;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show($"Error after reading tariff from library {exc}\nPlease send snapshot to support@tariffhelp.example");
                StaticBrinotiaBase.TelemetryClient.TrackEvent("Tariff Load Error", new Dictionary<string, string>
                {
                    {"id", SelectedTariff.MasterTariffId.ToString()},
                    {"name", SelectedTariff.Name },
                    {"lse", SelectedTariff.LseName },
                    { "exception", exc.ToString() },
                });
                return null;
            }

            // The shared _utility is updated in place, taking the tariff's name and code as its
            // Name and Abbreviation.
            _utility.Model = model;
            _utility.Name = model.Tariff.TariffName;
            _utility.Abbreviation = model.Tariff.TariffCode;
            return _utility;
        }

        public async Task<Utility> GetUtility(FindTariffsResult tariff)
        {
            // Sets the backing field directly, so unlike the SelectedTariff setter it raises no
            // notification, shows no dialog and leaves Valid unchanged.
            _selectedTariff = tariff;
            return await GetUtility();
        }

        public FindTariffsResult SelectedTariff
        {
            get { return _selectedTariff; }
            set
            {
                Set(ref _selectedTariff, value);
                // Valid is recomputed on every assignment, including null, and re-announced at the
                // end with TariffSelected.
                _valid = TariffSelected;

                // Notify user if selected tariff has unknown support status (2)
                if (SelectedTariff?.SupportStatus == TariffSupportStatus.TryIt)
                {
                    // Only a Yes answer records the vote event; No just closes the prompt and
                    // keeps the selection.
                    var ask = MessageBox.Show("The tariff you have selected is not supported by our algorithm.\n\nIf you need to model this tariff, please let us know, and we'll try to help.\n\nWould you like to vote for our team to support this tariff?", 
                        "Tariff Not Supported", MessageBoxButton.YesNo);
                    if (ask == MessageBoxResult.Yes)
                    {
                        // we're recording a telemetry to keep track of which tariffs users are requesting to be supported.
                        // we can use that for improvement, what tariffs to support first...
                        StaticBrinotiaBase.TelemetryClient.TrackEvent("Tariff Unsupported | Vote to support this tariff", new Dictionary<string, string>
                        {
                            {"id", SelectedTariff.MasterTariffId.ToString()},
                            {"name", SelectedTariff.Name },
                            {"lse", SelectedTariff.LseName}
                        }); 
                    }
                }
                else if (SelectedTariff?.SupportStatus == TariffSupportStatus.RequiresGenability)
                {
                    // Modal window with this view model as DataContext; the setter does not
                    // continue until it closes.
                    var window = new FutureVersionTariffWindow { Owner = Application.Current.MainWindow, DataContext = this };
                    window.ShowDialog();
                }

                RaisePropertyChanged(nameof(TariffSelected));
                RaisePropertyChanged(nameof(Valid));
            }
        }

        public IEnumerable<CountryCodeViewModel> Countries => SupportedCountryCodes;

        public CountryCodeViewModel SelectedCountry
        {
            get { return _selectedCountry; }
            set { Set(ref _selectedCountry, value); }
        }

        // Hide the zip code input for Mexico
        public bool ShowZipCode => SelectedCountry.Code != "MEX";

        /// <summary>
        /// USA gets the label Zip code, every other supported country Postal code.
        /// </summary>
        public string ZipCodeText => SelectedCountry.Code == "USA" ? "Zip code:" : "Postal code:";
        public string ZipCodeToolTip => SelectedCountry.Code == "USA" ? "Zip code" : "Postal code";

        public string SupportMeUrl
        {
            get
            {
                try
                {
                    // Formulate email content to submit to our support team using a browser
                    // mailto convention appears to only accept space as "%20" character -- the library
                    // code sends "+"
                    var form = new Dictionary<string, string>
                    {
                        {"subject", "Tariff Support Request"},
                        {"body", $"Dear BRINOTIA,\nPlease support tariff {SelectedTariff?.Name} - {SelectedTariff?.Abbreviation} ({SelectedTariff?.MasterTariffId}) supplied by {SelectedTariff?.LseName}.\nThank you."}
                    };

                    // FormUrlEncodedContent encodes spaces as '+', swapped here for %20, e.g.
                    // subject=Tariff%20Support%20Request; a literal plus is already %2B. Result
                    // blocks until the string is read.
                    return ("mailto:support@tariffhelp.example?" + new FormUrlEncodedContent(form).ReadAsStringAsync().Result).Replace("+","%20");
                }
                catch (Exception)
                {
                    // Any failure while building the query yields the bare mailto address.
                    return "mailto:support@tariffhelp.example";
                }
            }
        }

        /// <summary>
        /// Three lines: name and abbreviation, master tariff id, provider name; the values are
        /// empty when nothing is selected.
        /// </summary>
        public string SupportMe =>
            $"{SelectedTariff?.Name} - {SelectedTariff?.Abbreviation}\n{SelectedTariff?.MasterTariffId}\n{SelectedTariff?.LseName}";

        public CompleteTariffsOption ChooseDistributionOption
        {
            get
            {
                // Reports the list actually shown, which can differ from the last assigned value
                // after a fallback.
                return _completeTariffFlag ? CompleteTariffsOption.SameEntity : CompleteTariffsOption.SeparateEntities;
            }
            set
            {
                if (value == CompleteTariffsOption.SeparateEntities)
                {
                    // Trace: asking for SeparateEntities when DistributionTariffs holds only TryIt
                    // tariffs sets _completeTariffFlag true, showing complete tariffs instead;
                    // SameEntity mirrors this with CompleteTariffs. Both lists must already be
                    // filled by a search.
                    if (DistributionTariffs.Count == 0 || DistributionTariffs.All(x => x.SupportStatus != TariffSupportStatus.Yes))
                    {
                        _completeTariffFlag = true;
                        _originalSelectionHasNoTariffs = true;
                    }
                    else
                    {
                        _completeTariffFlag = false;
                        _originalSelectionHasNoTariffs = false;
                    }
                }
                else // value == CompleteTariffsOption.SameEntity
                {
                    if (CompleteTariffs.Count == 0 || CompleteTariffs.All(x => x.SupportStatus != TariffSupportStatus.Yes))
                    {
                        _completeTariffFlag = false;
                        _originalSelectionHasNoTariffs = true;
                    }
                    else
                    {
                        _completeTariffFlag = true;
                        _originalSelectionHasNoTariffs = false;
                    }
                }

                UpdateTable();
                // Raised explicitly because the effective option may differ from the assigned one.
                RaisePropertyChanged(nameof(ChooseDistributionOption));
            }
        }

        private void UpdateTable()
        {
            if (_completeTariffFlag)
                Tariffs = CompleteTariffs;
            else
                Tariffs = DistributionTariffs;

            // Report if there are no results and don't go any further.
            if (Tariffs == null || Tariffs.Count == 0)
            {
                // An empty list stops here, before _firstUseOfTariffApplication is cleared or
                // TariffsReady is set.
                MessageBox.Show(InWizard ? _noTariffsForZipWizard : _noTariffsForZip);
                return;
            }

            // If there are tariffs that the tariff service thinks we support then default
            // the selection to the first supported tariff.
 
            // TariffList is ordered so that the better tariffs appear first.
            // Pick the first one with support
            if (Tariffs.Any(x => x.SupportStatus == TariffSupportStatus.Yes))
            {
                // Sorting by SupportStatus keeps all Yes entries together with higher Frequency
                // first, so this picks the most frequent supported tariff; a Yes tariff opens no
                // setter dialog.
                SelectedTariff = Tariffs.FirstOrDefault(x => x.SupportStatus == TariffSupportStatus.Yes);
            }
            else
            {
                MessageBox.Show(InWizard ? _noTariffsForZipWizard : _noTariffsForZip);
                return;
            }

            // Pop up a message letting the user know that the original selection was empty but
            // that we switched to a tariff.
            if (_originalSelectionHasNoTariffs && !_firstUseOfTariffApplication)
            {
                // Shown only after a user-chosen option fell back; the text follows the list that
                // ended up shown.
                MessageBox.Show(_completeTariffFlag
                    ? "In this postal code, the Genability database provides only tariffs which represent the cost of both the electricity provider and the distribution utility. There are no tariffs that represent only the distribution utility."
                    : "The Genability database only provides distribution utility tariffs for this postal code. Select a distribution tariff and you may then specify the generation rate set by your electricity provider.");
            }

            _firstUseOfTariffApplication = false;

            TariffsReady = true;
        }

        private async Task GetTariffsForZipcode()
        {
            // Mexico needs no postal code; for other countries a blank code ends the search
            // silently.
            if (SelectedCountry.Code != "MEX" && string.IsNullOrWhiteSpace(Zipcode))
                return;

            // Check for cloud connection
            if (!CheckCloudConnected())
                return;

            try
            {
                using (new WaitCursor(false))
                {
                    // Mexico sends the literal MEX; other codes are upper-cased invariantly, e.g.
                    // a1b 2c3 becomes A1B 2C3.
                    var zip = SelectedCountry.Code == "MEX" ? "MEX" : Zipcode.ToUpperInvariant();
                    // The WaitCursor is disposed when the block ends, also when FindTariffs
                    // throws.
                    var tariffs = await _tariffService.FindTariffs(_libraryId, zip, readTariffGroups: false);

                    // Select the tariffs by 1) is complete, 2) support (better first), 3) frequency (descending)
                    CompleteTariffs = tariffs.Where(x => x.CountryCode == SelectedCountry.Code && x.IsCompleteTariff).OrderBy(x => x.SupportStatus).ThenByDescending(x => x.Frequency).ToList();
                    // Both lists keep only results whose CountryCode equals the selected Code,
                    // ordered by SupportStatus, then by descending Frequency.
                    DistributionTariffs = tariffs.Where(x => x.CountryCode == SelectedCountry.Code && !x.IsCompleteTariff).OrderBy(x => x.SupportStatus).ThenByDescending(x => x.Frequency).ToList();
                    _firstUseOfTariffApplication = true;
                    // Runs the option setter, which prefers complete tariffs unless none is
                    // supported, then fills the table through UpdateTable.
                    ChooseDistributionOption = CompleteTariffsOption.SameEntity;
                }
            }
            catch (Exception)
            {
                // Any failure, network errors included, shows the no-tariffs message for the
                // current mode.
                MessageBox.Show(InWizard? _noTariffsForZipWizard : _noTariffsForZip);
            }
        }

        /// <summary>
        /// Shared guard for the search and GetUtility: shows the connection message and returns
        /// false when the library reports no cloud connection.
        /// </summary>
        private bool CheckCloudConnected()
        {
            // Check for cloud connection
            if (!LibraryService.Instance.CloudConnected)
            {
                MessageBox.Show(
                    "In order to get tariffs, it's necessary for BRINOTIA Grid to contact the library and it appears that we can't. A test URL is http://library.tariffhelp.example/api/user. It will show the current date and time.",
                    "No cloud connection");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Country entry whose Code is compared with each result's CountryCode; ToString returns Name
    /// so list controls display it.
    /// </summary>
    public class CountryCodeViewModel
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public override string ToString() => Name;
    }

}
