/*
 * Turns the optimization report held in Brinotia.Results into bindable text for the results
 * window: counts of feasible, simulated and omitted cases, lists of infeasible and omitted
 * reasons, and a block of suggestions. Every property reads the shared Brinotia state again on
 * each access instead of caching it, so values follow whatever results are current when the view
 * asks. Suggestions relies on GetRecommendations, which only runs once a report exists.
 * AllInfeasible separately decides whether the all-infeasible case applies, and it does so only
 * when no sensitivity cases are present.
 */
using BelviNia.Extensions;
using BelviNia.Model;
using BelviNia.Model.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;

namespace RalbeTro.Controls.Results {
    public class OptimizationReportViewModel : ControlsViewModel {
        /// <summary>
        /// Null whenever there are no results, no report, or no optimization section; the members
        /// below check for that before reading any counts.
        /// </summary>
        public OptimizationReport Report => Brinotia.Results?.Report?.Optimization;

        /// <summary>
        /// Get all the infeasible information.
        /// </summary>
        public IEnumerable<string> Infeasible {
            // Runs lazily as an iterator, so the report is read each time the list is enumerated.
            // The first item is the feasible count, for example 1234 becomes "1,234 were
            // feasible." under a culture that groups thousands with commas. One line per
            // infeasible reason follows. Without a report, a single empty string is yielded.
            get {
                if (Report != null) {
                    yield return string.Format("{0:N0} were feasible.", Report.NumberFeasible);
                    var infeasible = Report.GetInfeasible();
                    // GetInfeasible may return null, and then only the count line is produced.
                    if (infeasible != null) {
                        foreach (string i in infeasible) {
                            yield return i;
                        }
                    }
                } else {
                    yield return string.Empty;
                }
            }
        }

        /// <summary>
        /// Get all the omitted information.
        /// </summary>
        public IEnumerable<string> Omitted {
            get {
                if (Report != null) {
                    yield return string.Format("{0:N0} due to infeasibility.", Report.OmittedInfeasible);
                    // Reads the omitted reasons through Brinotia.Results again rather than through
                    // Report; a null list leaves only the count line.
                    var omitted = Brinotia.Results?.Report.Optimization?.GetOmitted();
                    if (omitted != null) {
                        foreach (string o in omitted) {
                            yield return o;
                        }
                    }
                } else {
                    yield return string.Empty;
                }
            }
        }

        /// <summary>
        /// Whether to show the omitted category to the user.
        /// </summary>
        public bool ShowOmitted => NumberOmitted > 0;

        /// <summary>
        /// Whether to show the simulated to the user.
        /// </summary>
        public bool ShowSimulated => NumberSimulated > 0;

        /// <summary>
        /// The number simulated
        /// </summary>
        public int NumberSimulated => (Brinotia.Results != null && Report != null) ? Report.NumberSimulated : 0;

        /// <summary>
        /// The number of omitted cases
        /// </summary>
        public int NumberOmitted => (Brinotia.Results != null && Report != null) ? Report.NumberAttempted - Report.NumberSimulated : 0;

        /// <summary>
        /// Read-only suggestions to help the user
        /// </summary>
        public string Suggestions {
            get {
                // A cancelled run shows no suggestions at all, even if a partial report exists.
                if (Brinotia.Cancelled) {
                    return string.Empty;
                }

                if (Report == null) {
                    // Without a report, the support message is shown only when there are no
                    // results or no sensitivity cases; a sensitivity run without an optimization
                    // report gets an empty string.
                    if (Brinotia.Results == null || Brinotia.Results.SensitivityCases.IsEmpty()) {
                        return "Error producing results. Please contact BRINOTIA support at support@vendor.example";
                    }
                    return string.Empty;
                }

                // Each recommendation becomes one line and a trailing newline is added, so ["A",
                // "B"] gives "A\nB\n" and an empty list gives just "\n".
                return string.Join("\n", GetRecommendations()) + "\n";
            }
        }


