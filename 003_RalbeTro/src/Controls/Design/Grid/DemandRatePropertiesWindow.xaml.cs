using System.Windows;

using JalleTro;
using BelviNia.Model;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class DemandRatePropertiesWindow : Window
    {
        public DemandRatePropertiesWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK closes the dialog with a true result, which the caller takes as accepted.
        /// </summary>
        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
