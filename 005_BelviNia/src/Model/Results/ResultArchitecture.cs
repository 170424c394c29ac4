/*
 * Describes the component sizes of one optimization result. It combines sizes from the simulation
 * output with names and abbreviations from the SolviVelblem model. PV, custom, wind turbine,
 * generator and storage components become arrays sized to the model's component counts and indexed
 * by number - 1; any slot with a zero size or absent from the output stays null. Converter, grid,
 * utility, hydro, hydrokinetic, thermal load controller, electrolyzer, reformer, hydrogen tank and
 * strategy always get an ArchitectureItem, empty when the output lacks them. ArchitectureItem
 * formats an item either as its name with sizes or as sizes with its abbreviation.
 */
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BelviNia.Model.Results
{
    public class ResultArchitecture
    {
        /// <summary>
        /// arch must be non-null. Each number in an array section must lie between 1 and the
        /// matching model count, or the array or list access throws.
        /// </summary>
        public ResultArchitecture(simulation_resultsoptimization_variables arch, SolviVelblem brinotia)
        {
            // PV
            Pvs = new ArchitectureItem[brinotia.Pvs.Count];
            if (arch.pv != null)
            {
                for (int i = 0; i < arch.pv.Length; i++)
                {
                    // Zero-sized entries are skipped, leaving their slot null. For example, pv
                    // number 2 with Value 0 leaves Pvs[1] null.
                    if (arch.pv[i].Value == 0)
                    {
                        continue;
                    }

                    int archNum = arch.pv[i].number - 1;
                    // pv_dc supplies an optional second size for the same PV, matched by number
                    // rather than by position. When there is no match, Extra stays null and
                    // ToString omits the slash part.
                    simulation_result_optimizationQuantity extra = arch.pv_dc?.FirstOrDefault(v => v.number == arch.pv[i].number);
                    // The array slot and the model entry share archNum, so array positions follow
                    // the model's component order, not the output order.
                    this.Pvs[archNum] = new ArchitectureItem()
                    {
                        Size = new Quantity(arch.pv[i]),
                        Extra = extra != null ? new Quantity(extra) : null,
                        Name = brinotia.Pvs[archNum].Name,
                        Abbreviation = brinotia.Pvs[archNum].Abbreviation,
                        Index = archNum
                    };
                }
            }

            // Custom
            Customs = new ArchitectureItem[brinotia.Customs.Count];
            if (arch.custom_component != null)
            {
                for (int i = 0; i < arch.custom_component.Length; i++)
                {
                    if (arch.custom_component[i].Value == 0)
                    {
                        continue;
                    }

                    int archNum = arch.custom_component[i].number - 1;
                    // Custom components get no Extra value, so ToString prints only their single
                    // size.
                    this.Customs[archNum] = new ArchitectureItem()
                    {
                        Size = new Quantity(arch.custom_component[i]),
                        Name = brinotia.Customs[archNum].Name,
                        Abbreviation = brinotia.Customs[archNum].Abbreviation,
                        Index = archNum
                    };
                }
            }

            // wind turbines
            this.WindTurbines = new ArchitectureItem[brinotia.WindTurbines.Count];
            if (arch.wind_turbine != null)
            {
                for (int i = 0; i < arch.wind_turbine.Length; i++)
                {
                    if (arch.wind_turbine[i].Value == 0)
                    {
                        continue;
                    }

                    int archNum = arch.wind_turbine[i].number - 1;

                    this.WindTurbines[archNum] = new ArchitectureItem()
                    {
                        Size = new Quantity(arch.wind_turbine[i]),
                        Name = brinotia.WindTurbines[archNum].Name,
                        Abbreviation = brinotia.WindTurbines[archNum].Abbreviation,
                        Index = archNum
                    };
                }
            }

            // generators
            this.Generators = new ArchitectureItem[brinotia.Generators.Count];
            if (arch.generator != null)
            {
                for (int i = 0; i < arch.generator.Length; i++)
                {
                    if (arch.generator[i].Value == 0)
                    {
                        continue;
                    }

                    int archNum = arch.generator[i].number - 1;

                    // A generator number outside 1 to brinotia.Generators.Count makes this write,
                    // or the model lookup, throw.
                    this.Generators[archNum] = new ArchitectureItem()
                    {
                        Size = new Quantity(arch.generator[i]),
                        Name = brinotia.Generators[archNum].Name,
                        Abbreviation = brinotia.Generators[archNum].Abbreviation,
                        Index = archNum
                    };
                }
            }

            // batteries
            this.Storage = new ArchitectureItem[brinotia.Storage.Count];
            // The storage output is one value, placed at brinotia.StorageIndex. All other slots
            // stay null unless the flywheel branch fills one.
            if (arch.storage != null)
            {
                Storage[brinotia.StorageIndex] = new ArchitectureItem()
                {
                    Size = new Quantity(arch.storage),
                    Index = brinotia.StorageIndex,
                    Name = brinotia.Storage[brinotia.StorageIndex].Name,
                    Abbreviation = brinotia.Storage[brinotia.StorageIndex].Abbreviation
                };
            }

            if (arch.flywheel != null)
            {
                // The flywheel slot is located by model type rather than by number. The model must
                // contain a storage whose Model is FlywheelEnergyModel; otherwise IndexOf returns
                // -1 and Storage[-1] throws.
                BelviNia.Model.Components.Storage.Storage flywheel = brinotia.Storage.FirstOrDefault(x => x.Model is FlywheelEnergyModel);
                int index = brinotia.Storage.IndexOf(flywheel);
                Storage[index] = new ArchitectureItem()
                {
                    Size = new Quantity(arch.flywheel),
                    Index = index,
                    Abbreviation = flywheel?.Abbreviation,
                    Name = flywheel?.Name
                };
            }

            // inverter
            if (arch.converter != null)
            {
                // Size comes from the output, while the name and abbreviation come from the single
                // model converter.
                this.Converter = new ArchitectureItem()
                {
                    Size = new Quantity(arch.converter),
                    Name = brinotia.Converter.Name,
                    Abbreviation = brinotia.Converter.Abbreviation
                };
            }
            else
            {
                this.Converter = new ArchitectureItem();
            }

            // grid
            if (arch.grid != null)
            {
                // With monthly purchase capacity, the monthly sizes are folded into Name and Size
                // stays null. ToString then returns just that name, and ToAbbrString returns only
                // the abbreviation.
                if (brinotia.Grid.UseMonthlyPurchaseCapacity)
                {
                    var monthlySb = new StringBuilder();
                    monthlySb.Append(brinotia.Grid.Name + " (");
                    foreach (simulation_result_optimizationQuantity q in arch.grid)
                    {
                        if (q.Value > 0)
                        {
                            // Month names come from the current culture and q.month is 1-based.
                            // For a grid named Grid with values Jan 100, Feb 0 and Mar 50 in
                            // English, the result is "Grid (Jan:100 Mar:50 kW)". Months with zero
                            // capacity are omitted.
                            monthlySb.Append(
                                DateTimeFormatInfo.CurrentInfo?.AbbreviatedMonthNames[q.month - 1] + ":" +
                                q.Value + " ");
                        }
                    }
                    monthlySb.Append("kW)");
                    this.Grid = new ArchitectureItem()
                    {
                        Name = monthlySb.ToString(),
                        Abbreviation = brinotia.Grid.Abbreviation
                    };
                }
                else
                {
                    // Without monthly capacity, only the first grid value is used as the size.
                    this.Grid = new ArchitectureItem()
                    {
                        Size = new Quantity(arch.grid[0]),
                        Name = brinotia.Grid.Name,
                        Abbreviation = brinotia.Grid.Abbreviation
                    };
                }
            }
            else
            {
                this.Grid = new ArchitectureItem();
            }

            if (arch.utility != null)
            {
                // The name comes from the first model utility only; hydrokinetic and thermal load
                // controller below likewise use element 0 of their model lists.
                this.Utility = new ArchitectureItem()
                {
                    Size = new Quantity(arch.utility),
                    Name = brinotia.Utilities[0].Name,
                    Abbreviation = brinotia.Utilities[0].Abbreviation
                };
            }
            else
            {
                this.Utility = new ArchitectureItem();
            }

            // hydro
            if (arch.hydro != null)
            {
                this.Hydro = new ArchitectureItem()
                {
                    Size = new Quantity(arch.hydro),
                    Name = brinotia.Hydro.Name,
                    Abbreviation = brinotia.Hydro.Abbreviation
                };
            }
            else
            {
                this.Hydro = new ArchitectureItem();
            }

            // hydrokinetic
            if (arch.tidal_turbine != null)
            {
                this.Hydrokinetic = new ArchitectureItem()
                {
                    Size = new Quantity(arch.tidal_turbine),
                    Name = brinotia.Hydrokinetics[0].Name,
                    Abbreviation = brinotia.Hydrokinetics[0].Abbreviation
                };
            }
            else
            {
                this.Hydrokinetic = new ArchitectureItem();
            }

            // thermal_load_controller
            if (arch.thermal_load_controller != null)
            {
                this.ThermalLoadController = new ArchitectureItem()
                {
                    Size = new Quantity(arch.thermal_load_controller),
                    Name = brinotia.ThermalLoadControllers[0].Name,
                    Abbreviation = brinotia.ThermalLoadControllers[0].Abbreviation
                };
            }
            else
            {
                this.ThermalLoadController = new ArchitectureItem();
            }

            // electrolyzer
            if (arch.electrolyzer != null)
            {
                this.Electrolyzer = new ArchitectureItem()
                {
                    Size = new Quantity(arch.electrolyzer),
                    Name = brinotia.Electrolyzer.Name,
                    Abbreviation = brinotia.Electrolyzer.Abbreviation
                };
            }
            else
            {
                this.Electrolyzer = new ArchitectureItem();
            }

            // reformer
            if (arch.reformer != null)
            {
                this.Reformer = new ArchitectureItem()
                {
                    Size = new Quantity(arch.reformer),
                    Name = brinotia.Reformer.Name,
                    Abbreviation = brinotia.Reformer.Abbreviation
                };
            }
            else
            {
                this.Reformer = new ArchitectureItem();
            }

            // hydrogen_tank
            if (arch.hydrogen_tank != null)
            {
                this.HydrogenTank = new ArchitectureItem()
                {
                    Size = new Quantity(arch.hydrogen_tank),
                    Name = brinotia.HydrogenTank.Name,
                    Abbreviation = brinotia.HydrogenTank.Abbreviation
                };
            }
            else
            {
                this.HydrogenTank = new ArchitectureItem();
            }

            // dispatch
            Controller controller = brinotia.Controllers.FirstOrDefault(c => c.Name == arch.dispatch_strategy);
            // The dispatch strategy is matched by exact name. With no match, Name and Abbreviation
            // are null, and since Size is never set, ToString returns the name alone.
            this.Strategy = new ArchitectureItem()
            {
                Name = controller?.Name,
                Abbreviation = controller?.Abbreviation
            };
        }

        public ArchitectureItem[] Pvs { get; set; }
        public ArchitectureItem[] WindTurbines { get; set; }
        public ArchitectureItem[] Generators { get; set; }
        public ArchitectureItem[] Storage { get; set; }
        public ArchitectureItem[] Customs { get; set; }
        public ArchitectureItem Converter { get; set; }
        public ArchitectureItem Grid { get; set; }
        public ArchitectureItem Utility { get; set; }
        public ArchitectureItem Hydro { get; set; }
        public ArchitectureItem Hydrokinetic { get; set; }
        public ArchitectureItem Boiler { get; set; }
        public ArchitectureItem ThermalLoadController { get; set; }
        public ArchitectureItem Electrolyzer { get; set; }
        public ArchitectureItem Reformer { get; set; }
        public ArchitectureItem HydrogenTank { get; set; }
        public ArchitectureItem Strategy { get; set; }
    }

    /// <summary>
    /// One sized component in an architecture. Index is its slot in the model list and stays 0 for
    /// single components.
    /// </summary>
    public class ArchitectureItem
    {
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public Quantity Size { get; set; }
        public Quantity Extra { get; set; }
        public int Index { get; set; }

        public override string ToString()
        {
            if (this.Size != null)
            {
                // If Size and Extra print as a and b, the result is "Name (a/b)". Without Extra it
                // is "Name (a)".
                return this.Name + " (" + this.Size?.ToString() + (this.Extra == null ? "" : "/" + this.Extra?.ToString() ) + ")";
            }
            else
            {
                return this.Name;
            }
        }

        public string ToAbbrString()
        {
            if (this.Size != null)
            {
                // The size comes first, then the abbreviation: Size text s with abbreviation PV
                // gives "s PV". Without Size only the abbreviation is returned, which is null for
                // empty items.
                return this.Size?.ToString() + " " + this.Abbreviation;
            }
            else
            {
                return this.Abbreviation;
            }
        }
    }
}
