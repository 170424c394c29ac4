/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for MultiRegulationMarketView.xaml
    /// </summary>
    public partial class MultiRegulationMarketView : UserControl
    {
        public MultiRegulationMarketView()
        {
            InitializeComponent();
        }
    }
}
