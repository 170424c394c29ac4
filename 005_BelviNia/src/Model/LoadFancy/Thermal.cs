/*
 * Models a thermal load over an ITimeSeriesLoadData source and seeds the first scaled-average
 * sensitivity from its daily average. The Thermal2Compat flag chooses between the two series file
 * names and the two legacy names.
 */
using System.Runtime.Serialization;
using BelviNia.Model.LoadFancy;

namespace BelviNia.Model.LoadFancy
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Thermal Load")]
    public class Thermal : TimeSeriesLoad
    {
        /// <summary>
        /// Passes null data to the base; nothing else is set up here.
        /// </summary>
        public Thermal() : base(null)
        {
        }

        public Thermal(ITimeSeriesLoadData data) : base(data)
        {
            ScaledAnnualAverageSensitivity[0] = data.DailyAverage;
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
        }

        private bool _thermal2Compat;

        [DataMember]
        public bool Thermal2Compat
        {
            get => _thermal2Compat;
            set { Set(ref _thermal2Compat, value); }
        }

        [IgnoreDataMember]
        public override string TimeSeriesFileName => Thermal2Compat ? "Thermal2" : "Thermal1";
    }
}
