/*
 * Writes time-series data and generic tables as CSV text. Each timestep, monthly or yearly export
 * builds a list of row times and a map from column key to values. They all share one header
 * writer, which emits a "sep=," line, a quoted name row and a units row, and one row writer, which
 * emits a quoted time cell and then one cell per key. Multi-year exports use the union of column
 * keys across all entries, so every year writes the same columns. The file exports return the
 * IOException message on failure and an empty string otherwise, including after cancellation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Utils
{
	public static class CsvExtensions
	{
		/// <summary>
		/// A column whose Units string exactly equals one of these is summed per month and labelled
		/// " (Sum)". Any other unit is averaged and labelled " (Average)".
		/// </summary>
		private static readonly ReadOnlyCollection<string> UnitsToSum = new ReadOnlyCollection<string>(new List<string>
		{
			"kWh", "m³", "L", "kg"
		});

		/// <summary>
		/// Pairs a header with a function that produces one row's cell text for ExportTableToCsv.
		/// </summary>
		public class CsvColumn<T>
		{
			public CsvColumn(string header, Func<T, string> accessor)
			{
				Header = header;
				Accessor = accessor;
			}

			public string Header { get; set; }

			public Func<T, string> Accessor { get; set; }
		}

		public static string ExportTimeseriesCsv(this TimeSeriesData self, string filename, CancellationToken cancellationToken, IProgress<int> progress)
		{
			try
			{
				using(var writer = new StreamWriter(filename))
				{
					// Rows start at midnight on 1 January of self.Year and step by
					// SecondsPerTimestep, so 3600 seconds and 8760 steps give hourly rows across
					// the year.
					var time = Enumerable.Range(0, self.NumberOfTimesteps).Select(i => new DateTime(self.Year, 1, 1).AddSeconds(self.SecondsPerTimestep * i)).ToList();
					ExportHeadersAndData(time, self.Columns.ToDictionary(k=>k.Key, k=>(ITimeSeries) k.Value), writer, cancellationToken, progress);
				}
			}
			catch(IOException e)
			{
				return e.Message;
			}

			return string.Empty;
		}

		private static readonly char[] CsvChars = { ',', '"', '\r', '\n' };

		public static string ExportTimeseriesCsv(this List<TimeSeriesData> self, string filename, int startYear, CancellationToken cancellationToken, IProgress<int> progress)
		{
			try
			{
				var columns = CollectColumns(self);
				using(var writer = new StreamWriter(filename))
				{
					// Header names here are the column keys, whereas ExportHeadersAndData writes
					// each column's Name.
					ExportTimeseriesHeaders(columns.Select(c=>c.Key), columns.Select(c => c.Value.Units), writer);

					int yearIndex = 0;
					foreach(var data in self)
					{
						// List entries are treated as consecutive years, so entry k is dated from
						// 1 January of startYear + k.
						var time = Enumerable.Range(0, data.NumberOfTimesteps).Select(i => new DateTime(startYear + yearIndex, 1, 1).AddSeconds(data.SecondsPerTimestep * i)).ToList();
						var currentColumns = data.Columns.ToDictionary(i => i.Key, i => i.Value.Values);
						ExportTimeseriesData(time, currentColumns, columns.Select(c=>c.Key).ToList(), writer, cancellationToken);
						if (cancellationToken.IsCancellationRequested)
							return "";
						// Reports the share finished before this year, so three years report 0, 33
						// and 66.
						progress?.Report(100 * yearIndex / self.Count);
						yearIndex++;
					}
				}
			}
			catch(IOException e)
			{
				return e.Message;
			}

			return string.Empty;
		}

		private static void ExportTimeseriesHeaders(IEnumerable<string> names, IEnumerable<string> units, StreamWriter writer)
		{
			writer.Write("sep=,\n");
			writer.Write("\"Time\"");
		
			foreach(var name in names)
				writer.Write(",\"" + name + "\"");
			writer.Write("\n");
		
			// Nothing is written before the first comma, so the units row starts with an empty
			// cell and each unit lines up under its name rather than under "Time".
			foreach(var unit in units)
				writer.Write(",\"" + unit + "\"");
			writer.Write("\n");
		}

		private static void ExportHeadersAndData(List<DateTime> time, Dictionary<string, ITimeSeries> columns, StreamWriter writer, CancellationToken cancellationToken, IProgress<int> progress = null)
		{
			var columnDefn = columns.ToList();
			ExportTimeseriesHeaders(columnDefn.Select(c => c.Value.Name), columnDefn.Select(c => c.Value.Units), writer);
			ExportTimeseriesData(time, columns.ToDictionary(c => c.Key, c => c.Value.Values), columnDefn.Select(c => c.Key).ToList(), writer, cancellationToken, progress);
		}

		private static void ExportTimeseriesData(List<DateTime> time, Dictionary<string, List<decimal>> columns, List<string> allColumnKeys, StreamWriter writer, CancellationToken cancellationToken, IProgress<int> progress = null)
		{
			for(int i = 0; i < time.Count; i++)
			{
				// The time is formatted by DateTime's default ToString, which follows the current
				// culture.
				writer.Write("\"" + time[i] + "\"");
				foreach(var columnHeader in allColumnKeys)
				{
					writer.Write(",");
					// A key that is missing from this data leaves an empty cell. A present column
					// is indexed by row, so it needs at least time.Count values.
					if(columns.ContainsKey(columnHeader))
						writer.Write("\"" + columns[columnHeader][i] + "\"");
				}
				writer.Write("\n");
				if(cancellationToken.IsCancellationRequested)
					return;

				progress?.Report(100 * i / time.Count);
			}
		}

		public static string ExportTimeseriesMonthlyCsv(this TimeSeriesData self, string filename, CancellationToken cancellationToken, IProgress<int> progress)
		{
			// Treats the single series as a one-year list starting at its own Year.
			return ExportTimeseriesMonthlyCsv(new List<TimeSeriesData>{self}, self.Year, filename, cancellationToken, progress);
		}

		private static List<KeyValuePair<string, TimeSeriesColumn>> CollectColumns(List<TimeSeriesData> self)
		{
			// Keeps one entry per key, and the entry kept supplies that column's name and units in
			// the header.
			return self.SelectMany(t => t.Columns).Distinct(t => t.Key).ToList();
		}

		public static string ExportTimeseriesMonthlyCsv(this List<TimeSeriesData> self, int startYear, string filename, CancellationToken cancellationToken, IProgress<int> progress)
		{
			try
			{
				var columns = CollectColumns(self);
				using(var writer = new StreamWriter(filename))
				{
					ExportTimeseriesHeaders(columns.Select(v=> v.Value.Name + (UnitsToSum.Contains(v.Value.Units) ? " (Sum)" : " (Average)")), columns.Select(v => v.Value.Units), writer);

					int yearIndex = 0;
					foreach(var data in self)
					{
						var monthlyData = GetMonthlyData(data.Columns, startYear);
						// Twelve rows are dated on the first of each month of startYear, which
						// advances by one per entry at the end of the loop.
						var time = Enumerable.Range(1, 12).Select(i => new DateTime(startYear, i, 1)).ToList();
						ExportTimeseriesData(time, monthlyData, columns.Select(c => c.Key).ToList(), writer, cancellationToken);
						if (cancellationToken.IsCancellationRequested)
							return "";
						// Post-increment means the first year reports 0.
						progress.Report(100 * yearIndex++ / self.Count);
						startYear++;
					}
				}
			}
			catch(IOException e)
			{
				return e.Message;
			}

			return string.Empty;
		}

		private static Dictionary<string, List<decimal>> GetMonthlyData(Dictionary<string, TimeSeriesColumn> columns, int year)
		{
			var data = new Dictionary<string, List<decimal>>();

			foreach(var column in columns)
			{
				var values = UnitsToSum.Contains(column.Value.Units)
					? ComputeMonthlySums(column.Value, year)
					: ComputeMonthlyAverages(column.Value, year);
				data.Add(column.Key, values);
			}

			return data;
		}

		private static List<decimal> ComputeMonthlyAverages(TimeSeriesColumn timeSeries, int year)
		{
			// Each month's average is its sum divided by the number of samples that fell in that
			// month.
			return ComputeMonthlyData(timeSeries, year).Select(t => t.Item1 / t.Item2).ToList();
		}

		private static List<decimal> ComputeMonthlySums(TimeSeriesColumn timeSeries, int year)
		{
			return ComputeMonthlyData(timeSeries, year).Select(t => t.Item1).ToList();
		}

		private static List<Tuple<decimal, int>> ComputeMonthlyData(TimeSeriesColumn timeSeries, int year)
		{
			var rv = Enumerable.Repeat(0M, 12).ToList();
			var counts = Enumerable.Repeat(0, 12).ToList();

			for(int i = 0; i < timeSeries.Count; i++)
			{
				// Sample i falls i times the step after year start. For example, with a 60-minute
				// step, i = 744 is 31 days later, 1 February, so it is added to February's bucket.
				var time = new DateTime(year, 1, 1).AddMinutes(i * timeSeries.TimeStepSizeInMinutes);
				rv[time.Month - 1] += (decimal)timeSeries.Value(i);
				counts[time.Month - 1]++;
			}

			return Enumerable.Range(0, 12).Select(i => new Tuple<decimal, int>(rv[i], counts[i])).ToList();
		}

		public static string ExportTimeseriesYearlyCsv(this Dictionary<string, ITimeSeries> self, int startYear, string filename, CancellationToken cancellationToken, IProgress<int> progress)
		{
			try
			{
				using(var writer = new StreamWriter(filename))
				{
					// Writes one row per value of the first series, dated 1 January of startYear,
					// startYear + 1 and so on. First throws on an empty dictionary, and that
					// exception is not caught here.
					var time = Enumerable.Range(startYear, self.Values.First().Values.Count).Select(i => new DateTime(i, 1, 1)).ToList();
					ExportHeadersAndData(time, self, writer, cancellationToken, progress);
				}
			}
			catch(IOException e)
			{
				return e.Message;
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns the CSV text instead of writing a file. Header newlines become spaces, quotes in
		/// cells are doubled, and a null accessor result gives an empty quoted cell.
		/// </summary>
		public static string ExportTableToCsv<T>(this IList<T> self, IList<CsvColumn<T>> columns, IList<int> indices = null)
		{
			var header = string.Join(",", columns.Select(x => "\"" + x.Header.Replace("\n", " ") + "\""));
			var data = Enumerable.Range(0, self.Count).Select(i => string.Join(",", columns.Select(x => "\"" + x.Accessor(self[i])?.Replace("\"", "\"\"") + "\"")));
			// Indices are used only when there is exactly one index per row; otherwise the table
			// is written without an Index column.
			if(indices != null && indices.Count == self.Count)
			{
				header = "Index," + header;
				var dataList = data.ToList();
				data = Enumerable.Range(0, self.Count).Select(i => string.Join(",", new object[] {indices[i], dataList[i]}));
			}

			return "sep=,\n" + header + "\n" + string.Join("\n", data);
		}
	}
}
