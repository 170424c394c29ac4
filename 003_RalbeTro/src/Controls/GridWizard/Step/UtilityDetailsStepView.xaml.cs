/*
 * Loads the utility details step's XAML layout through InitializeComponent and adds no behavior of
 * its own in code-behind.
 */
using System.Windows.Controls;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Wizard;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Parameters;

namespace RalbeTro.Controls.GridWizard.Step
{
    public partial class UtilityDetailsStepView : UserControl
    {
        public UtilityDetailsStepView()
        {
            InitializeComponent();
        }
    }
}
