/*
 * Holds one point of a plot plane: x and y value lists, a value, its sensitivity case, and an
 * optimization case per result category.
 */
using System.Collections.Generic;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace SelnoVel.Reporting.Plots {
    public class PlaneEntry {
        public List<decimal> XValue { get; set; }
        public List<decimal> YValue { get; set; }

        public Dictionary<ResultCategory, OptimizationCase> OptimizationCases { get; set; }

        public SensitivityCase SensitivityCase { get; set; }

        public decimal Value { get; set; }
    }
}
