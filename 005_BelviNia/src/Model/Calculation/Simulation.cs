/*
 * Prepares one engine run, launches it through Engine.RunEngine and collects its results. The
 * problem goes either to problem.json in a fresh random subdirectory or, when artifacts are not
 * preserved, to a named pipe served asynchronously while the engine runs; a second pipe carries
 * results back. Afterwards results come from results.bin or the pipe read task and become a
 * SensitivityCase. A SolutionReport is read from the same directory, then CleanUp deletes the
 * directory unless artifacts are preserved and disposes the pipes.
 */
using BelviNia.Serialization.Homer2Xml;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BelviNia.Model.Calculation;
using BelviNia.Model.Results;
using BelviNia.Serialization.Brinotia2Xml;
using BelviNia.Utils;
using Encoding = System.Text.Encoding;

namespace BelviNia.Model.Calculation
{
    /// <summary>
    /// Run sets ResultDirectory, ProblemFile and the pipe fields that ReadResult and CleanUp rely
    /// on later.
    /// </summary>
    public class Simulation
    {
        public List<DesignCase> Cases { get; set; }
        public string ResultDirectory { get; set; }
        public string ProblemFile { get; set; }
        public SensitivityCase Result { get; set; }
        public SolutionReport Report { get; set; }
        public bool InMemory { get; set; }
        private NamedPipeServerStream ProblemPipe { get; set; }
        private NamedPipeServerStream ResultsPipe { get; set; }
        private Task<SensitivityCase> ReadResultsPipeTask { get; set; }

        public Simulation()
        {
            Cases = new List<DesignCase>();
        }

        public async Task<Engine.Result> Run(string directory, SolviVelblem problem, Homer2XmlWriterContext context, List<DesignCase> interestingCases, CancellationToken cancellationToken, IProgress<EngineUpdateArgs> progress)
        {
            InMemory = !StaticBrinotiaBase.PreserveArtifacts;

            var run = Engine.EngineRun.Standard;
            if (problem.UseOptimizer)
            {
                run = Engine.EngineRun.JonOptimizer;
            }

            // The random name is used both for the subdirectory and as the prefix of both pipe
            // names.
            var randomFile = Path.GetRandomFileName();
            ResultDirectory = Path.Combine(directory, randomFile);
            if (!Directory.Exists(ResultDirectory)) { Directory.CreateDirectory(ResultDirectory); }

            if (InMemory)
            {
                var documentWriter = new StringWriter();
                try
                {
                    // The problem is serialized in memory first, so a write failure is reported
                    // before any pipe exists.
                    problem.Save(documentWriter, context);
                }
                catch
                {
                    // Failure returns without running the engine. Result is an empty
                    // SensitivityCase, and the report is read from the directory just created.
                    var res = new Engine.Result { Success = false, ErrorMessage = "Error writing problem file." };
                    Result = new SensitivityCase(null, true);
                    Report = ReadReport();
                    return res;
                }

                var problemPipeName = $"{randomFile}_problem.json";
                // Both pipes allow one instance with 32 KB buffers and exist before the engine
                // starts, so it can connect as soon as it opens them. The write and read tasks
                // start here and wait for those connections.
                ProblemPipe = new NamedPipeServerStream(problemPipeName, PipeDirection.Out, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 32768, 32768);
                var writeTask = WriteMemory(problem, documentWriter, cancellationToken);

                var resultsPipeName = $"{randomFile}_results.bin";
                ResultsPipe = new NamedPipeServerStream(resultsPipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 32768, 32768);
                var readTask = ReadMemory(problem, interestingCases, context, cancellationToken);

                // WriteRead awaits the write before the read. WriteMemory catches its own
                // exceptions, so the read task is always awaited afterwards.
                ReadResultsPipeTask = WriteRead(writeTask, readTask);

                // The engine receives the pipe's full path in place of a file name.
                ProblemFile = @"\\.\pipe\" + problemPipeName;
            }
            else
            {
                ProblemFile = Path.Combine(ResultDirectory, "problem.json");
                ProblemPipe = null;

                try
                {
                    problem.Save(ProblemFile, context);
                }
                catch
                {
                    var res = new Engine.Result { Success = false, ErrorMessage = "Error writing problem file." };
                    Result = new SensitivityCase(null, true);
                    Report = ReadReport();
                    return res;
                }
            }

            // RunEngine blocks until the engine exits, while the pipe tasks started above proceed
            // asynchronously.
            var engineResult = Engine.RunEngine(ResultDirectory, ProblemFile, run, InMemory, interestingCases, cancellationToken, progress);

            if (!engineResult.Success)
            {
                // A failed engine run yields an empty SensitivityCase, and the pipe read task is
                // not awaited.
                Result = new SensitivityCase(null, true);
            }
            else
            {
                Result = await ReadResult(problem, interestingCases, context);
            }
            Report = ReadReport();
            CleanUp();
            return engineResult;
        }

