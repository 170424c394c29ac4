/*
 * Builds an optimization problem for a battery-based system from wizard inputs. The constructor
 * fills in default inputs and builds the generator and wind turbine name lists from the library.
 * SetupProblemAsync makes a Homer problem, sets its title, interest rate and dispatch controllers,
 * then calls the load, grid, generator, PV, locale and wind turbine setup steps in that order. The
 * load has to come first, because the grid, generator, turbine and converter steps size their
 * search ranges from problem.ElectricLoad1.ScaledPeak. Each optional step returns early when its
 * flag or choice is off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Grids;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;

namespace Wizards
{
	/// <summary>Wizard to model a system with a ZESS battery, optional grid, generator, PV and wind turbine</summary>
	[DataContract(Namespace = "")]
	public class VelnevioWizard : WizardBase
	{
		/// <summary>
		/// Multiplies the scaled peak load to give the suggested generator size; a 30 kW peak gives
		/// 36 kW, which SetupGenerator rounds up to the 50 kW tier.
		/// </summary>
		private const decimal _capacityAsFractionOfPeakLoad = 1.2M;
		/// <summary>
		/// Yearly operating cost as a fraction of generator capital cost; SetupGenerator divides
		/// this yearly amount by Constants.HoursPerYear.
		/// </summary>
		private const decimal _omAsFractionOfCapitalCost = 0.02M;

		/// <summary>Default ctor</summary>
		public VelnevioWizard(string username)
			: base(username)
		{
			Title = "VELNEVIO System Model";
			InterestRate = 6;
			UseSensitivity = false;

			Synthetic = true;
			Source = SyntheticLoadSource.Default;

			GridPurchase = false;
			PurchasePrice = 0.12M;
			SaleChoice = GridSalesChoices.None;
			SalePrice = 0.05M;

			// Lists every generator name in the library, and the default selection is the name of
			// the library's default generator; the wind turbine list is built the same way.
			GeneratorChoices = new List<string>();
			foreach (var gen in Library.GetItems<Generator>())
			{
				GeneratorChoices.Add(gen.Name);
			}
			SelectedGenerator = Library.GetDefault<Generator>().Name;
			GeneratorCost = 500;
			FuelCost = 1;

			UsePv = false;
			PvCost = 3000;

			UseWindTurbine = false;

			WindTurbineChoices = new List<string>();
			foreach (var wt in Library.GetItems<WindTurbine>())
			{
				WindTurbineChoices.Add(wt.Name);
			}
			SelectedWindTurbine = Library.GetDefault<WindTurbine>().Name;
			WindTurbineCost = 0;

			AnnualAverageWindspeed = 6;

			UseBattery = true;
			SelectedBattery = "ZESS 50";
			BatteryCost = 75000;
		}

		 /// <summary>Set up the new problem for this wizard based on the user inputs</summary>
		public override async Task<Homer> SetupProblemAsync()
		{
			// The simulation parameters come from the library; only the interest rate and the
			// project title are then overwritten from wizard inputs.
			var brinotia = new Homer {Problem = {SimulationParameters = Library.CreateByName<SimulationParameters>("")}};
			var problem = brinotia.Problem;

			problem.ProjectTitle = Title;

			problem.SimulationParameters.Economics.InterestRate = InterestRate;

			//  Set up the controllers
			if (UseBattery)
			{
				// With a battery, both controllers are added and UseConverter is set to true,
				// whatever the user chose.
				problem.Controllers = new ObservableCollection<Controller>
				{
					Library.CreateByName<Controller>("BRINOTIA Cycle Charging"),
					Library.CreateByName<Controller>("BRINOTIA Load Following")
				};

				// Dispatcher for ESS without inverter, so always include a converter
				UseConverter = true;
			}
			else
			{
				problem.Controllers = new ObservableCollection<Controller>
				{
					Library.CreateByName<Controller>("BRINOTIA Cycle Charging")
				};

				// Without a battery only cycle charging is added, and UseConverter is switched
				// off.
				UseConverter = false;
			}

			//  Create the load
			SetupLoad(problem);

			///  Add the grid
			SetupGrid(problem);

			///  Optional generator
			SetupGenerator(problem);

			/// Optional PV
			await SetupPvAsync(problem);

			// Locale
			await SetupLocaleAsync(problem);

			/// Optional wind turbine
			SetupWindTurbine(problem);

			/// battery 
			throw new NotImplementedException("Need to implement storage here");
		}

		/// <summary>
		/// The Daily source uses DailyProfile; any other source uses DefaultProfile with PeakMonth.
		/// After the load is added, index 0 of LoadFancy gets AnnualAverageLoad as its scaled
		/// annual average.
		/// </summary>
		private void SetupLoad(SolviVelblem problem)
		{
			// Electric load
			problem.LoadFancy.Add(Source == SyntheticLoadSource.Daily
				? new Electric(new Synthetic(DailyProfile, 60, problem.SimulationParameters.SystemControl.Year))
				: new Electric(new Synthetic(DefaultProfile.ToString(), PeakMonth, 60, problem.SimulationParameters.SystemControl.Year)));

			// Average
			problem.LoadFancy[0].ScaledAnnualAverageSensitivity.SetValue(AnnualAverageLoad);
		}

		private void SetupGrid(SolviVelblem problem)
		{
			// With GridPurchase off, no grid is added, so SaleChoice and SalePrice have no effect.
			if (!GridPurchase)
			{
				return;
			}

			var grid = Library.CreateByName<Grid>("");

			// ReSharper disable once AssignNullToNotNullAttribute
			grid.ConnectionRates[0].GridPowerPriceSensitivity.Add(PurchasePrice);

			// The purchase price is appended without clearing that list, but the sellback list is
			// emptied first. Monthly net, annual net and feed-in tariff each add one SalePrice,
			// and None leaves the list empty.
			grid.ConnectionRates[0].SellbackRateSensitivity.Clear();
			switch (SaleChoice)
			{
				case GridSalesChoices.MonthlyNet:
					grid.NetMetering = true;
					grid.NetMeteringPeriod = MeteringPeriod.Monthly;
					grid.ConnectionRates[0].SellbackRateSensitivity.Add(SalePrice);
					break;
				case GridSalesChoices.AnnualNet:
					grid.NetMetering = true;
					grid.NetMeteringPeriod = MeteringPeriod.Annual;
					grid.ConnectionRates[0].SellbackRateSensitivity.Add(SalePrice);
					break;
				case GridSalesChoices.FeedInTariff:
					grid.NetMetering = false;
					grid.ConnectionRates[0].SellbackRateSensitivity.Add(SalePrice);
					break;
				case GridSalesChoices.None:
					break;
			}

			// set the optimization range
			grid.PurchaseCapacityOptimization.Clear();
			grid.PurchaseCapacityOptimization.Add(0); // no grid purchase allowed - grid is allowed but no purchase/sale of power is possible
			// The upper search point is twice the peak, rounded to two decimals; a peak of 37.345
			// kW gives 74.69.
			grid.PurchaseCapacityOptimization.Add(Math.Round(problem.ElectricLoad1.ScaledPeak * 2, 2));
			UniqueSearchSpace(grid.PurchaseCapacityOptimization);

			problem.Add(grid);
		}

		private void SetupGenerator(SolviVelblem problem)
		{
			if (UseGeneratorChoice == UseGeneratorChoices.None)
			{
				return;
			}

			var suggested = _capacityAsFractionOfPeakLoad * problem.ElectricLoad1.ScaledPeak;

			decimal kw;
			// Picks the smallest tier from 10, 50, 100, 500 and 800 that is at least the suggested
			// size, else 2000. For example, a 450 kW peak gives 540, which becomes 800.
			if (suggested <= 10)
			{
				kw = 10;
			}
			else if (suggested <= 50)
			{
				kw = 50;
			}
			else if (suggested <= 100)
			{
				kw = 100;
			}
			else if (suggested <= 500)
			{
				kw = 500;
			}
			else if (suggested <= 800)
			{
				kw = 800;
			}
			else
			{
				kw = 2000;
			}

			// Load description and set DC
			var gen = Library.CreateByName<Generator>(kw + "kW Genset");
			// The library item name is built from the tier, such as "50kW Genset". Its fuel is
			// looked up by the generator's resource name, and IsAc false places it on the DC side.
			gen.FuelResource = Library.CreateByName<Fuel>(gen.ResourceName);
			gen.IsAc = false;
			gen.FuelResource.FuelCostSensitivity[0] = FuelCost;
			gen.CostMatrix[0].Quantity = 1;
			gen.CostMatrix[0].Initial = GeneratorCost;
			gen.CostMatrix[0].Replacement = GeneratorCost;
			// With GeneratorCost 500, the yearly O&M is 10, spread evenly over the hours of a
			// year.
			gen.CostMatrix[0].Operating = GeneratorCost * _omAsFractionOfCapitalCost / Constants.HoursPerYear;

			switch (UseGeneratorChoice)
			{
				// Have and Definately overwrite only the first search entry. Have uses the user's
				// GeneratorSize and ignores the tier, while Maybe replaces the list with 0 and the
				// tier.
				case UseGeneratorChoices.Have:
					// Use exact capacity for the given generator
					gen.CapacityOptimization[0] = GeneratorSize;
					break;
				case UseGeneratorChoices.Definately:
					// Use the suggested generator size
					gen.CapacityOptimization[0] = kw;
					break;
				case UseGeneratorChoices.Maybe:
					// Search with and without the suggested generator
					gen.CapacityOptimization.Clear();
					gen.CapacityOptimization.Add(0);
					gen.CapacityOptimization.Add(kw);
					break;
			}

			UniqueSearchSpace(gen.CapacityOptimization);

			problem.Add(gen);
		}

		private async Task SetupPvAsync(SolviVelblem problem)
		{
			if (!UsePv)
			{
				return;
			}

			throw new NotImplementedException("Review in light of new PV optimization variable");
		}

		private void SetupWindTurbine(SolviVelblem problem)
		{
			if (!UseWindTurbine)
			{
				return;
			}

			var turbine = Library.CreateByName<WindTurbine>(SelectedWindTurbine);

			turbine.IsAc = false;
			turbine.CostMatrix[0].Quantity = 1;
			turbine.CostMatrix[0].Initial = WindTurbineCost;
			turbine.CostMatrix[0].Replacement = WindTurbineCost;
			// Yearly O&M is 2% of the turbine cost, the same fraction as
			// _omAsFractionOfCapitalCost but not divided by hours.
			turbine.CostMatrix[0].Operating = 2m / 100 * WindTurbineCost;

			// set the optimization range - turbine counts for multiples of the peak load
			turbine.QuantityOptimization.Clear();
			turbine.QuantityOptimization.Add(0);
			// Turbine counts are multiples of the peak divided by turbine capacity, truncated by
			// the int cast. With a 100 kW peak and 10 kW turbines the counts are 0, 5, 10, 12, 30
			// and 50. A small peak can truncate several of them to 0.
			turbine.QuantityOptimization.Add((int)(0.5M * problem.ElectricLoad1.ScaledPeak / turbine.Capacity));
			turbine.QuantityOptimization.Add((int)(1 * problem.ElectricLoad1.ScaledPeak / turbine.Capacity));
			turbine.QuantityOptimization.Add((int)(1.2M * problem.ElectricLoad1.ScaledPeak / turbine.Capacity));
			turbine.QuantityOptimization.Add((int)(3 * problem.ElectricLoad1.ScaledPeak / turbine.Capacity));
			turbine.QuantityOptimization.Add((int)(5 * problem.ElectricLoad1.ScaledPeak / turbine.Capacity));
			UniqueSearchSpace(turbine.QuantityOptimization);

			problem.Add(turbine);

			var wind = new Wind();
			wind.MonthlyAverage.Clear();
			// Every month gets the same annual average windspeed, and the resulting resource
			// replaces any existing wind resources.
			for (var i = 0; i < 12; i++)
			{
				wind.MonthlyAverage.Add(AnnualAverageWindspeed);
			}
			wind.ScaledAnnualAverage = AnnualAverageWindspeed;

			problem.WindResources.Clear();
			problem.WindResources.Add(wind);
		}

		private void SetupConverter(SolviVelblem problem)
		{
			// A converter is added only when PV or a battery is in use.
			if (!UsePv && !UseBattery)
			{
				return;
			}

			var converter = Library.CreateByName<Converter>("");

			//					|  INITIAL  |    O&M    |
			// converter size |  CAPITAL  | REPLACEMENT
			//       --------- | --------- | ----------
			//          25 kW  |  $32,500  |    $25
			//          50 kW  |  $65,000  |    $50
			// 125kW - 250kW   |  $75,000  |   $125
			// 250kW - 500kW   | $150,000  |   $250
			// 500kW -           $225,000    $375/day
			//                   $300,000    $500/day
			converter.CostMatrix.Clear();
			converter.CostMatrix.Add(new Cost(32500, 10, 25, 30000));
			converter.CostMatrix.Add(new Cost(65000, 10, 50, 60000));
			converter.CostMatrix.Add(new Cost(75000, 10, 125, 70000));
			converter.CostMatrix.Add(new Cost(150000, 10, 250, 120000));
			converter.CostMatrix.Add(new Cost(225000, 10, 375, 200000));
			converter.CostMatrix.Add(new Cost(300000, 10, 500, 250000));

			// Set converter range - 110% of peak
			var target = 1.1M * problem.ElectricLoad1.ScaledPeak;
			converter.CapacityOptimization.Clear();
			if (target <= 25)
			{
				converter.CapacityOptimization.Add(25);
			}
			else if (target <= 50)
			{
				converter.CapacityOptimization.Add(50);
			}
			else if (target <= 125)
			{
				converter.CapacityOptimization.Add(125);
			}
			else if (target <= 250)
			{
				converter.CapacityOptimization.Add(250);
			}
			else if (target <= 375)
			{
				converter.CapacityOptimization.Add(375);
			}
			else
			{
				converter.CapacityOptimization.Add(500);
			}

			problem.Add(converter);
		}
	}
}
