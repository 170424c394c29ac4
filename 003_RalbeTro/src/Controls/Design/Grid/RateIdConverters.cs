/*
 * Two WPF value converters map a UInt32 to a Color and a brush and back, packing alpha, red, green
 * and blue into one 32-bit number. The brush converter delegates both directions to a new color
 * converter, so both share the same packing and the same fallbacks.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace RalbeTro.Controls.Design.Grid
{
    /// <summary>
    /// Converts a RateID into a brush for the utility grid charges window.
    /// </summary>
    [ValueConversion(typeof(UInt32), typeof(Brush))]
    class RateIdToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            RateIdToColorConverter converter = new RateIdToColorConverter();
            // An input that is not a UInt32 gets DeepPink from the color converter, so it becomes
            // a DeepPink brush.
            return new SolidColorBrush((Color) converter.Convert(value, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a SolidColorBrush has one color to unpack; any other input returns the int -1.
            if (!(value is SolidColorBrush))
                return -1;
            SolidColorBrush brush = (SolidColorBrush) value;
            RateIdToColorConverter converter = new RateIdToColorConverter();
            return converter.ConvertBack(brush.Color, typeof (Color), parameter, culture);
        }
    }

    /// <summary>
    /// Converts a RateID into a color for the utility grid charges window.
    /// </summary>
    [ValueConversion(typeof(UInt32), typeof(Color))]
    class RateIdToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed int or long is not a UInt32 at runtime and also gets DeepPink.
            if (!(value is UInt32))
                return Colors.DeepPink;
            UInt32 colorUint = (UInt32)value;
            // Each byte is masked and shifted down: 0xFF336699 gives A=255, R=51, G=102, B=153.
            return new Color { A = (byte)((colorUint & 0xFF000000) >> 0x18), R = (byte)((colorUint & 0x00FF0000) >> 0x10), G = (byte)((colorUint & 0x0000FF00) >> 08), B = (byte)((colorUint & 0x000000FF) >> 00) };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Color))
                return -1;
            Color c = (Color)value;
            // The four shifted bytes never overlap, so adding them works like OR: A=255, R=51,
            // G=102, B=153 gives back 0xFF336699.
            return ((UInt32)c.A << 0x18) + ((UInt32)c.R << 0x10) + ((UInt32)c.G << 08) + c.B;
        }
    }
}
