/*
 * Decodes a binary file of optimization result records into ResultSummary objects, matching each
 * record's components against those of a SolviVelblem problem. The path overload opens the file
 * and retries once after an IOException. The stream overload reads one schema word and then loops
 * over marker-prefixed records, while the private Read decodes a single record field by field. The
 * schema word read at the start decides which optional fields every record holds, so the read
 * order here must match the writer exactly. Reading ends normally when the stream runs out, and
 * any other failure yields an empty list.
 */
using BelviNia.Model.Components.Storage;
using BelviNia.Serialization.Homer2Xml;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace BelviNia.Model.Results {
    public static class ResultSummaryReader {
        // used to make sure we've read at to the end of a correctly-read data element
        const uint _deadbeef = 0xefbeadde;

        /// <summary>
        /// Opens the file and hands it to the stream overload. An IOException on the first try,
        /// including FileNotFoundException since it derives from IOException, causes a half-second
        /// wait and exactly one more attempt. Any failure on that second attempt, or any non-IO
        /// exception on the first, returns an empty list instead of throwing. FileStream with only
        /// a FileMode asks for read-write access, so a file another process still holds open for
        /// writing raises an IOException here.
        /// </summary>
        public static List<ResultSummary> ReadResultSummaries(string filename, SolviVelblem problem, Homer2XmlWriterContext context) {
            try {
                using (var stream = new FileStream(filename, FileMode.Open)) {
                    return ReadResultSummaries(stream, problem, context);
                }
            }
            catch (Exception exception) {
                if (exception is IOException) {
                    Trace.TraceError($"ResultSummaryReader: retry IOException: {exception}");
                    // delay and retry
                    Thread.Sleep(500);
                    try {
                        using (var stream = new FileStream(filename, FileMode.Open)) {
                            return ReadResultSummaries(stream, problem, context);
                        }
                    }
                    catch (Exception ex) {
                        Trace.TraceError($"ResultSummaryReader: second exception, bailing: {ex}");
                        return new List<ResultSummary>();
                    }
                }
                Trace.TraceError($"ResultSummaryReader: Exception reading binary file: {exception}");
                return new List<ResultSummary>();
            }
        }

        /// <summary>
        /// Reads the leading schema word once, then decodes records until the stream ends.
        /// EndOfStreamException is the normal way out of the endless loop. A record cut short by it
        /// is dropped, because a summary is only added after Read returns. Any other exception,
        /// such as an unknown storage optimization type, discards every record already read and
        /// returns an empty list.
        /// </summary>
        public static List<ResultSummary> ReadResultSummaries(Stream stream, SolviVelblem problem, Homer2XmlWriterContext context) {
            // can throw
            var summaries = new List<ResultSummary>();
            // Read receives this by reference. It clears it once past the infeasible-status word
            // and sets it again only after the last field, so the flag is false at end of stream
            // only when the final record was interrupted partway.
            var correct = true;
            try {
                using (var ar = new EngineBinaryReader(stream)) {
                    var schema = ar.ReadUInt32();
                    // schema ensures compatibility and detects if this is the wrong format (it could be)
                    while (true) {
                        // this while loop is no longer necessary but wasn't worth undoing
                        var marker = ar.ReadUInt32();
                        // When the marker is missing, the loop below skips whole 32-bit words
                        // until one equals it. The scan moves in 4-byte steps from the current
                        // position, so a marker at any other offset is never matched. In that case
                        // the scan runs to end of stream and the read ends through the normal
                        // path.
                        if (marker != _deadbeef) {
                            Trace.WriteLine($"ResultSummaryReader: bad read");
                            while (ar.ReadUInt32() != _deadbeef) {
                            }
                        }
                        // The same schema value governs every record in the stream.
                        var summary = Read(ar, problem, schema, ref correct, context);
                        summaries.Add(summary);
                    }
                }
            }
            catch (EndOfStreamException) {
                if (!correct)
                    Trace.TraceError($"ResultSummaryReader: end of stream, not correct, completed = {summaries.Count}");
                return summaries;
            }
            catch (Exception exception) {
                Trace.TraceError($"ResultSummaryReader: exception reading binary file: {exception}");
                return new List<ResultSummary>();
            }
        }

        /// <summary>
        /// Read casts a whole 32-bit word to this type and tests each bit separately, so both loads
        /// can be set at once.
        /// </summary>
        [Flags]
        private enum PrimaryLoadBitmask {
            None = 0,
            Load1 = 1,
            Load2 = 2
        }

        /// <summary>
        /// Decodes one record that starts just after its marker. Each ar.Read call consumes the
        /// next field, so skipping, adding or reordering any read shifts every later field.
        /// Component arrays are sized from the problem's component lists but indexed by position in
        /// the file, so the file must match the problem's configuration. Entries whose size or
        /// quantity is zero are still read in full before being cleared, which keeps the stream
        /// aligned.
        /// </summary>
        static ResultSummary Read(EngineBinaryReader ar, SolviVelblem problem, uint schema, ref bool correct, Homer2XmlWriterContext context) {
            // if you update this also update the Write() function in HomerStudioLib
            var summary = new ResultSummary();
            // A fresh GUID is made on every call, so reading the same file twice gives different
            // IDs.
            summary.ResultSummaryId = Guid.NewGuid().ToString();
            var infeasibleStatus = ar.ReadUInt32();
            summary.Infeasible = infeasibleStatus != 0;
            // Status 2 yields a summary with only the ID and Infeasible set, and no further field
            // is consumed, so the next word must be the next marker. Status 1 also marks the
            // summary infeasible but still reads the full record.
            if (infeasibleStatus == 2) {
                return summary;
            }
            correct = false; // assume something wrong to make sure we read everything desired
            // Each list is a signed count followed by that many strings, and every string is
            // passed through EngineTranslation.Translate before it is stored.
            var ecount = ar.ReadInt32();
            summary.Errors = new List<string>(ecount);
            for (var i = 0; i < ecount; i++) {
                summary.Errors.Add(EngineTranslation.Translate(ar.ReadString()));
            }
            var wcount = ar.ReadInt32();
            summary.Warnings = new List<string>(wcount);
            for (var i = 0; i < wcount; i++) {
                summary.Warnings.Add(EngineTranslation.Translate(ar.ReadString()));
            }
            // A nonzero flag means six economic floats follow; with zero none are read and those
            // properties keep their defaults.
            if (ar.ReadInt32() != 0) {
                summary.PresentWorth = ar.ReadSingle();
                summary.AnnualWorth = ar.ReadSingle();
                summary.ReturnOnInvestment = ar.ReadSingle();
                summary.InternalRateOfReturn = ar.ReadSingle();
                summary.SimplePayback = ar.ReadSingle();
                summary.DiscountedPayback = ar.ReadSingle();
            }
            summary.EngineOptimizationCase = ar.ReadString();
            summary.ControllerId = ar.ReadString();
            summary.ControllerCapitalCost = ar.ReadSingle();
            summary.ControllerOmCost = ar.ReadSingle();
            // A zero count leaves DemandLimits unassigned rather than setting an empty list.
            var demandCount = ar.ReadUInt32();
            if (demandCount > 0) {
                summary.DemandLimits = new List<float>();
                for (var i = 0; i < demandCount; i++) {
                    summary.DemandLimits.Add(ar.ReadSingle());
                }
            }
            // For example, a stored word of 3 sets both Efficiency1 and Efficiency2, and a word of
            // 2 sets only Efficiency2.
            var primaryLoad = (PrimaryLoadBitmask)ar.ReadUInt32();
            summary.Efficiency1 = (primaryLoad & PrimaryLoadBitmask.Load1) != 0;
            summary.Efficiency2 = (primaryLoad & PrimaryLoadBitmask.Load2) != 0;
            summary.CapacityShortage = ar.ReadSingle();
            // When the schema is below 5, no word is consumed and the hours default to 0.
            summary.CapacityShortageHours = schema >= 5 ? ar.ReadSingle() : 0f;//if schema >= 5
            // Schema 4 and later store CO2 in this emissions block; schema 3 stores it further
            // down.
            if (schema >= 4) {
                summary.UnmetHydrogenLoad = ar.ReadSingle();
                summary.Co2 = ar.ReadSingle();
                summary.Co = ar.ReadSingle();
                summary.Uhc = ar.ReadSingle();
                summary.Pm = ar.ReadSingle();
                summary.So2 = ar.ReadSingle();
                summary.Nox = ar.ReadSingle();
            }
            summary.NetPresentCost = ar.ReadSingle();
            summary.CostOfEnergy = ar.ReadSingle();
            // The stored value is a fraction and is scaled to a percentage, so 0.42 becomes 42.
            summary.RenewableFraction = ar.ReadSingle() * 100f;
            summary.CapitalCost = ar.ReadSingle();
            summary.FuelCost = ar.ReadSingle();
            summary.OmCost = ar.ReadSingle();
            summary.OperatingCost = ar.ReadSingle();
            summary.AnnualElectricProduction = ar.ReadSingle();
            summary.AnnualElectricConsumption = ar.ReadSingle();
            // Schema 3 reads CO2 and then renewable penetration here. Schema 5, for example, reads
            // only renewable penetration, since its CO2 came earlier. Below schema 3 neither value
            // is read.
            if (schema >= 3) {
                if (schema == 3) {
                    summary.Co2 = ar.ReadSingle();
                }
                summary.RenewablePenetration = ar.ReadSingle();
            }
            // A zero flag skips all four thermal floats.
            if (ar.ReadUInt32() != 0) { // summary has thermal
                summary.AnnualThermalProduction = ar.ReadSingle();
                summary.AnnualThermalConsumption = ar.ReadSingle();
                summary.ExcessThermalEnergy = ar.ReadSingle();
                summary.BoilerTotalCost = ar.ReadSingle();
            }
            summary.ExcessElectricity = ar.ReadSingle();
            summary.UnmetLoad = ar.ReadSingle();
            summary.HasGenerator = problem.Generators != null ? new bool[problem.Generators.Count] : new bool[0];
            summary.Generators = new GeneratorSummary[problem.Generators.Count];
            var generatorCount = ar.ReadUInt32();
            // The loop count comes from the file, and entry i maps to the problem's generator at
            // the same position. A file count larger than the problem's list throws
            // IndexOutOfRangeException, which the stream overload turns into an empty result.
            for (var i = 0; i < generatorCount; i++) {
                // C# evaluates object initializer members in the order they are written, so the
                // order of these properties is the order of the reads.
                summary.Generators[i] = new GeneratorSummary {
                    Size = ar.ReadSingle(),
                    HoursOfOperation = ar.ReadSingle(),
                    FuelConsumption = ar.ReadSingle(),
                    ElectricalProduction = ar.ReadSingle(),
                    OmCost = ar.ReadSingle(),
                    OmDisaggregatedCost = ar.ReadSingle(),
                    FuelCost = ar.ReadSingle()
                };
                // A per-generator state block follows the fixed fields: a count, then that many
                // doubles.
                var gs = ar.ReadUInt32();
                if (gs > 0) {
                    summary.Generators[i].State = new double[gs];
                    for (var s = 0; s < gs; s++) {
                        summary.Generators[i].State[s] = ar.ReadDouble();
                    }
                }
                // Only generators with a positive size take fuel units from the matching problem
                // generator and add their fuel to TotalFuel. Zero-size entries become null after
                // being fully read.
                if (summary.Generators[i].Size > 0) {
                    summary.HasGenerator[i] = true;
                    summary.Generators[i].FuelUnits = problem.Generators[i].FuelResource.Units;
                    summary.TotalFuel += summary.Generators[i].FuelConsumption;
                }
                else {
                    summary.HasGenerator[i] = false;
                    summary.Generators[i] = null;
                }
            }
            summary.HasPV = problem.Pvs != null ? new bool[problem.Pvs.Count] : new bool[0];
            summary.PVs = new PvSummary[problem.Pvs.Count];
            var pvCount = ar.ReadUInt32();
            for (var i = 0; i < pvCount; i++) {
                // Size is read as a double while the other numbers are singles, and DcUse is a
                // 32-bit flag.
                summary.PVs[i] = new PvSummary {
                    Size = ar.ReadDouble(),
                    DcUse = ar.ReadUInt32() != 0,
                    DcSize = ar.ReadSingle(),
                    CapitalCost = ar.ReadSingle(),
                    TotalProduction = ar.ReadSingle()
                };
                if (summary.PVs[i].Size > 0) {
                    summary.HasPV[i] = true;
                }
                else {
                    summary.HasPV[i] = false;
                    summary.PVs[i] = null;
                }
            }
            // turbines
            summary.HasWindTurbine = problem.WindTurbines != null ? new bool[problem.WindTurbines.Count] : new bool[0];
            summary.WindTurbines = new WindTurbineSummary[problem.WindTurbines.Count];
            var windTurbineCount = ar.ReadUInt32();
            for (var i = 0; i < windTurbineCount; i++) {
                // Older schemas fall back to defaults without consuming words: OmDisaggregatedCost
                // is 0 below schema 4, and OperatingHours is 8760 below schema 6.
                summary.WindTurbines[i] = new WindTurbineSummary {
                    Quantity = ar.ReadInt32(),
                    CapitalCost = ar.ReadSingle(),
                    TotalProduction = ar.ReadSingle(),
                    OmCost = ar.ReadSingle(),
                    OmDisaggregatedCost = schema >= 4 ? ar.ReadSingle() : 0f, //"if schema >= 4"
                    OperatingHours = schema >= 6 ? ar.ReadSingle() : 8760f //schema => 6
                };
                var ss = ar.ReadUInt32();
                if (ss > 0) {
                    summary.WindTurbines[i].State = new double[ss];
                    for (var s = 0; s < ss; s++) {
                        summary.WindTurbines[i].State[s] = ar.ReadDouble();
                    }
                }
                // Here quantity, not size, decides whether the turbine is present.
                if (summary.WindTurbines[i].Quantity > 0) {
                    summary.HasWindTurbine[i] = true;
                }
                else {
                    summary.HasWindTurbine[i] = false;
                    summary.WindTurbines[i] = null;
                }
            }
            // converter.. 'yes' is already read above so just read the count and discard
            ar.ReadUInt32(); // if they are there, they are already integrated above into summary
            // storage
            summary.HasStorage = problem.Storage != null ? new bool[problem.Storage.Count] : new bool[0];
            summary.Storage = new StorageSummary[summary.HasStorage.Length];
            // The flywheel is found by its model type. Its position is used to shift the file's
            // storage index below, and it also receives the flywheel record read later.
            var flywheelStorage = problem.Storage.FirstOrDefault(t => t.Model is FlywheelEnergyModel);
            var flywheelStorageIndex = problem.Storage.IndexOf(flywheelStorage);
            // The && short-circuits, so for schemas below 4 the presence flag word is not read at
            // all.
            if (schema >= 4 && ar.ReadUInt32() != 0) {                
                var summaryIndex = ar.ReadInt32();
                // The file's index skips the flywheel. With a flywheel at position 1, a file index
                // of 1 becomes 2, while a file index of 0 stays 0. A negative flywheel index means
                // no shift.
                if (flywheelStorageIndex >= 0 && flywheelStorageIndex <= summaryIndex) {
                    summaryIndex++;
                }
                var costCount = ar.ReadUInt32();
                int quantity = 0;
                float CellStacks = 0;
                float electrolyte = 0;
                bool flowBattery = false;
                // The first pass reads a type tag and one value per entry, and the last tag
                // decides flowBattery. For example, tags 0 then 1 set electrolyte and quantity but
                // leave flowBattery false.
                for (var c = 0; c < costCount; c++) {
                    switch (ar.ReadUInt32()) {
                        case 0:
                            electrolyte = ar.ReadSingle();
                            flowBattery = true;
                            break;
                        case 1:
                            quantity = ar.ReadInt32();
                            flowBattery = false;
                            break;
                        case 2:
                            CellStacks = ar.ReadSingle();
                            flowBattery = true;
                            break;
                        default:
                            throw new ArgumentException("ResultSummaryReader: Unknown optimization type");
                    }
                }
                // These fields follow the first pass in the stream, and CostSummary is sized to
                // the same entry count.
                summary.Storage[summaryIndex] = new StorageSummary {
                    Quantity = quantity,
                    CellStacks = CellStacks,
                    Electrolyte = electrolyte,
                    FlowBattery = flowBattery,
                    DedicatedConverter = ar.ReadUInt32() != 0,
                    DedicatedConverterSize = ar.ReadSingle(),
                    DedicatedConverterLifetime = ar.ReadSingle(),
                    Autonomy = ar.ReadSingle(), AnnualThroughput = ar.ReadSingle(),//added for autonomy
                    NominalCapacity = ar.ReadSingle(),
                    UsableNominalCapacity = ar.ReadSingle(), //added for new Nominal Capacity Calculation 1/15/21
                    RenewablePercent = ar.ReadDouble(),
                    OperatingHours = schema >= 6 ? ar.ReadDouble() : 8760.0, //added for operating hours calculations
                    CostSummary = new StorageCostSummary[costCount]
                };
                // The second pass repeats each entry's type tag, this time followed by five cost
                // floats.
                for (var c = 0; c < costCount; c++) {
                    StorageCostSummary.OptimizationType type;
                    switch (ar.ReadUInt32()) {
                        case 0:
                            type = StorageCostSummary.OptimizationType.Electrolyte;
                            break;
                        case 1:
                            type = StorageCostSummary.OptimizationType.Strings;
                            break;
                        case 2:
                            type = StorageCostSummary.OptimizationType.CellStacks;
                            break;
                        default:
                            throw new ArgumentException("ResultSummaryReader: unknown value for storage optimization type");
                    }
                    summary.Storage[summaryIndex].CostSummary[c] = new StorageCostSummary {
                        Optimization = type,
                        Lifetime = ar.ReadSingle(),
                        CapitalCost = ar.ReadSingle(),
                        ReplacementCost = ar.ReadSingle(),
                        OmCost = ar.ReadSingle(),
                        OmDisaggregatedCost = ar.ReadSingle()
                    };
                }
                // Only schema 5 and later write a storage state block.
                if (schema >= 5) {
                    var ss = ar.ReadUInt32();
                    if (ss > 0) {
                        summary.Storage[summaryIndex].State = new double[ss];
                        for (var s = 0; s < ss; s++) {
                            summary.Storage[summaryIndex].State[s] = ar.ReadDouble();
                        }
                    }
                }
                // When quantity, electrolyte and cell stacks are all zero, the HasStorage slot
                // stays false, but the Storage entry is kept rather than cleared.
                if (summary.Storage[summaryIndex].Quantity > 0 || summary.Storage[summaryIndex].Electrolyte > 0 || summary.Storage[summaryIndex].CellStacks > 0) {
                    summary.HasStorage[summaryIndex] = true;
                }
            }
            // utility
            summary.HasUtility = new bool[problem.Utilities.Count];
            // A zero flag means no utility or grid data follows at all.
            if (ar.ReadUInt32() != 0) { // has multiple utilities
                if (problem.Utilities.Count > 0) {
                    // Only the slot at the context's utility index is filled; all other utility
                    // slots stay unset.
                    summary.HasUtility[context.UtilityIndex] = true;
                    summary.Utility = new UtilitySummary[problem.Utilities.Count];
                    ar.ReadUInt32();  // skip over utility count entry because already know what it will be
                    summary.UtilityId = context.Utility.Name;
                    summary.Utility[context.UtilityIndex] = new UtilitySummary {
                        Size = ar.ReadSingle(),
                        DemandCost = ar.ReadSingle(),
                        PowerCost = ar.ReadSingle(),
                        SalesIncome = ar.ReadSingle(),
                        TotalAnnualEnergyPurchased = ar.ReadSingle(),
                        TotalAnnualEnergySold = ar.ReadSingle()
                    };
                }
                else { // old-style grid
                    // This branch runs when the problem has no utilities, and it reads the single
                    // grid layout instead.
                    summary.Grid = new GridSummary();
                    summary.Grid.UseMonthlyCapacity = ar.ReadUInt32() != 0;
                    // The grid stores either 12 monthly sizes or one size, never both.
                    if (summary.Grid.UseMonthlyCapacity) {
                        summary.Grid.MonthlySize = new float[12];
                        for (var i = 0; i < summary.Grid.MonthlySize.Length; i++) {
                            summary.Grid.MonthlySize[i] = ar.ReadSingle();
                        }
                    }
                    else {
                        summary.Grid.Size = ar.ReadSingle();
                    }
                    // Grid cost and income figures exist only from schema 4.
                    if (schema >= 4) {
                        summary.Grid.DemandCost = ar.ReadSingle();
                        summary.Grid.PowerCost = ar.ReadSingle();
                        summary.Grid.SalesIncome = ar.ReadSingle();
                    }
                    summary.Grid.TotalAnnualEnergyPurchased = ar.ReadSingle();
                    summary.Grid.TotalAnnualEnergySold = ar.ReadSingle();
                }
            }
            // 'turbine load controller'
            var hasTurbineLoadController = ar.ReadUInt32() != 0;
            if (hasTurbineLoadController) {
                summary.Tlc = new TlcSummary {
                    Size = ar.ReadSingle(),
                    MeanOutput = ar.ReadSingle()
                };
                // The fields are always read first, so a zero-size controller is dropped without
                // losing stream alignment; the hydro, electrolyzer, reformer and tank blocks below
                // follow the same pattern.
                if (summary.Tlc.Size == 0.0f) {
                    summary.Tlc = null;
                }
            }
            // converter ('inv')
            var hasConverter = ar.ReadUInt32() != 0;
            if (hasConverter) {
                summary.Converter = new ConverterSummary {
                    Size = ar.ReadDouble(),
                    InverterMeanOutput = ar.ReadSingle(),
                    RectifierMeanOutput = ar.ReadSingle()
                };
                if (summary.Converter.Size == 0.0f) {
                    summary.Converter = null;
                }
            }
            // boiler
            var hasBoiler = ar.ReadUInt32() != 0;
            // Unlike the other blocks, the boiler is kept even when its fuel is zero, and its fuel
            // is added to the same TotalFuel as the generators.
            if (hasBoiler) {
                summary.Boiler = new BoilerSummary {
                    FuelConsumption = ar.ReadSingle(),
                    FuelUnits = ar.ReadString() //added for thermal update 9/21/20
            };
                summary.TotalFuel += summary.Boiler.FuelConsumption;
            }
            // hydro
            var hasHydro = ar.ReadUInt32() != 0;
            if (hasHydro) {
                summary.Hydro = new HydroSummary {
                    Size = ar.ReadSingle(),
                    MeanOutput = ar.ReadSingle()
                };
                if (summary.Hydro.Size == 0.0f) {
                    summary.Hydro = null;
                }
            }
            // hydrogen: Electrolyzer
            var hasElectrolyzer = ar.ReadUInt32() != 0;
            if (hasElectrolyzer) {
                summary.Electrolyzer = new ElectrolyzerSummary {
                    Size = ar.ReadSingle()
                };
                if (summary.Electrolyzer.Size == 0.0f) {
                    summary.Electrolyzer = null;
                }
            }
            // hydrogen: Reformer
            var hasReformer = ar.ReadUInt32() != 0;
            if (hasReformer) {
                summary.Reformer = new ReformerSummary {
                    Size = ar.ReadSingle(),
                    Production = ar.ReadSingle()
                };
                if (summary.Reformer.Size == 0.0f) {
                    summary.Reformer = null;
                }
            }
            // hydrogen: Tank
            var hasTank = ar.ReadUInt32() != 0;
            if (hasTank) {
                summary.HydrogenTank = new HydrogenTankSummary {
                    Size = ar.ReadSingle()
                };
                if (summary.HydrogenTank.Size == 0.0f) {
                    summary.HydrogenTank = null;
                }
            }

            var hasHydrokinetics = ar.ReadUInt32() != 0;
            if (hasHydrokinetics) {
                summary.Hydrokinetic = new HydrokineticSummary {
                    Quantity = ar.ReadInt32(),
                    MeanOutput = ar.ReadSingle(),
                    HoursOfOperation = ar.ReadSingle()
                };
                // Quantity rather than size decides whether the hydrokinetic entry is dropped.
                if (summary.Hydrokinetic.Quantity == 0) {
                    summary.Hydrokinetic = null;
                }
            }
            // flywheel energy storage
            var hasFlywheel = ar.ReadUInt32() != 0;
            // Only a quantity is stored, and it overwrites the storage slot the index shift above
            // skipped, replacing anything already there.
            if (hasFlywheel) {
                var quantity = ar.ReadInt32();
                summary.HasStorage[flywheelStorageIndex] = quantity > 0;
                summary.Storage[flywheelStorageIndex] = new StorageSummary {
                    Quantity = quantity,
                    Flywheel = true
                };
            }
            // no economics data for software heaters
            // custom
            summary.HasCustom = problem.Customs != null ? new bool[problem.Customs.Count] : new bool[0];
            summary.Customs = new CustomSummary[problem.Customs.Count];
            var customCount = ar.ReadUInt32();
            for (var i = 0; i < customCount; i++) {
                // OperatingHours sits between OmCost and OmDisaggregatedCost in the stream, so its
                // conditional read must stay in this position.
                summary.Customs[i] = new CustomSummary {
                    Size = ar.ReadSingle(),
                    CapitalCost = ar.ReadSingle(),
                    TotalProduction = ar.ReadSingle(),
                    PeakPowerProduction = ar.ReadSingle(),
                    OmCost = ar.ReadSingle(),
                    OperatingHours = schema >= 6 ? ar.ReadSingle() : 8760f,
                    OmDisaggregatedCost = ar.ReadSingle(),
                    OperatingEventCost = ar.ReadSingle(),
                    DedicatedConverter = ar.ReadUInt32() != 0,
                    DedicatedConverterSize = ar.ReadSingle(),
                    DedicatedConverterLifetime = ar.ReadSingle()
                };
                var cs = ar.ReadUInt32();
                if (cs > 0) {
                    summary.Customs[i].State = new double[cs];
                    for (var s = 0; s < cs; s++) {
                        summary.Customs[i].State[s] = ar.ReadDouble();
                    }
                }
                if (summary.Customs[i].Size > 0) {
                    summary.HasCustom[i] = true;
                }
                else {
                    summary.HasCustom[i] = false;
                    summary.Customs[i] = null;
                }
            }
            // EV chargers
            var evChargerCount = ar.ReadInt32();
            summary.EvCharger = new EvChargerSummary[evChargerCount];
            for (var i = 0; i < evChargerCount; i++) {
                summary.EvCharger[i] = new EvChargerSummary { Revenue = ar.ReadSingle() };
            }

            // Energy Markets
            var enterpriseCount = ar.ReadInt32();
            summary.EnergyMarket = new MarketSummary[enterpriseCount];
            for (var i = 0; i < enterpriseCount; i++) {
                summary.EnergyMarket[i] = new MarketSummary {
                    EnergyRevenue = ar.ReadSingle(),
                };
            }
            
            // Capacity Markets
            var capacityCount = ar.ReadInt32();
            summary.CapacityMarket = new MarketSummary[capacityCount];
            for (var i = 0; i < capacityCount; i++) {
                // Capacity revenue precedes energy revenue in each entry; the PPA entries below
                // use the same two-float layout.
                summary.CapacityMarket[i] = new MarketSummary {
                    CapacityRevenue = ar.ReadSingle(),
                    EnergyRevenue = ar.ReadSingle()
                };
            }
            
            // Solar+Storage Ppas
            var solarStoragePpaCount = ar.ReadInt32();
            summary.SolarStoragePpas = new MarketSummary[solarStoragePpaCount];
            for (var i = 0; i < solarStoragePpaCount; i++) {
                summary.SolarStoragePpas[i] = new MarketSummary {
                    CapacityRevenue = ar.ReadSingle(),
                    EnergyRevenue = ar.ReadSingle()
                };
            }

            // Time-of-Delivery Markets
            var timeOfDeliveryCount = ar.ReadInt32();
            summary.TimeOfDelivery = new MarketSummary[timeOfDeliveryCount];
            for (var i = 0; i < timeOfDeliveryCount; i++) {
                summary.TimeOfDelivery[i] = new MarketSummary {
                    EnergyRevenue = ar.ReadSingle(),
                };
            }

            //Regulation Markets
            var regulationCount = ar.ReadInt32();
            // A negative count is clamped to zero, which gives an empty array and consumes no
            // further words.
            if (regulationCount < 0)
                regulationCount = 0;
            summary.RegulationMarket = new RegulationMarketSummary[regulationCount];
            for (var i = 0; i < regulationCount; i++) {
                summary.RegulationMarket[i] = new RegulationMarketSummary {
                    RegUpCapacityRevenue = ar.ReadSingle(),
                    RegUpEnergyRevenue = ar.ReadSingle(),
                    RegDownCapacityRevenue = ar.ReadSingle(),
                    RegDownEnergyRevenue = ar.ReadSingle(),
                };
            }
            // The ranking metric is the net present cost read earlier.
            summary.Metric = summary.NetPresentCost;

            // The controller is matched by name against the ControllerId read near the start of
            // the record, taking the first match.
            var controller = problem.Controllers.FirstOrDefault(c => c.Name == summary.ControllerId);
            summary.DispatchStrategy = controller.Abbreviation;

            // additional results parsing data
            // NOTE: this builds a list of results IDs (for results summaries) into DesignCase.Results property
            // as there can be many results for optimization cases; once built we can just sort DesignCase.Results
            // and pull out the case.
            // 'singular' results we can then pull directly from results summary
            summary.BuildOptimizationDesignCases(problem);

            // Reaching this point means the whole record was consumed, so the stream overload
            // treats a later end of stream as clean.
            correct = true;
            return summary;
        }
    }
}
