/*
 * Loads a dispatch log text file into per-timestep blocks when constructed, then writes them to an
 * export file. The constructor requires the file to exist, stores the timestep size and year, and
 * reads every block at once, so Count and ExportString work directly afterwards. ExportLog writes
 * the source file name, an optional architecture summary built from the optimization case and
 * calculated problem, sensitivity values and fixed explanatory text. It then writes each block
 * under its timestamp, reporting progress and checking for cancellation after each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace BelviNia.Model.Results
{
    public class DispatchLog
    {
        // For each line of the log, there is the header line that gives the timestep and then a block of text that follows.
        // This list contains those blocks. So the time step corresponds to the index in this list.
        private List<string> _log;
        /// <summary>
        /// Minutes between consecutive blocks; ExportString multiplies it by the block index to
        /// build each timestamp.
        /// </summary>
        private readonly int _timestepSizeMinutes;
        /// <summary>
        /// Year whose January 1 at midnight is the time given to block 0.
        /// </summary>
        private readonly int _year;
        
        public string Filename { get; }
        public DispatchLog(string filename, int timestepSizeMinutes, int year)
        {
            // A missing file throws here instead of producing an empty log.
            if (!System.IO.File.Exists(filename))
            {
                throw new System.IO.FileNotFoundException(filename);
            }

            Filename = filename;
            _timestepSizeMinutes = timestepSizeMinutes;
            _year = year;

            ReadLog();
        }

        /// <summary>
        /// Lines are appended to a block until one starts with seven underscores. That separator
        /// line is not kept, and the for loop's step reads the first line of the next block, so any
        /// text before the first separator becomes block 0. Reading stops at the loop check once
        /// the line is null or the reader reports end of stream.
        /// </summary>
        private void ReadLog()
        {
            using (var sr = System.IO.File.OpenText(Filename))
            {
                _log = new List<string>();
                for (var line = sr.ReadLine(); line != null && !sr.EndOfStream; line = sr.ReadLine())
                {
                    var blockOfText = new StringBuilder();
                    while (line != null && !line.StartsWith("_______"))
                    {
                        blockOfText.AppendLine(line);
                        line = sr.ReadLine();
                    }
                    _log.Add(blockOfText.ToString());
                }
            }
        }

        public int Count => _log.Count;

        public string ExportString(int i)
        {
            // Example: with 15-minute steps, i = 100 is 1500 minutes after the start of the year,
            // so the header shows day 2 of month 1 at 01:00.
            var ts = (new DateTime(_year, 1, 1, 0, 0, 0)).AddMinutes(_timestepSizeMinutes * i);
            return $"------- {ts:M/d HH:mm} -------\n{_log[i]}\n";
        }

        /// <summary>
        /// The StreamWriter replaces any existing file at context.ExportFilename.
        /// </summary>
        public void ExportLog(DispatchLogExportContext context, CancellationToken ct, IProgress<int> p)
        {
            using (var file = new System.IO.StreamWriter(context.ExportFilename))
            {
                file.WriteLine("HOMER Filename: " + context.BrinotiaFilename);
                file.WriteLine();

                // The architecture section is written only when the case has at least one design
                // case.
                if (context.OptimizationCase.OptimizationDesignCases.Any())
                {
                    file.WriteLine("System Architecture:");
                    file.WriteLine(SystemArchitecture(context.OptimizationCase, context.CalculatedProblem));
                    file.WriteLine();
                }

                if (context.SensitivityVariables.Any())
                {
                    file.WriteLine("Sensitivity variable values:");
                    foreach (var sensVar in context.SensitivityVariables)
                    {
                        file.WriteLine("\t" + sensVar);
                    }
                    file.WriteLine();
                }

                file.WriteLine(
                    "The text describes how the dispatch made its decisions in the selected time step. The first line of text contains the date and time of the selected time step.");
                file.WriteLine(
                    "The next line gives the system state at the start of the time step. 'RE' is the combined output of renewable sources and 'DL' is the demand limit.");
                file.WriteLine(
                    "'SOC' is the battery state of charge. The numbers in parentheses are the dispatch foresight's upper and lower guidelines on the battery state of charge.");
                file.WriteLine(
                    "'CCF' is the cycle charging flag. The rest of the text describes the decision making steps.");
                file.WriteLine(
                    "The last line gives the power set points for the battery, generator, grid, thermal load controller, and boiler respectively (if applicable).");
                file.WriteLine("See the help topic 'Dispatch Log' for more details.");
                file.WriteLine();

                // Progress is an integer percent taken after writing block i, so the last report
                // stays below 100; for example, 8760 blocks end at 8759 * 100 / 8760 = 99.
                for (var i = 0; i < Count; i++)
                {
                    file.WriteLine(ExportString(i));

                    p?.Report(i * 100 / Count);

                    // Cancelling returns before the end-of-log footer, but the using block still
                    // disposes the writer, so the blocks written so far remain in the file.
                    if (ct.IsCancellationRequested)
                        return;
                }

                file.WriteLine();
                file.WriteLine("***** End log. {0} timesteps. ******", Count);
            }
        }

        /// <summary>
        /// Builds one line per component the result summary marks as present. Summary arrays are
        /// indexed in step with the problem's component lists, so HasGenerator[i] refers to
        /// cp.Generators[i].
        /// </summary>
        private string SystemArchitecture(OptimizationCase oc, SolviVelblem cp)
        {
            var output = new StringBuilder();
            for (int i = 0; i < oc.ResultSummary.HasUtility.Length; i++)
            {
                if (oc.ResultSummary.HasUtility[i])
                {
                    output.AppendLine("Utility: " + cp.Utilities[i].Abbreviation);
                }
            }
            for (int i = 0; i < oc.ResultSummary.HasGenerator.Length; i++)
            {
                if (oc.ResultSummary.HasGenerator[i])
                {
                    output.AppendLine("Generator: " + cp.Generators[i].Abbreviation + " " +
                                      String.Format(new Utils.HomerNumberFormatter(), "{0:N3}", oc.ResultSummary.Generators[i].Size) +
                                      " kW");
                }
            }
            for (int i = 0; i < oc.ResultSummary.PVs.Length; i++)
            {
                if (oc.ResultSummary.PVs[i] != null)
                {
                    output.AppendLine("PV: " + cp.Pvs[i].Abbreviation + " " +
                                      String.Format(new Utils.HomerNumberFormatter(), "{0:N3}", oc.ResultSummary.PVs[i].Size) +
                                      " kW");
                }
            }
            // A storage with more than one optimization variable is reported by nominal capacity
            // in kWh; otherwise only its quantity is printed, with no unit.
            for (int i = 0; i < cp.Storage.Count; i++)
            {
                if (oc.ResultSummary.HasStorage[i])
                {
                    bool hasMultipleOptimizationVariables = cp.Storage[i].OptimizationVariables.Count > 1;

                    output.Append(cp.Storage[i].Model is Components.Storage.FlywheelEnergyModel ? "Flywheel: " : "Storage: ");
                    output.Append(cp.Storage[i].Abbreviation + " ");

                    if (hasMultipleOptimizationVariables)
                    {
                        output.AppendLine(String.Format(new Utils.HomerNumberFormatter(), "{0:N3}", oc.ResultSummary.Storage[i].NominalCapacity) + " kWh");
                    }
                    else
                    {
                        output.AppendLine(oc.ResultSummary.Storage[i].Quantity.ToString());
                    }
                }
            }
            if (oc.ResultSummary.HasConverter)
            {
                output.AppendLine("Conv: " + String.Format(new Utils.HomerNumberFormatter(), "{0:N3}", oc.ResultSummary.Converter.Size) + " kW");
            }
            for (int i = 0; i < oc.ResultSummary.HasWindTurbine.Length; i++)
            {
                if (oc.ResultSummary.HasWindTurbine[i])
                {
                    output.AppendLine("Wind turbine: " + cp.WindTurbines[i].Abbreviation + " " +
                                      oc.ResultSummary.WindTurbines[i].Quantity);
                }
            }
            if (oc.ResultSummary.HasTlc)
            {
                // Only the first thermal load controller is named, and its size is printed without
                // a unit.
                output.AppendLine("Heater: " + cp.ThermalLoadControllers[0].Abbreviation + " " +
                                  String.Format(new Utils.HomerNumberFormatter(), "{0:N3}",
                                      oc.ResultSummary.Tlc.Size));
            }
            if (oc.ResultSummary.HasBoiler)
            {
                // The boiler line gives the abbreviation only, with no size.
                output.AppendLine("Boiler: " + cp.Boiler.Abbreviation);
            }

            return output.ToString();
        }
    }
}
