/*
 * Runs the external calculation engine as a child process. RunEngine checks the engine path,
 * working directory and problem file, builds the command line for the chosen run type, and starts
 * the process at below-normal priority. It then polls every 500 ms to sample memory and check for
 * cancellation. Each matching line the engine writes to standard output becomes an
 * EngineUpdateArgs progress report, and a final report marks completion. EngineUpdateArgs keeps a
 * static map from run id to the design cases passed in, so all reports of one run return the same
 * list until Reset clears it.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BelviNia.Model.Calculation;
using BelviNia.Utils;

namespace BelviNia.Model.Calculation
{
    public static class Engine
    {
        /// <summary>
        /// Supplies the run id stamped on every progress report of one engine run.
        /// </summary>
        private static readonly Counter _ids = new Counter();

        public enum EngineRun
        {
            Standard,
            TimeSeries,
            JonOptimizer
        }

        /// <summary>
        /// Outcome of one engine run. Success is set only when the process exits with code 0;
        /// Cancelled marks a run stopped by the token. The memory fields hold the largest values
        /// seen across the 500 ms samples.
        /// </summary>
        public class Result
        {
            public string ErrorMessage { get; set; }
            public TimeSpan TotalProcessorTime { get; set; }
            public TimeSpan Duration { get; set; }
            public DateTime ExitTime { get; set; }
            public int ExitCode { get; set; }
            public bool Success { get; set; }
            public long PeakPagedMemorySize { get; set; }
            public long PeakVirtualMemorySize { get; set; }
            public long PeakWorkingSet { get; set; }
            public bool Cancelled { get; set; }
        }

        public static Result RunEngine(string workingDirectory, string problemFileName, EngineRun run)
        {
            // File-based input, with no design cases, no cancellation and no progress reporting.
            return RunEngine(workingDirectory, problemFileName, run, false, null, CancellationToken.None, null);
        }

        public static Result RunEngine(
            string workingDirectory,
            string problemFileName,
			EngineRun run,
			bool inMemory,
			System.Collections.Generic.IList<DesignCase> cases,
            CancellationToken cancellationToken,
            IProgress<EngineUpdateArgs> progress)
        {
            var result = RunEngineInternal(workingDirectory, problemFileName, run, inMemory, cases, cancellationToken, progress);
            // ExitCode only holds -16 after a failure without an exception message, because the
            // internal run copies the exit code only in that case or on success. One retry follows
            // with AvxEngine cleared, and the flag is not restored here.
            if (result.ExitCode == -16 && StaticBrinotiaBase.AvxEngine)
            {
                Trace.WriteLine("Engine run failed with -16: retrying without the advanced vector instructions.");
                StaticBrinotiaBase.AvxEngine = false;
                result = RunEngineInternal(workingDirectory, problemFileName, run, inMemory, cases, cancellationToken, progress);
            }
            return result;
        }

        private static Result RunEngineInternal(
            string workingDirectory,
            string problemFileName,
            EngineRun run,
            bool inMemory,
            System.Collections.Generic.IList<DesignCase> cases,
            CancellationToken cancellationToken,
            IProgress<EngineUpdateArgs> progress)
        {
            var nsims = 0;
            var start = DateTime.Now;
            var engineResult = new Result { Success = false };
            // Each pre-check returns a failed Result that has an error message but no exit code,
            // before any process is created.
            if (!File.Exists(StaticBrinotiaBase.Engine))
            {
                engineResult.ErrorMessage = "Improper installation, no engine at: " + StaticBrinotiaBase.Engine;
                Trace.TraceError(engineResult.ErrorMessage);
                return engineResult;
            }
            if (!Directory.Exists(workingDirectory))
            {
                engineResult.ErrorMessage = "Calculation failure, no directory at: " + workingDirectory;
                Trace.TraceError(engineResult.ErrorMessage);
                return engineResult;
            }
            // With inMemory set, the problem name is a pipe path rather than a file, so the
            // existence check is skipped.
            if (!inMemory && !File.Exists(problemFileName))
            {
                engineResult.ErrorMessage = "Calculation failure, no file at: " + problemFileName;
                Trace.TraceError(engineResult.ErrorMessage);
                return engineResult;
            }
            var process = new Process();
            var runId = _ids.Next();
            try
            {
                var resultsFileName = Path.Combine(workingDirectory, "results.xml");
				process.StartInfo.FileName = StaticBrinotiaBase.Engine;
				process.StartInfo.WorkingDirectory = workingDirectory;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                // "-m" is added only for Standard and JonOptimizer runs; TimeSeries ignores
                // inMemory and passes "-h". Example: Standard with inMemory gives -l "p.json"
                // "dir\results.xml" -m -s -b.
                var inMemoryArg = inMemory ? "-m" : "";
                switch (run)
                {
                    case EngineRun.TimeSeries:
						process.StartInfo.Arguments = "-l \"" + problemFileName + "\" \"" + resultsFileName + "\" -h";
						break;
                    case EngineRun.Standard:
						process.StartInfo.Arguments = "-l \"" + problemFileName + "\" \"" + resultsFileName + "\" " + inMemoryArg + " -s -b";
						break;
                    case EngineRun.JonOptimizer:
						process.StartInfo.Arguments = "-j \"" + problemFileName + "\" \"" + resultsFileName + "\" " + inMemoryArg + " -s -b";
						break;
                    default:
                        throw new ArgumentException("Engine run type is invalid.");
                }
                // A token cancelled before start yields a Cancelled result without launching the
                // engine.
                if (cancellationToken.IsCancellationRequested)
                {
                    engineResult.Cancelled = true;
                    return engineResult;
                }
                // The handler runs once per output line. nsims is captured by this lambda, so it
                // counts matched lines across the whole run, and its current value becomes the
                // simulation number of each report.
                process.OutputDataReceived +=
                    (sender, args) =>
                    {
                        var simNumber = 0;
                        var optNumber = 0;
                        decimal infeasible = default;
                        decimal npc = default;
                        var isInfeasible = false;
                        // Lines containing neither "result" nor "jon" are only traced. A line
                        // containing both is parsed as a jon line.
                        if (args.Data != null
                            && (args.Data.Contains("result")
                            || args.Data.Contains("jon")))
                        {
                            if (args.Data.Contains("jon"))
                            {
                                // A jon line must split into exactly four fields on ':'. For "jon:
                                // 3 : 0.25 : 1500.5", the optimization number is 3, 0.25 is
                                // reported as FractonComplete, and 1500.5 is the NPC. A third
                                // field of "inf" sets Infeasible instead, and failed parses leave
                                // zeros.
                                var split = args.Data.Split(':');
                                if (split.Length == 4)
                                {
                                    simNumber = nsims;
                                    int.TryParse(split[1].Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out optNumber);
                                    if (split[2].Trim() == "inf")
                                    {
                                        isInfeasible = true;
                                    }
                                    else
                                    {
                                        decimal.TryParse(split[2].Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out infeasible);
                                    }
                                    decimal.TryParse(split[3].Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out npc);
                                }
                                else
                                {
                                    // An unparsable jon line still advances nsims and still sends
                                    // a report, with zero values.
                                    Trace.WriteLine("unparsable jon output: '" + args.Data + "'");
                                }
                            }
                            else
                            {
                                simNumber = nsims;
                            }
                            // Counting after the assignment makes simNumber the zero-based index
                            // of the matched line.
                            nsims++;
                            progress?.Report(new EngineUpdateArgs(simNumber, optNumber, infeasible, npc, runId, isInfeasible, run, start, cases));
                        }
                        else
                        {
                            if (args.Data != null)
                            {
                                Trace.WriteLine("engine: " + args.Data);
                            }
                        }
                    };

                Trace.WriteLine($"ENGINE START {run}: BRINOTIA.exe = {process.StartInfo.FileName} | Time = {DateTime.Now:HH:mm:ss} | problem.json = { workingDirectory}");
                Trace.WriteLine("Arguments: " + process.StartInfo.Arguments);
                // Start must come before PriorityClass and BeginOutputReadLine, since both need a
                // running process. A failure to lower the priority is only traced.
                process.Start();
                try
                {
                    process.PriorityClass = ProcessPriorityClass.BelowNormal;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Unable to set engine priority: " + ex.Message);
                }
                process.BeginOutputReadLine();
                // Polls every 500 ms instead of blocking, so memory can be sampled and
                // cancellation checked while the engine runs.
                while (!process.WaitForExit(500))
                {
                    try
                    {
                        // Refresh drops cached process data so each sample reads fresh values.
                        // Sampling can fail as the process exits, and such failures are only
                        // traced.
                        process.Refresh();
                        engineResult.PeakWorkingSet = Math.Max(process.PeakWorkingSet64, engineResult.PeakWorkingSet);
                        // PagedMemorySize64 is the current size, so this peak is the largest
                        // sampled value rather than one tracked by the system.
                        engineResult.PeakPagedMemorySize = Math.Max(process.PagedMemorySize64, engineResult.PeakPagedMemorySize);
                        engineResult.PeakVirtualMemorySize = Math.Max(process.PeakVirtualMemorySize64, engineResult.PeakVirtualMemorySize);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Engine: ok if happens sometimes, exception: " + ex.Message);
                    }
                    // On cancellation the process is killed and a completion report is still sent,
                    // so progress consumers see the run end. The result keeps Success false and no
                    // exit code.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        engineResult.Cancelled = true;
                        process.Kill();
                        progress?.Report(new EngineUpdateArgs(runId, run, true, cases));
                        Trace.WriteLine($"ENGINE CANCEL: {workingDirectory} {DateTime.Now}");
                        return engineResult;
                    }
                }
                if (process.ExitCode == 0)
                {
                    engineResult.Success = true;
                }
                // The completion report is sent whether or not the exit code was 0.
                progress?.Report(new EngineUpdateArgs(runId, run, true, cases));
            }
            catch (Exception e)
            {
                // Setup or start failures land here, and their message keeps the exit code from
                // being read below.
                engineResult.Success = false;
                engineResult.ErrorMessage = "Exception " + e.Message;
            }
            if (!engineResult.Success)
            {
                // A failure with no message means the process exited with a nonzero code, so that
                // code becomes both ExitCode and the message.
                if (string.IsNullOrWhiteSpace(engineResult.ErrorMessage))
                {
                    engineResult.ExitCode = process.ExitCode;
                    engineResult.ErrorMessage = $"Exit Code: {process.ExitCode}";
                }
                Trace.TraceError("Engine run not successful: " + engineResult.ErrorMessage);
            }
            else
            {
                // Exit details are read before Close, which releases the process handle these
                // properties depend on.
                engineResult.ExitCode = process.ExitCode;
                engineResult.ExitTime = process.ExitTime;
                engineResult.TotalProcessorTime = process.TotalProcessorTime;
                process.Close();
            }
            engineResult.Duration = DateTime.Now - start;
            Trace.WriteLine($"ENGINE END: {workingDirectory} {engineResult.ExitCode} {DateTime.Now}");
            return engineResult;
        }

        /// <summary>
        /// Drops the stored design cases of all runs; afterwards Cases returns null on any existing
        /// EngineUpdateArgs.
        /// </summary>
        internal static void Reset()
        {
            EngineUpdateArgs.ClearProcesses();
        }
    }

    /// <summary>
    /// Progress report for one engine run. The first constructor describes one output line; the
    /// second marks the run finished, with FractonComplete set to 1.
    /// </summary>
    public class EngineUpdateArgs
    {
        /// <summary>
        /// Shared by all instances and threads. The first case list registered for a run id wins,
        /// and later lists for the same id are ignored.
        /// </summary>
        private static readonly ConcurrentDictionary<long, System.Collections.Generic.IList<DesignCase>> _designCases = new ConcurrentDictionary<long, System.Collections.Generic.IList<DesignCase>>();

        public EngineUpdateArgs(int simulation, int optimization, decimal fractionComplete, decimal npc, long runId, bool infeasible, Engine.EngineRun run, DateTime start, System.Collections.Generic.IList<DesignCase> cases)
        {
            Simulation = simulation;
            Optimization = optimization;
            FractonComplete = fractionComplete;
            Npc = npc;
            RunId = runId;
            Infeasible = infeasible;
            Run = run;
            StartTime = start;
            if (!_designCases.ContainsKey(RunId))
            {
                _designCases.GetOrAdd(RunId, cases);
            }
        }

        public EngineUpdateArgs(long runId, Engine.EngineRun run, bool complete, System.Collections.Generic.IList<DesignCase> cases)
        {
            RunId = runId;
            Complete = complete;
            Run = run;
            FractonComplete = 1;
            if (!_designCases.ContainsKey(RunId))
            {
                _designCases.GetOrAdd(RunId, cases);
            }
        }

        public Engine.EngineRun Run { get; }
        public int Simulation { get; }
        public int Optimization { get; }
        public decimal FractonComplete { get; }
        public decimal Npc { get; }
        public long RunId { get; }
        public bool Infeasible { get; }
        public DateTime StartTime { get; }
        public bool Complete { get; }

        /// <summary>
        /// Looks the list up in the shared map on each read, so it reflects ClearProcesses even for
        /// reports created earlier.
        /// </summary>
        public System.Collections.Generic.IList<DesignCase> Cases
        {
            get
            {
                if (_designCases.ContainsKey(RunId))
                {
                    return _designCases[RunId];
                }
                return null;
            }
        }

        public static void ClearProcesses()
        {
            _designCases.Clear();
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(Run.ToString() + " id: " + RunId.ToString() + " sim: " + Simulation.ToString() + " opt: " + Optimization.ToString() + " npc: " + Npc.ToString() + " frac: " + FractonComplete.ToString());
            // Each case follows the summary after a "; " separator.
            foreach (var @case in Cases)
            {
                sb.Append("; " + @case);
            }
            return sb.ToString();
        }
    }
}
