using System.Windows;
using Telerik.Windows.Controls.GridView;
using BelviNia.Model;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class RatePropertiesWindow : Window
    {
        
        public RatePropertiesWindow()
        {
            // Builds the window from its XAML before any bindings are used.
            this.InitializeComponent();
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
