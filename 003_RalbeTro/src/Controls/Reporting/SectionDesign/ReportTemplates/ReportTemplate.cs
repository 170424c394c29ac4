using System.Collections.Generic;
using RalbeTro.Controls.Account;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using System;
using System.Windows;

namespace RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates
{
    /// <summary>
    /// Marker base type, so each template can pass its own header fields to GetHeaders.
    /// </summary>
    public abstract class HeaderData
    {

    }
    /// <summary>
    /// A report kind: its sections, styles, page setup, header, footer and allowed export formats.
    /// </summary>
    public abstract class ReportTemplate
    {
        /// <summary>
        /// Apply any document-level properties necessary for this implementation.
        /// For example, styles to be used by provided sections, or to set a document
        /// paper size or orientation by calling RadDocument members.
        /// </summary>
        public abstract void ConfigureDocument(RadDocument document);

        /// <summary>
        /// The list of section implementations that we provide by default
        /// </summary>
        public abstract List<Type> SectionList { get; }

        /// <summary>
        /// Name of this template type
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Style settings read by the sections. A template sets this in its constructor, before
        /// ConfigureDocument runs.
        /// </summary>
        public DocumentStyleInfo DocumentStyle { get; set; }

        /// <summary>
        /// Always true for every template, because the property is not virtual.
        /// </summary>
        public bool LegendLinebreaks => true;

        /// <summary>
        /// Create a footer with page numbers, title and date
        /// </summary>
        public abstract Footer GetFooter(ReportContext context, Size paperSize, AccountProfile avm);
        /// <summary>
        /// Create a header with logos, names, dates, etc.
        /// </summary>
        public abstract Headers GetHeaders(ReportContext context, HeaderData headerData=null);

        /// <summary>
        /// Create the section formats this report template supports.
        /// </summary>
        public abstract List<ReportFormat> SupportedFormats
        {
            get;
        }

        /// <summary>
        /// The ReportFormat is used for trial license mode
        /// </summary>
        public abstract ReportFormat TrialLicenseFormat { get; }

        /// <summary>
        /// This tells Telerik what margins to put on the pages.
        /// e.g. the padding around each content page (in points)
        /// </summary>
        public abstract Padding PageMargin { get; }
    }
}
