/*
 * Computes six project economics metrics for one sensitivity case and one optimization case, and
 * exposes them as label and value rows for display. The constructor stores its inputs and calls
 * CalculatedMetrics once, so Rows stays fixed for the object's lifetime. CalculatedMetrics applies
 * the design-case values to a clone of the problem, runs the cash-flow metrics calculation, and
 * maps each metric to a Row with its units and format string.
 */
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace RalbeTro.Controls.Results
{
    public class ProjectEconomicsViewModel : ControlsViewModel
    {
        public ProjectEconomicsViewModel(SolviVelblem problem, SensitivityCase sensitivityCase, OptimizationCase optimizationCase)
        {
            Problem = problem;
            SensitivityCase = sensitivityCase;
            OptimizationCase = optimizationCase;
            // Must run after the three assignments above, because CalculatedMetrics reads all of
            // them.
            Rows = CalculatedMetrics();
        }

        private SolviVelblem Problem { get; }
        private SensitivityCase SensitivityCase { get; }
        private OptimizationCase OptimizationCase { get; }

        public string Name => "Project Economics";

        public List<Row> Rows { get; }

        private List<Row> CalculatedMetrics()
        {
            try
            {
                // Design-case values are set on the object returned by Clone, not on Problem
                // itself.
                var problem = Problem.Clone();
                new VariableHelper(problem, false, false, true).SetValuesFromDesignCases(SensitivityCase.DesignCases);

                var metrics = CashFlowSequence1.CalculateMetrics(problem, LibraryServiceExtensions.ExtensionLibraryPathResolver, SensitivityCase, OptimizationCase);

                return new List<Row>{
                    new Row{
                        Name = "Present worth", Units = CurrencySymbol, Format = "C0", Value = metrics.PresentWorth
                    },
                    new Row{
                        Name = "Annual worth", Units = CurrencySymbol + "/yr", Format = "C0", Value = metrics.AnnualWorth
                    },
                    new Row{
                        Name = "Return on investment", Units = "%", Format = "N1", Value = metrics.ReturnOnInvestment
                    },
                    new Row{
                        Name = "Internal rate of return", Units = "%", Format = "N1", Value = metrics.InternalRateOfReturn
                    },
                    new Row{
                        Name = "Simple payback", Units = "yr", Format = "N2", Value = metrics.SimplePayback
                    },
                    new Row{
                        Name = "Discounted payback", Units = "yr", Format = "N2", Value = metrics.DiscountedPayback
                    },
                };
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{nameof(ProjectEconomicsViewModel)}.{nameof(CalculatedMetrics)} failed: {ex}");

                // Any failure is traced and produces an empty list, so the constructor doesn't
                // throw from this calculation and the view shows no rows.
                return new List<Row>();
            }
        }

        public class Row
        {
            public string Name { get; set; }
            public string Units { get; set; }
            public string Format { get; set; }
            public float? Value { get; set; }

            /// <summary>
            /// For example, Name "Simple payback" with Units "yr" gives "Simple payback (yr)".
            /// </summary>
            public string LabelColumn => Name + " (" + Units + ")";
            /// <summary>
            /// A null Value shows "n/a"; otherwise Format applies, so 3.456 with "N2" becomes
            /// "3.46", and "C0" rounds to whole currency units, both following the current culture.
            /// </summary>
            public string ValueColumn => Value?.ToString(Format) ?? "n/a";
        }

    }
}
