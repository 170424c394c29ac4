/*
 * Builds the summary view and gives its specific-day date picker an en-US culture whose short
 * dates show the day and abbreviated month without a year.
 */
using System.Globalization;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SummaryTab.Front
{
    public partial class StandardSummaryView : UserControl
    {
        public StandardSummaryView()
        {
            InitializeComponent();
            var culture = new CultureInfo("en-US");
            culture.DateTimeFormat.ShortDatePattern = "dd MMM";
            SpecificDayDatePicker.Culture = culture;
        }
    }
}
