/*
 * Code-behind for a user control whose constructor does nothing but load its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for RegulationMarketCreateView.xaml
    /// </summary>
    public partial class RegulationMarketCreateView : UserControl
    {

        public RegulationMarketCreateView()
        {
            InitializeComponent();
        }
    }
}
