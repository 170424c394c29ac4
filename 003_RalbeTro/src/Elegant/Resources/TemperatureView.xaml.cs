using System.Windows.Controls;

namespace RalbeTro.Elegant.Resources
{
    /// <summary>
    /// Interaction logic for TemperatureView.xaml
    /// </summary>
    public partial class TemperatureView : UserControl
    {
        /// <summary>
        /// The temperature resource layout is built from XAML here.
        /// </summary>
        public TemperatureView()
        {
            InitializeComponent();
        }
    }
}
