/*
 * Converts an HTML string to XAML and parses it into a WPF object. When the result is a
 * FlowDocument, every hyperlink in it is rewritten. Each link gets the user name, version, UI
 * culture and optional spot appended to its query. Its navigation request is intercepted so that
 * only absolute http or https addresses reach Browser.Launch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;
using ObvoMex;
using BelviNia.Model;

namespace RalbeTro.Utils
{
    public class HtmlToFlowDocConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            var htmlText = value as string;
            var spot = parameter as string;
            // Null or whitespace HTML returns null at once, and any conversion or parse failure is
            // traced as a warning and also gives null.
            if (string.IsNullOrWhiteSpace(htmlText)) return null;

            try
            {
                var xamlText = HtmlToXamlConverter.ConvertHtmlToXaml(htmlText, true);
                var obj = XamlReader.Parse(xamlText);
                if (obj is FlowDocument doc) SubscribeToAllHyperlinks(doc, spot);
                return obj;
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Error parsing ad: " + e.Message);
            }
            
            return null;
        }

        /// <summary>
        /// As async void, this runs unawaited: it may finish after Convert has returned the
        /// document, and its exceptions bypass Convert's catch.
        /// </summary>
        private async void SubscribeToAllHyperlinks(FlowDocument flowDocument, string spot)
        {
            var dict = new Dictionary<string, string>
            {
                ["user"] = StaticBrinotiaBase.Username,
                ["version"] = StaticBrinotiaBase.Version,
                ["locale"] = Thread.CurrentThread.CurrentUICulture.ToString()
            };
            if (!string.IsNullOrWhiteSpace(spot)) dict.Add("spot", spot);
            var content = new FormUrlEncodedContent(dict);

            // The walk covers the whole logical tree, so hyperlinks nested inside paragraphs,
            // lists or tables are found too.
            var links = GetVisuals(flowDocument).OfType<Hyperlink>();

            foreach (var link in links)
            {
                link.RequestNavigate += LinkRequestNavigate;
                // The encoded query is merged into the link's existing query, before any fragment.
                var builder = new UriBuilder(link.NavigateUri);
                var query = await content.ReadAsStringAsync();
                var existing = builder.Query.TrimStart('?');
                // E.g. a link ending in ?a=1 becomes a=1&user=…, while a link with no query gets
                // the encoded fields alone.
                builder.Query = existing.Length == 0 ? query : existing + "&" + query;
                link.NavigateUri = builder.Uri;
            }
        }

        /// <summary>
        /// Depth-first walk of the logical tree that yields each parent before recursing into its
        /// children.
        /// </summary>
        private static IEnumerable<DependencyObject> GetVisuals(DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;

                foreach (var c in GetVisuals(child)) yield return c;
            }
        }

        private void LinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
	        // Marking the event handled stops default navigation, so relative or non-web URIs end
	        // up doing nothing.
	        e.Handled = true;
            var uri = e.Uri;
            if (uri == null || !uri.IsAbsoluteUri) return;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return;
            Browser.Launch(uri.AbsoluteUri);
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