        private void CleanUp()
        {
            if (!StaticBrinotiaBase.PreserveArtifacts)
            {
                ResultDirectory.SafeDeleteDirectory();
            }
            // Pipes are disposed in both modes; in file mode ProblemPipe is null and ResultsPipe
            // is never set.
            ProblemPipe?.Dispose();
            ResultsPipe?.Dispose();
        }

        private Task<SensitivityCase> ReadResult(SolviVelblem problem, List<DesignCase> interestingCases, Homer2XmlWriterContext context)
        {
            if (!InMemory)
            {
                SensitivityCase result;
                var resultsBinOutputFile = Path.Combine(ResultDirectory, "results.bin");
                try
                {
                    // A missing or unreadable results.bin is traced and gives an empty
                    // SensitivityCase instead of throwing.
                    using (var stream = new FileStream(resultsBinOutputFile, FileMode.Open))
                    {
                        result = ReadResultFromStream(stream, problem, interestingCases, context);
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError($"ResultSummaryReader: Exception reading binary file: {ex}");
                    result = new SensitivityCase(null, true);
                }
                return Task.FromResult(result);
            }
            return ReadResultsPipeTask;
        }

        private SensitivityCase ReadResultFromStream(Stream stream, SolviVelblem problem, List<DesignCase> interestingCases, Homer2XmlWriterContext context)
        {
            var sc = new SensitivityCase(null, !problem.SimulationParameters.SystemControl.MultiYear.IsEnabled);

            var summaries = ResultSummaryReader.ReadResultSummaries(stream, problem, context);
            // If every summary is infeasible, which includes the case of no summaries, the
            // distinct errors of all summaries are collected, treating null error lists as empty.
            // Otherwise each feasible summary becomes an optimization case sharing the same
            // interestingCases list.
            if (summaries.All(rs => rs.Infeasible))
            {
                sc.Errors.AddRange(summaries.SelectMany(rs => rs.Errors ?? new List<string>()).Distinct());
            }
            else
            {
                summaries.Where(rs => !rs.Infeasible)
                    .ForEach(rs => sc.AddOptimizationCase(new OptimizationCase
                    {
                        Cases = interestingCases,
                        ResultSummary = rs
                    }));
            }
            sc.DirectoryName = ResultDirectory;
            return sc;
        }

        private SolutionReport ReadReport()
        {
            return SolutionReport.Read(ResultDirectory);
        }

        private async Task WriteMemory(SolviVelblem problem, StringWriter writer, CancellationToken cancellationToken)
        {
            try
            {
                // The whole document is encoded as UTF-8 into one buffer, so a single write sends
                // all of it.
                var data = Encoding.UTF8.GetBytes(writer.ToString());
                await ProblemPipe.WaitForConnectionAsync(cancellationToken);
                await ProblemPipe.WriteAsync(data, 0, data.Length, cancellationToken);
                // Blocks until the engine has read every byte written. Any exception, including
                // cancellation while waiting, is only traced, so this task never faults.
                ProblemPipe.WaitForPipeDrain();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning($"Simulation: problem named pipe exception: {ex}");
            }
        }

        private async Task<SensitivityCase> ReadMemory(SolviVelblem problem, List<DesignCase> interestingCases, Homer2XmlWriterContext context, CancellationToken cancellationToken)
        {
            try
            {
                // Results are parsed straight from the pipe once the engine connects. Any failure,
                // including cancellation, yields an empty SensitivityCase.
                await ResultsPipe.WaitForConnectionAsync(cancellationToken);
                return ReadResultFromStream(ResultsPipe, problem, interestingCases, context);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning($"Simulation: results named pipe exception: {ex}");
                return new SensitivityCase(null, true);
            }
        }

        private static async Task<T> WriteRead<T>(Task write, Task<T> read)
        {
            await write;
            return await read;
        }
    }
}
