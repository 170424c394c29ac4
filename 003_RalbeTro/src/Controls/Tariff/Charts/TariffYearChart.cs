/*
 * Paints a year-by-day tariff map as a frozen WPF bitmap, with a block of columns per day and one
 * row per minute, colouring each selected rate period with its rate's colour.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using SelnoVel.Reporting.Plots;
using SelnoVel.Reporting;

namespace RalbeTro.Controls.Tariff.Charts
{
    public static class TariffYearChart
    {
        public static BitmapSource CreateBitmap(IList<List<RatePeriod>> periods)
        {
            int dayDivisions = 3;
            int minuteDivisions = 1;

            // Each day gets dayDivisions columns, so day 2 fills columns 6 to 8; a period's end
            // minute is exclusive in the painting loop.
            int width = dayDivisions * 365;
            int height = minuteDivisions * RatePeriod.TotalMinutes;

            var bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr32, null);
            var writeRect = new System.Windows.Int32Rect(0, 0, width, height);
            // Pixels are stored row by row, one int per Bgr32 pixel, at index minute times width
            // plus column; unpainted pixels stay 0, which is black.
            var pixels = new int[width * height];

            // Last wins
            foreach (var period in periods)
                foreach (var p in period)
                    if (p.Vm.IsSelected)
                        for (int day = p.Day * dayDivisions; day < p.Day * dayDivisions + dayDivisions; day++)
                            for (int minute = p.StartMinute * minuteDivisions; minute < p.EndMinute * minuteDivisions; minute++)
                                pixels[minute * width + day] = p.Vm.Color.ToRgbBytes();

            // The stride is width times 4 bytes, the size of one Bgr32 pixel.
            bitmap.WritePixels(writeRect, pixels, width * 4, 0);
            // Freezing makes the bitmap immutable, so it can be handed to the UI from any thread.
            bitmap.Freeze();
            return bitmap;
        }
    }
}
