/*
 * Models a regulation market component with separate reg-up, reg-down and energy price series.
 * Each series has an on/off flag, a price year and a list of prices. The market also holds
 * sensitivity variables for maximum commitments, minimum prices and throughput. One hook fills
 * defaults for both new and loaded instances. Each price list is also exposed through a lazily
 * created SimpleTimeSeriesData wrapper for the time-series code.
 */
using BelviNia.Model.TimeSeries;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reactive;
using BelviNia.Utils;
using System.ComponentModel.DataAnnotations;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.Components;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.RevenueStreams.Regulation
{
	[DataContract(Namespace = "")]
	public class RegulationMarket : Component, ITimeSeriesData
	{
		#region Regulation Up and Regulation Down
		private bool _useRegUp;
		[DataMember]
		public bool UseRegUp
		{
			get => _useRegUp;
			set => Set(ref _useRegUp, value);
		}

		private bool _useRegDown;
		[DataMember]
		public bool UseRegDown
		{
			get => _useRegDown;
			set => Set(ref _useRegDown, value);
		}


		/// <summary>
		/// The year the FCAS reg up prices correspond to
		/// </summary>
		[DataMember]
		public int RegUpPriceYear
		{
			get; set;
		}

		private List<float> _regUpPrice;
		[DataMember]
		public List<float> RegUpPrice
		{
			get => _regUpPrice;
			set => Set(ref _regUpPrice, value);
		}

		[DataMember]
		public int RegDownPriceYear
		{
			get; set;
		}

		private List<float> _regDownPrice;
		[DataMember]
		public List<float> RegDownPrice
		{
			get => _regDownPrice;
			set => Set(ref _regDownPrice, value);
		}

		/// <summary>
		/// Default is 30 when the hook initializes it; the reg-down counterpart below gets the same
		/// default.
		/// </summary>
		private Variable<decimal> _maxRegUpCommitment;
		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "Max Reg-Up", nameof(MaxCommitmentRegUp), "%")]
		public Variable<decimal> MaxCommitmentRegUp
		{
			get => _maxRegUpCommitment;
			set => Set(ref _maxRegUpCommitment, value);
		}

		private Variable<decimal> _maxRegDownCommitment;
		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "Max Reg-Down", nameof(MaxCommitmentRegDown), "%")]
		public Variable<decimal> MaxCommitmentRegDown
		{
			get => _maxRegDownCommitment;
			set => Set(ref _maxRegDownCommitment, value);
		}

		private Variable<decimal> _minRegUpPrice;
		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "Min Reg-Up Price", nameof(MinRegUpPrice), "$/MW")]
		public Variable<decimal> MinRegUpPrice
		{
			get => _minRegUpPrice;
			set => Set(ref _minRegUpPrice, value);
		}

		private Variable<decimal> _minRegDownPrice;
		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "Min Reg-Down Price", nameof(MinRegDownPrice), "$/MW")]
		public Variable<decimal> MinRegDownPrice
		{
			get => _minRegDownPrice;
			set => Set(ref _minRegDownPrice, value);
		}

		private SimpleTimeSeriesData _regUpPriceData;
		private SimpleTimeSeriesData _regDownPriceData;
		#endregion

		#region Energy
		private bool _useEnergyPrice;
		[DataMember]
		public bool UseEnergyPrice
		{
			get => _useEnergyPrice;
			set => Set(ref _useEnergyPrice, value);
		}

		[DataMember]
		public int EnergyPriceYear { get; set; }
		private List<float> _energyPrice;
		[DataMember]
		public List<float> EnergyPrice
		{
			get => _energyPrice;
			set => Set(ref _energyPrice, value);
		}

		private Variable<decimal> _throughputPercentage;
		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "Throughput Percentage", nameof(ThroughputPercentage), "%")]
		public Variable<decimal> ThroughputPercentage
		{
			get => _throughputPercentage;
			set => Set(ref _throughputPercentage, value);
		}

		private SimpleTimeSeriesData _energyPriceData;
		#endregion

		/// <summary>
		/// New instances go through the same public hook that deserialization calls, so defaults
		/// stay identical on both paths.
		/// </summary>
		public RegulationMarket() => OnDeserialized();

		[OnDeserialized]
		public void OnDeserialized(StreamingContext context = new StreamingContext())
		{
			// The name and abbreviation are filled only when blank, so values from saved data are
			// kept.
			if (string.IsNullOrWhiteSpace(Name))
			{
				Name = "Regulation Market";
			}
			if (string.IsNullOrWhiteSpace(Abbreviation))
			{
				Abbreviation = "Reg";
			}
			IsAc = true;

			// A price year of 0 means none was stored; each of the three years defaults to 2018
			// independently.
			if (RegUpPriceYear == 0)
			{
				RegUpPriceYear = 2018;
			}
			if (RegDownPriceYear == 0)
			{
				RegDownPriceYear = 2018;
			}
			if (EnergyPriceYear == 0)
			{
				EnergyPriceYear = 2018;
			}

			// Defaults passed to Initialize are 30 for each max commitment, 0 for each min price,
			// and 10 for throughput percentage.
			MaxCommitmentRegUp = VariableHelper.Initialize(MaxCommitmentRegUp, 30);
			MaxCommitmentRegDown = VariableHelper.Initialize(MaxCommitmentRegDown, 30);
			MinRegUpPrice = VariableHelper.Initialize(MinRegUpPrice, 0);
			MinRegDownPrice = VariableHelper.Initialize(MinRegDownPrice, 0);
			ThroughputPercentage = VariableHelper.Initialize(ThroughputPercentage, 10);
		}

		/// <summary>
		/// The wrapper is built on first access and cached. It keeps the list reference it was
		/// built with, so assigning a new list to the property afterwards does not change what the
		/// wrapper holds.
		/// </summary>
		public SimpleTimeSeriesData RegUpPriceData => _regUpPriceData ?? (_regUpPriceData = new SimpleTimeSeriesData(RegUpPrice, nameof(RegUpPrice)));
		public SimpleTimeSeriesData RegDownPriceData => _regDownPriceData ?? (_regDownPriceData = new SimpleTimeSeriesData(RegDownPrice, nameof(RegDownPrice)));
		public SimpleTimeSeriesData EnergyPriceData => _energyPriceData ?? (_energyPriceData = new SimpleTimeSeriesData(EnergyPrice, nameof(EnergyPrice)));
		public bool IsTimeSeriesData { get; }
		public IList<float> TimeSeriesData { get; }
		public int TimeStepSizeInMinutes { get; }
		public string TimeSeriesFileName { get; }
	}

}
