using BelviNia.Model.Results;
using System.Collections.Generic;
using System.Windows.Media;

namespace SelnoVel.Reporting.Plots
{
    /// <summary>
    /// Maps result categories to chart colours so every plot of the same results uses a consistent
    /// palette.
    /// </summary>
    public interface IColorSelector
    {
        IDictionary<ResultCategory, Color> SelectColors(IEnumerable<ResultCategory> categories);
    }
}
