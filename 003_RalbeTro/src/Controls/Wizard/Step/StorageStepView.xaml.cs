using System.Windows.Controls;

namespace RalbeTro.Controls.Wizard.Step
{
    /// <summary>
    /// Interaction logic for StorageStepView.xaml
    /// </summary>
    public partial class StorageStepView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the view binds to StorageStepViewModel.
        /// </summary>
        public StorageStepView()
        {
            InitializeComponent();
        }
    }
}
