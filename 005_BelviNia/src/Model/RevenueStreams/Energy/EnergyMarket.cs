/*
 * Models an energy market as a component that is also an hourly-or-finer price time series. It
 * holds a single-year price list, optional multi-year price series, a price escalation variable,
 * and three capacity allocations (storage, PV, wind). The constructor fills defaults for new
 * markets. The deserialization hook instead repairs loaded data: it splits the obsolete single
 * allocation into the three current ones, fills a missing price year and multi-year list, and ties
 * the escalation variable's disabled state to whether multi-year prices are in use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Components;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model.RevenueStreams.Energy
{
	[DataContract(Namespace = "")]
	public class EnergyMarket : Component, ITimeSeriesData
	{
		private bool _useMultiYearPrice;
		[DataMember]
		public bool UseMultiYearPrice
		{
			get => _useMultiYearPrice;
			set => Set(ref _useMultiYearPrice, value);
		}

		private bool _isMultiYearEnabled;

		[DataMember]
		public bool IsMultiYearEnabled
		{
			get { return _isMultiYearEnabled; }
			set { Set(ref _isMultiYearEnabled, value); }
		}

		[DataMember]
		public int PriceYear { get; set; }

		private List<float> _price;
		[DataMember]
		public List<float> Price
		{
			get => _price;
			set => Set(ref _price, value);
		}

		private MultiYearVariable _priceMultiplierMultiYear;
		[DataMember]
		[MultiYearVariable("PriceEscalation", "")]
		public MultiYearVariable PriceMultiplierMultiYear
		{
			get => _priceMultiplierMultiYear;
			set => Set(ref _priceMultiplierMultiYear, value);
		}

		private ObservableCollection<MultiYearTimeSeries> _multiYearPrice;
		[DataMember]
		public ObservableCollection<MultiYearTimeSeries> MultiYearPrice
		{
			get => _multiYearPrice;
			set => Set(ref _multiYearPrice, value);
		}

		private ContractedComponentCapacity _assignedSystemCapacity;
		[DataMember]
		[Obsolete]
		public ContractedComponentCapacity AssignedSystemCapacity
		{
			get => _assignedSystemCapacity;
			set => Set(ref _assignedSystemCapacity, value);
		}

		private ContractedComponentCapacity _maximumStorageCommitment;
		[DataMember]
		public ContractedComponentCapacity MaximumStorageCommitment
		{
			get => _maximumStorageCommitment;
			set => Set(ref _maximumStorageCommitment, value);
		}

		private ContractedComponentCapacity _pvAllocation;
		[DataMember]
		public ContractedComponentCapacity PvAllocation
		{
			get => _pvAllocation;
			set => Set(ref _pvAllocation, value);
		}

		private ContractedComponentCapacity _windAllocation;
		[DataMember]
		public ContractedComponentCapacity WindAllocation
		{
			get => _windAllocation;
			set => Set(ref _windAllocation, value);
		}

		private MarketKind _marketKind;
		[DataMember]
		public MarketKind MarketKind
		{
			get => _marketKind;
			set => Set(ref _marketKind, value);
		}

		/// <summary>
		/// Display text for the market kind; any value not listed here shows as "Unknown".
		/// </summary>
		public string MarketKindString => MarketKind switch
		{
			MarketKind.DayAhead => "Day-ahead",
			MarketKind.FifteenMinutes => "Fifteen-minute",
			MarketKind.Realtime => "Real-time",
			_ => "Unknown",
		};

		public EnergyMarket()
		{
			Name = "Energy Market";
			// Defaults to 8,760 zero prices, which is one value per hour and gives a 60-minute
			// step below.
			Price = Enumerable.Repeat(0f, 8760).ToList();
			PriceMultiplierMultiYear = new MultiYearVariable();
			MultiYearPrice = new ObservableCollection<MultiYearTimeSeries>();
			// Created here so that a new market always has the three allocations non-null; the
			// obsolete single allocation is only read from older saved data.
			MaximumStorageCommitment = new ContractedComponentCapacity();
			PvAllocation = new ContractedComponentCapacity();
			WindAllocation = new ContractedComponentCapacity();
			MarketKind = MarketKind.DayAhead;
		}

		/// <summary>
		/// Returns false without checking when multi-year prices are off, so stale multi-year data
		/// does not produce errors then.
		/// </summary>
		public bool CheckForMultiYearTimeSeriesErrors(decimal projectLifetime)
		{
			if (!UseMultiYearPrice)
			{
				return false;
			}

			return MultiYearPrice.CheckForErrors(projectLifetime);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context = new StreamingContext())
		{
			// Loaded objects skip the constructor, so everything a saved file may lack has to be
			// set in this hook.
			IsAc = true;

			// Migration of older data: the one obsolete allocation is copied into all three
			// current ones. Each copy gets its own Variable built from the old one, so the three
			// are separate objects.
			if (AssignedSystemCapacity != null)
			{
				MaximumStorageCommitment = new ContractedComponentCapacity
				{
					ContractMode = AssignedSystemCapacity.ContractMode,
					ContractedPercentSensitivity = new Variable<decimal>(AssignedSystemCapacity.ContractedPercentSensitivity)
				};
				PvAllocation = new ContractedComponentCapacity
				{
					ContractMode = AssignedSystemCapacity.ContractMode,
					ContractedPercentSensitivity = new Variable<decimal>(AssignedSystemCapacity.ContractedPercentSensitivity)
				};
				WindAllocation = new ContractedComponentCapacity
				{
					ContractMode = AssignedSystemCapacity.ContractMode,
					ContractedPercentSensitivity = new Variable<decimal>(AssignedSystemCapacity.ContractedPercentSensitivity)
				};
				// Cleared so the migration runs only once and the obsolete member is not carried
				// forward.
				AssignedSystemCapacity = null;
			}

			if (PriceYear == 0)
			{
				PriceYear = 2018;
			}

			if (MultiYearPrice == null)
			{
				MultiYearPrice = new ObservableCollection<MultiYearTimeSeries>();
			}

			// When multi-year prices are used, the single escalation multiplier is disabled, and
			// the multi-year series' status is set from the same flag.
			PriceMultiplierMultiYear.Disabled = UseMultiYearPrice;
			MultiYearTimeSeriesExtensions.SetMultiyearVariableStatus(MultiYearPrice, UseMultiYearPrice);
		}

		public bool IsTimeSeriesData => true;
		public IList<float> TimeSeriesData => Price;
		/// <summary>
		/// Minutes in a 365-day year over the price count, e.g. 525,600 / 35,040 = 15.
		/// </summary>
		public int TimeStepSizeInMinutes => 525_600 / Price.Count;
		public string TimeSeriesFileName => nameof(EnergyMarket);
	}
}
