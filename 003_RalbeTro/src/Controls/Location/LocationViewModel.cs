/*
 * Exposes a Locale to the location form as separate bindable values: name, time zone, latitude and
 * longitude as degrees, minutes and hemisphere. Each property reads from or writes straight into
 * the Locale, so the view model keeps no copy of its own. SetLocale replaces the Locale, refreshes
 * its time zone and then forwards every property change on the Locale as notifications for all ten
 * bound names. It derives from ControlsViewModel, so it also shares that class's static state.
 */
using System;
using System.Collections.Generic;

using JalleTro;

using BelviNia.Model.Resources;
using BelviNia.Services;
using System.Windows.Input;

namespace RalbeTro.Controls.Location
{
    public class LocationViewModel : ControlsViewModel
    {
        Locale _locale = new Locale { Latitude = new Latitude(), Longitude = new Longitude() };
        readonly IList<TimeZoneInfo> _timeZones;

        public LocationViewModel()
        {
            // The list of system time zones is read once per instance and offered as the choices
            // for the TimeZone property.
            _timeZones = TimeZoneInfo.GetSystemTimeZones();

            UpdateTimezoneCommand = new RelayCommand(o => UpdateTimezone(), "LV UpdateTz");
        }

        public void SetLocale(Locale value)
        {
            _locale = value;
            // The time zone lookup is asynchronous and is not awaited, so its result reaches the
            // Locale later and is surfaced by the PropertyChanged handler attached on the next
            // line.
            UpdateTimezone();

            _locale.PropertyChanged += (sender, args) => { NotifyPropertyChanged(); };

            NotifyPropertyChanged();
        }

        private async void UpdateTimezone()
        {
            // After setting location, update timezone info based on location
            try
            {
                _locale.TimeZoneId = await new TimeZoneService().GetTimeZoneIdForLocation(_locale);
            }
            catch (Exception) {}
        }

        public ICommand UpdateTimezoneCommand { get; set; }

        public string Name
        {
            get { return _locale.Name; }
            set { _locale.Name = value; }
        }

        public IList<TimeZoneInfo> TimeZones
        {
            get { return _timeZones; }
        }

        public TimeZoneInfo TimeZone
        {
            get {
                // The IANA id is mapped to a Windows zone together with the longitude divided by
                // 15 and rounded, which is one per 15 degrees. For example, -105° gives -7.
                // Math.Round rounds halves to even, so 112.5° gives 8.
                return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneService.IanaToWindows(_locale.TimeZoneId, Math.Round(_locale.Longitude.GetInDegrees() / 15)));
            }
            set
            {
                // The setter stores only the IANA id, and the getter maps it back, so the zone
                // that is read may differ from the one that was set.
                _locale.TimeZoneId = TimeZoneService.WindowsToIana(value.Id);
            }
        }

        public int LatitudeDegrees
        {
            get { return _locale.Latitude.Degrees; }
            set { _locale.Latitude.Degrees = value; }
        }

        public decimal LatitudeMinutes
        {
            get { return _locale.Latitude.Minutes; }
            set { _locale.Latitude.Minutes = value; }
        }

        public bool IsNorth
        {
            get { return _locale.Latitude.IsNorth; }
            set { _locale.Latitude.IsNorth = value; }
        }

        public bool IsSouth
        {
            get { return !_locale.Latitude.IsNorth; }
            // IsSouth and IsWest are the negations of the stored flags, so setting either side
            // also flips the other.
            set { _locale.Latitude.IsNorth = !value; }
        }

        public int LongitudeDegrees
        {
            get { return _locale.Longitude.Degrees; }
            set { _locale.Longitude.Degrees = value; }
        }

        public decimal LongitudeMinutes
        {
            get { return _locale.Longitude.Minutes; }
            set { _locale.Longitude.Minutes = value; }
        }

        public bool IsEast
        {
            get { return _locale.Longitude.IsEast; }
            set { _locale.Longitude.IsEast = value; }
        }

        public bool IsWest
        {
            get { return !_locale.Longitude.IsEast; }
            set { _locale.Longitude.IsEast = !value; }
        }

        void NotifyPropertyChanged()
        {
            // All ten names are raised on any Locale change, because one edit, such as a new
            // longitude, can alter several displayed values.
            RaisePropertyChanged("Name");
            RaisePropertyChanged("TimeZone");
            RaisePropertyChanged("LatitudeDegrees");
            RaisePropertyChanged("LatitudeMinutes");
            RaisePropertyChanged("IsNorth");
            RaisePropertyChanged("IsSouth");
            RaisePropertyChanged("LongitudeDegrees");
            RaisePropertyChanged("LongitudeMinutes");
            RaisePropertyChanged("IsEast");
            RaisePropertyChanged("IsWest");
        }
    }
}
