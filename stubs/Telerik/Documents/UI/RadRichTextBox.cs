// Stands in for Telerik UI for WPF's RadRichTextBox (Telerik.Windows.Controls): shows a RadDocument's text in a
// plain WPF document viewer and reports clicks on its hyperlinks.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.Model
{
    public class HyperlinkClickedEventArgs : EventArgs
    {
        public HyperlinkClickedEventArgs(string url)
        {
            URL = url;
        }

        public string URL { get; }
        public bool Handled { get; set; }
    }
}

namespace Telerik.Windows.Controls
{
    public class RadRichTextBox : ContentControl
    {
        private RadDocument _document = new RadDocument();
        private readonly FlowDocumentScrollViewer _viewer = new FlowDocumentScrollViewer();

        public RadRichTextBox()
        {
            Content = _viewer;
            AddHandler(Hyperlink.RequestNavigateEvent, new System.Windows.Navigation.RequestNavigateEventHandler((s, e) =>
            {
                var args = new HyperlinkClickedEventArgs(e.Uri?.OriginalString);
                HyperlinkClicked?.Invoke(this, args);
                e.Handled = args.Handled;
            }));
            Show();
        }

        public event EventHandler<HyperlinkClickedEventArgs> HyperlinkClicked;

        public RadDocument Document
        {
            get => _document;
            set
            {
                _document = value ?? new RadDocument();
                Show();
            }
        }

        /// <summary>
        /// Shows only each paragraph's plain text, one WPF paragraph each, without formatting,
        /// tables or images, unlike Telerik's control, which lays out and edits the whole document.
        /// </summary>
        private void Show()
        {
            var flow = new FlowDocument();
            foreach (var p in _document.Paragraphs)
                flow.Blocks.Add(new System.Windows.Documents.Paragraph(new Run(p.Text)));
            _viewer.Document = flow;
        }
    }
}
