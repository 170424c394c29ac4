/*
 * Reads and writes a project archive: a zip holding a version entry, a problem entry, an optional
 * calculated-problem entry, a results entry and one entry per sensitivity case under a "cases/"
 * prefix, each stored as XML by DataContractSerializer. ReadZip and WriteZip each run a fixed
 * sequence of per-entry steps that share one Context, which holds the open archive, checks the
 * cancellation token and reports integer percent progress after each step. An optional extension
 * callback gets the same Context after the built-in entries. Reading first rejects files newer
 * than an allowed version and ends by repairing older result layouts against the calculated
 * problem. Writing builds the zip in a temporary file and only then replaces the target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;

using JetBrains.Annotations;

using BelviNia.Model;
using BelviNia.Utils;
using BelviNia.Extensions;

namespace BelviNia.Serialization
{
    public static class HomerZip
    {
        /// <summary>
        /// Fixed entry names shared by the reader and writer; version, problem and results must
        /// exist when reading, and only the calculated-problem entry may be absent.
        /// </summary>
        private const string VersionEntry = "version";
        private const string ProblemEntry = "problem";
        private const string CalculatedProblemEntry = "calculated-problem";
        private const string ResultsEntry = "results";
        /// <summary>
        /// Case entries are written as "cases/0", "cases/1" and so on, but the reader matches this
        /// prefix only, in the archive's own entry order.
        /// </summary>
        private const string ResultsCasesEntryBase = "cases/";

        /// <summary>
        /// Per-product file versions; GetCurrentVersion picks one as the default to stamp on write
        /// and the default ceiling on read.
        /// </summary>
        private const string SolviVelFileVersion = "3.16";
        private const string HomerGridFileVersion = "3.13";
        private const string HomerFrontFileVersion = "1.0";

        /// <summary>
        /// Prefix-to-URI map passed to every WriteObject call on the write path.
        /// </summary>
        private static readonly Dictionary<string, string> Namespaces
            = new Dictionary<string, string>
            {
                { "s", "http://www.w3.org/2001/XMLSchema" },
                { "z", "http://schemas.microsoft.com/2003/10/Serialization/" },
                { "a", "http://schemas.microsoft.com/2003/10/Serialization/Arrays" }
            };

        public static void ReadZip
        (
            [NotNull]
            string fileName,
            out SolviVelblem problem,
            out SolviVelblem calculatedProblem,
            out HomerResults results,

            CancellationToken cancellationToken,
            IProgress<int> progress = null,

            Action<Context> extension = null,
            string maxVersion = null
        )
        {
            // The extended form lets paths longer than the usual Windows limit be opened.
            fileName = GetExtendedPath(fileName);
            _ = StaticBrinotiaBase.ModuleManager.PeakShaving;
            if (maxVersion == null)
            {
                // By default a file is accepted only if its stored version is not above what the
                // running product writes itself.
                maxVersion = GetCurrentVersion();
            }

            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (var archive = new ZipArchive(fs, ZipArchiveMode.Read))
            {
                // Every entry counts as a step, but only entries that a step reads advance it, so
                // progress may stop below 100 when calculated-problem is absent. Example: version,
                // problem, calculated-problem, results and two cases give 6 steps, reported as 16,
                // 33, 50, 66, 83, 100.
                int totalSteps = archive.Entries.Count;
                var context = new Context(archive, totalSteps, cancellationToken, progress);

                // Order matters: the version check runs before any deserialization, and results
                // must exist before their case entries are attached.
                ReadVersion(context, maxVersion);
                ReadProblem(context, out problem);
                ReadCalculatedProblem(context, out calculatedProblem);
                ReadResults(context, out results);
                ReadResultsCases(context, results);
                extension?.Invoke(context);

                // Runs last because the repairs walk the sensitivity cases that ReadResultsCases
                // has just loaded.
                FixOldFormats(ref problem, ref calculatedProblem, ref results);
            }
        }

        static void ReadVersion(Context context, string maxVersion)
        {
            using (var streamReader = new StreamReader(context.Archive.GetEntry(VersionEntry).Open()))
            {
                string currentVersionString = streamReader.ReadLine();
                // A "1" or blank first line skips the check; any other text must parse as a
                // System.Version or the constructor throws. Example: stored "3.17" against ceiling
                // "3.16" compares greater and throws.
                if (currentVersionString != "1" && !string.IsNullOrWhiteSpace(currentVersionString))
                {
                    var currentVersion = new Version(currentVersionString);
                    var requiredVersion = new Version(maxVersion);
                    if (currentVersion > requiredVersion)
                    {
                        string appType = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Grid" :
                                         StaticBrinotiaBase.ModuleManager.FrontOfTheMeter ? "Front" : "Pro";

                        if (StaticBrinotiaBase.ModuleManager.PeakShaving)
                        {
                            // In peak-shaving mode the message shows only the minor and build
                            // parts, so stored "1.3.14" is reported as 3.14.
                            currentVersion = new Version(currentVersion.Minor, currentVersion.Build);
                        }
                        throw new ArgumentException($"HOMER {appType} {currentVersion} or later required.");
                    }
                }
            }

            context.Step();
        }

        static void ReadProblem(Context context, out SolviVelblem problem)
        {
            var stream = context.Archive.GetEntry(ProblemEntry).Open();
            // CloseInput makes disposing the reader also close the entry stream.
            var settings = new XmlReaderSettings { CloseInput = true };
            using (var xmlReader = XmlReader.Create(stream, settings))
            {
                var serializer = new DataContractSerializer(typeof(SolviVelblem));
                problem = serializer.ReadObject(xmlReader) as SolviVelblem;
            }

            context.Step();
        }

        static void ReadCalculatedProblem(Context context, out SolviVelblem calculatedProblem)
        {
            calculatedProblem = null;
            var entry = context.Archive.GetEntry(CalculatedProblemEntry);
            // Without the entry the output stays null and no Step is taken.
            if (entry == null) return;
            var stream = entry.Open();
            var settings = new XmlReaderSettings { CloseInput = true };
            using (var xmlReader = XmlReader.Create(stream, settings))
            {
                var serializer = new DataContractSerializer(typeof(SolviVelblem));
                calculatedProblem = serializer.ReadObject(xmlReader) as SolviVelblem;
            }

            context.Step();
        }

        static void ReadResults(Context context, out HomerResults results)
        {
            var stream = context.Archive.GetEntry(ResultsEntry).Open();
            var settings = new XmlReaderSettings { CloseInput = true };
            using (var xmlReader = XmlReader.Create(stream, settings))
            {
                var serializer = new DataContractSerializer(typeof(HomerResults));
                results = serializer.ReadObject(xmlReader) as HomerResults;
            }

            context.Step();
        }

        static void ReadResultsCases(Context context, HomerResults results)
        {
            if (results == null) return;

            // Any case list that came with the results entry is replaced, so cases come only from
            // the separate "cases/" entries.
            results.SensitivityCases = new List<SensitivityCase>();

            // One serializer is reused for every case entry, and each entry adds one step.
            var serializer = new DataContractSerializer(typeof(SensitivityCase));
            var sensitivityEntries = context.Archive.Entries.Where(x => x.FullName.StartsWith(ResultsCasesEntryBase));

            foreach (var entry in sensitivityEntries)
            {
                var stream = entry.Open();
                var settings = new XmlReaderSettings { CloseInput = true };
                using (var xmlReader = XmlReader.Create(stream, settings))
                {
                    var sensitivityCase = serializer.ReadObject(xmlReader) as SensitivityCase;
                    results.SensitivityCases.Add(sensitivityCase);
                }
                context.Step();
            }
        }

        /// <summary>
        /// Set calculatedProblem to be equal problem if results != null and CalculatedProblemEntry empty
        /// Fix Old format of Cases in results to work with new Build_Optimization_Design_Cases
        /// </summary>
        static void FixOldFormats(ref SolviVelblem problem, ref SolviVelblem calculatedProblem, ref HomerResults results)
        {
            // Results saved without a calculated problem are paired with a clone of the problem so
            // the repairs below have a model to work against.
            if (results != null && calculatedProblem == null)
            {
                System.Diagnostics.Trace.TraceWarning("reading file with Results and without CalculatedProblem");
                calculatedProblem = problem.Clone();
            }

            // Nothing to repair unless all three objects are present.
            if (problem == null || calculatedProblem == null || results == null)
            {
                return;
            }

            FixBuildOptimizationDesignCases(calculatedProblem, results);
            FixConvertOldSensitivityVariablesIds(calculatedProblem, results);
        }

        private static void FixBuildOptimizationDesignCases(SolviVelblem calculatedProblem, HomerResults results)
        {
            // Both the isolated and categorized optimization cases of every sensitivity case are
            // walked, and each one's design cases are rebuilt from the calculated problem.
            var isolatedCases = results.SensitivityCases.SelectMany(sc => sc.Cases);
            var categorizedCases = results.SensitivityCases.SelectMany(sc => sc.CategorizedCases);
            var optimizationCases = isolatedCases.Concat(categorizedCases);
            foreach (var optimizationCase in optimizationCases)
            {
                optimizationCase.ResultSummary.BuildOptimizationDesignCases(calculatedProblem);
            }
        }

        private static void FixConvertOldSensitivityVariablesIds(SolviVelblem calculatedProblem, HomerResults results)
        {
            var isolatedCases = results.SensitivityCases.SelectMany(sc => sc.Cases);
            var categorizedCases = results.SensitivityCases.SelectMany(sc => sc.CategorizedCases);
            var allOptimizationCases = isolatedCases.Concat(categorizedCases);
            var allDesignCases = allOptimizationCases.SelectMany(optimizationCase => optimizationCase.Cases);
            var convertHelper = new VariableHelper(calculatedProblem, false, false, true);
            foreach (var designCase in allDesignCases)
            {
                // Old identifiers known to the helper's map are rewritten first; the two fixed
                // renames below then move outage settings to their nested names.
                if (convertHelper.MapOldIdToNewId.TryGetValue(designCase.Name, out var newProperty))
                {
                    designCase.FixId(newProperty);
                }

                if (designCase.Name == "SimulationParameters.Outages.DurationDays")
                {
                    designCase.Name = "SimulationParameters.OutageSettings.MultidayOutages.DurationDays";
                }

                if (designCase.Name == "SimulationParameters.Outages.YearsPerOutage")
                {
                    designCase.Name = "SimulationParameters.OutageSettings.MultidayOutages.YearsPerOutage";
                }
            }
        }

        /// <summary>
        /// Writes to a temporary file and moves it over the target only after the archive is
        /// closed, so a cancellation or serialization exception leaves the existing target
        /// untouched.
        /// </summary>
        public static void WriteZip
        (
            [NotNull]
            string fileName,
            [NotNull]
            SolviVelblem problem, 
            SolviVelblem calculatedProblem,
            HomerResults results, 

            CancellationToken cancellationToken,
            IProgress<int> progress = null,

            Action<Context> extension = null,
            string version = null
        )
        {
            fileName = GetExtendedPath(fileName);
            // GetTempFileName creates an empty file; FileMode.Create below truncates and reuses
            // it.
            string tempFileName = Path.GetTempFileName();
            if (version == null)
            {
                version = GetCurrentVersion();
            }

            using (var fs = new FileStream(tempFileName, FileMode.Create))
            using (var archive = new ZipArchive(fs, ZipArchiveMode.Create))
            {
                // Four fixed steps (version, problem, calculated problem, results) plus one per
                // case. Example: 3 cases give 7 steps, reported as 14, 28, 42, 57, 71, 85, 100;
                // steps taken by the extension would push past 100.
                var totalSteps = 4 + (results?.SensitivityCases?.Count ?? 0);
                var context = new Context(archive, totalSteps, cancellationToken, progress);

                WriteVersion(context, version);
                WriteProblem(context, problem);
                WriteCalculatedProblem(context, calculatedProblem);
                WriteResults(context, results);
                WriteResultsCases(context, results);
                extension?.Invoke(context);
            }

            // Runs after the using blocks have disposed the archive, so the zip's central
            // directory is already written to the temp file.
            MoveFile(tempFileName, fileName);
        }

        private static void WriteVersion(Context context, string version)
        {
            using (var streamWriter = new StreamWriter(context.Archive.CreateEntry(VersionEntry).Open()))
            {
                streamWriter.Write(version);
            }

            context.Step();
        }

        private static void WriteProblem(Context context, SolviVelblem problem)
        {
            var stream = context.Archive.CreateEntry(ProblemEntry).Open();
            // CloseOutput makes disposing the writer also close the entry stream.
            var settings = new XmlWriterSettings { Indent = true, CloseOutput = true };
            using (var xmlWriter = XmlWriter.Create(stream, settings))
            {
                new DataContractSerializer(typeof(SolviVelblem)).WriteObject(xmlWriter, problem, Namespaces);
            }

            context.Step();
        }

        private static void WriteCalculatedProblem(Context context, SolviVelblem calculatedProblem)
        {
            if (calculatedProblem != null)
            {
                var stream = context.Archive.CreateEntry(CalculatedProblemEntry).Open();
                var settings = new XmlWriterSettings { Indent = true, CloseOutput = true };
                using (var xmlWriter = XmlWriter.Create(stream, settings))
                {
                    new DataContractSerializer(typeof(SolviVelblem)).WriteObject(xmlWriter, calculatedProblem, Namespaces);
                }
            }

            // Counts a step even when nothing was written, keeping the total at the fixed four
            // that WriteZip expects.
            context.Step();
        }

        private static void WriteResults(Context context, HomerResults results)
        {
            // The results entry is created whether or not results is null.
            var stream = context.Archive.CreateEntry(ResultsEntry).Open();
            var settings = new XmlWriterSettings { Indent = true, CloseOutput = true };
            using (var xmlWriter = XmlWriter.Create(stream, settings))
            {
                new DataContractSerializer(typeof(HomerResults)).WriteObject(xmlWriter, results, Namespaces);
            }

            context.Step();
        }

        private static void WriteResultsCases(Context context, HomerResults results)
        {
            if (results == null)
                return;

            int seqNumber = 0;
            foreach (var sensitivityCase in results.SensitivityCases)
            {
                // Post-increment numbers entries from zero in list order.
                var entry = context.Archive.CreateEntry(ResultsCasesEntryBase + seqNumber++);
                var serializer = new DataContractSerializer(typeof(SensitivityCase));
                var stream = entry.Open();
                var settings = new XmlWriterSettings { Indent = true, CloseOutput = true };
                using (var xmlWriter = XmlWriter.Create(stream, settings))
                {
                    serializer.WriteObject(xmlWriter, sensitivityCase, Namespaces);
                }
                context.Step();
            }
        }

        static void MoveFile(string sourceFileName, string targetFileName)
        {
            // The existing target is deleted first because File.Move throws when the destination
            // already exists.
            if (File.Exists(targetFileName))
            {
                File.Delete(targetFileName);
            }

            if (File.Exists(sourceFileName))
            {
                File.Move(sourceFileName, targetFileName);
            }
        }

        private static string GetCurrentVersion()
        {
            // Peak shaving wins when both module flags are set; otherwise front-of-the-meter is
            // checked before the default.
            if (StaticBrinotiaBase.ModuleManager.PeakShaving)
            {
                return HomerGridFileVersion;
            }

            return StaticBrinotiaBase.ModuleManager.FrontOfTheMeter 
                ? HomerFrontFileVersion
                : SolviVelFileVersion;
        }

        public static string GetExtendedPath(string path)
        {
            // This does the right thing with relative paths
            string currentFullPath = Path.GetFullPath(path);
            // Already prefixed or Unix-style rooted paths are returned as-is. Example:
            // "C:\data\a.zip" becomes "\\?\C:\data\a.zip", and "\\server\share\a.zip" drops its
            // two leading backslashes to become "\\?\UNC\server\share\a.zip".
            return currentFullPath.StartsWith("\\\\?\\") || currentFullPath.StartsWith("/")
                ? currentFullPath
                : (currentFullPath.StartsWith("\\\\")
                    ? "\\\\?\\UNC\\" + currentFullPath.Substring(2)
                    : "\\\\?\\" + currentFullPath);
        }

        public static string GetRegularPath(string path)
        {
            // Reverses GetExtendedPath. Example: "\\?\UNC\server\share" keeps "\server\share"
            // after the first 7 characters and gets one backslash back, giving "\\server\share";
            // "\\?\C:\x" becomes "C:\x".
            return path.StartsWith(@"\\?\UNC\")
                ? @"\" + path.Substring(7)
                : path.StartsWith(@"\\?\")
                    ? path.Substring(4)
                    : path;
        }

        /// <summary>
        /// Shared by each read or write step and handed to the extension callback, which can use
        /// Archive for its own entries and call Step for each one.
        /// </summary>
        public class Context
        {
            public ZipArchive Archive { get; }

            private int TotalSteps { get; }

            private int CurrentStep { get; set; }

            private CancellationToken CancellationToken { get; }

            private IProgress<int> Progress { get; }

            public Context(ZipArchive archive, int totalSteps, CancellationToken cancellationToken, IProgress<int> progress)
            {
                Archive = archive;
                TotalSteps = totalSteps;
                CurrentStep = 0;
                CancellationToken = cancellationToken;
                Progress = progress;
            }

            public void Step()
            {
                // Cancellation is checked before counting, so a cancelled token aborts between
                // entries and no percentage is reported. The percentage uses integer division,
                // rounding down.
                CancellationToken.ThrowIfCancellationRequested();
                Progress?.Report(100 * (++CurrentStep) / TotalSteps);
            }
        }
    }

    namespace Homer2Xml
    {
        public class Homer2XmlWriterContext
        {
            public Homer2XmlWriterContext(SolviVelblem problem)
            {
                Problem = problem;
            }

            public SolviVelblem Problem { get; }
            public int UtilityIndex { get; set; } = -1;
            public bool TimeSeriesFlag { get; set; }
            public Dictionary<string, string> TimeSeriesFileNames { get; set; }
            public BelviNia.Model.Components.Controller Controller { get; set; }
            public BelviNia.Model.Components.Utility.Utility Utility { get; set; }
            public bool ResilienceOutagesDisabled { get; set; }
            public bool ReliabilityOutagesDisabled { get; set; }
            public bool GenerateDispatchLog { get; set; }
            public bool GeneratePeakshavingLog { get; set; }
            public bool GenerateEvChargingLog { get; set; }

            public Func<IExtensionLibrary, string> ResolveLibraryPath { get; set; } =
                ExtensionLibraryUtils.OldLibraryPathResolver;

            public int? Year { get; set; }
            public List<BelviNia.Model.Results.ResultSummary> ResultSummary { get; set; }

            /// <summary>
            /// Builds a new context for the same problem, carrying over the listed settings; the
            /// dictionary and list are shared by reference, and the outage and log flags not listed
            /// start at their defaults.
            /// </summary>
            public Homer2XmlWriterContext Copy() =>
                new Homer2XmlWriterContext(Problem)
                {
                    TimeSeriesFlag = TimeSeriesFlag,
                    TimeSeriesFileNames = TimeSeriesFileNames,
                    Controller = Controller,
                    Utility = Utility,
                    UtilityIndex = UtilityIndex,
                    ResolveLibraryPath = ResolveLibraryPath,
                    Year = Year,
                    ResultSummary = ResultSummary
                };
        }
    }
}
