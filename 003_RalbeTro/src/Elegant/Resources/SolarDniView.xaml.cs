using System.Windows.Controls;

namespace RalbeTro.Elegant.Resources
{
    /// <summary>
    /// Interaction logic for SolarDniView.xaml
    /// </summary>
    public partial class SolarDniView : UserControl
    {
        /// <summary>
        /// The DNI controls are declared in XAML; named elements exist only after this call.
        /// </summary>
        public SolarDniView()
        {
            InitializeComponent();
        }
    }
}
