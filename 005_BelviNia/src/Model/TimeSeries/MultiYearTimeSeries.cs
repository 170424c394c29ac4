/*
 * Holds one year of time-series values that can be assigned to some of a project's years, and
 * keeps a per-year flag list in step with the project lifetime. Changes to the individual year
 * flags are forwarded as a change of ProjectYearsValid. For that to work, the collection must be
 * resubscribed whenever it is created, deserialized or replaced. The values are also exposed to
 * time-series consumers, with the step size derived from how many values there are.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Utils;

namespace BelviNia.Model.TimeSeries
{
    [DataContract(Namespace = "")]
    public class MultiYearTimeSeries : ModelBase, ITimeSeriesData
    {
        private List<float> _values;
        private ObservableCollection<ProjectYearValid> _projectYearsValid;
        private MultiYearVariable _multiplierMultiYear;
        private string _componentAbbreviation;
        private string _timeSeriesFileBaseName;
        private string _name;

        public MultiYearTimeSeries(decimal projectLifetime, string componentAbbreviation, string timeSeriesFileName)
        {
            // This makes 8760 zero values, one per hour of a non-leap year, and one flag per whole
            // year of the lifetime, since the cast drops any fraction.
            Values = Enumerable.Repeat(0f, 8760).ToList();
            ProjectYearsValid = new ObservableCollection<ProjectYearValid>(Enumerable.Range(1, (int)projectLifetime)
                .Select(i => new ProjectYearValid()));
            MultiplierMultiYear = new MultiYearVariable();
            ComponentAbbreviation = componentAbbreviation;
            TimeSeriesFileBaseName = timeSeriesFileName;
            DataYear = 2018;
            // This is called directly because the same subscription is needed here and after
            // deserialization, where the constructor does not run.
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            ProjectYearsValid.ChildrenPropertyChanged(OnProjectYearsValidChanged);
        }

        private void OnProjectYearsValidChanged(object sender, PropertyChangedEventArgs args)
        {
            // Listeners on this object see a change whenever any single year flag changes, not
            // only when the collection is swapped.
            RaisePropertyChanged("ProjectYearsValid");
        }

        public void UpdateProjectYears(decimal projectLifetime)
        {
            var newProjectYearsValid =
                new ObservableCollection<ProjectYearValid>(Enumerable
                    .Range(1, (int)projectLifetime)
                    .Select(i => new ProjectYearValid()));
            // Flags for years present in both lists carry over: extending 20 years to 25 keeps the
            // first 20 and adds 5 unset, while shrinking drops the tail. Copying a true flag
            // through the setter also marks SetToTrue on the new item.
            for (var i = 0; i < newProjectYearsValid.Count && i < ProjectYearsValid.Count; i++)
            {
                newProjectYearsValid[i].Valid = ProjectYearsValid[i].Valid;
            }
            ProjectYearsValid = newProjectYearsValid;
            // The new collection needs its own subscription, because the earlier one was attached
            // to the replaced items.
            ProjectYearsValid.ChildrenPropertyChanged(OnProjectYearsValidChanged);
        }

        [DataMember]
        public int DataYear { get; set; }

        [DataMember]
        public ObservableCollection<ProjectYearValid> ProjectYearsValid
        {
            get => _projectYearsValid;
            set => Set(ref _projectYearsValid, value, "ProjectYearsValid");
        }

        [DataMember]
        public List<float> Values
        {
            get => _values;
            set => Set(ref _values, value, "Values");
        }

        [MultiYearVariable("Escalation")]
        [DataMember]
        public MultiYearVariable MultiplierMultiYear
        {
            get => _multiplierMultiYear;
            set => Set(ref _multiplierMultiYear, value, "MultiplierMultiYear");
        }

        [DataMember]
        public string ComponentAbbreviation
        {
            get => _componentAbbreviation;
            set => Set(ref _componentAbbreviation, value, "ComponentAbbreviation");
        }

        [DataMember]
        public string TimeSeriesFileBaseName
        {
            get => _timeSeriesFileBaseName;
            set => Set(ref _timeSeriesFileBaseName, value, "TimeSeriesFileBaseName");
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value, "Name");
        }

        public class ProjectYearValid : ModelBase
        {
            private bool _valid;

            [DataMember]
            public bool Valid
            {
                get => _valid;
                set
                {
                    // SetToTrue latches on the first change from false to true, and nothing here
                    // clears it.
                    if (!_valid)
                    {
                        if (value)
                        {
                            SetToTrue = true;
                        }
                    }
                    Set(ref _valid, value, "Valid");
                }
            }

            public bool SetToTrue { get; set; }
        }

        public string MultiplierMultiYearName => ComponentAbbreviation + " " + Name;

        #region ITimeSeriesData

        public bool IsTimeSeriesData => true;

        public IList<float> TimeSeriesData => Values;

        /// <summary>
        /// This is integer division of a year's minutes by the count: 8760 values give 60, and
        /// 35040 give 15.
        /// </summary>
        public int TimeStepSizeInMinutes => 8760 * 60 / Values.Count;

        public string TimeSeriesFileName => TimeSeriesFileBaseName;

        #endregion
    }
}
