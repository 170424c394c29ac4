/*
 * Packs which components a result contains into one fixed-width bit vector, with a range of bits
 * for each component kind, so that categories can be compared, sorted, hashed and turned into
 * labels. The static constructor lays out those ranges once, and Ix maps a kind and an index to a
 * bit position that every reader and writer goes through. A category is built either from a
 * ResultSummary's flags or from a hex string, and the type converter uses the hex-string route.
 */
using SolsaTia.Model.Utils;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BelviNia.Model.Results
{
	/// <summary>
	/// Lets string-based binding create a category through the hex-string constructor.
	/// </summary>
	[TypeConverter(typeof(ResultCategoryTypeConverter))]
	public struct ResultCategory : IEquatable<ResultCategory>, IComparable<ResultCategory>
	{
		/// <summary>
		/// Each value indexes Sizes and Offsets, so the numbering must stay in step with the Sizes
		/// array in the static constructor.
		/// </summary>
		public enum Field
		{
			Generator = 0,
			Pv = 1,
			WindTurbine = 2,
			Hydroelectric = 3,
			Hydrokinetic = 4,
			Custom = 5,
			Storage = 6,
			Converter = 7,
			Grid = 8,
			HydrogenTank = 9,
			Reformer = 10,
			Electrolyzer = 11,
			Boiler = 12,
			ThermalLoadController = 13,
			Flywheel = 14,
			Utility = 15,
			EnergyMarket = 16,
			CapacityMarket = 17,
			SolarStoragePpa = 18,
			TimeOfDelivery = 19,
			RegulationMarket = 20,
		}

		public ResultCategory(ResultSummary rs)
		{
			Bits = Init(rs);
		}

		public ResultCategory(string bits)
		{
			// The hex string must describe TotalSize bits.
			this.Bits = BitVector.ParseHexString(TotalSize, bits);
		}

		#region Operations

		/// <summary>
		/// The index picks a slot within the kind, so the third PV is Has(Field.Pv, 2). Single-slot
		/// kinds use the default index 0.
		/// </summary>
		public bool Has(Field field, int index = 0)
		{
			return this.Bits[Ix(field, index)];
		}

		/// <summary>
		/// Stops at the first set bit, while Count scans the whole range.
		/// </summary>
		public bool HasAny(Field field)
		{
			for (int i = 0; i < ResultCategory.Sizes[(int)field]; ++i)
				if (this.Bits[Ix(field, i)])
					return true;

			return false;
		}

		public int Count(Field field)
		{
			var l = 0;
			for (int i = 0; i < ResultCategory.Sizes[(int)field]; ++i)
				if (this.Bits[Ix(field, i)])
					++l;

			return l;
		}
		#endregion


		#region Properties

		private BitVector Bits { get; }

		private static int[] Sizes { get; }

		private static int[] Offsets { get; }

		private static int TotalSize { get; }



		#endregion


		/// <summary>
		/// For example, Ix(Field.Pv, 3) is 20 + 3 = 23, because the 20 generator bits come first.
		/// </summary>
		private static int Ix(Field field, int index = 0)
		{
			return Offsets[(int)field] + index;
		}

		static ResultCategory()
		{
			// Bits per kind, in Field order: 20 generators, then 10 each for PV, wind, custom,
			// storage and utility, and 1 for each single-slot kind.
			Sizes = new[]
			{
				20,
				10,
				10,
				1,
				1,
				10,
				10,
				1,1,1,1,1,1,1,
				1,
				10,
			};
			// Running totals 20, 30, 40, 41, … 80 become start offsets 0, 20, 30, 40, … once a
			// zero is prepended and the last total, the full width of 80, is dropped.
			var offsets = Sizes.CumulativeSum().ToList();
			offsets.Insert(0, 0);
			offsets.RemoveAt(offsets.Count - 1);
			Offsets = offsets.ToArray();
			TotalSize = Sizes.Sum();
		}

		/// <summary>
		/// Copies each flag array position by position, starting at its kind's offset. Single
		/// components set bit 0 of their kind.
		/// </summary>
		private static BitVector Init(ResultSummary rs)
		{
			var bits = new BitVector(TotalSize);
			foreach (int i in Enumerable.Range(0, rs.HasGenerator.Length))
				bits[Ix(Field.Generator, i)] = rs.HasGenerator[i];

			foreach (int i in Enumerable.Range(0, rs.HasPV.Length))
				bits[Ix(Field.Pv, i)] = rs.HasPV[i];

			foreach (int i in Enumerable.Range(0, rs.HasWindTurbine.Length))
				bits[Ix(Field.WindTurbine, i)] = rs.HasWindTurbine[i];

			bits[Ix(Field.Hydroelectric, 0)] = rs.HasHydro;
			bits[Ix(Field.Hydrokinetic, 0)] = rs.HasHydrokinetic;

			foreach (int i in Enumerable.Range(0, rs.HasCustom.Length))
				bits[Ix(Field.Custom, i)] = rs.HasCustom[i];

			foreach (int i in Enumerable.Range(0, rs.HasStorage.Length))
				bits[Ix(Field.Storage, i)] = rs.HasStorage[i];

			bits[Ix(Field.Flywheel, 0)] = rs.HasFlywheel;
			bits[Ix(Field.Converter, 0)] = rs.HasConverter;
			bits[Ix(Field.Grid, 0)] = rs.HasGrid;
			bits[Ix(Field.HydrogenTank, 0)] = rs.HasHydrogenTank;
			bits[Ix(Field.Reformer, 0)] = rs.HasReformer;
			bits[Ix(Field.Electrolyzer, 0)] = rs.HasElectrolyzer;
			bits[Ix(Field.Boiler, 0)] = rs.HasBoiler;
			bits[Ix(Field.ThermalLoadController, 0)] = rs.HasTlc;

			foreach (int i in Enumerable.Range(0, rs.HasUtility.Length))
				bits[Ix(Field.Utility, i)] = rs.HasUtility[i];

			return bits;
		}


		/// <summary>
		/// Joins the names with slashes, for example "Genset 1/PV 2/Grid".
		/// </summary>
		public string GetSystemType(SolviVelblem problem = null)
			=> string.Join("/", GetNames(problem));

		/// <summary>
		/// Walks the kinds in a fixed display order that puts Grid before Utility. Converter,
		/// boiler, thermal load controller and flywheel yield no name. Each name is the matching
		/// component's abbreviation from problem. When problem is null or the abbreviation is null,
		/// a default numbered from 1 is used, so generator bit 0 becomes "Genset 1".
		/// </summary>
		private IEnumerable<string> GetNames(SolviVelblem problem = null)
		{
			for (int i = 0; i < Sizes[0]; ++i)
			{
				if (Has(Field.Generator, i))
				{
					yield return problem?.Generators[i].Abbreviation ?? $"Genset {i+1}";
				}
			}
			for (int i = 0; i < Sizes[1]; ++i)
			{
				if (Has(Field.Pv, i))
				{
					yield return problem?.Pvs[i].Abbreviation ?? $"PV {i+1}";
				}
			}
			for (int i = 0; i < Sizes[2]; ++i)
			{
				if (Has(Field.WindTurbine, i))
				{
					yield return problem?.WindTurbines[i].Abbreviation ?? $"WindTurbine {i+1}";
				}
			}
			if (Has(Field.Hydroelectric))
				yield return problem?.Hydro.Abbreviation ?? "Hydro";

			if (Has(Field.Hydrokinetic))
				yield return problem?.Hydrokinetics[0].Abbreviation ?? "Hydrokinetic";

			for (int i = 0; i < Sizes[5]; ++i)
			{
				if (Has(Field.Custom, i))
				{
					yield return problem?.Customs[i].Abbreviation ?? $"Custom {i+1}";
				}
			}
			for (int i = 0; i < Sizes[6]; ++i)
			{
				if (Has(Field.Storage, i))
				{
					yield return problem?.Storage[i].Abbreviation ?? $"Storage {i+1}";
				}
			}
			if (Has(Field.Grid))
				yield return problem?.Grid.Abbreviation ?? "Grid";
			for (int i = 0; i < Sizes[15]; ++i)
			{
				if (Has(Field.Utility, i))
				{
					yield return problem?.Utilities[i].Abbreviation ?? $"Utility {i+1}";
				}
			}
			if (Has(Field.HydrogenTank))
				yield return problem?.HydrogenTank.Abbreviation ?? "HydrogenTank";

			if (Has(Field.Reformer))
				yield return problem?.Reformer.Abbreviation ?? "Reformer";

			if (Has(Field.Electrolyzer))
				yield return problem?.Electrolyzer.Abbreviation ?? "Electrolyzer";
		}

		public string GetQuickStartSystemType()
			=> string.Join("/", GetQuickStartNames());

		/// <summary>
		/// Reports only whether any slot is set for generator, PV, wind or storage, plus the grid.
		/// For example, it gives "Gen/PV/Grid".
		/// </summary>
		private IEnumerable<string> GetQuickStartNames()
		{
			if (HasAny(Field.Generator))
				yield return "Gen";
			if (HasAny(Field.Pv))
				yield return "PV";
			if (HasAny(Field.WindTurbine))
				yield return "Wind";
			if (HasAny(Field.Storage))
				yield return "Storage";
			if (Has(Field.Grid))
				yield return "Grid";
		}

		/// <summary>
		/// Equality, ordering and hashing all defer to the bit vector, so categories with identical
		/// bits behave as the same key.
		/// </summary>
		public bool Equals(ResultCategory other)
		{
			return this.Bits.Equals(other.Bits);
		}

		public int CompareTo(ResultCategory other)
		{
			return this.Bits.CompareTo(other.Bits);
		}

		public override int GetHashCode()
		{
			return this.Bits.GetHashCode();
		}

		/// <summary>
		/// An object of any other type compares unequal instead of throwing.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ResultCategory))
				return false;

			var other = (ResultCategory)obj;
			return Equals(other);
		}

		public override string ToString() => this.Bits.ToString();

		public static bool operator ==(ResultCategory lhs, ResultCategory rhs) 
			=> lhs.Equals(rhs);
		public static bool operator !=(ResultCategory lhs, ResultCategory rhs)
			=> !lhs.Equals(rhs);
	}



	/// <summary>
	/// Only strings are handled here, through the hex-string constructor. Other source types are
	/// passed to the base converter.
	/// </summary>
	public class ResultCategoryTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				return new ResultCategory((string)value);
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
