/*
 * Holds the settings of a solar-plus-storage power purchase agreement. Prices come either from an
 * hourly solar price series or from a 24 by 24 schedule with named rates. It also keeps per-year
 * price variables, contracted PV, storage and wind capacities, and a storage price multiplier. The
 * constructor and DataContract deserialization both pass through OnDeserialized, which fills only
 * members that are still null or zero, so loaded values are kept and new objects get defaults.
 * ShiftedSolarPpaPrice realigns the price series to another year, and the ITimeSeriesData members
 * expose that same series.
 */
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;



namespace BelviNia.Model.RevenueStreams.Contracted
{
    [DataContract(Namespace = "")]
    public class SolarStoragePpa : ContractedRevenueStream, ITimeSeriesData
    {
        private List<float> _solarPpaPrice;

        private MultiYearVariable _solarPpaPriceMultiYear;

        private ContractedComponentCapacity _contractedPvCapacity;
        private MultiYearVariable _storagePpaPriceMultiYear;
        private ContractedComponentCapacity _contractedStorageCapacity;

        private decimal _storagePriceMultiplier;

        // Fixed price schedule, 24 x 24
        private List<int[]> _priceSchedule;

        private ObservableCollection<TodScheduledRate> _scheduleRates;

        private bool _usesPriceTimeseries;

        private ContractedComponentCapacity _contractedWindCapacity;
        private bool _competeWithWholesaleMarket;

        public SolarStoragePpa()
        {
            // Set before OnDeserialized, which never touches this multiplier, so new contracts
            // start at 1.
            StoragePriceMultiplier = 1M;
            OnDeserialized(new StreamingContext());
        }




        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            // 8760 values, one per hour of a 365-day year, all zero until prices are entered.
            SolarPpaPrice = SolarPpaPrice ?? Enumerable.Repeat(0.0F, 8760).ToList();
            
            // 24 rows of 24 ints, all zero, with each row a separate array.
            PriceSchedule = PriceSchedule ?? Enumerable.Range(0, 24).Select(x =>  new int[24]).ToList();

            ScheduleRates = ScheduleRates ?? new ObservableCollection<TodScheduledRate>();

            // Registered after the null fill so a collection always exists; any property change on
            // a rate is re-raised as a change of ScheduleRates.
            ScheduleRates.ChildrenPropertyChanged(ScheduledRateItemPropertyChanged);


            // Zero means no year was stored, and 2018 then serves as the source year for
            // ShiftedSolarPpaPrice.
            if (PriceYear == 0)
            {
                PriceYear = 2018;
            }

            Name = Name ?? "Solar + Storage PPA";
            Abbreviation = Abbreviation ?? "S+S PPA";
            SolarPpaPriceMultiYear = SolarPpaPriceMultiYear ?? new MultiYearVariable();
            StoragePpaPriceMultiYear = StoragePpaPriceMultiYear ?? new MultiYearVariable();

            // Each missing capacity starts in SpecifiedPercent mode, while stored ones keep their
            // mode.
            ContractedPvCapacity = ContractedPvCapacity ?? new ContractedComponentCapacity { ContractMode = ContractMode.SpecifiedPercent };
            ContractedStorageCapacity = ContractedStorageCapacity ?? new ContractedComponentCapacity { ContractMode = ContractMode.SpecifiedPercent };

            ContractedWindCapacity = ContractedWindCapacity ?? new ContractedComponentCapacity { ContractMode = ContractMode.SpecifiedPercent };
        }

        void ScheduledRateItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ScheduleRates");
        }

        /// <summary>
        /// An auto-property, so changing it raises no notification, unlike the Set-backed members.
        /// </summary>
        [DataMember]
        public int PriceYear { get; set; }

        [DataMember]
        public List<float> SolarPpaPrice
        {
            get => _solarPpaPrice;
            set => Set(ref _solarPpaPrice, value);
        }

        /// <summary>
        /// Returns null when the schedule is in use or no series exists. Otherwise it copies the
        /// series into an array and lets ShiftByDays move it from PriceYear to the requested year,
        /// leaving SolarPpaPrice itself unchanged.
        /// </summary>
        public List<float> ShiftedSolarPpaPrice(int year)
        {
            if (!UsesPriceTimeseries)
            {
                return null;
            }
            float[] data;
            if (SolarPpaPrice == null)
            {
                return null;
            }
            data = SolarPpaPrice.ToArray();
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
            
        [DataMember, MultiYearVariable(nameof(SolarPpaPrice), "")]
        public MultiYearVariable SolarPpaPriceMultiYear
        {
            get => _solarPpaPriceMultiYear;
            set => Set(ref _solarPpaPriceMultiYear, value);
        }

        [DataMember]
        public ContractedComponentCapacity ContractedPvCapacity
        {
            get => _contractedPvCapacity;
            set => Set(ref _contractedPvCapacity , value);
        }

        [DataMember]
        public ContractedComponentCapacity ContractedWindCapacity
        {
            get => _contractedWindCapacity;
            set => Set(ref _contractedWindCapacity, value);
        }

        [DataMember, MultiYearVariable("StoragePpaPrice", "")]
        public MultiYearVariable StoragePpaPriceMultiYear
        {
            get => _storagePpaPriceMultiYear;
            set => Set(ref _storagePpaPriceMultiYear, value);
        }

        [DataMember]
        public ContractedComponentCapacity ContractedStorageCapacity
        {
            get => _contractedStorageCapacity;
            set => Set(ref _contractedStorageCapacity, value);
        }

        [DataMember]
        public decimal StoragePriceMultiplier
        {
            get => _storagePriceMultiplier;
            set => Set(ref _storagePriceMultiplier, value);
        }

        [DataMember]
        public bool CompeteWithWholesaleMarket
        {
            get => _competeWithWholesaleMarket;
            set => Set(ref _competeWithWholesaleMarket, value);
        }



        #region ITimeSeriesData

        /// <summary>
        /// Reports the price as time-series data only while the hourly series, not the schedule, is
        /// in use.
        /// </summary>
        public bool IsTimeSeriesData => UsesPriceTimeseries;
        public IList<float> TimeSeriesData => SolarPpaPrice;
        /// <summary>
        /// 525600 is the minutes in a 365-day year, so 8760 values give 60 and 35040 give 15; an
        /// empty list divides by zero.
        /// </summary>
        public int TimeStepSizeInMinutes => 525600 / TimeSeriesData.Count;
        public string TimeSeriesFileName => "SolarPpaPrice";

        #endregion ITimeSeriesData
    }
}
