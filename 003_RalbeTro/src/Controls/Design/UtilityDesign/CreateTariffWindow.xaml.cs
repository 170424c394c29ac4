using System.Windows;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for CreateTariffWindow.xaml
    /// </summary>
    public partial class CreateTariffWindow : Window
    {
        /// <summary>
        /// Window that hosts the tariff form; its behaviour lives in the XAML and view model.
        /// </summary>
        public CreateTariffWindow()
        {
            InitializeComponent();
        }

    }
}
