using RalbeTro.Utils;
using BelviNia.Model.Parameters;
using BelviNia.Model.Results;
using BelviNia.Utils;
using static RalbeTro.Utils.ColumnKind;
using StaticBrinotia = BelviNia.Model.StaticBrinotiaBase;

namespace RalbeTro.Controls.Results.SummaryTab
{
  /// <summary>
  /// One row of an architecture summary: the component kind, its abbreviation, and an optional size
  /// and unit.
  /// </summary>
  public class ArchitectureSummary
  {
    /// <summary>
    ///   ctor used when size is a float value
    /// </summary>
    public ArchitectureSummary(ColumnKind k, string n, float s, string u = "")
    {
      Kind = k;
      DisplayName = n;
      // Very large or non-finite float values throw OverflowException when converted to decimal.
      Size = (decimal)s;
      Unit = u;
    }

    public ArchitectureSummary(ColumnKind kind, string name, decimal size, string unit = "")
    {
      Kind = kind;
      DisplayName = name;
      Size = size;
      Unit = unit;
    }

    /// <summary>
    ///   ctor when size is a double value
    /// </summary>
    public ArchitectureSummary(ColumnKind k, string n, double s, string u = "")
    {
      Kind = k;
      DisplayName = n;
      Size = (decimal)s;
      Unit = u;
    }

    /// <summary>
    ///   ctor when size is an int value
    /// </summary>
    public ArchitectureSummary(ColumnKind k, string n, int s, string u = "")
    {
      Kind = k;
      DisplayName = n;
      Size = s;
      Unit = u;
    }

    /// <summary>
    ///   ctor for simple case suitable for showing existence of grid, controller, or an utility system
    /// </summary>
    public ArchitectureSummary(ColumnKind k, string n)
    {
      // Size stays null, so FormattedSize is empty and only the name is shown.
      Kind = k;
      DisplayName = n;
    }

    public ColumnKind Kind { get; set; }
    public string DisplayName { get; set; }
    public decimal? Size { get; set; }
    public string FormattedSize
    {
      get
      {
        if (Size == null) return string.Empty;
        // Prefixed with "- " and three decimals, for example 12.5 is shown as "- 12.500" before
        // the custom formatter is applied.
        return string.Format(new HomerNumberFormatter(), "- {0:N3}", Size);
      }
    }
    public string Unit { get; set; }
  }
}
