/*
 * Groups the settings of one simulation into one named, serializable object: system control,
 * emissions, economics, constraints, outage and utility settings, and demand response programs.
 * After a load, OnDeserialized links the lifetime sensitivity to the multi-year switch and fills
 * in missing parts. It also moves data from the obsolete Outages member into OutageSettings.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Outages;

namespace BelviNia.Model.Parameters
{
    [DataContract(Namespace = "")]
    public class SimulationParameters : ModelBase, IObjectName, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the six settings objects. DemandResponseEvents is created only in OnDeserialized,
        /// and UtilitySettings here keeps its own defaults.
        /// </summary>
        public SimulationParameters()
        {
            SystemControl = new SystemControl();
            Emissions = new Emissions();
            Economics = new Economics();
            Constraints = new Constraints();
            OutageSettings = new OutageSettings();
            UtilitySettings = new UtilitySettings();
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            // Disables the project lifetime sensitivity while multi-year is on. This reads
            // Economics and SystemControl without null checks, so both must come from the file.
            Economics.ProjectLifetimeSensitivity.Disabled = SystemControl.MultiYear.IsEnabled;
            OutageSettings = OutageSettings ?? new OutageSettings();
            // Only a file lacking UtilitySettings gets an interconnection limit of 999999.
            UtilitySettings = UtilitySettings ?? new UtilitySettings()
            {
                InterconnectionLimit = 999999
            };
            DemandResponseEvents = DemandResponseEvents ?? new ObservableCollection<DemandResponseProgram>();
            
            // Migrates the obsolete Outages member, which must be a MultidayOutages or the cast
            // throws InvalidCastException. It is moved into OutageSettings, which is non-null by
            // now, and cleared so later saves carry it only as null. Its GeneratorDuringOutageOnly
            // is then copied up.
            if (Outages != null)
            {
                OutageSettings.MultidayOutages = (MultidayOutages)Outages;
                Outages = null;

                OutageSettings.GeneratorDuringOutageOnly = OutageSettings.MultidayOutages.GeneratorDuringOutageOnly;
            }
        }

        private string _name;

        [DataMember]public string Name {
            get { return _name; }
            set { Set(ref _name, value); }
        }
        
        private SystemControl _systemControl;

        [DataMember]public SystemControl SystemControl {
            get { return _systemControl; }
            set { Set(ref _systemControl, value); }
        }

        private Emissions _emissions;

        [DataMember]public Emissions Emissions {
            get { return _emissions; }
            set { Set(ref _emissions, value); }
        }

        private Economics _economics;

        [DataMember]public Economics Economics {
            get { return _economics; }
            set { Set(ref _economics, value); }
        }

        private Constraints _constraints;

        [DataMember]public Constraints Constraints {
            get { return _constraints; }
            set { Set(ref _constraints, value); }
        }

        [DataMember, System.Obsolete]
        public Outages.Outages Outages { get; set; }

        private OutageSettings _outageSettings;

        [DataMember]public OutageSettings OutageSettings {
            get { return _outageSettings; }
            set { Set(ref _outageSettings, value); }
        }

        private UtilitySettings _utilitySettings;

        [DataMember]public UtilitySettings UtilitySettings {
            get { return _utilitySettings; }
            set { Set(ref _utilitySettings, value); }
        }

        private ObservableCollection<DemandResponseProgram> _demandResponseEvents;
        [DataMember]
        public ObservableCollection<DemandResponseProgram> DemandResponseEvents
        {
            get { return _demandResponseEvents; }
            set { Set(ref _demandResponseEvents, value); }
        }
    }
}
