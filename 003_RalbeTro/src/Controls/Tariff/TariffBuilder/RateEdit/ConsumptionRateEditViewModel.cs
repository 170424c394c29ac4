using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalbeTro.Utils;
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit {
	/// <summary>
	/// View model class for the Consumption charge type
	/// </summary>
	public class ConsumptionRateEditViewModel : RateEditViewModel {
		/// <summary>
		/// Constructor for this class
		/// </summary>
		/// <param name="context">Parameter describing the editing context</param>
		public ConsumptionRateEditViewModel(RateEditContext context) : base(context) {
			// Create empty new rate object before loading rate object
			if (context.CreateNew) {
				CreateNew();
			}

			LoadRate(context);

			// Convert Genability transaction type to BRINOTIA transaction type
			BrinotiaTransactionType = BrinotiaToGenabilityTransactionTypeDictionary.ReverseLookup(Rate.TransactionType);

			// Set the event watchers
			SetEventWatchers();
		}

		/// <summary>
		/// Method to create a new rate object, for an editing context that is CreateNew
		/// </summary>
		private void CreateNew() {
			// Defaults form a valid rate: one band, MONTHLY (allowed for NetPurchase), and a
			// season spanning 1 Jan to 31 Dec.
			Rate = new TariffRate {
				MasterTariffRateId = BelviNia.Model.Components.Utility.BrinotiaTariffVersion.TariffBuilderRateId,
				RateBands = new ObservableCollection<TariffRateBand> {
					new TariffRateBand()
				},
				ChargePeriod = "MONTHLY",
				TransactionType = "BUY",
				BrinotiaTransactionType = "NetPurchase",
				RateGroupName = "New group",
				TimeOfUse = new TariffTimeOfUse {
					TouType = "ON_PEAK",
					TouName = "On peak",
					TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>(),
					Season = new TariffSeason {
						SeasonFromDay = 1,
						SeasonFromMonth = 1,
						SeasonToDay = 31,
						SeasonToMonth = 12
					}
				},
				ChargeType = "CONSUMPTION_BASED"
			};
			// Set the event watchers for the new rate
			SetEventWatchers();
		}

		/// <summary>
		/// Property containing the allowed BRINOTIA transaction types
		/// </summary>
		public IEnumerable<string> TransactionTypes => BrinotiaToGenabilityTransactionTypeDictionary.Keys;

		/// <summary>
		/// Field backing store for property BrinotiaTransactionType
		/// </summary>
		private string _brinotiaTransactionType;

		/// <summary>
		/// Property containing the BRINOTIA transaction type for the rate
		/// </summary>
		public string BrinotiaTransactionType {
			get => _brinotiaTransactionType;
			set {
				Set(ref _brinotiaTransactionType, value);
				// ChargePeriods is derived from this value, so the view must re-read it.
				RaisePropertyChanged(nameof(ChargePeriods));
			}
		}

		/// <summary>
		/// Dictionary to allow conversion of BRINOTIA to Genability transaction type
		/// </summary>
		private Dictionary<string, string> BrinotiaToGenabilityTransactionTypeDictionary => new Dictionary<string, string> {
			["NetPurchase"] = "BUY",
			["NetExcess"] = "SELL",
			["NetMeter"] = "NET",
			["Import"] = "BUY_IMPORT",
			["Export"] = "SELL_EXPORT",
		};

		/// <summary>
		/// Property containing the allowed charge periods for this rate
		/// </summary>
		public IList<string> ChargePeriods => TransactionTypeToChargePeriodDictionary[BrinotiaTransactionType];

		/// <summary>
		/// Dictionary containing the charge periods allowed for each transaction type
		/// </summary>
		private Dictionary<string, List<string>> TransactionTypeToChargePeriodDictionary => new Dictionary<string, List<string>> {
			["NetPurchase"] = new List<string> { "HOURLY", "MONTHLY" },
			["NetExcess"] = new List<string> { "HOURLY", "MONTHLY" },
			["NetMeter"] = new List<string> { "HOURLY", "DAILY", "MONTHLY", "ANNUALLY" },
			["Import"] = new List<string> { "MONTHLY" },
			["Export"] = new List<string> { "MONTHLY" },
		};

		/// <summary>
		/// Property containing specified modifications needed to make the rate physically valid. If none, return empty list
		/// </summary>
		public override List<string> RequiredChanges {
			get {
				List<string> requiredChanges = new List<string>();

				if (!ChargePeriods.Contains(Rate.ChargePeriod)) {
					requiredChanges.Add("Please select a different Charge Period. Valid choices are: " + string.Join(", ", ChargePeriods));
				}

				if (string.IsNullOrWhiteSpace(Rate.RateName)) {
					requiredChanges.Add("Please enter a rate name.");
				}

				// Rate amounts are checked only for fixed rates that have at least one band.
				if (!HasVariableRate && Rate.RateBands.Count > 0) {
					if (Rate.RateBands.Any(t => t.RateAmount == null)) {
						requiredChanges.Add(MultipleTiers ? "Please make sure that all rows in the Tiered Rate table have a rate amount." : "Please enter a rate amount.");
					}
				}

				if (!HasVariableRate) {
					// Only the top tier may be open-ended. Upper limits 100, 500, null pass; 100,
					// null, null fail. With no bands the count is 0 and this passes.
					if (Rate.RateBands.Count(t => t.ConsumptionUpperLimit == null) > 1) {
						requiredChanges.Add("All rows in the Tiered Rate table must have an upper limit except one, which is the top tier");
					}
				}

				return requiredChanges;
			}
		}

		/// <summary>
		/// Method to return a result trigger that allows updating of the rate, closing the edit form
		/// </summary>
		/// <returns><see cref="RateEditResult"/></returns>
		public override RateEditResult GetRate() {
			RateEditResult rateEditResult = base.GetRate();

			// Convert BRINOTIA transaction type here to Genability transaction type
			rateEditResult.Rate.TransactionType = BrinotiaToGenabilityTransactionTypeDictionary[BrinotiaTransactionType];

			Rate.BrinotiaTransactionType = BrinotiaTransactionType;

			// Set IsCredit and RateUnit for all tiers, class-dependent
			foreach (var tariffRateBand in Rate.RateBands) {
				// Only Export bands are credits; NetExcess maps to SELL but stays a debit.
				tariffRateBand.IsCredit = BrinotiaTransactionType == "Export";
				tariffRateBand.RateUnit = "COST_PER_UNIT";
			}

			return rateEditResult;
		}
	}
}
