// Stand-in for WkHtmlToXSharp.PdfObjectSettings (WkHtmlToXSharp): the settings of the page that a
// WkHtmlToPdfConverter converts.
namespace WkHtmlToXSharp
{
    public class PdfObjectSettings
    {
        /// <summary>Path (or file URL) of the HTML page to convert.</summary>
        public string Page { get; set; }
    }
}
