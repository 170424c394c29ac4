/*
 * Color helpers for plots: HSL-based progressions and variations built on HslColor, mapping a
 * value within a range to a color list either by blending neighbours or by stepping, parsing color
 * strings, and packing colors into ints. DmapChart maps values with MapValueToColorLinear and
 * writes the packed ints from ToRgbBytes into Bgr32 bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BelviNia.Utils;

namespace SelnoVel.Reporting.Plots
{
    public static class ColorFunctions
    {
        /// <summary>
        /// This function calculates an increasing, equidistant range of colors between "first" and "last".
        /// Hue, saturation and lightness are interpolated linearly between the two colors.
        /// </summary>
        /// <param name="start">first color</param>
        /// <param name="end">last color</param>
        /// <param name="n">number of colors between first and last (inclusive)</param>
        /// <returns>IEnumerable of none, first, first and last or all colors inclusive</returns>
        public static IEnumerable<Color> CreateColorProgression(Color start, Color end, int n)
        {
            // An n of zero or less falls through every branch and yields nothing.
            if (n == 1)
            {
                yield return start;
            }
            else if (n == 2)
            {
                yield return start;
                yield return end;
            }
            else if (n > 2)
            {
                // hue, saturation and lightness doesnt modulate linear in rgb.
                var hslStart = HslColor.FromRgb(start);
                var hslEnd = HslColor.FromRgb(end);

                // Each channel moves by (end - start) * i / (n - 1), so i = 0 gives the start and
                // i = n - 1 gives the end. For n = 3, the middle color sits halfway in H, S and L.
                // Hue is interpolated as a plain number, not around the color wheel.
                foreach (var i in Enumerable.Range(0, n))
                {
                    var hue = hslStart.H + (hslEnd.H - hslStart.H) * i / (n - 1);
                    var saturation = hslStart.S + (hslEnd.S - hslStart.S) * i / (n - 1);
                    var lightness = hslStart.L + (hslEnd.L - hslStart.L) * i / (n - 1);
                    yield return new HslColor(hue, saturation, lightness).ToRgb();
                }
            }
        }

        /// <summary>
        /// Nudges a color in HSL space. Dark colors are lightened by 100/255 and bright ones
        /// darkened by 80/255. Mid-lightness colors keep their lightness. Very low or very high
        /// saturation is pushed 30/255 toward the middle. The hue always moves.
        /// </summary>
        public static Color GetSimilarColor(Color rgb, float d = 1f)
        {
            var hsl = HslColor.FromRgb(rgb);

            // saturation
            var deltaSaturation = 0f;
            var isPlusSaturation = true;

            // lightness
            float deltaLightness;
            bool isPlusLightness;

            // hue
            float deltaHue;
            var randomHueFactor = 0;

            if (hsl.L < 50f / 255f)
            {
                // if lightness is dark
                deltaLightness = 100f / 255f;
                isPlusLightness = true;
                deltaHue = 40f / 255f;
            }
            else if (hsl.L > 205f / 255f)
            {
                // if lightness is bright
                deltaLightness = 80f / 255f;
                isPlusLightness = false;
                deltaHue = 30f / 255f;
            }
            else
            {
                deltaLightness = 0f;
                isPlusLightness = true;
                deltaHue = 60f / 255f;
            }

            if (hsl.S < 30f / 255f)
            {
                // if saturation is low
                deltaSaturation = 30f / 255f;
                isPlusSaturation = true;
            }
            else if (hsl.S > 225f / 255f)
            {
                deltaSaturation = 30f / 255f;
                isPlusSaturation = false;
            }

            // d scales all three shifts, so d = 0 returns the color after an HSL round trip and d
            // = 2 doubles every change.
            deltaHue *= d;
            deltaSaturation *= d;
            deltaLightness *= d;

            // randomHueFactor is zero here, so the hue is lowered by deltaHue. H is in HslColor
            // units of sixths of a turn, not degrees.
            var hue = randomHueFactor != 0 ? hsl.H + deltaHue : hsl.H - deltaHue;
            var saturation = isPlusSaturation ? hsl.S + deltaSaturation : hsl.S - deltaSaturation;
            var lightness = isPlusLightness ? hsl.L + deltaLightness : hsl.L - deltaLightness;

            return new HslColor(hue, saturation, lightness).ToRgb();
        }

        /// <summary>
        /// Spreads the color list evenly over the normalized value and blends the two neighbouring
        /// entries. Example: 5 colors and norm 0.6 give scaled 2.4, ii = 2, i = 3, lambda 0.4, so
        /// the result is 0.6 × colors[2] + 0.4 × colors[3]. Clamping keeps both indices inside the
        /// list.
        /// </summary>
        public static Color MapValueToColorLinear(double value, double min, double max, IList<Color> colors)
        {
            var norm = MathUtils.GetNormalizedValue(value, min, max);
            var lower = 0.0;
            var upper = (double) colors.Count - 1;
            var scaled = norm * (upper - lower);
            var ii = MathUtils.Clamp(Math.Floor(scaled), lower, upper);
            var i = MathUtils.Clamp(Math.Ceiling(scaled), lower, upper);

            var lambda = (float)(scaled - ii);
            return colors[(int)ii] * (1 - lambda) + colors[(int)i] * lambda;
        }

        /// <summary>
        /// Decimal variant with the same floor, ceiling and blend steps. Lambda is converted to
        /// float for the Color arithmetic.
        /// </summary>
        public static Color MapValueToColorLinear(decimal value, decimal min, decimal max, IList<Color> colors)
        {
            var norm = MathUtils.GetNormalizedValue(value, min, max);
            var lower = 0.0M;
            var upper = colors.Count - 1.0M;
            var scaled = norm * (upper - lower);
            var ii = MathUtils.Clamp(Math.Floor(scaled), lower, upper);
            var i = MathUtils.Clamp(Math.Ceiling(scaled), lower, upper);

            var lambda = (float)(scaled - ii);
            return colors[(int)ii] * (1 - lambda) + colors[(int)i] * lambda;
        }

        /// <summary>
        /// Takes the floor instead of blending, so the last color is reached only when norm reaches
        /// 1. Example: 5 colors and norm 0.99 give 3.96, which selects colors[3].
        /// </summary>
        public static Color MapValueToColorStep(double value, double min, double max, IList<Color> colors)
        {
            var norm = MathUtils.GetNormalizedValue(value, min, max);
            var lower = 0.0;
            var upper = colors.Count - 1.0;
            var scaled = Math.Floor(Math.Floor(norm * (upper - lower)));
            var i = MathUtils.Clamp(scaled, lower, upper);

            return colors[(int)i];
        }

        public static Color MapValueToColorStep(decimal value, decimal min, decimal max, IList<Color> colors)
        {
            var norm = MathUtils.GetNormalizedValue(value, min, max);
            var lower = 0.0M;
            var upper = colors.Count - 1.0M;
            var scaled = Math.Floor(Math.Floor(norm * (upper - lower)));
            var i = MathUtils.Clamp(scaled, lower, upper);

            return colors[(int)i];
        }

        /// <summary>
        /// Accepts any string WPF's ColorConverter can parse, such as "#FF0000" or a named color.
        /// </summary>
        public static Color FromHex(string x)
        {
            return (Color)ColorConverter.ConvertFromString(x);
        }

        /// <summary>
        /// Packs the color as 0xRRGGBB with the alpha dropped, which is the Bgr32 pixel layout
        /// DmapChart writes. Example: (1, 2, 3) becomes 0x010203.
        /// </summary>
        public static int ToRgbBytes(this Color self)
        {
            return (self.R << 16) + (self.G << 8) + self.B;
        }

        /// <summary>
        /// Alpha takes the top byte, so any A of 128 or more makes the int negative.
        /// </summary>
        public static int ToArgbBytes(this Color self)
        {
            return (self.A << 24) + (self.R << 16) + (self.G << 8) + self.B;
        }
    }
}
