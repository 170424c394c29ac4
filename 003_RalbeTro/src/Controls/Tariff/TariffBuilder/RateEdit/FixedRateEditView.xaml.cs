using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    /// <summary>
    /// Interaction logic for FixedRateEditView.xaml
    /// </summary>
    public partial class FixedRateEditView : UserControl
    {
        public FixedRateEditView()
        {
            InitializeComponent();
            // Required for international date issues where dates fail to read if the date format is ambiguous
            foreach (Telerik.Windows.Controls.RadDateTimePicker picker in
                new Telerik.Windows.Controls.RadDateTimePicker[] { DatePicker1, DatePicker2 })
            {
                // Only day and month are edited, so a fixed culture with a "dd MMM" pattern keeps
                // the value unambiguous whatever the machine's regional settings are.
                picker.Culture = new System.Globalization.CultureInfo("en-US");
                picker.Culture.DateTimeFormat.ShortDatePattern = "dd MMM";
            }
        }
    }
}
