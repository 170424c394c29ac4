/*
 * Report template output formats: HTML, PDF, DOCX and RTF; Html is zero.
 */
namespace RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates
{
	public enum ReportFormat
	{
		Html,
		Pdf,
		Docx,
		Rtf
	}
}
