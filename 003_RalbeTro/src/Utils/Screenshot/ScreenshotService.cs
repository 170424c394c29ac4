using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalbeTro.Utils.Screenshot
{
    /// <summary>
    /// Takes PNG images of elements by name: a view marks an element with the attached Id
    /// (ScreenshotService.Id="LinePlot"), and a view model asks for the image of that id without
    /// holding the element. The last element marked with an id is the one taken.
    /// </summary>
    public static class ScreenshotService
    {
        private static readonly Dictionary<string, WeakReference<FrameworkElement>> Elements = new Dictionary<string, WeakReference<FrameworkElement>>();

        public static readonly DependencyProperty IdProperty = DependencyProperty.RegisterAttached(
            "Id", typeof(string), typeof(ScreenshotService), new PropertyMetadata(null, OnIdChanged));

        public static string GetId(DependencyObject element) => (string)element.GetValue(IdProperty);

        public static void SetId(DependencyObject element, string value) => element.SetValue(IdProperty, value);

        private static void OnIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement element)) return;
            lock (Elements)
            {
                if (e.OldValue is string oldId) Elements.Remove(oldId);
                if (e.NewValue is string newId) Elements[newId] = new WeakReference<FrameworkElement>(element);
            }
        }

        /// <summary>
        /// The element's image as PNG bytes, at 96 dpi and the element's laid-out size. An id no
        /// live element carries gives an empty array.
        /// </summary>
        public static byte[] TakeScreenshot(string id)
        {
            FrameworkElement element = null;
            lock (Elements)
            {
                if (id == null || !Elements.TryGetValue(id, out var reference) || !reference.TryGetTarget(out element))
                    return new byte[0];
            }
            return TakeScreenshot(element);
        }

        public static byte[] TakeScreenshot(FrameworkElement element)
        {
            var width = (int)Math.Ceiling(element.ActualWidth);
            var height = (int)Math.Ceiling(element.ActualHeight);
            if (width <= 0 || height <= 0) return new byte[0];

            // The element is drawn through a brush onto a white background, so its offset in its
            // parent does not shift the image and transparent parts come out white.
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
                context.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, width, height));
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
