using System.IO;
using BelviNia.Model.Results;
using SelnoVel.Reporting.Reports.Helpers;

namespace SelnoVel.Reporting.Reports {
    /// <summary>
    /// The result details report of one optimization case: architecture, costs, production and
    /// the per-component results, with the heat maps (Context.dmaps) and charts (Context.csvs)
    /// that GenerateResultDetailsReport prepares.
    /// </summary>
    public class ResultDetails : ReportTemplate<ResultModel> {
        protected override void Execute(TextWriter writer) {
            ResultHelpers.Details(Model, (object)Context).WriteTo(writer);
        }
    }
}
