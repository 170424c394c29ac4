// Stands in for Telerik UI for WPF's document format providers (Telerik.Windows.Documents.FormatProviders.*): the
// common provider interface and the data providers and events this project's views name.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders
{
    public interface IDocumentFormatProvider
    {
        /// <summary>Writes the document to the stream in the provider's format.</summary>
        void Export(RadDocument document, Stream output);
    }

    /// <summary>Base of the providers: they write whole documents.</summary>
    public abstract class DocumentFormatProviderBase : IDocumentFormatProvider
    {
        public abstract void Export(RadDocument document, Stream output);

        public byte[] Export(RadDocument document)
        {
            using (var s = new MemoryStream())
            {
                Export(document, s);
                return s.ToArray();
            }
        }

        /// <summary>Fields get results for this document before it is written.</summary>
        protected static void PrepareFields(RadDocument document)
        {
            var bodies = document.Sections.SelectMany(s => new[] { s.Headers?.Default?.Body, s.Footers?.Default?.Body }).Where(b => b != null);
            foreach (var start in new[] { document }.Concat(bodies).SelectMany(d => d.GetAnnotationMarkersOfType<Model.FieldRangeStart>()))
                if (start.Field != null && string.IsNullOrEmpty(start.Field.Result))
                    start.Field.Update(document.Layout);
        }
    }

    public class DataProviderImportExceptionEventArgs : EventArgs
    {
        public DataProviderImportExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    /// <summary>An element placed in XAML beside a rich text box to load its document from a file format.</summary>
    public abstract class DataProviderBase : FrameworkElement
    {
        public event EventHandler<DataProviderImportExceptionEventArgs> ImportException;

        protected void OnImportException(Exception e) => ImportException?.Invoke(this, new DataProviderImportExceptionEventArgs(e));
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Rtf
{
    public class RtfDataProvider : DataProviderBase
    {
    }
}

namespace Telerik.Windows.Documents.FormatProviders.OpenXml
{
    public class DocxDataProvider : DataProviderBase
    {
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    public class HtmlDataProvider : DataProviderBase
    {
    }
}
