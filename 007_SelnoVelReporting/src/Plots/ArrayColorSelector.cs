/*
 * Gives each result category a plot color by sorting the categories and handing out palette
 * entries in that order, so a given set of categories always gets the same colors. The palette is
 * either the built-in list of 20 colors or a list passed in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BelviNia.Model.Results;

namespace SelnoVel.Reporting.Plots
{
    public class ArrayColorSelector : IColorSelector
    {
        private readonly IReadOnlyList<Color> _colors;

        public ArrayColorSelector()
        {
            _colors = DefaultColors;
        }

        /// <summary>
        /// The given list is kept as the palette and must hold at least as many colors as the
        /// categories passed to SelectColors, or the index runs out of range.
        /// </summary>
        public ArrayColorSelector(IReadOnlyList<Color> colors)
        {
            _colors = colors;
        }

        public IDictionary<ResultCategory, Color> SelectColors(IEnumerable<ResultCategory> categories)
        {
            var colorDic = new Dictionary<ResultCategory, Color>();
            var i = 0;
            // Sorting makes the result independent of input order: the smallest category takes the
            // first color. A duplicated category still advances i, so it keeps the later color and
            // uses up an extra entry.
            foreach (var category in categories.OrderBy(x => x))
            {               
                colorDic[category] = _colors[i];
                i++;
            }

            return colorDic;
        }
        private static readonly IReadOnlyList<Color> DefaultColors = new[]
        {
            Color.FromRgb(100, 100, 231),
            Color.FromRgb(153, 0, 0),
            Color.FromRgb(1, 134, 184),
            Color.FromRgb(255, 255, 200),
            Color.FromRgb(227, 26, 28),
            Color.FromRgb(0, 51, 102),
            Color.FromRgb(255, 0, 0),
            Color.FromRgb(31, 120, 180),
            Color.FromRgb(106, 61, 154),
            Color.FromRgb(255, 255, 100),
            Color.FromRgb(62, 143, 92),
            Color.FromRgb(153, 102, 153),
            Color.FromRgb(204, 51, 0),
            Color.FromRgb(51, 102, 153),
            Color.FromRgb(225, 173, 116),
            Color.FromRgb(120, 102, 51),
            Color.FromRgb(170, 201, 228),
            Color.FromRgb(204, 153, 0),
            Color.FromRgb(255, 204, 0),
            Color.FromRgb(0, 153, 51)
        };
    }
}
