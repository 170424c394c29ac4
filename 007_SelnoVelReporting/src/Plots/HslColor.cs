/*
 * Holds a color as hue, saturation and lightness and converts to and from 8-bit RGB. FromRgb works
 * out lightness from the extreme channels, saturation from their spread, and hue from which
 * channel is largest. ToRgb reverses this through ColorCalc, once for each channel, at hue offsets
 * of a third of a turn.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace SelnoVel.Reporting.Plots
{
    public class HslColor
    {
        /// <summary>
        /// Hue is in sixths of a turn as produced by FromRgb, from -1 up to 5. Red is 0, green is 2
        /// and blue is 4.
        /// </summary>
        public float H { get; set; }
        public float S { get; set; } // 0..1
        public float L { get; set; } // 0..1

        public HslColor(float h, float s, float l)
        {
            H = h;
            S = s;
            L = l;
        }

        public static HslColor FromRgb(Color rgb)
        {
            var r = ((float)rgb.R / 255);
            var g = ((float)rgb.G / 255);
            var b = ((float)rgb.B / 255);

            var min = Math.Min(Math.Min(r, g), b);
            var max = Math.Max(Math.Max(r, g), b);
            var delta = max - min;

            var h = 0.0f;
            var s = 0.0f;
            var l = (max + min) / 2.0f;

            // A gray (all channels equal) skips this block and keeps h = 0 and s = 0.
            if (Math.Abs(delta) > 1e-6)
            {
                if (l < 0.5f)
                {
                    s = delta / (max + min);
                }
                else
                {
                    s = delta / (2.0f - max - min);
                }

                // The hue sector follows the largest channel. Example: pure red (255, 0, 0) gives
                // max 1, min 0, l 0.5, s = 1 / (2 - 1) = 1 and h = 0.
                if (Math.Abs(r - max) < 1e-6)
                {
                    h = (g - b) / delta;
                }
                else if (Math.Abs(g - max) < 1e-6)
                {
                    h = 2.0f + (b - r) / delta;
                }
                else if (Math.Abs(b - max) < 1e-6)
                {
                    h = 4.0f + (r - g) / delta;
                }
            }

            return new HslColor(h, s, l);
        }

        public Color ToRgb()
        {
            byte r, g, b;
            if (Math.Abs(S) < 1e-6)
            {
                r = (byte)Math.Round(L * 255.0);
                g = (byte)Math.Round(L * 255.0);
                b = (byte)Math.Round(L * 255.0);
            }
            else
            {
                // Converts the sextant hue to a fraction of a turn. Red, green and blue then
                // sample it at +1/3, 0 and -1/3. For pure red this yields 1, 0 and 0.
                var divide = H / 6.0;
                double temporary1, temporary2;
                if (L < 0.5)
                {
                    temporary2 = L * (1.0 + S);
                } else
                {
                    temporary2 = L + S - (L * S);
                }
                temporary1 = 2.0 * L - temporary2;

                var temporaryR = divide + 1.0 / 3.0;
                var temporaryG = divide;
                var temporaryB = divide - 1.0 / 3.0;

                temporaryR = ColorCalc(temporaryR, temporary1, temporary2);
                temporaryG = ColorCalc(temporaryG, temporary1, temporary2);
                var temporaryBlue = ColorCalc(temporaryB, temporary1, temporary2);

                r = (byte)Math.Round(temporaryR * 255.0);
                g = (byte)Math.Round(temporaryG * 255.0);
                b = (byte)Math.Round(temporaryBlue * 255.0);
            }

            return Color.FromRgb(r, g, b);
        }

        /// <summary>
        /// Wraps c once into the 0..1 range, which is enough for hues from FromRgb. It then rises
        /// linearly over the first sixth, stays at t2 up to a half, falls until two thirds, and is
        /// t1 after that.
        /// </summary>
        private static double ColorCalc(double c, double t1, double t2)
        {
            if (c < 0)
            {
                c += 1.0;
            }

            if (c > 1)
            {
                c -= 1.0;
            }

            if (6.0 * c < 1.0)
            {
                return t1 + (t2 - t1) * 6.0 * c;
            }
            if (2.0 * c < 1.0)
            {
                return t2;
            }
            if (3.0 * c < 2.0)
            {
                return t1 + (t2 - t1) * ((2.0 / 3.0) - c) * 6.0;
            }

            return t1;
        }
    }
}
