// Stands in for Telerik UI for WPF's document lists (Telerik.Windows.Documents.Lists): a numbered or bulleted list
// that paragraphs join through their ListId, as this project's report code uses it.
using System.Collections.Generic;
using System.Threading;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.Lists
{
    public class ListStyle
    {
        internal ListStyle(bool numbered)
        {
            IsNumbered = numbered;
        }

        public bool IsNumbered { get; }
    }

    public static class DefaultListStyles
    {
        public static ListStyle Numbered { get; } = new ListStyle(true);
        public static ListStyle Bulleted { get; } = new ListStyle(false);
    }

    public class DocumentList
    {
        private static int _lastId;

        public DocumentList(ListStyle style, RadDocument document)
        {
            Style = style;
            ID = Interlocked.Increment(ref _lastId);
            All[ID] = this;
        }

        public int ID { get; }
        public ListStyle Style { get; }

        /// <summary>Lists by id, so that a paragraph's ListId finds its list when the document is written.</summary>
        internal static readonly Dictionary<int, DocumentList> All = new Dictionary<int, DocumentList>();

        internal static DocumentList Find(int id) => All.TryGetValue(id, out var l) ? l : null;
    }
}
