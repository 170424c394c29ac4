/*
 * Code-behind for the tariff step view; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.GridWizard.Step
{
    /// <summary>
    /// Interaction logic for TariffStepView.xaml
    /// </summary>
    public partial class TariffStepView : UserControl
    {
        public TariffStepView()
        {
            InitializeComponent();
        }
    }
}
