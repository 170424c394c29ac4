// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model): a WPF element held in a
// document is written out as a picture of it.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telerik.Windows.Documents.Model
{
    internal static class UiImage
    {
        /// <summary>A PNG of the container's element at its size, or null when it holds none or cannot be drawn.</summary>
        public static ImageData Render(InlineUIContainer container)
        {
            var element = container?.UiElement;
            if (element == null || container.Width < 1 || container.Height < 1)
                return null;
            try
            {
                var size = new Size(container.Width, container.Height);
                element.Measure(size);
                element.Arrange(new Rect(size));
                element.UpdateLayout();
                var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height), 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(element);
                return ImageData.FromBitmap(bitmap);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
