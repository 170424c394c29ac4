using System.Windows.Controls;

namespace RalbeTro.Elegant.Control
{
    /// <summary>
    /// Interaction logic for ElegantPropertiesView.xaml
    /// </summary>
    public partial class ElegantPropertiesView : UserControl
    {
        public ElegantPropertiesView()
        {
            // Loads the XAML markup; the view has no code behaviour of its own.
            InitializeComponent();
        }
    }
}
