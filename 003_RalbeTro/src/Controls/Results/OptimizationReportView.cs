using System.Windows.Controls;

namespace RalbeTro.Controls.Results {
    /// <summary>
    /// Interaction logic for OptimizationReportView.xaml.
    /// </summary>
    public partial class OptimizationReportView : UserControl {
        /// <summary>
        /// No logic beyond loading the XAML; the bindings come from OptimizationReportViewModel.
        /// </summary>
        public OptimizationReportView() {
            InitializeComponent();
        }
    }
}
