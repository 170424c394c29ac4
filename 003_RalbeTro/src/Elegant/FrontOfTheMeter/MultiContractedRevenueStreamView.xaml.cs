/*
 * Code-behind that only loads the multiple contracted revenue stream markup, with no logic of its
 * own.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for MultiContractedRevenueStreamView.xaml
    /// </summary>
    public partial class MultiContractedRevenueStreamView : UserControl
    {
        public MultiContractedRevenueStreamView()
        {
            InitializeComponent();
        }
    }
}
