/*
 * Code-behind that only loads the multi energy market markup, nothing else.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for MultiEnergyMarketView.xaml
    /// </summary>
    public partial class MultiEnergyMarketView : UserControl
    {
        public MultiEnergyMarketView()
        {
            InitializeComponent();
        }
    }
}
