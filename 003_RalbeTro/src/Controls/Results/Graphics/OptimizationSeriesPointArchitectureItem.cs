/*
 * Immutable pair of label and value strings that forms one architecture item of a series point.
 */
namespace RalbeTro.Controls.Results.Graphics
{
    public class OptimizationSeriesPointArchitectureItem
    {
        public OptimizationSeriesPointArchitectureItem(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }
        public string Value { get; }
    }
}
