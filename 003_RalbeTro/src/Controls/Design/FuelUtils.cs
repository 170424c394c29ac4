using System;
using System.Diagnostics;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Resources;
using ObvoMex.Model;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Sets up the fuel of a fuel-burning component (generator, boiler, reformer) that is about to
    /// join a model: the model's fuels are shared by name, so the component burns the model's fuel
    /// of its fuel's name, added to the model when it has none of that name.
    /// </summary>
    public static class FuelUtils
    {
        /// <summary>
        /// The component's own fuel is used when it carries one; else the fuel its ResourceName
        /// names, from the model or else from the library; else the model's first fuel, or the
        /// library's default fuel. A component for which no fuel is found is left as it is.
        /// </summary>
        public static void InitFuel(SolviVelblem problem, IFuelComponent component)
        {
            if (problem == null || component == null)
            {
                return;
            }

            var fuel = component.FuelResource;
            if (fuel == null && !string.IsNullOrWhiteSpace(component.ResourceName))
            {
                fuel = problem.FuelResources.FirstOrDefault(x => x.Name == component.ResourceName)
                       ?? FromLibrary(() => LibraryService.Instance.CreateByName<Fuel>(component.ResourceName));
            }
            if (fuel == null)
            {
                fuel = problem.FuelResources.FirstOrDefault()
                       ?? FromLibrary(() => LibraryService.Instance.CreateOrDefault(LibraryService.Instance.GetDefault<Fuel>()));
            }
            if (fuel == null)
            {
                return;
            }

            // Add keeps one fuel per name and points the component at the model's instance.
            problem.Add(component, fuel);
        }

        private static Fuel FromLibrary(Func<Fuel> create)
        {
            try
            {
                return create();
            }
            catch (Exception e)
            {
                Trace.TraceWarning("FuelUtils: no library fuel: " + e.Message);
                return null;
            }
        }
    }
}
