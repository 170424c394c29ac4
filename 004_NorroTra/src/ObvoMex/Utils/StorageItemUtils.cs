/*
 * Logs one line for each storage optimization variable that has both UseOptimizer and
 * Optimizer.ShowAdvancedInputs set, so a storage with two such variables is reported twice.
 * Nothing is changed.
 */
namespace ObvoMex.Utils
{
    using BelviNia.Model.Components.Storage;

    public class StorageItemUtils
    {
        public static void Check(LibraryBuilderContext context)
        {
            Storage storage = context.CurrentItem.Data as Storage;

            if (storage == null)
                return;

            foreach (var ov in storage.OptimizationVariables)
            {
                if (ov.UseOptimizer && ov.Optimizer.ShowAdvancedInputs)
                {
                    context.Log.AppendLine($"ShowAdvancedInputs (and UseOptimizer) is set to true for {context.CurrentItem.Name} in group {context.CurrentItem.Type.Name}.");
                }
            }
        }
    }
}
