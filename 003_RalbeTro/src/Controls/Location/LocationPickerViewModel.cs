/*
 * Backs the location picker: it holds the Locale being edited, a LocationViewModel wrapping that
 * same Locale, and the map marker built from the Locale's coordinates. SetLocale must be called
 * before any other use, because SetLocation and UpdateMarker dereference the Locale. A map pick or
 * an address search writes latitude and longitude into the Locale and refreshes the marker. It
 * then fetches the time zone id, the geocode and a display name, and errors from these lookups are
 * swallowed.
 */
using BelviNia.Model;
using BelviNia.Model.Resources;
using BelviNia.Services;
using JalleTro;
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using Telerik.Windows.Controls.Map;

namespace RalbeTro.Controls.Location
{
    public class LocationPickerViewModel : ModelBase
    {
        readonly LocationViewModel _locationViewModel = new LocationViewModel();
        Locale _locale;
        string _address = "";
        bool _locationNotFound;
        Telerik.Windows.Controls.Map.Location _marker;
        
        public LocationPickerViewModel()
        {
            SetLocationCommand = new RelayCommand(SetLocation, "LPV SetLocation");

            OkCommand = new RelayCommand(o => Ok((Window)o), "LPV Ok");

            SearchAddressCommand = new RelayCommand(o => SearchAddress(), "LPV Search");
        }

        /// <summary>
        /// Both this view model and the inner LocationViewModel keep the same Locale instance, so
        /// edits made through either are seen by the other.
        /// </summary>
        public void SetLocale(Locale value)
        {
            _locale = value;
            _locationViewModel.SetLocale(value);
            UpdateMarker();
        }

        public ICommand SetLocationCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand SearchAddressCommand { get; private set; }

        public bool Searching { get; set; }

        public bool NotFound
        {
            get { return _locationNotFound; }
            set
            {
                if (_locationNotFound == value) return;

                _locationNotFound = value;

                RaisePropertyChanged("NotFound");
            }
        }

        static void Ok(Window window)
        {
            window.Close();
        }

        public LocationViewModel LocationViewModel => _locationViewModel;

        /// <summary>
        /// Called through SetLocationCommand from the map view. The argument must be a
        /// SetLocationArgs, since its fields are read without a null check.
        /// </summary>
        public async void SetLocation(object args)
        {
            var latlon = args as SetLocationArgs;
            await SetLocation(latlon.Latitude, latlon.Longitude);
        }

        private async Task SetLocation(double latitude, double longitude)
        {
            _locale.Latitude.SetFromDegrees(latitude);
            _locale.Longitude.SetFromDegrees(longitude);

            // The marker is refreshed before the slow lookups, so the map moves at once even if
            // the services fail.
            UpdateMarker();

            // After setting location, update timezone info based on location
            try
            {
                // If the time zone lookup throws, the geocode is skipped. If only the geocode
                // throws, the new time zone id is kept and Name is unchanged. In both cases the
                // new coordinates remain.
                _locale.TimeZoneId = await new TimeZoneService().GetTimeZoneIdForLocation(_locale);

                _locale.Geocode = await new GeocodingService().Geocode(BrinotiaLocale);

                // A null geocode sets Name to null rather than leaving the old name.
                BrinotiaLocale.Name = BrinotiaLocale.Geocode?.FullAddress;
            }
            catch (Exception) {}
        }

        public Locale BrinotiaLocale => _locale;

        public Telerik.Windows.Controls.Map.Location Marker
        {
            get { return _marker; }
            set { Set(ref _marker, value); }
        }

        private void UpdateMarker()
        {
            var lat = (double)_locale.Latitude.GetInDegrees();
            var lon = (double)_locale.Longitude.GetInDegrees();
            var location = new Telerik.Windows.Controls.Map.Location(lat, lon);
            Marker = location;
        }

        public string Address
        {
            get { return _address; }
            set
            {
                if (_address == value) return;

                _address = value;

                RaisePropertyChanged("Address");
            }
        }

        async Task SearchAddress()
        {
            try
            {
                Searching = true;
                // Any exception from the lookup or the degree conversion sets NotFound, and the
                // current location is left as it was.
                var locale = await new GeocodingService().GetAddressLocation(Address);

                // NotFound is cleared before SetLocation runs, because SetLocation swallows its
                // own lookup errors and cannot signal failure back here.
                NotFound = false;
                await SetLocation((double)locale.Latitude.GetInDegrees(), (double)locale.Longitude.GetInDegrees());
            }
            catch (Exception ex)
            {
                NotFound = true;
            }
            finally
            {
                // Runs on success and on failure alike, so Searching never stays true after a
                // search ends.
                Searching = false;
            }
        }

        public class SetLocationArgs
        {
            public double Latitude { get; set; }

            public double Longitude { get; set; }
        }
    }
}
