using System.Windows.Controls;

namespace RalbeTro.Elegant.Resources
{
    /// <summary>
    /// Interaction logic for SolarView.xaml
    /// </summary>
    public partial class SolarView : UserControl
    {
        /// <summary>
        /// The solar resource layout is built from XAML here.
        /// </summary>
        public SolarView()
        {
            InitializeComponent();
        }
    }
}
