/*
 * Code-behind that only loads the contracted component capacity markup and adds no state or logic
 * of its own.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for ContractedComponentCapacityView.xaml
    /// </summary>
    public partial class ContractedComponentCapacityView : UserControl
    {
        public ContractedComponentCapacityView()
        {
            InitializeComponent();
        }
    }
}
