using System.IO;
using BelviNia.Model;
using SelnoVel.Reporting.Reports.Helpers;

namespace SelnoVel.Reporting.Reports {
    /// <summary>
    /// The inputs overview report: every input of the problem, with the load and resource charts
    /// whose CSV data the context holds (Context.csvs).
    /// </summary>
    public class InputsOverview : ReportTemplate<SolviVelblem> {
        protected override void Execute(TextWriter writer) {
            InputHelpers.Inputs(Model, (object)Context).WriteTo(writer);
        }
    }
}
