using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BelviNia.Model.Results;

namespace SelnoVel.Reporting.Plots {

    /// <summary>
    /// Uses the colours the user picked for result categories, and the fallback selector's
    /// colours for every category the user has not coloured.
    /// </summary>
    public class UserColorSelector : IColorSelector {
        private readonly IDictionary<ResultCategory, Color> _userColors;
        private readonly IColorSelector _fallback;

        public UserColorSelector(IDictionary<ResultCategory, Color> userColors, IColorSelector fallback) {
            _userColors = userColors ?? new Dictionary<ResultCategory, Color>();
            _fallback = fallback;
        }

        public IDictionary<ResultCategory, Color> SelectColors(IEnumerable<ResultCategory> categories) {
            var list = categories.ToList();
            var colors = _fallback != null
                ? new Dictionary<ResultCategory, Color>(_fallback.SelectColors(list))
                : new Dictionary<ResultCategory, Color>();
            foreach (var category in list) {
                if (_userColors.TryGetValue(category, out var color)) {
                    colors[category] = color;
                }
            }
            return colors;
        }
    }
}
