/*
 * Assigns each result category a plot color. SelectColors first gives every category a base color
 * from a fixed decision tree over its grid, generator, PV, wind turbine and storage fields.
 * AdjustColors then finds categories that ended up with the same color and replaces each such
 * group with a progression of related colors, so colliding categories get separate shades. Both
 * helpers are static and share only the dictionary passed between them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BelviNia.Model.Results;

namespace SelnoVel.Reporting.Plots {

    public class Homer2ColorSelector : IColorSelector {

        /// <summary>
        /// An empty sequence yields an empty dictionary, and a category listed twice keeps one
        /// entry because the indexer overwrites rather than throws.
        /// </summary>
        public IDictionary<ResultCategory, Color> SelectColors(IEnumerable<ResultCategory> categories) {
            var colors = new Dictionary<ResultCategory, Color>();
            foreach (var category in categories) {
                colors[category] = GetColorForCategory(category);
            }

            // This must run after every base color is set, because grouping needs the full set of
            // colors to see which categories collide.
            AdjustColors(colors);

            return colors;
        }

        /// <summary>
        /// The color depends only on which fields are present, plus the generator count when there
        /// is no grid, so different categories with the same field pattern get the same color here.
        /// </summary>
        private static Color GetColorForCategory(ResultCategory category) {
            Color baseColor;

            if (category.HasAny(ResultCategory.Field.Grid))
                if (category.HasAny(ResultCategory.Field.Generator)) {
                    if (category.HasAny(ResultCategory.Field.Pv)) {
                        if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                            baseColor = Color.FromRgb(131, 182, 173);
                        } else baseColor = Color.FromRgb(000, 137, 127);
                    } else if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                        baseColor = Color.FromRgb(236, 164, 154);
                    } else baseColor = Color.FromRgb(168, 127, 077);
                } else if (category.HasAny(ResultCategory.Field.Pv)) {
                    if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                        baseColor = Color.FromRgb(157, 164, 38);
                    } else baseColor = Color.FromRgb(137, 173, 165);
                } else if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                    baseColor = Color.FromRgb(228, 186, 45);
                } else baseColor = Color.FromRgb(18, 161, 179);
            else {
                // Only the no-grid branch splits generators into more than two, exactly two, and
                // otherwise; the grid branch ignores the generator count.
                if (category.HasAny(ResultCategory.Field.Generator)) {
                    if (category.Count(ResultCategory.Field.Generator) > 2) {
                        if (category.HasAny(ResultCategory.Field.Pv)) {
                            if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                                baseColor = Color.FromRgb(000, 130, 153);
                            } else baseColor = Color.FromRgb(182, 126, 059);
                        } else if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                            baseColor = Color.FromRgb(223, 161, 183);
                        } else baseColor = Color.FromRgb(144, 062, 071);
                    } else if (category.Count(ResultCategory.Field.Generator) == 2) {
                        if (category.HasAny(ResultCategory.Field.Pv)) {
                            if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                                baseColor = Color.FromRgb(071, 139, 149);
                            } else baseColor = Color.FromRgb(226, 181, 091);
                        } else if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                            baseColor = Color.FromRgb(235, 133, 090);
                        } else baseColor = Color.FromRgb(064, 069, 103);
                    } else {
                        if (category.HasAny(ResultCategory.Field.Pv)) {
                            if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                                baseColor = Color.FromRgb(056, 147, 065);
                            } else baseColor = Color.FromRgb(000, 119, 157);
                        } else if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                            baseColor = Color.FromRgb(198, 067, 056);
                        } else baseColor = Color.FromRgb(000, 000, 000);
                    }
                } else if (category.HasAny(ResultCategory.Field.Pv)) {
                    if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                        baseColor = Color.FromRgb(111, 155, 197);
                    } else baseColor = Color.FromRgb(128, 204, 051);
                } else if (category.HasAny(ResultCategory.Field.WindTurbine)) {
                    baseColor = Color.FromRgb(250, 193, 039);
                } else baseColor = Color.FromRgb(245, 235, 225);
            }

            // Storage is not part of the tree. Only the saturation changes, scaled by 0.75 (for
            // example 0.8 becomes 0.6), so a storage variant is a muted form of the same system
            // color.
            if (category.HasAny(ResultCategory.Field.Storage)) {
                var hslColor = HslColor.FromRgb(baseColor);
                hslColor.S = hslColor.S * 0.75f;
                baseColor = hslColor.ToRgb();
            }

            return baseColor;
        }

        private static void AdjustColors(IDictionary<ResultCategory, Color> colors) {
            // Sorting each group by category keeps the order in which shades are assigned the same
            // for the same input.
            var pairsGroupedByColor = colors.GroupBy(pair => pair.Value, (color, pairs) =>
                new {
                    Color = color,
                    Categories = pairs.OrderBy(x => x.Key).Select(x => x.Key).ToList()
                });

            foreach (var group in pairsGroupedByColor) {
                int count = group.Categories.Count;
                // The second endpoint comes from GetSimilarColor with a factor of 2.0, and the
                // progression is requested with exactly as many colors as the group has
                // categories.
                var anotherColor = ColorFunctions.GetSimilarColor(group.Color, 2.0f);
                var progression = ColorFunctions.CreateColorProgression(group.Color, anotherColor, count).ToList();
                int i = 0;

                // Shades are handed out in sorted category order; for example, a group of three
                // gets progression[0], [1] and [2].
                foreach (var category in group.Categories) {
                    colors[category] = progression[i++];
                }
            }
        }
    }
}
