/*
 * Collects name, value and description triples for a waterfall chart and exposes them as parallel
 * lists in insertion order, so index i refers to the same item in every list.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Controls.Reporting.Utils
{
    public class CostData
    {
        public string XCategory { get; set; }
        public string LegendCategory { get; set; }
        public decimal Value { get; set; }
    }

    public class WaterfallChartInputs
    {
        private readonly List<(string, decimal, string)> _items =
            new List<(string, decimal, string)>();

        /// <summary>
        ///     Add an item to the bar chart.
        /// </summary>
        /// <param name="name">Name of the category.</param>
        /// <param name="value">Value to plot.</param>
        public void AddItem(string name, decimal value, string description)
        {
            _items.Add((name, value, description));
        }

        /// <summary>
        /// Each property builds a new list on every read, so changing that list does not affect the
        /// stored items.
        /// </summary>
        public List<string> Categories => _items.Select(i => i.Item1).ToList();
        /// <summary>
        /// Each decimal value is converted to double for plotting.
        /// </summary>
        public List<(string, double)> Values => _items.Select(i => (i.Item1, (double)i.Item2)).ToList();
        public List<string> Descriptions => _items.Select(i => i.Item3).ToList();
    }
}
