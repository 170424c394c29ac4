/*
 * Holds load profiles as bindable data objects, and these objects are kept for stored data that
 * predates the LoadFancy types. Each property raises a change notification only when its value
 * really changes. Display attributes decide what a generated editor shows, grouped under "Common"
 * and "Synthetic". The subclasses add fields per load kind, and the empty ones exist only so that
 * each kind is a distinct type that TypeInfo can register under its own id.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model;
using BelviNia.Model.Loads;

// ReSharper disable ExplicitCallerInfoArgument

namespace ObvoMex.Model.Items
{
    /// <summary>
    /// In cases where there are 12 values, these always represent January-December
    /// </summary>
    [DataContract(Namespace = "")]
    [Obsolete("Use LoadFancy")]
    public abstract class LoadItem : ModelBase, IObjectName
    {

        /// <summary>
        /// Every setter here follows the same pattern: compare, assign, then notify. Setting the
        /// current value again raises no PropertyChanged.
        /// </summary>
        [DataMember]
        [Display(Name = @"Name", GroupName = @"Common", Order = 1)]
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value) return;
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        [DataMember]
        [Display(Name = @"Kind", GroupName = @"Common", Order = 2)]
        public Load.LoadSource Kind
        {
            get => _kind;
            set
            {
                if (_kind == value) return;
                _kind = value;
                RaisePropertyChanged(nameof(Kind));
            }
        }

        /// <summary>
        /// This property is hidden from generated editors but is still serialized. The editor sees
        /// it only through MinutesPerTimeStepLibraryDisplay.
        /// </summary>
        [DataMember]
        [Display(AutoGenerateField = false)]
        public decimal MinutesPerTimeStep
        {
            get => _minutesPerTimeStep;
            set
            {
                if (_minutesPerTimeStep == value) return;
                _minutesPerTimeStep = value;
                RaisePropertyChanged(nameof(MinutesPerTimeStep));
            }
        }

        /// <summary>
        /// This is a read-only mirror with no DataMember. It shows the step length without letting
        /// the editor change it, and it raises no notifications of its own.
        /// </summary>
        [Display(Name = @"Minutes per Time Step", GroupName = @"Common", Order = 3)]
        public decimal MinutesPerTimeStepLibraryDisplay => _minutesPerTimeStep;

        /// <summary>
        /// TimeSeries starts as null until a series is assigned.
        /// </summary>
        [DataMember]
        [Display(AutoGenerateField = false)]
        public ObservableCollection<decimal> TimeSeries
        {
            get => _timeSeries;
            set
            {
                if (_timeSeries == value) return;
                _timeSeries = value;
                RaisePropertyChanged(nameof(TimeSeries));
            }
        }

        [DataMember]
        [Display(Name = @"Daily Noise", GroupName = @"Synthetic", Order = 21)]
        public decimal DailyNoise
        {
            get => _dailyNoise;
            set
            {
                if (_dailyNoise == value) return;
                _dailyNoise = value;
                RaisePropertyChanged(nameof(DailyNoise));
            }
        }

        [DataMember]
        [Display(Name = @"Time Step Noise", GroupName = @"Synthetic", Order = 22)]
        public decimal TimeStepNoise
        {
            get => _timeStepNoise;
            set
            {
                if (_timeStepNoise == value) return;
                _timeStepNoise = value;
                RaisePropertyChanged(nameof(TimeStepNoise));
            }
        }

        [DataMember]
        [Display(Name = @"Scaled Annual Average", GroupName = @"Synthetic", Order = 23)]
        public decimal ScaledAnnualAverage
        {
            get => _scaledAnnualAverage;
            set
            {
                if (_scaledAnnualAverage == value) return;
                _scaledAnnualAverage = value;
                RaisePropertyChanged(nameof(ScaledAnnualAverage));
            }
        }

        // exactly 288 values
        [DataMember]
        [Display(AutoGenerateField = false)]
        public ObservableCollection<decimal> TypicalLoadsForWeekdays
        {
            get => _typicalLoadsForWeekdays;
            set
            {
                // The comparison is by reference. Assigning a new collection notifies even when
                // its contents are equal, while editing items in place raises only the
                // collection's own CollectionChanged, not PropertyChanged.
                if (_typicalLoadsForWeekdays == value) return;
                _typicalLoadsForWeekdays = value;
                RaisePropertyChanged(nameof(TypicalLoadsForWeekdays));
            }
        }

        // exactly 288 values
        [DataMember]
        [Display(AutoGenerateField = false)]
        public ObservableCollection<decimal> TypicalLoadsForWeekends
        {
            get => _typicalLoadsForWeekends;
            set
            {
                if (_typicalLoadsForWeekends == value) return;
                _typicalLoadsForWeekends = value;
                RaisePropertyChanged(nameof(TypicalLoadsForWeekends));
            }
        }

        [DataMember]
        [Display(Name = @"Peak Month", GroupName = @"Synthetic", Order = 26)]
        public Load.PeakMonth PeakMonth
        {
            get => _peakMonth;
            set
            {
                if (_peakMonth == value) return;
                _peakMonth = value;
                RaisePropertyChanged(nameof(PeakMonth));
            }
        }

        /// <summary>
        /// These initializers apply to objects created with new. DataContractSerializer does not
        /// run them when deserializing, so any member missing from stored data comes back as null
        /// or zero instead.
        /// </summary>
        private string _name = "";
        private decimal _minutesPerTimeStep = 60.0M;
        private decimal _dailyNoise = 0.0M;
        private decimal _timeStepNoise = 0.0M;
        private decimal _scaledAnnualAverage = 0.0M;
        /// <summary>
        /// Each profile starts as 288 zeros to match the required length. The weekday and weekend
        /// profiles are separate collections, so editing one never changes the other.
        /// </summary>
        private ObservableCollection<decimal> _typicalLoadsForWeekdays = new ObservableCollection<decimal>(Enumerable.Repeat(0.0M, 288));
        private ObservableCollection<decimal> _typicalLoadsForWeekends = new ObservableCollection<decimal>(Enumerable.Repeat(0.0M, 288));
        /// <summary>
        /// With no initializer, Kind and PeakMonth start at the enum's zero value.
        /// </summary>
        private Load.LoadSource _kind;
        private Load.PeakMonth _peakMonth;
        private ObservableCollection<decimal> _timeSeries;
    } // LoadItem()

    /// <inheritdoc />
    [DataContract(Namespace = "")]
    [Obsolete("Use LoadFancy")]
    public class ElectricLoadItem : LoadItem
    {
        private bool _isAc;

        /// <summary>
        /// This IsAc is declared separately from the one in DeferrableLoadItem. The two share a
        /// name and display order but nothing else.
        /// </summary>
        [DataMember]
        [Display(Name = @"Is AC", Order = 31)]
        public bool IsAc
        {
            get => _isAc;
            set
            {
                if (_isAc == value) return;
                _isAc = value;
                RaisePropertyChanged(nameof(IsAc));
            }
        }
    } // ElectricLoadItem()

    /// <inheritdoc />
    [DataContract(Namespace = "")]
    [Obsolete("Use LoadFancy")]
    public class DeferrableLoadItem : LoadItem
    {
        private bool _isAc;
        private decimal _minimumLoadRatio;
        /// <summary>
        /// The deferrable fields start at zero, and the monthly list starts as null.
        /// </summary>
        private decimal _deferrablePeak;
        private decimal _storageCapacity;
        private ObservableCollection<decimal> _deferrableMonthlyLoads;

        [DataMember]
        [Display(Name = @"Is AC", Order = 31)]
        public bool IsAc
        {
            get => _isAc;
            set
            {
                if (_isAc == value) return;
                _isAc = value;
                RaisePropertyChanged(nameof(IsAc));
            }
        }

        [DataMember]
        [Display(Name = @"Minimum Load Ratio", Order = 32)]
        public decimal MinimumLoadRatio
        {
            get => _minimumLoadRatio;
            set
            {
                if (_minimumLoadRatio == value) return;
                _minimumLoadRatio = value;
                RaisePropertyChanged(nameof(MinimumLoadRatio));
            }
        }

        [DataMember]
        [Display(Name = @"Deferrable Peak", Order = 33)]
        public decimal DeferrablePeak
        {
            get => _deferrablePeak;
            set
            {
                if (_deferrablePeak == value) return;
                _deferrablePeak = value;
                RaisePropertyChanged(nameof(DeferrablePeak));
            }
        }

        [DataMember]
        [Display(Name = @"Storage Capacity", Order = 34)]
        public decimal StorageCapacity
        {
            get => _storageCapacity;
            set
            {
                if (_storageCapacity == value) return;
                _storageCapacity = value;
                RaisePropertyChanged(nameof(StorageCapacity));
            }
        }

        /// <summary>
        /// The list is serialized but kept out of generated editors. Following the class rule, 12
        /// entries mean January through December.
        /// </summary>
        [DataMember]
        [Display(AutoGenerateField = false, Name = @"Deferrable Monthly Loads", Order = 35)]
        public ObservableCollection<decimal> DeferrableMonthlyLoads
        {
            get => _deferrableMonthlyLoads;
            set
            {
                if (_deferrableMonthlyLoads == value) return;
                _deferrableMonthlyLoads = value;
                RaisePropertyChanged(nameof(DeferrableMonthlyLoads));
            }
        }
    }

    /// <summary>
    /// The class adds nothing to LoadItem. It exists so that TypeInfo can map a distinct type to
    /// "load.thermal".
    /// </summary>
    [DataContract(Namespace = "")]
    [Obsolete("Use LoadFancy")]
    public class ThermalLoadItem : LoadItem
    {
    }

    /// <summary>
    /// This class also exists only to give "load.hydrogen" its own type in TypeInfo.
    /// </summary>
    [DataContract(Namespace = "")]
    [Obsolete("Use LoadFancy")]
    public class HydrogenLoadItem : LoadItem
    {
    }
}
