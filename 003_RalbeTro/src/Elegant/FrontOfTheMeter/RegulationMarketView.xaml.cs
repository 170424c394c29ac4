/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for RegulationMarketView.xaml
    /// </summary>
    public partial class RegulationMarketView : UserControl
    {
        public RegulationMarketView()
        {
            InitializeComponent();
        }
    }
}
