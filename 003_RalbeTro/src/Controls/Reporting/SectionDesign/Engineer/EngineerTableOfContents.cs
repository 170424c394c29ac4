/*
 * Produces the engineering report's table of contents as one section titled with Name. Its only
 * content is a single empty paragraph, and the constructor passes the context straight to the
 * TableOfContents base.
 */
using System.Collections.Generic;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;
using System.Windows;


namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
	public class EngineerTableOfContents : TableOfContents
	{
		#region Constructor
		public EngineerTableOfContents(ReportContext context) : base (context)
		{
		}
		#endregion

		#region Public Methods

		public override IEnumerable<Section> GetSection(ReportContext context)
		{
			yield return DocumentUtils.MakeSection(Name, new List<Block> { new Paragraph() }, context, false);
		}
		#endregion
	}
}
