/*
 * Code-behind that only loads the load change step's XAML layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.GridWizard.Step
{
    public partial class LoadChangeStepView : UserControl
    {  
        public LoadChangeStepView()
        {
            InitializeComponent();
        }
    }
}
