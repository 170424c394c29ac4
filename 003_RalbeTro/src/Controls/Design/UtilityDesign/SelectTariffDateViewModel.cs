/*
 * Backs the dialog that lets the user pick an effective date for a tariff and then loads that
 * dated version. The static Show fetches the dates for a master tariff id, shows
 * SelectTariffDateWindow modally with a new instance as its DataContext, and, once the user
 * confirms a selection, reads the tariff at that date and strips its contracted rates. Choosing a
 * date marked unsupported logs a telemetry event and opens UnsupportedTariffWindow bound to this
 * same instance, whose SupportMe and SupportMeUrl texts are built from SelectedTariff.
 */
using ObvoMex.Services;
using JalleTro;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.ApplicationInsights;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using System.Windows;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    using Tariff = BelviNia.Genability.Model.Tariff.Tariff;
    public class SelectTariffDateViewModel : ViewModelBase
    {
        public Tariff SelectedTariff { get; }
        public List<TariffDatesResponseItem> Items { get; }
        private TariffDatesResponseItem _selectedItem;

        public TariffDatesResponseItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Side effects run only when Set reports a change, so reselecting the same item
                // neither reopens the unsupported dialog nor raises notifications again.
                if (Set(ref _selectedItem, value))
                {
                    if (SelectedItem != null && SelectedItem.SupportStatus == TariffSupportStatus.Unsupported)
                    {
                        // The unsupported dialog is modal, so the Valid notification below waits
                        // until it closes.
                        OnUnsupportedTariff();
                    }
                    // Valid is computed from SelectedItem, so bindings to it must be told it may
                    // have changed.
                    RaisePropertyChanged("Valid");
                }
            }
        }
        public SelectTariffDateViewModel(Tariff selectedTariff, List<TariffDatesResponseItem> items)
        {
            SelectedTariff = selectedTariff;
            Items = items;
            // No item is preselected, so Valid starts false.
            _selectedItem = null;
        }
        /// <summary>
        /// True only for Supported; a null selection, or any status other than Supported, counts as
        /// invalid.
        /// </summary>
        public bool Valid => SelectedItem?.SupportStatus == TariffSupportStatus.Supported;
        /// <summary>
        /// Returns null when the dialog is not confirmed with true or when nothing is selected;
        /// otherwise it makes a second service call for the chosen date.
        /// </summary>
        public static async System.Threading.Tasks.Task<UtilityModel> Show(Tariff selectedTariff, int masterTariffId)
        {
            var service = new TariffService(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email);
            var response = await service.FindTariffDates(LibraryId, masterTariffId);
            var serviceTariffs = response.Items;
            var viewModel = new SelectTariffDateViewModel(selectedTariff, serviceTariffs);
            DateTime? effectiveDate;
            GenabilityUtilityModel result;

            var window = new SelectTariffDateWindow
            {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow
            };

            if (window.ShowDialog() != true)
                return null;
            if (viewModel.SelectedItem == null)
                return null;
            effectiveDate = viewModel.SelectedItem.Date;

            result = await service.ReadTariff(LibraryId, masterTariffId, false, effectiveDate);
            var removeRates = new List<TariffRate>();
            // HasContractedRates is compared with true, so both null and false skip the removal.
            if (result.Tariff.HasContractedRates == true)
            {
                foreach (var tariffRate in result.Tariff.Rates)
                {
                    // Matching rates are gathered first and removed in a second loop, which avoids
                    // changing Rates while the foreach is enumerating it.
                    if (tariffRate.ChargeClass != null && tariffRate.ChargeClass.Contains("CONTRACTED"))
                        removeRates.Add(tariffRate);
                }
                foreach (var removeRate in removeRates)
                {
                    result.Tariff.Rates.Remove(removeRate);
                }
            }

            return result;
        }
        /// <summary>
        /// Builds a mailto link with a prefilled subject and body naming the selected tariff; if
        /// anything throws, the bare mailto link is returned instead.
        /// </summary>
        public string SupportMeUrl
        {
            get
            {
                try
                {
                    Dictionary<string, string> feedback = new Dictionary<string, string>();
                    feedback.Add("subject", "Tariff Support Request");
                    feedback.Add("body", string.Format("Dear BRINOTIA,\nPlease support tariff {0} - {1} ({2} - {3}) supplied by {4}.\nThank you.",
                        SelectedTariff?.TariffName, SelectedTariff?.TariffCode, SelectedTariff?.MasterTariffId, SelectedTariff?.EffectiveDate, SelectedTariff?.LseName));

                    // Form URL encoding turns spaces into "+", e.g.
                    // "subject=Tariff+Support+Request". A literal plus would be encoded as "%2B",
                    // so the replace below affects only spaces and yields
                    // "Tariff%20Support%20Request", which mail clients read as spaces.
                    var HTMLContent = new FormUrlEncodedContent(feedback);
                    var feedbackResult = HTMLContent.ReadAsStringAsync();
                    var url = "mailto:support@vendor.example?" + feedbackResult.Result;
                    url = url.Replace("+", "%20");
                    return url;
                }
                catch (Exception)
                {
                    return "mailto:support@vendor.example";
                }
            }
        }
        public string SupportMe
        {
            // Null parts concatenate as empty strings, so with no tariff the text is just " - "
            // and four line breaks.
            get => SelectedTariff?.TariffName + " - " + SelectedTariff?.TariffCode + "\n" + SelectedTariff?.MasterTariffId + "\n" + SelectedTariff?.LseName + "\n" + SelectedTariff?.EffectiveDate + "\n";
        }
        void OnUnsupportedTariff()
        {
            // The event records the tariff's id, name, supplier and effective date so unsupported
            // choices can be counted.
            StaticBrinotiaBase.TelemetryClient.TrackEvent("Tariff Unsupported", new Dictionary<string, string>
            {
                {"id", SelectedTariff.MasterTariffId.ToString() },
                {"name", SelectedTariff.TariffName },
                {"lse", SelectedTariff.LseName },
                {"date", SelectedTariff.EffectiveDate }
            }, 
            null);
            var unsupportedTariffWindow = new UnsupportedTariffWindow
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            unsupportedTariffWindow.ShowDialog();
        }
        /// <summary>
        /// The library identifier passed to both service calls in Show.
        /// </summary>
        static string LibraryId { get; } = "LIBRARY_ID_PLACEHOLDER";
    }
}
