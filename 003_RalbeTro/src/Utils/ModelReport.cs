/*
 * Turns model analysis into user-facing tips. Check asks Analyze.Report for the CallToAction codes
 * raised for a Brinotia model and maps each code through TranslateAction to zero or more
 * HelpfulTipItem entries, each with text, a severity level, an optional help keyword and an
 * optional navigation callback. The Brinotia overload of TranslateAction handles the
 * edge-of-search-space code, which needs solved results, and passes every other code to the
 * SolviVelblem overload, whose switch holds the text for each code. All three producing methods
 * are iterators, so no analysis or tip construction runs until the caller enumerates the result,
 * and each new enumeration repeats all of it. Navigation callbacks capture the optional design
 * page and do nothing when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Properties;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Resources;
using BelviNia.Utils;
using static BelviNia.Utils.Analyze;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Utility class to produce a list of model warnings.
    /// </summary>
    public static class ModelReport
    {
        /// <summary>
        /// Process a brinotia model to form a modelreport consisting of list of tips and actions
        /// </summary>
        public static IEnumerable<HelpfulTipItem> Check(Brinotia brinotia, IDesignControl designPage = null)
        {
            // SelectMany flattens the results because one action code can expand to several tips
            // (one per component, battery or controller) or to none. Tips come out in the order
            // Analyze.Report yields actions. The query is deferred, so the model state that is
            // read is the state at enumeration time, not at the time of this call.
            return Analyze.Report(brinotia).SelectMany(action => TranslateAction(action, brinotia, designPage));
        }

        /// <summary>
        /// Handles one action when the whole model, including its results, is available.
        /// EdgeOfSpace is resolved here because it reads brinotia.Results and every other code is
        /// forwarded to the overload that only needs brinotia.Problem. The SolviVelblem overload
        /// has no EdgeOfSpace case, so a caller that goes straight to it with that code gets the
        /// generic default tip instead of these.
        /// </summary>
        public static IEnumerable<HelpfulTipItem> TranslateAction(CallToAction action, Brinotia brinotia, IDesignControl designPage = null)
        {
            if (action == CallToAction.EdgeOfSpace)
            {
                // The Distinct overload keyed on Abbreviation limits the output to one tip per
                // abbreviation, as that overload decides. The tip names the component only by its
                // abbreviation, so two components that share one would otherwise give tips that
                // look the same.
                foreach (Component c in Analyze.EdgeOfSpaceComponents(brinotia).Distinct(x=>x.Abbreviation))
                {
                    // The sensitivity case count is read once per component and only picks the
                    // tooltip wording. It must come from the same results whose winning systems
                    // EdgeOfSpaceComponents inspected.
                    yield return GetEdgeOfSpaceTip(c, brinotia.Results.SensitivityCases.Count);
                }
                // yield break ends the iterator here so EdgeOfSpace is never also sent to the
                // problem-level switch, where it would add a second, generic tip from the default
                // branch.
                yield break;
            }

            // An iterator cannot hand back another sequence directly, so this loop re-yields the
            // problem-level tips one at a time. Laziness is kept: each tip is built only when the
            // caller asks for it.
            foreach (HelpfulTipItem tip in TranslateAction(action, brinotia.Problem, designPage))
            {
                yield return tip;
            }
        }

        /// <summary>
        /// Builds a Warning-level tip for a component whose chosen size sits at one end of its
        /// search space. Example: sensitivityCount 1 selects the single-system wording, while 0, 2
        /// or any other count selects the wording that points to the Sensitivity Cases table. The
        /// tip has neither Keyword nor Action, so it offers no help link or navigation.
        /// </summary>
        public static HelpfulTipItem GetEdgeOfSpaceTip(Component component, int sensitivityCount)
        {
            string tooltip = sensitivityCount == 1 ? "This component is sized at the upper or lower end of its search space in the winning system. Note that components with fewer than three search space values are ignored." :
                "This component is sized at the upper or lower end of its search space in the winning system for one or more sensitivities. See the Architecture section in the Sensitivity Cases table. Note that components with fewer than three search space values are ignored.";

            return new HelpfulTipItem
            {
                Tip = component.Abbreviation + " search space may be insufficient",
                Level = HelpfulTipItem.Status.Warning,
                ToolTip = tooltip
            };
        }

        /// <summary>
        /// Translate a report action to a HelpfulTipItem.
        /// </summary>
        public static IEnumerable<HelpfulTipItem> TranslateAction(CallToAction action, SolviVelblem problem, IDesignControl designPage = null)
        {
            // Each case covers one action code. Most cases yield exactly one tip. Custom,
            // OneMinute, BatteryZero, AddStorageTemperature, NeedPvTemperatureResource,
            // NeedWindTurbineTemperatureResource, ControllerIncompatibility,
            // DeferrableLoadNotSupported and StorageAggressiveness loop over model items and may
            // yield several tips or none. Callbacks pass a fixed string to the design page's
            // ShowOrAddDesignCommand, so changing a string changes what that command receives.
            // Error, Warning and Ok set how severe the tip is.
            switch (action)
            {
                // In peak-shaving mode the tip and tooltip are fixed English strings. Otherwise
                // the tip comes from resources and the tooltip is empty. The flag on
                // StaticBrinotiaBase.ModuleManager is read when the tip is built, which happens
                // during enumeration, not when Check is called.
                case CallToAction.Load:
                    yield return new HelpfulTipItem
                    {
                        Tip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Add a primary load" : Resources.ModelReport_Load,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Go to Electric Load to add a primary load." : "",
                        Keyword = Resources.ModelReport_LoadUrl,
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Electric1"); }
                    };
                    break;
                // Level Ok marks this as a suggestion rather than a blocking problem, unlike the
                // Error-level load tip above. Both the tip and the tooltip switch wording with the
                // peak-shaving flag.
                case CallToAction.Renewable:
                    yield return new HelpfulTipItem
                    {
                        Tip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Add PV" : Resources.ModelReport_Renewable,
                        Level = HelpfulTipItem.Status.Ok,
                        ToolTip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Consider adding PV" : Resources.ModelReport_RenewableTip,
                        Keyword = Resources.ModelReport_RenewableUrl,
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("PV"); }
                    };
                    break;
                // The tip asks for any power source, but the callback asks the design page for
                // "Generator". The keyword is the literal "Components Tab" rather than a resource
                // string.
                case CallToAction.Power:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add a power source",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_AddPowerSourcesToTheMicrogrid_Tooltip,
                        Keyword = "Components Tab",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Generator"); }
                    };
                    break;
                // Only the tip text depends on peak-shaving mode. The tooltip, keyword and "Solar"
                // navigation are the same in both modes.
                case CallToAction.Solar:
                    yield return new HelpfulTipItem
                    {
                        Tip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Add solar resource" : Resources.ModelReport_AddASolarGHIResource,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Go to Resources> Solar and download resources from the internet",
                        Keyword = "Solar GHI Resource",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Solar"); }
                    };
                    break;
                // Tip and tooltip both come from resources. The callback opens
                // "HydrokineticResource", a different target from the "Water" used by the hydro
                // resource case below.
                case CallToAction.Hydrokinetic:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_AddAHydroKineticResource,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_AddAHydroKineticResource_ToolTip,
                        Keyword = "Hydrokinetic Resource",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("HydrokineticResource"); }
                    };
                    break;
                // Checks every resource dependency of every custom component against
                // problem.CustomResources. A tip is raised when no resource has the dependency's
                // name, when its Units differ, or when its Average is exactly zero. Thanks to the
                // || order, Units and Average are only read on a resource that was found. Example:
                // a dependency named "Flow" in "m3/s" and a resource "Flow" in "L/s" give a tip.
                // Each failing dependency gives its own tip, and if all are met the case yields
                // nothing.
                case CallToAction.Custom:
                    foreach (Custom c in problem.Customs)
                    {
                        foreach (ResourceDependency rd in c.ResourceDependencies)
                        {
                            // FirstOrDefault stops at the first resource with a matching name. If
                            // that resource fails the check, a tip is raised even if a later
                            // resource with the same name would pass.
                            var resource = problem.CustomResources.FirstOrDefault(x => x.Name == rd.Name);

                            if (resource == null || (resource.Units != rd.Units) || (resource.Average == 0))
                            {
                                // The tip and tooltip name the resource type, the required units
                                // and the custom component. A component with two unmet
                                // dependencies therefore shows two distinct tips.
                                var tip = new HelpfulTipItem
                                {
                                    Tip = "Add a custom resource " + rd.ResourceType + " for " + c.Name,
                                    Level = HelpfulTipItem.Status.Error,
                                    ToolTip = "A " + rd.ResourceType + " resource in " + rd.Units + " is required for the custom component " + c.Name + " in the microgrid.",
                                    Keyword = "Custom Resource",
                                    Action = () => { designPage?.ShowOrAddDesignCommand.Execute("CustomResource"); }
                                };
                                yield return tip;
                            }
                        }
                    }
                    break;
                // Tip and tooltip come from resources. Navigation targets "Water".
                case CallToAction.Water:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_AddAHydroResource,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_AddAHydroResource_ToolTip,
                        Keyword = "Hydro Resource",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Water"); }

                    };
                    break;
                // In peak-shaving mode the requirement is shown as a PV production resource with
                // fixed English text. Otherwise the tip and tooltip come from the DNI resource
                // strings. The keyword and "SolarDni" navigation do not change between modes.
                case CallToAction.SolarDni:
                    yield return new HelpfulTipItem
                    {
                        Tip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Add PV Production" : Resources.ModelReport_AddASolarDNIResource,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "A PV Production resource is required since an imported production PV is part of the microgrid." : Resources.ModelReport_AddASolarDNIResource_ToolTip,
                        Keyword = "Solar DNI Resource",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("SolarDni"); }
                    };
                    break;
                // Wind resource text comes entirely from resources. Navigation goes to "Wind".
                case CallToAction.Wind:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_AddAWindResource,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_AddAWindResource_ToolTip,
                        Keyword = "Wind Resource",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Wind"); }
                    };
                    break;
                // Warning, not Error: storage is suggested rather than required. Peak-shaving mode
                // swaps in short fixed English strings.
                case CallToAction.Storage:
                    yield return new HelpfulTipItem
                    {
                        Tip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Add storage" : Resources.ModelReport_AddABatteryOrFlywheel,
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = StaticBrinotiaBase.ModuleManager.PeakShaving ? "Consider adding storage" : Resources.ModelReport_AddABatteryOrFlywheel_ToolTip,
                        Keyword = "Storage",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Storage"); }
                    };
                    break;
                // The three converter cases (add, remove, add a zero-size one) share the
                // "Converter" keyword and navigation target and differ only in tip and tooltip
                // text.
                case CallToAction.AddConverter:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add converter",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_AddASystemConverter_ToolTip,
                        Keyword = "Converter",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Converter"); }
                    };
                    break;
                case CallToAction.RemoveConverter:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Remove converter",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_RemoveTheSystemConverter_ToolTip,
                        Keyword = "Converter",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Converter"); }
                    };
                    break;
                case CallToAction.NeedZeroConverter:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add zero-size converter",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_NeedZeroSizeSystemConverter_ToolTip,
                        Keyword = "Converter",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Converter"); }
                    };
                    break;
                // Yields one tip per component returned by Analyze.GetOneMinute. The component's
                // Name is placed between resource prefix and suffix strings in both tip and
                // tooltip. If the helper returns no components, nothing is shown for this code.
                // Every tip navigates to "Optimizer".
                case CallToAction.OneMinute:
                    foreach (Component comp in Analyze.GetOneMinute(problem))
                    {
                        yield return new HelpfulTipItem
                        {
                            Tip = Resources.ModelReport_The1 + comp.Name + Resources.ModelReport_RequiresOneMinuteTimeSteps,
                            Level = HelpfulTipItem.Status.Error,
                            ToolTip = Resources.ModelReport_The2 + comp.Name + Resources.ModelReport_RequiresOneMinuteTimeSteps_ToolTip,
                            Keyword = "System Control",
                            Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Optimizer"); }
                        };
                    }
                    break;
                // Boiler text comes from resources. Navigation goes to "Boiler".
                case CallToAction.AddBoiler:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_AddABoiler,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_AddABoiler_ToolTip,
                        Keyword = "Boiler",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Boiler"); }
                    };
                    break;
                // Storage from GetNonZeroBatteries is skipped when any of its optimization
                // variables has UseOptimizer set. A battery with no optimization variables still
                // gets a tip, because Any on an empty list is false. Example: with two variables,
                // one using the optimizer, no tip is yielded. The tip shows Abbreviation and the
                // tooltip shows Name.
                case CallToAction.BatteryZero:
                    foreach (Storage battery in Analyze.GetNonZeroBatteries(problem))
                    {
                        if (!battery.OptimizationVariables.Any(ov => ov.UseOptimizer))
                        {
                            yield return new HelpfulTipItem
                            {
                                Tip = Resources.ModelReport_Battery + battery.Abbreviation +
                                         Resources.ModelReport_MustAllowForZero,
                                Level = HelpfulTipItem.Status.Error,
                                ToolTip = Resources.ModelReport_Battery_ToolTip + battery.Name + Resources.ModelReport_Battery2,
                                Keyword = "Storage",
                                Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Storage"); }
                            };
                        }
                    }
                    break;
                // One tip per storage returned by GetTemperatureResourceBatteries. The
                // abbreviation is appended straight onto the fixed text, and every tip opens the
                // "Temperature" page.
                case CallToAction.AddStorageTemperature:
                    foreach(Storage battery in Analyze.GetTemperatureResourceBatteries(problem))
                    {
                        yield return new HelpfulTipItem
                        {
                            Tip = "Define Temp for Storage" + battery.Abbreviation,                        
                            Level = HelpfulTipItem.Status.Error,
                            ToolTip = "Go to Design> Resources> Temperature and download your temperature data.",
                            Keyword = "Storage",
                            Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Temperature"); }
                        };
                    }
                    break;
                // The text does not name the PV array, so two arrays returned by
                // GetTemperatureResourcePvs give two identical tips.
                case CallToAction.NeedPvTemperatureResource:
                    foreach (PV pv in Analyze.GetTemperatureResourcePvs(problem))
                    {
                        yield return new HelpfulTipItem
                        {
                            Tip = "Define Temp for PV",
                            Level = HelpfulTipItem.Status.Error,
                            ToolTip = "Go to Design> Resources> Temperature and download your temperature data.",
                            Keyword = "PV",
                            Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Temperature"); }
                        };
                    }
                    break;
                // Turbines are filtered here directly on ConsiderTemperatureEffect rather than
                // through an Analyze helper. Every flagged turbine yields the same unnamed tip, so
                // several flagged turbines give duplicates.
                case CallToAction.NeedWindTurbineTemperatureResource:
                    foreach (WindTurbine turbine in problem.WindTurbines.Where(wt=>wt.ConsiderTemperatureEffect))
                    {
                        yield return new HelpfulTipItem
                        {
                            Tip = "Define Temp for wind turbine",
                            Level = HelpfulTipItem.Status.Error,
                            ToolTip = "Go to Design> Resources> Temperature and download your temperature data.",
                            Keyword = "WindTurbine",
                            Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Temperature"); }
                        };
                    }
                    break;
                // Biofuel limit text comes from resources. Navigation goes to "Generator".
                case CallToAction.OneBiofuel:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Only_one_kind_of_biofuel_allowed,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Only_one_kind_of_biofuel_allowed_tooltip,
                        Keyword = "Generator",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Generator"); }
                    };
                    break;
                // From here through NeedMatlabLink the module-required tips carry neither Keyword
                // nor Action, so they give no help link and no navigation.
                case CallToAction.NeedAdvancedGrid:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Advanced_Grid_module_is_required_for_this_model_,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Advanced_Grid_module_is_required_for_this_model_tooltip
                    };
                    break;
                case CallToAction.NeedAdvancedLoad:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Advanced_Load_module_is_required_for_this_model,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Advanced_Load_module_is_required_for_this_model_tooltip
                    };
                    break;
                case CallToAction.NeedBiomass:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Biomass_module_is_required_for_this_model,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Biomass_module_is_required_for_this_model_tooltip
                    };
                    break;
                case CallToAction.NeedCombinedHeatPower:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Combined_Heat_and_Power_module_is_required_for_this_model,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Combined_Heat_and_Power_module_is_required_for_this_model_tooltip
                    };
                    break;
                case CallToAction.NeedHydro:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Hydro_module_is_required_for_this_model,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Hydro_module_is_required_for_this_model_tooltip
                    };
                    break;
                case CallToAction.NeedAdvancedStorage:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Advanced_storage_module,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Advanced_storage_module_tooltip
                    };
                    break;
                case CallToAction.NeedMatlabLink:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Matlab Link module is required to run this model.",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "A controller using the Matlab Link is included in this model."
                    };
                    break;
                // Has an Action to the "Controller" page but no Keyword.
                case CallToAction.NeedController:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Need at least one Microgrid Controller",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Add a Microgrid Controller by clicking on the component at the top right of the schematic.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Controller"); }
                    };
                    break;
                // Both rate problems, real-time and scheduled, navigate to the "Grid" page and
                // take their text from resources.
                case CallToAction.RealtimeRates:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Must_import_grid_real_time_rates,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Must_import_grid_real_time_rates_tooltip,
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Grid"); }
                    };
                    break;
                case CallToAction.ScheduledRates:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Need_at_least_one_rate_definition,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Need_at_least_one_rate_definition_tooltip,
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Grid"); }
                    };
                    break;
                // Two format arguments go into the tooltip, in order: the simulation time step in
                // minutes and the step implied by the imported outage data. 525600 is 365 × 24 ×
                // 60, and integer division gives minutes per entry. Example: 8760 entries give 60
                // and 35040 give 15, while 10000 entries truncate to 52. A Count of zero would
                // throw DivideByZeroException while the tip is being built, so this case needs
                // non-empty imported failures and a non-null Grid.
                case CallToAction.GridOutageImportedDataTimeStepSize:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Imported_grid_outage_data_time_step_size_must_match_simulation_time_step,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = string.Format(Resources.ModelReport_Imported_grid_outage_data_time_step_size_must_match_simulation_time_step_tooltip, problem.SimulationParameters.SystemControl.TimestepInMinutes, 525600 / problem.Grid.ImportedFailures.Count),
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Grid"); }
                    };
                    break;
                // Navigates to "Thermal1", matching the "Electric1" target used by the electric
                // load case.
                case CallToAction.ThermalLoad:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add a thermal load",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Must_add_a_thermal_load_tooltip,
                        Keyword = "Thermal Load Inputs",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Thermal1"); }
                    };
                    break;
                // Fuel-name problems navigate to the "Fuel" page.
                case CallToAction.DuplicateFuelNames:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Duplicate_fuel_names_in_fuel_resource_are_not_allowed,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Duplicate_fuel_names_in_fuel_resource_are_not_allowed_tooltip,
                        Keyword = "Fuel Resource",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Fuel"); }
                    };
                    break;
                // Biomass resource text comes from resources. Navigation goes to "Biomass".
                case CallToAction.NeedBiomassResource:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Must_have_a_biomass_resource,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Must_have_a_biomass_resource_tooltip,
                        Keyword = "Biomass Resource",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Biomass"); }
                    };
                    break;
                // Keyword only and no Action. The limit on search-space variables is stated only
                // in the resource text.
                case CallToAction.TooManyOptimizerVariables:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Can_only_use_Optimizer_for_up_to_4_search_space_variables_at_a_time,
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = Resources.ModelReport_Can_only_use_Optimizer_for_up_to_4_search_space_variables_at_a_time_tooltip,
                        Keyword = "Optimizer"
                    };
                    break;
                // Warning with keyword only. It does not navigate, and the wording comes from
                // resources.
                case CallToAction.CurrencyDefault:
                    yield return new HelpfulTipItem
                    {
                        Tip = Resources.ModelReport_Check_Currency_is_reset_to_USD,
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = Resources.ModelReport_Check_Currency_is_reset_to_USD_tip,
                        Keyword = "Currency"
                    };
                    break;
                // The multi-year cases have neither Keyword nor Action. Tip and tooltip repeat the
                // same text.
                case CallToAction.MultiYearWithOptimizer:
                    yield return new HelpfulTipItem
                    {
                        Level = HelpfulTipItem.Status.Error,
                        Tip = "Multi-year with optimizer is not supported",
                        ToolTip = "Multi-year with optimizer is not supported"
                    };
                    break;
                case CallToAction.MultiYearWithHydrogen:
                    yield return new HelpfulTipItem
                    {
                        Level = HelpfulTipItem.Status.Error,
                        Tip = "Multi-year with hydrogen is not supported",
                        ToolTip = "Multi-year with hydrogen is not supported"
                    };
                    break;
                // The tooltip gives a step order for removing augmentation: enable multi-year,
                // disable augmentation on each storage, then disable multi-year.
                case CallToAction.AugmentationNeedsMultiYear:
                    yield return new HelpfulTipItem
                    {
                        Level = HelpfulTipItem.Status.Error,
                        Tip = "Augmentation requires multi-year",
                        ToolTip = "Enable multi-year, disable augmentation for each storage component under Advanced, and disable multi-year"
                    };
                    break;
                // Capabilities?.Check gives null when Capabilities is null, and that controller is
                // skipped. Any non-null result yields a tip, even an empty one, which leaves
                // PopupText as an empty string. Warnings are joined with blank lines between them,
                // and the result is enumerated once when the tip is built.
                case CallToAction.ControllerIncompatibility:
                    foreach (Controller controller in problem.Controllers)
                    {
                        var warnings = controller.Capabilities?.Check(problem);
                        if (warnings == null) continue;

                        yield return new HelpfulTipItem
                        {
                            Level = HelpfulTipItem.Status.Warning,
                            Tip = "Controller " + controller.Name + " does not correctly model the system as designed.",
                            ToolTip = "Click on link for details.",
                            PopupText = string.Join("\n\n", warnings)
                        };
                    }
                    break;
                // One Error tip per ExternalController. Other controller types are ignored, so a
                // model with none of them shows nothing for this code.
                case CallToAction.DeferrableLoadNotSupported:
                    foreach (Controller controller in problem.Controllers)
                    {
                        if (controller is ExternalController)
                        {
                            yield return new HelpfulTipItem
                            {
                                Level = HelpfulTipItem.Status.Error,
                                Tip = "Deferrable load",
                                ToolTip = "Controller " + controller.Name +                                          " does not support a deferrable load."
                            };
                        }
                    }
                    break;
                // Only OptimalController instances are checked. A StorageAggressiveness of 0 or
                // below, for example 0 or -1, yields a warning, while 0.2 yields none. Each
                // qualifying controller gets its own tip, which does not name it.
                case CallToAction.StorageAggressiveness:
                    foreach (Controller controller in problem.Controllers)
                    {
                        if (controller is OptimalController con)
                        {
                            if (con.StorageAggressiveness <= 0)
                            {
                                yield return new HelpfulTipItem
                                {
                                    Tip = "Storage aggressiveness",
                                    Level = HelpfulTipItem.Status.Warning,
                                    ToolTip = "A low storage aggressiveness might not exercise the battery.",
                                    Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Controller"); }
                                };
                            }
                        }
                    }
                    break;
                // The five missing-cost cases share the same tooltip and the "Optimizer" keyword.
                // None of them navigates.
                case CallToAction.NeedPvCost:
                    yield return new HelpfulTipItem
                    {
                        Tip = "PV array needs cost",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The BRINOTIA Optimizer requires a cost greater than zero in order to provide meaningful results",
                        Keyword = "Optimizer"
                    };
                    break;
                case CallToAction.NeedWindCost:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Wind turbine needs cost",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The BRINOTIA Optimizer requires a cost greater than zero in order to provide meaningful results",
                        Keyword = "Optimizer"
                    };
                    break;
                case CallToAction.NeedStorageCost:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Storage needs cost",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The BRINOTIA Optimizer requires a cost greater than zero in order to provide meaningful results",
                        Keyword = "Optimizer"
                    };
                    break;
                case CallToAction.NeedConverterCost:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Converter needs cost",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The BRINOTIA Optimizer requires a cost greater than zero in order to provide meaningful results",
                        Keyword = "Optimizer"
                    };
                    break;
                case CallToAction.NeedCustomCost:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Custom component cost",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The BRINOTIA Optimizer requires a cost greater than zero in order to provide meaningful results",
                        Keyword = "Optimizer"
                    };
                    break;
                // Utility text is fixed English. Both the keyword and the navigation target are
                // "Utility".
                case CallToAction.NeedUtility:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add a utility",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Add a Utility.",
                        Keyword = "Utility",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Utility"); }
                    };
                    break;
                // Level Ok with a popup title and text and no Action: an advisory the user can
                // read but that does not block a run.
                case CallToAction.HourlyData:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Use measured load data",
                        Level = HelpfulTipItem.Status.Ok,
                        ToolTip = "Replacing your current electric load profile with imported 15 minute interval data may improve accuracy.",
                        PopupTitle = "Use measured load data",
                        PopupText = "The accuracy of your results depends on the inputs you provide. Results are most accurate when you import measured load data with time intervals that the match the time interval of your utility's demand charges.\n\nYou can calculate with your model, but the accuracy of the results would improve if you replace your currently-modeled electrical load data with actual meter data from your site."
                    };
                    break;
                // The tooltip points the user to the project settings, but the callback opens the
                // "Optimizer" page.
                case CallToAction.TimestepMatch:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Match time step size",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Change your simulation time step in Design> Project> Settings to match your load time step.",
                        Keyword = "Timestep",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Optimizer"); }
                    };
                    break;
                // A currency mismatch is an Error and navigates to "Economics". A timezone
                // mismatch in the next case is only a Warning and navigates to "Setup".
                case CallToAction.CurrencyMatch:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Tariff currency mismatch",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Tariff currency must match model currency.",
                        Keyword = "Tariff",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Economics"); }
                    };
                    break;
                case CallToAction.TimezoneMatch:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Timezone mismatch",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Tariff timezone should match model timezone, update map location to match tariff.",
                        Keyword = "Tariff",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Setup"); }
                    };
                    break;
                // Level Ok: incentives are suggested, not required.
                case CallToAction.Incentive:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Incentives",
                        Level = HelpfulTipItem.Status.Ok,
                        ToolTip = "Consider adding incentives to your model.",
                        Keyword = "Incentives",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Incentive"); }
                    };
                    break;
                // The problem is on the boiler, but the callback opens "Fuel", since the Limit
                // Consumption setting belongs to the fuel resource.
                case CallToAction.BoilerFuelLimit:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Boiler fuel limit",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The boiler's fuel resource cannot have 'Limit Consumption' selected.",
                        Keyword = "Boiler",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Fuel"); }
                    };
                    break;
                // Error tip that navigates to "Resilience", where the outage duration is set.
                case CallToAction.ResilienceGeneratorRestricted:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Generator restricted",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The setting 'Generator may operate: Only during an outage' is not allowed unless you set a non-zero outage duration",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Resilience"); }
                    };
                    break;
                // Warning only. The random seed sensitivity runs, but the tooltip says it only
                // matters with random outages or demand response events.
                case CallToAction.UselessRandomSeedSensitivity:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Random Seed Sensitivity",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "The sensitivity analysis on random seed value will only affect results in systems that have random grid outages or random demand response events",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Optimizer"); }
                    };
                    break;
                // Warning: the interconnection limit takes precedence over grid sale limits, per
                // the tooltip. Navigation goes to "Utility".
                case CallToAction.GridSaleInterconnectionLimit:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Grid Sale Limit",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Interconnection Limit will override Grid Sale Limit(s)",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Utility"); }
                    };
                    break;
                // Demand response errors block simulation, per the tooltip. Navigation goes to
                // "DemandResponseProgram".
                case CallToAction.DemandResponseError:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Events error",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Demand Response events have errors and can't be simulated",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("DemandResponseProgram"); }
                    };
                    break;
                // Warning with both the "Deferrable Ev Charger" keyword and the "EvCharger"
                // navigation target.
                case CallToAction.DeferrableChargerEnergyTruncated:
                    yield return new HelpfulTipItem
                    {
                        Tip = "EV charger energy",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Some charging sessions could be too short and the supplied energy will be reduced",
                        Keyword = "Deferrable Ev Charger",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("EvCharger"); }
                    };
                    break;
                // The keyword is "Ev Charger" when EvChargers holds any non-null entry. An empty
                // list, or one holding only nulls, gives "Electric load". There is no Action.
                case CallToAction.ZeroLoad:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Zero load",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "None of the loads in the model consume any energy",
                        Keyword = problem.EvChargers.Any(ev => ev != null) ? "Ev Charger" : "Electric load"
                    };
                    break;
                // From here through FrontNeedPowerSource the tips carry text only, with no Keyword
                // or Action.
                case CallToAction.NeedRevenueStream:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add a revenue stream",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Add a Contract or Market."
                    };
                    break;
                case CallToAction.FrontNeedComponent:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add a component",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Add storage or a non-market source of power."
                    };
                    break;
                case CallToAction.FrontNeedStorage:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add storage",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Capacity markets require storage."
                    };
                    break;
                case CallToAction.FrontNeedPowerSource:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Add a market or non-market source of power.",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Capacity markets require a source of power to charge the battery."
                    };
                    break;
                // The energy market cases navigate to "EnergyMarket". Duplicates are an Error,
                // while allocation cases that do not sum to 100% are only a Warning because those
                // cases are skipped.
                case CallToAction.DuplicateEnergyMarkets:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Duplicate energy markets",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "There can only be one of each type of energy market.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("EnergyMarket"); }
                    };
                    break;
                case CallToAction.FrontEnergyMarketAllocation:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Energy Market allocation",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Cases of the Energy Market PV or wind allocation sensitivity variable(s) that do not sum to 100% will not be simulated.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("EnergyMarket"); }
                    };
                    break;
                // Allocations summing to more than 100% are an Error here, unlike the energy
                // market allocation Warning above.
                case CallToAction.CapacityMarketAllocationSumTo100:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Capacity market allocation",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "The storage allocations for your capacity markets must sum to 100% or less",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("CapacityMarket"); }
                    };
                    break;
                // Warning, not Error: generators are allowed but flagged. Navigation goes to
                // "Generator".
                case CallToAction.FrontGeneratorNotSupported:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Generators not yet supported",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Generators probably aren't going to work.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("Generator"); }
                    };
                    break;
                // The TOD allocation, missing-obligations and Time of Delivery cases all navigate
                // to "ContractedRevenueStream". Only Time of Delivery errors are Error level.
                case CallToAction.FrontTodAllocation:
                    yield return new HelpfulTipItem
                    {
                        Tip = "TOD allocation",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Cases of the TOD allocation sensitivity variable(s) that sum to more than 100% will not be simulated.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("ContractedRevenueStream"); }
                    };
                    break;
                case CallToAction.TodNoObligations:
                    yield return new HelpfulTipItem
                    {
                        Tip = "TOD missing obligations",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "TOD with obligations does not have any obligations.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("ContractedRevenueStream"); }
                    };
                    break;
                case CallToAction.TimeOfDeliveryErrors:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Time of Delivery errors",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "Time of Delivery has errors. Hover your mouse over the schematic icon to read them.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("ContractedRevenueStream"); }
                    };
                    break;
                // Both resource adequacy cases are Warnings that navigate to "CapacityMarket".
                case CallToAction.ResourceAdequacyErrors:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Resource Adequacy errors",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Resource adequacy has errors. Hover your mouse over the schematic icon to read them.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("CapacityMarket"); }
                    };
                    break;
                case CallToAction.ResourceAdequacyEventWarning:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Resource Adequacy Event warning",
                        Level = HelpfulTipItem.Status.Warning,
                        ToolTip = "Some Resource Adequacy specified event dates fall outside the schedule due to year shifts and will be ignored.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("CapacityMarket"); }
                    };
                    break;
                // Error that navigates to "EnergyMarket". The tooltip requires one multi-year time
                // series for each project year.
                case CallToAction.MultiYearTimeSeriesError:
                    yield return new HelpfulTipItem
                    {
                        Tip = "Multiyear Time Series Error",
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "There must be one multiyear time series assigned to each project year.",
                        Action = () => { designPage?.ShowOrAddDesignCommand.Execute("EnergyMarket"); }
                    };
                    break;
                // Any code without its own case, EdgeOfSpace included when sent here directly,
                // still shows up as an Error tip whose text is the enum member name from ToString.
                default:
                    yield return new HelpfulTipItem
                    {
                        Tip = action.ToString(),
                        Level = HelpfulTipItem.Status.Error,
                        ToolTip = "This is not helpful!"
                    };
                    break;
            }
        }
    }
}
