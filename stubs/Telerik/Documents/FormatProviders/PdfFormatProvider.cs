// Stands in for Telerik UI for WPF's PDF format provider (Telerik.Windows.Documents.FormatProviders.Pdf): writes the
// pages of a RadDocument's layout as a PDF with the standard Helvetica fonts, filled cells, borders and pictures.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Pdf
{
    public class PdfFormatProvider : DocumentFormatProviderBase
    {
        public override void Export(RadDocument document, Stream output)
        {
            PrepareFields(document);
            document.UpdateLayout();
            new PdfWriter(document.Layout).Write(output);
        }

        private sealed class PdfWriter
        {
            private static readonly Encoding Ansi = Encoding.GetEncoding(1252);
            private readonly DocumentLayout _layout;
            private readonly List<byte[]> _objects = new List<byte[]>();
            private readonly Dictionary<object, int> _imageObjects = new Dictionary<object, int>();

            public PdfWriter(DocumentLayout layout)
            {
                _layout = layout;
            }

            private static string N(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);
            private static double Pt(double dip) => dip * 72.0 / 96.0;

            private int Reserve()
            {
                _objects.Add(null);
                return _objects.Count;
            }

            private void Set(int id, string content) => _objects[id - 1] = Ansi.GetBytes(content);

            private void Set(int id, string dictionary, byte[] stream)
            {
                var head = Ansi.GetBytes(dictionary + "\nstream\n");
                var tail = Ansi.GetBytes("\nendstream");
                _objects[id - 1] = head.Concat(stream).Concat(tail).ToArray();
            }

            public void Write(Stream output)
            {
                var catalog = Reserve();
                var pagesId = Reserve();
                // All text uses these four standard Helvetica faces, chosen only by bold and
                // italic, so each span's font family is ignored. Telerik's PDF export draws text
                // in the document's own fonts.
                var fonts = new[] { "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique" }
                    .Select(name =>
                    {
                        var id = Reserve();
                        Set(id, $"<< /Type /Font /Subtype /Type1 /BaseFont /{name} /Encoding /WinAnsiEncoding >>");
                        return id;
                    }).ToArray();
                var pageIds = new List<int>();
                var pages = _layout.Pages.Count == 0 ? new List<Page> { new Page { Number = 1, Size = _layout.Document.SectionDefaultPageSize } } : _layout.Pages;
                foreach (var page in pages)
                {
                    var images = new Dictionary<int, string>();
                    var content = PageContent(page, images);
                    var contentId = Reserve();
                    Set(contentId, $"<< /Length {content.Length} >>", content);
                    var pageId = Reserve();
                    var xobjects = images.Count == 0 ? "" : "/XObject << " + string.Join(" ", images.Select(i => $"/{i.Value} {i.Key} 0 R")) + " >>";
                    Set(pageId, $"<< /Type /Page /Parent {pagesId} 0 R /MediaBox [0 0 {N(Pt(page.Size.Width))} {N(Pt(page.Size.Height))}] " +
                                $"/Resources << /Font << /F1 {fonts[0]} 0 R /F2 {fonts[1]} 0 R /F3 {fonts[2]} 0 R /F4 {fonts[3]} 0 R >> {xobjects} >> /Contents {contentId} 0 R >>");
                    pageIds.Add(pageId);
                }
                Set(pagesId, $"<< /Type /Pages /Kids [{string.Join(" ", pageIds.Select(i => i + " 0 R"))}] /Count {pageIds.Count} >>");
                Set(catalog, $"<< /Type /Catalog /Pages {pagesId} 0 R >>");

                var offsets = new List<long>();
                var buffer = new MemoryStream();
                void Put(string s)
                {
                    var b = Ansi.GetBytes(s);
                    buffer.Write(b, 0, b.Length);
                }
                Put("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
                for (var i = 0; i < _objects.Count; i++)
                {
                    offsets.Add(buffer.Position);
                    Put($"{i + 1} 0 obj\n");
                    var body = _objects[i] ?? Ansi.GetBytes("null");
                    buffer.Write(body, 0, body.Length);
                    Put("\nendobj\n");
                }
                var xref = buffer.Position;
                Put($"xref\n0 {_objects.Count + 1}\n0000000000 65535 f \n");
                foreach (var o in offsets)
                    Put($"{o:0000000000} 00000 n \n");
                Put($"trailer\n<< /Size {_objects.Count + 1} /Root {catalog} 0 R >>\nstartxref\n{xref}\n%%EOF\n");
                buffer.Position = 0;
                buffer.CopyTo(output);
            }

            private byte[] PageContent(Page page, Dictionary<int, string> images)
            {
                var h = Pt(page.Size.Height);
                var s = new StringBuilder();
                string Rgb(Color c) => $"{N(c.R / 255.0)} {N(c.G / 255.0)} {N(c.B / 255.0)}";
                // Fills first, then pictures, lines and text, so that nothing hides text.
                foreach (var r in page.Items.OfType<RectItem>())
                    s.Append($"{Rgb(r.Fill)} rg {N(Pt(r.X))} {N(h - Pt(r.Y + r.Height))} {N(Pt(r.Width))} {N(Pt(r.Height))} re f\n");
                foreach (var img in page.Items.OfType<ImageItem>())
                {
                    var data = img.Image?.Data ?? UiImage.Render(img.Container);
                    if (data == null)
                        continue;
                    var key = (object)img.Image ?? img.Container;
                    if (!_imageObjects.TryGetValue(key, out var id))
                    {
                        id = ImageObject(data);
                        if (id == 0)
                            continue;
                        _imageObjects[key] = id;
                    }
                    var name = "Im" + id;
                    images[id] = name;
                    s.Append($"q {N(Pt(img.Width))} 0 0 {N(Pt(img.Height))} {N(Pt(img.X))} {N(h - Pt(img.Y + img.Height))} cm /{name} Do Q\n");
                }
                foreach (var l in page.Items.OfType<LineItem>())
                    s.Append($"{N(Math.Max(0.25, Pt(l.Thickness)))} w {Rgb(l.Color)} RG {N(Pt(l.X))} {N(h - Pt(l.Y))} m {N(Pt(l.X2))} {N(h - Pt(l.Y2))} l S\n");
                foreach (var t in page.Items.OfType<TextItem>())
                {
                    if (string.IsNullOrWhiteSpace(t.Text))
                        continue;
                    var font = t.Bold ? (t.Italic ? "F4" : "F2") : t.Italic ? "F3" : "F1";
                    var size = Pt(t.FontSize);
                    s.Append($"BT /{font} {N(size)} Tf {Rgb(t.Color)} rg {N(Pt(t.X))} {N(h - Pt(t.Y) - size * 0.95)} Td ({Escape(t.Text)}) Tj ET\n");
                }
                return Ansi.GetBytes(s.ToString());
            }

            private static string Escape(string text)
            {
                var sb = new StringBuilder();
                foreach (var c in text)
                {
                    if (c == '(' || c == ')' || c == '\\')
                        sb.Append('\\');
                    // Each character is passed through Windows-1252 and back. With the encoding's
                    // default fallback, a character outside that code page comes out as "?", so
                    // non-Western text does not survive as Telerik's export keeps it.
                    sb.Append(Ansi.GetString(Ansi.GetBytes(c.ToString())));
                }
                return sb.ToString();
            }

            private int ImageObject(ImageData data)
            {
                var id = Reserve();
                if (data.Extension == "jpg")
                {
                    var components = JpegComponents(data.Bytes);
                    var space = components == 1 ? "/DeviceGray" : components == 4 ? "/DeviceCMYK" : "/DeviceRGB";
                    Set(id, $"<< /Type /XObject /Subtype /Image /Width {(int)data.PixelWidth} /Height {(int)data.PixelHeight} /ColorSpace {space} /BitsPerComponent 8 /Filter /DCTDecode /Length {data.Bytes.Length} >>", data.Bytes);
                    return id;
                }
                try
                {
                    var frame = BitmapDecoder.Create(new MemoryStream(data.Bytes), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
                    var bgra = new FormatConvertedBitmap(frame, PixelFormats.Bgra32, null, 0);
                    int w = bgra.PixelWidth, hgt = bgra.PixelHeight;
                    var pixels = new byte[w * hgt * 4];
                    bgra.CopyPixels(pixels, w * 4, 0);
                    var rgb = new byte[w * hgt * 3];
                    for (int i = 0, j = 0; i < pixels.Length; i += 4, j += 3)
                    {
                        // Transparent parts are drawn over white.
                        var a = pixels[i + 3] / 255.0;
                        rgb[j] = (byte)(pixels[i + 2] * a + 255 * (1 - a));
                        rgb[j + 1] = (byte)(pixels[i + 1] * a + 255 * (1 - a));
                        rgb[j + 2] = (byte)(pixels[i] * a + 255 * (1 - a));
                    }
                    var compressed = Zlib(rgb);
                    Set(id, $"<< /Type /XObject /Subtype /Image /Width {w} /Height {hgt} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /Length {compressed.Length} >>", compressed);
                    return id;
                }
                catch (Exception e) when (e is NotSupportedException || e is FileFormatException || e is InvalidOperationException)
                {
                    Set(id, "null");
                    return 0;
                }
            }

            private static int JpegComponents(byte[] b)
            {
                for (var i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    var marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return b[i + 9];
                    i += 2 + ((b[i + 2] << 8) | b[i + 3]);
                }
                return 3;
            }

            private static byte[] Zlib(byte[] data)
            {
                using (var ms = new MemoryStream())
                {
                    ms.WriteByte(0x78);
                    ms.WriteByte(0x9C);
                    using (var deflate = new DeflateStream(ms, CompressionLevel.Optimal, true))
                        deflate.Write(data, 0, data.Length);
                    uint a = 1, b = 0;
                    foreach (var d in data)
                    {
                        a = (a + d) % 65521;
                        b = (b + a) % 65521;
                    }
                    var adler = (b << 16) | a;
                    ms.WriteByte((byte)(adler >> 24));
                    ms.WriteByte((byte)(adler >> 16));
                    ms.WriteByte((byte)(adler >> 8));
                    ms.WriteByte((byte)adler);
                    return ms.ToArray();
                }
            }
        }
    }
}
