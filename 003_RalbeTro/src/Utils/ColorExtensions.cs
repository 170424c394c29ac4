using System;
using System.Windows.Media;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Colour helpers for charts.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour moved the given fraction of the way towards white (0 leaves it, 1 gives
        /// white); the alpha stays. The default, 0.5, gives a pastel of the colour for filled areas.
        /// </summary>
        public static Color Lighter(this Color color, double amount = 0.5)
        {
            amount = Math.Max(0, Math.Min(1, amount));
            byte Mix(byte c) => (byte)Math.Round(c + (255 - c) * amount);
            return Color.FromArgb(color.A, Mix(color.R), Mix(color.G), Mix(color.B));
        }
    }
}
