/*
 * Imports and exports time-series text files. Static helpers look at the first CSV row to choose a
 * concrete reader: a PVSyst-style reader, a column reader configured by the count of non-empty
 * cells, or a matrix reader for wide rows. The chosen reader parses values and a start-of-year
 * offset. ReadFileWithNull trims short overruns and rotates data to the year's start. ReadFile
 * then requires every cell to be present and the count to match a valid step size. GetYear infers
 * the data year from a reader's date string, and WriteFile writes values back one
 * culture-independent number at a time.
 */
using CsvHelper;
using CsvHelper.Configuration;
using SolsaTia.Model.Utils;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BelviNia.Model.TimeSeries.Import
{
	public abstract class TimeSeriesReader
	{
		public abstract string GetDateString(string filename);
		public abstract Tuple<List<decimal?>, int> Parse(string filename, bool find_start_of_year);

		/// <summary>
		/// Returns 0 when the date string is blank or anything in reader creation or parsing
		/// throws; only an empty file is reported as an error.
		/// </summary>
		public static int GetYear(string filename)
		{
			//verify that the file isn't empty
			StreamReader test = new StreamReader(filename);
			if (test.Peek() == -1)
			{
				string empty_string = $"Import of {filename} failed. File was empty. Try the 'Import and Edit' button.";
				Trace.TraceError(empty_string);
				throw new Exception(empty_string);
			}

			int year = 0;

			var reader = CreateReader(filename);

			try
			{
				var date_string = reader.GetDateString(filename);
				if (!string.IsNullOrWhiteSpace(date_string))
				{
					var datetime = DateTime.Parse(date_string);
					// This is the end-time. So the first 15-minute value in a year is midttnight on January 1st. This would indicate the previous year.
					year = datetime.Year;
					// A date from June onward is taken to belong to the following year, e.g. an
					// end-time of 31 December 2018 gives 2019.
					if (datetime.Month >= 6)
						year += 1;
				}
			}
			catch (Exception)
			{
				//no-op
			}

			return year;
		}

		/// <summary>
		/// Top level function called to get a simple list of timeseries decimal values
		/// We can handle importing data from a lot of different sources here
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static List<decimal> ReadFile(string filename, TimeSeriesReaderKind kind = TimeSeriesReaderKind.General)
		{
			List<decimal> result;

			//excel check
			string extension = Path.GetExtension(filename);
			// The check is on the extension prefix, so it covers any extension starting with
			// ".xl".
			if (extension.StartsWith(".xl"))
			{
				string excel = $"Invalid file format, HOMER cannot read Excel files.";
				Trace.TraceError(excel);
				throw new Exception(excel);
			}

			if (kind == TimeSeriesReaderKind.HelioScope)
			{
				using var stream = new FileStream(filename, FileMode.Open);
				return HelioScopeTimeSeriesReader.ReadStream(stream);
			}
			// A null cell aborts the import, and the message reports its zero-based position.
			result = ReadFileWithNull(filename)
				.Select((x, index) =>
				{
					if (x != null) return x.Value;
					throw new Exception($"Import failed: Bad cell {index}");
				})
				.ToList();

			//validate the file
			if (result.Count > 525_600)
			{
				throw new Exception($"Import failed: minimum time step size is one minute");
			}
			if (result.Count < 8760)
			{
				throw new Exception($"Import failed: must contain at least 8760 values but contained {result.Count}");
			}
			// Each valid step size x gives the count 60 / x * 8760 in integer arithmetic, e.g. x =
			// 15 gives 35,040. The count has to equal one of these exactly.
			if (TimeSeriesFunctions.ValidTimeStepSizes.Select(x => 60 / x * 8760).All(x => x != result.Count))
			{
				throw new Exception($"Import failed: could not determine time step size. Contained {result.Count} values. Try Import and Edit.");
			}

			return result;
		}

		public static List<decimal?> ReadFileWithNull(string filename, bool find_start_of_year = true, bool remove_extra_days = true)
		{
			//verify that the file isn't empty
			StreamReader test = new StreamReader(filename);
			if (test.Peek() == -1)
			{
				string empty_string = $"Import of {filename} failed. File was empty. Try the 'Import and Edit' button.";
				Trace.TraceError(empty_string);
				throw new Exception(empty_string);
			}

			var readerResult = CreateReader(filename).Parse(filename, find_start_of_year);

			(var result, var start_of_year) = readerResult;

			// Find-start-of-year and trimming both default to on.
			var valid_size = TimeSeriesFunctions.ValidTimeStepSizes.Select(x => 60 / x * 8760);

			// Trimming applies only when the count is not already valid and is at most 10% over
			// the regular count for the nearest step. For example, with a nearest step of 60,
			// 8,784 values (regular count 8,760, limit 9,636) lose their last 24 values.
			if (remove_extra_days && valid_size.All(x => x != result.Count))
			{
				int nearest_timestep = TimeSeriesFunctions.GetNearestTimeStepSize(result.Count, allow_below_one_minute: true);
				int regular_count = 525_600 / nearest_timestep;
				if (result.Count > regular_count && result.Count < regular_count * 1.1)
				{
					//remove the extra days
					result.RemoveRange(regular_count, result.Count - regular_count);
				}
			}

			if (start_of_year != 0)
			{
				//shift the data over
				//this only works for gentle shifts like this
				if ((start_of_year / (double)result.Count) > 0.5)
				{
					start_of_year -= result.Count;
				}
				result = result.ToArray().ShiftByTimeSteps(start_of_year).ToList();
			}

			return result;
		}

		public static void WriteFile(string filename, IList<decimal> data)
		{
			try
			{
				using StreamWriter writer = new StreamWriter(filename);
				// Invariant culture keeps the decimal separator the same regardless of the
				// machine's locale settings.
				var joined = data.Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture)).JoinToString("", "", "", Environment.NewLine);
				writer.Write(joined);
			}
			catch (Exception e)
			{
				Trace.TraceError("Export of " + filename + " failed. Exception:\n" + e);
				// The failure is traced and then rethrown unchanged, so callers still see the
				// original exception.
				throw;
			}

		}


		/// <summary>
		/// PVSyst detection runs first; otherwise the number of non-empty cells in the first row
		/// decides. One, two or three cells use the last cell's index as the first argument. 4–9
		/// cells, and also a first row with no non-empty cells, use (4, 1, 2). 10–23 use (9, 6,
		/// null). 24 or more go to the matrix reader.
		/// </summary>
		private static TimeSeriesReader CreateReader(string filename)
		{
			if (IsPVSyst(filename))
			{
				return new PVSystTimeSeriesReader();
			}

			var initialColumns = InitialColumns(filename);

			if (initialColumns == 1)
			{
				return new ColumnTimeSeriesReader(0, null, null);
			}
			if (initialColumns == 2)
			{
				return new ColumnTimeSeriesReader(initialColumns - 1, 0, null);
			}
			if (initialColumns == 3)
			{
				return new ColumnTimeSeriesReader(initialColumns - 1, 0, 1);
			}
			if (initialColumns < 10)
			{
				return new ColumnTimeSeriesReader(4, 1, 2);
			}
			if (initialColumns < 24)
			{
				return new ColumnTimeSeriesReader(9, 6, null);
			}

			return new MatrixTimeSeriesReader(initialColumns);
		}

		/// <summary>
		/// True unless some non-empty first-row cell has no letter or colon. For example,
		/// "Time,Value" gives true, while "1,2" and "Date,5" give false. A row with only blank
		/// cells gives true.
		/// </summary>
		protected static bool HasHeader(string filename)
		{
			bool result = true;

			StreamReader sr = new StreamReader(filename);
			var sr2 = new StreamReader(filename);
			var reader = new CsvParser(sr2, new Configuration { HasHeaderRecord = false });
			var row1 = reader.Read();

			foreach (var item in row1)
			{
				//if we find a non-empty column
				if (!string.IsNullOrWhiteSpace(item))
				{
					//if that column contains a character, then it's probably a header
					result &= Regex.Matches(item, "[a-zA-Z:]").Count > 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Blank cells are skipped, not counted, so "5,,6" counts as 2 even if it sits in a wider
		/// table.
		/// </summary>
		protected static int InitialColumns(string filename)
		{
			int result = 0;

			var sr = new StreamReader(filename);
			var reader = new CsvParser(sr, new Configuration { HasHeaderRecord = false });
			var row1 = reader.Read();

			foreach (var item in row1)
			{
				//if we find a non-empty column, increment the initial columns
				if (!string.IsNullOrWhiteSpace(item))
				{
					result++;
				}
			}

			return result;
		}

		protected static bool IsPVSyst(string filename)
		{
			StreamReader sr = new StreamReader(filename);
			var sr2 = new StreamReader(filename);
			var csr = new CsvParser(sr2, new Configuration { HasHeaderRecord = false });
			var row1 = csr.Read();

			var first = row1[0];

			// IsMatch is unanchored and " *" allows zero spaces, so any trimmed first cell
			// containing "PVSYST" counts.
			Regex pv = new Regex("PVSYST *");
			return pv.IsMatch(first.Trim());
		}

		/// <summary>
		/// Returns 0 when the start date is 1 January. Otherwise time_series_size / 365 is the
		/// number of steps per day, and the offset counts back from the end. For 8,760 hourly
		/// values starting 2 January: 8,760 - 1 * 24 - 1 = 8,735. Starting 31 December: 8,760 - 364
		/// * 24 - 1 = 23.
		/// </summary>
		protected static int EstimateStartOfYear(string start_date_string, int time_series_size)
		{
			int result = 0;

			//account for timezone or time shifting
			var parsed = DateTime.Parse(start_date_string);
			if (parsed.Month != 1 || parsed.Day != 1)
			{
				//the length of a regular year in this timeseries
				var regular_year = time_series_size / 365;
				var start_of_year = new DateTime(parsed.Year, 1, 1);
				result = time_series_size - ((parsed - start_of_year).Days * regular_year) - 1;
			}

			return result;
		}
	}
}
