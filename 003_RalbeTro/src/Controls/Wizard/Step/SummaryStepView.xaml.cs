using System.Windows.Controls;

namespace RalbeTro.Controls.Wizard.Step
{
    /// <summary>
    /// Interaction logic for SummaryStepView.xaml
    /// </summary>
    public partial class SummaryStepView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the view binds to SummaryStepViewModel.
        /// </summary>
        public SummaryStepView()
        {
            InitializeComponent();
        }
    }
}
