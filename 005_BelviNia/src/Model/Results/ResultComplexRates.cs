/*
 * Wraps the complex rate results of each category from the XML model in result classes. Each class
 * exposes its charges as Quantity values and a single decimal Cost. Create picks the subclass for
 * a category and passes it the raw result. Each subclass copies its fields in its constructor and
 * reports one of them as Cost.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using System;

namespace BelviNia.Model.Results
{
	public abstract class ResultComplexRate
	{
		public string Name { get; set; }

		public abstract decimal Cost { get; }

		public bool Annual { get; set; }

		/// <summary>
		/// Formats Cost as currency for the current culture and appends "annual" when Annual is
		/// set.
		/// </summary>
		public override string ToString() => $"{Name} {Cost:C}" + (Annual ? "annual" : "");

		/// <summary>
		/// Demand and DemandResponse share the demand class. The raw result is cast with as, so its
		/// concrete type has to match the category. A category without a case throws
		/// ArgumentException.
		/// </summary>
		public static ResultComplexRate Create(complexRateResult rate, ComplexRateCategory category)
		{
			switch (category)
			{
			case ComplexRateCategory.Demand:
			case ComplexRateCategory.DemandResponse:
				return new ResultComplexRateDemand(rate as complexRateResultDemand);
			case ComplexRateCategory.Energy:
				return new ResultComplexRateEnergy(rate as complexRateResultEnergy);
			case ComplexRateCategory.Fixed:
				return new ResultComplexRateFixed(rate as complexRateResultFixed);
			case ComplexRateCategory.Minimum:
				return new ResultComplexRateMinimum(rate as complexRateResultMinimum);
			case ComplexRateCategory.ConsumptionPrice:
				return new ResultComplexRateConsumptionPrice(rate as complexRateResultConsumptionPrice);
			case ComplexRateCategory.DemandPrice:
				return new ResultComplexRateDemandPrice(rate as complexRateResultDemandPrice);
			case ComplexRateCategory.Taxes:
				return new ResultComplexRateTaxes(rate as complexRateResultTaxes);
			default:
				throw new ArgumentException($"Can't create {category}");
			}
		}
	}

	public class ResultComplexRateDemand : ResultComplexRate
	{
		public ResultComplexRateDemand(complexRateResultDemand rate)
		{
			PeakDemand = new Quantity(rate.peak_demand, null);
			DemandCharge = new Quantity(rate.demand_charge, null);
		}

		public Quantity PeakDemand { get; set; }

		public Quantity DemandCharge { get; set; }

		/// <summary>
		/// Cost is the demand charge only. Peak demand is not part of it, and a null charge counts
		/// as zero.
		/// </summary>
		public override decimal Cost => DemandCharge?.Value ?? 0m;
	}

	public class ResultComplexRateEnergy : ResultComplexRate
	{
		public ResultComplexRateEnergy(complexRateResultEnergy rate)
		{
			EnergyPurchased = new Quantity(rate.energy_purchased, null);
			EnergySold = new Quantity(rate.energy_sold, null);
			NetEnergyPurchased = new Quantity(rate.net_energy_purchased, null);
			EnergyCharge = new Quantity(rate.energy_charge, null);
		}

		public Quantity EnergyPurchased { get; set; }

		public Quantity EnergySold { get; set; }

		public Quantity NetEnergyPurchased { get; set; }
		
		public Quantity EnergyCharge { get; set; }

		/// <summary>
		/// Cost is the energy charge alone. Purchased, sold and net energy are kept but not added
		/// into it.
		/// </summary>
		public override decimal Cost => EnergyCharge?.Value ?? 0m;
	}

	public class ResultComplexRateFixed : ResultComplexRate
	{
		public ResultComplexRateFixed(complexRateResultFixed rate)
		{
			FixedCharge = new Quantity(rate.fixed_charge, null);
		}

		public Quantity FixedCharge { get; set; }

		/// <summary>
		/// A null fixed charge gives a Cost of zero.
		/// </summary>
		public override decimal Cost => FixedCharge?.Value ?? 0m;
	}
	
	public class ResultComplexRateConsumptionPrice : ResultComplexRate
	{
		public ResultComplexRateConsumptionPrice(complexRateResultConsumptionPrice rate)
		{
			ConsumptionPrice = new Quantity(rate.consumption_price, null);
		}

		public Quantity ConsumptionPrice { get; set; }

		/// <summary>
		/// A null consumption price gives a Cost of zero.
		/// </summary>
		public override decimal Cost => ConsumptionPrice?.Value ?? 0m;
	}
	
	public class ResultComplexRateDemandPrice : ResultComplexRate
	{
		public ResultComplexRateDemandPrice(complexRateResultDemandPrice rate)
		{
			DemandPrice = new Quantity(rate.demand_price, null);
		}

		public Quantity DemandPrice { get; set; }

		/// <summary>
		/// A null demand price gives a Cost of zero.
		/// </summary>
		public override decimal Cost => DemandPrice?.Value ?? 0m;
	}
}
