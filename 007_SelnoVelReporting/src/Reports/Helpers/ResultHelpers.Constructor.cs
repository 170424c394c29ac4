/*
 * Parameterless constructor with an empty body; it adds no initialization.
 */
namespace SelnoVel.Reporting.Reports.Helpers
{
    public partial class ResultHelpers : ReportHelper
    {
        public ResultHelpers()
        {
        }
    }
}
