using System.Web.WebPages;

namespace SelnoVel.Reporting.Reports {
    /// <summary>
    /// Base of the report helper classes (InputHelpers, ResultHelpers): the writers their
    /// generated helper methods call come from HelperPage.
    /// </summary>
    public class ReportHelper : HelperPage {
    }
}
