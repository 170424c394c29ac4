using System.Windows.Controls;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for CreateTariffView.xaml
    /// </summary>
    public partial class CreateTariffView : UserControl
    {
        /// <summary>
        /// Code-behind only runs InitializeComponent; the XAML declares no content.
        /// </summary>
        public CreateTariffView()
        {
            InitializeComponent();
        }

    }
}
