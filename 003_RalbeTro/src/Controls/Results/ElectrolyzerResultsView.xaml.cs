/*
 * Code-behind for the electrolyzer results view; constructing it only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for ElectrolyzerResultsView.xaml
    /// </summary>
    public partial class ElectrolyzerResultsView : UserControl
    {
        public ElectrolyzerResultsView()
        {
            InitializeComponent();
        }
    }
}
