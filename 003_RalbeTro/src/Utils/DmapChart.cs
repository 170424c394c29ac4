using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils.Ported;
using SelnoVel.Reporting.Plots;

namespace RalbeTro.Utils
{
    public static class DmapChart
    {
        public static ColorScheme DefaultScheme { get; } = ColorScheme.Rainbow;

        public static BitmapSource CreateBitmap(ITimeSeries timeSeriesColumn, decimal minimum,
            decimal maximum, ColorScheme scheme = null)
        {
            // DMAPs display 1 day in each column
            int numTimeStepsPerDay = 86400 / (timeSeriesColumn.TimeStepSizeInMinutes * 60);

            // A time step longer than one day makes this zero; an empty image is returned instead
            // of dividing by zero below.
            if (numTimeStepsPerDay == 0)
                return new BitmapImage();

            // Our width is the number of days
            int numCols = timeSeriesColumn.Values.Count / numTimeStepsPerDay;

            // Here are the dimensions
            int width = numCols; // The number of data days
            int height = numTimeStepsPerDay; // The number of time steps in a day

            // Initialize our writeable bitmap 
            var bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr32, null);

            // Our drawing area is the whole bitmap
            Int32Rect rect = new Int32Rect(0, 0, width, height);

            // Stride is bytes per pixel times the number of pixels
            // Create a pixel array in the declared format (Bgr32)
            int[] map = new int[width * height];

            IList<Color> colors = scheme?.Colors ?? DefaultScheme.Colors;

            foreach (int cols in Enumerable.Range(0, width))
            {
                foreach (int row in Enumerable.Range(0, height))
                {
                    // Bitmap rows run top to bottom, so row 0 takes the last step of the day; e.g.
                    // with 24 steps, row 0 reads index day*24+23, putting midnight at the bottom.
                    Color color = ColorFunctions.MapValueToColorStep(
                            timeSeriesColumn.Values[cols * numTimeStepsPerDay +
                                                    (numTimeStepsPerDay - row - 1)], minimum,
                            maximum, colors);
                    // Pixels are stored row-major, so the index is row*width+col even though the
                    // loops run column-first.
                    map[row * width + cols] = ColorFunctions.ToRgbBytes(color);
                }
            }

            // Update writeable bitmap with the colorArray to the image
            bitmap.WritePixels(rect, map, width * 4, 0);

            return bitmap;
        }

        public static BitmapSource CreateBitmap(List<bool> timeSeriesColumn)
        {
            // Assumes a 365-day year; a count of 8760 gives 24 steps per day, and any remainder
            // beyond 365 full days is never drawn.
            int numTimeStepsPerDay = timeSeriesColumn.Count / 365;

            // Our width is the number of days
            int numCols = 365;

            // Here are the dimensions
            int width = numCols; // The number of data days in a year
            int height = numTimeStepsPerDay; // The number of time steps in a day

            // Initialize our writeable bitmap 
            var bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr32, null);

            // Our drawing area is the whole bitmap
            Int32Rect rect = new Int32Rect(0, 0, width, height);

            // Stride is bytes per pixel times the number of pixels
            // Create a pixel array in the declared format (Bgr32)
            int[] map = new int[width * height];

            foreach (int cols in Enumerable.Range(0, width))
            {
                foreach (int row in Enumerable.Range(0, height))
                {
                    // True is drawn black and false green, with the same bottom-up row order as
                    // the numeric map.
                    Color color = timeSeriesColumn[cols * numTimeStepsPerDay +
                                                  (numTimeStepsPerDay - row - 1)]
                        ? Colors.Black
                        : Colors.ForestGreen;
                    map[row * width + cols] = ColorFunctions.ToRgbBytes(color);
                }
            }

            // Update writeable bitmap with the colorArray to the image
            bitmap.WritePixels(rect, map, width * 4, 0);

            return bitmap;
        }

        public static BitmapSource CreateKey(bool binary = false, ColorScheme scheme = null)
        {
            IList<Color> colors = scheme?.Colors ?? DefaultScheme.Colors;
            // The binary flag overrides any scheme passed in.
            if (binary)
            {
                colors = ColorScheme.Binary.Colors;
            }

            // One pixel wide and one row per colour; the last colour is written to row 0 so the
            // highest value sits at the top of the key.
            var bitmap = new WriteableBitmap(1, colors.Count, 96, 96, PixelFormats.Bgr32, null);
            var rect = new Int32Rect(0, 0, 1, colors.Count);
            var map = new int[colors.Count];

            for (var i = 0; i < colors.Count; i++)
            {
                map[colors.Count - 1 - i] = ColorFunctions.ToRgbBytes(colors[i]);
            }
            bitmap.WritePixels(rect, map, 4, 0);
            return bitmap;
        }

        public static BitmapSource CreatePreview(ColorScheme scheme)
        {
            IList<Color> colors = scheme.Colors;
            var map = new int[colors.Count];

            for (var i = 0; i < colors.Count; i++)
            {
                map[i] = ColorFunctions.ToRgbBytes(colors[i]);
            }

            var bitmap = new WriteableBitmap(colors.Count, 1, 96, 96, PixelFormats.Bgr32, null);
            var rect = new Int32Rect(0, 0, colors.Count, 1);
            // Unlike the key, colours run left to right in scheme order, one pixel each.
            bitmap.WritePixels(rect, map, colors.Count * 4, 0, 0);
            return bitmap;
        }

        /// <summary>
        /// Encodes to a buffer first, so nothing is written to the stream if PNG encoding fails.
        /// </summary>
        public static void SaveBitmap(BitmapSource bitmap, Stream stream)
        {
            var bitmapEncoder = new PngBitmapEncoder();
            bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmap));

            byte[] bit;
            using (var ms = new MemoryStream())
            {
                bitmapEncoder.Save(ms);
                bit = ms.ToArray();
            }

            stream.Write(bit, 0, bit.Length);
        }
    }
}
