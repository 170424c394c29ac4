/*
 * Code-behind for the regulation market results view; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for RegulationMarketResultsView.xaml
    /// </summary>
    public partial class RegulationMarketResultsView : UserControl
    {
        public RegulationMarketResultsView()
        {
            InitializeComponent();
        }
    }
}
