/*
 * Modal dialog for entering an export obligation: both date pickers show only day and abbreviated
 * month, and the OK and Cancel buttons set DialogResult, which closes the window and becomes the
 * value ShowDialog returns.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    public partial class TimeOfDeliveryNewObligationWindow : Window
    {
        public TimeOfDeliveryNewObligationWindow()
        {
            InitializeComponent();
            FromDatePicker.Culture = new System.Globalization.CultureInfo("en-US");
            FromDatePicker.Culture.DateTimeFormat.ShortDatePattern = "dd MMM";
            ToDatePicker.Culture = new System.Globalization.CultureInfo("en-US");
            ToDatePicker.Culture.DateTimeFormat.ShortDatePattern = "dd MMM";
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
