using System.Windows;

namespace RalbeTro.Controls.Reporting
{
    /// <summary>
    /// Interaction logic for ReportOptionsWindow.xaml
    /// </summary>
    public partial class ReportOptionsWindow : Window
    {
        /// <summary>
        /// Loads the XAML-defined dialog; ReportOptionsViewModel.Show sets its DataContext and
        /// owner.
        /// </summary>
        public ReportOptionsWindow()
        {
            InitializeComponent();
        }
    }
}
