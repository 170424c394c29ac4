/*
 * Holds a time-of-delivery PPA. Prices come either from an hourly series or from a 24 by 24
 * schedule with named rates. It also keeps a per-year price variable, a storage price multiplier,
 * and export obligations given either as an hourly series or as a list of daily ExportObligation
 * rules. The constructor sets the names and then runs the same OnDeserialized hook that
 * deserialization runs, which fills null members and repairs zero values. CheckForErrors gathers
 * the daily rules' validation messages for the caller, and the ITimeSeriesData members expose the
 * price series.
 */
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace BelviNia.Model.RevenueStreams.Contracted
{
    [DataContract(Namespace = "")]
    public class TimeOfDelivery : ContractedRevenueStream, ITimeSeriesData
    {
        private List<float> _priceTimeseries;

        private MultiYearVariable _todPriceMultiYear;

        private SimpleTimeSeriesData _exportObligationTimeseries;
        private bool _usesExportObligationTimeseries;

        private ObservableCollection<ExportObligation> _dailyExportObligations;


        // Fixed price schedule, 24 x 24
        private List<int[]> _priceSchedule;

        private bool _usesPriceTimeseries;

        private ObservableCollection<TodScheduledRate> _scheduleRates;

        /// <summary>
        /// New objects keep 0.1 because OnDeserialized only replaces a zero.
        /// </summary>
        private decimal _storagePriceMultiplier = 0.1M;

        public TimeOfDelivery()
        {
            // Set only here, before the shared hook, so deserialized objects keep their stored
            // names.
            Name = "Time of Delivery PPA";
            Abbreviation = "TOD PPA";

            OnDeserialized();
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // One zero price per hour of a 365-day year.
            PriceTimeseries = PriceTimeseries ?? Enumerable.Repeat(0.0F, 8760).ToList();

            // 24 rows of 24 zeros, each row its own array.
            PriceSchedule = PriceSchedule ?? Enumerable.Range(0, 24).Select(x => new int[24]).ToList();

            DailyExportObligations = DailyExportObligations ?? new ObservableCollection<ExportObligation>();

            ScheduleRates = ScheduleRates ?? new ObservableCollection<TodScheduledRate>();

            TodPriceMultiYear = TodPriceMultiYear ?? new MultiYearVariable();

            // The default obligation series holds 8760 zeros under the name TodExportObligation.
            ExportObligationTimeseries = ExportObligationTimeseries ?? new SimpleTimeSeriesData(Enumerable.Repeat(0.0F, 8760).ToList(), "TodExportObligation");

            // Hooked after the null fill so a collection always exists.
            ScheduleRates.ChildrenPropertyChanged(ScheduleRatesChildChanged);

            // for backwards compatibility
            if (StoragePriceMultiplier == 0.0M)
            {
                // A zero read from stored data is treated as 1.0, while a constructed object keeps
                // its 0.1 initializer.
                StoragePriceMultiplier = 1.0M;
            }

            if (PriceYear == 0)
            {
                // Zero means no year was stored, and 2018 then becomes the source year used by
                // ShiftedPrice.
                PriceYear = 2018;
            }
        }

        void ScheduleRatesChildChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Rate changes are passed on as a change of ScheduleRates, so edits to a rate's
            // Name or Id are not.
            if (e.PropertyName == nameof(TodScheduledRate.Rate))
            {
                RaisePropertyChanged(nameof(ScheduleRates));
            }
        }

        [DataMember]
        public int PriceYear { get; set; }

        [DataMember]
        public List<float> PriceTimeseries
        {
            get => _priceTimeseries;
            set => Set(ref _priceTimeseries, value);
        }

        /// <summary>
        /// Returns null when the schedule is in use or no series exists. Otherwise it shifts an
        /// array copy from PriceYear to the requested year with ShiftByDays, so PriceTimeseries
        /// stays unchanged.
        /// </summary>
        public List<float> ShiftedPrice(int year)
        {
            if (!UsesPriceTimeseries)
            {
                return null;
            }
            float[] data;
            if (PriceTimeseries == null)
            {
                return null;
            }
            data = PriceTimeseries.ToArray();
            return data.ShiftByDays(PriceYear, year).ToList();
        }

        [DataMember]
        public List<int[]> PriceSchedule
        {
            get => _priceSchedule;
            set => Set(ref _priceSchedule, value);
        }

        [DataMember]
        public ObservableCollection<TodScheduledRate> ScheduleRates
        {
            get => _scheduleRates;
            set => Set(ref _scheduleRates, value);
        }

        [DataMember]
        public bool UsesPriceTimeseries
        {
            get => _usesPriceTimeseries;
            set => Set(ref _usesPriceTimeseries, value);
        }

        [DataMember]
        public decimal StoragePriceMultiplier
        {
            get => _storagePriceMultiplier;
            set => Set(ref _storagePriceMultiplier, value);
        }

        [DataMember, MultiYearVariable("TimeOfDeliveryPrice", "")]
        public MultiYearVariable TodPriceMultiYear
        {
            get => _todPriceMultiYear;
            set => Set(ref _todPriceMultiYear, value);
        }

        [DataMember]
        public SimpleTimeSeriesData ExportObligationTimeseries
        {
            get => _exportObligationTimeseries;
            set => Set(ref _exportObligationTimeseries, value);
        }

        [DataMember]
        public bool UsesExportObligationTimeseries
        {
            get => _usesExportObligationTimeseries;
            set => Set(ref _usesExportObligationTimeseries, value);
        }

        [DataMember]
        public ObservableCollection<ExportObligation> DailyExportObligations
        {
            get => _dailyExportObligations;
            set => Set(ref _dailyExportObligations, value);
        }

        /// <summary>
        /// Returns an empty list when the hourly obligation series is in use. Otherwise every daily
        /// obligation is asked for the errors stored under each public property of
        /// ExportObligation, found by reflection, and these are flattened into one list of
        /// messages.
        /// </summary>
        public List<string> CheckForErrors()
        {
            var results = new List<string>();

            if (!UsesExportObligationTimeseries)
            {
                // Bubble daily export obligation errors up to app layer
                if (DailyExportObligations.Select(x => x.HasErrors) != null)
                {
                    var eoProperties = typeof(ExportObligation).GetProperties();
                    foreach (var property in eoProperties)
                    {
                        // Each GetErrors result is cast to string, so every stored error has to be
                        // a string.
                        results.AddRange(DailyExportObligations
                            .SelectMany(x => x.GetErrors(property.Name).Cast<string>()));
                    }
                }
            }

            return results;
        }

        #region ITimeSeriesData

        /// <summary>
        /// Tells the time-series handling to use PriceTimeseries only while it, not the schedule,
        /// is active.
        /// </summary>
        public bool IsTimeSeriesData => UsesPriceTimeseries;
        public IList<float> TimeSeriesData => PriceTimeseries;
        /// <summary>
        /// 525600 minutes divided by the number of values, so 8760 hourly prices give 60.
        /// </summary>
        public int TimeStepSizeInMinutes => 525600 / TimeSeriesData.Count;
        public string TimeSeriesFileName => "TimeOfDelivery";

        #endregion ITimeSeriesData

    }
}
