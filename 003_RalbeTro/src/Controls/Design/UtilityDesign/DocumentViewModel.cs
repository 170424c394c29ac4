/*
 * Wraps a DocumentHeader so a view can bind the document's title as Name and its archive URL as
 * Url, reading both through the header's Document on each get.
 */
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    public class DocumentViewModel
    {
        private DocumentHeader _info;

        public DocumentViewModel(DocumentHeader info)
        {
            this._info = info;
        }

        public string Name
        {
            get { return _info.Document.DocumentTitle; }
        }

        public string Url
        {
            get { return _info.Document.ArchiveUrl; }
        }
    }
}
