using System.Globalization;
using System.IO;
using System.Web.WebPages;

namespace SelnoVel.Reporting {
    /// <summary>
    /// Base of every report page and layout. ReportingService sets Model, Context and the report
    /// name, and for a layout also Body (the rendered page it wraps), then calls TransformText.
    /// </summary>
    public abstract class ReportTemplate {
        /// <summary>Gets or sets the model the template renders.</summary>
        public object Model { get; set; }

        /// <summary>
        /// Gets or sets context properties. Used for all data related to rendering the report template.
        /// </summary>
        public dynamic Context { get; set; }

        /// <summary>Gets the name of the report being written (its HTML file name without extension).</summary>
        public string ReportName { get; internal set; }

        /// <summary>Gets the rendered page that a layout wraps; null for a page.</summary>
        public string Body { get; internal set; }

        /// <summary>Writes the template's HTML.</summary>
        protected abstract void Execute(TextWriter writer);

        public string TransformText() {
            using(var writer = new StringWriter(CultureInfo.CurrentCulture)) {
                Execute(writer);
                return writer.ToString();
            }
        }

        /// <summary>Writes a value HTML-encoded, or a helper result as its HTML.</summary>
        protected static void Write(TextWriter writer, object value) {
            HelperPage.WriteTo(writer, value);
        }

        /// <summary>Writes text as it is.</summary>
        protected static void WriteLiteral(TextWriter writer, string text) {
            writer.Write(text);
        }
    }

    /// <summary>
    /// A report template whose Model has the type T.
    /// </summary>
    public abstract class ReportTemplate<T> : ReportTemplate {
        public new T Model {
            get => (T)base.Model;
            set => base.Model = value;
        }
    }
}
