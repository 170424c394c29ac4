/*
 * Builds the augmentation results view data: it calculates the storage result for the problem and,
 * when that succeeds, lists the result's items with each year shifted by the system-control year.
 */
using BelviNia.Model;
using BelviNia.Model.Results;
using System.Collections.Generic;

namespace RalbeTro.Controls.Results
{
    public class AugmentationResultsViewModel : ControlsViewModel
    {
        public string Name { get; }

        public StorageResult Result { get; }

        public List<StorageResult.Item> Items { get; }

        public AugmentationResultsViewModel(SolviVelblem problem, Brinotia.DetailedResults results, ResultSummary summary)
        {
            //inflation adjusting not affecting augmentation, skipping here
            Result = StorageResultUtils.CalculateStorageResult(problem, results, summary);
            Name = "Augmentation";

            var augmentationYear = problem.SimulationParameters.SystemControl.Year;

            Items = new List<StorageResult.Item>();

            // Any other status leaves Items empty, while Result still holds the returned result.
            if (Result.Status == StorageResult.StatusEnum.Success)
            {
                foreach (var result in Result.Items)
                {
                    // Item must be a reference type for this assignment on a foreach variable to
                    // compile, so the shift also changes the item objects held by Result.Items;
                    // for example, year 3 with an augmentation year of 10 becomes 13.
                    result.Year = result.Year + augmentationYear;
                    Items.Add(result);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
