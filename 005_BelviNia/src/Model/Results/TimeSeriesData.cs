/*
 * Parses a binary time-series result from a stream. The header holds version, year, minutes per
 * step, step count and column count, followed by a name and units string per column; after that
 * come each column's floats, stored one column after another. Columns are registered under
 * translated names and given data offsets computed from the end of the header, so values are read
 * only when a column asks for them. Static tables map the ColumnName enum to resource name
 * templates used to find a component's columns. All columns share the stream, which is closed when
 * a reference count, started at 1 and raised by AcquireRef, falls to zero through Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelviNia.Model.TimeSeries;
using BelviNia.Properties;
using BelviNia.Utils;

namespace BelviNia.Model.Results
{
	public class TimeSeriesData : IDisposable
	{
		public enum TimeSeriesResolution
		{
			Hour,
			Minute,
			Second
		}

		/// <summary>
		/// Used as keys into EngineNames; a member missing from the tables below makes
		/// GetTimeSeriesColumn throw KeyNotFoundException.
		/// </summary>
		public enum ColumnName
		{
			StorageStateOfCharge,
			GeneratorFuelConsumption,
			GridPurchases,
			GridSales,
			BoilerThermalOutput,
			BoilerFuelConsumption,
			ExcessThermal,
			TlcThermalOutput,
			HydroPowerOutput,
			ElectrolyzerPowerInput,
			StoredHydrogen,
			ReformerOutput,
			RectifierPowerOutput,
			InverterPowerOutput,
			HydrokineticPowerOutput,
			PvPowerOutput,
			GeneratorPowerOutput,
			WindTurbinePowerOutput,
			RenewablePenetration,
			AcPrimaryLoad,
			DcPrimaryLoad,
			TotalLoadServed,
			CustomPowerOutput,
			GeneratorCofiredFossilFraction,
			StorageInputPower,
			StorageMaximumChargePower,
			StorageMaximumDischargePower,
			StorageChargePower,
			StorageDischargePower,
			StorageEnergyContent,
			StorageEnergyCost,
			StorageNominalCapacity,
			WindSpeed,
			GlobalSolar,
			IncidentSolar,
			PvCellTemperature,
			HydrogenLoad,
			DeferrableLoadServed,
			DeferrableLoadStorageLevel,
			AmbientTemperature,
			HydroStreamFlow,
			HydrokineticWaterSpeed,
			UnmetLoad,
			ThermalLoad,
			DemandLimit,
			EvCharger,
			EvChargerTotal,
			BaselineLoad,
			StorageEquivalentCycles,
			RegulationMarketRegUpCapacityCommitted,
			RegulationMarketRegUpCapacityRevenue,
			RegulationMarketRegUpEnergyExports,
			RegulationMarketRegUpEnergyRevenue,
			RegulationMarketRegUpMileage,
			RegulationMarketRegUpMileageRevenue,
			RegulationMarketRegDownCapacityCommitted,
			RegulationMarketRegDownCapacityRevenue,
			RegulationMarketRegDownEnergyImports,
			RegulationMarketRegDownEnergyRevenue,
			RegulationMarketRegDownMileage,
			RegulationMarketRegDownMileageRevenue,
		}

		private readonly int _version;

		private readonly int _numberOfTimesteps;
		private readonly int _timestepSizeInMinutes;
		private readonly int _year;
		private readonly Stream _fileStream;
		/// <summary>
		/// Counts holders of the stream; reaching zero in Dispose closes it.
		/// </summary>
		private int _refCount;

		/// <summary>
		/// Templates may hold a "{0}" placeholder that GetTimeSeriesColumn replaces with the
		/// component name.
		/// </summary>
		private static readonly Dictionary<ColumnName, string> GeneratorColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.GeneratorPowerOutput, Properties.Resources.uitext144 },
			{ ColumnName.GeneratorCofiredFossilFraction, Properties.Resources.BiogasCofireFossilFraction },
			{ ColumnName.GeneratorFuelConsumption, Properties.Resources.uitext146 }
		};

		private static readonly Dictionary<ColumnName, string> SolarColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.PvPowerOutput, Properties.Resources.uitext106 },
			{ ColumnName.GlobalSolar, Properties.Resources.uitext098 },
			{ ColumnName.IncidentSolar, Properties.Resources.uitext103 },
			{ ColumnName.PvCellTemperature, Properties.Resources.uitext109 }
		};

		private static readonly Dictionary<ColumnName, string> WindColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.WindTurbinePowerOutput, Properties.Resources.uitext114 },
			{ ColumnName.WindSpeed, Properties.Resources.uitext112 }
		};

		private static readonly Dictionary<ColumnName, string> StorageColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.StorageStateOfCharge, Properties.Resources.uitext168 },
			{ ColumnName.StorageInputPower, Properties.Resources.uitext165 },
			{ ColumnName.StorageMaximumChargePower, Properties.Resources.uitext161 },
			{ ColumnName.StorageMaximumDischargePower, Properties.Resources.uitext162 },
			{ ColumnName.StorageChargePower, Properties.Resources.uitext163 },
			{ ColumnName.StorageDischargePower, Properties.Resources.uitext164 },
			{ ColumnName.StorageEnergyContent, Properties.Resources.uitext167 },
			{ ColumnName.StorageEnergyCost, Properties.Resources.uitext169 },
			{ ColumnName.StorageNominalCapacity, Properties.Resources.uitext231 },
			{ ColumnName.StorageEquivalentCycles, Properties.Resources.uitext214 }
		};

		private static readonly Dictionary<ColumnName, string> ConverterColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.RectifierPowerOutput, Properties.Resources.uitext160 },
			{ ColumnName.InverterPowerOutput, Properties.Resources.uitext158 }
		};

		private static readonly Dictionary<ColumnName, string> CustomComponentColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.CustomPowerOutput, Properties.Resources.uitext106 }
		};

		private static readonly Dictionary<ColumnName, string> GridColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.GridPurchases, Properties.Resources.uitext135 },
			{ ColumnName.GridSales, Properties.Resources.uitext136 },
			{ ColumnName.DemandLimit, "Grid Demand Limit" }
		};

		/// <summary>
		/// The total column fills the charger template's placeholder with a fixed name rather than
		/// a component name.
		/// </summary>
		private static readonly Dictionary<ColumnName, string> EvChargingColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.EvCharger, Properties.Resources.uitext222 },
			{ ColumnName.EvChargerTotal, Properties.Resources.uitext222.Replace("{0}", "Total EV Charger") }
		};

		private static readonly Dictionary<ColumnName, string> HydroColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.HydroPowerOutput, Properties.Resources.uitext119 },
			{ ColumnName.HydroStreamFlow, Properties.Resources.uitext117 }
		};

		private static readonly Dictionary<ColumnName, string> HydrokineticColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.HydrokineticPowerOutput, Properties.Resources.uitext122 },
			{ ColumnName.HydrokineticWaterSpeed, Properties.Resources.uitext121 }
		};

		private static readonly Dictionary<ColumnName, string> ThermalColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.BoilerThermalOutput, Properties.Resources.uitext172 },
			{ ColumnName.BoilerFuelConsumption, Properties.Resources.uitext189 },
			{ ColumnName.ExcessThermal, Properties.Resources.uitext174 },
			{ ColumnName.TlcThermalOutput, Properties.Resources.uitext120 },
			{ ColumnName.ThermalLoad, Properties.Resources.uitext170 }
		};

		private static readonly Dictionary<ColumnName, string> HydrogenColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.ElectrolyzerPowerInput, Properties.Resources.uitext175 },
			{ ColumnName.StoredHydrogen, Properties.Resources.uitext178 },
			{ ColumnName.ReformerOutput, Properties.Resources.uitext177 },
			{ ColumnName.HydrogenLoad, Properties.Resources.uitext132 }
		};

		private static readonly Dictionary<ColumnName, string> LoadColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.AcPrimaryLoad, Properties.Resources.uitext126 },
			{ ColumnName.DcPrimaryLoad, Properties.Resources.uitext128 },
			{ ColumnName.TotalLoadServed, Properties.Resources.uitext149 },
			{ ColumnName.DeferrableLoadServed, Properties.Resources.uitext130 },
			{ ColumnName.DeferrableLoadStorageLevel, Properties.Resources.uitext131 },
			{ ColumnName.BaselineLoad, Properties.Resources.uitext198 },
			{ ColumnName.UnmetLoad, Properties.Resources.uitext153 }
		};

		private static readonly Dictionary<ColumnName, string> RevenueStreamColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.RegulationMarketRegUpCapacityCommitted, Properties.Resources.uitext238 },
			{ ColumnName.RegulationMarketRegUpCapacityRevenue, Properties.Resources.uitext239 },
			{ ColumnName.RegulationMarketRegUpEnergyExports, Properties.Resources.uitext240 },
			{ ColumnName.RegulationMarketRegUpEnergyRevenue, Properties.Resources.uitext241 },
			{ ColumnName.RegulationMarketRegUpMileage, Properties.Resources.uitext242 },
			{ ColumnName.RegulationMarketRegUpMileageRevenue, Properties.Resources.uitext243 },
			{ ColumnName.RegulationMarketRegDownCapacityCommitted, Properties.Resources.uitext245 },
			{ ColumnName.RegulationMarketRegDownCapacityRevenue, Properties.Resources.uitext246 },
			{ ColumnName.RegulationMarketRegDownEnergyImports, Properties.Resources.uitext247 },
			{ ColumnName.RegulationMarketRegDownEnergyRevenue, Properties.Resources.uitext248 },
			{ ColumnName.RegulationMarketRegDownMileage, Properties.Resources.uitext249 },
			{ ColumnName.RegulationMarketRegDownMileageRevenue, Properties.Resources.uitext250 }
		};

		private static readonly Dictionary<ColumnName, string> OtherColumns = new Dictionary<ColumnName, string>
		{
			{ ColumnName.RenewablePenetration, Properties.Resources.uitext150 },
			{ ColumnName.AmbientTemperature, Properties.Resources.uitext125 }
		};

		/// <summary>
		/// Static fields initialize in textual order, so this list and EngineNames must stay below
		/// every table they reference; placed above them, they would see null tables.
		/// </summary>
		private static readonly List<Dictionary<ColumnName, string>> AllDictionariesList = new List<Dictionary<ColumnName, string>>
		{
			GeneratorColumns,
			SolarColumns,
			WindColumns,
			StorageColumns,
			ConverterColumns,
			CustomComponentColumns,
			GridColumns,
			EvChargingColumns,
			HydroColumns,
			HydrokineticColumns,
			ThermalColumns,
			HydrogenColumns,
			LoadColumns,
			RevenueStreamColumns,
			OtherColumns,
		};

		/// <summary>
		/// Flattens all the tables into one map. ToDictionary throws during type initialization if
		/// a ColumnName appears in two tables, which would make the whole type unusable.
		/// </summary>
		private static readonly Dictionary<ColumnName, string> EngineNames =
			AllDictionariesList.SelectMany(dict => dict).ToDictionary(k => k.Key, k => k.Value);

		private readonly Dictionary<string, TimeSeriesColumn> _columns =
			new Dictionary<string, TimeSeriesColumn>();

		/// <summary>
		/// Opens the file for reading; this instance owns the stream, and the final Dispose closes
		/// it.
		/// </summary>
		public TimeSeriesData(string filename, Dictionary<string, ResultCategory.Field> nameToId = null, Dictionary<string, int> nameToIndex = null)
			: this(File.OpenRead(filename), nameToId, nameToIndex)
		{
			Filename = filename;
		}

		/// <summary>
		/// Reads the header at once, so the stream must be positioned at its start. The final
		/// Dispose closes the stream even when the caller supplied it. Null maps are replaced by
		/// empty ones before they reach the translator.
		/// </summary>
		public TimeSeriesData(Stream stream, Dictionary<string, ResultCategory.Field> nameToId = null, Dictionary<string, int> nameToIndex = null)
		{
			var nameToIdInternal = nameToId ?? new Dictionary<string, ResultCategory.Field>();
			var nameToIndexInternal = nameToIndex ?? new Dictionary<string, int>();

			_fileStream = stream;
			var engineReader = new EngineBinaryReader(_fileStream);
			_version = engineReader.ReadInt32();
			// Version 0 files carry no year field, so a fixed year is assumed and the next int is
			// read as the step size.
			if (_version > 0)
			{
				_year = engineReader.ReadInt32();
			}
			else
			{
				_year = 2007;
			}

			_timestepSizeInMinutes = engineReader.ReadInt32();
			_numberOfTimesteps = engineReader.ReadInt32();
			var numberOfColumns = engineReader.ReadInt32();
			var columnList = new List<TimeSeriesColumn>();
			for (var i = 0; i < numberOfColumns; i++)
			{
				var name = engineReader.ReadString();
				var units = engineReader.ReadString();
				// id becomes the column's Name and dictionary key, and the id-style translation
				// becomes its Id.
				var id = EngineTranslation.Translate(name);
				var translated = EngineTranslation.Translate(name, asId: true, map: nameToIdInternal, mapIndex: nameToIndexInternal);
				if (!string.IsNullOrWhiteSpace(units))
				{
					units = EngineTranslation.Translate(units);
				}
				var col = new TimeSeriesColumn(this, id, translated, units);
				columnList.Add(col);
				// Repeated names get a numeric suffix on the dictionary key only: a second "Wind"
				// is stored as "Wind 2" and a third as "Wind 3", while each column's Name stays
				// "Wind".
				var seq = 2;
				var baseName = id;
				while (_columns.ContainsKey(id))
				{
					id = baseName + " " + seq;
					seq++;
				}
				_columns.Add(id, col);
			}
			//now go back and set the offsets on all the columns, since they are different
			for (var index = 0; index < _columns.Count; index++)
			{
				// After the header loop the stream sits at the first data byte, and nothing in
				// this loop moves it. Each column's block therefore starts NumberOfTimesteps*4
				// bytes after the previous one; with 8760 steps, column 2 begins 70080 bytes past
				// the header.
				var lastPosition = _fileStream.Position;
				columnList[index].SetOffset(lastPosition + (long)index * NumberOfTimesteps * 4);
			}
			_refCount = 1;
		}

		/// <summary>
		/// Builds an empty container with no stream, year or columns. _refCount stays 0, so Dispose
		/// on this instance throws.
		/// </summary>
		public TimeSeriesData(int size)
		{
			_numberOfTimesteps = size;
		}

		/// <summary>
		/// Fills the template's "{0}" with the component name and matches the exact key, returning
		/// null when there is no match. Suffixed duplicates such as "... 2" cannot be reached this
		/// way.
		/// </summary>
		public TimeSeriesColumn GetTimeSeriesColumn(string name, ColumnName column)
		{
			var seriesName = EngineNames[column].Replace("{0}", name);
			return Columns.ContainsKey(seriesName) ? Columns[seriesName] : null;
		}

		public TimeSeriesColumn GetTimeSeriesColumn(ColumnName column)
		{
			var seriesName = EngineNames[column];
			return Columns.ContainsKey(seriesName) ? Columns[seriesName] : null;
		}

		public Dictionary<string, TimeSeriesColumn> GetTimeSeriesColumns(string name)
		{
			return GetTimeSeriesColumns(new List<string> { name });
		}

		/// <summary>
		/// Matches by substring, so "PV" also picks columns for "PV2". An empty name list gives an
		/// empty result, while an empty string matches every column.
		/// </summary>
		public Dictionary<string, TimeSeriesColumn> GetTimeSeriesColumns(IEnumerable<string> names)
		{
			return (from c in Columns
					where names.Any(name => c.Key.Contains(name))
					select c).ToDictionary(i => i.Key, i => i.Value);
		}

		public int Year
		{
			get { return _year; }
		}

		public int NumberOfTimesteps
		{
			get { return _numberOfTimesteps; }
		}

		public int SecondsPerTimestep
		{
			get { return _timestepSizeInMinutes * 60; }
		}

		public Dictionary<string, TimeSeriesColumn> Columns
		{
			get { return _columns; }
		}

		public Stream FileStream
		{
			get { return _fileStream; }
		}

		public bool ConvertLitersToGallons
		{
			get; set;
		}

		/// <summary>
		/// SecondsPerTimestep is minutes times 60, so Second results only from a 0-minute step. A
		/// 15-minute step gives 900 seconds and Minute, and a 60-minute step gives Hour.
		/// </summary>
		public TimeSeriesResolution Resolution
		{
			get
			{
				if (SecondsPerTimestep < 60)
				{
					return TimeSeriesResolution.Second;
				}
				if (SecondsPerTimestep < 3600)
				{
					return TimeSeriesResolution.Minute;
				}
				return TimeSeriesResolution.Hour;
			}
		}

		public string Filename { get; }

		/// <summary>
		/// Stamps the end of the step: with hourly steps, index 0 gives 01:00 on Jan 1 of the year,
		/// unlike TimeSeriesColumn.TimeSteps, which uses the start.
		/// </summary>
		public DateTime Time(int index)
		{
			return new DateTime(_year, 1, 1).AddSeconds(index * SecondsPerTimestep + SecondsPerTimestep);
		}

		public override string ToString()
		{
			return FileStream + ": " + NumberOfTimesteps;
		}

		public void AcquireRef()
		{
			_refCount += 1;
		}

		/// <summary>
		/// Each AcquireRef needs one matching Dispose; a Dispose beyond the count throws instead of
		/// closing the stream twice.
		/// </summary>
		public void Dispose()
		{
			if (_refCount == 0)
			{
				throw new InvalidOperationException("time series object has been already disposed");
			}
			_refCount -= 1;
			if (_refCount == 0)
			{
				_fileStream.Close();
			}
		}
	}
}
