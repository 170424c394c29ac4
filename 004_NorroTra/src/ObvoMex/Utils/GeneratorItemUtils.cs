/*
 * Checks the cost table of fixed-capacity generators. The table is trimmed to one row, then row
 * 0's quantity is forced to 1 for autosize generators or to FixedCapacity otherwise. Each fix asks
 * first only when context.PromptBeforeChanges is set; otherwise msgResult stays Yes and the fix is
 * applied and logged. Generators without a fixed capacity are left untouched.
 */
namespace ObvoMex.Utils
{
    using BelviNia.Model.Components;
    using System.Windows;

    public static class GeneratorItemUtils
    {
        public static void Check(LibraryBuilderContext context)
        {
            var generator = context.CurrentItem.Data as Generator;

            if (generator == null)
                return;

            if (generator.IsFixedCapacity)
            {
                // Trimming keeps the first row: with three rows, RemoveAt(1) runs twice and leaves
                // the original row 0 as the only row.
                if (generator.CostMatrix.Count != 1)
                {
                    var msgResult = MessageBoxResult.Yes;

                    if (context.PromptBeforeChanges)
                    {
                        msgResult = MessageBox.Show($"Cost table of a fixed capacity generator can only have one row but {generator.Name} has more than one. Trim table?", $"Invalid cost matrix", MessageBoxButton.YesNo);
                    }

                    if (msgResult == MessageBoxResult.Yes)
                    {
                        context.Log.AppendLine($"Removing extra rows from cost table: {generator.Name}");
                        while (generator.CostMatrix.Count > 1)
                            generator.CostMatrix.RemoveAt(1);
                    }
                    else
                    {
                        // Declining leaves the extra rows in place; the checks below still look
                        // only at row 0.
                        context.Log.AppendLine($"Fixed capacity generator cost table has too many rows: {generator.Name}");
                    }
                }

                // An empty cost table survives the trim above, so it is reported and skipped before indexing row 0.
                if (generator.CostMatrix.Count == 0)
                {
                    context.Log.AppendLine($"Fixed capacity generator cost table has no rows: {generator.Name}");
                    return;
                }

                if (generator.Autosize)
                {
                    // Compared as decimal, so 1, 1.0 and 1.00 all pass.
                    if (generator.CostMatrix[0].Quantity != 1.0M)
                    {
                        var msgResult = MessageBoxResult.Yes;

                        // 1kW is a special case in the GUI when autosize is drawing power instead of flow for backward compability of old projects
                        if (context.PromptBeforeChanges)
                        {
                            msgResult = MessageBox.Show($"Autosize generator must have quantity 1 kW in the cost matrix: {generator.Name}. Fix?", $"Autosize generator cost matrix mistake", MessageBoxButton.YesNo);
                        }

                        if (msgResult == MessageBoxResult.Yes)
                        {
                            // Only row 0 changes; if the trim was declined, any further rows keep
                            // their quantities.
                            generator.CostMatrix[0].Quantity = 1.0M;
                            context.Log.AppendLine($"Autosize generator cost matrix quantity changed to 1 kW: {generator.Name}.");
                        }
                        else
                        {
                            // Declining leaves the quantity unchanged and only records the
                            // problem.
                            context.Log.AppendLine($"Autosize generator must have quantity 1 kW in the cost matrix: {generator.Name}.");
                        }
                    }
                }
                else if (generator.CostMatrix[0].Quantity != generator.FixedCapacity)
                {
                    var msgResult = MessageBoxResult.Yes;

                    if (context.PromptBeforeChanges)
                    {
                        // This box offers Yes and No; the quantity is changed and logged only on Yes.
                        msgResult = MessageBox.Show($"Fixed capacity generator must have cost table quantity equal to the fixed capacity: {generator.Name}. Change it?", $"Fixed capacity generator cost matrix mistake", MessageBoxButton.YesNo);
                    }

                    if (msgResult == MessageBoxResult.Yes)
                    {
                        context.Log.AppendLine($"Cost table quantity changed to the fixed capacity: {generator.Name}");
                        // The log line is written before the assignment but only on the Yes path,
                        // so a logged change always happened.
                        generator.CostMatrix[0].Quantity = generator.FixedCapacity;
                    }
                }
            }
        }
    }
}
