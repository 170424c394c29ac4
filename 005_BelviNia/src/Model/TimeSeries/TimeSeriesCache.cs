/*
 * Writes the time series used by a problem into a shared store, either temporary files or named
 * shared memory. Names maps each series id to the file path or memory name where it lives. The
 * constructor picks a sharing strategy and writes every series right away, so Names is complete
 * once construction returns. Every stored series uses one binary layout: a version, the step size
 * and the count as 32-bit integers, then each value as a 32-bit float. Dispose releases the memory
 * maps or deletes the temporary directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reactive.Linq;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using BelviNia.Utils;

namespace BelviNia.Model.TimeSeries
{
    /// <summary>
    /// Manager for sharing time-series data
    /// </summary>
    public class TimeSeriesCache : IDisposable
    {
        /// <summary>
        /// Different modes for sharing data
        /// </summary>
        public enum SharingMode
        {
            /// <summary>
            /// Automatically choose the sharing mode
            /// </summary>
            Auto,

            /// <summary>
            /// No sharing
            /// </summary>
            None,

            /// <summary>
            /// Sharing using a file on disk
            /// </summary>
            File,

            /// <summary>
            /// Sharing using shared memory
            /// </summary>
            Memory
        };

        /// <summary>
        /// Keys are TimeSeriesInfo ids. The dictionary stays empty when the None strategy is used,
        /// and a repeated id replaces the earlier entry.
        /// </summary>
        public Dictionary<string, string> Names { get; } = new Dictionary<string, string>();

        public TimeSeriesCache(SolviVelblem problem, SharingMode mode = SharingMode.Auto)
        {
            Sharing = CreateSharing(problem, mode);
            // Each series is written in the order GetTimeSeriesInfos yields them.
            GetTimeSeriesInfos(problem).ForEach(info => Sharing.Share(info, Names));
            Trace.WriteLine($"Using time-series data sharing mode: {Sharing}");
        }

        public void Dispose() => Sharing.Dispose();

        private interface ISharing : IDisposable
        {
            void Share(TimeSeriesInfo info, IDictionary<string, string> names);
        }

        private ISharing Sharing { get; }

        private ISharing CreateSharing(SolviVelblem problem, SharingMode mode)
        {
            // PreserveArtifacts takes priority over the requested mode, so nothing is shared at
            // all.
            if (StaticBrinotiaBase.PreserveArtifacts)
                return new SharingNone();

            switch (mode)
            {
                // Auto resolves to shared memory on Windows; elsewhere (Mono) named shared memory does not reach the engine process, so a file.
                case SharingMode.Auto: return Environment.OSVersion.Platform == PlatformID.Win32NT ? new SharingMemory() : new SharingFile();
                case SharingMode.None: return new SharingNone();
                case SharingMode.File: return new SharingFile();
                case SharingMode.Memory: return new SharingMemory();
                default:
                    // Reached only for values outside the declared enum members.
                    throw new ArgumentException("Not supported sharing mode.", nameof(mode));
            }
        }

        /// <summary>
        /// Pairs a series with its key, formed from the series' file name and its position within
        /// its source collection. For example, the first wind resource loaded from "wind.csv" gets
        /// "wind.csv_0".
        /// </summary>
        private class TimeSeriesInfo
        {
            public TimeSeriesInfo(ITimeSeriesData ts, int index)
            {
                Id = $"{ts.TimeSeriesFileName}_{index}";
                TimeSeries = ts;
            }

            public TimeSeriesInfo(ITimeSeriesData ts, string suffix)
            {
                Id = ts.TimeSeriesFileName + "_" + suffix;
                TimeSeries = ts;
            }

            public ITimeSeriesData TimeSeries { get; }
            public string Id { get; }

            /// <summary>
            /// Series that are not flagged as time-series data, or whose data is null, are filtered
            /// out before sharing.
            /// </summary>
            public bool IsValid => TimeSeries.IsTimeSeriesData && TimeSeries.TimeSeriesData != null;
        }

        private class SharingNone : ISharing
        {
            public void Dispose()
            {
            }

            public void Share(TimeSeriesInfo info, IDictionary<string, string> names)
            {
            }
            public override string ToString() => "None";
        }

        /// <summary>
        /// Stores each series as a file named by its id inside a fresh, randomly named subdirectory
        /// of the temporary directory.
        /// </summary>
        private class SharingFile : ISharing
        {
            private string WorkingDirectory { get; }

            public SharingFile()
            {
                WorkingDirectory = Path.Combine(Helper.GetTemporaryDirectory(), Path.GetRandomFileName());
                Directory.CreateDirectory(WorkingDirectory);
            }

            public void Dispose()
            {
                // The directory is left in place when PreserveArtifacts is set.
                if (!StaticBrinotiaBase.PreserveArtifacts)
                    WorkingDirectory.SafeDeleteDirectory();
            }

            public void Share(TimeSeriesInfo info, IDictionary<string, string> names)
            {
                var file = Path.Combine(WorkingDirectory, info.Id);
                using (var stream = new FileStream(file, FileMode.Create))
                    Write(stream, info.TimeSeries);

                // The full path is recorded, so readers need no knowledge of WorkingDirectory.
                names[info.Id] = file;
            }

            public override string ToString() => "File";
        }

        /// <summary>
        /// Stores each series in a named memory map. The random Prefix keeps names from two caches
        /// apart.
        /// </summary>
        private class SharingMemory : ISharing
        {
            private string Prefix { get; }
            private List<MemoryMappedFile> SharedMemoryObjects { get; }

            public SharingMemory()
            {
                Prefix = Path.GetRandomFileName();
                SharedMemoryObjects = new List<MemoryMappedFile>();
            }

            /// <summary>
            /// The maps are held open in SharedMemoryObjects for the cache's lifetime, and Dispose
            /// releases all of them together.
            /// </summary>
            public void Dispose() => SharedMemoryObjects.ForEach(x => x.Dispose());

            public void Share(TimeSeriesInfo info, IDictionary<string, string> names)
            {
                var name = Prefix + "_" + info.Id;
                // The capacity comes from Measure and matches exactly what Write puts into the
                // view.
                var smm = MemoryMappedFile.CreateNew(name, Measure(info.TimeSeries));
                using (var stream = smm.CreateViewStream())
                    Write(stream, info.TimeSeries);

                SharedMemoryObjects.Add(smm);
                names[info.Id] = name;
            }

            public override string ToString() => "Memory";
        }

        /// <summary>
        /// Builds the list of series to share from each kind of problem input. The first IsValid
        /// filter covers every source concatenated before it. Regulation markets get their own
        /// filter, and the wind turbine and PV sources added after it are not filtered here.
        /// </summary>
        private static IEnumerable<TimeSeriesInfo> GetTimeSeriesInfos(SolviVelblem problem)
        {
            Func<ITimeSeriesData, int, TimeSeriesInfo> info = (ts, index) => new TimeSeriesInfo(ts, index);
            return Enumerable.Empty<TimeSeriesInfo>()
                .Concat(problem.LoadFancy.OfType<TimeSeriesLoad>().Select(info))
                .Concat(problem.WindResources.Select(info))
                .Concat(problem.WaterResources.Select(info))
                .Concat(problem.TemperatureResources.Select(info))
                .Concat(problem.SolarResources.Select(info))
                .Concat(problem.SolarDniResources.Select(info))
                .Concat(problem.BiomassResources.Select(info))
                .Concat(problem.HydrokineticResources.Select(info))
                .Concat(problem.CustomResources.Select(info))
                .Concat(problem.EvChargers.OfType<FastCharger>().SelectMany((fc, i) => GetFastChargerInfos(fc, i, problem)))
                .Concat(problem.EnergyMarkets.SelectMany((em, i) => GetEnergyMarketInfos(em, i)))
                .Concat(problem.CapacityMarkets.Where(cr => cr is ITimeSeriesData ts && ts.IsTimeSeriesData).Select((cr, i) => info((ITimeSeriesData)cr, i)))
                .Concat(problem.ContractedRevenueStreams.Where(cr => cr is ITimeSeriesData ts && ts.IsTimeSeriesData).Select((cr, i) => info((ITimeSeriesData)cr, i)))
                .Concat(problem.ContractedRevenueStreams.Where(cr => cr is TimeOfDelivery tod && tod.UsesExportObligationTimeseries)
                    .Select((cr, i) => new TimeSeriesInfo(((TimeOfDelivery)cr).ExportObligationTimeseries, i)))
                .Where(x => x.IsValid)
                .Concat(problem.RegulationMarkets
                    .SelectMany((rm, i) => new[]
                    {
                        new TimeSeriesInfo(rm.RegUpPriceData, i),
                        new TimeSeriesInfo(rm.RegDownPriceData, i),
                        new TimeSeriesInfo(rm.EnergyPriceData, i)
                    })
                    .Where(x => x.IsValid))
                .Concat(problem.WindTurbines.Where(wind => wind.UseImportedProductionData).Select(info))
                .Concat(problem.Pvs.Where(pv => pv.UseImportedProductionData).Select(info));
        }

        /// <summary>
        /// Ids get the suffix "i_j", where i is the charger's position and j is the position of the
        /// scaled daily charge. For example, the second entry of the first charger gives "..._0_1".
        /// </summary>
        private static IEnumerable<TimeSeriesInfo> GetFastChargerInfos(FastCharger fc, int i, SolviVelblem p) =>
        fc.ScaledAverageDailyCharges.Select((sa, j) => new TimeSeriesInfo(new FastChargerTimeseriesInfo(fc, sa, p.SimulationParameters.SystemControl), $"{i}_{j}"));

        /// <summary>
        /// A market with multi-year prices shares one series per year instead of the market itself.
        /// </summary>
        private static IEnumerable<TimeSeriesInfo> GetEnergyMarketInfos(EnergyMarket em, int i)
            => em.UseMultiYearPrice
                ? GetMultiTimeSeriesInfos(em.MultiYearPrice, i)
                : new List<TimeSeriesInfo> { new TimeSeriesInfo(em, i) };

        private static IEnumerable<TimeSeriesInfo> GetMultiTimeSeriesInfos(IList<MultiYearTimeSeries> mts, int i) =>
            mts?.Select((ts, j) => new TimeSeriesInfo(ts, $"{i}_{j}"));

        /// <summary>
        /// The size is a 12-byte header plus 4 bytes per value. For example, 8760 hourly values
        /// need 12 + 35040 = 35052 bytes.
        /// </summary>
        private static int Measure(ITimeSeriesData ts)
        {
            const int size = 3 * sizeof(Int32);
            return size + ts.TimeSeriesData.Count * sizeof(Single);
        }

        /// <summary>
        /// Values are narrowed from decimal to float, so precision beyond single precision is lost.
        /// The step size must also fit in an Int32.
        /// </summary>
        private static void Write(Stream stream, ITimeSeriesData ts)
        {
            // Disposing the BinaryWriter also closes the stream it wraps.
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Version);
                writer.Write(Convert.ToInt32(ts.TimeStepSizeInMinutes));
                writer.Write(Convert.ToInt32(ts.TimeSeriesData.Count));
                
                foreach (var value in ts.TimeSeriesData)
                    writer.Write(Convert.ToSingle(value));
            }
        }

        /// <summary>
        /// Written first in every stored series, so a reader can check the layout before reading
        /// the rest.
        /// </summary>
        private const Int32 Version = 1;
    }
}
