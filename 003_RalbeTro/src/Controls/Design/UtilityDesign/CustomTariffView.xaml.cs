using System.Windows.Controls;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for CustomTariffView.xaml
    /// </summary>
    public partial class CustomTariffView : UserControl
    {
        /// <summary>
        /// Builds the view defined in its XAML.
        /// </summary>
        public CustomTariffView()
        {
            InitializeComponent();
        }
    }
}
