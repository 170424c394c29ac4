using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Conversion between database image data and WPF view
    /// </summary>
    [ValueConversion(typeof(byte[]), typeof(BitmapSource))]
    public class ImageConverter : IValueConverter
    {
        /// <summary>
        ///     Convert database byte array into WPF component that hold image data
        /// </summary>
        /// <param name="value">Database byte array</param>
        /// <param name="targetType">Unused</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">Unused</param>
        /// <returns>BitmapSource that hold image data</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a byte array, null included, yields no image.
            if (!(value is byte[] img))
                return null;
            try
            {
                using (var stream = new MemoryStream(img))
                {
                    // OnLoad decodes the whole image before the stream is disposed. Without it,
                    // decoding is deferred and would read a closed stream. Only the first frame of
                    // a multi-frame image is shown.
                    return BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
                }
            }
            catch (Exception e)
            {
                // Corrupt or unsupported bytes show no image instead of failing the binding.
                Trace.WriteLine("ImageConverter: " + e.Message);
                return null;
            }
        }

        /// <summary>
        ///     Convert WPF bitmap into database byte array (for saving to db)
        /// </summary>
        /// <param name="value">Currently displayed bitmap</param>
        /// <param name="targetType">Unused</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">Unused</param>
        /// <returns>Byte array in JPEG format</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is BitmapSource bitmap))
                return null;
            using (var stream = new MemoryStream())
            {
                // JPEG is lossy and has no alpha channel, so saving a loaded image back can change
                // pixels and lose transparency.
                new JpegBitmapEncoder { Frames = { BitmapFrame.Create(bitmap) } }.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
