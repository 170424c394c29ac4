/*
 * Builds the catalogue of plottable result variables for a problem by reflecting over summary
 * types. Each property that carries ResultVariableAttribute becomes a ResultVariable whose Path is
 * a dotted route such as "Generators[0].FuelConsumption". The public Collect walks each component
 * list or optional component of the problem and calls the private reflective Collect with a path
 * prefix and the component's abbreviation as group. It then patches fuel units per component and
 * fills empty cost units with the currency symbol. Module settings decide which attributed
 * properties appear at all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Path doubles as the identity (see Id), so the debugger shows it; variables from different
    /// components differ only by their indexed prefix.
    /// </summary>
    [DebuggerDisplay("{Path}")]
    public class ResultVariable
    {
        /// <summary>
        /// Defaults mirror ResultVariableAttribute's constructor (format N3, visible, not
        /// base-case), so hand-built variables behave like reflected ones until their fields are
        /// set.
        /// </summary>
        public ResultVariable()
        {
            Name = "";
            Format = "N3";
            Unit = "";
            Group = "";
            Path = ".";
            IsVisible = true;
            IsComponent = true;
            IsBaseCaseRequied = false;
        }
        public string Name { get; set; }
        public string Format { get; set; }
        public string Unit { get; set; }
        public string Group { get; set; }
        public string Path { get; set; }
        public bool IsVisible { get; set; }
        public bool IsComponent { get; set; }
        public bool IsBaseCaseRequied { get; set; }

        /// <summary>
        /// Anything keyed on Id treats two variables with the same Path as one.
        /// </summary>
        public string Id => Path;

        // Used for labeling results
        // e.g. 'Max demand (kW)
        public string HeaderLabel
        {
            // For example, Name "Max demand" and Unit "kW" give "Max demand\n(kW)", which puts the
            // unit on a second header line; with an empty Unit the result is the Name alone.
            get
            {
                var unit = string.IsNullOrEmpty(Unit)
                    ? ""
                    : "\n(" + Unit + ")";
                return Name + unit;
            }
        }

        // Used for labeling plot list
        // e.g. 'Diesel Max demand (kW)
        public string PlotListItemLabel
        {
            // For example, Group "Diesel", Name "Max demand", Unit "kW" and IsBaseCaseRequied true
            // give "(*) Diesel Max demand (kW)".
            get
            {
                var group = string.IsNullOrEmpty(Group)
                    ? ""
                    : Group + " ";
                var unit = string.IsNullOrEmpty(Unit)
                    ? ""
                    : " (" + Unit + ")";

                return (IsBaseCaseRequied ? "(*) " : "") + group + Name + unit;
            }
        }

        /// <summary>
        /// Returns a list of all available result variables
        /// </summary>
        /// <param name="problem"></param>
        /// <param name="basePath"></param>
        /// <returns></returns>
        public static List<ResultVariable> Collect(SolviVelblem problem, string basePath = "")
        {
            // Plot variables
            var variables = new List<ResultVariable>();
            // The prefix carries the trailing dot: basePath "Results" yields paths like
            // "Results.Generators[0]", while an empty basePath yields "Generators[0]".
            var prefix = string.IsNullOrEmpty(basePath) ? "" : basePath + ".";

            // Collect summary variables
            var summary = Collect(typeof(ResultSummary), basePath).ToList();
            summary.ForEach(v => v.IsComponent = false); // Exclude top-level summary results
            variables.AddRange(summary);

            foreach (var d in Enumerable.Range(0, problem.Generators.Count))
            {
                // The generator's index goes into the path and its Abbreviation becomes the Group
                // of every variable it contributes.
                var variable = Collect(typeof(GeneratorSummary), $"{prefix}Generators[{d}]", problem.Generators[d].Name, problem.Generators[d].Abbreviation).ToList();

                var d1 = d;
                // Fuel consumption units come from the generator's fuel: "tons" for biofuel,
                // otherwise the fuel resource's Units. This replaces the attribute's unit.
                variable.Where(x => x.Path.Contains("FuelConsumption")).ForEach(v =>
                    v.Unit = problem.Generators[d1].FuelResource.BioFuel ? "tons" : problem.Generators[d1].FuelResource.Units);

                variables.AddRange(variable);
            }

            foreach (var pv in Enumerable.Range(0, problem.Pvs.Count))
            {
                variables.AddRange(Collect(typeof(PvSummary), $"{prefix}PVs[{pv}]", problem.Pvs[pv].Name, problem.Pvs[pv].Abbreviation));
            }

            foreach (var c in Enumerable.Range(0, problem.Customs.Count))
            {
                variables.AddRange(Collect(typeof(CustomSummary), $"{prefix}Customs[{c}]", problem.Customs[c].Name, problem.Customs[c].Abbreviation));
            }

            foreach (var windTurbine in Enumerable.Range(0, problem.WindTurbines.Count))
            {
                variables.AddRange(Collect(typeof(WindTurbineSummary), $"{prefix}WindTurbines[{windTurbine}]", problem.WindTurbines[windTurbine].Name, problem.WindTurbines[windTurbine].Abbreviation));
            }

            foreach (var s in Enumerable.Range(0, problem.Storage.Count))
            {
                variables.AddRange(Collect(typeof(StorageSummary), $"{prefix}Storage[{s}]", problem.Storage[s].Name, problem.Storage[s].Abbreviation));
            }

            foreach (var u in Enumerable.Range(0, problem.Utilities.Count))
            {
                variables.AddRange(Collect(typeof(UtilitySummary), $"{prefix}Utility[{u}]", problem.Utilities[u].Name, problem.Utilities[u].Abbreviation));
            }

            // Converter, Grid and Hydro are single optional components with unindexed paths,
            // skipped when null.
            if (problem.Converter != null)
                variables.AddRange(Collect(typeof(ConverterSummary), $"{prefix}Converter", problem.Converter.Name, problem.Converter.Abbreviation));

            if (problem.Grid != null)
                variables.AddRange(Collect(typeof(GridSummary), $"{prefix}Grid", problem.Grid.Name, problem.Grid.Abbreviation));

            if (problem.Hydro != null)
                variables.AddRange(Collect(typeof(HydroSummary), $"{prefix}Hydro", problem.Hydro.Name, problem.Hydro.Abbreviation));

            foreach (var i in Enumerable.Range(0, problem.ThermalLoadControllers.Count))
            {
                variables.AddRange(Collect(typeof(TlcSummary), $"{prefix}Tlc", problem.ThermalLoadControllers[i].Name, problem.ThermalLoadControllers[i].Abbreviation));
            }

            if (problem.Boiler != null)
            {
                var boiler = Collect(typeof(BoilerSummary), $"{prefix}Boiler", problem.Boiler.Name, problem.Boiler.Abbreviation).ToList();
                // Boiler fuel consumption takes its fuel resource's Units, or an empty string when
                // the boiler has no fuel resource.
                boiler.Where(x => x.Path.Contains("FuelConsumption")).ForEach(v =>
                    v.Unit = problem.Boiler.FuelResource?.Units ?? "");

                variables.AddRange(boiler);
            }


            foreach (var hydrokinetic in Enumerable.Range(0, problem.Hydrokinetics.Count))
            {
                variables.AddRange(Collect(typeof(HydrokineticSummary), $"{prefix}Hydrokinetic",
                    problem.Hydrokinetics[hydrokinetic].Name, problem.Hydrokinetics[hydrokinetic].Abbreviation));
            }

            // Set the unit to currency symbol if not already assigned for cost variables
            variables.Where(r => r.HeaderLabel.ToLower().Contains("cost") && r.Unit.IsEmpty()).ForEach(
                r => r.Unit = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);

            // The list order is summary, generators, PVs, customs, wind turbines, storage,
            // utilities, converter, grid, hydro, thermal load controllers, boiler, then
            // hydrokinetics.
            return variables;
        }

        /// <summary>
        /// Filters the type's public properties in order: the ResultVariableAttribute must be
        /// present, then the optional filter must pass. RequiredModule, when set, must name an
        /// enabled ModuleManager.Module, and ExcludedInModule, when set, must name a disabled one.
        /// A name that is not in that enum makes Enum.Parse throw. A non-empty groupName overrides
        /// the attribute's Group. The query is lazy, so attributes and module state are read on
        /// enumeration, which the public Collect triggers at once via ToList or AddRange.
        /// </summary>
        private static IEnumerable<ResultVariable> Collect(Type type, string basePath = "", string baseName = "", string groupName = "", Func<PropertyInfo, bool> filter = null)
        {
            var useGroupName = !string.IsNullOrEmpty(groupName);
            return type.GetProperties()
                .Select(x => new
                {
                    Property = x,
                    Attribute = x.GetCustomAttribute<ResultVariableAttribute>()
                })
                .Where(x => x.Attribute != null)
                .Where(x => filter == null || filter(x.Property))
                .Where(x => string.IsNullOrEmpty(x.Attribute.RequiredModule) || StaticBrinotiaBase.ModuleManager.Enabled((ModuleManager.Module)Enum.Parse(typeof(ModuleManager.Module), x.Attribute.RequiredModule)))
                .Where(x => string.IsNullOrEmpty(x.Attribute.ExcludedInModule) || !StaticBrinotiaBase.ModuleManager.Enabled((ModuleManager.Module)Enum.Parse(typeof(ModuleManager.Module), x.Attribute.ExcludedInModule)))
                .Select(x => new ResultVariable
                {
                    Name = x.Attribute.Name,
                    Group = useGroupName ? groupName : x.Attribute.Group,
                    Format = x.Attribute.Format,
                    IsVisible = x.Attribute.IsVisible,
                    IsBaseCaseRequied = x.Attribute.IsBaseCaseRequired,
                    Path = string.IsNullOrEmpty(basePath) ? x.Property.Name : basePath + "." + x.Property.Name,
                    Unit = x.Attribute.Unit
                });
        }
    }
}
