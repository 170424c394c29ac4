/*
 * Runs the shared checks for any library item whose data is a Component. It normalizes the brand,
 * reports an unknown manufacturer, reports an empty cost table or else missing lifetimes, and
 * flags optimizer settings. Only the brand is ever changed; every other finding is only written to
 * context.Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;
using BelviNia.Model.Resources;

namespace ObvoMex.Utils
{
    public static class ComponentItemUtils
    {
        /// <summary>
        /// Each pair is a brand and manufacturer that may legitimately differ; Item1 is the brand
        /// and Item2 the manufacturer.
        /// </summary>
        private static readonly List<Tuple<string, string>> BrandExceptionList = new List<Tuple<string, string>>() { 
            new Tuple<string, string>("UET", "UniEnergy Technologies")
        };
        public static void Check(LibraryBuilderContext context)
        {
            var component = context.CurrentItem.Data as Component;

            if (component == null)
                return;

            // A brand equal to the manufacturer, or a listed pair, is kept. Otherwise the brand
            // becomes the listed Item1 for that manufacturer, or the manufacturer name itself when
            // none is listed; for example, brand "Acme" with manufacturer "Beta Corp" becomes
            // "Beta Corp".
            if (component.Brand != component.Manufacturer && !BrandExceptionList.Any(p => p.Item1 == component.Brand && p.Item2 == component.Manufacturer))
            { 
                var newbrand = BrandExceptionList.FirstOrDefault(p => p.Item2 == component.Manufacturer)?.Item1 ?? component.Manufacturer;
                context.Log.AppendLine($"Brand {component.Brand} changed to {newbrand} in {component.Name}");
                component.Brand = newbrand;
            }

            if (context.Manufacturers.All(m => component.Manufacturer != m.Data.Name))
                context.Log.AppendLine($@"Manufacturer not found: {component.Manufacturer} in {component.Name} in {component.Name}");

            // Lifetimes are only checked when the cost table has entries, so at most one of these
            // two lines is logged per component.
            if (EmptyCostTable(component))
                context.Log.AppendLine("Empty cost table! In: " + component.Name);
            else if (EmptyLifetime(component))
                context.Log.AppendLine("No lifetime! In: " + component.Name);

            // Custom components are exempt from this report.
            if (component.Optimizer.ShowAdvancedInputs && component.Optimizer.UseOptimizer && !(component is Custom))
                context.Log.AppendLine("Optimizer.ShowAdvancedInputs (and Optimizer.UseOptimizer) is set to true in " + component.Name + ".");
        }

        private static bool EmptyCostTable(Component c)
        {
            // With several optimization variables, All returns true on an empty list, so a
            // component with no variables counts as having an empty cost table.
            if (c is IOptimizationVariables cc)
                return cc.OptimizationVariables.All(x => x.CostTable.Costs.Count == 0);
            else if (c is IOptimizationVariable ccv)
                return ccv.OptimizationVariable.CostTable.Costs.Count == 0;
            else
                return c.CostMatrix.Count == 0;
        }

        private static bool EmptyLifetime(Component c)
        {
            // Storage whose Model is a ModifiedKibamEnergyModel is never reported for missing
            // lifetimes.
            if (c is Storage s && s.Model is ModifiedKibamEnergyModel)
                return false;

            // A variable lacks lifetimes only when both its own Lifetimes and its cost table's
            // Lifetimes are null or empty. A plain component falls back to the cost matrix, which
            // Check only reaches when that matrix is non-empty.
            if (c is IOptimizationVariables cc)
                return cc.OptimizationVariables.All(x => (x.Lifetimes?.Count ?? 0) == 0 && (x.CostTable?.Lifetimes?.Count ?? 0) == 0);
            else if (c is IOptimizationVariable ccv)
                return (ccv.OptimizationVariable.Lifetimes?.Count ?? 0) == 0 && ((ccv.OptimizationVariable.CostTable?.Lifetimes?.Count ?? 0) == 0);
            else
                return c.CostMatrix.Count == 0;
        }
    }
}
