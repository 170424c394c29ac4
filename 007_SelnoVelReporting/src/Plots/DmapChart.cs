using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelviNia.Model.TimeSeries;

namespace SelnoVel.Reporting.Plots
{
    /// <summary>
    /// https://en.wikipedia.org/wiki/Heat_map
    /// </summary>
    public static class DmapChart
    {
        /// <summary>
        /// Data map graphic representation of a single year time-series with 365 days.
        /// </summary>
        /// <param name="timeSeries">float values of the time series (single year, 365 days with an equal number of values per day)</param>
        /// <param name="minimum">lower bound of the colour scale, can be used to filter to low values</param>
        /// <returns>BitmapSource with one column per day and one row per time step of a day</returns>
        public static BitmapSource CreateBitmap(IList<float> timeSeries, float minimum = 0)
        {
            // Assumes exactly 365 days, e.g. 8760 hourly values give 24 rows and 365 columns.
            // Fewer than 365 values makes the height zero and the next division fails.
            var heightPixels = timeSeries.Count / 365;
            // Values left over after whole days are dropped.
            var widthPixels = timeSeries.Count / heightPixels;

            var bitmap = new WriteableBitmap(
                widthPixels,
                heightPixels,
                96, 96, // dpi x,y
                PixelFormats.Bgr32,
                null); // Color palette
            var rect = new Int32Rect(0, 0, widthPixels, heightPixels);
            var line = new int[widthPixels * heightPixels];

            // Scale upper bound is the series maximum; the lower bound is the given minimum, not
            // the series minimum.
            var max = timeSeries.Max();
            foreach (var x in Enumerable.Range(0, widthPixels))
            {
                foreach (var y in Enumerable.Range(0, heightPixels))
                {
                    // The series runs day by day; reading from the end of each day places midnight
                    // at the bottom and the last step at the top.
                    var color = ColorFunctions.MapValueToColorLinear(
                        timeSeries[x * heightPixels + (heightPixels - y - 1)],
                        minimum,
                        max,
                        _colors);
                    // Pixels are written row by row, so y selects the row and x the column.
                    line[y * widthPixels + x] = color.ToRgbBytes();
                }
            }
            // Stride is the width times four bytes per Bgr32 pixel.
            bitmap.WritePixels(rect, line, widthPixels * 4, 0);

            return bitmap;
        }

        /// <summary>
        /// Data map graphic representation of a time series column with one column per day and one row per time step of a day.
        /// </summary>
        /// <param name="timeSeriesColumn">time series column of HOMER</param>
        /// <param name="minimum">lower bound of the colour scale, can be used to filter to low values</param>
        /// <returns>BitmapSource with one column per day and one row per time step of a day</returns>
        public static BitmapSource CreateBitmap(ITimeSeries timeSeriesColumn, decimal minimum = 0)
        {
            const int secondsPerDay = 24 * 60 * 60;
            // Rows per day come from the step size, e.g. 15-minute steps give 86400 / 900 = 96
            // rows. Step sizes that do not divide a day evenly lose the remainder.
            var heightPixels = secondsPerDay / (timeSeriesColumn.TimeStepSizeInMinutes * 60);
            // Column count follows the data length, so leap years give 366 columns.
            var widthPixels = timeSeriesColumn.Values.Count / heightPixels;

            var bitmap = new WriteableBitmap(
                widthPixels,
                heightPixels,
                96, 96, // dpi x,y
                PixelFormats.Bgr32,
                null); // Color palette
            var rect = new Int32Rect(0, 0, widthPixels, heightPixels);
            var line = new int[widthPixels * heightPixels];

            var max = timeSeriesColumn.Values.Max();
            foreach (var x in Enumerable.Range(0, widthPixels))
            {
                foreach (var y in Enumerable.Range(0, heightPixels))
                {
                    var color = ColorFunctions.MapValueToColorLinear(
                        timeSeriesColumn.Values[x * heightPixels + (heightPixels - y - 1)],
                        minimum,
                        max,
                        _colors);
                    line[y * widthPixels + x] = color.ToRgbBytes();
                }
            }
            bitmap.WritePixels(rect, line, widthPixels * 4, 0);

            return bitmap;
        }

        /// <summary>
        /// Encode a key, a colour gradient representing the upper and lower limits and shading used in an associated data map.
        /// </summary>
        /// <returns>Produces a 1x color count, gradient from the top, highest value, to the bottom, lowest value.</returns>
        public static BitmapSource CreateKey()
        {
            // One pixel wide and one pixel per palette entry, meant to be stretched next to the
            // map.
            var bitmap = new WriteableBitmap(
                1,
                _colors.Count,
                96, 96, // dpi x,y
                PixelFormats.Bgr32,
                null); // Color palette
            var rect = new Int32Rect(0, 0, 1, _colors.Count);
            var line = new int[_colors.Count];

            for (var i = 0; i < _colors.Count; i++)
            {
                // Reversed so the highest colour ends up in the top row, matching the map's scale.
                line[_colors.Count - 1 - i] = _colors[i].ToRgbBytes();
            }
            bitmap.WritePixels(rect, line, 4, 0);

            return bitmap;
        }

        public static void SaveBitmap(BitmapSource bitmap, Stream stream)
        {
            // Encodes to a buffer first, so the target stream gets the whole PNG in one write.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            byte[] imageData;
            using (var memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                imageData = memoryStream.ToArray();
            }
            stream.Write(imageData, 0, imageData.Length);
        }

        /// <summary>
        /// Palette from black through blue, green and yellow to red; index 0 is the minimum.
        /// </summary>
        private static readonly IList<Color> _colors = new List<Color>()
        {
            Color.FromRgb(0, 0, 0),
            Color.FromRgb(34, 39, 90),
            Color.FromRgb(51, 45, 135),
            Color.FromRgb(69, 48, 192),
            Color.FromRgb(46, 44, 213),
            Color.FromRgb(23, 40, 234),
            Color.FromRgb(0, 35, 255),
            Color.FromRgb(0, 72, 255),
            Color.FromRgb(0, 108, 255),
            Color.FromRgb(0, 146, 255),
            Color.FromRgb(0, 182, 255),
            Color.FromRgb(0, 218, 250),
            Color.FromRgb(0, 245, 245),
            Color.FromRgb(6, 244, 220),
            Color.FromRgb(12, 232, 195),
            Color.FromRgb(18, 221, 165),
            Color.FromRgb(23, 210, 135),
            Color.FromRgb(29, 198, 105),
            Color.FromRgb(35, 187, 75),
            Color.FromRgb(69, 182, 58),
            Color.FromRgb(104, 186, 44),
            Color.FromRgb(138, 200, 25),
            Color.FromRgb(167, 214, 19),
            Color.FromRgb(197, 228, 13),
            Color.FromRgb(226, 241, 6),
            Color.FromRgb(255, 255, 0),
            Color.FromRgb(255, 241, 0),
            Color.FromRgb(255, 227, 0),
            Color.FromRgb(255, 213, 0),
            Color.FromRgb(255, 199, 0),
            Color.FromRgb(255, 186, 0),
            Color.FromRgb(255, 172, 0),
            Color.FromRgb(255, 159, 0),
            Color.FromRgb(255, 145, 0),
            Color.FromRgb(255, 134, 0),
            Color.FromRgb(255, 122, 0),
            Color.FromRgb(255, 103, 0),
            Color.FromRgb(255, 84, 0),
            Color.FromRgb(255, 65, 0),
            Color.FromRgb(255, 0, 0)
        };
    }
}
