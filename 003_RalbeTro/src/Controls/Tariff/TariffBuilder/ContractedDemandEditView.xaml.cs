/*
 * Code-behind for the contracted-demand editing control; its constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Interaction logic for ContractedDemandEditView.xaml
    /// </summary>
    public partial class ContractedDemandEditView : UserControl
    {
        public ContractedDemandEditView()
        {
            InitializeComponent();
        }
    }
}
