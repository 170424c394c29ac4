/*
 * Drives the location setup screen by turning map picks, typed coordinates, address searches and
 * chosen predictions into the shared problem's latitude and longitude. Every path ends in
 * SetLocation, which writes the locale, moves the map marker and center, fills in time zone,
 * geocode and name from the time-zone and geocoding services, and raises change notices. Handlers
 * on the shared state, on Homer and on the locale keep the map in step with edits made elsewhere,
 * and Dispose must run to detach them. Ad text is loaded lazily on first read. Online resources
 * for the current spot can be queried and downloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RalbeTro.Controls.Location;
using ObvoMex.Services;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using BelviNia.Services;
using BelviNia.Utils;
using JalleTro;
using Microsoft.ApplicationInsights;
using Telerik.Windows.Controls.Map;

namespace RalbeTro.Controls.Design {
    /// <summary>Setup view model.</summary>
    public class SetupViewModel : DesignViewModel, IDisposable {
        /// <summary>
        /// Created on the first AdContent read that starts a fetch, and reused after that.
        /// </summary>
        private AdService _adService;
        private const string _url = "https://users.adservice.example/api/v1/ads";
        /// <summary>
        /// True while a fetch is pending, so the AdContent getter doesn't start a second one.
        /// </summary>
        private bool _adInProcess;
        private string _adContent;
        /// <summary>
        /// Kept in a field so Dispose can remove the same delegate; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private PropertyChangedEventHandler _localePropertyChanged;
        /// <summary>Constructor.</summary>
        public SetupViewModel() {}

        /// <summary>Constructor.</summary>
        public SetupViewModel(SolviVelblem homer) {
            SetLocationCommand = new RelayCommand(async o => await SetLocation(o), "Setup Location");
            SearchAddressCommand = new RelayCommand(async o => await SearchAddress(), "Setup Search");
            ShowResourcesCommand = new RelayCommand(async () => await ShowResources(), "Setup Resources");
            // The parameter arrives as object, and anything that isn't a string reaches
            // UpdatePredictions as null, which clears the list.
            UpdatePredictionsCommand = new RelayCommand(async t => await UpdatePredictions(t as string), "Grid Wizard update predictions");
            // A non-string parameter becomes null, and SelectPrediction then does nothing.
            SelectPredictionCommand = new RelayCommand(async t => await SelectPrediction(t as string), "Grid Wizard select prediction");

            ControlsViewModel.Homer.PropertyChanged += HomerOnPropertyChanged;
            // Runs deferred through CallLater and reacts only to Latitude or Longitude edits,
            // passing the locale's values back through SetLocation so the marker, center and time
            // zone follow.
            _localePropertyChanged = (sender, args) => CallLater(
                async () => {
                    if (args.PropertyName == "Latitude" || args.PropertyName == "Longitude") {
                        await SetLocation((double) ControlsViewModel.Homer.Problem.Locale.Latitude.GetInDegrees(),
                                          (double) ControlsViewModel.Homer.Problem.Locale.Longitude.GetInDegrees());
                        RaisePropertyChanged("MapCenter");
                    }
                });
            ControlsViewModel.Homer.Problem.Locale.PropertyChanged += _localePropertyChanged;
            ControlsViewModel.StateChanged += OnStateChanged;

            // Puts the marker and map center on the locale as loaded, before any user action.
            UpdateMarker();
        }

        private void OnStateChanged(object sender, EventArgs eventArgs) {
            // ZoomLevel reads from the shared state object, so any state change is reported as a
            // zoom change for the binding to re-read.
            RaisePropertyChanged("ZoomLevel");
        }

        /// <summary>
        /// async void because it is an event handler; the try/catch keeps failures from SetLocation
        /// away from the event source and only traces them.
        /// </summary>
        private async void HomerOnPropertyChanged(object sender, PropertyChangedEventArgs args) {
            try {
                // A replaced Problem carries its own locale, so the map is re-aimed at that
                // locale's coordinates.
                if (args.PropertyName == "Problem") {
                    await SetLocation((double)ControlsViewModel.Homer.Problem.Locale.Latitude.GetInDegrees(), (double)ControlsViewModel.Homer.Problem.Locale.Longitude.GetInDegrees());
                    RaisePropertyChanged("MapCenter");
                }
            } catch (Exception e) {
                Trace.WriteLine("SetupViewModel: " + e.Message);
            }
        }

        private readonly LocationViewModel _locationViewModel = new LocationViewModel();

        /// <summary>
        /// The AdContent getter starts this without waiting. On success the text goes through the
        /// setter, which clears _adInProcess; on an exception the flag is cleared here so a later
        /// read tries again.
        /// </summary>
        private async void ReadAdContent() {
            if (_adService == null) {
                _adService = new AdService();
            }
            try {
                AdContent = await _adService.GetAdAsync(_url, "home");
            } catch (Exception e) {
                Trace.WriteLine("SetupViewModel: " + e.Message);
                _adInProcess = false;
            }
        }

        /// <summary>Ad content.</summary>
        public string AdContent {
            get {
                // A load starts only when there is no content and no fetch pending; the getter
                // returns null until the result arrives and the setter raises the change.
                if (_adContent == null && !_adInProcess) {
                    _adInProcess = true;
                    ReadAdContent();
                }
                return _adContent;
            }
            set {
                Set(ref _adContent, value);
                _adInProcess = false;
            }
        }

        private string _address = "";

        private List<AddressPrediction> _predictions = new List<AddressPrediction>();

        /// <summary>Get the timezone.</summary>
        public TimeZoneInfo TimeZone {
            get {
                // Longitude is cut into 15-degree hour bands and rounded, e.g. -105.2 / 15 = -7.01
                // → -7, and that value goes with the stored IANA id into the conversion and
                // lookup.
                decimal lon = Math.Round(ControlsViewModel.Homer.Problem.Locale.Longitude.GetInDegrees() / 15);
                return TimeZoneService.FindSystemTimeZoneByIdSafe(TimeZoneService.IanaToWindows(ControlsViewModel.Homer.Problem.Locale.TimeZoneId, lon), lon);
            }
            set {
                // The reverse path converts the chosen Windows zone id to IANA with the same
                // rounded offset and stores it on the locale.
                ControlsViewModel.Homer.Problem.Locale.TimeZoneId = TimeZoneService.WindowsToIana(value.Id, Math.Round(ControlsViewModel.Homer.Problem.Locale.Longitude.GetInDegrees() / 15));
            }
        }

        /// <summary>Retrieve the possible timezones.</summary>
        public IList<TimeZoneInfo> TimeZones => _locationViewModel.TimeZones;

        /// <summary>Command to set HOMER location.</summary>
        /// <value>ICommand.</value>
        public ICommand SetLocationCommand { get; private set; }

        /// <summary>Command to search for the entered address.</summary>
        /// <value>ICommand.</value>
        public ICommand SearchAddressCommand { get; private set; }

        /// <summary>Command to acquire HOMER resources from various databases.</summary>
        /// <value>ICommand.</value>
        public ICommand ShowResourcesCommand { get; private set; }

        /// <summary>Command to update the list of address predictions.</summary>
        /// <value>ICommand.</value>
        public ICommand UpdatePredictionsCommand { get; private set; }

        /// <summary>Command to select a location from the list of predictions.</summary>
        /// <value>ICommand.</value>
        public ICommand SelectPredictionCommand { get; private set; }

        /// <summary>Location could not be found.</summary>
        public bool NotFound {
            get { return _locationNotFound; }
            set { Set(ref _locationNotFound, value); }
        }

        /// <summary>Download resources.</summary>
        private static async Task ShowResources() {
            // The coordinates are read once, so the query and download use the spot as it was when
            // the command ran.
            decimal lat = ControlsViewModel.Homer.Problem.Locale.Latitude.GetInDegrees();
            decimal lon = ControlsViewModel.Homer.Problem.Locale.Longitude.GetInDegrees();

            OnlineResourcesViewModel vm = new OnlineResourcesViewModel(lat, lon);
            await vm.QuerySources(ResourceService.ResourceKind.All);
            // Under a unit test no window is shown and sources are selected directly.
            if (UnitTestDetector.IsInUnitTest) {
                foreach (OnlineResourcesSourceViewModel s in vm.Sources) {
                    if (s.Source.Id == "nasa-solar" && vm.Sources.Any(ss => ss.Source.Id == "nrel"))
                        continue;  // don't select both nasa-solar and nrel
                    s.IsSelected = true;
                }
            } else {
                // ShowDialog gives null or false when the window closes without confirming, and
                // only true goes on to the download.
                bool? result = new OnlineResourcesWindow { Owner = System.Windows.Application.Current.MainWindow, DataContext = vm }.ShowDialog();
                if (result != true)
                    return;
            }
            // The selected resources are downloaded into the current Problem.
            await vm.DownloadSelectedResources(ControlsViewModel.Homer.Problem);
        }

        /// <summary>
        /// Public awaitable entry to the private ShowResources.
        /// </summary>
        public async Task MockShowResources() {
            await ShowResources();
        }

        private async Task SetLocation(object args) {
            // Only SetLocationArgs from the location picker are acted on; any other parameter,
            // null included, is ignored.
            LocationPickerViewModel.SetLocationArgs locationArgs = args as LocationPickerViewModel.SetLocationArgs;
            if (locationArgs != null) {
                await SetLocation(locationArgs.Latitude, locationArgs.Longitude);
            }
        }

        public async Task MockSetLocation(object args) {
            await SetLocation(args);
        }

        /// <summary>Retrieve the application locale class.</summary>
        public Locale CurrentLocale => ControlsViewModel.Homer.Problem.Locale;

        private async Task SetLocation(double latitude, double longitude) {
            // The last written pair is cached, so a repeat call with the same coordinates, such as
            // one passed back by the locale handler after the writes below, returns here. Both
            // fields start at 0, so a first request for exactly 0, 0 also returns.
            if (_latitude == latitude && _longitude == longitude) {
                return;
            }
            _latitude = latitude;
            _longitude = longitude;
            // Coordinates and marker change before the awaits, so the map moves even when the
            // lookups below fail.
            ControlsViewModel.Homer.Problem.Locale.Latitude.SetFromDegrees(latitude);
            ControlsViewModel.Homer.Problem.Locale.Longitude.SetFromDegrees(longitude);
            UpdateMarker();
            try {
                // The time zone is fetched before the geocode. An exception in either is traced
                // and skips the remaining steps, which leaves their earlier values. Name becomes
                // null when Geocode is null.
                ControlsViewModel.Homer.Problem.Locale.TimeZoneId = await new TimeZoneService().GetTimeZoneIdForLocation(ControlsViewModel.Homer.Problem.Locale);
                ControlsViewModel.Homer.Problem.Locale.Geocode = await new GeocodingService().Geocode(ControlsViewModel.Homer.Problem.Locale);
                ControlsViewModel.Homer.Problem.Locale.Name = ControlsViewModel.Homer.Problem.Locale.Geocode?.FullAddress;
            } catch (Exception e) {
                Trace.TraceError("geocoding:" + e.Message);
            }
            // Raised after the lookups, so the TimeZone binding re-reads the newly stored id.
            RaisePropertyChanged("MapCenter");
            RaisePropertyChanged("TimeZone");
        }

        private Telerik.Windows.Controls.Map.Location _marker;

        public Telerik.Windows.Controls.Map.Location Marker {
            get { return _marker; }
            set { Set(ref _marker, value);}
        }

        private void UpdateMarker() {
            Locale locale = ControlsViewModel.Homer.Problem.Locale;
            double lat = (double) locale.Latitude.GetInDegrees();
            double lon = (double) locale.Longitude.GetInDegrees();
            // One Location instance serves as both marker and center.
            Telerik.Windows.Controls.Map.Location center = new Telerik.Windows.Controls.Map.Location(lat, lon);
            Marker = center;
            MapCenter = center;
        }

        private Telerik.Windows.Controls.Map.Location _mapCenter;

        public Telerik.Windows.Controls.Map.Location MapCenter {
            get { return _mapCenter; }
            set { Set(ref _mapCenter, value);}
        }

        public int ZoomLevel {
            get { return ControlsViewModel.State.MapZoomLevel; }
            set {
                // Same-value writes are ignored, so they raise no change notice.
                if (ControlsViewModel.State.MapZoomLevel == value) return;
                ControlsViewModel.State.MapZoomLevel = value;
                RaisePropertyChanged("ZoomLevel");
            }
        }

        /// <summary>Get/set the current location address.</summary>
        public string Address {
            get {
                return _address;
            }
            set {
                Set(ref _address, value);
            }
        }

        private async Task SearchAddress() {
            try {
                // Plain coordinates are tried first, and only text that doesn't parse as a
                // latitude and longitude goes to the geocoder.
                Locale locale = ParseLatLong(Address);
                if (locale == null) {
                    locale = await (new GeocodingService()).GetAddressLocation(Address);
                }
                // Success clears NotFound. Any exception sets it, including the one thrown below
                // when the geocoder returns null.
                NotFound = false;
                await SetLocation((double) locale.Latitude.GetInDegrees(), (double) locale.Longitude.GetInDegrees());
            } catch (Exception) {
                NotFound = true;
            }
        }

        public async Task MockSearchAddress(){
            await SearchAddress();
        }

        /// <summary>
        /// Reads "lat, lon" text with optional N/S/E/W marks. For "40.5N, 105.2W": latStart 0,
        /// latEnd 4 at N, longStart 7 (searched from latEnd), longEnd 12 at W, giving 40.5 and
        /// 105.2, and the W makes it -105.2. Without E, W or ')' the longitude runs to the end, so
        /// "-33.9, 151.2" gives -33.9 and 151.2. Any exception, such as a bad substring range,
        /// returns null.
        /// </summary>
        private static Locale ParseLatLong(string address) {
            try {
                // Any letter other than E, W, N or S marks the text as an address for the
                // geocoder.
                if (ContainsLettersOtherThan(address.ToUpperInvariant(), "EWNS")) {
                    return null;
                }
                int latStart = address.ToUpperInvariant().IndexOfAny("-+.0123456789".ToCharArray());
                int latEnd = address.ToUpperInvariant().IndexOfAny(new[] {'N', 'S', ',', ' '});
                int longStart = address.ToUpperInvariant().IndexOfAny("-+.0123456789".ToCharArray(), latEnd);
                int longEnd = address.ToUpperInvariant().IndexOfAny(new[] {'E', 'W', ')'});
                if (latStart == -1 || latEnd == -1) {
                    return null;
                }
                if (longEnd == -1) {
                    longEnd = address.Length;
                }
                
                // Invariant culture fixes '.' as the decimal point; a ',' has already ended the
                // latitude at latEnd.
                if (!double.TryParse(address.Substring(latStart, latEnd - latStart), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double lat)) {
                    return null;
                }
                if (!double.TryParse(address.Substring(longStart, longEnd - longStart), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double lon)) {
                    return null;
                }
                // The latitude is negated when the first non-space character after it is S.
                if (address.ToUpperInvariant().Substring(latEnd).TrimStart().StartsWith("S", StringComparison.Ordinal)) {
                    lat *= -1;
                }
                // The longitude is negated only when the character that ends it is W.
                if (longEnd < address.Length && address.ToUpperInvariant()[longEnd] == 'W') {
                    lon *= -1;
                }
                Locale locale = new Locale();
                locale.Latitude.SetFromDegrees(lat);
                locale.Longitude.SetFromDegrees(lon);
                return locale;
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>Does this string contain letters that are not one of the given letters?</summary>
        /// <param name="str">String to check.</param>
        /// <param name="letters">Acceptable letter values.</param>
        /// <returns>True if any other letters are present.</returns>
        private static bool ContainsLettersOtherThan(string str, string letters) {
            // Characters are compared exactly, which is why the caller upper-cases first. Digits,
            // signs, '.', ',', parentheses and space always pass, so "40N 105W" gives false and
            // "ABC" gives true.
            foreach (char c in str) {
                if ("0123456789+-.,() ".Any(d => d == c)) continue;
                if (letters.Any(l => l == c)) continue;
                return true;
            }
            return false;
        }

        public SimulationParameters SimulationParameters => ControlsViewModel.Homer.Problem.SimulationParameters;

		/// <summary>
		/// True when either the peak shaving or the front-of-the-meter module flag is on.
		/// </summary>
		public bool IsGridOrFront => StaticHomerBase.ModuleManager.PeakShaving || StaticHomerBase.ModuleManager.FrontOfTheMeter;
		
        private double _latitude;
        private double _longitude;
        private bool _locationNotFound;

        /// <summary>Dispose of this object.</summary>
        public void Dispose() {
            // Removes the state, Homer and locale handlers added in the constructor.
            ControlsViewModel.StateChanged -= OnStateChanged;
            ControlsViewModel.Homer.PropertyChanged -= HomerOnPropertyChanged;
            // The delegate is set only by the parameterized constructor.
            if (_localePropertyChanged != null) {
                ControlsViewModel.Homer.Problem.Locale.PropertyChanged -= _localePropertyChanged;
            }
        }

        public List<AddressPrediction> Predictions {
            get { return _predictions; }
            private set { Set(ref _predictions, value); }
        }
        
        private async Task UpdatePredictions(string input) {
            // Null, empty or blank input clears the list without a lookup.
            if (string.IsNullOrWhiteSpace(input)) {
                Predictions = new List<AddressPrediction>();
                return;
            }
            // Text equal to a listed prediction, such as one just chosen, starts no new lookup.
            if (Predictions.Any(x=>x.Description == input)) {
                return;
            }
            // Predictions are requested near the current locale's coordinates.
            decimal opLat = ControlsViewModel.Homer.Problem.Locale.Latitude.GetInDegrees();
            decimal opLon = ControlsViewModel.Homer.Problem.Locale.Longitude.GetInDegrees();
            Predictions = await new GeocodingService().GetPlacePredictions(input, (double)opLat, (double)opLon);
        }
        
        private async Task SelectPrediction(string input) {
            if (input == null) return;
            // The chosen text becomes the address and goes through the same search as the search
            // command.
            Address = input;
            await SearchAddress();
        }
    }
}
