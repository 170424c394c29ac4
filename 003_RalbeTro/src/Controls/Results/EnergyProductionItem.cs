/*
 * Plain data row holding a month, a component label and a decimal value.
 */
namespace RalbeTro.Controls.Results
{
    public class EnergyProductionItem
    {
        public string Month { get; set; }
        public string Component { get; set; }
        public decimal Value { get; set; }
    }
}
