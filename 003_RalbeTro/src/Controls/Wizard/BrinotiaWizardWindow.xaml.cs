using System.Windows;

namespace RalbeTro.Controls.Wizard {
    /// <summary>
    /// Interaction logic for BrinotiaWizardWindow.xaml
    /// </summary>
    public partial class BrinotiaWizardWindow : Window {
        /// <summary>
        /// Loads the XAML layout; the DataContext is set by the caller.
        /// </summary>
        public BrinotiaWizardWindow() {
            InitializeComponent();
        }
    }
}
