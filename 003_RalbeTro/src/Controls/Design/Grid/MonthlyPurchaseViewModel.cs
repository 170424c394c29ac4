/*
 * Presents the grid's twelve monthly purchase capacity variables alongside the current culture's
 * month names. On construction, it fills any month that is empty or whose maximum is zero with the
 * largest overall purchase capacity value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BelviNia.Model;
using System;
using System.Windows;
using BelviNia.Model.Grids;
using System.Linq;
using System.Globalization;

namespace RalbeTro.Controls.Design.Grid
{
    public class MonthlyPurchaseViewModel : DesignViewModel
    {
        private readonly BelviNia.Model.Grids.Grid _grid;

        public MonthlyPurchaseViewModel()
        {

        }

        public MonthlyPurchaseViewModel(BelviNia.Model.Grids.Grid grid)
        {
            _grid = grid;
            InitializeMonthlyVariables();
        }

        public BelviNia.Model.Grids.Grid Grid
        {
            get { return _grid; }
        }

        private void InitializeMonthlyVariables()
        {
            // PurchaseCapacityOptimization must not be empty, since Max on an empty decimal
            // sequence throws. With overall values [50, 120], a month holding [] or [0] becomes
            // [120], while [0, 80] is left alone because its maximum is 80.
            var max = _grid.PurchaseCapacityOptimization.Max();
            var monthly = MonthlyPurchaseCapacities.Where(v => v.Count == 0 || v.Max() == decimal.Zero).Cast<Collection<decimal>>();

            foreach (var v in monthly)
            {
                v.Clear();
                v.Add(max);
            }
        }

        /// <summary>
        /// A new list is built on every read, but its items are the grid's own month variables in
        /// January-to-December order, so edits to them reach the grid.
        /// </summary>
        public List<Variable<Decimal>> MonthlyPurchaseCapacities
        {
            get { return GetMonthlyVariables(_grid); }
        }

        public String[] MonthNames { get { return DateTimeFormatInfo.CurrentInfo.MonthNames; } }

        private List<Variable<Decimal>> GetMonthlyVariables(BelviNia.Model.Grids.Grid grid)
        {
            return new List<Variable<decimal>>
            {
                grid.JanuaryCapacityOptimization,
                grid.FebruaryCapacityOptimization,
                grid.MarchCapacityOptimization,
                grid.AprilCapacityOptimization,
                grid.MayCapacityOptimization,
                grid.JuneCapacityOptimization,
                grid.JulyCapacityOptimization,
                grid.AugustCapacityOptimization,
                grid.SeptemberCapacityOptimization,
                grid.OctoberCapacityOptimization,
                grid.NovemberCapacityOptimization,
                grid.DecemberCapacityOptimization
            };
        }
    }
}
