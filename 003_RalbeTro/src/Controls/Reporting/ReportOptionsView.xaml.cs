using System.Windows.Controls;

namespace RalbeTro.Controls.Reporting
{
    /// <summary>
    /// Interaction logic for ReportOptionsView.xaml
    /// </summary>
    public partial class ReportOptionsView : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined layout for the report options.
        /// </summary>
        public ReportOptionsView()
        {
            InitializeComponent();
        }
    }
}
