using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One grid rate's results: twelve monthly rows, January first, and the annual row.
    /// </summary>
    public class Rate
    {
        public Rate(simulation_resultsGridRate rate, string name)
        {
            Name = name;
            Monthly = new List<GridUse>();
            var months = rate?.month ?? new simulation_resultsGridUse[0];
            for (var i = 0; i < months.Length; i++)
            {
                // Months without a label of their own are named from the current culture,
                // "January" first.
                var label = string.IsNullOrEmpty(months[i]?.name) && i < 12
                    ? CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(i + 1)
                    : months[i]?.name;
                Monthly.Add(new GridUse(months[i], label));
            }

            Annual = new GridUse(rate?.annual, "Annual");
        }

        public string Name { get; set; }

        public List<GridUse> Monthly { get; set; }

        public GridUse Annual { get; set; }

        public override string ToString() => Name;
    }
}
