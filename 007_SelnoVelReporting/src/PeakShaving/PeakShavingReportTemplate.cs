namespace SelnoVel.Reporting.PeakShaving
{
    using System.IO;

    using SolsaTia.Model.Utils;

    using BelviNia.Model;

    using Path = System.IO.Path;

    /// <summary>
    /// Report templates that read peak-shaving data through a typed Context instead of the base
    /// template's context.
    /// </summary>
    public abstract class PeakShavingReportTemplate<T> : ReportTemplate<T>
    {
        /// <summary>
        /// Gets or sets context properties. Used for all data related to rendering the report template.
        /// </summary>
        public new PeakShavingContext Context
        {
            // Getter and setter both forward to the base property, so code that sees this type and
            // code that sees the base template share one stored context.
            get => base.Context;
            set => base.Context = value;
        }
    }
}
