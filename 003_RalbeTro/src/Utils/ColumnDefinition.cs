using System;
using System.Diagnostics;
using System.Windows.Media;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Describes one result grid column: its binding, header, format, tooltip, help and the modes
    /// in which it is shown.
    /// </summary>
    [DebuggerDisplay("{Binding} ({Group} | {HeaderName})")]
    public class ColumnDefinition
    {
        public ColumnDefinition(ColumnKind kind = ColumnKind.Text)
        {
            Kind = kind;
        }

        /// <summary>
        /// With the default "N3", 1234.5 displays as "1,234.500" under an English culture.
        /// </summary>
        public string StringFormat { get; set; } = "N3";

        /// <summary>
        /// Column id only.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Column type and id.
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// Column type, id, and description.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Fixed by the constructor; it selects the header and cell templates when the grid is
        /// built.
        /// </summary>
        public ColumnKind Kind { get; private set; }
        /// <summary>
        /// Shown only when the grid is built for sensitivity results.
        /// </summary>
        public bool SensitivityOnly { get; set; }
        /// <summary>
        /// Columns need to be excluded, e.g. batchId, startTime
        /// and these hidden from users.
        /// </summary>
        public bool OptimizationOnly { get; set; }
        /// <summary>
        /// Shown only when the grid is built for batch export.
        /// </summary>
        public bool BatchExportOnly { get; set; }
        /// <summary>
        /// To control Visibility.
        /// </summary>
        public bool Show { get; set; }

        public bool Summary { get; set; }

        public string Group { get; set; }

        public string HeaderName { get; set; }

        public string Binding { get; set; }

        public Func<object, string> Accessor { get; set; }

        public string OptimizationVariableId { get; set; }

        public string ToolTip { get; set; }
        public bool HasToolTip
        {
            get { return !string.IsNullOrEmpty(ToolTip); }
        }

        public string HelpText { get; set; }
        public string HelpUrl { get; set; }
        public bool HasHelp
        {
            get { return !string.IsNullOrEmpty(HelpText) || !string.IsNullOrEmpty(HelpUrl); }
        }

        /// <summary>
        /// The binding path doubles as the column identifier.
        /// </summary>
        public string Id { get { return Binding; } }

        /// <summary>
        /// Whether the kind of column is one of the known image types.
        /// </summary>
        public bool IsImage { get { return Kind != ColumnKind.Text; } }

        public string Icon { get; set; }

        public Brush Background { get; set; }

        /// <summary>
        /// This predicate returns true if the column should be shown.
        /// Used to filter columns.
        /// </summary>
        public Func<bool> Filter { get; set; }
    }
}
