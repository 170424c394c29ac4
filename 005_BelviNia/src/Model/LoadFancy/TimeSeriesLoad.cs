/*
 * Adapts a load data source to ITimeSeriesData, scaling it by the largest scaled-average
 * sensitivity divided by the source's daily average, and exposes the source's series and step
 * size.
 */
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model.LoadFancy
{
    [DataContract(Namespace = "")]
    public abstract class TimeSeriesLoad : LoadBase, ITimeSeriesData
    {
        protected TimeSeriesLoad(ITimeSeriesLoadData data)
        {
            Data = data;
        }

        [DataMember]
        public ITimeSeriesLoadData Data { get; private set; }

        [IgnoreDataMember]
        public decimal ScaledPeak => Data.Peak * ScaleFactor;

        /// <summary>
        /// For example, sensitivities of 100 and 150 over a daily average of 50 give 3, so
        /// ScaledPeak is three times the data peak; a zero daily average gives 0.
        /// </summary>
        [IgnoreDataMember]
        public decimal ScaleFactor =>
            Data.DailyAverage != 0 ? ScaledAnnualAverageSensitivity.Max() / Data.DailyAverage : 0;

        [IgnoreDataMember]
        public bool IsTimeSeriesData => Data is Imported ? Data?.TimeSeries != null : false;

        [IgnoreDataMember]
        public System.Collections.Generic.IList<float> TimeSeriesData => Data.TimeSeries;

        [IgnoreDataMember]
        public int TimeStepSizeInMinutes => Data.MinutesPerTimestep;

        [IgnoreDataMember]
        public abstract string TimeSeriesFileName { get; }
    }
}
