using System.Windows;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Dialog choosing the effective date of a tariff (a SelectTariffDateViewModel as
    /// DataContext); OK, enabled for a supported date, closes it with a true result.
    /// </summary>
    public partial class SelectTariffDateWindow : Window
    {
        public SelectTariffDateWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
