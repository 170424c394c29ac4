/*
 * Holds one results-table row whose two optional values share one format string and
 * HomerNumberFormatter; context help shows only when HelpUrl is non-empty.
 */
using BelviNia.Utils;

namespace RalbeTro.Controls.Results.SummaryTab
{
  public struct ResultsTableItem
  {
    public string Name { get; set; }
    public float? Value { get; set; }
    public float? Value2 { get; set; }
    public string Format { get; set; }
    public string HelpText { get; set; }
    public string HelpUrl { get; set; }
    public string ValueText => string.Format(new HomerNumberFormatter(), Format, Value);
    public string Value2Text => string.Format(new HomerNumberFormatter(), Format, Value2);
    public bool ShowContextHelp => !string.IsNullOrEmpty(HelpUrl);
  }
}
