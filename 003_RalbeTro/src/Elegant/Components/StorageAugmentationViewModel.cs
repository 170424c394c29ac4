/*
 * Keeps a per-year augmentation cost table in sync with a Storage component's base
 * AugmentationCost and its AugmentationCostMultiYear multipliers. When a table row is edited, the
 * multipliers are rewritten as each year's cost divided by the first year's cost. When the
 * multipliers change, the table is redrawn as base cost times multiplier. A shared _updating flag
 * keeps these two directions from setting each other off in a loop. When the project lifetime
 * collection changes, the table is rebuilt to the new year count, keeping the costs of years that
 * exist in both.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using BelviNia.Model.Components.Storage;
using RalbeTro.Controls;
using RalbeTro.Properties;
using JalleTro;
using BelviNia.Model;
using BelviNia.Model.Components;

namespace RalbeTro.Elegant.Components
{
    public class StorageAugmentationViewModel : ControlsViewModel
    {
        /// <summary>
        /// Any row edit rewrites the multi-year values for the full project length.
        /// </summary>
        private void OnAugmentationCostTableChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            this.UpdateAugmentationCostMultiYear(this.ProjectYears);
        }

        /// <summary>
        /// Falls back to 25 years when no Brinotia instance is available.
        /// </summary>
        private int ProjectYears => Brinotia?.Problem.SimulationParameters.Economics.CompleteYears ?? 25;

        /// <summary>
        /// The table is filled from the storage before any handlers are attached, so the initial
        /// fill does not write back into the storage.
        /// </summary>
        [UsedImplicitly]
        public StorageAugmentationViewModel(Storage component)
        {
            this.Storage = component;
            // Builds one row per project year, with Year starting at 0.
            this.AugmentationCostTable = Enumerable.Range(0, ProjectYears)
                .Select(i => new RowViewModel { Year = i }).ToList();
            this.UpdateAugmentationCostTable();
            this.AugmentationCostTable.ForEach(row => row.PropertyChanged += this.OnAugmentationCostTableChanged);
            this.Storage.AugmentationCostMultiYear.PropertyChanged +=
                this.OnAugmentationCostMultiYearChanged;
            this.Storage.AugmentationCostMultiYear.Values.CollectionChanged +=
                this.OnAugmentationCostMultiYearValuesChanged;
            // Without a Brinotia instance the lifetime is never watched, and the table keeps the
            // fallback length.
            if (Brinotia != null)
            {
                Brinotia.Problem.SimulationParameters.Economics.ProjectLifetimeSensitivity.CollectionChanged +=
                    this.OnProjectLifetimeChanged;
            }
        }

        public class RowViewModel : ViewModelBase
        {
            private int _year;

            public int Year
            {
                get => this._year;
                set => this.Set(ref _year, value);
            }

            /// <summary>
            /// Shows the zero-based Year as a one-based label, so Year 0 displays as 1.
            /// </summary>
            public string YearLabel => (this.Year + 1).ToString("N0");

            private decimal _cost;

            public decimal Cost
            {
                get => this._cost;
                set => this.Set(ref _cost, value);
            }
        }

        /// <summary>
        /// The whole list is replaced when the lifetime changes, which is why that path raises a
        /// property change for it.
        /// </summary>
        public IReadOnlyList<RowViewModel> AugmentationCostTable { get; private set; }

        /// <summary>
        /// Set while either sync direction runs; the other direction returns early while it is
        /// true.
        /// </summary>
        private bool _updating = false;

        public void UpdateAugmentationCostMultiYear(int years)
        {
            if (this._updating)
                return;
            _updating = true;
            // Clearing first means the values are rebuilt from scratch rather than merged with
            // earlier entries.
            this.Storage.AugmentationCostMultiYear.Value = null;
            this.Storage.AugmentationCostMultiYear.Values.Clear();
            // The first year's cost becomes the base cost, and a negative value is clamped to
            // zero.
            this.Storage.AugmentationCost = this.AugmentationCostTable[0].Cost;
            if (this.Storage.AugmentationCost < 0.0m) this.Storage.AugmentationCost = 0m;
            foreach (var i in Enumerable.Range(0, years))
            {
                // Each multiplier is that year's cost over the base: costs of 100, 120 and 150
                // give 1.0, 1.2 and 1.5, and a zero base gives 1.0 for every year.
                this.Storage.AugmentationCostMultiYear.Values.Add(new MultiYearVariableValue
                {
                    Year = i,
                    Multiplier = Storage.AugmentationCost == 0m ? 1.0m : this.AugmentationCostTable[i].Cost / Storage.AugmentationCost ?? 1.0m
                });
            }

            this._updating = false;
        }


        /// <summary>
        /// Changes to the multi-year object's properties and to its value collection both redraw
        /// the table.
        /// </summary>
        private void OnAugmentationCostMultiYearChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            this.UpdateAugmentationCostTable();
        }

        private void OnAugmentationCostMultiYearValuesChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            this.UpdateAugmentationCostTable();
        }

        private void UpdateAugmentationCostTable()
        {
            if (this._updating) return;
            this._updating = true;

            // A missing or negative base cost is reset to zero before use.
            if (!this.Storage.AugmentationCost.HasValue || this.Storage.AugmentationCost < 0) this.Storage.AugmentationCost = 0;
            foreach (var (row, i) in this.AugmentationCostTable.Select((value, i) => (value, i)))
            {
                // Each row's cost is the base times that year's multiplier, so a base of 100 with
                // a multiplier of 1.5 gives 150.
                row.Cost = Storage.AugmentationCost.GetValueOrDefault() *
                    this.Storage.AugmentationCostMultiYear.GetMultiplierForYear(i);
            }

            this._updating = false;
        }

        /// <summary>
        /// Rebuilds the table to the new lifetime without touching the storage's multipliers.
        /// </summary>
        private void OnProjectLifetimeChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var updated = Enumerable.Range(0, ProjectYears)
                .Select(i => new RowViewModel { Year = i })
                .ToList();

            // Copies costs only for years present in both tables; added years start at a cost of
            // zero.
            for (var i = 0; i < updated.Count && i < this.AugmentationCostTable.Count; i++)
                updated[i].Cost = this.AugmentationCostTable[i].Cost;

            this.AugmentationCostTable = updated;

            // The new rows need their own handlers so that later edits still reach the storage.
            AugmentationCostTable.ForEach(row => row.PropertyChanged += this.OnAugmentationCostTableChanged);
            this.RaisePropertyChanged(nameof(this.AugmentationCostTable));
        }

        public Storage Storage { get; }

        /// <summary>
        /// Puts the current currency symbol in place of the dollar sign, so a symbol of € gives
        /// €/kWh.
        /// </summary>
        public string AugmentationCostHeader => "$/kWh".Replace("$", this.CurrencySymbol);
    }
}
