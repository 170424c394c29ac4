/*
 * Produces images for report documents. These include the built-in logo and banner from pack
 * resources, a custom company logo decoded from the account's base64 data, and logos or resources
 * resized to fit a box and returned as PNG streams with their new size. It also snapshots WPF
 * elements and continuous legends: each one is laid out, painted into a DrawingVisual at
 * refinement times its size, written as a JPEG into a temp directory, read back as a
 * WriteableBitmap, and shown at 1/refinement of its pixel size. The inline keeps its layout size
 * but has more pixels. Under unit tests, the logo and banner methods return empty image objects
 * instead of loading resources.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Applications = System.Windows.Application;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;

namespace RalbeTro.Controls.Reporting.Utils
{
    public static class ImageUtils
    {
        /// <summary>
        /// Width follows the logo's 500x189 proportions. For example, a height of 63 gives a factor
        /// of 1/3 and a width of about 166.7. The image is anchored to the left of the column and
        /// the top of the paragraph.
        /// </summary>
        public static FloatingImageBlock GetSolviVelLogoFloating(double height)
        {
            if (UnitTestDetector.IsInUnitTest) return new FloatingImageBlock();
            using (var imgStream = GetSolviVelLogoStream())
            {
                var scalingFactor = height / 189;
                var width = 500 * scalingFactor;

                var img = new FloatingImageBlock(imgStream, new Size { Width = width, Height = height }, "png");
                img.HorizontalPosition = new FloatingBlockHorizontalPosition(
                    Telerik.Windows.Documents.Model.FloatingBlocks.HorizontalRelativeFrom.Column,
                    RadHorizontalAlignment.Left);
                img.VerticalPosition = new FloatingBlockVerticalPosition(
                    Telerik.Windows.Documents.Model.FloatingBlocks.VerticalRelativeFrom.Paragraph,
                    RadVerticalAlignment.Top);

                return img;
            }
        }

        /// <summary>
        /// Same 500x189 sizing as the floating logo, but returned as an inline image.
        /// </summary>
        public static ImageInline GetSolviVelLogoInline(double height)
        {
            if (UnitTestDetector.IsInUnitTest) return new ImageInline();
            using (var imgStream = GetSolviVelLogoStream())
            {
                var scalingFactor = height / 189;
                var width = 500 * scalingFactor;
                return new ImageInline(imgStream, new Size { Width = width, Height = height }, "png");
            }
        }

        public static ImageInline GetBannerInline(Size paperSize)
        {
            if (UnitTestDetector.IsInUnitTest) return new ImageInline();
            // The banner is as wide as the paper minus 60, with height taken from 1921x289
            // proportions. For example, paper 816 wide gives width 756, scale about 0.3935 and
            // height about 113.7.
            var scaleFactor = (paperSize.Width - 60) / 1921;
            using (var imgStream = Applications.GetResourceStream(new Uri(
                "pack://application:,,,/Images/SimReportBanner.png", UriKind.RelativeOrAbsolute))?.Stream)
            {
                return new ImageInline(imgStream,
                    new Size { Width = paperSize.Width - 60, Height = 289 * scaleFactor }, "png");
            }
        }

        /// <summary>
        /// Which logo resource is loaded depends on the PeakShaving module flag. The
        /// null-conditional passes null through if the lookup gives null.
        /// </summary>
        public static Stream GetSolviVelLogoStream()
        {
            return Applications.GetResourceStream(new Uri(
                StaticBrinotiaBase.ModuleManager.PeakShaving
                    ? "pack://application:,,,/Images/HOMER-Grid-logo.png"
                    : "pack://application:,,,/Images/Pro_blk_500x189_new.png",
                UriKind.RelativeOrAbsolute))?.Stream;
        }

        /// <summary>
        /// Returns null when the context has no custom logo. Otherwise it decodes the base64
        /// account logo into a new temp file and returns that path. The file is not deleted here.
        /// </summary>
        public static string GetCustomLogoImage(ReportContext context)
        {
            if (!context.HasCustomLogo) return null;

            var file = Path.GetTempFileName();
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(context.Account.CompanyLogo)))
            {
                using (FileStream stream = File.OpenWrite(file))
                {
                    memoryStream.WriteTo(stream);
                }
            }

            return file;
        }

        public static FloatingImageBlock FloatingImageFromFile(string path, Size maxSize,
            RadHorizontalAlignment horizontalAlignment, RadVerticalAlignment verticalAlignment)
        {
            using (FileStream imgStream = File.OpenRead(path))
            {
                var img = Image.FromStream(imgStream);
                // The image is scaled to fit inside maxSize while keeping its aspect ratio. For
                // example, 400x200 into 100x100 takes min(0.25, 0.5) = 0.25 and gives 100x50. The
                // result can also be larger than the source.
                var scalingFactor = Math.Min(maxSize.Width / img.Width, maxSize.Height / img.Height);
                var floatingImage =
                    new FloatingImageBlock(imgStream, new Size(img.Width * scalingFactor, img.Height * scalingFactor),
                        "png");
                floatingImage.HorizontalPosition = new FloatingBlockHorizontalPosition(
                    Telerik.Windows.Documents.Model.FloatingBlocks.HorizontalRelativeFrom.Column, horizontalAlignment);
                floatingImage.VerticalPosition = new FloatingBlockVerticalPosition(
                    Telerik.Windows.Documents.Model.FloatingBlocks.VerticalRelativeFrom.Paragraph, verticalAlignment);
                return floatingImage;
            }
        }

        /// <summary>
        /// Loads a pack resource and re-encodes it as PNG. After Save, the stream position is at
        /// its end, so a reader must rewind it first.
        /// </summary>
        public static MemoryStream GetImageStream(string path)
        {
            var img = Image.FromStream(Applications.GetResourceStream(new Uri(path)).Stream);
            var stream = new MemoryStream();
            img.Save(stream, ImageFormat.Png);
            return stream;
        }

        public static (MemoryStream, int, int) ResizeImage(string path, double maxHeight, double maxWidth)
        {
            var img = Image.FromStream(Applications.GetResourceStream(new Uri(path)).Stream);
            // Clamping both sides to at least 1 keeps the divisions defined. For example, 1000x500
            // with maxHeight 100 and maxWidth 150 takes min(0.2, 0.15) = 0.15 and gives 150x75.
            // The int casts truncate the result.
            var width = Math.Max(img.Width, 1);
            var height = Math.Max(img.Height, 1);
            var scalingFactor = Math.Min(maxHeight / height, maxWidth / width);
            width = (int)(width * scalingFactor);
            height = (int)(height * scalingFactor);
            var img2 = img.GetThumbnailImage(width, height, null, IntPtr.Zero);
            var stream = new MemoryStream();
            img2.Save(stream, ImageFormat.Png);
            return (stream, width, height);
        }

        /// <summary>
        /// Same fit-and-thumbnail rule as ResizeImage, but the source is a file path instead of a
        /// pack resource.
        /// </summary>
        public static (MemoryStream, int, int) ResizeLogo(string path, double maxHeight, double maxWidth)
        {
            using (FileStream imgStream = File.OpenRead(path))
            {
                var img = Image.FromStream(imgStream);
                var width = Math.Max(img.Width, 1);
                var height = Math.Max(img.Height, 1);
                var scalingFactor = Math.Min(maxHeight / height, maxWidth / width);
                width = (int)(width * scalingFactor);
                height = (int)(height * scalingFactor);
                var img2 = img.GetThumbnailImage(width, height, null, IntPtr.Zero);
                var stream = new MemoryStream();
                img2.Save(stream, ImageFormat.Png);
                return (stream, width, height);
            }
        }

        /// <summary>
        /// With the default refinement of 4, the element is rendered at four times its size and the
        /// inline is shown at 0.25 of the bitmap's pixel size.
        /// </summary>
        public static ImageInline FrameworkElementToImageInline(FrameworkElement frameworkElement, string tempDirectory,
            double refinement = 4)
        {
            return ImageInlineFromJpegFile(
                DrawingVisualToJpeg(FrameworkElementToDrawingVisual(frameworkElement, refinement), tempDirectory),
                1.0 / refinement);
        }

        public static ImageInline ContinuousLegendToImageInline(ContinuousLegend legend, string tempDirectory,
            double refinement = 4)
        {
            return ImageInlineFromJpegFile(
                DrawingVisualToJpeg(ContinuousLegendToDrawingVisual(legend, refinement), tempDirectory),
                1.0 / refinement);
        }

        private static DrawingVisual FrameworkElementToDrawingVisual(FrameworkElement chart, double refinement)
        {
            //Measure and arrange the legend because otherwise it won't render on reflection
            //Doing it twice seems to render more consistently than just doing it once
            chart.Measure(new Size(chart.Width, chart.Height));
            chart.Arrange(new Rect(new Point(0, 0), chart.DesiredSize));
            chart.UpdateLayout();
            chart.Measure(new Size(chart.Width, chart.Height));
            chart.Arrange(new Rect(new Point(0, 0), chart.DesiredSize));
            chart.UpdateLayout();
            var b = new VisualBrush(chart);
            b.Stretch = Stretch.Uniform;
            //show the drawing visual on the form
            var drawingVisual = new DrawingVisual();
            using (var dc = drawingVisual.RenderOpen())
            {
                //render chart with white background
                dc.DrawRectangle(Brushes.White, null, new Rect(new Point(0, 0),
                    new Point(chart.ActualWidth * refinement,
                        chart.ActualHeight * refinement)));
                dc.DrawRectangle(b, null, new Rect(new Point(0, 0),
                    new Point(chart.ActualWidth * refinement,
                        chart.ActualHeight * refinement)));
            }

            return drawingVisual;
        }


        /// <summary>
        ///     Renders a legend inside a new drawing visual to prepare for jpg, based on ReportControl.legend_Render
        /// </summary>
        /// <returns></returns>
        private static DrawingVisual ContinuousLegendToDrawingVisual(ContinuousLegend legend, double refinement)
        {
            // The legend's own Width, Height and FontSize are multiplied in place, so the caller's
            // legend object is changed.
            legend.Width *= refinement;
            legend.Height *= refinement;
            legend.FontSize *= refinement;

            //Measure and arrange the legend because otherwise it won't render on reflection
            legend.Measure(new Size(legend.Width, legend.Height));
            legend.Arrange(new Rect(new Point(0, 0), legend.DesiredSize));
            legend.UpdateLayout();
            legend.EndInit();

            //get the legend drawing visual, set its dimensions a little larger than the legend
            var drawingVisual = new DrawingVisual();
            using (var dc = drawingVisual.RenderOpen())
            {
                // The background is taller than the legend: 1.1 times its height plus 20. A legend
                // 400 high gets a background 460 high.
                dc.DrawRectangle(Brushes.White, null,
                    new Rect(new Point(0, 0), new Point(legend.ActualWidth, legend.ActualHeight * 1.1 + 20)));
                legend.ReportRender(dc, legend.FontSize);
            }

            return drawingVisual;
        }


        private static string DrawingVisualToJpeg(DrawingVisual drawingVisual, string tempDirectory)
        {
            // The bitmap size is the drawing bounds rounded up. At 96 dpi, one pixel equals one
            // device-independent unit.
            var width = (int)Math.Ceiling(drawingVisual.Drawing.Bounds.Width);
            var height = (int)Math.Ceiling(drawingVisual.Drawing.Bounds.Height);
            //create new bmp to cache image
            var rtb = new RenderTargetBitmap(width, height, 96, 96,
                PixelFormats.Pbgra32);
            rtb.Render(drawingVisual);
            // The random file name is created in tempDirectory, and the file is left there after
            // the method returns.
            var fileName = Path.Combine(tempDirectory, Path.GetRandomFileName() + ".jpg");

            //write image to disk
            var enc = new JpegBitmapEncoder();
            var frame = BitmapFrame.Create(rtb);
            enc.Frames.Add(frame);
            using (var f = new FileStream(fileName, FileMode.Create))
            {
                enc.Save(f);
            }

            return fileName;
        }

        /// <summary>
        /// Same fit-and-thumbnail rule as ResizeImage, applied to base64-encoded image data.
        /// </summary>
        public static (MemoryStream, int, int) ResizeCompanyLogo(string companyLogo, double maxHeight,
            double maxWidth)
        {
            using (MemoryStream imgStream = new MemoryStream(Convert.FromBase64String(companyLogo)))
            {
                var img = Image.FromStream(imgStream);
                var width = Math.Max(img.Width, 1);
                var height = Math.Max(img.Height, 1);
                var scalingFactor = Math.Min(maxHeight / height, maxWidth / width);
                width = (int)(width * scalingFactor);
                height = (int)(height * scalingFactor);
                var img2 = img.GetThumbnailImage(width, height, null, IntPtr.Zero);
                var stream = new MemoryStream();
                img2.Save(stream, ImageFormat.Png);
                return (stream, width, height);
            }
        }

        private static ImageInline ImageInlineFromJpegFile(string fn, double scale)
        {
            var img = ReadScaledImage(fn);
            // The display size is the bitmap's size multiplied by scale. The callers pass
            // 1/refinement, which brings a 4x render back to its original size.
            return new ImageInline(img)
            {
                Height = img.Height * scale,
                Width = img.Width * scale
            };
        }

        private static WriteableBitmap ReadScaledImage(string filename)
        {
            // The file is loaded through a file URI and copied into a WriteableBitmap for the
            // ImageInline.
            var img = new BitmapImage(new Uri(filename));
            var wbImage = new WriteableBitmap(img);
            return wbImage;
        }

        /// <summary>
        /// Encodes the image as a single-frame PNG and writes it to the given path.
        /// </summary>
        public static void WritePngImage(string path, BitmapSource image)
        {
            var encoder = new PngBitmapEncoder();
            var frame = BitmapFrame.Create(image);
            encoder.Frames.Add(frame);
            using (FileStream stream = File.OpenWrite(path))
            {
                encoder.Save(stream);
            }
        }
    }
}
