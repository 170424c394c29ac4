// Stand-in for the calculation engine program brinotia.exe, which the model (005_BelviNia,
// Model/Calculation/Engine.cs) starts as a child process for every calculation. The real engine
// is not part of this project. This console program takes the same command lines
// (-l|-j "<problem>" "<dir>/results.xml" [-m] [-s] [-b] [-h]), reads the problem the model writes
// (problem.json, or the problem pipe with -m), runs a simple hour-by-hour energy balance (with the
// utility grid, if any, billed under its tariff) and life-cycle cost calculation for every
// combination of component sizes in the problem, and writes what the model's readers read:
// results.bin (or the results pipe), warnings.xml and, with -h, results.xml, timeseries.bin,
// cashflow.xml, the utility's results.json when the problem has a utility, and the dispatch log
// when asked for.
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;

namespace EngineStandIn
{
    internal static class Program
    {
        private const string PipePrefix = @".\pipe\";

        /// <summary>
        /// The pipe name of a \\.\pipe\&lt;name&gt; path, or null for a file. Mono passes the
        /// path on with its leading "\\" shortened to "\", so the backslashes are trimmed first.
        /// </summary>
        private static string PipeName(string path)
        {
            var trimmed = path.TrimStart('\\');
            return trimmed.Length < path.Length && trimmed.StartsWith(PipePrefix) ? trimmed.Substring(PipePrefix.Length) : null;
        }

        private static int Main(string[] args)
        {
            try
            {
                return Run(args);
            }
            catch (Exception e)
            {
                // Written to standard output, which the model traces line by line.
                Console.WriteLine("engine failure: " + e.ToString().Replace("result", "output"));
                return 2;
            }
        }

        private static int Run(string[] args)
        {
            var positional = args.Where(a => !a.StartsWith("-")).ToList();
            var optimizer = args.Contains("-j");
            var timeSeries = args.Contains("-h");
            var inMemory = args.Contains("-m");
            if ((!args.Contains("-l") && !optimizer) || positional.Count < 2)
            {
                Console.Error.WriteLine("usage: brinotia -l|-j <problem> <results.xml> [-m] [-s] [-b] [-h]");
                return 1;
            }

            var problemPath = positional[0];
            var resultsXml = positional[1];
            var directory = Path.GetDirectoryName(resultsXml);
            if (string.IsNullOrEmpty(directory)) directory = Environment.CurrentDirectory;

            var problem = ReadProblem(problemPath);
            Console.WriteLine("engine: problem read, " + problem.Load.Length + " time steps");

            var cases = problem.Cases().ToList();
            var outcomes = cases.Select((c, i) =>
            {
                var outcome = Simulator.Simulate(problem, c, timeSeries);
                // One line per simulated case: the model counts lines holding "result" (or, for
                // the optimiser, "jon: <n>: <infeasible|inf>: <npc>") as progress.
                if (optimizer)
                    Console.WriteLine(FormattableString.Invariant($"jon: {i + 1}: {(outcome.Feasible ? "0" : "inf")}: {outcome.Npc:0.##}"));
                else
                    Console.WriteLine(FormattableString.Invariant($"result {i + 1}/{cases.Count}: {c.Name} npc {outcome.Npc:0.##}"));
                return outcome;
            }).ToList();

            using (var results = OpenResults(problemPath, directory, inMemory))
            {
                Writers.WriteResultsBin(results, problem, outcomes);
            }
            Writers.WriteWarnings(Path.Combine(directory, "warnings.xml"), problem, outcomes);

            if (timeSeries && outcomes.Count > 0)
            {
                var outcome = outcomes[0];
                Writers.WriteResultsXml(resultsXml, problem, outcome);
                Writers.WriteTimeSeries(Path.Combine(directory, "timeseries.bin"), problem, outcome);
                Writers.WriteCashFlow(Path.Combine(directory, "cashflow.xml"), problem, outcome);
                if (outcome.Utility != null && !problem.Utility.Simple)
                    Writers.WriteUtilityJson(Path.Combine(directory, "results.json"), problem, outcome);
                if (problem.DispatchLog)
                    Writers.WriteDispatchLog(Path.Combine(directory, "timeseries.log"), problem, outcome);
            }
            return 0;
        }

        /// <summary>
        /// The problem comes from a file, or with -m from the pipe the model serves as
        /// \\.\pipe\&lt;name&gt;_problem.json. The model keeps the pipe open until the run ends, so
        /// the problem is read as one JSON object rather than up to the end of the stream.
        /// </summary>
        private static Problem ReadProblem(string path)
        {
            var name = PipeName(path);
            if (name == null)
                using (var reader = new StreamReader(path, Encoding.UTF8))
                    return Problem.Parse(reader);
            using (var pipe = new NamedPipeClientStream(".", name, PipeDirection.In))
            {
                pipe.Connect(30000);
                using (var reader = new PipeReader(pipe))
                    return Problem.Parse(reader);
            }
        }

        /// <summary>
        /// Hands the JSON reader one character a read. Asked for more characters than it holds,
        /// Mono's StreamReader reads the stream again even after a short read, so at the problem's
        /// end it would wait on the open pipe for bytes the model never sends.
        /// </summary>
        private class PipeReader : StreamReader
        {
            public PipeReader(Stream pipe) : base(pipe, new UTF8Encoding(false)) { }

            public override int Read(char[] buffer, int index, int count) => base.Read(buffer, index, Math.Min(count, 1));
        }

        /// <summary>
        /// Results go to results.bin beside results.xml, or with -m to the pipe the model waits on,
        /// whose name is the problem pipe's with "_results.bin" in place of "_problem.json".
        /// </summary>
        private static Stream OpenResults(string problemPath, string directory, bool inMemory)
        {
            var problemPipe = PipeName(problemPath);
            if (!inMemory || problemPipe == null)
                return new FileStream(Path.Combine(directory, "results.bin"), FileMode.Create);
            var name = problemPipe.Replace("_problem.json", "_results.bin");
            var pipe = new NamedPipeClientStream(".", name, PipeDirection.Out);
            pipe.Connect(30000);
            return pipe;
        }
    }
}
