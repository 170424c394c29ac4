using System.Windows;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for AppLicenseWindow.xaml
    /// </summary>
    public partial class AppLicenseWindow : Window
    {
        /// <summary>
        /// Everything shown comes from the XAML; there is no code-behind logic.
        /// </summary>
        public AppLicenseWindow()
        {
            InitializeComponent();
        }
    }
}
