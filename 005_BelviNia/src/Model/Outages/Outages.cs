using System;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Outages {
	/// <summary>
	/// Known types let a serializer restore either concrete subclass through the abstract base.
	/// </summary>
	[KnownType(typeof(MultidayOutages))]
	[KnownType(typeof(ReliabilityOutages))]
	public abstract class Outages : ModelBase {
		private Variable<decimal> _yearsPerOutage;
		private Variable<decimal> _randomSeed;
		private int _randomSeedOffset;
		private bool _dispatchHasForesight;

		protected Outages() {
			OnDeserialized(default);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = default) {
			// Defaults are one year per outage and a seed of zero.
			_yearsPerOutage = _yearsPerOutage ?? new Variable<decimal> { 1M };
			_randomSeed = _randomSeed ?? new Variable<decimal> { 0M };
		}

		#region properties

		[DataMember]
		[Obsolete]
		public bool GeneratorDuringOutageOnly { get; set; }

		[DesignVariable(DecisionKind.Sensitivity, "Years Per Outage", Unit = "y")]
		[DataMember]
		public Variable<decimal> YearsPerOutage {
			get => _yearsPerOutage;
			set {
				if(Set(ref _yearsPerOutage, value)) {
					// The check is added with +=, so each new instance gets a strict check that
					// values are greater than zero.
					_yearsPerOutage.ValueChecker += x => ValidationUtils.CheckMinStrict(x, 0, "years per outage");
				}
			}
		}

		/// <summary>
		/// This is used to implement the ability to increment the random seed used for all random occurances in the simulation when doing
		/// a sensitivity. This allows looking at the impact of using different random seed streams.
		/// </summary>
		[DataMember]
		public int RandomSeedOffset {
			get => _randomSeedOffset;
			set => Set(ref _randomSeedOffset, value);
		}

		[DataMember]
		public bool DispatchHasForesight {
			get => _dispatchHasForesight;
			set => Set(ref _dispatchHasForesight, value);
		}

		public abstract bool HasOutages { get; }
		public abstract bool HasRandomOutages { get; }

		#endregion
	}
}