        /// <summary>
        /// Build a list of recommendations to the user if no cases were feasible.
        ///
        /// One recommendation for the infeasible reason in the optimization report
        /// will be built.
        /// </summary>
        /// <returns>The list of ordered recommendations</returns>
        private IEnumerable<string> GetRecommendations() {
            var recommendations = new List<String>();

            // Capacity shortage and unmet flywheel load share one recommendation; the branches are
            // tried in order and only the first that matches is added.
            if (Report.InfeasibleMaxCapacityShortage > 0 || Report.InfeasibleUnmetFlywheelLoad > 0) {
                // A missing or empty LoadFancy list counts as no electric load, and this is
                // checked before the grid.
                if (Brinotia.Problem.LoadFancy == null || Brinotia.Problem.LoadFancy.Count == 0) {
                    recommendations.Add(
                        "-To model a system without an electric load, you must set the maximum annual capacity shortage to 100%. You can change this setting in the Constraints menu, found in the Project tab of the menu bar.");
                } else if (Brinotia.Problem.Grid != null) {
                    recommendations.Add("-Consider increasing the grid purchase capacity, adding generation capacity, or increasing the maximum annual capacity shortage.");
                } else if (Brinotia.Problem.Controllers.Any(c => c is ExternalController && ((ExternalController)c).Filename == "GeneratorOrder.dll" && ((ExternalController)c).Parameters.Any(p => p.Name == "Generator Order") && ((ExternalController)c).Parameters.Find(p => p.Name == "Generator Order") is GeneratorSchedule && !((GeneratorSchedule)((ExternalController)c).Parameters.Find(p => p.Name == "Generator Order")).Configurations.Contains("1"))) {
                    // Reached when some ExternalController loaded from "GeneratorOrder.dll" has a
                    // "Generator Order" parameter that is a GeneratorSchedule whose Configurations
                    // do not contain "1".
                    recommendations.Add("-The BRINOTIA Generator Order controller Schedule is empty. You can define a generator order schedule by checking boxes in the Generator Order tab of the Controller menu.");
                } else {
                    // Fallback when there is a load, no grid, and no such controller.
                    recommendations.Add("-Consider adding an autosize generator, adding more generation capacity, or increasing the maximum annual capacity shortage.");
                }
            }
            // From here each infeasibility counter is checked on its own, so several
            // recommendations can be added, always in this fixed order after the capacity one.
            if (Report.InfeasibleMinRenewableFraction > 0) {
                recommendations.Add("-Consider reducing the minimum renewable fraction constraint on the constraints page.");
            }
            if (Report.InfeasibleMinBatteryLife > 0) {
                recommendations.Add("-Consider reducing or removing the minimum battery life constraint in the battery settings.");
            }
            if (Report.InfeasibleMaxUnmetHydrogen > 0) {
                recommendations.Add("-Consider increasing the maximum unmet hydrogen load, adding a reformer, or increasing the capacity of the reformer.");
            }
            if (Report.InfeasibleHydrogenTankLevel > 0) {
                recommendations.Add("-Consider de-selecting the option \"Require year-end tank level to equal or exceed initial tank level\" in the hydrogen tank settings.");
            }
            if (Report.InfeasibleMaxEmissionsCo2 > 0) {
                recommendations.Add("-Consider increasing or removing the limit on carbon dioxide emissions on the emissions page.");
            }
            if (Report.InfeasibleMaxEmissionsCo > 0) {
                recommendations.Add("-Consider increasing or removing the limit on carbon monoxide emissions on the emissions page.");
            }
            if (Report.InfeasibleMaxEmissionsUhc > 0) {
                recommendations.Add("-Consider increasing or removing the limit on unburned hydrocarbons emissions on the emissions page.");
            }
            if (Report.InfeasibleMaxEmissionsPm > 0) {
                recommendations.Add("-Consider increasing or removing the limit on particulate matter emissions on the emissions page.");
            }
            if (Report.InfeasibleMaxEmissionsSo2 > 0) {
                recommendations.Add("-Consider increasing or removing the limit on sulfur dioxide emissions on the emissions page.");
            }
            if (Report.InfeasibleMaxEmissionsNOx > 0) {
                recommendations.Add("-Consider increasing or removing the limit on nitrogen oxide emissions on the emissions page.");
            }
            if (Report.InfeasibleMaxNetGridPurchases > 0) {
                recommendations.Add("-Consider increasing or removing the limit on net grid purchases in the grid settings menu.");
            }
            if (Report.InfeasibleThermalLoadController > 0) {
                recommendations.Add("-Consider increasing the capacity of the thermal load controller, or selecting \"Do not include thermal load controller in the optimization\" in the thermal load controller inputs page.");
            }

            // An empty list means no counter was positive.
            return recommendations;
        }


        /// <summary>
        /// Whether every case being simulated was infeasible
        /// </summary>
        public bool AllInfeasible {
            get {
                // Cancelled runs, missing results and sensitivity runs are never reported as all
                // infeasible.
                if (Brinotia.Cancelled || Brinotia.Results == null || !Brinotia.Results.SensitivityCases.IsEmpty()) {
                    return false;
                }
                // With no optimization report at all, or with zero feasible cases, every case
                // counts as infeasible.
                return Brinotia.Results.Report.Optimization == null || Brinotia.Results.Report.Optimization.NumberFeasible == 0;
            }
        }
    }
}
