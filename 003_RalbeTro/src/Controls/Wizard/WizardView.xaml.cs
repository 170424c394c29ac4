using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Wizard {
    /// <summary>
    /// Interaction logic for WizardView.xaml
    /// </summary>
    public partial class WizardView : UserControl {
        /// <summary>
        /// Loads the XAML layout for the wizard view.
        /// </summary>
        public WizardView() {
            InitializeComponent();
        }
    }
}
