/*
 * Code-behind for a results UserControl whose constructor only loads its XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for ReliabilityResultsView.xaml
    /// </summary>
    public partial class ReliabilityResultsView : UserControl
    {
        public ReliabilityResultsView()
        {
            InitializeComponent();
        }
    }
}
