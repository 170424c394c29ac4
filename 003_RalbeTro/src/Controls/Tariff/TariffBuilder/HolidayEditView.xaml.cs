/*
 * Sets up the holiday editor view and makes its date picker show dates as day and short English
 * month.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Interaction logic for HolidayEditView.xaml
    /// </summary>
    public partial class HolidayEditView : UserControl
    {
        /// <summary>
        /// Initialize.
        /// </summary>
        public HolidayEditView()
        {
            InitializeComponent();

            // A CultureInfo created with new is writable, so its date pattern can be changed on
            // the next line.
            DatePicker.Culture = new CultureInfo("en-US");
            // The pattern "dd MMM" shows 04 Jul, for example, with no year.
            DatePicker.Culture.DateTimeFormat.ShortDatePattern = "dd MMM";
        }
    }
}
