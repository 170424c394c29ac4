/*
 * Code-behind for a results UserControl whose constructor does nothing but load its XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for DemandResponseResultsView.xaml
    /// </summary>
    public partial class DemandResponseResultsView : UserControl
    {
        public DemandResponseResultsView()
        {
            InitializeComponent();
        }
    }
}
