/*
 * Defines a contracted revenue-stream component that always marks itself as AC. It also defines a
 * small ITimeSeriesData holder that pairs a float list with a file-name prefix and a year.
 */
using BelviNia.Model.TimeSeries;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Components;

namespace BelviNia.Model.RevenueStreams.Contracted
{
	[KnownType(typeof(SolarStoragePpa))]
	[KnownType(typeof(TimeOfDelivery))]
	[DataContract(Namespace = "")]
	public class ContractedRevenueStream : Component
	{
		/// <summary>
		/// DataContract deserialization does not run constructors, so the same hook is called here
		/// to give new instances the same state as loaded ones.
		/// </summary>
		public ContractedRevenueStream() => OnDeserialized();

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = new StreamingContext()) => IsAc = true;
	}

	[DataContract(Namespace = "")]
	public class SimpleTimeSeriesData : ITimeSeriesData
	{
		public SimpleTimeSeriesData(List<float> ts, string filenamePrefix)
		{
			TimeSeriesData = ts;
			TimeSeriesFileName = filenamePrefix;
			OnDeserialized();
		}

		/// <summary>
		/// Each decimal is narrowed to float, and a null list stays null through the ?. chain.
		/// </summary>
		public SimpleTimeSeriesData(List<decimal> ts, string filenamePrefix) : this(ts?.Select(s => (float) s).ToList(), filenamePrefix)
		{
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = new StreamingContext())
		{
			// A missing year, read as 0, becomes 2018, both for new instances and for loaded data
			// that lacked the member.
			if (Year == 0)
			{
				Year = 2018;
			}
		}

		public bool IsTimeSeriesData => true;

		[DataMember]
		public IList<float> TimeSeriesData { get; set; }

		/// <summary>
		/// Minutes in a 365-day year divided by the value count, e.g. 525,600 / 8,760 = 60; a null
		/// list gives 60.
		/// </summary>
		public int TimeStepSizeInMinutes => TimeSeriesData?.Count is { } count ? 525_600 / count : 60;

		[DataMember]
		public string TimeSeriesFileName { get; private set; }

		[DataMember]
		public int Year { get; set; }
	}
}
