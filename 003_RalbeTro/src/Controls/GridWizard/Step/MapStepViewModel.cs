/*
 * Backs the wizard's map step. It owns a locale seeded with fixed default coordinates, wraps a
 * location picker bound to that locale, and keeps MapCenter following the picker's marker. Typed
 * text is first tried as a latitude/longitude pair and otherwise sent to the geocoding service;
 * either way the picker's location is set, and ReadyForNext records whether that succeeded.
 * Address suggestions are fetched as the user types, biased toward the current locale, and
 * choosing one runs the same search. Zoom level lives in the shared controls state rather than in
 * this object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RalbeTro.Controls.Location;
using RalbeTro.Controls.Wizard;
using BelviNia.Model.Resources;
using Resources = BelviNia.Model.Resources;
using BelviNia.Services;
using JalleTro;
using Telerik.Windows.Controls.Map;

namespace RalbeTro.Controls.GridWizard.Step
{
    public class MapStepViewModel : WizardStepViewModel
    {
        private bool _readyForNext;
        public LocationPickerViewModel LocationPickerViewModel { get; set; }
        private readonly Resources.Locale _locale;
        private Telerik.Windows.Controls.Map.Location _mapCenter;

        public ICommand SearchAddressCommand { get; }
        public ICommand UpdatePredictionsCommand { get; }
        public ICommand SelectPredictionCommand { get; }

        private List<AddressPrediction> _predictions = new List<AddressPrediction>();

        public Telerik.Windows.Controls.Map.Location MapCenter
        {
            get => _mapCenter;
            set => Set(ref _mapCenter, value);
        }

        public int ZoomLevel
        {
            get => ControlsViewModel.State.MapZoomLevel;
            set
            {
                if (ControlsViewModel.State.MapZoomLevel == value)
                {
                    return;
                }
                ControlsViewModel.State.MapZoomLevel = value;
                RaisePropertyChanged(nameof(ZoomLevel));
            }
        }

        public MapStepViewModel()
        {
            _locale = new Resources.Locale();
            _locale.Latitude.SetFromDegrees(40.0149);
            _locale.Longitude.SetFromDegrees(-105.271);
            LocationPickerViewModel = new LocationPickerViewModel();
            LocationPickerViewModel.SetLocale(_locale);
            SearchAddressCommand = new RelayCommand(async () => { await SearchAddress(); }, "Grid Wizard search address");
            UpdatePredictionsCommand = new RelayCommand(async t => { await UpdatePredictions(t as string); }, "Grid Wizard update predictions");
            SelectPredictionCommand = new RelayCommand(async t => { await SelectPrediction(t as string); }, "Grid Wizard select prediction");
            // Every marker change re-centers the map, whatever set the marker.
            LocationPickerViewModel.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == nameof(LocationPickerViewModel.Marker))
                {
                    MapCenter = LocationPickerViewModel.Marker;
                }
            };
            MapCenter = LocationPickerViewModel.Marker;
            // This writes through to the shared state, so each new map step starts at zoom 4.
            ZoomLevel = 4;
        }

        private async Task SearchAddress()
        {
            bool valid;
            try
            {
                var latlong = ParseLatLong(LocationPickerViewModel.Address);
                // Any exception, including a null geocoder result failing at the coordinate reads
                // below, marks the step not ready.
                var location = latlong ?? await new GeocodingService().GetAddressLocation(LocationPickerViewModel.Address);
                LocationPickerViewModel.SetLocation(new LocationPickerViewModel.SetLocationArgs
                {
                    Latitude = (double)location.Latitude.GetInDegrees(),
                    Longitude = (double)location.Longitude.GetInDegrees()
                });
                valid = true;
            }
            catch (Exception)
            {
                valid = false;
            }
            SetReadyForNext(valid);
        }

        private static Resources.Locale ParseLatLong(string address)
        {
            try
            {
                // Any letter other than E, W, N or S, compared in upper case, means free text for
                // the geocoder. For example, "Main St" fails on 'M'.
                if (ContainsLettersOtherThan(address.ToUpperInvariant(), "EWNS"))
                {
                    return null;
                }

                // Worked case "40.5 N, 105.2 W": latitude digits start at 0 and end at the space
                // at 4. The longitude search starts from 4 and finds digits at 8, and the W at 14
                // ends the longitude.
                var decimalsLat = address.ToUpperInvariant().IndexOfAny("-+.0123456789".ToCharArray());
                var endLat = address.ToUpperInvariant().IndexOfAny("NS, ".ToCharArray());
                var decimalsLong = address.ToUpperInvariant().IndexOfAny("-+.0123456789".ToCharArray(), endLat);
                var endLong = address.ToUpperInvariant().IndexOfAny("EW)".ToCharArray());
                if (decimalsLat == -1 || endLat == -1)
                {
                    return null;
                }
                if (endLong == -1)
                {
                    // With no E, W or closing parenthesis, as in "40.5,-105.2", the longitude runs
                    // to the end of the string.
                    endLong = address.Length;
                }
                var strLat = address.Substring(decimalsLat, endLat - decimalsLat);
                if (!double.TryParse(strLat, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var lat))
                {
                    return null;
                }
                // In the example this is "105.2 ", and NumberStyles.Float accepts its trailing
                // space.
                var strLong = address.Substring(decimalsLong, endLong - decimalsLong);
                if (!double.TryParse(strLong, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var lon))
                {
                    return null;
                }
                // The hemisphere letters flip signs. Text after the latitude that starts with S
                // makes the latitude negative, and a W at the longitude's end makes the longitude
                // negative, so the example gives 40.5 and -105.2.
                if (address.ToUpperInvariant().Substring(endLat).TrimStart().StartsWith("S", StringComparison.Ordinal))
                {
                    lat *= -1;
                }
                if (endLong < address.Length && address.ToUpperInvariant()[endLong] == 'W')
                {
                    lon *= -1;
                }

                var retVal = new Resources.Locale();
                retVal.Latitude.SetFromDegrees(lat);
                retVal.Longitude.SetFromDegrees(lon);
                return retVal;
            }
            catch (Exception)
            {
                // Any unexpected parse failure falls back to geocoding rather than failing the
                // search.
                return null;
            }
        }

        private static bool ContainsLettersOtherThan(string str, string letters)
        {
            foreach (var c in str)
            {
                // Digits, signs, the decimal point, comma, parentheses and space always count as
                // allowed.
                if (!"0123456789+-.,() ".Any(d => d == c) && !letters.Any(l => l == c))
                {
                    return true;
                }
            }
            return false;
        }

        public Resources.Locale Locale => _locale;

        public void SetReadyForNext(bool b)
        {
            _readyForNext = b;
            RaisePropertyChanged(nameof(ReadyForNext));
        }

        public override bool ReadyForNext => _readyForNext;

        public List<AddressPrediction> Predictions
        {
            get => _predictions;
            private set => Set(ref _predictions, value);
        }

        private async Task UpdatePredictions(string input)
        {
            // Blank input clears the list instead of querying.
            if (string.IsNullOrWhiteSpace(input))
            {
                Predictions = new List<AddressPrediction>();
            }
            else if (Predictions.Any(x => x.Description == input))
            {
                // Text equal to a listed suggestion, such as one just picked, does not trigger a
                // new query.
                return;
            }
            else
            {
                // The current locale's coordinates are passed alongside the text to the prediction
                // service.
                Predictions = await new GeocodingService().GetPlacePredictions(input, (double?)Locale.Latitude.GetInDegrees(),
                    (double?)Locale.Longitude.GetInDegrees());
            }
        }
        private async Task SelectPrediction(string input)
        {
            // A null input, as from a non-string command parameter, does nothing.
            if (input == null)
            {
                return;
            }
            // Putting the choice in the address box makes SearchAddress resolve it like typed
            // text.
            LocationPickerViewModel.Address = input;
            await SearchAddress();
        }
    }
}
