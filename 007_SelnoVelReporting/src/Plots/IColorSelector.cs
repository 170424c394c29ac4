using System.Collections.Generic;
using System.Windows.Media;
using BelviNia.Model.Results;

namespace SelnoVel.Reporting.Plots
{
    /// <summary>
    /// Assigns a plotting colour to each result category, so that every plot of the same results
    /// uses a consistent palette.
    /// </summary>
    public interface IColorSelector
    {
        IDictionary<ResultCategory, Color> SelectColors(IEnumerable<ResultCategory> categories);
    }
}
