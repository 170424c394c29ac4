using System.Windows.Controls;

namespace RalbeTro.Controls.GridWizard.Step
{
    /// <summary>
    /// Interaction logic for SummaryStepView.xaml
    /// </summary>
    public partial class SummaryStepView : UserControl
    {
        /// <summary>
        /// View for the final summary step.
        /// </summary>
        public SummaryStepView()
        {
            InitializeComponent();
        }
    }
}
